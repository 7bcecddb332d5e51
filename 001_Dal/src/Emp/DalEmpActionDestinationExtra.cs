using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Emp {

public static class DalEmpActionDestinationExtra {
    /// <summary>
    /// Accès aux informations sur l'action sélectionnée
    /// </summary>
    public static DataSet Load(Int32 destExtId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionDestinationExtraGetInfo @DestinationExtraId=" + destExtId.ToString();
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }
    /// <summary>
    /// Créé un nouveau destinataire de l'action
    /// </summary>
    public static int Create(int pPmemberId, DateTime pCdate) {
        int id = -1;

        var conn = new SQLConn();
        conn.OpenConnection();
        // The extra-destination create procedure is called here with @PmemberId
        // and @Cdate, and the new id is read from @DestinationExtraId. A procedure that rejects
        // these parameters yields -11.
        SqlCommand c = new SqlCommand("EMP_ActionDestinationExtraCreate", conn.Connection);
        c.CommandType = CommandType.StoredProcedure;
        c.Parameters.Add(new SqlParameter("@PmemberId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@Cdate", SqlDbType.DateTime));
        SqlParameter ip = new SqlParameter("@DestinationExtraId", SqlDbType.Int);
        ip.Direction = ParameterDirection.Output;
        c.Parameters.Add(ip);
        c.Parameters["@PmemberId"].Value = pPmemberId;
        c.Parameters["@Cdate"].Value = pCdate;
        try {
            c.ExecuteNonQuery();
            id = int.Parse(c.Parameters["@DestinationExtraId"].Value.ToString());
        } catch (Exception) {
            id = -11;
        }
        conn.CloseConnection();
        return id;
    }
    /// <summary>
    /// Modification du membre destinataire
    /// </summary>
    public static int Update(int pMemberId, int destinationExtraId) {
        // This updates dbo.EMP_ActionDestinationExtra by destinationExtra_id and returns 1 whatever the
        // number of rows affected.
        string trow = "UPDATE dbo.EMP_ActionDestinationExtra SET "
        + "pmemberId = " + pMemberId.ToString() + " "
        + "WHERE destinationExtra_id = " + destinationExtraId.ToString();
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
        string q = "EXEC dbo.EMP_ActionDestinationExtraDrop @ActionId=" + actionId.ToString();
        int u = conn.ExecuteNonQuery(q);
        conn.CloseConnection();
        return u >= 0;
    }
}
}
