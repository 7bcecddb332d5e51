/*
 * Tests the project member lists. Each test creates a project of its own so that a list holds only
 * the members that test adds. The test then compares the names from GetMembers and
 * GetFilteredMembers, joined into one string, with the expected text, which checks both who is
 * listed and in what order.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class MemberListTests
    {
        /// <summary>A new project of its own, owned by member 1; gives its id.</summary>
        private static int Project()
        {
            // The project is owned by member 1, and the members added later are the only ones
            // linked to it.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Project (owner_id, title) VALUES (1, N'Sales team') SELECT SCOPE_IDENTITY()"));
        }

        /// <summary>A new member of the project; gives its project member id.</summary>
        private static int Member(int projectId, string firstName, string lastName, bool disabled = false)
        {
            // The Member insert runs first, so the first SCOPE_IDENTITY is the member id used by
            // ProjectMember, and the last one returns the project member id. A GUID in the email
            // keeps every email unique across runs.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Member (email, fname, lname) VALUES (@p0, @p1, @p2) "
                + "INSERT INTO dbo.ProjectMember (project_id, member_id, disabled) VALUES (@p3, SCOPE_IDENTITY(), @p4) SELECT SCOPE_IDENTITY()",
                Guid.NewGuid() + "@test", firstName, lastName, projectId, disabled));
        }

        private static string Names(Newtonsoft.Json.Linq.JToken members)
        {
            // The names are joined with ", " in the order the API gave them, so a wrong order
            // fails the comparison.
            return string.Join(", ", members.Select(m => (string)m["RevertedFullName"]));
        }

        [Fact]
        public void GetMembersGivesTheEnabledMembersByNameAndGetFilteredMembersThoseMatchingTheText()
        {
            var projectId = Project();
            Member(projectId, "Linus", "Torvalds");
            Member(projectId, "Ada", "Lovelace");
            Member(projectId, "Alan", "Turing", disabled: true);
            var token = Api.Token();

            // Alan Turing is disabled and must be left out of both lists. The search text "torv"
            // in lower case must still match Torvalds, and the empty network and company filters
            // narrow nothing.
            Assert.Equal("Ada Lovelace, Linus Torvalds", Names(Api.Post($"api/project/GetMembers?token={token}&projectId={projectId}")["Data"]));
            Assert.Equal("Linus Torvalds", Names(Api.Post($"api/project/GetFilteredMembers?token={token}&projectId={projectId}&pInput=torv&pReseau=&pEntreprise=&pLeadersOnly=false")["Data"]));
        }

        [Fact]
        public void GetFilteredMembersKeepsOnlyTheLeadersOfANetworkWhenAsked()
        {
            var projectId = Project();
            var leader = Member(projectId, "Grace", "Hopper");
            var member = Member(projectId, "Ada", "Lovelace");
            Member(projectId, "Linus", "Torvalds");
            // Grace is recorded as the manager of Ada, and both get the network value West. Linus
            // has no network, so the West filter drops him.
            Database.Scalar("INSERT INTO dbo.ProjectMemberManager (ManagerId, ProjectMemberId) VALUES (@p0, @p1) "
                + "INSERT INTO dbo.PMExtProp (pm_id, ep_key, ep_value) VALUES (@p0, 'Reseau', N'West'), (@p1, 'Reseau', N'West')", leader, member);
            var query = $"api/project/GetFilteredMembers?token={Api.Token()}&projectId={projectId}&pInput=&pEntreprise=&pReseau=West&pLeadersOnly=";

            // Without the leaders-only flag both West members come back, with Grace ahead of Ada.
            Assert.Equal("Grace Hopper, Ada Lovelace", Names(Api.Post(query + "false")["Data"]));
            // With the flag, only Grace, the one recorded as a manager, stays.
            Assert.Equal("Grace Hopper", Names(Api.Post(query + "true")["Data"]));
        }
    }
}
