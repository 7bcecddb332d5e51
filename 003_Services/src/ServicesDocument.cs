/*
 * Stores, finds, deletes and renders project documents, and builds HTML-templated PDFs such as
 * attendance certificates, conventions and signature sheets. Each generator fills a token-to-value
 * dictionary from entity data and extension properties and passes it to a CreateAndAssign
 * overload. That overload looks a document up by code plus a "_memberId" suffix. When nothing is
 * found, it inserts a row and names the stored file with an MD5-derived name. It then renders the
 * PDF through ConvertHtml2PDF and PdfHelper and assigns the document to a member or to everyone.
 * Read methods map DataSet rows into entities, and single-document reads attach icon and preview
 * delegates through MapDelegate. Templates are read through HttpContext.Current, so the generators
 * need a live web request.
 */
using Dal.Document;
using Entities;
using Entities.Signature;
using kernel;
using kernel.Enums;
using galrovex;
using Seedwork.CrossCutting.Helpers;
using Services.Signature;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace Services
{
    /// <summary>
    /// The class holds no static fields, so every method works only on its arguments and the stores
    /// it calls, and calls share no state here.
    /// </summary>
    public static class ServicesDocument
    {
        /// <summary>
        /// Maps the DAL result for one id into an EntityDocument and attaches the GetIcon and
        /// GetPreviewUrl delegates. The other methods use this to reload a document after they
        /// create or find it.
        /// </summary>
        public static EntityDocument Get(int documentId)
        {
            DataSet ds = DalDocument.Load(documentId);
            var mapper = new Mapper<EntityDocument>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// Copies the project's StorageLocation onto the caller's entity before the insert, so the
        /// caller's object is changed and the row records the folder the file is written to.
        /// </summary>
        public static EntityDocument Create(EntityDocument entityDocument)
        {
            EntityDocument ret = null;
            EntityProject entityProject = ServicesProject.Get(entityDocument.ProjectId);
            entityDocument.StorageLocation = entityProject.StorageLocation;
            // The DAL returns the new id. A value of 0 or less skips the naming step, and the
            // method returns null.
            int newEntityDocumentId = DalDocument.Create(entityDocument);
            if (newEntityDocumentId > 0)
            {
                ret = Get(newEntityDocumentId);
                // The file name needs the new DocumentId, so it can only be set after the insert.
                // The name is the MD5 of "documentId-projectId-senderId" plus ".bin". For example,
                // document 42 in project 7 sent by member 3 hashes "42-7-3". Update then persists
                // the name.
                ret.StorageFileName = Utils.GetMD5(ret.DocumentId + "-" + entityDocument.ProjectId + "-" + entityDocument.SenderId) + ".bin";
                Update(ret);
            }

            return MapDelegate(ret);
        }

        /// <summary>
        /// This positional overload is used by GenerateSignatureSheetSpe. The lookup key is code +
        /// "_" + traineePmId, the same string later given to AssignToUser, so a repeat call with
        /// the same code and trainee finds this document instead of creating a second one.
        /// </summary>
        public static EntityDocument CreateAndAssign(int pProjectId, int pSenderId, string pOriginalFileName, int pFileSize, List<Tuple<string, Dictionary<string, string>>> pagesAndKeys, int traineePmId, string code, Boolean pIsPrivate = true, Dictionary<string, string> dictionary = null, Boolean assignToAll = false, Boolean landScape = false, int targetPMID = 0, Boolean regenerate = false, Boolean widthFooter = false, string footerString = "")
        {
            //check if document code already exists
            EntityDocument doc = GetByUserCode(code, traineePmId);
            // A null result and a DocumentId of 0 both mean that no document carries this code
            // yet.
            if (doc == null || doc.DocumentId == 0)
            {
                //generate pdf
                doc = Create(new EntityDocument() { ProjectId = pProjectId, SenderId = pSenderId, OriginalFileName = pOriginalFileName, FileSize = pFileSize, IsPrivate = pIsPrivate });
                // The part of StorageFileName before the first dot becomes the PDF name, so
                // "abc.bin" gives "abc". The PDF is written into the project's storage location.
                ConvertHtml2PDF(pagesAndKeys, doc.StorageLocation, doc.StorageFileName.Split('.')[0], landScape, widthFooter, footerString);

                // When assignToAll is set, a null member id is passed. Otherwise targetPMID is the
                // assignee. The code suffix on both branches is traineePmId, not the assignee.
                if (assignToAll)
                    AssignToUser(null, doc.DocumentId, code + "_" + traineePmId);
                else
                    AssignToUser(targetPMID, doc.DocumentId, code + "_" + traineePmId);
            }
            else if (regenerate)
            {
                // An existing document is re-rendered only when regenerate is true. It is reloaded
                // and its folder is refreshed from the project, and the same file name is
                // overwritten. It is not reassigned.
                doc = Get(doc.DocumentId);
                doc.StorageLocation = ServicesProject.Get(doc.ProjectId).StorageLocation;
                ConvertHtml2PDF(pagesAndKeys, doc.StorageLocation, doc.StorageFileName.Split('.')[0], landScape, widthFooter, footerString);
            }

            return MapDelegate(doc);
        }

        /// <summary>
        /// Generate pdf from html
        /// </summary>
        /// <param name="entityDocumentPdf"></param>
        /// <returns></returns>
        public static EntityDocument CreateAndAssign(EntityDocumentPdf entityDocumentPdf)
        {
            // The lookup key is Code + "_" + TraineeProjectMemberId. Unlike CreateAndAssignPdf,
            // this overload copies Code onto a new row. It also updates an existing row's name and
            // folder, and it assigns on both paths when SetAvailable is set.
            EntityDocument doc = GetByUserCode(entityDocumentPdf.Code, entityDocumentPdf.TraineeProjectMemberId);
            if (doc == null || doc.DocumentId == 0)
            {
                //generate pdf
                doc = new EntityDocument()
                {
                    Code = entityDocumentPdf.Code,
                    ProjectId = entityDocumentPdf.ProjectId,
                    SenderId = entityDocumentPdf.SenderId,
                    OriginalFileName = entityDocumentPdf.OriginalFileName,
                    FileSize = entityDocumentPdf.FileSize,
                    IsPrivate = entityDocumentPdf.IsPrivate
                };
                //Add document
                doc = Create(doc);
                // FileName and StorageLocation are written back onto the request because
                // ConvertHtml2PDF(EntityDocumentPdf) reads the output name and folder from it.
                entityDocumentPdf.FileName = doc.StorageFileName.Split('.')[0];
                entityDocumentPdf.StorageLocation = doc.StorageLocation;
                ConvertHtml2PDF(entityDocumentPdf);
            }
            else
            {
                // Reloading by id attaches the delegates. The project lookup then gives the
                // current storage folder, which may differ from the one stored on the row.
                doc = Get(doc.DocumentId);

                EntityProject entityProject = ServicesProject.Get(doc.ProjectId);
                doc.StorageLocation = entityProject.StorageLocation;
                doc.OriginalFileName = entityDocumentPdf.OriginalFileName;
                entityDocumentPdf.FileName = doc.StorageFileName.Split('.')[0];
                entityDocumentPdf.StorageLocation = doc.StorageLocation;
                // The caller's new OriginalFileName and the current StorageLocation are persisted
                // even when the PDF is not regenerated.
                UpdateFileName(doc);
                // When Regenerate is false, the existing file is left as it is, and only the
                // metadata above changes.
                if (entityDocumentPdf.Regenerate)
                {
                    ConvertHtml2PDF(entityDocumentPdf);
                }
            }

            // This block runs for both new and existing documents, so repeated calls with
            // SetAvailable call AssignToUser again with the same code. This method does no
            // duplicate check of its own.
            if (entityDocumentPdf.SetAvailable)
            {
                if (entityDocumentPdf.AssignToAll)
                    AssignToUser(null, doc.DocumentId, entityDocumentPdf.Code + "_" + entityDocumentPdf.TraineeProjectMemberId);
                else
                    AssignToUser(entityDocumentPdf.TargetProjectMemberId, doc.DocumentId, entityDocumentPdf.Code + "_" + entityDocumentPdf.TraineeProjectMemberId);
            }

            return MapDelegate(doc);
        }

        /// <summary>
        /// Uplaod documents
        /// </summary>
        /// <param name="entityDocument"></param>
        /// <returns></returns>
        public static EntityDocument CreateAndAssign(EntityDocument entityDocument)
        {
            // No lookup by code is done, so each call inserts a new row. The assignment suffix
            // here is TargetProjectMemberId, while the PDF overloads use the trainee id.
            // GetByUserCode therefore finds these uploads under the target member's id.
            EntityDocument doc = Create(entityDocument);
            AssignToUser(entityDocument.TargetProjectMemberId, doc.DocumentId, entityDocument.Code + "_" + entityDocument.TargetProjectMemberId);
            return MapDelegate(doc);
        }

        /// <summary>
        /// creaqte pdf with  upload
        /// </summary>
        /// <param name="entityDocument"></param>
        /// <returns></returns>
        public static EntityDocument CreateAndAssignPdf(EntityDocumentPdf entityDocument)
        {
            // The key rule is the same as in the other PDF overloads. Assignment happens only when
            // a new document is created: an existing one is renamed and optionally re-rendered but
            // never reassigned. Code is not copied onto the new row here.
            EntityDocument doc = GetByUserCode(entityDocument.Code, entityDocument.TraineeProjectMemberId);
            if (doc == null || doc.DocumentId == 0)
            {
                //generate pdf
                doc = new EntityDocument()
                {
                    ProjectId = entityDocument.ProjectId,
                    SenderId = entityDocument.SenderId,
                    OriginalFileName = entityDocument.OriginalFileName,
                    FileSize = entityDocument.FileSize,
                    IsPrivate = entityDocument.IsPrivate
                };
                //Add document
                doc = Create(doc);
                // The request object carries the output name and folder into ConvertHtml2PDF.
                entityDocument.FileName = doc.StorageFileName.Split('.')[0];
                entityDocument.StorageLocation = doc.StorageLocation;
                ConvertHtml2PDF(entityDocument);

                if (entityDocument.AssignToAll)
                    AssignToUser(null, doc.DocumentId, entityDocument.Code + "_" + entityDocument.TraineeProjectMemberId);
                else
                    AssignToUser(entityDocument.TargetProjectMemberId, doc.DocumentId, entityDocument.Code + "_" + entityDocument.TraineeProjectMemberId);
            }
            else
            {
                doc = Get(doc.DocumentId);

                EntityProject entityProject = ServicesProject.Get(doc.ProjectId);
                doc.StorageLocation = entityProject.StorageLocation;
                doc.OriginalFileName = entityDocument.OriginalFileName;
                entityDocument.FileName = doc.StorageFileName.Split('.')[0];
                entityDocument.StorageLocation = doc.StorageLocation;
                // The name and folder are saved before the optional re-render, so the row is
                // updated even when no new file is produced.
                UpdateFileName(doc);

                if (entityDocument.Regenerate)
                {
                    ConvertHtml2PDF(entityDocument);
                }
            }

            return MapDelegate(doc);
        }

        /// <summary>
        /// Writes the storage file name, the video fields and the privacy flag for DocumentId, and
        /// returns the DAL's integer result. Create relies on this to save the computed file name.
        /// </summary>
        public static int Update(EntityDocument entity)
        {
            return DalDocument.Update(entity.StorageFileName, entity.IsVideo, entity.VideoService, entity.VideoId, entity.DocumentId, entity.IsPrivate);
        }
        /// <summary>
        /// Only OriginalFileName and StorageLocation are written, keyed by DocumentId. The
        /// CreateAndAssign paths use this to refresh an existing document without touching its
        /// other fields.
        /// </summary>
        public static int UpdateFileName(EntityDocument entity)
        {
            return DalDocument.UpdateOriginalFileName(entity.OriginalFileName, entity.StorageLocation, entity.DocumentId);
        }

        /// <summary>
        /// The object type and id go straight to the DAL. No check is made here that the object
        /// exists.
        /// </summary>
        public static void LinkTo(string pObjectType, int pObjectId, int documentId)
        {
            DalDocument.LinkTo(pObjectType, pObjectId, documentId);
        }

        /// <summary>
        /// A null pmId is the assign-to-all case used by the PDF generators. The code is the full
        /// lookup string, including the "_member" suffix, that GetByUserCode later matches.
        /// </summary>
        public static void AssignToUser(int? pmId, int documentId, string code)
        {
            DalDocument.AssignToUser(pmId, documentId, code);
        }


        // Generate only One document For all trainee events
        public static EntityDocument GenerateAttendanceCertificate(EntityDocumentAttendanceCertificate entityDocumentAttendance, ref string eventsData)
        {
            // Sorting comes first because [TODAYDATE] takes the EndDate of the last session in
            // start order. Last() throws on an empty list, so at least one linked session is
            // required.
            entityDocumentAttendance.LinkedSessions = entityDocumentAttendance.LinkedSessions.OrderBy(x => x.StartDate).ToList();

            //keys
            var keyValue = new Dictionary<string, string>();
            // The template is read from the web root through MapPath, so HttpContext.Current must
            // be available.
            string html = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/attendanceSheet.html"));
            keyValue.Add("[TRAINEEFULLNAME]", HttpUtility.HtmlEncode(entityDocumentAttendance.Trainee.FullName));
            var gender = ServicesPMember.GetExtProp("Gender", entityDocumentAttendance.Trainee.PMemberId);
            // One stored value of the trainee's Gender extension property is mapped to another
            // before it is HTML-encoded into [GENDER].
            if (gender.Equals("Mademoiselle")) gender = "Madame";
            keyValue.Add("[GENDER]", HttpUtility.HtmlEncode(gender));
            keyValue.Add("[SESSIONNAME]", HttpUtility.HtmlEncode(entityDocumentAttendance.Session.Title));
            keyValue.Add("[SESSIONSTARTDATE]", string.Format("{0:dd/MM/yyyy HH:mm}", entityDocumentAttendance.Session.StartDate));
            keyValue.Add("[SESSIONENDDATE]", string.Format("{0:dd/MM/yyyy HH:mm}", entityDocumentAttendance.Session.EndDate));
            keyValue.Add("[EVENTNUMBERHOUR]", entityDocumentAttendance.HoursCount.ToString());
            keyValue.Add("[SESSIONLINK]", HttpUtility.HtmlEncode(entityDocumentAttendance.SessionLink));
            // The date shown as today is the end date of the latest-starting linked session, not
            // the current date.
            keyValue.Add("[TODAYDATE]", entityDocumentAttendance.LinkedSessions.Last().EndDate.ToShortDateString());
            // Prerequisites are inserted without HTML encoding, unlike the text fields above, so
            // any markup in the value is rendered.
            keyValue.Add("[PREREQUISITES]", entityDocumentAttendance.Prequis);

            StringBuilder events = new StringBuilder();
            // These are the trainee's event registrations. Only linked sessions that also appear
            // in them are listed in [EVENTS].
            var traineeSessions = ServicesPMember.GetEventRegs(entityDocumentAttendance.Trainee.PMemberId);

            int counter = 1;
            bool multiinstructor = false;
            List<string> allParticipatedplace = new List<string>();
            // One address is collected per linked session: the first Main place's address, or
            // otherwise the override address built from the session's extension properties.
            foreach (var evnt in entityDocumentAttendance.LinkedSessions)
            {
                var lEvent = ServicesPlace.GetPlaceByType(evnt.MessageId, PlaceType.Main);
                if (lEvent.Count > 0)
                    allParticipatedplace.Add(lEvent.First().Address);
                else
                    allParticipatedplace.Add(GetOverridedAdresse(evnt.MessageId)); 
            }
            // After Distinct, the list holds each different address once. This count decides
            // whether places are printed per event or once.
            allParticipatedplace = allParticipatedplace.Distinct().ToList();

            // multiinstructor is false only when there is at most one distinct place and the
            // session count is not exactly one. Three sessions at one address give false, and the
            // place is printed once after the list. Two addresses, or a single session, give true,
            // and each event line gets its own place.
            if (allParticipatedplace.Count <= 1 && entityDocumentAttendance.LinkedSessions.Count != 1)
            {
                multiinstructor = false;
            }
            else
            {
                multiinstructor = true;
            }

            string sessionplace = "";
            // Intersect keeps the order of the sorted linked sessions and drops repeated ids, so
            // the "Jour" numbers follow start dates and each event is listed once.
            var commonEvents = entityDocumentAttendance.LinkedSessions.Select(x => x.MessageId).Intersect(traineeSessions.Select(y => y.MessageId)).ToList();

            foreach (var eventId in commonEvents)
            {
                // Each event is loaded through ServicesMessage for its title and dates. Its place
                // is looked up again only when places are printed per event.
                var messageEvent = ServicesMessage.Get(eventId);
                if (multiinstructor)
                {
                    var place = ServicesPlace.GetPlaceByType(messageEvent.MessageId, PlaceType.Main);
                    if (place.Count > 0)
                    {
                        sessionplace = place.First().Address;
                    }
                    else
                    {
                        sessionplace = GetOverridedAdresse(messageEvent.MessageId);
                    }
                }
                // instName is overwritten on each pass, so the name of the last instructor
                // returned is printed. An event with no instructors prints an empty name.
                var instructors = ServicesEvent.GetInstructors(messageEvent.MessageId);
                string instName = "";

                foreach (var item in instructors)
                {
                    instName = item.FullName;
                }
                // "Jour N" headings appear only when more than one event is listed. counter counts
                // listed events, not calendar days.
                if (commonEvents.Count > 1)
                {
                    events.Append("<p><strong>Jour " + counter + " : " + HttpUtility.HtmlEncode(messageEvent.Title) + "</strong></p>");
                }
                events.Append("<p>Date : Le <strong>" + messageEvent.StartDate.ToString("dd/MM/yyyy") + "</strong> de <strong>" + messageEvent.StartDate.ToString("HH:mm") + " </strong> à <strong>" + messageEvent.EndDate.ToString("HH:mm") + "</strong> </p>");
                if(multiinstructor)
                    events.Append("<p>Lieu de formation : <span style=\"color:#7F7F7F;\"><strong>" + HttpUtility.HtmlEncode(sessionplace) + "</strong></span></p>");
                events.Append("<p>Intervenant : " + HttpUtility.HtmlEncode(instName) + "</p><br />");
                counter++;
            }

            // With a shared place, the single distinct address is written once after all event
            // blocks. An empty place list writes nothing.
            if (!multiinstructor) {

                if (allParticipatedplace.Count > 0)
                events.Append("<p>Lieu de formation : <span style=\"color:#7F7F7F;\"><strong>" + HttpUtility.HtmlEncode(allParticipatedplace[0]) + "</strong></span></p><br />");
            }

            // The events HTML goes back to the caller through the ref parameter and is also
            // substituted for [EVENTS].
            eventsData = events.ToString();
            keyValue.Add("[EVENTS]", eventsData);

            var pagesAndKeys = new List<Tuple<string, Dictionary<string, string>>>()
            {
                new Tuple<string, Dictionary<string, string>>(html, keyValue)
            };

            // The code is built from the session's MessageId, and the lookup appends the trainee
            // id, so each trainee has one certificate per session. Regenerate set to true makes a
            // repeat call re-render the existing file with current data rather than add a row.
            return CreateAndAssign(new EntityDocumentPdf()
            {
                ProjectId = entityDocumentAttendance.ProjectId,
                SenderId = entityDocumentAttendance.ProjectMemberSenderId,
                OriginalFileName = entityDocumentAttendance.FileName,
                FileSize = 0,
                PagesAndKeys = pagesAndKeys,
                TraineeProjectMemberId = entityDocumentAttendance.Trainee.PMemberId,
                Code = "PMDocument_Code_ATTENDANCE_SPOC_SESSION_SECTION_" + entityDocumentAttendance.Session.MessageId,
                IsPrivate = true,
                Dictionary = null,
                AssignToAll = false,
                LandScape = false,
                TargetProjectMemberId = entityDocumentAttendance.Trainee.PMemberId,
                Regenerate = true,
                WithFooter = false,
                FooterString = string.Empty,
                SetAvailable = entityDocumentAttendance.SetAvailable
            });
        }

        /// <summary>
        /// The DAL query is different from Get's, but the mapping is the same, and the delegates
        /// are attached as in Get.
        /// </summary>
        public static EntityDocument GetProjectMemberDocument(int documentId)
        {
            DataSet ds = DalDocument.LoadProjectMemberDocument(documentId);
            var mapper = new Mapper<EntityDocument>();
            return MapDelegate(mapper.MapRow(ds));
        }

        /// <summary>
        /// List results get no delegates attached. Callers that need GetIcon or GetPreviewUrl can
        /// pass the list through MapDelegates. A null pmId is forwarded to the DAL unchanged.
        /// </summary>
        public static List<EntityDocument> GetByUser(int? pmId)
        {
            DataSet ds = DalDocument.GetByUser(pmId, true);
            var mapper = new Mapper<EntityDocument>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// As with GetByUser, the returned entities have no delegates attached.
        /// </summary>
        public static List<EntityDocument> GetBySender(int pmId)
        {
            DataSet ds = DalDocument.GetBySender(pmId);
            var mapper = new Mapper<EntityDocument>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Returns the project-member link entity for the document, not the document itself, and
        /// attaches no delegates.
        /// </summary>
        public static EntityProjectMemberDocument GetProjectMemberDocumentByDocumentId(int documentId)
        {
            DataSet ds = DalDocument.GetProjectMemberDocumentByDocumentId(documentId);
            var mapper = new Mapper<EntityProjectMemberDocument>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// The lookup key is code + "_" + targetPmId, so code "X" with member 15 gives "X_15". The
        /// default 0 matches documents created with a zero suffix, as the signature sheet does.
        /// Callers treat null or DocumentId 0 as not found, and they reload through Get when
        /// delegates are needed.
        /// </summary>
        public static EntityDocument GetByUserCode(string code, int targetPmId=0)
        {
            DataSet ds = DalDocument.GetByUserCode(code + "_" + targetPmId);
            var mapper = new Mapper<EntityDocument>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Deletes the stored file, its image thumbnails and the database row. It returns the DAL's
        /// result, or false when the path is blank or an exception escapes the inner block.
        /// </summary>
        public static Boolean Delete(EntityDocument doc)
        {
            try
            {
                // A null doc turns into an empty path, because joining two null strings gives "",
                // and the method returns false without touching the database. "*" and "?" are
                // replaced with "_" because they are wildcard characters that are not valid in
                // Windows paths.
                string fileToDelete = (doc?.StorageLocation + doc?.StorageFileName)?.Replace("*", "_").Replace("?", "_");
                if (!string.IsNullOrWhiteSpace(fileToDelete))
                {
                    // Any file-system error, including a missing file, a missing thumbnail or a
                    // null OriginalFileName, is swallowed, so the row is still deleted.
                    try
                    {
                        //delete from document Storage location
                        File.Delete(fileToDelete);

                        //delete also from thumbnails
                        string thumbnailspath = CfgVar.THUMBNAIL_STORAGE_PATH + "\\tipi_" + doc.ProjectId + "\\";
                        // The extension is the text after the last dot, lower-cased, so
                        // "Photo.JPG" gives "jpg". With no dot, LastIndexOf returns -1 and the
                        // whole name is used.
                        string ext = doc.OriginalFileName.Substring(doc.OriginalFileName.LastIndexOf(".") + 1).ToLower();
                        if (Utils.IsImageExtension(ext))
                        {
                            // Thumbnails are named prefix + StorageFileName + "." + extension in
                            // the project's thumbnail folder. The "pr_" file is the same one
                            // GetPreviewUrl checks for.
                            File.Delete((thumbnailspath + "tb_" + doc.StorageFileName + "." + ext).Replace("*", "_").Replace("?", "_"));
                            File.Delete((thumbnailspath + "pr_" + doc.StorageFileName + "." + ext).Replace("*", "_").Replace("?", "_"));

                        }
                    }
                    catch (Exception)
                    {
                    }
                    //delete from document data
                    return DalDocument.DeleteDocument(doc.DocumentId);
                }
            }
            catch (Exception)
            {
            }

            // This is reached for a blank path or when an exception escapes the inner block, for
            // example from the DAL delete.
            return false;
        }

        /// <summary>
        /// Renders already-filled pages to a PDF named fileName in the folder path and returns
        /// PdfHelper's string result. Unlike the EntityDocumentPdf overload, it does not create the
        /// folder first.
        /// </summary>
        public static string ConvertHtml2PDF(List<Tuple<string, Dictionary<string, string>>> pagesAndKeys, string path, string fileName, bool landscape=false, bool withFooter = false, string footerString = "",float widthFooter = 0)
        {
            // for each page, check for search key-value and change key with value to build a full custumised pdf 
            var HtmlPages            = new List<string>();
            // Tokens are replaced in dictionary enumeration order, each Replace working on the
            // previous result. A value that contains another token can therefore be replaced again
            // by a later pair.
            foreach (Tuple<string, Dictionary<string, string>> pageObjects in pagesAndKeys)
            {
                string page = pageObjects.Item1;
                // A page with a null dictionary is kept verbatim.
                if (pageObjects.Item2 != null)
                {
                    foreach (KeyValuePair<string, string> keyAndValue in pageObjects.Item2)
                    {
                        page = page.Replace(keyAndValue.Key, keyAndValue.Value);
                    }
                }
                HtmlPages.Add(page);
            }
            // Only HtmlPages[0] is passed to PdfHelper, and an empty pagesAndKeys makes that index
            // throw. The final false fills the same argument that the other overload takes from
            // footerAsHtml.
            if (withFooter)
            {
                return PdfHelper.BuildWithFooter(HtmlPages[0], new List<string>(), fileName, path, landscape, footerString, widthFooter, false);
            }
            return PdfHelper.Build(HtmlPages[0], new List<string>(), fileName, path, landscape);
        }

        /// <summary>
        /// Same substitution as the list overload, but the output name, folder, orientation and
        /// footer settings are all read from the request. CreateAndAssign fills FileName and
        /// StorageLocation before calling this.
        /// </summary>
        public static string ConvertHtml2PDF(EntityDocumentPdf entityDocument)
        {
            // for each page, check for search key-value and change key with value to build a full custumised pdf 
            List<string> HtmlPages = new List<string>();
            foreach (Tuple<string, Dictionary<string, string>> pageObjects in entityDocument.PagesAndKeys)
            {
                string page = pageObjects.Item1;
                if (pageObjects.Item2 != null)
                {
                    foreach (KeyValuePair<string, string> keyAndValue in pageObjects.Item2)
                    {
                        page = page.Replace(keyAndValue.Key, keyAndValue.Value);
                    }
                }
                HtmlPages.Add(page);
            }

            // Creates the storage folder when it is missing, so PdfHelper can write into a new
            // project's location.
            Utils.CreateDirectoryFromFilePath(entityDocument.StorageLocation);//creartes directory if does not exist

            // The footer width is cast to float for PdfHelper, and footerAsHtml tells it how to
            // treat FooterString.
            if (entityDocument.WithFooter)
            {
                return Seedwork.CrossCutting.Helpers.PdfHelper.BuildWithFooter(HtmlPages[0], new List<string>(),
                entityDocument.FileName, entityDocument.StorageLocation, entityDocument.LandScape, entityDocument.FooterString, (float)entityDocument.WidthFooter, entityDocument.footerAsHtml);
            }
            return Seedwork.CrossCutting.Helpers.PdfHelper.Build(HtmlPages[0], new List<string>(), entityDocument.FileName, entityDocument.StorageLocation, entityDocument.LandScape);
        }

        /// <summary>
        /// Joins the address, zip code and city override properties with single spaces, so "A", "B"
        /// and "C" give "A B C". With all three empty, the result is two spaces. That counts as a
        /// distinct place in the attendance certificate and trims to an empty entry in the
        /// convention sheet.
        /// </summary>
        public static string GetOverridedAdresse(int messageId)
        {
            return ServicesMessage.GetExtProp("SYS_Address_Override", messageId) +" "+ ServicesMessage.GetExtProp("SYS_ZipCode_Override", messageId)+ " "+ ServicesMessage.GetExtProp("SYS_City_Override", messageId);

        }

        /// <summary>
        /// Builds one convention PDF for a trainee and session. It gathers organization details,
        /// objectives, session dates, places and summed prices into template tokens, then stores
        /// and optionally assigns the document through CreateAndAssign.
        /// </summary>
        public static EntityDocument GenerateConventionSheet(EntityDocumentConvention entityDocumentConvention)
        {
            var pagesAndKeys = new List<Tuple<string, Dictionary<string, string>>>();
            string html = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/ConventionSheet.html"));
            // The footer markup comes from its own template and is passed to PdfHelper as the
            // footer, not substituted into the body.
            string footerString = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/footerString.html"));
            //keys
            var keyValue = new Dictionary<string, string>();

            var title = entityDocumentConvention.Title;
            var location = entityDocumentConvention.Location;

            keyValue.Add("[EVENTNAME]", HttpUtility.HtmlEncode(title));

            EntityOrganization entityOrganization = null;
            // Only the trainee's first organization is used. When there is none, every
            // organization token stays an empty string.
            var trainees =entityDocumentConvention.Trainee.Organizations;
            if(trainees!=null && trainees.Count>0)
                entityOrganization = trainees[0];

            var exploitation = string.Empty;
            var nomRestaurant = string.Empty;
            var representative = string.Empty;
            var numNomRestaurant = string.Empty;
            var signatureImage = string.Empty;
            var nomSignartuer = string.Empty;
            var jobSignataire = string.Empty;

            if (entityOrganization != null)
            {
                exploitation = ServicesOrganisation.GetExtProp("Societe_Exploitante", entityOrganization.OrganizationId);
                // The address block joins four encoded restaurant properties with <br/> tags. The
                // tags stay unencoded so they break lines in the PDF.
                string address1 = HttpUtility.HtmlEncode(ServicesOrganisation.GetExtProp("Adresse_1_du_restaurant", entityOrganization.OrganizationId)) + "<br/>" + HttpUtility.HtmlEncode(ServicesOrganisation.GetExtProp("Adresse_2_du_restaurant", entityOrganization.OrganizationId)) + "<br/>" + HttpUtility.HtmlEncode(ServicesOrganisation.GetExtProp("CP_du_restaurant", entityOrganization.OrganizationId)) + "<br/>" + HttpUtility.HtmlEncode(ServicesOrganisation.GetExtProp("Ville_du_restaurant", entityOrganization.OrganizationId));
                // A non-null Address on the organization replaces the whole built block.
                if (entityOrganization.Address != null)
                    address1 = HttpUtility.HtmlEncode(entityOrganization.Address);
                nomRestaurant = address1;
                representative = GetRepresentativeName(entityOrganization.OrganizationId);
                // For one Exploitation value, the restaurant number and name plus a fixed
                // signature image, signer name and job title are filled. For any other value those
                // tokens become empty.
                if (ServicesOrganisation.GetExtProp("Exploitation", entityOrganization.OrganizationId).Equals("Compagnie"))
                {
                    numNomRestaurant = ServicesOrganisation.GetExtProp("FR_Number", entityOrganization.OrganizationId) + " " + ServicesOrganisation.GetExtProp("Nom_du_restaurant", entityOrganization.OrganizationId);
                    signatureImage = HttpContext.Current.Server.MapPath("/xml/signatureclairedurand.png");
                    nomSignartuer = "Claire DURAND";
                    jobSignataire = "Directrice des ressources humaines Groupe";
                }
            }

            // [ORGANISATIONNAME] and [EXPLOITATIONENTREPRISE] both carry the operating-company
            // property.
            keyValue.Add("[ORGANISATIONNAME]", HttpUtility.HtmlEncode(exploitation));
            keyValue.Add("[ORGANISATIONADDRESS]", nomRestaurant);
            keyValue.Add("[ORGANISATIONREPRESENTATIVE]", HttpUtility.HtmlEncode(representative));
            keyValue.Add("[EXPLOITATIONENTREPRISE]", HttpUtility.HtmlEncode(exploitation));
            keyValue.Add("[NUMNOMRESTAURANT]", HttpUtility.HtmlEncode(numNomRestaurant));
            // The signature is a server file path from MapPath, inserted without encoding. The
            // signer fields below are inserted the same way.
            keyValue.Add("[SIGNATUREDURAND]", signatureImage);

            keyValue.Add("[NOMSIGNATUER]", nomSignartuer);
            keyValue.Add("[JOBSIGNATUER]", jobSignataire);

            // The objectives and the recipient text from extension properties are inserted without
            // HTML encoding, so any markup in them is rendered.
            string objectifs = ServicesIdea.GetExtProp("SYS_Objectives", entityDocumentConvention.Resource.IdeaId);
            keyValue.Add("[EVENTOBJECTIVES]", objectifs);//Objectifs
            keyValue.Add("[TRAINEENAME]", HttpUtility.HtmlEncode(entityDocumentConvention.Trainee.FullName));//TRAINEENAME

            var publicCible = ServicesMessage.GetExtProp("SYS_RECIPIENT", entityDocumentConvention.SessionId);//Public
            keyValue.Add("[RECIPIENT]", publicCible);

            string eventDate = "";
            string placeV = "";
            // startDate and endDate start at the default DateTime, which equals MinValue. The loop
            // widens them to the earliest start and the latest end. With no sessions, both stay in
            // year 1.
            DateTime startDate = new DateTime();
            DateTime endDate = new DateTime();
            int totalPrice = 0;
            int totalMealPrice = 0;
            int totalInstructorSalary = 0;
            int totalTransportPrice = 0;
            int totalLocationPrice = 0;
            // The date range uses the first session's start and the last session's end in list
            // order, so Sessions is expected to be ordered.
            if (entityDocumentConvention.Sessions.Any())
            {
                eventDate += "<p> du " + entityDocumentConvention.Sessions.First().StartDate.ToString("dd/MM/yyyy") + " au " + entityDocumentConvention.Sessions.Last().EndDate.ToString("dd/MM/yyyy") + "</p>";
            }

            List<string> stringplaces = new List<string>();
            List<EntityPlaceConvention> entityPlaceConvention = new List<EntityPlaceConvention>();
            // This configured hours-per-day value multiplies NumberDays for [EVENTDURATIONHOUR].
            int numberHourPerDay = CfgVar.NBRE_HOURS_EMARGEMENT_PER_DAY;
            foreach (var evnt in entityDocumentConvention.Sessions)
            {
                var ls = ServicesPlace.GetPlaceByType(evnt.MessageId, PlaceType.Main);
                if (ls.Count > 0)
                {
                    var placeString = ls.First().Name;
                }
                // The MinValue test lets the first session set startDate, because no session
                // starts before the default value.
                if(startDate > evnt.StartDate || startDate == DateTime.MinValue)
                {
                    startDate = evnt.StartDate;
                }
                if(endDate < evnt.EndDate)
                {
                    endDate = evnt.EndDate;
                }
                int price = 0;
                // TryParse leaves 0 for a missing or non-numeric property, so such a session adds
                // nothing. SYS_EventPrice feeds the event price, the equipment price feeds the
                // material total, and the place price feeds the room total.
                int.TryParse(ServicesMessage.GetExtProp("SYS_EventPrice", evnt.MessageId), out price);
                totalInstructorSalary += price;
                int mealPrice;
                int.TryParse(ServicesMessage.GetExtProp("SYS_MealPrice", evnt.MessageId), out mealPrice);
                totalMealPrice += mealPrice;
                int transportPrice;
                int.TryParse(ServicesMessage.GetExtProp("SYS_TransportPrice", evnt.MessageId), out transportPrice);
                totalTransportPrice += transportPrice;

                int equipmentPrice;
                int.TryParse(ServicesMessage.GetExtProp("SYS_EquipmentPrice", evnt.MessageId), out equipmentPrice);
                totalPrice += equipmentPrice;

                int placePrice;
                int.TryParse(ServicesMessage.GetExtProp("SYS_PlacePrice", evnt.MessageId), out placePrice);
                totalLocationPrice += placePrice;

                // The address lookup mirrors the attendance certificate: the first Main place's
                // address, otherwise the override address.
                var lEvent = ServicesPlace.GetPlaceByType(evnt.MessageId, PlaceType.Main);
                string address = string.Empty;
                if (lEvent.Any()){
                    address = lEvent.First().Address;
                }
                else{
                    address = GetOverridedAdresse(evnt.MessageId);
                }
                // Each non-empty address is kept, trimmed, with its session's dates, so that
                // places can later be shown with their date ranges.
                if (!string.IsNullOrEmpty(address))
                {
                    stringplaces.Add(address.Trim());
                    entityPlaceConvention.Add(new EntityPlaceConvention { Adresse = address.Trim(), StartDate = evnt.StartDate, EndDate = evnt.EndDate });
                }

            }

            // With NumberDays 12 and a configured 7 hours a day, the output is "2 semaines = ",
            // "12 jours = " and "84 heures". A week count of 0 or 1, or a single day, leaves that
            // prefix empty.
            int totalDuration = entityDocumentConvention.NumberDays * numberHourPerDay;
            int weeksCount = entityDocumentConvention.NumberDays / 5;
            keyValue.Add("[EVENTDURATIONWEEK]", weeksCount > 1 ? weeksCount + " semaines = " : "");
            keyValue.Add("[EVENTDURATIONDAY]", entityDocumentConvention.NumberDays > 1 ? entityDocumentConvention.NumberDays + " jours = " : "");
            keyValue.Add("[EVENTDURATIONHOUR]", totalDuration + " heures");

            // stringplaces still holds one entry per session with an address, not per distinct
            // place. Two sessions at address A give count 2 and one line "du d1 au d2 : A". A
            // single entry among several sessions prints the bare address. No entries leaves the
            // place empty.
            if (stringplaces.Count > 1 || entityDocumentConvention.Sessions.Count == 1)
            {
                stringplaces = stringplaces != null ? stringplaces.Distinct().ToList() : null;
                foreach (var item in stringplaces)
                {
                    // Each line runs from the earliest start to the latest end among the sessions
                    // recorded at that address.
                    var listdates = entityPlaceConvention.Where(x => x.Adresse == item).OrderBy(x => x.StartDate);
                    placeV += "du " + listdates.First().StartDate.ToShortDateString() + " au " + listdates.Last().EndDate.ToShortDateString() + " : " + HttpUtility.HtmlEncode(item) + "<br/>";
                }
            }
            else if (stringplaces.Count > 0)
            {
                placeV += HttpUtility.HtmlEncode(stringplaces[0]);
            }
            else
            {
                placeV = string.Empty;
            }

            // Sessions that start and end in the same calendar year give the annual type. Sessions
            // spanning years give the multi-year type. No sessions compares year 1 with year 1 and
            // gives the annual type.
            if (startDate.Year.Equals(endDate.Year))
            {
                keyValue.Add("[TYPE]", "ANNUELLE");//Type
            }
            else
            {
                keyValue.Add("[TYPE]", "PLURIANNUELLE");//Type
            }
     
            keyValue.Add("[EVENTDATE]", eventDate);//Date Event
            // A non-empty Location on the input replaces the computed place text entirely.
            if (!String.IsNullOrEmpty(location))
                placeV = HttpUtility.HtmlEncode(location);
            keyValue.Add("[EVENTPLACE]", placeV);// Place Event

            // The totals are printed as plain integers. Zero is printed as 0 here, unlike the
            // event price below.
            keyValue.Add("[MEALPRICEHT]", totalMealPrice.ToString());//Prix repas HT
            keyValue.Add("[ROOMLOCATIONPRICEHT]", totalLocationPrice.ToString());// Prix location salle HT
            keyValue.Add("[MATERIELLOCATIONPRICEHT]", totalPrice.ToString());// Prix location materiel HT
            keyValue.Add("[DEPLACEMENTPRICEHT]", totalTransportPrice.ToString());// Prix Transport HT
            keyValue.Add("[EVENTPRICEHT]", totalInstructorSalary > 0 ? totalInstructorSalary.ToString() : "Non défini");//Prix event HT
            // The taxed price is the base price times 1.2, so 1000 gives 1200. A zero total shows
            // the not-defined text for both tokens.
            keyValue.Add("[EVENTPRICETTC]", totalInstructorSalary > 0 ? Convert.ToDouble(totalInstructorSalary*1.2).ToString() : "Non défini" );// Prix event TTC
            keyValue.Add("[TODAYDATE]", DateTime.Now.ToShortDateString());// Today Date
            // DocumentTitle is written back to the input entity and becomes the stored
            // OriginalFileName of the PDF.
            entityDocumentConvention.DocumentTitle = "Convention " + title + " du "+startDate.ToShortDateString()+" au "+endDate.ToShortDateString()+ " de " + entityDocumentConvention.Trainee.FullName + ".pdf";
            pagesAndKeys.Add(new Tuple<string, Dictionary<string, string>>(html, keyValue));

            // There is one convention per trainee per session, keyed on SessionId. Regenerate set
            // to true re-renders an existing document on each call, with the footer template
            // applied.
            return CreateAndAssign(new EntityDocumentPdf()
            {
                ProjectId = entityDocumentConvention.ProjectId,
                SenderId = entityDocumentConvention.ProjectMemberSenderId,
                OriginalFileName = entityDocumentConvention.DocumentTitle,
                FileSize = 0,
                PagesAndKeys = pagesAndKeys,
                TraineeProjectMemberId = entityDocumentConvention.Trainee.PMemberId,
                Code = "PMDocument_Code_CONVENTION_" + entityDocumentConvention.SessionId,
                IsPrivate = true,
                Dictionary = null,
                AssignToAll = false,
                LandScape = false,
                TargetProjectMemberId = entityDocumentConvention.Trainee.PMemberId,
                Regenerate = true,
                WithFooter = true,
                FooterString= footerString,
                SetAvailable= entityDocumentConvention.SetAvailable
            });
        }

        /// <summary>
        /// Picks the representative text from the organization's Exploitation property. One value
        /// gives the director name followed by fixed representation text, and another gives the
        /// first operator name. Any other value, including null, gives the fixed unknown label.
        /// </summary>
        private static string GetRepresentativeName(int organisationId)
        {
            switch (ServicesOrganisation.GetExtProp("Exploitation", organisationId))
            {
                case "Compagnie":
                    return ServicesOrganisation.GetExtProp("Nom_Directeur", organisationId) + " directeur (trice), lui(elle)-même, dûment  représenté(e) par Claire DURAND, Directrice des Ressources Humaines Groupe.";
                case "Franchisé":
                    return ServicesOrganisation.GetExtProp("Nom_Exploitant_1", organisationId);
                default:
                    return "Inconnu";
            }
        }
            
        /// <summary>
        /// Builds a landscape sign-in sheet with one trainee table and one instructor table. Each
        /// weekday gets an AM and a PM column, and cells stay open only for members listed for that
        /// date. The sheet is stored for everyone under a per-session code.
        /// </summary>
        public static EntityDocument GenerateSignatureSheetSpe(EntityDocumentRegistrationSheet documentRegistrationSheet)
        {
            string html = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/signatureSheet.html"));

            // Collects the distinct weekday dates of the events, in order. The query is deferred,
            // so it runs again each time it is counted, looped over or passed to AddEmptyColumn.
            var daysOfEvents = documentRegistrationSheet.Events.Select(x => x.StartDate.Date).Distinct().Where(st => st.DayOfWeek != DayOfWeek.Saturday && st.DayOfWeek != DayOfWeek.Sunday).OrderBy(x => x);
            var dayCount = daysOfEvents.Count();
            // The trainee table has 4 leading columns, 2 per day and 1 hours column, so the width
            // is 100 / (5 + 2 × days) in integer percent. For 3 days, 100 / 11 gives 9.
            int cellWidth = 100 / (5 + dayCount * 2);
            var width = "width:" + cellWidth.ToString() + " % ";
            var table = "<table style=\"border-collapse:collapse; width:100%\" border=\"1\"><tr border=\"1\">";
            table += "<td style='" + width + " ;text-align:center'>Cie/fsé</td>";
            table += "<td style='" + width + " ;text-align:center'>N° Rest</td>";
            table += "<td style='" + width + " ;text-align:center'>Restaurant</td>";
            table += "<td style='" + width + " ;text-align:center'>Stagiaire</td>";

            // Every trainee and blank row shows this configured daily hour count in the last
            // column, whatever its open cells.
            int eventDuration = CfgVar.NBRE_HOURS_EMARGEMENT_PER_DAY;
            int emptyRows = CfgVar.EMPTY_ROWS_EMARGEMENT;
            foreach (var d in daysOfEvents)
            {
                table += "<td style='" + width + "  ;text-align:center'>" + d.ToString("dd/MM") + " AM</td>";
                table += "<td style='" + width + "  ;text-align:center'>" + d.ToString("dd/MM") + " PM </td>";
            }
            table += "<td style='" + width + "  ;text-align:center'>Nbre d'heures/jour</td>";
            table += "</tr>";

            // Distinct uses the entity's equality, so duplicates are removed only where that
            // equality treats two trainee objects as equal.
            documentRegistrationSheet.Trainees = documentRegistrationSheet.Trainees.Distinct().ToList();
            foreach (var trainee in documentRegistrationSheet.Trainees)
            {
                var organisation = ServicesPMember.GetOrganisations(trainee.PMemberId);
                var fullname = trainee.FirstName + " " + trainee.LastName;
                if (organisation != null && organisation.Count > 0)
                {
                    // Only the trainee's first organization is shown. One particular cash-register
                    // property value adds an asterisk to the trainee's name.
                    var cashRegister = ServicesOrganisation.GetExtProp("Systeme_Caisse", organisation[0].OrganizationId);
                    if (cashRegister != null && cashRegister == "Sicom")
                    {
                        fullname += "*";
                    }
                    var orgType = ServicesOrganisation.GetExtProp("Exploitation", organisation[0].OrganizationId);

                    table += "<tr><td>" + HttpUtility.HtmlEncode(orgType) + "</td><td>" + HttpUtility.HtmlEncode(organisation[0].ExtId) + "</td><td>" + HttpUtility.HtmlEncode(organisation[0].Label) + "</td><td>" + HttpUtility.HtmlEncode(fullname) + "</td>";
                }
                else
                {
                    table += "<tr><td></td><td></td><td></td><td>" + HttpUtility.HtmlEncode(fullname) + "</td>";
                }

                // The trainee's id and MemberByDate decide, per day, whether the two cells are
                // open or carry the disabled class.
                AddEmptyColumn(ref table, dayCount, trainee.PMemberId, daysOfEvents, documentRegistrationSheet.MemberByDate);
                table += "<td style=\"text-align:center;\">" + eventDuration + "h</td></tr>";
            }

            // Extra rows, as many as configured, are added with every day cell open. The zero
            // member id selects AddEmptyColumn's plain path.
            for (int i = 0; i < emptyRows; i++)
            {
                table += "<tr><td></td><td></td><td></td><td></td>";
                AddEmptyColumn(ref table, dayCount);
                table += "<td style=\"text-align:center;\">" + eventDuration + "h</td></tr>";
            }

            table += "</table>";

            // The instructor table splits the width over 2 columns per day. For 3 days, 100 / 6
            // gives 16. Math.Max keeps the divisor at least 1 when no weekday falls among the
            // events.
            int cellWidthInstructor = 100 / Math.Max(1, dayCount * 2);
            var widthInstructor = "width:" + cellWidthInstructor.ToString() + "%";
            var tableInstructor = "<table style=\"border-collapse:collapse; width:100%\" border=\"1\"><tr border=\"1\">";
            tableInstructor += "<td  style='" + widthInstructor + ";text-align:center' ; border=\"1\">Instructeurs</td>";
            foreach (var d in daysOfEvents)
            {
                tableInstructor += "<td style='" + widthInstructor + ";text-align:center'>" + d.ToString("dd/MM") + " AM</td>";
                tableInstructor += "<td style='" + widthInstructor + ";text-align:center'>" + d.ToString("dd/MM") + " PM </td>";
            }
            tableInstructor += "</tr>";

            foreach (var instructor in documentRegistrationSheet.Instructors)
            {
                tableInstructor += "<tr border=\"1\"><td> " + HttpUtility.HtmlEncode(instructor.FullName) + "</td>";
                AddEmptyColumn(ref tableInstructor, dayCount, instructor.InstructorId, daysOfEvents, documentRegistrationSheet.InstructorByDate);
                tableInstructor += "</tr>";
            }

            tableInstructor += "</table>";

            // [NAME] and [MODULE] both show the session title. This dictionary is also passed as
            // the otherwise unrelated dictionary argument below.
            var keyValue = new Dictionary<string, string>
            {
                {"[SSTRAINEES]", table},
                {"[SSINSTRUCTOR]", tableInstructor},
                {"[NAME]", HttpUtility.HtmlEncode(documentRegistrationSheet.Session.Title)},
                {"[LOCATION]", HttpUtility.HtmlEncode(documentRegistrationSheet.Session.Location)},
                {"[PLACE]", HttpUtility.HtmlEncode(documentRegistrationSheet.Place)},
                {"[PROMO]", HttpUtility.HtmlEncode(documentRegistrationSheet.Promotion)},
                {"[MODULE]", HttpUtility.HtmlEncode(documentRegistrationSheet.Session.Title)},
                {"[MODULEDATE]", documentRegistrationSheet.Session.StartDate.ToShortDateString()}
            };

            var pagesAndKeys = new List<Tuple<string, Dictionary<string, string>>>
            {
                new Tuple<string, Dictionary<string, string>>(html, keyValue)
            };

            // The positional arguments give trainee id 0, so the lookup key ends in "_0". The
            // document is private, assigned to all, rendered in landscape with no target member,
            // and re-rendered when it already exists.
            return CreateAndAssign(documentRegistrationSheet.ProjectId, documentRegistrationSheet.SenderId, documentRegistrationSheet.Session.Title, 0, pagesAndKeys, 0, "PMDocument_Code_SIGNATURE_SHEET_SPOC_SESSION_SECTION_" + documentRegistrationSheet.Session.MessageId, true, keyValue, true, true, 0,true );
        }

        /// <summary>
        /// Appends two cells per day to the table string. With a non-zero memberId, daysOfEvents
        /// and memberByDate must both be non-null.
        /// </summary>
        public static void AddEmptyColumn(ref string table, int columnNumber, int memberId = 0, IEnumerable<DateTime> daysOfEvents = null, Dictionary<string, IEnumerable<int>> memberByDate = null)
        {
            if (memberId != 0)
            {
                foreach (var day in daysOfEvents)
                {

                    // Keys are day.ToShortDateString(), so memberByDate must be built with the
                    // same culture's short date format. A listed member gets two open cells, and
                    // everyone else gets two cells with the disabled class.
                    if (memberByDate.ContainsKey(day.ToShortDateString()) && memberByDate[day.ToShortDateString()] != null && memberByDate[day.ToShortDateString()].Contains(memberId))
                    {

                        table += "<td></td><td></td>";
                    }
                    else
                    {
                        table += "<td class='disabledColEmargement'></td><td class='disabledColEmargement'></td>";
                    }
                }
            }
            else
            {
                // columnNumber counts days, so 2 × columnNumber open cells are written.
                for (int i = 0; i < columnNumber; i++)
                {
                    table += "<td></td><td></td>";
                }
            }
        }

        /// <summary>
        /// Renders a sign-in sheet with one page per weekday of the event, or of a section's
        /// sessions, showing the recorded AM and PM signatures of learners and instructors. It
        /// writes the PDF to the temporary directory and returns PdfHelper's result without
        /// creating a document row.
        /// </summary>
        public static string GenerateSignatureSheet(int eventId, int? sectionId, bool addOrganizationExternalId, List<EntityPMember> learners = null)
        {
            var evnt = ServicesEvent.Get(eventId);
            var format = evnt.GetExtPropKey("SYS_Format");
            string documentData = string.Empty;
            if (evnt != null && evnt.EventId > 0)
            {
                string pageHtmlTemplate = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetStructure.html"));

                //ideaTitle
                var ideaEvent = ServicesEvent.GetLinkedIdeaId(eventId);
                EntityIdea idea = null;
                // The title falls back to the event's own title when no linked idea with a
                // positive id is found.
                string ideaTitle = evnt.Title;
                if (ideaEvent != null && ideaEvent.IdeaId > 0)
                {
                    idea = ServicesIdea.Get(ideaEvent.IdeaId);
                }
                if (idea != null)
                {
                    ideaTitle = idea.Title;
                }

                // Without an explicit list, the learners are the event's accepted registrations.
                if (learners == null)
                {
                    learners = ServicesEvent.GetRegistrationList(evnt.EventId, "ACCEPTED");
                }
                var instructors = ServicesEvent.GetInstructors(evnt.EventId);

                //Learners
                var learnersListDocumentHtml = string.Empty;

                //Session Data
                var day = evnt.StartDate;
                var endDate = evnt.EndDate;
                string sectionIdentifier = string.Empty;

                // When a section is given and has sessions, the date range becomes the first
                // session's start to the last session's end, and a localized module label is built
                // for the page header.
                if (sectionId != null && sectionId.HasValue)
                {
                    var spocEventList = ServicesSpoc.GetSessionsBySectionId(evnt.ProjectId, sectionId.Value, eventId);
                    if (spocEventList.Any())
                    {
                        day = spocEventList.First().StartDate;
                        endDate = spocEventList.Last().EndDate;
                        sectionIdentifier = Common.GetLocString("tModule") + " : " + spocEventList.First().SectionTitle + "  " + Common.GetLocString("tOf") + " " + day.ToShortDateString() + " " + Common.GetLocString("tTo") + " " + endDate.ToShortDateString();
                    }
                }

                // Saturdays and Sundays get no page. Each remaining day gets a fresh copy of the
                // page template.
                foreach (DateTime eachDay in Utils.EachDay(day, endDate))
                {
                    if (eachDay.DayOfWeek != DayOfWeek.Saturday && eachDay.DayOfWeek != DayOfWeek.Sunday)
                    {
                        string pageHtml = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetPage.html"));

                        // Placeholders are replaced in sequence. Configuration values, localized
                        // labels and the recipient property go in unencoded, while the idea title,
                        // the address and the module text are HTML-encoded. The "distancing"
                        // format shows the localized remote label instead of an address.
                        var pageImgStartModified = pageHtml
                            .Replace("%%_DATE_CURRENT_%%", eachDay.ToShortDateString())

                            .Replace("%%_DATE_LABEL_%%", Common.GetLocString("tDateSimple"))

                            .Replace("%%_FULLNAME_LABEL_%%", Common.GetLocString("tFullName"))
                            .Replace("%%_MORNING_LABEL_%%", Common.GetLocString("tMorning"))
                            .Replace("%%_AFTERNOON_LABEL_%%", Common.GetLocString("tAfternoon"))
                            .Replace("%%_SCHEDULE_LABEL_%%", Common.GetLocString("tSchedule"))
                            .Replace("%%_INSTRUCTORS_LABEL_%%", Common.GetLocString("tInstructors"))

                            //Company                       
                            .Replace("%%_NAME_COMPANY_%%", CfgVar.COMPANY_NAME)
                            .Replace("%%_ADRESS_COMPANY_%%", CfgVar.COMPANY_ADDRESS)
                            .Replace("%%_EMAIL_COMPANY_%%", CfgVar.COMPANY_EMAIL)
                            .Replace("%%_TEL_COMPANY_%%", CfgVar.COMPANY_PHONE)
                            .Replace("%%_SIRET_COMPANY_%%", CfgVar.COMPANY_SIRET)
                            .Replace("%%_NAF_COMPANY_%%", CfgVar.COMPANY_NAF)
                            .Replace("%%_EXTID_COMPANY_%%", CfgVar.COMPANY_DECLARATION_NUMBERID)
                            .Replace("%%_LOGO_COMPANY_%%", Common.CurrentProject.Url + "/images/logo.png")

                            .Replace("%%_IDEA_NAME_%%", HttpUtility.HtmlEncode(ideaTitle))

                            .Replace("%%_START_SESSION_%%", evnt.StartDate.ToShortDateString())
                            .Replace("%%_END_SESSION_%%", evnt.EndDate.ToShortDateString())
                            .Replace("%%_HOURS_SESSION_%%", "")
                            .Replace("%%_LOCALIZATION_SESSION_%%", format == "distancing" ? Common.GetLocString("tRemote") : HttpUtility.HtmlEncode(evnt.Address))

                            .Replace("%%_MODULE_NAME_DATE_%%", HttpUtility.HtmlEncode(sectionIdentifier))

                            .Replace("%%_NAME_COMPANY_LABEL_%%", Common.GetLocString("tCompany"))
                            .Replace("%%_ADRESS_COMPANY_LABEL_%%", Common.GetLocString("tAddress"))
                            .Replace("%%_EMAIL_COMPANY_LABEL_%%", Common.GetLocString("tEmail"))
                            .Replace("%%_TEL_COMPANY_LABEL_%%", Common.GetLocString("tPhone"))

                            .Replace("%%_REGISTRATION_SHEET_LABEL_%%", Common.GetLocString("tRegistrationSheet"))
                            .Replace("%%_INTERN_TRAINING_%%", Common.GetLocString("tInternTraining"))
                            .Replace("%%_FROM_LABEL_%%", Common.GetLocString("tOf"))
                            .Replace("%%_TO_LABEL_%%", Common.GetLocString("tTo"))
                            .Replace("%%_NUMBER_HOUR_LABEL_%%", Common.GetLocString("tNumberHours"))
                            .Replace("%%_TRAINING_PLACE_LABEL_%%", Common.GetLocString("tTrainingPlace"))
                            .Replace("%%_TRAINING_NAME_LABEL_%%", Common.GetLocString("tTrainingName"))
                            .Replace("%%_SIRET_COMPANY_LABEL_%%", Common.GetLocString("tSIRET"))
                            .Replace("%%_NAF_COMPANY_LABEL_%%", Common.GetLocString("tNAF"))
                            .Replace("%%_EXTID_COMPANY_LABEL_%%", Common.GetLocString("tDeclarationIdNumber"))
                            .Replace("%%_RECIPIENT_%%", ServicesMessage.GetExtProp("SYS_RECIPIENT", eventId))
                            ;


                        string learnersPartHtmlWithData = string.Empty;
                        // Learners
                        foreach (var learner in learners)
                        {

                            // The learner row template is read once per learner per day, and the
                            // rows are appended in list order.
                            var learnersHtmlPart = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetLearners.html"));
                            var memberFullName = learner.FullName;
                            // Case member ExtId is mandatory
                            if (addOrganizationExternalId && learner.Organizations.Any())
                            {
                                // All organization external ids are appended in brackets,
                                // separated by commas, so "Name" with two organizations becomes
                                // "Name (A1,B2)".
                                memberFullName = memberFullName + " (" + string.Join(",", learner.Organizations.Select(x => x.ExtId)) + ")";
                            }

                            // Morning signature
                            EntitySignature signatureMorning = ServicesSignature.GetByMemberAndSessionAndDayPart(learner.PMemberId, eventId, eachDay.ToShortDateString() + "," + "AM").FirstOrDefault(s => s.IsSigned);
                            // The signature key is the short date plus ",AM" or ",PM", and only
                            // the first signed record counts. Its value is decrypted with its
                            // timestamp and inserted raw. When none is signed, "data:," (a data
                            // URI with no content) and empty labels are used.
                            var signatureAmContent = signatureMorning != null ? StringCipher.Decrypt(signatureMorning.Signature, signatureMorning.SignatureTimeStamp) : "data:,";
                            var signatureAmSignedAtLabel = signatureMorning != null ? Common.GetLocString("tSignedAt") : "";
                            var signatureAmSignedAtValue = signatureMorning != null ? signatureMorning.SignatureDate.ToString() : "";
                            var signatureAmIpLabel = signatureMorning != null ? Common.GetLocString("tIpAddress") : "";
                            var signatureAmIpValue = signatureMorning != null ? signatureMorning.UserIpAddress.ToString() : "";

                            // Afternoon signature
                            EntitySignature signatureAfternoon = ServicesSignature.GetByMemberAndSessionAndDayPart(learner.PMemberId, eventId, eachDay.ToShortDateString() + "," + "PM").FirstOrDefault(s => s.IsSigned);
                            var signaturePmContent = signatureAfternoon != null ? StringCipher.Decrypt(signatureAfternoon.Signature, signatureAfternoon.SignatureTimeStamp) : "data:,";
                            var signaturePmSignedAtLabel = signatureAfternoon != null ? Common.GetLocString("tSignedAt") : "";
                            var signaturePmSignedAtValue = signatureAfternoon != null ? signatureAfternoon.SignatureDate.ToString() : "";
                            var signaturePmIpLabel = signatureAfternoon != null ? Common.GetLocString("tIpAddress") : "";
                            var signaturePmIpValue = signatureAfternoon != null ? signatureAfternoon.UserIpAddress.ToString() : "";

                            // The learner's name and the IP values are encoded, while the
                            // decrypted signature and the date text are inserted as they are.
                            learnersPartHtmlWithData += learnersHtmlPart
                                .Replace("%%_STUDENT_NAME_%%", HttpUtility.HtmlEncode(memberFullName))

                                .Replace("%%_STUDENT_AM_SIGNATURE_%%", signatureAmContent)
                                .Replace("%%_STUDENT_AM_SIGNATURE_DATETIME_LABEL%%", signatureAmSignedAtLabel)
                                .Replace("%%_STUDENT_AM_SIGNATURE_DATETIME_VALUE%%", signatureAmSignedAtValue)

                                .Replace("%%_STUDENT_AM_SIGNATURE_IP_LABEL%%", signatureAmIpLabel)
                                .Replace("%%_STUDENT_AM_SIGNATURE_IP_VALUE%%", HttpUtility.HtmlEncode(signatureAmIpValue))

                                .Replace("%%_STUDENT_PM_SIGNATURE_%%", signaturePmContent)

                                .Replace("%%_STUDENT_PM_SIGNATURE_DATETIME_LABEL%%", signaturePmSignedAtLabel)
                                .Replace("%%_STUDENT_PM_SIGNATURE_DATETIME_VALUE%%", signaturePmSignedAtValue)

                                .Replace("%%_STUDENT_PM_SIGNATURE_IP_LABEL%%", signaturePmIpLabel)
                                .Replace("%%_STUDENT_PM_SIGNATURE_IP_VALUE%%", HttpUtility.HtmlEncode(signaturePmIpValue))

                                ;

                        }

                            //Empty learner rows
                            for (int ii = 0; ii < 2; ii++)
                            {
                                // Two blank learner rows follow the learners on every page, with
                                // non-breaking spaces in place of every field.
                                var learnersHtmlPart = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetLearners.html"));

                                learnersHtmlPart = learnersHtmlPart
                                    .Replace("%%_STUDENT_NAME_%%", "&nbsp;")
                                    .Replace("%%_STUDENT_AM_SIGNATURE_%%", "&nbsp;")

                                    .Replace("%%_STUDENT_AM_SIGNATURE_DATETIME_LABEL%%", "&nbsp;")
                                    .Replace("%%_STUDENT_AM_SIGNATURE_DATETIME_VALUE%%", "&nbsp;")

                                    .Replace("%%_STUDENT_AM_SIGNATURE_IP_LABEL%%", "&nbsp;")
                                    .Replace("%%_STUDENT_AM_SIGNATURE_IP_VALUE%%", "&nbsp;")

                                    .Replace("%%_STUDENT_PM_SIGNATURE_%%", "&nbsp;")

                                    .Replace("%%_STUDENT_PM_SIGNATURE_DATETIME_LABEL%%", "&nbsp;")
                                    .Replace("%%_STUDENT_PM_SIGNATURE_DATETIME_VALUE%%", "&nbsp;")

                                    .Replace("%%_STUDENT_PM_SIGNATURE_IP_LABEL%%", "&nbsp;")
                                    .Replace("%%_STUDENT_PM_SIGNATURE_IP_VALUE%%", "&nbsp;");

                                learnersPartHtmlWithData += learnersHtmlPart;
                            }

                            // Each page's learner rows are built from that day's signatures, so
                            // the same learner can appear signed on one page and unsigned on
                            // another.
                            pageImgStartModified = pageImgStartModified.Replace("%%_LEARNERS_%%", learnersPartHtmlWithData);


                        // INSTRUCTORS
                        var instructorsPartHtmlWithData = string.Empty;
                        // Instructors follow the same per-day signature rules as learners, keyed
                        // on the instructor's PMemberId.
                        foreach (var instructor in instructors)
                        {
                            var instructorHtmlPart = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetInstructors.html"));

                            // Morning signature
                            EntitySignature signatureMorning = ServicesSignature.GetByMemberAndSessionAndDayPart(instructor.PMemberId, eventId, eachDay.ToShortDateString() + "," + "AM").FirstOrDefault(s => s.IsSigned);
                            var signatureAmContent = signatureMorning != null ? StringCipher.Decrypt(signatureMorning.Signature, signatureMorning.SignatureTimeStamp) : "data:,";
                            var signatureAmSignedAtLabel = signatureMorning != null ? Common.GetLocString("tSignedAt") : "";
                            var signatureAmSignedAtValue = signatureMorning != null ? signatureMorning.SignatureDate.ToString() : "";
                            var signatureAmIpLabel = signatureMorning != null ? Common.GetLocString("tIpAddress") : "";
                            var signatureAmIpValue = signatureMorning != null ? signatureMorning.UserIpAddress.ToString() : "";

                            // Afternoon signature
                            EntitySignature signatureAfternoon = ServicesSignature.GetByMemberAndSessionAndDayPart(instructor.PMemberId, eventId, eachDay.ToShortDateString() + "," + "PM").FirstOrDefault(s => s.IsSigned);
                            var signaturePmContent = signatureAfternoon != null ? StringCipher.Decrypt(signatureAfternoon.Signature, signatureAfternoon.SignatureTimeStamp) : "data:,";
                            var signaturePmSignedAtLabel = signatureAfternoon != null ? Common.GetLocString("tSignedAt") : "";
                            var signaturePmSignedAtValue = signatureAfternoon != null ? signatureAfternoon.SignatureDate.ToString() : "";
                            var signaturePmIpLabel = signatureAfternoon != null ? Common.GetLocString("tIpAddress") : "";
                            var signaturePmIpValue = signatureAfternoon != null ? signatureAfternoon.UserIpAddress.ToString() : "";

                            instructorHtmlPart = instructorHtmlPart
                                .Replace("%%_INSTRUCTOR_NAME_%%", HttpUtility.HtmlEncode(instructor.FullName))

                                .Replace("%%_INSTRUCTOR_AM_SIGNATURE_%%", signatureAmContent)
                                .Replace("%%_INSTRUCTOR_AM_SIGNATURE_DATETIME_LABEL%%", signatureAmSignedAtLabel)
                                .Replace("%%_INSTRUCTOR_AM_SIGNATURE_DATETIME_VALUE%%", signatureAmSignedAtValue)

                                .Replace("%%_INSTRUCTOR_AM_SIGNATURE_IP_LABEL%%", signatureAmIpLabel)
                                .Replace("%%_INSTRUCTOR_AM_SIGNATURE_IP_VALUE%%", HttpUtility.HtmlEncode(signatureAmIpValue))

                                .Replace("%%_INSTRUCTOR_PM_SIGNATURE_%%", signaturePmContent)

                                .Replace("%%_INSTRUCTOR_PM_SIGNATURE_DATETIME_LABEL%%", signaturePmSignedAtLabel)
                                .Replace("%%_INSTRUCTOR_PM_SIGNATURE_DATETIME_VALUE%%", signaturePmSignedAtValue)

                                .Replace("%%_INSTRUCTOR_PM_SIGNATURE_IP_LABEL%%", signaturePmIpLabel)
                                .Replace("%%_INSTRUCTOR_PM_SIGNATURE_IP_VALUE%%", HttpUtility.HtmlEncode(signaturePmIpValue))

                                ;

                            instructorsPartHtmlWithData = instructorsPartHtmlWithData + instructorHtmlPart;
                        }
                        //Empty instructor rows
                        for (int ii = 0; ii < 2; ii++)
                        {
                            // Two blank instructor rows are appended on every page, as for
                            // learners.
                            var instructorHtmlPart = Utils.GetTextFromFile(HttpContext.Current.Server.MapPath("/xml/RegistrationSheet/RegistrationSheetInstructors.html"));

                            instructorHtmlPart = instructorHtmlPart
                                        .Replace("%%_INSTRUCTOR_NAME_%%", "&nbsp;")
                                        .Replace("%%_INSTRUCTOR_AM_SIGNATURE_%%", "&nbsp;")

                                        .Replace("%%_INSTRUCTOR_AM_SIGNATURE_DATETIME_LABEL%%", "&nbsp;")
                                        .Replace("%%_INSTRUCTOR_AM_SIGNATURE_DATETIME_VALUE%%", "&nbsp;")

                                        .Replace("%%_INSTRUCTOR_AM_SIGNATURE_IP_LABEL%%", "&nbsp;")
                                        .Replace("%%_INSTRUCTOR_AM_SIGNATURE_IP_VALUE%%", "&nbsp;")

                                        .Replace("%%_INSTRUCTOR_PM_SIGNATURE_%%", "&nbsp;")

                                        .Replace("%%_INSTRUCTOR_PM_SIGNATURE_DATETIME_LABEL%%", "&nbsp;")
                                        .Replace("%%_INSTRUCTOR_PM_SIGNATURE_DATETIME_VALUE%%", "&nbsp;")

                                        .Replace("%%_INSTRUCTOR_PM_SIGNATURE_IP_LABEL%%", "&nbsp;")
                                        .Replace("%%_INSTRUCTOR_PM_SIGNATURE_IP_VALUE%%", "&nbsp;");


                                instructorsPartHtmlWithData = instructorsPartHtmlWithData + instructorHtmlPart;
                            }

                            pageImgStartModified = pageImgStartModified.Replace("%%_INSTRUCTORS_%%", instructorsPartHtmlWithData);

                            // The filled pages are joined in day order.
                            learnersListDocumentHtml = learnersListDocumentHtml + pageImgStartModified;
                    }
                }

                // All daily pages go into the single %%_PAGE_%% token of the structure template. A
                // missing event leaves documentData empty.
                pageHtmlTemplate = pageHtmlTemplate.Replace("%%_PAGE_%%", learnersListDocumentHtml);

                documentData = pageHtmlTemplate;
            }

            Utils.CreateDirectoryFromFilePath(CfgVar.DOC_STORAGE_TEMPDIR);

            // The name is "RegistrationSheet" plus the title and a timestamp with diacritics and
            // colons removed. Two calls for the same event therefore produce different files, as
            // long as GenerateTimeStamp changes between them.
            var pdfDocumentName = "RegistrationSheet" + Utils.removeDiacritics(evnt.Title + "-" + Utils.GenerateTimeStamp(), true).Replace(":", "");
            // The PDF is rendered in landscape into the temporary directory rather than project
            // storage, and the helper's return value is passed back unchanged.
            var pdfHtmlDocument = PdfHelper.Build(documentData, new List<string>(), pdfDocumentName, CfgVar.DOC_STORAGE_TEMPDIR, true);
            return pdfHtmlDocument;
        }

        public static string BuildPdfDocument(string html, string fileName, string footerString, float footerWidth)
        {
            // Renders the given HTML in landscape into the temporary directory with a footer, and
            // creates no document row.
            var pdfDocument = PdfHelper.BuildWithFooter(html, new List<string>(), fileName, CfgVar.DOC_STORAGE_TEMPDIR, true, footerString, footerWidth);
            return pdfDocument;
        }

        /// <summary>
        /// Attaches the icon and preview functions as delegates, so the entity can compute them
        /// later. A null document is returned as null.
        /// </summary>
        public static EntityDocument MapDelegate(EntityDocument document)
        {
            if (document != null)
            {
                document.GetIcon = GetIcons;
                document.GetPreviewUrl = GetPreviewUrl;
            }

            return document;
        }

        /// <summary>
        /// Changes each entity in place and returns the same list instance.
        /// </summary>
        public static List<EntityDocument> MapDelegates(List<EntityDocument> documents)
        {
            foreach (var document in documents)
            {
                MapDelegate(document);
            }

            return documents;
        }

        private static string GetIcons(string fileName)
        {
            // Path.GetExtension returns the dot, for example ".XLSX", and Remove strips it before
            // the checks. An empty or missing extension keeps the default icon.
            string extension = Path.GetExtension(fileName);
            string icon = "icon_default.png";

            if (!string.IsNullOrWhiteSpace(extension))
            {
                extension = extension.Remove(0, 1);
                // The checks run in order (image, video, document, spreadsheet, presentation), so
                // the first match wins. An unmatched extension keeps the default icon.
                if (Utils.IsImageExtension(extension))
                {
                    icon = "icon_img.png";
                }
                else if (Utils.IsVideoExtension(extension))
                {
                    icon = "icon_vid.png";
                }
                else if (Utils.IsDocExtension(extension))
                {
                    icon = "icon_doc.png";
                }
                else if (Utils.IsXlsExtension(extension))
                {
                    icon = "icon_xls.png";
                }
                else if (Utils.IsPptExtension(extension))
                {
                    icon = "icon_ppt.png";
                }
            }

            return icon;
        }

        /// <summary>
        /// Returns a /thumbnails URL only for an image file when the current project allows
        /// previews and the "pr_" thumbnail exists on disk. Every other case returns an empty
        /// string.
        /// </summary>
        private static string GetPreviewUrl(EntityDocument document)
        {
            string extension = Path.GetExtension(document.OriginalFileName);

            if (!string.IsNullOrWhiteSpace(extension))
            {
                extension = extension.Remove(0, 1);
                if (Utils.IsImageExtension(extension) && Common.CurrentProject.AllowAttachmentPreview)
                {
                    // Here the extension keeps the case of OriginalFileName, and the existence
                    // check uses a file-system path that differs from the returned web path only
                    // in its root and separators.
                    if (File.Exists(CfgVar.THUMBNAIL_STORAGE_PATH + @"tipi_" + document.ProjectId + @"\pr_" + document.StorageFileName + "." + extension))
                        return @"/thumbnails/tipi_" + document.ProjectId + @"/pr_" + document.StorageFileName + "." + extension;

                }
            }

            return string.Empty;
        }
    }



}
