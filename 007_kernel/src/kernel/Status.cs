/*
 * Holds one project status and its four language labels. Load, Update and Delete identify a status
 * by ProjectId plus StatusId. Load lowercases and trims the id before querying, and returns 1 when
 * a valid row comes back or -1 otherwise.
 */
using System;
using System.Data;
using galrovex;

namespace kernel
{
    public class Status
    {
        public string StatusId { get; set; }
        public int ProjectId { get; set; }
        public string Label { get; set; }
        public string LabelEn { get; set; }
        public string LabelFr { get; set; }
        public string LabelEs { get; set; }
        public string LabelNl { get; set; }

        public Status()
        {
        }

        public Status(int pProjectId, string pStatusId)
        {
            Load(pProjectId, pStatusId);
        }

        public int Load(int pProjectId, string pStatusId)
        {
            ProjectId = pProjectId;
            StatusId = pStatusId.ToLower().Trim();

            DataSet ds = Dal.Status.DalStatus.Load(ProjectId, StatusId);
            if (Utils.IsDataSetValid(ds))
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
            string statusId2 = pStatusId.Trim();
            // Blank or all-space ids are ignored and no call is made; otherwise the status is
            // created and then read back, so the labels reflect what the new row holds.
            if (statusId2 != "")
            {
                Dal.Status.DalStatus.Create(pProjectId, statusId2);
                Load(pProjectId, pStatusId);
            }
        }

        public int Update()
        {
            // Writes only the four language labels; the Label property is not stored here.
            return Dal.Status.DalStatus.Update(LabelEn, LabelFr, LabelEs, LabelNl, ProjectId, StatusId);
        }

        public int Delete()
        {
            return Dal.Status.DalStatus.Delete(ProjectId, StatusId);
        }
    }
}
