/*
 * Exposes message operations under api/message as POST actions. Each action takes the caller's
 * token plus message identifiers and hands ApiCall.CallApi a lambda around one ServicesMessage
 * call. No action does work of its own: request values are forwarded unchanged, optional ones with
 * their declared defaults, and the action returns what CallApi produces. The actions cover reading
 * a message and its tags, documents, comments and categories, keyed extended properties, and
 * linking the message to categories and lists.
 */
using Entities;
using log4net;
using Services;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApi.Controllers
{
    [RoutePrefix("api/message")]
    public class MessageController : ApiController
    {
        [HttpPost]
        [Route("Get")]
        public HttpResponseMessage Get(string token, int messageId)
        {
            // Only a lambda is passed, so any call to the service happens inside CallApi rather
            // than in this action.
            return ApiCall.CallApi(token, () => ServicesMessage.Get(messageId: messageId));
        }

        [HttpPost]
        [Route("GetTags")]
        public HttpResponseMessage GetTags(string token, int messageId, int rowCount = 0)
        {
            // rowCount defaults to 0 when the request omits it and is passed on as pRowCount
            // without any check.
            return ApiCall.CallApi(token, () => ServicesMessage.GetTags(messageId: messageId, pRowCount: rowCount));
        }

        [HttpPost]
        [Route("GetDocuments")]
        public HttpResponseMessage GetDocuments(string token, int messageId, int pRowCount = 0)
        {
            // Unlike GetTags, the request parameter here is itself named pRowCount, so clients
            // must send that name to set it.
            return ApiCall.CallApi(token, () => ServicesMessage.GetDocuments(messageId: messageId, pRowCount: pRowCount));
        }

        [HttpPost]
        [Route("GetComments")]
        public HttpResponseMessage GetComments(string token, int messageId,
            string sortOrder = "ASC", int rowCount = 0)
        {
            // sortOrder defaults to the string "ASC" and goes to the service as given; nothing
            // here limits it to known values.
            return ApiCall.CallApi(token, () =>
                ServicesMessage.GetComments(messageId: messageId,
                    pSortOrder: sortOrder, pRowCount: rowCount));
        }

        [HttpPost]
        [Route("GetExtProp")]
        public HttpResponseMessage GetExtProp(string token, string key, int messageId)
        {
            // Extended properties are addressed by the pair of key and messageId; Get, Set and
            // Drop all forward the key with no null or empty check.
            return ApiCall.CallApi(token, () =>
                ServicesMessage.GetExtProp(pKey: key, messageId: messageId));
        }

        [HttpPost]
        [Route("SetExtProp")]
        public HttpResponseMessage SetExtProp(string token, string key, string value, int messageId)
        {
            // value is forwarded as a string whatever its content; any conversion is left to the
            // service.
            return ApiCall.CallApi(token, () =>
                ServicesMessage.SetExtProp(pKey: key, pValue: value, messageId: messageId));
        }

        [HttpPost]
        [Route("DropExtProp")]
        public HttpResponseMessage DropExtProp(string token, string key, int messageId)
        {
            return ApiCall.CallApi(token, () =>
                ServicesMessage.DropExtProp(pKey: key, messageId: messageId));
        }

        [HttpPost]
        [Route("GetSystemTags")]
        public HttpResponseMessage GetSystemTags(string token, int messageId, int rowCount = 0)
        {
            // Arguments are passed by position here, so messageId and rowCount must stay in the
            // service method's parameter order.
            return ApiCall.CallApi(token, () => ServicesMessage.GetSystemTags(messageId, rowCount));
        }

        /// <summary>
        /// Permet de recuperer les catégories lié à un idea
        /// </summary>
        [HttpPost]
        [Route("GetCategories")]
        public HttpResponseMessage GetCategories(string token, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.GetCategories(messageId));
        }

        /// <summary>
        /// Permet de recuperer la catégorie par défaut.
        /// </summary>
        [HttpPost]
        [Route("GetDefaultCategory")]
        public HttpResponseMessage GetDefaultCategory(string token, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.GetDefaultCategory(messageId));
        }

        /// <summary>
        /// [WEBSERVICE] Ajoute un tag à un ideaId prédéfini
        /// </summary>
        [HttpPost]
        [Route("AddTag")]
        public HttpResponseMessage AddTag(string token, string tag, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.AddTag(pTag: tag, messageId: messageId));
        }

        [HttpPost]
        [Route("AddCategory")]
        /// <summary>
        /// Ajouter une catégorie si elle n'existe pas déjà.
        /// </summary>
        public HttpResponseMessage AddCategory(string token, int categoryId, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.AddCategory(pCategoryId: categoryId, messageId: messageId));
        }

        [HttpPost]
        [Route("RemoveCategory")]
        public HttpResponseMessage RemoveCategory(string token, int categoryId, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.RemoveCategory(pCategoryId: categoryId, messageId: messageId));
        }

        [HttpPost]
        [Route("AddDestination")]
        /// <summary>
        /// Lier une idée à une liste
        /// </summary>
        public HttpResponseMessage AddDestination(string token, int listId, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.AddDestination(pListId: listId, messageId: messageId));
        }

        [HttpPost]
        [Route("RemoveDestination")]
        /// <summary>
        /// Supprimer liaison d'une idée à une liste.
        /// </summary>
        public HttpResponseMessage RemoveDestination(string token, int listId, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.RemoveDestination(pListId: listId, messageId: messageId));
        }

        [HttpPost]
        [Route("GetDestination")]
        public HttpResponseMessage GetDestination(string token, int messageId)
        {
            return ApiCall.CallApi(token, () => ServicesMessage.GetDestination(messageId: messageId));
        }

        [HttpPost]
        [Route("GetMessagesBySpocSessionSectionId")]
        public HttpResponseMessage GetMessagesBySpocSessionSectionId(string token, int projectId, int spocSessionSectionId, int messageType)
        {
            // None of the three identifiers has a default, so the request must supply all of them.
            return ApiCall.CallApi(token, () => ServicesMessage.GetMessagesBySpocSessionSectionId(
                projectId: projectId, spocSessionSectionId: spocSessionSectionId, messageType: messageType));
        }

        [HttpPost]
        [Route("GetParentComments")]
        public HttpResponseMessage GetParentComments(string token, string sortOrder, int rowCount, int messageId)
        {
            // Unlike GetComments, sortOrder and rowCount have no defaults here, so both must be
            // supplied with the request.
            return ApiCall.CallApi(token, () => ServicesMessage.GetParentComments(pSortOrder: sortOrder, pRowCount: rowCount, messageId: messageId));

        }

        [HttpPost]
        [Route("GetDocumentCount")]
        public HttpResponseMessage GetDocumentCount(string token, int messageId)
        {
            // The count is computed by the service; this action only forwards it.
            return ApiCall.CallApi(token, () => ServicesMessage.GetDocumentCount(messageId: messageId));
        }


    }
}
