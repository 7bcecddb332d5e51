/*
 * Exposes HTTP POST endpoints under api/idea for reading, updating, bookmarking, voting on,
 * searching and downloading documents for ideas. Most actions check the caller's token through
 * ApiCall.CallApi or ServicesAPIAuth.CheckToken before calling the Services layer, and some also
 * resolve a member from an auth key. Several actions then resolve the member and consumer again
 * and send a trace record naming the action, such as "viewed", "rated" or "searched". Update
 * writes straight to the data layer and then removes the cached idea and project entries.
 */
using Entities;
using kernel;
using log4net;
using Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Authentication;
using System.Web.Http;

namespace WebApi.Controllers
{
	[RoutePrefix("api/idea")]
	public class IdeaController : ApiController
	{
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region Idea
		[Route("GetAll")]
		[HttpPost]
		public HttpResponseMessage GetAll(string token, string authKey)
		{
			// The lambda gets the member that CallApi resolved from the auth key, so the list is
			// built for that member's PMemberId.
			var response = ApiCall.CallApi(token, authKey, (pmember) => ServicesPMember.GetAllIdeasForWS(pmember.PMemberId, null, true));
			// Tracing runs after the response is built, whatever its status, and any exception it
			// throws is discarded so the response is still returned.
			try
			{
				var pmember = ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				if (pmember != null && pmember.PMemberId > 0)
				{
					// -1 is passed as the target id because this action covers all ideas, not a
					// single one.
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "viewed", "idea", -1, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}

		[Route("Get")]
		[HttpPost]
		public HttpResponseMessage Get(string token, int ideaId)
		{
			var response = ApiCall.CallApi(token, () => ServicesIdea.Get(ideaId));

			return response;
		}

		[Route("Update")]
		[HttpPost]
		public HttpResponseMessage Update(string token,int ideaId,string content,string status ,bool highlighted, string extId)
		{
			// The idea is loaded, its content, status, highlight and external id are replaced, and
			// every other field goes back to the data layer unchanged; the result is the data
			// layer's return value, or 0 when no idea has that id.
			var response =  ApiCall.CallApi(token, () => { 
				var idea= ServicesIdea.Get(ideaId);
				if (idea != null)
				{
					idea.Content = content;
					idea.Status = status;
					idea.Highlighted = highlighted;
					idea.ExtId = extId;
					var updated = Dal.Idea.DalIdea.Update(idea.Title, idea.Content, idea.Status, idea.Highlighted, idea.Illustration, idea.ExtId, idea.ExtLink, idea.CreationDate, idea.AuthorId, idea.IdeaId, idea.Published, idea.ParentIdeaId, idea.MediaId);
					// Both cache keys are built from ids, e.g. idea 42 in project 7 gives
					// "CachedIdea_42" and "CachedProjectResources_7", so later reads do not return
					// the content from before the update.
					galrovex.CacheManager<string>.Remove(string.Format("CachedIdea_{0}", idea.IdeaId));
					galrovex.CacheManager<string>.Remove(string.Format("CachedProjectResources_{0}", idea.ProjectId));
					return updated;
				}
				return 0;
			});

			return response;			
		}

		[HttpPost]
		[Route("BookMark")]
		public HttpResponseMessage BookMark(string token, string authKey, int ideaId)
		{
			// Tracing below resolves the member from authKey a second time, separately from the
			// member CallApi passes to the lambda.
			var response = ApiCall.CallApi(token,authKey, (pmember) => ServicesIdea.Mark(pmember.PMemberId, ideaId));
			try
			{
				var pmember = ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "bookmarked", "idea", ideaId, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}

		[HttpPost]
		[Route("IsBookMarked")]
		public HttpResponseMessage IsBookMarked(string token, string authKey, int ideaId)
		{
			var response = ApiCall.CallApi(token, authKey, (pmember) => ServicesIdea.IsMarked(pmember.PMemberId, ideaId));
			try
			{
				var pmember = ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "viewed", "idea", ideaId, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}

		[HttpPost]
		[Route("Vote")]
		public HttpResponseMessage Vote(string token, string authKey, int ideaId, int vote)
		{
			// The first lambda is a permission test that passes only when GetPermission returns
			// exactly 1; the second records the vote for that member.
			var response = ApiCall.CallApi(token, authKey, (pmember) => ServicesPMember.GetPermission("IDE", "VOT", pmember.PMemberId, false, pmember.ProjectId) == 1, (pmember) => ServicesIdea.AddVote(pmember.PMemberId, vote, ideaId));
			try
			{
				var pmember = ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "rated", "idea", ideaId, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}

		[HttpPost]
		[Route("GetComments")]
		public HttpResponseMessage GetComments(string token, int ideaId,string sortOrder= "ASC", int rowCount = 0)
		{
			// Uses CheckToken directly instead of CallApi, so a non-OK token response is returned
			// unchanged.
			var response = ServicesAPIAuth.CheckToken(token);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var comment=ServicesIdea.GetComments(ideaId,sortOrder, rowCount);
				// Documents are loaded with one GetDocuments call per comment, passing 0 as the
				// first argument and the comment's id as the second.
				foreach (var act in comment)
					act.DocumentsList = ServicesComment.GetDocuments(0, act.CommentId);

				response = ServicesJsonWebApi.FormatJsonApiResponse(comment);
			}
			return response;
		}

		[Route("GetRelatedIdeas")]
		[HttpPost]
		public HttpResponseMessage GetRelatedIdeas(string token, int ideaId, string authKey, string lng, int rowCount)
		{
			var response = ServicesAPIAuth.CheckToken(token);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// The null-conditional gives null when no member matches the auth key, which
				// selects the NotFound branch below.
				var pmemberId = ServicesPMember.Get(authKey)?.PMemberId;
				if (pmemberId != null)
				{
					var ideas = ServicesIdea.GetRelatedIdeasForWS(pmemberId.Value, lng, true, rowCount, ideaId);

					response = ServicesJsonWebApi.FormatJsonApiResponse(ideas);
				}
				else
				{
					response = ServicesJsonWebApi.FormatJsonApiResponse(HttpStatusCode.NotFound, "");
				}
			}

			return response;
		}

		[Route("GetTags")]
		[HttpPost]
		public HttpResponseMessage GetTags(string token, int ideaId, int rowCount = 0)
		{
			var response = ApiCall.CallApi(token, () => { return ServicesIdea.GetTags(ideaId, rowCount, ""); });

			return response;
		}

		[Route("GetTranslatedTags")]
		[HttpPost]
		public HttpResponseMessage GetTranslatedTags(string token, int ideaId, string lng, int rowCount = 0, bool isSystem = false, bool isCategory = false)
		{
			var response = ApiCall.CallApi(token, () => { return ServicesIdea.GetTranslatedTags(ideaId, lng, rowCount, isSystem, isCategory); });

			return response;
		}

		[HttpPost]
		[Route("GetDocuments")]
		public HttpResponseMessage GetDocuments(string token,int ideaId)
		{
			var response = ServicesAPIAuth.CheckToken(token);

			if (response.StatusCode == HttpStatusCode.OK)
			{
				var documents = ServicesIdea.GetDocuments(ideaId, 0);
				response = ServicesJsonWebApi.FormatJsonApiResponse(documents);
			}
			return response;
		}

		[Route("DownloadDocument")]
		[HttpPost]
		public HttpResponseMessage DownloadDocument(string token, int docId, string authKey = null)
		{
			var response = ServicesAPIAuth.CheckToken(token);
			if (response.StatusCode == HttpStatusCode.OK)
			{
				var document = ServicesDocument.Get(docId);

				// StorageLocation and StorageFileName are joined with no separator, so the
				// location must already end with one; the whole file is read into memory before it
				// is streamed back.
				var dataBytes = System.IO.File.ReadAllBytes(document.StorageLocation + document.StorageFileName);
				var dataStream = new MemoryStream(dataBytes);

				// The file is returned as a binary attachment under its original file name instead
				// of going through the JSON formatter.
				var httpResponse = Request.CreateResponse(HttpStatusCode.OK);
				httpResponse.Content = new StreamContent(dataStream);
				httpResponse.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
				httpResponse.Content.Headers.ContentDisposition.FileName = document.OriginalFileName;
				httpResponse.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

				// Tracing only happens when an auth key is given and resolves to a member with a
				// positive PMemberId.
				var pmember = authKey == null ? null : ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);
				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "downloaded", "document", docId, "App WebService", "");
				}

				return httpResponse;
			}

			return response;
		}

		[Route("IncrementViewCount")]
		[HttpPost]
		public HttpResponseMessage IncrementViewCount(string token,  int ideaId, string authKey)
		{
			var response = ApiCall.CallApi(token, authKey, (pmember) => ServicesIdea.IncrementViewCount(pmember.PMemberId, ideaId));

			return response;
		}
		#region Search
		[HttpPost]
		[Route("Search")]
		public HttpResponseMessage Search(string token, string authKey, int projectId, string keyWords = "", string tagList = "", string category = null, int authorId = -1, string status = "", bool fav = false, int rowcount = 0, bool highlighted = false, string extProp = "", string extPropValue = "", string lng = null)
		{
			var response = ServicesAPIAuth.CheckToken(token);

			if (response.StatusCode == HttpStatusCode.OK)
			{
				//INDEXED SEARCH
				bool useIndexed = false;
				// Stays null unless keywords are given; it is only read when useIndexed is true.
				string[] LuceneIdeasArray = null;
				if (!string.IsNullOrEmpty(keyWords))
				{
					useIndexed = true;
					// The index folder is built per project, e.g. projectId 7 gives
					// LUCENE_INDEX_PATH + "tipi_7\".
					var LuceneIdeas = ServicesProject.SearchIdeas(keyWords, CfgVar.LUCENE_INDEX_PATH + "tipi_" + projectId + "\\");
					LuceneIdeasArray = LuceneIdeas.Select(x => x).ToArray();

				}
				//PMEMBERID CHECK
				var pmember = ServicesPMember.Get(authKey );
				List<EntityIdea> FoundList = null;
				if (pmember != null)
				{
					FoundList = ServicesPMember.GetFilteredIdeasForWS(tagList, category, authorId, status, fav, pmember.PMemberId, rowcount, highlighted, extProp, extPropValue, lng, projectId, pmember.PMemberId);
					if (useIndexed)
					{
						// Index hits are compared as strings with each IdeaId, so idea 42 is kept
						// only if "42" is among the hits; without keywords the filtered list is
						// kept as it is.
						FoundList = FoundList.Where(x => LuceneIdeasArray.Contains(x.IdeaId.ToString())).ToList();
					}
					// For each found idea, translated tags are fetched with the request's language
					// and row count.
					foreach(var item in FoundList)
					{
						var translatedTags = ServicesIdea.GetTranslatedTags(item.IdeaId, lng, rowcount, true, false);
						item.GetTranslatedTags(item.IdeaId, lng,rowcount, true, false);
					}

				}
				else
				{
					//invalid AuthKey header
					return ServicesJsonWebApi.FormatJsonApiResponse(HttpStatusCode.Unauthorized, "Invalid Key");
				}
				// The lambda ignores the member it receives and returns the list already built
				// above, so CallApi only wraps it into the response.
				response = ApiCall.CallApi(token, authKey, (pm) => FoundList);
			}
			// This also runs when the token check failed; the trace is then sent only if the auth
			// key still resolves to a member.
			try
			{
				var pmember = ServicesPMember.Get(authKey);
				EntityConsumer consumer = new EntityConsumer();
				consumer = ServicesConsumer.LoadFromKey(token);

				if (pmember != null && pmember.PMemberId > 0)
				{
					ServicesTracelog.Send(consumer.ConsumerId, pmember.MemberId, pmember.ProjectId, "searched", "project",pmember.ProjectId, "App WebService", "");
				}
			}
			catch (Exception) { }
			return response;
		}
		#endregion

		[Route("GetEvents")]
		[HttpPost]
		public HttpResponseMessage GetEvents(string token, string authKey, int ideaId)
		{
			var response = ApiCall.CallApi(token, authKey, (pmember) => ServicesIdea.GetLinkedEvents(pmember.PMemberId, ideaId));

			return response;
		}
		#endregion
	}
}
