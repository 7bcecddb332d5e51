/*
 * Serves a project member's mobile or web client over POST endpoints: reading the member,
 * categories, events, ideas, votes, favorites and downloads, registering for events, posting and
 * deleting comments, and updating the profile. Every action passes token and authKey to
 * ApiCall.CallApi with a delegate that receives a pmember object and returns the payload. Guarded
 * actions pass a first delegate that returns a boolean check (HasEventAccess or GetPermission)
 * ahead of the delegate that does the work. GetEvent, RegisterEvent, UnregisterEvent and
 * AddComment then reload the member and consumer and send a tracelog entry, swallowing any error
 * so the response already built is returned. AddComment and Update read uploaded files from
 * HttpContext.Current.Request rather than from parameters.
 */
using Dal.Comment;
using Entities;
using kernel;
using log4net;
using galrovex;
using Services;
using System;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApi.Controllers
{
    /// <summary>
    /// Under Web API's default binding, the simple-typed parameters of these actions, such as token
    /// and authKey, come from the URI, not from the body.
    /// </summary>
    [RoutePrefix("api/pmember")]
    public class PMemberController : ApiController
    {
        /// <summary>
        /// One logger shared by all controller instances; it records unrecognised comment types and
        /// avatar resize errors.
        /// </summary>
        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(PMemberController));

        [Route("Get")]
        [HttpPost]
        public HttpResponseMessage Get(string token, string authKey)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Returns the pmember object that CallApi hands to the delegate as is, with no
                // further lookup.
                return pmember;
            });
        }

        [Route("GetMember")]
        [HttpPost]
        public HttpResponseMessage GetMember(string token, string authKey, int pMemberId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Queries by the pMemberId argument rather than by the caller's pmember, which
                // this delegate does not use.
                return ServicesPMember.Get(pMemberId: pMemberId);
            });
        }

        [HttpPost]
        [Route("GetCategoryTree")]
        public HttpResponseMessage GetCategoryTree(string token, string authKey, int parentCategoryId = 0, string lng = "FR")
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // The defaults, root category 0 and language "FR", pass through unchanged; only
                // the member id comes from the caller.
                return ServicesPMember.GetCategoryTree(parentCategory: parentCategoryId, lng: lng, pMemberId: pmember.PMemberId);
            });
        }

        [HttpPost]
        [Route("GetEvent")]
        public HttpResponseMessage GetEvent(string token, string authKey, int eventId)
        {
            // The first delegate yields the HasEventAccess result and the second loads the event.
            // The response is kept in hret so that the tracelog step below runs before returning.
            System.Net.Http.HttpResponseMessage hret = ApiCall.CallApi(token, authKey, (pmember) =>
            {
                return ServicesPMember.HasEventAccess(pEventId: eventId, pMemberId: pmember.PMemberId);
            }, (pmember) =>
            {
                return ServicesEvent.Get(eventId: eventId, pMemberId: pmember.PMemberId);
            });

            //get report users
            try
            {
                // The member is looked up again by authKey, independently of CallApi, so the
                // "viewed" entry is attempted whatever status hret carries.
                EntityPMember member = ServicesPMember.Get(authKey);
                // This new instance is replaced on the next line. If LoadFromKey returns null,
                // reading ConsumerId below throws NullReferenceException, and the empty catch
                // absorbs it.
                Entities.EntityConsumer entityConsumer = new Entities.EntityConsumer();
                entityConsumer = ServicesConsumer.LoadFromKey(token);
                // Logs only when a member was found with a positive PMemberId.
                if (member != null && member.PMemberId > 0)
                {
                    ServicesTracelog.Send(entityConsumer.ConsumerId, member.MemberId, member.ProjectId, "viewed", "event", eventId, "App WebService", "");
                }
            }
            catch (Exception)
            {

            }
            // Returned unchanged, whether or not the tracelog call succeeded.
            return hret;
        }

        [HttpPost]
        [Route("GetEvents")]
        public HttpResponseMessage GetEvents(string token, string authKey, int sysTagId = 0)
        {
            // sysTagId 0, the default, lists all events with period "n/a". Any other value,
            // negatives included, filters by that tag instead.
            if (sysTagId == 0)
            {
                return ApiCall.CallApi(token, authKey, (pmember) =>
                {
                    return ServicesPMember.GetAllEventsForWS(PMemberId: pmember.PMemberId, period: "n/a");
                });
            }
            else
            {
                return ApiCall.CallApi(token, authKey, (pmember) =>
                {
                    return ServicesPMember.GetEventsFromTag(PMemberId: pmember.PMemberId, sysTagId: sysTagId);
                });
            }
        }


        [HttpPost]
        [Route("GetIdeaEvent")]
        public HttpResponseMessage GetIdeaEvent(string token, string authKey, int eventId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // The access check comes first, as in GetEvent; this action sends no tracelog.
                return ServicesPMember.HasEventAccess(pEventId: eventId, pMemberId: pmember.PMemberId);
            }, (pmember) =>
            {
                return ServicesPMember.GetIdeaEvent(eventId: eventId, pMemberId: pmember.PMemberId);
            });
        }

        [HttpPost]
        [Route("GetIdeaEvents")]
        public HttpResponseMessage GetIdeaEvents(string token, string authKey, int ideaId = -1)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // ideaId defaults to -1 and is passed as given. The other filters are fixed: no
                // registration status, upcoming only, highlighted not required.
                return ServicesPMember.GetIdeaEventsForWS(pIdeaId: ideaId, pRegStatus: "", pUpcomingOnly: true, pHighlightedOnly: false, pMemberId: pmember.PMemberId);
            });
        }


        [HttpPost]
        [Route("RegisterEvent")]
        public HttpResponseMessage RegisterEvent(string token, string authKey, int eventId)
        {
            // Same two-delegate pattern as GetEvent, with the second delegate requesting
            // registration; the tracelog below records "registered".
            System.Net.Http.HttpResponseMessage hret = ApiCall.CallApi(token, authKey, (pmember) =>
            {
                return ServicesPMember.HasEventAccess(pEventId: eventId, pMemberId: pmember.PMemberId);
            }, (pmember) =>
            {
                return ServicesPMember.RequestEventRegistration(pEventId: eventId, pMemberId: pmember.PMemberId);
            });

            //get report users
            try
            {
                EntityPMember member = ServicesPMember.Get(authKey);
                Entities.EntityConsumer entityConsumer = new Entities.EntityConsumer();
                entityConsumer = ServicesConsumer.LoadFromKey(token);
                if (member != null && member.PMemberId > 0)
                {
                    ServicesTracelog.Send(entityConsumer.ConsumerId, member.MemberId, member.ProjectId, "registered", "event", eventId, "App WebService", "");
                }
            }
            catch (Exception)
            {

            }
            return hret;
        }

        [HttpPost]
        [Route("UnregisterEvent")]
        public HttpResponseMessage UnregisterEvent(string token, string authKey, int eventId)
        {
            System.Net.Http.HttpResponseMessage hret = ApiCall.CallApi(token, authKey, (pmember) =>
            {
                return ServicesPMember.HasEventAccess(pEventId: eventId, pMemberId: pmember.PMemberId);
            }, (pmember) =>
            {
                // The cancellation also passes Common.CurrentCulture as its language.
                return ServicesPMember.CancelEventRegistration(eventId: eventId, pMemberId: pmember.PMemberId, lng: Common.CurrentCulture);
            });

            //get report users
            try
            {
                EntityPMember member = ServicesPMember.Get(authKey);
                Entities.EntityConsumer entityConsumer = new Entities.EntityConsumer();
                entityConsumer = ServicesConsumer.LoadFromKey(token);
                if (member != null && member.PMemberId > 0)
                {
                    ServicesTracelog.Send(entityConsumer.ConsumerId, member.MemberId, member.ProjectId, "unregistered", "event", eventId, "App WebService", "");
                }
            }
            catch (Exception)
            {

            }
            return hret;
        }

        [HttpPost]
        [Route("GetIdeaVote")]
        public HttpResponseMessage GetIdeaVote(string token, string authKey, int ideaId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Returns the vote for this caller and idea only.
                return ServicesPMember.GetVote(pmemberId: pmember.PMemberId, ideaId: ideaId);
            });
        }

        /// <summary>
        /// Recupère les ideas mises en avant.
        /// </summary>
        [HttpPost]
        [Route("GetHighlightedIdeas")]
        public HttpResponseMessage GetHighlightedIdeas(string token, int projectId, string authKey, int rowCount, string lng, bool lngAllowNull = true)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // The category is fixed at 0 and lng is upper-cased, so "fr" becomes "FR". A null
                // lng throws NullReferenceException inside the delegate.
                return ServicesPMember.GetHighlighedIdeasForWS(pCategoryId: 0, pLng: lng.ToUpper(), pAllowNullLng: lngAllowNull, pMemberId: pmember.PMemberId, rowCount: rowCount);
            });
        }

        [HttpPost]
        [Route("GetFavorites")]
        /// <summary>
        /// Récupère une collection d'idées en favoris de l'utilisateur
        /// connecté.
        /// </summary>
        public HttpResponseMessage GetFavorites(string token, string authKey)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Same portfolio call as GetIdeasCommented, distinguished only by the "fav"
                // filter.
                return ServicesPMember.GetPortfolioForWS(pFilter: "fav", pMemberId: pmember.PMemberId);
            });
        }

        [HttpPost]
        [Route("GetIdeasByAuthor")]
        /// <summary>
        /// Récuperer les idées écrites par un membre dans le projet passé en paramètre.
        /// </summary>
        public HttpResponseMessage GetIdeasByAuthor(string token, string authKey, int projectId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                return ServicesPMember.GetIdeasByAuthor(pMemberId: pmember.PMemberId, projectId: projectId);
            });
        }

        [HttpPost]
        [Route("GetIdeasCommented")]
        /// <summary>
        /// Récuperer les idées commentées par un membre dans le projet passé en paramètre.
        /// </summary>
        public HttpResponseMessage GetIdeasCommented(string token, string authKey, int projectId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Uses the "commented" filter of the portfolio call that GetFavorites uses.
                return ServicesPMember.GetPortfolioForWS(pFilter: "commented", pMemberId: pmember.PMemberId);
            });
        }

        [HttpPost]
        [Route("SetDownloadedIdea")]
        /// <summary>
        /// Ajoute une idée à la liste des idées téléchargées par l'utilisateur.
        /// </summary>
        public HttpResponseMessage SetDownloadedIdea(string token, string authKey, int ideaId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Records the idea against the calling member and returns the service's result.
                return ServicesPMember.SetDownloadedIdea(ideaId: ideaId, pMemberId: pmember.PMemberId);
            });
        }

        [HttpPost]
        [Route("GetDownloadedIdeas")]
        /// <summary>
        /// Récupère la liste des idées téléchargées par l'utilisateur.
        /// </summary>
        public HttpResponseMessage GetDownloadedIdeas(string token, string authKey, int projectId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Scoped to the caller and the given projectId.
                return ServicesPMember.GetDownloadedIdeas(pMemberId: pmember.PMemberId, projectId: projectId);
            });
        }

        [HttpPost]
        [Route("AddComment")]
        /// <summary>
        /// Permet à un utilisateur de poster un commentaire sur une idée
        /// </summary>
        public HttpResponseMessage AddComment(string token, string authKey, int objId, string objType, string content, int parentComId = 0)
        {
            System.Net.Http.HttpResponseMessage hret = ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // The permission check passes only when GetPermission returns exactly 1 for the
                // "COM"/"NEW" pair in the caller's project.
                return ServicesPMember.GetPermission("COM", "NEW", pmember.PMemberId, false, pmember.ProjectId) == 1;
            }, (pmember) =>
            {
                // Stays 0 for an unrecognised objType, so no attachment is saved and 0 is
                // returned.
                int newId = 0;
                // Matching is case sensitive: "idea" goes to ServicesComment, "article" to
                // ServicesMComment, and "Idea" falls to default.
                switch (objType)
                {
                    case "idea":
                        newId = ServicesComment.Create(ideaId: objId, authorId: pmember.PMemberId, content: content, parentComId: parentComId);
                        break;
                    case "article":
                        newId = ServicesMComment.Create(messageId: objId, authorId: pmember.PMemberId, content: content, parentComId: parentComId);
                        break;

                    default:
                        // Only a warning is logged here; the caller receives 0 as the new id.
                        _log.Warn(string.Format("objType: {0} n'est pas reconnu", objType));
                        break;
                }

                //SAVE
                var httpRequest = HttpContext.Current.Request;
                // Attachments arrive as files in the current HTTP request, not as action
                // parameters.
                HttpFileCollection files = httpRequest.Files;
                // Attachments are saved only after a comment was created (newId > 0) and at least
                // one file was sent.
                if (newId > 0 && files.Count > 0)
                {
                    // Files are tied to the new comment id, not to objId. The type maps "idea" to
                    // "comment" and anything else to "mcomment"; since newId > 0 only for "idea"
                    // or "article", "article" is the only other case reached.
                    ServicesComment.CreateAndSaveAttachedDocument(objId: newId, objType: (objType == "idea" ? "comment" : "mcomment"), projectID: pmember.ProjectId, pmemberID: pmember.PMemberId, uploadedFiles: files);
                }

                // Returns the new comment id, or 0 when nothing was created.
                return newId;
            });

            //get report users
            try
            {
                EntityPMember member = ServicesPMember.Get(authKey);
                Entities.EntityConsumer entityConsumer = new Entities.EntityConsumer();
                entityConsumer = ServicesConsumer.LoadFromKey(token);
                if (member != null && member.PMemberId > 0)
                {
                    // The entry uses objType and objId as received, so it is sent even for an
                    // unknown type or when no comment was created.
                    ServicesTracelog.Send(entityConsumer.ConsumerId, member.MemberId, member.ProjectId, "commented", objType, objId, "App WebService", "");
                }
            }
            catch (Exception)
            {

            }
            return hret;
        }

        [HttpPost]
        [Route("DeleteComment")]
        /// <summary>
        /// Effacer un commentaire d'une idée
        /// </summary>
        public HttpResponseMessage DeleteComment(string token, string authKey, string objType, int commentId)
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Same permission pair as AddComment, checked before any deletion.
                return ServicesPMember.GetPermission("COM", "NEW", pmember.PMemberId, false, pmember.ProjectId) == 1;
            }, (pmember) =>
            {
                int ret = 0;
                switch (objType)
                {
                    case "idea":
                        // Deletes only when the comment exists and the caller wrote it. For a
                        // missing comment, ?. yields null, null compared with an int is false, and
                        // ret stays 0.
                        if (ServicesComment.GetSimple(commentId)?.AuthorId == pmember.PMemberId)
                            ret = DalComment.DeleteComment(commentId: commentId);
                        break;
                    case "article":
                        // Article comments follow the same author rule through ServicesMComment
                        // and DalMessageComment.
                        if (ServicesMComment.GetSimple(commentId)?.AuthorId == pmember.PMemberId)
                            ret = DalMessageComment.DeleteComment(commentId: commentId);
                        break;
                    default:
                        break;
                }

                // Returns the delete result, or 0 when the type is unknown, the comment is missing
                // or the caller is not its author.
                return ret;
            });
        }

        [HttpPost]
        [Route("Update")]
        /// <summary>
        /// Mettre à jour le profil du membre du projet connecté.
        /// </summary>
        public HttpResponseMessage Update(string token, string authKey, string firstName = "",
            string lastName = "", string bio = "", string twitter = "", string website = "")
        {
            return ApiCall.CallApi(token, authKey, (pmember) =>
            {
                // Loads the member record through pmember.MemberId, not through PMemberId.
                EntityMember entityMember = ServicesMember.Get(memberId: pmember.MemberId);
                if (entityMember != null)
                {
                    // Empty or omitted fields keep their stored values, so this endpoint cannot
                    // set a field to an empty string.
                    if (!string.IsNullOrEmpty(firstName))
                        entityMember.FirstName = firstName;
                    if (!string.IsNullOrEmpty(lastName))
                        entityMember.LastName = lastName;
                    if (!string.IsNullOrEmpty(bio))
                        entityMember.Bio = bio;
                    if (!string.IsNullOrEmpty(twitter))
                        entityMember.Twitter = twitter;
                    if (!string.IsNullOrEmpty(website))
                        entityMember.Website = website;
                    //SAVE
                    var httpRequest = HttpContext.Current.Request;
                    HttpFileCollection files = httpRequest.Files;
                    // Only the first uploaded file is used as the avatar.
                    if (files.Count > 0)
                    {
                        EntityConsumer entityConsumer = new EntityConsumer();
                        entityConsumer = ServicesConsumer.LoadFromKey(token);
                        string url2 = entityConsumer.DomainName;
                        string avatarUrl = CfgVar.AVATAR_URL;
                        // When the consumer has a domain name, it replaces CfgVar.DOMAIN in the
                        // avatar URL prefix; otherwise the configured prefix is kept.
                        if (!string.IsNullOrEmpty(url2))
                        {
                            avatarUrl = avatarUrl.Replace(CfgVar.DOMAIN, url2);
                        }
                        // Built from the stored AvatarFileName before that field is overwritten
                        // below, so it points to the previous file.
                        string oldAvatarPath = CfgVar.AVATAR_STORAGE_PATH + entityMember.AvatarFileName;
                        string fileName = files[0].FileName;
                        // Takes the text after the last dot: "me.photo.png" gives "png". With no
                        // dot, LastIndexOf returns -1, the start index is 0, and the whole name
                        // becomes the extension.
                        string extension = fileName.Substring(fileName.LastIndexOf(".") + 1);
                        // The stored name is the Utils.GetMD5 hash of the member id joined with
                        // GetSalt(8), followed by the extension.
                        string newAvatarFullName = Utils.GetMD5(entityMember.MemberId.ToString() + Utils.GetSalt(8)) + "." + extension;
                        string newAvatarPath = CfgVar.AVATAR_STORAGE_PATH + newAvatarFullName;
                        // Any file already at this path is removed before SaveAs writes the upload
                        // there.
                        if (File.Exists(newAvatarPath))
                        {
                            File.Delete(newAvatarPath);
                        }
                        files[0].SaveAs(newAvatarPath);
                        try
                        {
                            //resize
                            Utils.SquareImage(sPath: newAvatarPath, dPath: newAvatarPath,
                               outputWidth: CfgVar.AVATAR_MAX_WIDTH);
                            // The field stores the URL prefix plus the file name, not a storage
                            // path, and CustomAvatar marks it as uploaded.
                            entityMember.AvatarFileName = avatarUrl + newAvatarFullName;
                            entityMember.CustomAvatar = true;
                            // The old file is deleted only after resizing succeeded and the new
                            // name was assigned.
                            if (File.Exists(oldAvatarPath))
                            {
                                File.Delete(oldAvatarPath);
                            }
                        }
                        catch (Exception ex1)
                        {
                            // If resizing fails, the error is logged, and the member keeps its
                            // previous avatar fields and old file.
                            _log.Error(ex1);
                        }
                    }
                    // Text field changes are saved whether or not an avatar was uploaded or
                    // resized.
                    ServicesMember.Update(entityMember);
                }
                // Returns the updated entity, or null when ServicesMember.Get found no member, in
                // which case nothing was saved.
                return entityMember;
            });
        }
    }
}
