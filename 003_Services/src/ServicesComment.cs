/*
 * Manages comments on ideas and their attachments. Comments come from DalComment and are mapped
 * with Mapper, and Get attaches loader delegates through MapDelegate so that a comment can fetch
 * its idea, author and documents on demand. Create sends project and idea notifications after a
 * successful insert. Delete removes the attached documents, then the comment, and then reindexes
 * the idea. CreateAndSaveAttachedDocument records an uploaded file as a document, links it to an
 * object, saves it to disk and, for images, writes thumbnail and preview copies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Net.Mail;
using Dal.Comment;
using Entities;
using kernel;
using log4net;
using galrovex;

namespace Services
{
    public static class ServicesComment
    {
        /// <summary>
        /// Receives the exceptions that CreateAndSaveAttachedDocument catches.
        /// </summary>
        static readonly ILog _log = LogManager.GetLogger(typeof(ServicesComment));

        public static EntityComment Get(int commentId)
        {
            DataSet ds = DalComment.Load(commentId);
            Mapper<EntityComment> mapper = new Mapper<EntityComment>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// Same load as Get but without delegates, for callers that need only the stored fields.
        /// </summary>
        public static EntityComment GetSimple(int commentId)
        {
            DataSet ds = DalComment.Load(commentId);
            Mapper<EntityComment> mapper = new Mapper<EntityComment>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Méthode permettant de créer un nouveau commentaire fils sur un commentaire parent
        /// </summary>
        /// <param name="ideaId"> id de l'idée à laquelle est lié le commentaire</param>
        /// <param name="authorId"> id du membre qui crée le commentaire</param>
        /// <param name="content"> commentaire</param>
        /// <param name="parentComId"> id du commentaire parent</param>
        /// <returns></returns>
        public static int Create(int ideaId, int authorId, string content, int parentComId = 0)
        {
            if (content == null)
            {
                content = string.Empty;
            }

            // Null becomes empty, the text is trimmed, and each "<br>" is rewritten as "<br />";
            // for example " a<br>b " is stored as "a<br />b".
            string newContent = content.Trim().Replace("<br>", "<br />");
            int result = DalComment.Create(ideaId, authorId, newContent, parentComId);
            if (result > 0)
            {
                // A positive DAL result counts as success and is passed with the "NCOM" event to
                // the idea's project, followed by the author's idea notification; zero or less
                // skips both and is returned unchanged.
                ServicesProject.AllNotification(ServicesProject.Get(ServicesIdea.Get(ideaId).ProjectId), "NCOM", result);
                ServicesIdea.Notify(authorId, ideaId);
            }

            return result;
        }

        /// <summary>
        /// Methode permettant de supprimer un commentaire sur une idée 
        /// </summary>
        /// <param name="commentId">id du commentaire</param>
        /// <returns>bool : true si le commenaire est supprimé</returns>
        public static bool Delete(int commentId)
        {
            try
            {
                // The documents and the idea id are read before the row is deleted, because Get
                // needs the comment to still exist.
                List<EntityDocument> docs = GetDocuments(0, commentId);
                int pIdeaId = Get(commentId).IdeaId;
                foreach (EntityDocument doc in docs)
                {
                    ServicesDocument.Delete(doc);
                }
                // The comment row is deleted after its documents, and then the idea's Lucene entry
                // is rebuilt without it.
                DalComment.DeleteComment(commentId);
                ServicesIdea.UpdateLucene(pIdeaId);

                return true;
            }
            catch (Exception)
            {
                // Any exception gives false, but steps already done, such as deleted documents,
                // stay done.
                return false;
            }
        }

        /// <summary>
        /// Methode permettant d'Épingler un commentaire
        /// </summary>
        /// <param name="pin">true pour epingler - false pour désépingler</param>
        /// <param name="commentId">id du commentaire</param>
        /// <returns></returns>
        public static bool PinUnpin(bool pin, int commentId)
        {
            try
            {
                // Any exception from the DAL is turned into false.
                DalComment.PinUnpin(pin, commentId);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Methode permettant de récupérer les pièces jointes liées à un commentaire
        /// </summary>
        /// <param name="pRowCount">le nombre de pj à retourner</param>
        /// <param name="commentId">id du commentaire</param>
        /// <returns>liste de pièces jointes liées à un commentaire</returns>
        public static List<EntityDocument> GetDocuments(int pRowCount = 0, int commentId = 0)
        {
            // Both arguments go to DalComment unchanged; the documents get their own delegates
            // from ServicesDocument.
            DataSet ds = DalComment.GetDocuments(pRowCount, commentId);
            Mapper<EntityDocument> mapper = new Mapper<EntityDocument>();
            return ServicesDocument.MapDelegates(mapper.MapList(ds));
        }

        public static int CreateAndSaveAttachedDocument(int objId, string objType, int projectID, int pmemberID,
            HttpFileCollection uploadedFiles)
        {
            try
            {
                ServicesPMember.Get(pmemberID);
                // Only the first uploaded file is used; with an empty collection, indexing [0]
                // throws and the method returns 0.
                EntityDocument doc = ServicesDocument.Create(new EntityDocument
                {
                    ProjectId = projectID,
                    SenderId = pmemberID,
                    OriginalFileName = uploadedFiles[0].FileName,
                    FileSize = uploadedFiles[0].ContentLength
                });
                // The document row is created and linked before the file is written, so a later
                // failure leaves both in place.
                ServicesDocument.LinkTo(objType, objId, doc.DocumentId);

                // Save file
                if (Utils.CreateFolder(doc.StorageLocation))
                {
                    // The file is written only when Utils.CreateFolder returns true; otherwise the
                    // method carries on and can still return 1.
                    uploadedFiles[0].SaveAs(doc.StorageLocation + doc.StorageFileName);
                }

                string uploadedFileName = Path.GetFileName(uploadedFiles[0].FileName);
                // The extension is lowercased from after the last dot; for example "Photo.JPG"
                // gives "jpg".
                string ext = uploadedFileName.Substring(uploadedFileName.LastIndexOf(".") + 1).ToLower();
                if (Utils.IsImageExtension(ext))
                {
                    // Images get a per-project folder, for example "tipi_3\\" for project 3.
                    string pFolder = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_" + projectID.ToString() + "\\";
                    Utils.CreateFolder(pFolder);
                    // The thumbnail and preview reuse the stored file name with the extension
                    // appended; for example the stored name "abc" gives "tb_abc.jpg" and
                    // "pr_abc.jpg".
                    string pTargetThumbFullName = pFolder + "tb_" + doc.StorageFileName + "." + ext;
                    string pSourceFullName = doc.StorageLocation + doc.StorageFileName;

                    Utils.ResizeImage(pSourceFullName, pTargetThumbFullName, CfgVar.THUMBNAIL_MAX_WIDTH, CfgVar.THUMBNAIL_MAX_HEIGHT);

                    string pTargetPreviewFullName = pFolder + "pr_" + doc.StorageFileName + "." + ext;
                    Utils.ResizeImage(pSourceFullName, pTargetPreviewFullName, CfgVar.PREVIEW_MAX_WIDTH,
                        CfgVar.PREVIEW_MAX_HEIGHT);
                }

                // Returns 1 on success, or 0 after any exception, which is logged.
                return 1;
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            return 0;
        }

        public static EntityComment MapDelegate(EntityComment comment)
        {
            // A null comment is returned as it is.
            if (comment != null)
            {
                comment.GetIdea = ServicesIdea.Get;
                comment.GetProjectMember = ServicesPMember.Get;
                comment.GetDocuments = GetDocuments;
            }

            return comment;
        }

        public static List<EntityComment> MapDelegates(List<EntityComment> comments)
        {
            // Changes each comment in place and returns the same list.
            foreach (EntityComment comment in comments)
            {
                MapDelegate(comment);
            }

            return comments;
        }
    }
}
