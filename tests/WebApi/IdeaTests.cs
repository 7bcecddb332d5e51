/*
 * Integration tests for the idea and comment endpoints. They insert rows straight into the
 * database through Database.Scalar, call the web API with a token from Api.Token, and check the
 * JSON envelope it answers. The helpers add an idea of project 1, comments on that idea, and
 * documents linked to an object by type and id. Each test builds its own rows and reads them back
 * through the API. The "Database" collection keeps xUnit from running these tests in parallel with
 * the other classes of that collection.
 */
using System;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class IdeaTests
    {
        /// <summary>A new idea of project 1 by pm 1, the seed's owner; gives its id.</summary>
        private static int Idea()
        {
            // SCOPE_IDENTITY in the same batch gives the id of the row just inserted. It comes
            // back as a decimal, hence Convert.ToInt32.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Idea (project_id, author_id, title, descr) VALUES (1, 1, N'Onboarding', N'How to start') "
                + "SELECT SCOPE_IDENTITY()"));
        }

        /// <summary>A comment of pm 1 on the idea; gives its id.</summary>
        private static int Comment(int ideaId, string content)
        {
            // The arguments fill @p0 and @p1 in order, so @p0 is the idea id and @p1 the comment
            // text.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.IdeaComment (idea_id, author_id, descr) VALUES (@p0, 1, @p1) SELECT SCOPE_IDENTITY()", ideaId, content));
        }

        /// <summary>A document of project 1 linked to the object (object type, id).</summary>
        private static void Document(string objectType, int objectId, string fileName)
        {
            // The Document row is inserted first so that SCOPE_IDENTITY in the link insert is its
            // id. The file name is the third argument, so it is @p2 although it appears first in
            // the SQL.
            Database.Scalar("INSERT INTO dbo.Document (project_id, sender_id, originalfilename) VALUES (1, 1, @p2) "
                + "INSERT INTO dbo.DocumentLink (document_id, object_type, object_id) VALUES (SCOPE_IDENTITY(), @p0, @p1)", objectType, objectId, fileName);
        }

        [Fact]
        public void GetGivesTheIdeaWithItsAuthorTagsCommentsAndDocuments()
        {
            var ideaId = Idea();
            // Each IdeaTag insert comes right after its Tag insert so that SCOPE_IDENTITY picks
            // that tag. The plain tag is expected under Keywords and the is_category tag under
            // Themes.
            Database.Scalar("INSERT INTO dbo.Tag (project_id, label) VALUES (1, N'welcome') "
                + "INSERT INTO dbo.IdeaTag (idea_id, tag_id) VALUES (@p0, SCOPE_IDENTITY()) "
                + "INSERT INTO dbo.Tag (project_id, label, is_category) VALUES (1, N'Basics', 1) "
                + "INSERT INTO dbo.IdeaTag (idea_id, tag_id) VALUES (@p0, SCOPE_IDENTITY())", ideaId);
            Document("idea", ideaId, "guide.pdf");
            // The second document is linked to the comment's id with type "comment", so it must
            // show under the comment and not under the idea.
            Document("comment", Comment(ideaId, "Clear, thanks"), "notes.txt");

            // Api.Post answers an envelope, and the idea itself sits under "Data".
            var idea = Api.Post($"api/idea/Get?token={Api.Token()}&ideaId={ideaId}")["Data"];
            Assert.Equal("Onboarding", (string)idea["Title"]);
            Assert.Equal("Owner", (string)idea["Author"]["Member"]["FirstName"]);
            Assert.Equal("welcome", (string)idea["Keywords"][0]["Label"]);
            Assert.Equal("Basics", (string)idea["Themes"][0]["Label"]);
            Assert.Equal("guide.pdf", (string)idea["Documents"][0]["OriginalFileName"]);
            var comment = idea["Comments"][0];
            Assert.Equal("Clear, thanks", (string)comment["Content"]);
            Assert.Equal(1, (int)comment["Author"]["PMemberId"]);
            Assert.Equal("notes.txt", (string)comment["Documents"][0]["OriginalFileName"]);
            Assert.Equal(1, (int)idea["CommentCount"]);
            // The label of the strings resources, for a member with no assignment.
            Assert.Equal("Lancer", (string)idea["LaunchText"]);
            // No member is signed in for an API request: what is the current member's reads as none.
            Assert.False((bool)idea["IsBookmarked"]);
            Assert.Equal(0, (int)idea["Progression"]);
        }

        [Fact]
        public void AnIdeaAndACommentOfTheSameIdEachGiveTheirOwnDocuments()
        {
            // The new comment's id is also used as an idea id for the second link. The two links
            // then share one object_id and differ only by object type, and each endpoint must keep
            // just its own.
            var id = Comment(Idea(), "With a file");
            Document("comment", id, "notes.txt");
            Document("idea", id, "guide.pdf");

            var token = Api.Token();
            var ofComment = Api.Post($"api/comment/GetDocuments?token={token}&commentId={id}")["Data"];
            // Assert.Single fails unless the comment has exactly one document, so the idea's
            // document must not leak in.
            Assert.Equal("notes.txt", (string)Assert.Single(ofComment)["OriginalFileName"]);
            var ofIdea = Api.Post($"api/idea/GetDocuments?token={token}&ideaId={id}")["Data"];
            Assert.Equal("guide.pdf", (string)Assert.Single(ofIdea)["OriginalFileName"]);
        }

        [Fact]
        public void GetCommentsGivesTheCommentsInTheOrderAskedUpToTheRowCountWithTheirDocuments()
        {
            var ideaId = Idea();
            Comment(ideaId, "First");
            Document("comment", Comment(ideaId, "Second"), "answer.txt");

            var token = Api.Token();
            // With no sortOrder or rowCount, both comments come back oldest first.
            var ascending = Api.Post($"api/idea/GetComments?token={token}&ideaId={ideaId}")["Data"];
            Assert.Equal(new[] { "First", "Second" }, new[] { (string)ascending[0]["Content"], (string)ascending[1]["Content"] });
            // Descending order with rowCount 1 keeps only the newest comment, "Second".
            var latest = Assert.Single(Api.Post($"api/idea/GetComments?token={token}&ideaId={ideaId}&sortOrder=desc&rowCount=1")["Data"]);
            Assert.Equal("Second", (string)latest["Content"]);
            // In this answer a comment's documents sit under DocumentsList, not Documents as in
            // idea/Get.
            Assert.Equal("answer.txt", (string)latest["DocumentsList"][0]["OriginalFileName"]);
        }

        [Fact]
        public void AnIdeaThatDoesNotExistIsNotFound()
        {
            // The id 999999 is expected to match no seeded idea, and the status is read from the
            // envelope.
            Assert.Equal(404, (int)Api.Post($"api/idea/Get?token={Api.Token()}&ideaId=999999")["Status"]);
        }
    }
}
