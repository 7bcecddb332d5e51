/*
 * Exposes one POST endpoint under api/comment that fetches a comment's documents by handing a
 * lambda around the service call, with the caller's token, to ApiCall.CallApi.
 */
using Entities;
using log4net;
using Services;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApi.Controllers
{
    [RoutePrefix("api/comment")]
    public class CommentController : ApiController
    {
        [HttpPost]
        [Route("GetDocuments")]
        public HttpResponseMessage GetDocuments(string token, int commentId)
        {
            // The row count is fixed at 0 here; callers cannot change it.
            return ApiCall.CallApi(token, () => ServicesComment.GetDocuments(pRowCount: 0, commentId: commentId));
        }
    }
}
