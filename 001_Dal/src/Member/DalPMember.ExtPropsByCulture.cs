/*
 * Returns all extended properties of a project member for one culture. The SQLConn lives in a
 * using block, so it is disposed even when FillDataSet throws before the explicit close.
 */
using System.Data;
using galrovex;
using Entities;
using kernel;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetExtProps(int projectMemberId, string culture)
        {
            using (SQLConn lSQLConn = new SQLConn())
            {
                lSQLConn.OpenConnection();

                string lSQL = "EXEC dbo.pmemberGetAllExtProp @PMemberId=" + projectMemberId + " ,@lng="+Utils.txt2sql(culture,true);

                DataSet lDS = lSQLConn.FillDataSet(lSQL);

                lSQLConn.CloseConnection();
                return lDS;
            }
        }
    }
}
