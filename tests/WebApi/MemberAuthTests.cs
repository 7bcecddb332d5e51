/*
 * Tests the authenticate endpoints. SSO turns a member's external id and a project into an auth
 * key, and InvalidAuthKey revokes that key. CheckConnection compares an app connection identifier
 * with the email it was issued for.
 */
using System;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class MemberAuthTests
    {
        [Fact]
        public void SsoGivesAnAuthKeyThatInvalidAuthKeyRevokes()
        {
            var token = Api.Token();
            // Data.MemberWithExtId gives an external id of a member of project 1, and SSO must
            // answer the key as a GUID string.
            var authKey = (string)Api.Post($"api/authenticate/SSO?token={token}&memberExtId={Data.MemberWithExtId()}&projectId=1")["Data"];
            Assert.True(Guid.TryParse(authKey, out _));

            Assert.Equal(200, (int)Api.Post($"api/authenticate/InvalidAuthKey?token={token}&authKey={authKey}")["Status"]);
            // Once revoked, the key is no longer known, so revoking it a second time answers 401
            // with "Invalid Key".
            var again = Api.Post($"api/authenticate/InvalidAuthKey?token={token}&authKey={authKey}");
            Assert.Equal(401, (int)again["Status"]);
            Assert.Equal("Invalid Key", (string)again["Errors"][0]["Details"]);
        }

        [Fact]
        public void SsoGivesNoKeyInAProjectTheMemberIsNotInNorForAnUnknownExtId()
        {
            // The same member asked for in project 2, which it does not belong to, gets 404, as
            // does an external id nobody has.
            var answer = Api.Post($"api/authenticate/SSO?token={Api.Token()}&memberExtId={Data.MemberWithExtId()}&projectId=2");
            Assert.Equal(404, (int)answer["Status"]);
            Assert.Equal(404, (int)Api.Post($"api/authenticate/SSO?token={Api.Token()}&memberExtId=unknown&projectId=1")["Status"]);
        }

        [Fact]
        public void CheckConnectionAcceptsOnlyTheIdentifierGivenForThatEmail()
        {
            var token = Api.Token();
            // The connection is added directly through the data layer, which gives the identifier
            // tied to "app@test".
            var identifier = Dal.DalMember.AddAppConnection("app@test");
            Assert.Equal(200, (int)Api.Post($"api/authenticate/CheckConnection?token={token}&email=app@test&identifier={identifier}")["Status"]);
            // The right identifier paired with another email is refused with 401.
            Assert.Equal(401, (int)Api.Post($"api/authenticate/CheckConnection?token={token}&email=other@test&identifier={identifier}")["Status"]);
        }
    }
}
