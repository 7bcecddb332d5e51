/*
 * Gives static access to the action destination rows: load by action, create through a stored
 * procedure, point an action at another list, and drop. Each call opens its own SQLConn and closes
 * it before returning normally.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Emp {

public static class DalEmpActionDestination {
    /// <summary>
    /// Accès aux informations sur l'action sélectionnée
    /// </summary>
    public static DataSet Load(Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionDestinationGetInfo @ActionId=" + actionId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }
    /// <summary>
    /// Créé un nouveau destinataire de l'action
    /// </summary>
    public static int Create(int pListId) {
        // Returns the id from the @ActionId output parameter, or -11 if the call or the parse
        // throws; only the list id is sent.
        int id = -1;

        var conn = new SQLConn();
        conn.OpenConnection();
        SqlCommand c = new SqlCommand("EMP_ActionDestinationCreate", conn.Connection);
        c.CommandType = CommandType.StoredProcedure;
        c.Parameters.Add(new SqlParameter("@ListId", SqlDbType.Int));
        SqlParameter ip = new SqlParameter("@ActionId", SqlDbType.Int);
        ip.Direction = ParameterDirection.Output;
        c.Parameters.Add(ip);
        c.Parameters["@ListId"].Value = pListId;
        try {
            c.ExecuteNonQuery();
            id = int.Parse(c.Parameters["@ActionId"].Value.ToString());
        } catch (Exception) {
            id = -11;
        }
        conn.CloseConnection();
        return id;
    }
    /// <summary>
    /// Modification de la liste destinataire de l'action
    /// </summary>
    public static int Update(Int32 actionId, int listId) {
        // Points every destination row of actionId at listId. Returns 1 however many rows change,
        // including none.
        string trow = "UPDATE dbo.EMP_ActionDestination SET "
        + "listId = "+ listId +" "
        + "WHERE actionId = "+actionId;
        var conn = new SQLConn();
        conn.OpenConnection();
        conn.ExecuteNonQuery(trow);
        conn.CloseConnection();
        return 1;
    }

    /// <summary>
    /// Efface l'action destinataire
    /// </summary>
    public static Boolean Drop(int actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionDestinationDrop @ActionId=" + actionId;
        int u = conn.ExecuteNonQuery(q);
        conn.CloseConnection();
        // Any result of 0 or more gives true.
        return u >= 0;
    }
}
}
