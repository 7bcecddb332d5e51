/*
 * Loads, creates, saves and deletes one course section row through the DAL section class, and
 * manages its illustration images on disk. Load maps the first "Result" row onto the inherited
 * entity fields, and Update writes them back keyed on SectionId. Load or a successful Create must
 * therefore run before Update, Delete or any method that relies on SectionId or SpocId.
 * Illustrations are kept as three prefixed copies (T1_, T2_, PR_) in a per-project folder named
 * "tipi_" plus the owning spoc's ProjectId, and GetIllustration turns the stored name into a web
 * path. Availability and session-section lookups are thin DAL wrappers, and GetXmlExport builds an
 * XML element describing the section.
 */
using System;
using System.Data;
using System.Xml;
using galrovex;
using kernel;
using kernel.session    ;

namespace spoc
{
	public class SpocSection : Entities.EntitySpocSection
    {
		
		public SpocSection()
		{
			
		}
		
        /// <summary>
        /// Any exception from Load is swallowed, so a failed lookup leaves a section holding only
        /// the fields set before the failure, which here includes at least SectionId.
        /// </summary>
        public SpocSection(int pSectionId)
        {
            try
            {
                Load(pSectionId);
			}catch(Exception){}
        }
		
        /// <summary>
        /// Errors are swallowed as in the id constructor, so no field is set when the code lookup
        /// fails before mapping.
        /// </summary>
        public SpocSection(string code)
        {
            try
            {
                Load(code);
            }
            catch (Exception) { }
        }

		public int Load(int pSectionId)
		{
			// SectionId is set before the lookup, so it keeps the requested id even when no row
			// comes back.
			SectionId = pSectionId;
			DataSet ds = Dal.Spoc.DalSpocSection.SpocSectionGetInfo(pSectionId);
			MapSpocSection(ds);
			return 1;
		}

        /// <summary>
        /// Unlike the id overload, SectionId stays unchanged unless the returned row supplies
        /// section_id.
        /// </summary>
        public int Load(string code)
        {
            DataSet ds = Dal.Spoc.DalSpocSection.SpocSectionGetInfo(code);
            MapSpocSection(ds);
            return 1;
        }
		
		/// <summary>
		/// Reads only the first row of the "Result" table, and with zero rows no property changes.
		/// Numeric and date columns that hold DBNull leave the current property values in place,
		/// while text columns fall back to an empty string through Nvl. Returns 1 in every case
		/// that does not throw.
		/// </summary>
		protected int MapSpocSection(DataSet ds)
		{
			if ( ds.Tables["Result"].Rows.Count > 0 )
			{
                if (ds.Tables["Result"].Rows[0]["section_id"] != DBNull.Value)
                    SectionId = int.Parse(ds.Tables["Result"].Rows[0]["section_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["spoc_id"] != DBNull.Value) 
                    SpocId = int.Parse(ds.Tables["Result"].Rows[0]["spoc_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value) 
                    AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["position"] != DBNull.Value) 
                    Position = int.Parse(ds.Tables["Result"].Rows[0]["position"].ToString());
				
				Title = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["title"],"");
				Description = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["descr"],""); 
				Program = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["program"],""); 
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
                if (ds.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
                    LastModificationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["mdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["lastmodificationage"] != DBNull.Value)
                    LastModificationAge = int.Parse(ds.Tables["Result"].Rows[0]["lastmodificationage"].ToString());
                AuthorFName = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"], "");
                AuthorLName = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"], "");
                AuthorEmail = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["email"], "");
				Code = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["Code"],"");
				Illustration = (string)galrovex.Utils.Nvl(ds.Tables["Result"].Rows[0]["illustration"],string.Empty);
			}
			return 1;
		}
		
        public int Create(Spoc pSpoc, string pTitle, int pAuthorId)
        {
            int iReturnValue = 1;
            // A null title throws here before any database call. A blank or whitespace-only title
            // makes the method return -1 without creating anything.
            string tempTitle = pTitle.Trim();
            if (tempTitle == ""){
				iReturnValue = -1;
			}
            if (iReturnValue > 0)
            {
                // A positive result is the new section id. That id, or the DAL's non-positive
                // result, is what the method returns.
                iReturnValue = Dal.Spoc.DalSpocSection.Create(pSpoc.SpocId, pTitle, pAuthorId);
                if (iReturnValue > 0)
                {
					// The row is created with the title as passed, then reloaded and written back
					// with the trimmed title. For example, " Intro " ends up stored as "Intro"
					// after the Update.
					Load(iReturnValue);
					Title = tempTitle;
					Update();
                }
            }
            return iReturnValue;

        }
		
		public int Create(Spoc pSpoc, string pTitle)
        {
			// The section author defaults to the spoc's own author.
			return Create(pSpoc, pTitle, pSpoc.AuthorId);
		}
		
		public int Update()
		{
			// Only the listed fields are saved for SectionId. SpocId and the author name and email
			// fields are not part of the write.
			return Dal.Spoc.DalSpocSection.Update(Title, Description, Illustration, CreationDate, AuthorId, Position, SectionId, Code, Program);
		}
		
		public int Delete(int DPmember_Id)
		{
			//Supprimer les images illustration
			DeleteIllusFiles();

			// The illustration files are removed first, while Illustration still names them. The
			// DAL delete then receives the caller's member id together with SectionId, and its
			// result is returned.
			return Dal.Spoc.DalSpocSection.Delete(DPmember_Id, SectionId);
		}
		
		public int AddBean(int pAuthorId, string pTitle)
		{
			SpocBean objSpocBean = new SpocBean();
			// The new bean is attached to this section, so SectionId must already be loaded.
			return objSpocBean.Create(SectionId, pAuthorId, pTitle);
		}

        public void DeleteIllusFiles()
        {
            // The folder depends on the owning spoc's ProjectId, so a Spoc is constructed from
            // SpocId on every call.
            Spoc objSpoc = new Spoc(SpocId);
            int iProjectId = objSpoc.ProjectId;
            string sIllustrationFilePath = CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + iProjectId + "\\";

            // Each of the three prefixed copies is deleted in its own try block. A missing or
            // locked file therefore does not stop the others from being removed, and no error
            // reaches the caller.
            if (!String.IsNullOrEmpty(Illustration))
            {
                try
                {
                    System.IO.File.Delete(sIllustrationFilePath + "T1_" + Illustration);
                }
                catch
                { }
                try
                {
                    System.IO.File.Delete(sIllustrationFilePath + "T2_" + Illustration);
                }
                catch (Exception)
                {}
                try
                {
                    System.IO.File.Delete(sIllustrationFilePath + "PR_" + Illustration);
                }
                catch (Exception) { }
            }
        }

        public void SaveIllustration(string pSrcImage)
        {
            Spoc objSpoc = new Spoc(SpocId);
            int iProjectId = objSpoc.ProjectId;
            string sIllustrationStorage = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + iProjectId + "\\";
            Utils.CreateFolder(sIllustrationStorage);
            // The extension is whatever follows the last dot, so "photo.png" gives "png". With no
            // dot, LastIndexOf returns -1 and the whole path becomes the extension.
            string extension = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);
            // The stored name is SectionId followed by the MD5 of the source path combined with
            // GetSalt(8), then the extension; for section 42 and a .png source it has the form
            // "42" + hash + ".png".
            string sIllustrationFilename = SectionId + galrovex.Utils.GetMD5(pSrcImage + galrovex.Utils.GetSalt(8)) + "." + extension;
            string sIllustrationFilePathT1 = sIllustrationStorage + "T1_" + sIllustrationFilename;
            string sIllustrationFilePathT2 = sIllustrationStorage + "T2_" + sIllustrationFilename;
            string sIllustrationFilePathIdea = sIllustrationStorage + "PR_" + sIllustrationFilename;

            // Runs while Illustration still holds the previous file name, so the old copies are
            // removed before the new name replaces it.
            DeleteIllusFiles();
            //T1
            if (System.IO.File.Exists(sIllustrationFilePathT1))
                System.IO.File.Delete(sIllustrationFilePathT1);
            // File.Copy does not overwrite an existing file, which is why any file already at the
            // target is deleted first. The same pattern repeats for the T2_ and PR_ copies.
            System.IO.File.Copy(pSrcImage, sIllustrationFilePathT1);
            // A failure while preparing the T1 or T2 copy is ignored and leaves the unprocessed
            // copy in place.
            try
            {
                Utils.PrepareImage(sIllustrationFilePathT1, sIllustrationFilePathT1, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT);
            }
            catch (Exception)
            { }

            //T2
            if (System.IO.File.Exists(sIllustrationFilePathT2))
                System.IO.File.Delete(sIllustrationFilePathT2);
            System.IO.File.Copy(pSrcImage, sIllustrationFilePathT2);
            try
            {
                Utils.PrepareImage(sIllustrationFilePathT2, sIllustrationFilePathT2, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT);
            }
            catch (Exception)
            { }


            //tofit
            if (System.IO.File.Exists(sIllustrationFilePathIdea))
                System.IO.File.Delete(sIllustrationFilePathIdea);
            System.IO.File.Copy(pSrcImage, sIllustrationFilePathIdea);
            // ResizeImage is not wrapped in a try block. An exception here propagates before
            // Illustration and the database are updated, leaving the three new copies on disk.
            Utils.ResizeImage(sIllustrationFilePathIdea, sIllustrationFilePathIdea, CfgVar.PREVIEW_MAX_WIDTH, CfgVar.PREVIEW_MAX_HEIGHT);

            Illustration = sIllustrationFilename;
            // Persists the new file name, so the database points at the copies just written rather
            // than the deleted ones.
            Update();
        }

        /// <summary>
        /// Checks run in order. A value containing "/media/" in any case, or an http or https
        /// address, is returned trimmed as it is. Any other value is given the prefix and resolved
        /// under the spoc's project folder.
        /// </summary>
        public string GetIllustration(string pPrefix, int projectId)
        {
            if (!String.IsNullOrEmpty(Illustration) && Illustration.ToLower().Contains("/media/"))
            {
                return Illustration.Trim();
            }

            if (!String.IsNullOrEmpty(Illustration) && (Illustration.Contains("http://") || Illustration.Contains("https://")))
            {
                return Illustration.Trim();
            }

            Spoc spoc = new Spoc(SpocId);

            int iProjectId = spoc.ProjectId;
            // For example, prefix "T1_" gives "/images/spoc/T1_default.jpg".
            string sDefaultIllustration = "/images/spoc/" + pPrefix + "default.jpg";

            string sIllustrationFilePath = CfgVar.SPOCMEDIA_STORAGE_PATH + "tipi_" + iProjectId + "\\";
            string sIllustrationFileName = pPrefix + Illustration;

            // When the spoc belongs to a project other than projectId and that project is of kind
            // TRAINER, the path is returned without checking the file on disk. The Project is
            // loaded only when the first two tests pass. For example, project 7, prefix "T1_" and
            // Illustration "42x.png" give "/spoc_media/tipi_7/T1_42x.png".
            if (spoc.ProjectId != projectId && !String.IsNullOrEmpty(Illustration) && new kernel.Project(spoc.ProjectId).Kind == kernel.Enums.ProjectKind.TRAINER)
            {
                return ("/spoc_media/tipi_" + iProjectId + "/" + sIllustrationFileName);
            }
            else if (!String.IsNullOrWhiteSpace(Illustration) && System.IO.File.Exists(sIllustrationFilePath + sIllustrationFileName))
            {
                // In the other cases the same path is returned only if the file exists in the
                // storage folder; otherwise the default image is used.
                return ("/spoc_media/tipi_" + iProjectId + "/" + sIllustrationFileName);
            }
            else
            {
                return sDefaultIllustration;
            }
        }
		
        public DataSet GetBeans()
        {
            return Dal.Spoc.DalSpocSection.GetBeans(SectionId);
        }

        public DataSet GetKnowledges()
        {
            return Dal.Spoc.DalSpocSection.GetKnowledges(SectionId);
        }

        public DataSet GetPMStat(int pPMId, int pSessionId)
        {
            return Dal.Spoc.DalSpocSection.GetPMStat(pPMId, pSessionId, SectionId);
        }

        /// <summary>
        /// Uses only its arguments, not this section's fields, and pSectionId may be null.
        /// </summary>
        public DataSet IsAvailable(int? pSectionId, int pSessionId)
        {
            return Dal.Spoc.DalSpocSection.IsAvailable(pSectionId, pSessionId);
        }

        /// <summary>
        /// Like IsAvailable, this uses only its arguments. beginDate and endDate default to null.
        /// </summary>
        public int SetAvailability(bool exist, int sectionId, int sessionId, DateTime date, string message, DateTime? beginDate = null, DateTime? endDate = null)
        {
            return Dal.Spoc.DalSpoc.SpocSectionSetAvailability(exist, sectionId, sessionId, date, message, beginDate, endDate);
        }

        public void DropAvailability(int pSessionId)
        {
            // The session id is passed first, then this section's id.
            Dal.Spoc.DalSpocSection.DropAvailability(pSessionId, SectionId);
        }

        /// <summary>
        /// Every row is mapped, but each new object replaces the previous one, so the result holds
        /// the last row's values. Null comes back when the lookup returns no table or no rows.
        /// Empty date columns become default(DateTime), and an empty message becomes "".
        /// </summary>
        public static SpocSessionSection GetSessionSection(int id)
        {
            SpocSessionSection sessionsection = null;
            DataSet ds = Dal.Spoc.DalSpoc.GetSpocSessionSection(id);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    sessionsection = new SpocSessionSection
                    {
                        Id = Convert.ToInt32(dr["Id"]),
                        SectionId = Convert.ToInt32(dr["SectionId"]),
                        SessionId = Convert.ToInt32(dr["SessionId"]),
                        DateFrom = !string.IsNullOrEmpty(dr["date_from"].ToString()) ? DateTime.Parse(dr["date_from"].ToString()) : default(DateTime),
                        BeginDate = !string.IsNullOrEmpty(dr["BeginDate"].ToString()) ? DateTime.Parse(dr["BeginDate"].ToString()) : default(DateTime),
                        EndDate = !string.IsNullOrEmpty(dr["EndDate"].ToString()) ? DateTime.Parse(dr["EndDate"].ToString()) : default(DateTime),
                        Message = !string.IsNullOrEmpty(dr["message"].ToString()) ? dr["message"].ToString() : ""
                    };
                }
            }
            return sessionsection;
        }

        /// <summary>
        /// Reads rows the same way as GetSessionSection, so only the last row's values are kept.
        /// SectionId, SessionId and DateFrom are not set on the result.
        /// </summary>
        public SpocSessionSection GetAllSessionSection()
        {
            SpocSessionSection sessionsection = null;
            DataSet ds = Dal.Spoc.DalSpoc.GetAllSpocSessionSection();
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    sessionsection = new SpocSessionSection
                    {
                        Id = Convert.ToInt32(dr["Id"]),
                        BeginDate = !string.IsNullOrEmpty(dr["BeginDate"].ToString()) ? DateTime.Parse(dr["BeginDate"].ToString()) : default(DateTime),
                        EndDate = !string.IsNullOrEmpty(dr["EndDate"].ToString()) ? DateTime.Parse(dr["EndDate"].ToString()) : default(DateTime),
                        Message = !string.IsNullOrEmpty(dr["message"].ToString()) ? dr["message"].ToString() : "",
                        Title = !string.IsNullOrEmpty(dr["title"].ToString()) ? dr["title"].ToString() : "",
                        Code = !string.IsNullOrEmpty(dr["code"].ToString()) ? dr["code"].ToString() : ""
                    };
                }
            }
            return sessionsection;
        }

        public string GetHtmlExport()
        {
            return "A FAIRE";
        }

        /// <summary>
        /// Title is always wrapped in CDATA. The Description element is always added, but it stays
        /// empty when Description is null or empty.
        /// </summary>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement xLessonElem = pDoc.CreateElement("Section");
            xLessonElem.SetAttribute("SectionId", SectionId.ToString());
            xLessonElem.SetAttribute("AuthorName", AuthorFName + " " + AuthorLName);
            xLessonElem.SetAttribute("AuthorId", AuthorId.ToString());
            // AuthorId is passed through PMember to get a MemberId for Member. Avatar URLs are
            // then fetched from that Member at 24, 50 and 80 pixels.
            Member objAuthor = new Member(new PMember(AuthorId).MemberId);
            xLessonElem.SetAttribute("AuthorAvatar_24", objAuthor.GetAvatarUrl(24));
            xLessonElem.SetAttribute("AuthorAvatar_50", objAuthor.GetAvatarUrl(50));
            xLessonElem.SetAttribute("AuthorAvatar_80", objAuthor.GetAvatarUrl(80));
            xLessonElem.SetAttribute("CreationDate", CreationDate.ToString());

            //Titre
            XmlElement xTitleElem = pDoc.CreateElement("Title");
            XmlCDataSection xTitleCData = pDoc.CreateCDataSection(Title);
            xTitleElem.AppendChild(xTitleCData);
            xLessonElem.AppendChild(xTitleElem);


            //Description
            XmlElement xDescriptionElem = pDoc.CreateElement("Description");
            if (!string.IsNullOrEmpty(Description))
            {
                XmlCDataSection xDescriptionCData = pDoc.CreateCDataSection(Description);
                xDescriptionElem.AppendChild(xDescriptionCData);
            }
            xLessonElem.AppendChild(xDescriptionElem);

            return xLessonElem;
        }
	}
}
