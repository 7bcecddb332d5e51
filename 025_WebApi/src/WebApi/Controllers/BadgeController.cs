/*
 * Exposes badge reads, creation, updates, deletion and label/description translations as POST
 * endpoints under api/badge. Each action passes the caller's token and a lambda over ServicesBadge
 * to ApiCall.CallApi, typed by the lambda's result (badge, bool or string), and returns whatever
 * response CallApi builds. Update is the only action that combines two service calls, a read
 * followed by a write.
 */
using System.Net.Http;
using System.Security.Authentication;
using System.Web.Http;
using Entities;
using kernel;
using Services;

namespace WebApi.Controllers
{
	[RoutePrefix("api/badge")]
	public class BadgeController : ApiController
	{
		[HttpPost]
		[Route("Get")]
		public HttpResponseMessage Get(string token, int badgeId)
		{
			return ApiCall.CallApi<EntityBadge>(token, () => ServicesBadge.Get(badgeId, ""));
		}

		[HttpPost]
		[Route("GetByExtId")]
		public HttpResponseMessage GetByExtId(string token, string extId)
		{
			return ApiCall.CallApi<EntityBadge>(token, () => ServicesBadge.GetByExtId(extId));
		}

		[HttpPost]
		[Route("Create")]
		public HttpResponseMessage Create(string token, string verb, string label, string objectType)
		{
			return ApiCall.CallApi<EntityBadge>(token, () => ServicesBadge.Create(verb, label, objectType));
		}


		[HttpPost]
		[Route("Update")]
		public HttpResponseMessage Update(string token, int badgeId, string label, string verb, string objectType, int tagId, int consumerId, string description, bool isExternal, string extId)
		{
			// Every editable field is overwritten from the parameters, so this cannot change one
			// field alone: callers must resend the current values of the fields they want to keep.
			return ApiCall.CallApi<bool>(token, () => {
				var badge = ServicesBadge.Get(badgeId, "");
				if (badge != null) {
					badge.Label = label;
					badge.Verb = verb;
					badge.Object_Type = objectType;
					badge.TagId = tagId;
					badge.ConsumerId = consumerId;
					badge.Description = description;
					badge.IsExternal = isExternal;
					badge.ExtId = extId;
					return ServicesBadge.Update(badge);
				}
				// An unknown badgeId produces false rather than an error, the same result type as
				// a failed Update.
				return false;
			});
		}

		[HttpPost]
		[Route("Delete")]
		public HttpResponseMessage Delete(string token, int badgeId)
		{
			return ApiCall.CallApi<bool>(token, () => ServicesBadge.Delete(badgeId));
		}


		[HttpPost]
		[Route("GetTranslatedLabel")]
		public HttpResponseMessage GetTranslatedLabel(string token, string lng, int badgeId)
		{
			return ApiCall.CallApi<string>(token, () => { return ServicesBadge.GetTranslatedLabel(lng, badgeId); });
		}

		/// <summary>
		/// Label translations are stored per language code through AddTranslation and read back
		/// through GetTranslatedLabel; description translations use their own pair of service calls
		/// further down.
		/// </summary>
		[HttpPost]
		[Route("AddTranslation")]
		public HttpResponseMessage AddTranslation(string token, string lng, string translation, int badgeId)
		{
			return ApiCall.CallApi<bool>(token, () => { return ServicesBadge.AddTranslation(lng, translation, badgeId); });
		}

		[HttpPost]
		[Route("GetTranslatedDescr")]
		public HttpResponseMessage GetTranslatedDescr(string token, string lng, int badgeId)
		{
			return ApiCall.CallApi<string>(token, () => { return ServicesBadge.GetTranslatedDescr(lng, badgeId); });
		}

		[HttpPost]
		[Route("AddDescrTranslation")]
		public HttpResponseMessage AddDescrTranslation(string token, string lng, string translation, int badgeId)
		{
			return ApiCall.CallApi<bool>(token, () => { return ServicesBadge.AddDescrTranslation(lng, translation, badgeId); });
		}


	}
}
