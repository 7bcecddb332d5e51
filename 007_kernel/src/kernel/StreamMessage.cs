/*
 * Holds one stream message and moves it to and from the data layer. Load reads the first "Result"
 * row for a message id, passing an optional language code to the query, and fills TranslatedTheme
 * from its ttheme column. Create inserts a message and, on success, reloads this instance from the
 * new id.
 */
using System;
using System.Data;
using galrovex;

namespace kernel
{
    public class streamMessage
    {
        public string Body { get; set; }
        public string Theme { get; set; }
        public string TranslatedTheme { get; set; }
        public DateTime CreationDate { get; set; }
        public int MessageId { get; set; }
        public int AuthorId { get; set; }
        public int ProjectId { get; set; }

        public streamMessage()
        {
        }

        public streamMessage(int messageId)
        {
            Load(messageId);
        }

        public streamMessage(int messageId, string pLng)
        {
            Load(messageId, pLng);
        }

        public int Load(int messageId, string pLng = "")
        {
            // Set first so it survives an empty result; Load returns 1 either way.
            MessageId = messageId;

            DataSet ds = Dal.Message.DalStreamMessage.Load(messageId, pLng);
            if (Utils.IsDataSetValid(ds))
            {
                if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());

                if (ds.Tables["Result"].Rows[0]["projectId"] != DBNull.Value)
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["projectId"].ToString());
                
                Body = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["body"], string.Empty);
                Theme = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["theme"], string.Empty);
                TranslatedTheme = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ttheme"], string.Empty);

                if (ds.Tables["Result"].Rows[0]["cDate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cDate"].ToString());
            }
            return 1;
        }

        public int Create(string pBody, string pTheme, int pAuthorId, int pProjectId)
        {
            int returncode = 1;
            string label = pTheme.Trim();

            if (label.Length > 50)
                label = label.Substring(0, 50);

            // A body that is empty or only whitespace returns -1 without reaching the data layer,
            // so "   " gives -1.
            if (pBody.Trim().Replace("<br>", "<br />") == "")
            {
                returncode = -1;
            }

            if (returncode > 0)
            {
                // A positive result is taken as the new message id and loaded into this instance;
                // zero or negative codes are returned unchanged.
                returncode = Dal.Message.DalStreamMessage.Create(pBody, pTheme, pAuthorId, pProjectId);
                if (returncode > 0)
                    Load(returncode);
            }

            return returncode;
        }

        public bool Drop()
        {
            return Dal.Message.DalStreamMessage.Drop(MessageId);
        }

        public int Update()
        {
            // Persists only Theme; the other properties are not written.
            return Dal.Message.DalStreamMessage.Update(Theme, MessageId);
        }
    }
}
