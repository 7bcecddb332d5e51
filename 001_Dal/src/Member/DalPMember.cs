/*
 * Loads a project member's information either by numeric id or by authentication key. Each
 * overload calls one stored procedure on a SQLConn that a using block disposes.
 */
using System.Data;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet Load(int pPMemberId)
        {
            using (SQLConn lSQLConn = new SQLConn())
            {
                string lSQL = "EXEC dbo.pmemberGetInfo @PMemberId=" + pPMemberId;
                DataSet lDS = lSQLConn.FillDataSet(lSQL);
                return lDS;
            }
        }

        //****************************************************************************
        //*
        //****************************************************************************
        public static DataSet Load(string authKey)
        {
            using (SQLConn lSQLConn = new SQLConn())
            {
                // new Guid(authKey) throws on text that is not a GUID before any SQL is built.
                // ToString rewrites accepted forms, such as braced or upper-case ones, to the
                // lower-case 36-character hyphenated form.
                string lSQL = "EXEC dbo.pmemberGetInfoFromAuthKey @AuthKey=" + Utils.txt2sql(new System.Guid(authKey).ToString());
                DataSet lDS = lSQLConn.FillDataSet(lSQL);
                return lDS;
            }
        }
    }
}
