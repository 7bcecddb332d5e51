using System;
using System.Data;
using System.IO;
using System.Xml;
using kernel;
using galrovex;
using Dal.Spoc;

namespace spoc
{
	/// <summary>
	/// Side activity attached to a bean, with its own pictures stored in three sizes.
	/// </summary>
	public class SpocBeanActivity : Entities.EntitySpocBeanActivity
	{
		/// <summary>Create an activity of a bean</summary>
		public SpocBeanActivity()
		{
		}

		/// <summary>Create an activity of a bean from its unique ID</summary>
		/// <param name="pActivityId">The unique ID of the activity</param>
		public SpocBeanActivity(int pActivityId)
		{
			// Load failures are passed on to the caller.
			try
			{
				Load(pActivityId);
			}
			catch (Exception ex)
			{
				throw;
			}
		}
		/// <summary>Load an activity</summary>
		/// <param name="pActivityId">The unique ID of the activity</param>
		public int Load(int pActivityId)
		{
			ActivityId = pActivityId;

			// Unlike beans, activities are read without the cache every time.
			DataSet ds = DalSpocBeanActivity.Load(pActivityId);
			// When no row comes back, properties keep their values and 1 is still returned.
			if (Utils.IsDataSetValid(ds))
			{
				// Replace null
				if (ds.Tables["Result"].Rows[0]["bean_id"] != DBNull.Value)
					BeanId = int.Parse(ds.Tables["Result"].Rows[0]["bean_id"].ToString());
				if (ds.Tables["Result"].Rows[0]["author_id"] != DBNull.Value)
					AuthorId = int.Parse(ds.Tables["Result"].Rows[0]["author_id"].ToString());
				if (ds.Tables["Result"].Rows[0]["position"] != DBNull.Value)
					Position = int.Parse(ds.Tables["Result"].Rows[0]["position"].ToString());

				Title = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["title"], "");
				Description = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["descr"], "");
				ExternalLink = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["ext_link"], "");

				if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
					CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
				if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
					CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
				if (ds.Tables["Result"].Rows[0]["mdate"] != DBNull.Value)
					LastModificationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["mdate"].ToString());
				if (ds.Tables["Result"].Rows[0]["lastmodificationage"] != DBNull.Value)
					LastModificationAge = int.Parse(ds.Tables["Result"].Rows[0]["lastmodificationage"].ToString());

				AuthorFName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["fname"], "");
				AuthorLName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["lname"], "");
				AuthorEmail = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["email"], "");
				Illustration = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["illustration"], string.Empty);
			}

			return 1;
		} // value

        /// <summary>Create an activity</summary>
		/// <param name="pBeanId">Bean container</param>
		/// <param name="pAuthorId">Author</param>
		/// <param name="pTitle">Title</param>
		/// <returns>The id of the activity created; Value &gt; 0, OK ; Value &lt; 0, error</returns>
		public int Create(int pBeanId, int pAuthorId, string pTitle)
		{
			int nRecordAffected = 1; // default = no error
			string sTitle = pTitle.Trim();

			// A whitespace-only title gives -1 and no row is created.
			if (sTitle == "") nRecordAffected = -1; // error

			if (nRecordAffected > 0)
			{
				// The positive result is used as the new activity id; reloading and updating then
				// store the trimmed title.
				nRecordAffected = DalSpocBeanActivity.Create(pBeanId, pAuthorId, pTitle);
				if (nRecordAffected > 0)
				{
					Load(nRecordAffected);
					Title = sTitle;
					Update();
				}
			}

			return (nRecordAffected);
		} // value

		/// <summary>Modifier les informations</summary>
		public int Update()
		{
			// Nothing is cached for activities, so there is no cache entry to clear before
			// writing.
			return DalSpocBeanActivity.Update(Title, Description, ExternalLink, Illustration, CreationDate, AuthorId, BeanId, Position, ActivityId);
		} // value

		/// <summary>Supprimer l'activité</summary>
		/// <returns></returns>
		public int Delete()
		{
			// Files go first, while Illustration is still known.
			DeleteIllusFiles();

			return DalSpocBeanActivity.Delete(ActivityId);
		} // value

		public void DeleteIllusFiles()
		{
			// A Spoc is built from BeanId here, while SpocBean builds it from SectionId, so the
			// folder follows whatever project that gives.
			Spoc spocInstance = new Spoc(this.BeanId);

			int projectId = spocInstance.ProjectId;
			string strPath = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";

			// Each size is deleted separately, so one failure does not stop the others.
			if (!string.IsNullOrEmpty(this.Illustration))
			{
				try
				{
					System.IO.File.Delete(strPath + "T1_" + this.Illustration);
				}
				catch (Exception ex) { }

				try
				{
					System.IO.File.Delete(strPath + "T2_" + this.Illustration);
				}
				catch (Exception ex) { }

				try
				{
					System.IO.File.Delete(strPath + "PR_" + this.Illustration);
				}
				catch (Exception ex) { }
			}
		}

		/// <summary>Sauvegarder l'illustration</summary>
		/// <param name="pSrcImage">Le chemin de l'image source (à copier)</param>
		public void SaveIllustration(string pSrcImage)
		{
			Spoc spocInstance = new Spoc(this.BeanId);

			int projectId = spocInstance.ProjectId;
			string sPathIn = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";

			// Thumbnail folder
			Utils.CreateFolder(sPathIn);

			// Without a dot, the whole path becomes the extension.
			string imgTitleExt = pSrcImage.Substring(pSrcImage.LastIndexOf(".") + 1);
			// The name is the activity id followed by the MD5 of the path plus an 8-character
			// salt, so each upload gets a new name.
			string imgTitle = this.ActivityId.ToString()
				// Add MD5 to be sure to have unique illustration name
				+ Utils.GetMD5(pSrcImage + Utils.GetSalt(8))
				// Add extention
				+ "." + imgTitleExt;

			// T1
			string imgT1All = sPathIn + "T1_" + imgTitle;
			// T2
			string imgT2All = sPathIn + "T2_" + imgTitle;
			// Preview
			string imgPreviewAll = sPathIn + "PR_" + imgTitle;

			// Removes the files of the previous name before Illustration is replaced.
			DeleteIllusFiles();

			// Copy to T1
			if (File.Exists(imgT1All))
				File.Delete(imgT1All);
			File.Copy(pSrcImage, imgT1All);
			try { Utils.PrepareImage(imgT1All, imgT1All, CfgVar.IDEA_ILLUSTRATION_T1_WIDTH, CfgVar.IDEA_ILLUSTRATION_T1_HEIGHT); }
			catch (Exception ex) { }

			// Copy to T2
			if (File.Exists(imgT2All))
				File.Delete(imgT2All);
			File.Copy(pSrcImage, imgT2All);
			try { Utils.PrepareImage(imgT2All, imgT2All, CfgVar.IDEA_ILLUSTRATION_T2_WIDTH, CfgVar.IDEA_ILLUSTRATION_T2_HEIGHT); }
			catch (Exception ex) { }

			// Copy to preview
			if (File.Exists(imgPreviewAll))
				File.Delete(imgPreviewAll);
			File.Copy(pSrcImage, imgPreviewAll);
			// A failure while resizing the preview is not caught, so Illustration and the row are
			// left unchanged.
			Utils.ResizeImage(imgPreviewAll, imgPreviewAll, kernel.CfgVar.PREVIEW_MAX_WIDTH, kernel.CfgVar.PREVIEW_MAX_HEIGHT);


			// Save the illustration name
			Illustration = imgTitle;
			// Update
			Update();
		}// sub

		/// <summary>Donner l'adresse de l'illustration associé à l'activité</summary>
		/// <param name="pPrefix">Préfix de l'illustration</param>
		public string GetIllustration(string pPrefix)
		{
			// The folder comes from a Spoc built on BeanId, the same lookup used when the files
			// were saved.
			Spoc spocInstance = new Spoc(this.BeanId);


			int projectId = spocInstance.ProjectId;
			string sUrl = "/images/spoc/" + pPrefix + "default.jpg";
			string sPathCheck = kernel.CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectId + "\\";

			string imgTitle = pPrefix + this.Illustration;

			// Check if the illustration exists
			if (File.Exists(sPathCheck + imgTitle))
			{
				// Returned only when the sized file exists; otherwise the default picture for the
				// prefix is used.
				return ("/thumbnails/tipi_" + projectId + "/" + imgTitle);
			}

			// Otherwise default url
			return sUrl;
		}// value

        
		//===========================================================
		/// <summary>Get HTML export</summary>
		//===========================================================
		public string GetHtmlExport()
		{
			return "A FAIRE";
		} // value


		//===========================================================
		/// <summary>Get XML export</summary>
		/// <param name="pDoc">XmlDocument owner</param>
		/// <returns>XmlElement</returns>
		//===========================================================
		public XmlElement GetXmlExport(XmlDocument pDoc)
		{
			// Activities are exported as Related elements whose id attribute is RelatedId.
			XmlElement xeRoot = pDoc.CreateElement("Related");
			xeRoot.SetAttribute("RelatedId", this.ActivityId.ToString());
			xeRoot.SetAttribute("AuthorName", this.AuthorFName + " " + this.AuthorLName);
			xeRoot.SetAttribute("AuthorId", this.AuthorId.ToString());

			Member notice = new Member(new PMember(this.AuthorId).MemberId);

			xeRoot.SetAttribute("AuthorAvatar_24", notice.GetAvatarUrl(24));
			xeRoot.SetAttribute("AuthorAvatar_50", notice.GetAvatarUrl(50));
			xeRoot.SetAttribute("AuthorAvatar_80", notice.GetAvatarUrl(80));
			xeRoot.SetAttribute("CreationDate", this.CreationDate.ToString());
			XmlElement xeTitle = pDoc.CreateElement("Title");
			XmlCDataSection xcTitle = pDoc.CreateCDataSection(this.Title);
			xeTitle.AppendChild(xcTitle);
			xeRoot.AppendChild(xeTitle);

			return xeRoot;
		} // value

	} // class SpocBeanActivity
} // namespace spoc
