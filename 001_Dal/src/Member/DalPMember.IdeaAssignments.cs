/*
 * Reads idea assignments by member, by assigner or by status, and checks a member's role on an
 * organization. Each method wraps its whole connection and query in try/catch and turns any
 * exception into a neutral result: null from the DataSet readers and false from the role check.
 * Callers must test for null before using a returned DataSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        public static DataSet GetIdeaAsgn(Int32 pmemberId, int ideaAsgnId = 0)
        {
            {
                // On any exception the catch does nothing and execution falls through to return
                // null.
                try
                {
                    var lSQLConn = new SQLConn();
                    lSQLConn.OpenConnection();

                    var lSQL = "EXEC dbo.pmemberGetIdeaAsgn @PMemberId=" + pmemberId;
                    // Only a positive id sends @IdeaAsgnId; the default of 0 calls the procedure
                    // with the member id alone.
                    if (ideaAsgnId > 0)
                        lSQL += ", @IdeaAsgnId=" + ideaAsgnId;

                    var lDS = lSQLConn.FillDataSet(lSQL);

                    lSQLConn.CloseConnection();
                    return lDS;
                }
                catch (Exception)
                {
                }

                return null;
            }
        }
        public static DataSet GetIdeaAsgnByAssignerId(int assignerId, DateTime? startDate = null, DateTime? endDate = null)
        {
            try
            {
                var lSQLConn = new SQLConn();
                lSQLConn.OpenConnection();

                var lSQL = "EXEC dbo.ideaAsgnGetByAssignerId @AssignerId=" + assignerId;
                // The date range is sent only when both bounds are given; if either is missing,
                // the procedure receives the assigner id alone. Dates are formatted as yyyyMMdd
                // HH:mm, so seconds are dropped.
                if (startDate != null && endDate != null)
                    lSQL += ", @StartDate=" + Utils.txt2sql(startDate.Value.ToString("yyyyMMdd HH:mm")) +
                                ", @EndDate=" + Utils.txt2sql(endDate.Value.ToString("yyyyMMdd HH:mm"));

                var lDS = lSQLConn.FillDataSet(lSQL);

                lSQLConn.CloseConnection();
                return lDS;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public static DataSet GetIdeaAsgnByStatus(string status, int pmemberId)
        {
            {
                try
                {
                    var lSQLConn = new SQLConn();
                    lSQLConn.OpenConnection();

                    // The status string goes through Utils.txt2sql, and the member id follows as a
                    // plain integer.
                    var lSQL = "EXEC dbo.ideaAsgnGetByStatus @Status=" + Utils.txt2sql(status)
                                        + ", @PMemberId=" + pmemberId;

                    var lDS = lSQLConn.FillDataSet(lSQL);

                    lSQLConn.CloseConnection();
                    return lDS;
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        public static DataSet GetAllIdeasAsgn(Int32 pmemberId)
        {
            {
                try
                {
                    var lSQLConn = new SQLConn();
                    lSQLConn.OpenConnection();

                    var lSQL = "EXEC dbo.ideaAsgnGetAll @PMemberId=" + pmemberId;

                    var lDS = lSQLConn.FillDataSet(lSQL);

                    lSQLConn.CloseConnection();
                    return lDS;
                }
                catch (Exception)
                {
                }

                return null;
            }
        }
        //check if the user has a role on an organization
        public static bool HasRoleOnOrganization(int pmemberId, int organizationId, kernel.Enums.OrganizationMemberRole role)
        {
            {
                try
                {
                    var lSQLConn = new SQLConn();
                    lSQLConn.OpenConnection();

                    SqlCommand lCommand = new SqlCommand("pmemberHasRoleOnOrganization", lSQLConn.Connection);
                    lCommand.CommandType = CommandType.StoredProcedure;

                    lCommand.Parameters.Add(new SqlParameter("@PMemberId", SqlDbType.Int));
                    lCommand.Parameters.Add(new SqlParameter("@OrganizationId", SqlDbType.Int));
                    lCommand.Parameters.Add(new SqlParameter("@Role", SqlDbType.Int));
                    // The procedure's RETURN value is captured through a ReturnValue parameter.
                    // Only 1 maps to true, so any other code, including 0 or 2, means no role.
                    SqlParameter pReturnValue = new SqlParameter("@Return_Value", DbType.Int32);
                    pReturnValue.Direction = ParameterDirection.ReturnValue;
                    lCommand.Parameters.Add(pReturnValue);

                    lCommand.Parameters["@PMemberId"].Value = pmemberId;
                    lCommand.Parameters["@OrganizationId"].Value = organizationId;
                    // The enum is sent as its integer value, so the enum and the procedure must
                    // agree on the numbers.
                    lCommand.Parameters["@Role"].Value = (int)role;

                    lCommand.ExecuteNonQuery();

                    lSQLConn.CloseConnection();
                    // The return value is read after CloseConnection; the parameter already holds
                    // it once ExecuteNonQuery has returned.
                    return (int.Parse(lCommand.Parameters["@Return_Value"].Value.ToString()) == 1);
                }
                catch (Exception)
                {
                }

                // This line is reached only through the catch, so a database error and a missing
                // role both produce false.
                return false;
            }
        }
    }
}
