using System;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class MemberAuthTests
    {
        /// <summary>A new member of project 1 whom the consumer knows by an external id; gives the id.</summary>
        private static string MemberWithExtId()
        {
            var extId = Guid.NewGuid().ToString("N");
            Database.Scalar("INSERT INTO dbo.Member (email, fname, lname) VALUES (@p0, N'Ada', N'Lovelace') "
                + "DECLARE @m int SET @m = SCOPE_IDENTITY() "
                + "INSERT INTO dbo.ProjectMember (project_id, member_id) VALUES (1, @m) "
                + "INSERT INTO dbo.APIConsumerMember (consumer_id, member_id, ext_id) VALUES (1, @m, @p1)", extId + "@test", extId);
            return extId;
        }

        [Fact]
        public void SsoGivesAnAuthKeyThatInvalidAuthKeyRevokes()
        {
            var token = Api.Token();
            var authKey = (string)Api.Post($"api/authenticate/SSO?token={token}&memberExtId={MemberWithExtId()}&projectId=1")["Data"];
            Assert.True(Guid.TryParse(authKey, out _));

            Assert.Equal(200, (int)Api.Post($"api/authenticate/InvalidAuthKey?token={token}&authKey={authKey}")["Status"]);
            var again = Api.Post($"api/authenticate/InvalidAuthKey?token={token}&authKey={authKey}");
            Assert.Equal(401, (int)again["Status"]);
            Assert.Equal("Invalid Key", (string)again["Errors"][0]["Details"]);
        }

        [Fact]
        public void SsoGivesNoKeyInAProjectTheMemberIsNotIn()
        {
            var answer = Api.Post($"api/authenticate/SSO?token={Api.Token()}&memberExtId={MemberWithExtId()}&projectId=2");
            Assert.Equal(404, (int)answer["Status"]);
        }

        [Fact]
        public void CheckConnectionAcceptsOnlyTheIdentifierGivenForThatEmail()
        {
            var token = Api.Token();
            var identifier = Dal.DalMember.AddAppConnection("app@test");
            Assert.Equal(200, (int)Api.Post($"api/authenticate/CheckConnection?token={token}&email=app@test&identifier={identifier}")["Status"]);
            Assert.Equal(401, (int)Api.Post($"api/authenticate/CheckConnection?token={token}&email=other@test&identifier={identifier}")["Status"]);
        }
    }
}
