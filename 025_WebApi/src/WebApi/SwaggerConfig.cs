/*
 * Registers Swagger document generation and the Swagger UI on the global Web API configuration,
 * run before application start through the PreApplicationStartMethod attribute.
 */
using System.Web.Http;
using WebActivatorEx;
using WebApi;
using Swashbuckle.Application;

[assembly: PreApplicationStartMethod(typeof(SwaggerConfig), "Register")]

namespace WebApi
{
    public class SwaggerConfig
    {
        public static void Register()
        {
            var thisAssembly = typeof(SwaggerConfig).Assembly;

            GlobalConfiguration.Configuration
                .EnableSwagger(c => { c.SingleApiVersion("v1", "WebApi"); })
                .EnableSwaggerUi(c => { });
        }
    }
}
