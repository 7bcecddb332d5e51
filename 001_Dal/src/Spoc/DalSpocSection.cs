/*
 * Reads and changes learning-path sections: lookup by id or by code, creation, field updates,
 * deletion, beans and knowledges of a section, per-member stats, and per-session availability
 * checks and removal. Each method opens its own SQLConn and closes it before returning. Create is
 * the only method that returns an id generated by the database, through an output parameter.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using galrovex;

namespace Dal.Spoc
{
    public static class DalSpocSection
    {

        public static DataSet SpocSectionGetInfo(int pSectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionGetInfo @SectionId=" + pSectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet SpocSectionGetInfo(string code)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionGetInfo @SectionCode=" + Utils.txt2sql(code);
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static int Create(int spocId,string pTitle, int pAuthorId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            SqlCommand cmd = new SqlCommand("spocAddSection", Conn.Connection);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@SpocId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));

            SqlParameter paramId = new SqlParameter("@SectionId", SqlDbType.Int);
            paramId.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(paramId);
            
            cmd.Parameters["@SpocId"].Value = spocId;
            
            cmd.Parameters["@AuthorId"].Value = pAuthorId;

            int id = -1;
            try
            {
                cmd.ExecuteNonQuery();
                // An output parameter's value is available only after the command has run, so it
                // is read after ExecuteNonQuery.
                id = Int32.Parse(cmd.Parameters["@SectionId"].Value.ToString());
            }
            catch (Exception)
            {
                id = -11;
            }
            Conn.CloseConnection();
            return id;
        }
        /// <summary>
        /// Overwrites every listed column of one section. The title is cut to its first 255
        /// characters (a 300-character title keeps 255), and a creationDate of DateTime.MinValue
        /// writes GETDATE() in place of a date. illustration is the only value passed to txt2sql
        /// with a second argument.
        /// </summary>
        public static int Update(string title, string description, string illustration, DateTime creationDate, int authorId, int position, int sectionId, string code, string program)
        {
            string query =  @" 
                               UPDATE dbo.SPOC_Section 
                               SET  title = N" + Utils.txt2sql(title.Substring(0, Math.Min(255, title.Length))) + @", 
                                    descr = N" + Utils.txt2sql(description) + @", illustration = " + Utils.txt2sql(illustration, true) + @",
					                cdate = " + (creationDate != DateTime.MinValue ? Utils.txt2sql(creationDate.ToString("yyyyMMdd HH:mm")) : "GETDATE()") + ", " + @"
						            author_id = " + authorId + @", 
					                position = " + position + @",
                                    Code = " + Utils.txt2sql(code) + @",
                                    Program = " + Utils.txt2sql(program)
                            + @" WHERE section_id = " + sectionId;
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
            // Always returns 1, whatever number of rows the UPDATE changed.
            return 1;
        }
        public static int Delete(int DPmember_Id, int sectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocDropSection @SectionId=" + sectionId + ", @DPMemberId =" + DPmember_Id;
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
            return 1;
        }
        public static DataSet GetBeans(int sectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionGetBeans @SectionId="+sectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetKnowledges(int sectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionGetKnowledges @SectionId=" + sectionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet GetPMStat(int pPMId, int pSessionId, int sectionId)
        {
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionGetPMStats @SectionId=" + sectionId + ", @PMId=" + pPMId + ", @SessionId=" + pSessionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        public static DataSet IsAvailable (int? pSectionId, int pSessionId)
        {
            string sid = pSectionId != null ? "@SectionId=" + pSectionId + ", " : "";
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionIsAvailable " + sid + " @SessionId=" + pSessionId;
            DataSet ds = Conn.FillDataSet(query);
            Conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Removes the availability that DalSpoc.SpocSectionSetAvailability stores for the same
        /// section and session pair.
        /// </summary>
        public static void DropAvailability(int pSessionId, int sectionId)
        {
            
            SQLConn Conn = new SQLConn();
            Conn.OpenConnection();
            string query = "EXEC dbo.spocSectionDropAvailability @SectionId="+ sectionId + ", @SessionId="+ pSessionId;
            Conn.ExecuteNonQuery(query);
            Conn.CloseConnection();
            
        }

    }
}
