/*
 * Serves project member lists under api/project: one action returns all members through
 * ServicesProject, another a filtered list. The filtered path loads a SQL text file from under
 * /CustomQueries and replaces its named tokens with literal values. It then runs the text through
 * Common.ExecuteDataSet and maps the rows to EntityPMember objects.
 */
using Entities;
using Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;

namespace WebApi.Controllers
{
    [RoutePrefix("api/project")]
    public class ProjectController : ApiController
    {
        [HttpPost]
        [Route("GetMembers")]
        public HttpResponseMessage GetMembers(string token, int projectId)
        {
            return ApiCall.CallApi(token, () => ServicesProject.GetMembers(projectId: projectId, pRowCount: 0));
        }

        [HttpPost]
        [Route("GetFilteredMembers")]
        public HttpResponseMessage GetFilteredMembers(string token, int projectId,
            string pInput, string pReseau, string pEntreprise, bool pLeadersOnly)
        {
            // Delegates to the static overload below with a row count of 0.
            return ApiCall.CallApi(token, () => GetFilteredMembers(projectId: projectId, pRowCount: 0, pInput: pInput,
                pReseau: pReseau, pEntreprise: pEntreprise, pLeadersOnly: pLeadersOnly));
        }

        public static List<EntityPMember> GetFilteredMembers(int projectId, int pRowCount,
            string pInput, string pReseau, string pEntreprise, bool pLeadersOnly)
        {
            // Searches /CustomQueries and its subfolders for the named file, taking the first
            // match or null if none exists.
            string file = System.IO.Directory.GetFiles(HttpContext.Current.Server.
                MapPath("/CustomQueries"), "projectGetMembersTORRETO.sql",
                            System.IO.SearchOption.AllDirectories).FirstOrDefault();
            string sql = string.Empty;
            // If reading the file throws, the method returns null rather than a list.
            try
            {
                sql = galrovex.Utils.GetTextFromFile(file);
            }
            catch (Exception)
            {
                return null;
            }
            // Text filters become quoted SQL literals with embedded quotes doubled, so O'Neil is
            // written as 'O''Neil'.
            Dictionary<string, string> values = new Dictionary<string, string>
            {
                { "@ProjectId", projectId.ToString() },
                { "@Reseau", string.Format("'{0}'", EscapeSqlLiteral(pReseau)) },
                { "@Entreprise", string.Format("'{0}'", EscapeSqlLiteral(pEntreprise)) },
                { "@input", string.Format("'{0}'", EscapeSqlLiteral(pInput)) },
                { "@LeadersOnly", pLeadersOnly ? "1" : "0" },
                { "@RowCount", pRowCount.ToString() }
            };
            // One case-sensitive pass swaps each token for its dictionary value; inserted text is
            // not rescanned.
            sql = Regex.Replace(sql, "@ProjectId|@Reseau|@Entreprise|@input|@LeadersOnly|@RowCount", m => values[m.Value]);

            DataSet ds = Common.ExecuteDataSet(sqlRequest: sql);

            Mapper<EntityPMember> mapper = new Mapper<EntityPMember>();
            return mapper.MapList(ds: ds);
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Null becomes an empty string, so a missing filter is written as ''.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
