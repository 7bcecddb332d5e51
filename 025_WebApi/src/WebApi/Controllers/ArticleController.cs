/*
 * Serves POST api/article/Get by giving ApiCall.CallApi the token and a delegate that loads one
 * article by id, and returns the response it builds.
 */
using System.Net.Http;
using System.Web.Http;
using Entities;
using Services;
using log4net;

namespace WebApi.Controllers
{
    [RoutePrefix("api/article")]
    public class ArticleController : ApiController
    {

        [Route("Get"), HttpPost]
        public HttpResponseMessage Get(string token, int articleId)
        {
            return ApiCall.CallApi(token, () =>
            {
                return ServicesArticle.Get(articleId);
            });
        }
    }
}
