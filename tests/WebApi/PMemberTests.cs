/*
 * Tests the pmember endpoints for the member behind an auth key from Data.AuthKey. They read that
 * project member with its organisations and lists, read another member by id, and update the
 * profile. The update sends an uploaded avatar, which is stored as a file under
 * CfgVar.AVATAR_STORAGE_PATH and whose URL is saved on the member.
 */
using System.Drawing;
using System.IO;
using kernel;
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
            // Each join row follows the insert of its organisation or list, so SCOPE_IDENTITY
            // gives that target. The role is 1 and the project member is the auth key's own.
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

        [Fact]
        public void GetMemberGivesAMemberByIdAndUpdateChangesTheProfileWithTheAvatarSent()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            Assert.Equal("Owner", (string)Api.Post($"api/pmember/GetMember?token={token}&authKey={authKey}&pMemberId=1")["Data"]["FirstName"]);
            // The storage folder must exist before Update writes the avatar there, and
            // CreateDirectory does nothing if it is already present.
            Directory.CreateDirectory(CfgVar.AVATAR_STORAGE_PATH);

            // The website is URL-encoded in the query string. The avatar is a 400 by 300 PNG sent
            // as the file "me.png".
            var member = Api.PostFile($"api/pmember/Update?token={token}&authKey={authKey}&firstName=Grace&bio=Sailor&website=https%3A%2F%2Fexample.org",
                "me.png", CommentTests.Png(400, 300))["Data"];
            // The last name was not sent, so it keeps its earlier value, Lovelace.
            Assert.Equal("Grace Lovelace Sailor https://example.org", $"{member["FirstName"]} {member["LastName"]} {member["Bio"]} {member["Website"]}");
            // The consumer's domain name in place of DOMAIN in AVATAR_URL: the web host's address; pmember/Get answers it.
            var avatar = (string)member["AvatarFileName"];
            Assert.StartsWith("http://127.0.0.1:8080/avatars/", avatar);
            // The database must hold the same URL, the new first name, and the custom avatar flag
            // set.
            Assert.Equal(avatar, Database.Scalar("SELECT avatarfilename FROM dbo.Member WHERE member_id = @p0 AND fname = N'Grace' AND usecustomavatar = 1", (int)member["MemberId"]));
            // pmember/Get answers the same URL with a "?v=" query appended.
            Assert.StartsWith(avatar + "?v=", (string)Api.Post($"api/pmember/Get?token={token}&authKey={authKey}")["Data"]["AvatarUrl"]);
            // The stored file name is the part of the URL after the avatars prefix, appended to
            // the storage path.
            using (var image = Image.FromFile(CfgVar.AVATAR_STORAGE_PATH + avatar.Substring("http://127.0.0.1:8080/avatars/".Length)))
            {
                // The 400 by 300 upload must be stored as a 200 by 200 image.
                Assert.Equal(new Size(200, 200), image.Size);
            }
        }
    }
}
