/*
 * Returns an event for a member through ApiCall.CallApi, then records a "viewed" trace for that
 * member and event.
 */
using Entities;
using kernel;
using Services;
using System;
using System.Net.Http;
using System.Security.Authentication;
using System.Web.Http;

namespace WebApi.Controllers
{
	[RoutePrefix("api/event")]
	public class EventController : ApiController
	{
		[HttpPost]
		[Route("Get")]
		public HttpResponseMessage Get(string token, int eventId, int pMemberId)
		{
			// The response is built before tracing, and the catch swallows trace failures, so
			// tracing never changes what is returned.
			var response = ApiCall.CallApi<EntityEvent>(token, () => ServicesEvent.Get(eventId, pMemberId));
			try
			{
				var pmember = ServicesPMember.Get(pMemberId);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				// Tracing happens only for an existing member with a positive id.
				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "viewed", "event", eventId, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}

	}
}
