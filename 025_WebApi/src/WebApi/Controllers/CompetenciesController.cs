/*
 * Exposes a single POST action under api/competencies that creates a competency for a project from
 * a label and description, with the call wrapped by ApiCall.CallApi.
 */
using Entities;
using kernel;
using log4net;
using galrovex;
using Services;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace WebApi.Controllers
{
    [RoutePrefix("api/competencies")]
    public class CompetenciesController : ApiController
    {
        [Route("Create")]
        [HttpPost]
        public HttpResponseMessage Create(string token, int projectId, string label, string descriptif)
        {
            return ApiCall.CallApi(token, () =>
            {
                // All three values go to the service as sent; nothing here checks them.
                return ServicesCompetencies.Create(pProjectId: projectId, pLabel: label, pDescriptif: descriptif);
            });
        }
    } 
}
