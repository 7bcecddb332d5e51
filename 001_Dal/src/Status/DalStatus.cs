/*
 * Loads, adds, relabels and deletes the statuses of a project, each keyed by the project id and a
 * string status id. Every method opens its own SQLConn for one statement and closes it afterwards.
 * String values pass through Utils.txt2sql before being placed into the SQL text.
 */
using Entities;
using galrovex;
using System;
using System.Data;

namespace Dal.Status
{
    public static class DalStatus
    {
        public static System.Data.DataSet Load(int pProjectId, string pStatusId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.statusGetInfo @ProjectId=" + pProjectId.ToString() + ", @StatusId=" + Utils.txt2sql(pStatusId);
            System.Data.DataSet lDataSet = conn.FillDataSet(request);
            conn.CloseConnection();
            return lDataSet;
        }

        public static void Create(int pProjectId, string statusId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            // The status id is upper-cased on insert, while Load, Update and Delete send it
            // exactly as given.
            string request = "EXEC dbo.projectAddStatus @ProjectId=" + pProjectId.ToString() + ", @StatusId=" + Utils.txt2sql(statusId.ToUpper());
            conn.ExecuteNonQuery(request);
            conn.CloseConnection();
        }

        /// <summary>
        /// Writes all four labels together. None may be null, and each is cut to its first 50
        /// characters. The method returns 1 whatever the row count.
        /// </summary>
        public static int Update(string labelEn, string labelFr, string labelEs, string labelNl, int projectId, string statusId)
        {

            string req = "UPDATE dbo.PStatus SET "
                + " label_en = N" + Utils.txt2sql(labelEn.Substring(0, Math.Min(50, labelEn.Length)))
                + ", label_fr = N" + Utils.txt2sql(labelFr.Substring(0, Math.Min(50, labelFr.Length)))
                + ", label_es = N" + Utils.txt2sql(labelEs.Substring(0, Math.Min(50, labelEs.Length)))
                + ", label_nl = N" + Utils.txt2sql(labelNl.Substring(0, Math.Min(50, labelNl.Length)))
                + " WHERE project_id = " + projectId.ToString()
                + " AND status_id = " + Utils.txt2sql(statusId);

            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            conn.ExecuteNonQuery(req);
            conn.CloseConnection();
            return 1;
        }

        public static int Delete(int projectId, string statusId)
        {
            SQLConn conn = new SQLConn();
            conn.OpenConnection();
            string request = "EXEC dbo.statusDelete @ProjectId=" + projectId.ToString() + ", @StatusId=" + Utils.txt2sql(statusId);
            conn.ExecuteNonQuery(request);
            conn.CloseConnection();
            return 1;
        }

    }
}
