using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class PMemberTests
    {
        [Fact]
        public void GetGivesTheProjectMemberOfTheAuthKeyWithItsMemberOrganisationsAndLists()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            Database.Scalar("INSERT INTO dbo.Organisation (project_id, label) VALUES (1, N'Sales') "
                + "INSERT INTO dbo.PMemberOrganisation (pm_id, org_id, Role) VALUES (@p0, SCOPE_IDENTITY(), 1) "
                + "INSERT INTO dbo.List (project_id, title) VALUES (1, N'Newcomers') "
                + "INSERT INTO dbo.PMList (pm_id, list_id) VALUES (@p0, SCOPE_IDENTITY())", pmId);

            var pmember = Api.Post($"api/pmember/Get?token={token}&authKey={authKey}")["Data"];
            Assert.Equal(pmId, (int)pmember["PMemberId"]);
            Assert.Equal("Ada", (string)pmember["Member"]["FirstName"]);
            Assert.Equal("Sales", (string)pmember["Organizations"][0]["Label"]);
            Assert.Equal("Newcomers", (string)pmember["Destinations"][0]["Title"]);
        }
    }
}
