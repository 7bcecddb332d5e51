/*
 * Lists the values stored for one member extended property key by running a stored procedure, with
 * the key passed through Utils.txt2sql.
 */
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetExtPropValues(string epKey)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lSQL = "EXEC dbo.PMExtPropGetValues @EPKey=" + Utils.txt2sql(epKey);
            DataSet lDS = lSQLConn.FillDataSet(lSQL);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
