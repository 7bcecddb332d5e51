/*
 * Holds one project status and its labels in four languages, read from and written back through
 * the status data layer. Load sets ProjectId and the normalized StatusId, which Update and Delete
 * later use as the key. Load or create an instance before calling those two methods.
 */
using System;
using System.Data;
using log4net;


namespace Services
{
    public class ServicesStatus
    {
        public string StatusId
        {
            get;
            set;
        }
        public int ProjectId
        {
            get;
            set;
        }
        public string Label
        {
            get;
            set;
        }
        public string LabelEn
        {
            get;
            set;
        }
        public string LabelFr
        {
            get;
            set;
        }
        public string LabelEs
        {
            get;
            set;
        }
        public string LabelNl
        {
            get;
            set;
        }

        public ServicesStatus()
        {

        }

        /// <param name="pProjectId"></param>
        /// <param name="pStatusId"></param>
        public ServicesStatus(int pProjectId,  string pStatusId)
        {
             Load(pProjectId, pStatusId);
        }

        /// <param name="pProjectId"></param>
        /// <param name="pStatusId"></param>
        /// <returns></returns>
        public int Load(int pProjectId,  string pStatusId)
        {
            DataSet ds;

            // The key fields are set before the query, so a failed load still leaves Update and
            // Delete aimed at the requested status.
            ProjectId = pProjectId;
            // Trimming and lowercasing build the key, so " Open " becomes "open". A null id throws
            // here, before any query runs.
            StatusId = pStatusId.ToLower().Trim(); // Id to lower case

            ds = Dal.Status.DalStatus.Load(ProjectId, StatusId);

            // If the data set is invalid, the labels keep their earlier values and -1 is returned.
            // Only the first row of the Result table is read.
            if (galrovex.Utils.IsDataSetValid(ds))
            {

                LabelEn = (string)ds.Tables["Result"].Rows[0]["label_en"];
                LabelFr = (string)ds.Tables["Result"].Rows[0]["label_fr"];
                LabelEs = (string)ds.Tables["Result"].Rows[0]["label_es"];
                LabelNl = (string)ds.Tables["Result"].Rows[0]["label_nl"];

                return 1;
            }
            return -1;

        }

        public void Create(int pProjectId, string pStatusId)
        {
            string statusid = pStatusId.Trim();

            // A blank or whitespace-only id creates nothing. Otherwise the new row is read back
            // through Load, which sets the key and the labels.
            if (statusid != "")
            {
                Dal.Status.DalStatus.Create(pProjectId, statusid);
                Load(pProjectId, pStatusId);
            }
        }

        /// <returns></returns>
        public int Update()
        {
            return Dal.Status.DalStatus.Update(LabelEn, LabelFr, LabelEs, LabelNl, ProjectId, StatusId);
        }

        /// <returns></returns>
        public int Delete()
        {
            return Dal.Status.DalStatus.Delete(ProjectId, StatusId);
        }
    }
}
