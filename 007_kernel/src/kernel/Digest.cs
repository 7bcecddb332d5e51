using System;
using System.Data;
using Dal.Newsletter;
using galrovex;

namespace kernel
{
    /// <summary>
    /// This class describes a digest. A digest is a set of listed events that appears in a design workspace.
    /// </summary>
    public class Digest : Entities.EntityDigest
    {
        /// <summary>
        /// Default contructor
        /// </summary>
        public Digest()
        {
        }
        /// <summary>
        /// Constructor from an existing digest.
        /// </summary>
        /// <param name="pDigestId">The identifier of the existing digest to load.</param>
        public Digest(int pDigestId)
        {
            // As with Load, an unknown identifier leaves an object holding only the requested
            // DigestId.
            Load(pDigestId);
        }
        /// <summary>
        /// Loads an existing digest
        /// </summary>
        /// <param name="pDigestId">The identifier of the existing digest to load.</param>
        /// <returns>An integer set to 1.</returns>
        public int Load(int pDigestId)
        {
            DigestId = pDigestId;
            //*************Call Dal******************
            DataSet ds = DalNewsletter.DigestGetInfo(pDigestId);

            if (ds.IsDataSetValid())
            {

                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                // Period stores the raw period_id column value as a string, for example daily or
                // weekly, and is empty when the column is null.
                Period = (string)ds.Tables["Result"].Rows[0]["period_id"].Nvl("");
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["sdate"] != DBNull.Value)
                    LastSendingDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["sdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["as_message"] != DBNull.Value)
                    AsMessage = Boolean.Parse(ds.Tables["Result"].Rows[0]["as_message"].ToString());
            }
            return 1;
        }
        /// <summary>
        /// Creates a digest
        /// </summary>
        /// <param name="pProjectId">The identifier of the concerned project.</param>
        /// <param name="pPeriod">The type of digest (daily, weekly, monthly, ...)</param>
        /// <param name="pAsMessage">Set to true is the warning is transmitted if a server message occurs.</param>
        /// <returns>An integer set with the digest id in case of success. -1 in case of failure.</returns>
        public int Create(int pProjectId, string pPeriod, bool pAsMessage)
        {
            int digestId = DalNewsletter.DigestCreate(pProjectId, pPeriod, pAsMessage);

            // On success only the in-memory fields are set; DigestId is not assigned from the
            // returned identifier.
            if (digestId > 0)
            {
                // Everything went fine
                ProjectId = pProjectId;
                Period = pPeriod;
                AsMessage = pAsMessage;
            }
            return digestId;
        }

        /// <summary>
        /// Updates a digest.
        /// </summary>
        /// <returns>An integer to '1' in case of success, '-1' in case of failure.</returns>
        public int Update()
        {
            // Only Period and AsMessage are written; the project and dates are not changed by an
            // update.
            return DalNewsletter.DigestUpdate(Period, AsMessage, DigestId);
        }
    }
}
