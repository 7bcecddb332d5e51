using log4net;
using System;
using System.Reflection;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using System.Web.SessionState;
using WebActivatorEx;

namespace WebApi2
{
	public class WebApiApplication : System.Web.HttpApplication
	{
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		protected void Application_Start()
		{
			// log4net must be configured before its first use; until then the debug line below and
			// every other log call write nothing.
			log4net.Config.XmlConfigurator.Configure();
			_log.Debug("WebApi start");
			GlobalConfiguration.Configure(WebApiConfig.Register);
			FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
			// The search index of a project that has none yet is built (kernel's Project builds it when its folder is
			// missing); ServicesIdea.UpdateLucene then keeps it as ideas change.
			if (kernel.CfgVar.LuceneResourceEnabled)
				foreach (var project in Services.ServicesProject.GetAll())
				{
					// The path, trailing backslash included, must match the one Search builds in
					// IdeaController, or searches read a folder that was never built.
					string indexPath = kernel.CfgVar.LUCENE_INDEX_PATH + "tipi_" + project.ProjectId + "\\";
					if (!System.IO.Directory.Exists(indexPath))
						Services.ServicesProject.CreateLuceneIndex(project.ProjectId, indexPath);
				}
		}

		protected void Application_BeginRequest(object sender, EventArgs e)
		{
			var url = ((HttpApplication)sender).Request.RawUrl;
			_log.Debug($"Call {url}");
			var contentType = HttpContext.Current.Request.ContentType;
			// A request's headers can be changed in IIS's integrated pipeline only: elsewhere (Mono) Set throws
			// PlatformNotSupportedException, which failed every JSON request.
			if (HttpRuntime.UsingIntegratedPipeline && !string.IsNullOrEmpty(contentType) && contentType.StartsWith("application/json"))
			{
				// e.g. "application/json; charset=utf-8" becomes the bare "application/json".
				HttpContext.Current.Request.Headers.Set("Content-Type", "application/json");
			}
		}

		protected void Application_End(object sender, EventArgs e)
		{
			_log.Debug("WebApi end");
		}

		protected void Application_Error(object sender, EventArgs e)
		{
			_log.Error(sender);
		}
	}
}
