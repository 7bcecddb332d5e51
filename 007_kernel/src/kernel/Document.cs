using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Dal.Document;
using Entities;
using kernel;
using kernel.Mapping;
using galrovex;

namespace kernel
{
    /// <summary>
    /// This class describes a document belonging to a project and uploaded by a member.
    /// </summary>
    public class Document : EntityDocument
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public Document()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDocumentId">The identifier of the document to be loaded.</param>
        public Document(int pDocumentId)
        {
            // Any load failure is swallowed, so callers get a partly filled or empty document
            // instead of an exception.
            try
            {
                Load(pDocumentId);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="storageFileName">The storage filename of the document to be loaded.</param>
        public Document(string storageFileName)
        {
            try
            {
                Load(0,storageFileName);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads a document.
        /// </summary>
        /// <param name="pDocumentId">The identifier ident of the document to be loaded.</param>
        /// <param name="storageFileName">The storage filename, used when no identifier is given.</param>
        /// <returns>An integer set to 1.</returns>
        public int Load(int pDocumentId, string storageFileName = "")
        {
            DocumentId = pDocumentId;
            //*************Call Dal******************
            DataSet ds = null;
            // The identifier takes precedence; the storage filename is used only when the
            // identifier is 0 or negative.
            if (pDocumentId > 0)
            {
                ds = DalDocument.Load(pDocumentId);
            }
            else if (!string.IsNullOrEmpty(storageFileName))
            {
                ds = DalDocument.Load(storageFileName);
            }

            // ds stays null when neither key is supplied, and IsDataSetValid is called on it in
            // that case as well.
            if (ds.IsDataSetValid())
            {
                if (ds.Tables["Result"].Rows[0]["document_id"] != DBNull.Value)
                    DocumentId = int.Parse(ds.Tables["Result"].Rows[0]["document_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                    ProjectId = int.Parse(ds.Tables["Result"].Rows[0]["project_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["sender_id"] != DBNull.Value)
                    SenderId = int.Parse(ds.Tables["Result"].Rows[0]["sender_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["filesize"] != DBNull.Value)
                    FileSize = int.Parse(ds.Tables["Result"].Rows[0]["filesize"].ToString());
                // Unlike the other columns, originalfilename is cast without a null check, so a
                // null value throws an InvalidCastException.
                OriginalFileName = (string)ds.Tables["Result"].Rows[0]["originalfilename"];
                if (ds.Tables["Result"].Rows[0]["storagelocation"] != DBNull.Value)
                    StorageLocation = (string)ds.Tables["Result"].Rows[0]["storagelocation"];
                if (ds.Tables["Result"].Rows[0]["storagefilename"] != DBNull.Value)
                    StorageFileName= (string)ds.Tables["Result"].Rows[0]["storagefilename"];
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                if (ds.Tables["Result"].Rows[0]["creationage"] != DBNull.Value)
                    CreationAge = int.Parse(ds.Tables["Result"].Rows[0]["creationage"].ToString());
                if (ds.Tables["Result"].Rows[0]["isprivate"] != DBNull.Value)
                    IsPrivate = bool.Parse(ds.Tables["Result"].Rows[0]["isprivate"].ToString());
                if (ds.Tables["Result"].Rows[0]["isvideo"] != DBNull.Value)
                    IsVideo = bool.Parse(ds.Tables["Result"].Rows[0]["isvideo"].ToString());
                if (ds.Tables["Result"].Rows[0]["videoservice"] != DBNull.Value)
                    VideoService = (string)ds.Tables["Result"].Rows[0]["videoservice"];
                if (ds.Tables["Result"].Rows[0]["video_id"] != DBNull.Value)
                    VideoId = (string)ds.Tables["Result"].Rows[0]["video_id"];
            }
            return 1;
        }

        /// <summary>
        /// Creates a new document.
        /// </summary>
        /// <param name="pProjectId">The identifier of the concerned project.</param>
        /// <param name="pSenderId">The identifier of the member who is uploading the document.</param>
        /// <param name="pOriginalFileName">The original filename of the uploaded document.</param>
        /// <param name="pFileSize">The size (in bytes) of the uploaded document.</param>
        /// <returns>An integer set to the indentifier of the new object in case of success, or -1 in case of failure.</returns>
        public int Create(int pProjectId, int pSenderId, string pOriginalFileName, int pFileSize, bool pIsPrivate=false)
        {
            // Create project instance to get storage location
            Project project = new Project(pProjectId);
            
            int pDocumentId = DalDocument.Create(new EntityDocument
            {
                ProjectId = pProjectId,
                SenderId = pSenderId,
                OriginalFileName = pOriginalFileName,
                FileSize = pFileSize,
                IsPrivate = pIsPrivate,
                StorageLocation = project.StorageLocation,
                Kind = 0
            });

            if (pDocumentId > 0)
            {
                // Fectching all properties from database
                Load(pDocumentId);
                // The storage name can only be computed after the insert because it includes the
                // new DocumentId; for example, ids 12, 3 and 7 hash the string "12-3-7" and then
                // add ".bin".
                StorageFileName= Utils.GetMD5(DocumentId + "-" + ProjectId + "-" + SenderId).ToString()+".bin";
                // Updating with storage filename
                Update();
            }

            return pDocumentId;
        }

        /// <summary>
        /// Creates a new document.
        /// </summary>
        /// <param name="entityDocument">The document information (project, sender, filename, size, ...).</param>
        /// <returns>An integer set to the indentifier of the new object in case of success, or -1 in case of failure.</returns>
        public int Create(EntityDocument entityDocument)
        {
            // Create project instance to get storage location
            Project project = new Project(entityDocument.ProjectId);
            // The caller's entity is changed in place to take the project's storage location.
            entityDocument.StorageLocation = project.StorageLocation;

            int pDocumentId = DalDocument.Create(entityDocument);

            if (pDocumentId > 0)
            {
                Load(pDocumentId);
                // The project id comes from the caller's entity, while DocumentId and SenderId
                // come from the reloaded row.
                StorageFileName = Utils.GetMD5(DocumentId + "-" + entityDocument.ProjectId + "-" + SenderId).ToString() + ".bin";
                Update();
            }

            return pDocumentId;
        }

        /// <summary>
        /// Updates a document.
        /// </summary>
        /// <returns>An integer to '1' in case of success, '-1' in case of failure.</returns>
        public new int Update()
        {
            // Only the storage filename and the video fields are written; the other metadata is
            // fixed when the document is created.
            return DalDocument.Update(StorageFileName, IsVideo, VideoService, VideoId, DocumentId);
        }

        /// <summary>
        /// Links a document to an object (idea, recommendation, comment).
        /// </summary>
        /// <param name="pObjectType"></param>
        /// <param name="pObjectId"></param>
        public void LinkTo(string pObjectType, int pObjectId)
        {
            DalDocument.LinkTo(pObjectType, pObjectId, DocumentId);
        }

        /// <summary>
        /// Assigns a document to a project member under a code.
        /// </summary>
        /// <param name="pmId">The identifier of the project member.</param>
        /// <param name="documentId">The identifier of the document.</param>
        /// <param name="code">The code of the assignment.</param>
        public static void AssignToUser(int? pmId, int documentId, string code)
        {
            DalDocument.AssignToUser(pmId, documentId, code);
        }

        public static List<Document> GetByUser(int? pmId, bool canGetPrivateDocuments = true)
        {
            var dataSet = DalDocument.GetByUser(pmId, canGetPrivateDocuments);
            var mapper = new Mapper<Document>();
            return mapper.MapList(dataSet);
        }

        public static Document GetByUserCode(string code,int targetPmId = 0, bool? isPrivate = null)
        {
            // The lookup key is the code followed by "_" and the member id, so a default
            // targetPmId of 0 produces a key ending in "_0".
            var dataSet = DalDocument.GetByUserCode(code + "_" + targetPmId, isPrivate);
            var mapper = new Mapper<Document>();
            return mapper.MapRow(dataSet);
        }

        public static Document GetCertificate(int? spocSessionSectionId, int pmId)
        {
            return GetByUserCode("PMDocument_Code_CERTIFICATE_SPOC_SESSION_SECTION_" + spocSessionSectionId, pmId, null);
        }
        
        public static Document GetConvention(int eventId, int pmId)
        {
            // Conventions use a separate lookup by member and code, without the "_pmId" suffix
            // that GetByUserCode adds.
            return GetByUserAndCode(pmId, "PMDocument_Code_CONVENTION_" + eventId);
        }
        
        public static Document GetByUserAndCode(int pMId, string code)
        {
            DataSet dataSet = DalDocument.GetByUserAndCode(pMId, code);
            var mapper = new Mapper<Document>();
            return mapper.MapRow(dataSet);
        }

        public static Document GetConvocation(int spocSessionSectionId, int pmId, bool? onlyIfPublic = false)
        {
            string code = "PMDocument_Code_CONVOCATION_SPOC_SESSION_SECTION_" + spocSessionSectionId;
            // The privacy filter is the inverse of onlyIfPublic: true asks for non-private
            // documents, false asks for private ones, and null applies no filter.
            return GetByUserCode(code, pmId, onlyIfPublic == null ? (bool?)null : !onlyIfPublic.Value);
        }

        /// <summary>
        /// Deletes a document physically.
        /// </summary>
        public void Delete()
        {
            //Delete file entirely
            try
            {
                // '*' and '?' are changed to '_' before deletion; file errors are ignored so the
                // database row is still removed.
                File.Delete((StorageLocation + StorageFileName).Replace("*", "_").Replace("?", "_"));
            }
            catch (Exception)
            {
            }

            //Delete video thumbnail
            //--> compute thumbnail path as in WriteThumbnail() (see generic.ashx)
            string dir = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + ProjectId + "\\";
            // Getting file extension
            string strFileExtension = OriginalFileName.Substring(OriginalFileName.LastIndexOf(".") + 1).ToLower();

            //--> delete thumbnail
            try
            {
                File.Delete((dir + "tb_" + StorageFileName + "." + strFileExtension).Replace("*", "_").Replace("?", "_"));
            }
            catch (Exception)
            {
            }

            //--> delete preview of thumbnail
            try
            {
                File.Delete((dir + "pr_" + StorageFileName + "." + strFileExtension).Replace("*", "_").Replace("?", "_"));
            }
            catch (Exception)
            {
            }

            // Delete document info from db
            DalDocument.DeleteDocument(DocumentId);
        }

        /// <summary>
        /// Gets a formatted HTML text for a document.
        /// </summary>
        /// <returns>A string containing the formatted information.</returns>
        /// <remarks>The returned HTML text has the following form : Filename (size KBytes).</remarks>
        public string GetHtmlExport()
        {
            // Integer division rounds down, so a 1500-byte file shows as 1 and anything under 1024
            // bytes shows as 0.
            return System.Net.WebUtility.HtmlEncode(OriginalFileName) + " (" + (FileSize/1024) + "&nbsp;KBytes)";
        }

        /// <summary>
        /// Retrieves the XML information of the document.
        /// </summary>
        /// <param name="pDoc">The XmlDocument to insert the XML information in</param>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            XmlElement nodeInfo = pDoc.CreateElement("Attachment");
            nodeInfo.SetAttribute("AttachmentId", DocumentId.ToString());
            nodeInfo.SetAttribute("Filename", OriginalFileName);
            // Filesize is the raw byte count, unlike the HTML export, which shows KBytes.
            nodeInfo.SetAttribute("Filesize", FileSize.ToString());
            nodeInfo.SetAttribute("CreationDate", CreationDate.ToString());
            return nodeInfo;
        }
    }
}
