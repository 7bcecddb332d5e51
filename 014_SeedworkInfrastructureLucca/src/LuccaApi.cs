/*
 * Reads users, departments and roles from a remote /api/v3 REST service through one shared
 * Seedwork Api client, mapping each JSON response onto the root wrapper types and returning the
 * inner Data or Data.Items. The constructor fixes the base URL and the Authorization header, and
 * every query method reuses that client.
 */
using System.Collections.Generic;
using System.Linq;
using SeedworkInfrastructure.Lucca.Object;

namespace SeedworkInfrastructure.Lucca
{
    public class LuccaApi
    {
        private Seedwork.Infrastructure.Api.Api _Api { get; set; }

        public Seedwork.Infrastructure.Api.Api Api
        {
            get { return _Api; }
        }

        public LuccaApi(string url, string apiKey)
        {
            _Api = new Seedwork.Infrastructure.Api.Api(url);
            // The key is attached only here; no method in this class changes the header
            // afterwards, so a different key needs a new instance.
            Api.AddHeader("Authorization", "Lucca application=" + apiKey);
        }

        public IEnumerable<LuccaUser> GetUsers()
        {
            // The fields list trims the response to the properties LuccaUser maps; Data.Items is
            // returned without filtering.
            return Api.GetAsync<RootListUsers>("/api/v3/users?fields=id,firstName,lastName,login,mail,department, legalentity, manager, dtContractStart, dtContractEnd").Data.Items;
        }

        public LuccaUser GetUserById(int id)
        {
            return Api.GetAsync<RootInfoUser>(string.Format("/api/v3/users/{0}", id)).Data;
        }

        public IEnumerable<Department> GetDepartments()
        {
            return Api
                .GetAsync<RootListDepartments>("/api/v3/departments?fields=id, name, url, level, parentid, hierarchy")
                .Data.Items;
        }

        public Department GetDepartmentById(int id)
        {
            return Api.GetAsync<RootInfoDepartment>(string.Format("/api/v3/departments/{0}", id)).Data;
        }
        public IEnumerable<Role> GetRoles()
        {
            return Api.GetAsync<RootListRoles>("/api/v3/roles").Data.Items;
        }

        public Role GetRoleByName(string roleName)
        {
            // Downloads the whole role list on every call and matches Name with ==, which is exact
            // and case-sensitive; returns null when no role matches.
            return Api.GetAsync<RootListRoles>("/api/v3/roles").Data.Items.FirstOrDefault(x => x.Name == roleName);
        }

        public Role GetRoleById(int roleId)
        {
            // Same full download as GetRoleByName, matched on Id instead.
            return Api.GetAsync<RootListRoles>("/api/v3/roles").Data.Items.FirstOrDefault(x => x.Id == roleId);
        }

        public IEnumerable<LuccaUser> GetUsersByRoleId(int roleId)
        {
            // Filtering happens on the server through the roleprincipalid parameter, unlike the
            // role lookups, which filter in memory.
            return
                Api.GetAsync<RootListUsers>(string.Format("/api/v3/users?roleprincipalid={0}", roleId)).Data.Items;
        }
    }
}
