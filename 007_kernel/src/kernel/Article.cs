/*
 * Article is a Message flagged as an article, whose ArticleId mirrors MessageId after a load or a
 * create. Creating one also subscribes the author to its notifications. Its illustration lives as
 * four resized copies (BIG, SMALL, PR, DET) in a per-project folder, and the database stores only
 * the shared file name. Cloning builds a new Message from this article's state, re-linking its
 * tags, categories, extended properties, documents and destinations, and optionally duplicating
 * the illustration files.
 */
using System;
using System.Data;
using Entities;
using kernel.Mappers;

namespace kernel
{
    public class Article : Message
    {
		#region Properties
		public int ArticleId { get; set; }
		#endregion Properties

		#region Contructors
		public Article() { }

        /// <summary>
        /// The inherited Load fills MessageId, which is then copied into ArticleId so both ids hold
        /// the same value.
        /// </summary>
        public Article(int pArticleId)
        {
            Load(pArticleId);
            this.ArticleId = this.MessageId;
        }
		#endregion Constructors

		#region Methods
		#region public
		/// <summary>
		/// The base create inserts the message, and only then is the article flag set. Update
		/// writes the flag back, and Notify subscribes the author. The id returned is the base
		/// create's result, not ArticleId.
		/// </summary>
		public override int Create(
			int pProjectId,
			int pAuthorId, 
			string pTitle, 
			string pContent, 
			bool pAllowComments,
			string pDestinationType,
			int pDestinationId,
            Enums.MessageType messageType = Enums.MessageType.ARTICLE)

		{
			int msgId =  base.Create(pProjectId, pAuthorId, pTitle, pContent, pAllowComments, pDestinationType, pDestinationId, messageType);
			IsArticle = true;
			this.ArticleId = this.MessageId;
			Update();
			// Subscribes the author to events on the new article under the "a" type code. Its
			// boolean result is not checked.
			Notify(pAuthorId);
			return msgId;
		}
        
        /// <summary>
        /// Files are removed first, while Illustration still names them, and then the record is
        /// deleted.
        /// </summary>
        public override bool Delete()
        {
            DeleteIllusFiles();
            return base.Delete();
        }

        /// <summary>
        /// Builds each path as the storage root plus "tipi_&lt;ProjectId&gt;\" plus a size prefix
        /// plus the stored name. With ProjectId 12 and Illustration "7f3.jpg", the BIG file is
        /// "tipi_12\BIG7f3.jpg". Each delete has its own try, so a missing or locked variant does
        /// not stop the rest.
        /// </summary>
        public void DeleteIllusFiles()
        {
            //delete old
            string IllusDir = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";

            if (!String.IsNullOrEmpty(Illustration))
            {
                try { System.IO.File.Delete(IllusDir + "BIG" + Illustration); }
                catch (Exception) { }
                try { System.IO.File.Delete(IllusDir + "SMALL" + Illustration); }
                catch (Exception) { }
                try { System.IO.File.Delete(IllusDir + "PR" + Illustration); }
                catch (Exception) { }
                try { System.IO.File.Delete(IllusDir + "DET" + Illustration); }
                catch (Exception) { }
            }
        }

        public void SaveIllustration(String pSrcImage)
        {
            string IllusDir = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";

            //create folder (if necessary)
            galrovex.Utils.CreateFolder(IllusDir);

            //get image extension
            string FileExt = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);

            //generate a unique file name in the destination directory
            string FinalFileName = ArticleId.ToString() + galrovex.Utils.GetMD5(pSrcImage + galrovex.Utils.GetSalt(8)) + "." + FileExt;

            string FinalDestinationPathBig = IllusDir + "BIG" + FinalFileName;
            string FinalDestinationPathSmall = IllusDir + "SMALL" + FinalFileName;
            string FinalDestinationPathPreview = IllusDir + "PR" + FinalFileName;
            string FinalDestinationPathDetail = IllusDir + "DET" + FinalFileName;

            //COPY ALL COPY
            //copy source file to BIG 
            if (System.IO.File.Exists(FinalDestinationPathBig))
            {
                System.IO.File.Delete(FinalDestinationPathBig);
            }
            System.IO.File.Copy(pSrcImage, FinalDestinationPathBig);
            // If resizing fails, the unresized copy is kept; here and for SMALL the exception is
            // swallowed. The PR and DET steps below let exceptions escape.
            try { galrovex.Utils.PrepareImage(FinalDestinationPathBig, FinalDestinationPathBig, CfgVar.ILLUSTRATION_WIDTH_BIG, CfgVar.ILLUSTRATION_HEIGHT_BIG); }
            catch (Exception) { }

            //copy source file to SMALL
            if (System.IO.File.Exists(FinalDestinationPathSmall))
            {
                System.IO.File.Delete(FinalDestinationPathSmall);
            }
            System.IO.File.Copy(pSrcImage, FinalDestinationPathSmall);
            try { galrovex.Utils.PrepareImage(FinalDestinationPathSmall, FinalDestinationPathSmall, CfgVar.ILLUSTRATION_WIDTH_SMALL, CfgVar.ILLUSTRATION_HEIGHT_SMALL); }
            catch (Exception) { }

            //copy source file to preview dir
            if (System.IO.File.Exists(FinalDestinationPathPreview))
            {
                System.IO.File.Delete(FinalDestinationPathPreview);
            }
            System.IO.File.Copy(pSrcImage, FinalDestinationPathPreview);
            // The preview uses ResizeImage with the PREVIEW_MAX bounds rather than PrepareImage.
            galrovex.Utils.ResizeImage(FinalDestinationPathPreview, FinalDestinationPathPreview, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            //MOVE AND COPY
            //move source file to detail
            if (System.IO.File.Exists(FinalDestinationPathDetail))
            {
                System.IO.File.Delete(FinalDestinationPathDetail);
            }
            // The move must come after all the copies, because it removes the source they read
            // from.
            System.IO.File.Move(pSrcImage, FinalDestinationPathDetail);
            galrovex.Utils.PrepareImage(FinalDestinationPathDetail, FinalDestinationPathDetail, CfgVar.ILLUSTRATION_WIDTH_DETAILS, CfgVar.ILLUSTRATION_HEIGHT_DETAILS);

            //erase old files once the new ones are written
            DeleteIllusFiles();

            //put the magic path into DB
            Illustration = FinalFileName;

            // DeleteIllusFiles has already run while Illustration still held the old name. This
            // persists the new name.
            Update();
        }        
		#endregion public

		#region Following
		public bool IsNotificationOn(int pmId)
		{
			return Dal.Message.DalEvent.IsNotificationOn(ArticleId, pmId, "a");
		}
		
		public bool Notify(int pmId)
		{
			return Dal.Message.DalEvent.Notify(ArticleId, pmId, "a");
		}
		
		/// <summary>
		/// If the member already has notifications on, it returns true without subscribing again.
		/// Otherwise it falls through to the one-argument Notify.
		/// </summary>
		public bool Notify(int pProjectMemberId, bool bForced)
		{
		    return IsNotificationOn(pProjectMemberId)
                ? true
                : Notify(pProjectMemberId);
		}
		#endregion Following

		#region Cloning
		/// <summary>
		/// Returns the new message's id, or -1 when its creation returns 0 or less. The copy is a
		/// plain Message, and its title is titlePrefix + Title.
		/// </summary>
		public int Clone(int pMemberId, string titlePrefix, bool duplicateIllustration, string lng, Enums.MessageType messageType)
		{
            Message msg = new Message();

            if (msg.Create(ProjectId, pMemberId, titlePrefix + Title, Content, messageType) > 0)
            {
                
                // These flags are set after Create and reach the database only through msg.Update
                // at the end.
                msg.IsHighlighted = IsHighlighted;
                msg.IsArticle     = IsArticle;

                //Recopy the Tags
                foreach (DataRow dr in GetTags(0).Tables["result"].Rows)
                {
                    msg.AddTag(int.Parse(dr["tag_id"].ToString()));
                }
                //copy System Tag
                foreach (DataRow dr in GetSystemTags(0).Tables["result"].Rows)
                {
                    msg.AddTag(int.Parse(dr["tag_id"].ToString()));
                }

                // Category rows are also read from the tag_id column.
                foreach (DataRow dr in GetCategories().Tables["result"].Rows)
                {
                    msg.AddCategory(int.Parse(dr["tag_id"].ToString()));
                }

                Project p = new Project(ProjectId);
                // Only properties defined for the project in lng are considered, and each one is
                // copied only when this article has a non-empty value.
                System.Data.DataTable dtEpds = p.GetExtPropDef(lng).Tables["result"];
                for (int i = 0; i < dtEpds.Rows.Count; i++)
                {
                    ExtPropDef epd = new ExtPropDef(int.Parse(dtEpds.Rows[i]["epd_id"].ToString()));
                    string ss = GetExtProp(epd.Key);
                    if (!string.IsNullOrEmpty(ss))
                        msg.SetExtProp(epd.Key, ss);
                }
                // A non-empty lng overrides the source's language. Otherwise the article's own
                // "lng" property is carried over when present.
                if (!string.IsNullOrEmpty(lng))
                    msg.SetExtProp("lng", lng);
                else
                {
                    string s = GetExtProp("lng");
                    if (!string.IsNullOrEmpty(s)) msg.SetExtProp("lng", s);
                }

                foreach (DataRow dr in GetDocuments(0).Tables["result"].Rows)
                {
                    // Existing documents are linked to the new message under the "idea" type; the
                    // documents themselves are not duplicated.
                    Document d = new Document(int.Parse(dr["document_id"].ToString()));
                    d.LinkTo("idea", msg.MessageId);
                }

                foreach (DataRow dr in GetDestination().Tables["result"].Rows)
                {
                    msg.AddDestination(int.Parse(dr["list_id"].ToString()));
                }

				if (duplicateIllustration)
				{
                    string q = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId.ToString() + "\\";
					string NewSrcIllustration = Illustration;

					// Files are duplicated only when the SMALL variant exists. A name is chosen by
					// prepending "copy_" until no SMALL file has it: "a.jpg" becomes "copy_a.jpg",
					// or "copy_copy_a.jpg" if that is taken.
					if (System.IO.File.Exists(q + "SMALL" + Illustration))
					{
						NewSrcIllustration = "copy_" + Illustration;
						while (System.IO.File.Exists(q + "SMALL" + NewSrcIllustration)) NewSrcIllustration = "copy_" + NewSrcIllustration;

						string[] mids = new string[] { "BIG", "SMALL", "DET", "PR" };
						foreach (string mid in mids)
						{
							System.IO.File.Copy(q + mid + Illustration, q + mid + NewSrcIllustration);
						}
					}

					// When the SMALL file was absent, NewSrcIllustration still equals
					// Illustration, so the clone points at the same files.
					msg.Illustration = NewSrcIllustration; 
				}
				else
					msg.Illustration = Illustration; 


                // Persists every property set after Create in a single update.
                msg.Update();

                return msg.MessageId;
			}
			return -1;

		}


		#endregion cloning

		#endregion Methods
	}
}
