using System;
using System.IO;
using System.Threading.Tasks;
using Services;
using Xunit;

namespace Tests.WebApi
{
    /// <summary>
    /// Shares the Database fixture, so the tests of this collection do not run in parallel, but
    /// they do share its rows.
    /// </summary>
    [Collection("Database")]
    public class IdeaActionTests
    {
        /// <summary>A new idea of project 1 by pm 1, the seed's owner; gives its id.</summary>
        private static int Idea()
        {
            // Status NEW and author 1 give an idea that no test here has touched; SCOPE_IDENTITY
            // is numeric, hence Convert.ToInt32.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Idea (project_id, author_id, title, descr, status) VALUES (1, 1, N'Onboarding', N'How to start', 'NEW') "
                + "SELECT SCOPE_IDENTITY()"));
        }

        [Fact]
        public void ABookmarkIsSetThenUnsetAndEachCallIsLoggedForTheMemberAndTheConsumer()
        {
            // A member in no project first: the member ids run ahead of the project member ids from here on.
            Database.Scalar("INSERT INTO dbo.Member (email) VALUES (@p0)", Guid.NewGuid() + "@test");
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var ideaId = Idea();
            var query = $"?token={token}&authKey={authKey}&ideaId={ideaId}";

            // BookMark toggles: true when it sets the bookmark, false when the same call removes
            // it; IsBookMarked follows each state.
            Assert.True((bool)Api.Post("api/idea/BookMark" + query)["Data"]);
            Assert.True((bool)Api.Post("api/idea/IsBookMarked" + query)["Data"]);
            // Read between set and unset: one bookmark on a new idea makes favcount 1.
            Assert.Equal(1, Convert.ToInt32(Database.Scalar("SELECT favcount FROM dbo.Idea WHERE idea_id = @p0", ideaId)));
            Assert.False((bool)Api.Post("api/idea/BookMark" + query)["Data"]);
            Assert.False((bool)Api.Post("api/idea/IsBookMarked" + query)["Data"]);

            // TraceLog is keyed by member id, not project member id; the extra Member row above
            // makes the two differ, so a mix-up would find no rows.
            var memberId = Database.Scalar("SELECT member_id FROM dbo.ProjectMember WHERE pm_id = @p0", Data.PMemberId(authKey));
            // Two BookMark calls give two 'bookmarked' entries; the IsBookMarked calls are not
            // counted under that verb.
            Assert.Equal(2, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.TraceLog WHERE verb = 'bookmarked' AND object_type = 'idea' AND object_id = @p0 "
                + "AND consumer_id = 1 AND member_id = @p1", ideaId, memberId)));
        }

        [Fact]
        public void AVoteIsRefusedWithoutThePermissionAndCountedWithIt()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            var ideaId = Idea();
            var query = $"?token={token}&authKey={authKey}&ideaId={ideaId}";

            // A fresh member may not vote until IDE/VOT is granted on the next line.
            Assert.Equal(403, (int)Api.Post("api/idea/Vote" + query + "&vote=1")["Status"]);
            ServicesPMember.SetPermission("IDE", "VOT", true, pmId, false, 1);
            Assert.Equal(1, (int)Api.Post("api/idea/Vote" + query + "&vote=1")["Data"]);
            // A second vote replaces the first rather than adding to it: 1 then -1 answers -1, not
            // 0.
            Assert.Equal(-1, (int)Api.Post("api/idea/Vote" + query + "&vote=-1")["Data"]);
            Assert.Equal(-1, (int)Api.Post("api/pmember/GetIdeaVote" + query)["Data"]);
        }

        [Fact]
        public void ViewsAreCountedAndDownloadedIdeasListed()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var ideaId = Idea();
            var query = $"?token={token}&authKey={authKey}&ideaId={ideaId}";

            // The first answer is not read; the second must be 2, so each call adds one to a new
            // idea's count.
            Api.Post("api/idea/IncrementViewCount" + query);
            Assert.Equal(2, (int)Api.Post("api/idea/IncrementViewCount" + query)["Data"]);
            Assert.True((bool)Api.Post("api/pmember/SetDownloadedIdea" + query)["Data"]);
            var downloaded = Api.Post($"api/pmember/GetDownloadedIdeas?token={token}&authKey={authKey}&projectId=1")["Data"];
            // GetDownloadedIdeas for project 1 must list exactly this one idea for a member just
            // made.
            Assert.Equal(ideaId, (int)Assert.Single(downloaded)["IdeaId"]);
        }

        [Fact]
        public void UpdateChangesTheContentStatusHighlightAndExternalIdOfTheIdea()
        {
            var ideaId = Idea();

            var token = Api.Token();
            Assert.Equal(1, (int)Api.Post($"api/idea/Update?token={token}&ideaId={ideaId}&content=Step%20by%20step&status=PUB&highlighted=true&extId=ext-7")["Data"]);
            // The title stays 'Onboarding' as inserted; highlighted=true is stored as 1. With +,
            // one NULL column turns the whole string NULL, so the match also shows every column is
            // set.
            Assert.Equal("Onboarding|Step by step|PUB|1|ext-7", Database.Scalar("SELECT title + '|' + descr + '|' + status + '|' + CAST(highlighted AS varchar(1)) + '|' + ext_id "
                + "FROM dbo.Idea WHERE idea_id = @p0", ideaId));
        }

        [Fact]
        public void GetAfterUpdateGivesTheUpdatedIdea()
        {
            var ideaId = Idea();

            var token = Api.Token();
            Assert.Equal(1, (int)Api.Post($"api/idea/Update?token={token}&ideaId={ideaId}&content=Step%20by%20step&status=PUB&highlighted=true&extId=ext-8")["Data"]);
            // Content is the description written by the Update above.
            Assert.Equal("Step by step", (string)Api.Post($"api/idea/Get?token={token}&ideaId={ideaId}")["Data"]["Content"]);
        }

        [Fact]
        public async Task DownloadDocumentGivesTheFileStoredForTheDocumentAndLogsItForTheCaller()
        {
            // Where the program stores a document of project 1: DOC_STORAGE_PATH, then the project's folder.
            var location = ServicesProject.Get(1).StorageLocation;
            // A random name, so runs and tests do not share a file.
            var fileName = Guid.NewGuid().ToString("N") + ".bin";
            Directory.CreateDirectory(location);
            // The location is joined to the name with no separator, as the program does with
            // StorageLocation.
            File.WriteAllText(location + fileName, "Welcome aboard");
            var docId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Document (project_id, sender_id, originalfilename, storagelocation, storagefilename) "
                + "VALUES (1, 1, N'welcome.txt', @p0, @p1) SELECT SCOPE_IDENTITY()", location, fileName));

            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            // Send, not Post, because the answer is the file itself, not JSON.
            var response = Api.Send($"api/idea/DownloadDocument?token={token}&docId={docId}&authKey={authKey}");
            // The client sees the original name, not the stored one.
            Assert.Equal("welcome.txt", response.Content.Headers.ContentDisposition.FileName);
            Assert.Equal("Welcome aboard", await response.Content.ReadAsStringAsync());
            // The download is logged against the member who made it.
            Assert.Equal(Database.Scalar("SELECT member_id FROM dbo.ProjectMember WHERE pm_id = @p0", Data.PMemberId(authKey)),
                Database.Scalar("SELECT member_id FROM dbo.TraceLog WHERE verb = 'downloaded' AND object_type = 'document' AND object_id = @p0", docId));
            // Removes the file written above from the project's folder.
            File.Delete(location + fileName);
        }
    }
}
