/*
 * Tests the message and article endpoints on articles of project 1. The helpers insert articles
 * (isArticle 1, type 2), tags, comments with an optional parent, and documents linked by object
 * type. The tests then set and read categories, destinations, tags, extended properties, documents
 * and comments through the API, and some count rows in the database directly. Several endpoints
 * answer typed objects with PascalCase fields, while others answer a raw table under "Table" with
 * column names such as descr, fname and label.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class MessageTests
    {
        /// <summary>A new article of project 1 by its owner (pm 1); gives its id.</summary>
        private static int Article(string title, int? spocSessionSectionId = null)
        {
            // The cast to object lets ?? fall back to DBNull.Value, so an article without a
            // section gets SQL NULL in SpocSessionSectionId.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Message (project_id, author_id, title, content, isArticle, type, SpocSessionSectionId) "
                + "VALUES (1, 1, @p0, N'<p>Body</p>', 1, 2, @p1) SELECT SCOPE_IDENTITY()", title, (object)spocSessionSectionId ?? DBNull.Value));
        }

        private static int Tag(string label, bool isCategory = false, bool isSystem = false)
        {
            // is_category makes the tag a category (theme), and is_system makes it a system tag. A
            // tag with neither flag is a plain keyword.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Tag (project_id, label, is_category, is_system) VALUES (1, @p0, @p1, @p2) SELECT SCOPE_IDENTITY()",
                label, isCategory, isSystem));
        }

        private static int Comment(int messageId, string content, int parentId = 0)
        {
            // A parentId of 0 makes a top-level comment, and a reply passes the id of the comment
            // it answers.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.MessageComment (message_id, author_id, parentcom_id, descr) VALUES (@p0, 1, @p1, @p2) SELECT SCOPE_IDENTITY()",
                messageId, parentId, content));
        }

        private static void Attach(string objectType, int objectId, string fileName)
        {
            // Unlike the idea tests' helper, here the file name is @p0 and the object type and id
            // are @p1 and @p2.
            Database.Scalar("INSERT INTO dbo.Document (project_id, sender_id, originalfilename) VALUES (1, 1, @p0) "
                + "INSERT INTO dbo.DocumentLink (document_id, object_type, object_id) VALUES (SCOPE_IDENTITY(), @p1, @p2)", fileName, objectType, objectId);
        }

        [Fact]
        public void AnArticleIsReadWithItsTagsDestinationsDocumentsAndComments()
        {
            var token = Api.Token();
            // Both articles go into section 7001, so the query by section at the end must list
            // both, in the order they were made.
            var id = Article("Onboarding", 7001);
            var other = Article("Other", 7001);
            // One batch gives the article a keyword and a category, and creates a system list
            // whose id is saved in @l, because the later inserts move SCOPE_IDENTITY on. The list
            // then serves as the article's destination and as the list of the "Sales"
            // organisation. Last, a place is created and linked right after its insert.
            Database.Scalar("INSERT INTO dbo.MessageTag (message_id, tag_id) VALUES (@p0, @p1), (@p0, @p2) "
                + "INSERT INTO dbo.List (project_id, title, is_system) VALUES (1, N'Sales list', 1) DECLARE @l int SET @l = SCOPE_IDENTITY() "
                + "INSERT INTO dbo.MessageDestination (message_id, list_id) VALUES (@p0, @l) "
                + "INSERT INTO dbo.Organisation (project_id, label, ListId) VALUES (1, N'Sales', @l) "
                + "INSERT INTO dbo.Place (ProjectId, Name, Address) VALUES (1, 'Hall', '1 Main St') INSERT INTO dbo.PlaceMessage (MessageId, PlaceId) VALUES (@p0, SCOPE_IDENTITY())", id, Tag("welcome"), Tag("Guides", isCategory: true));
            Attach("message", id, "plan.pdf");
            // Message comments use the object type "mcomment", not the "comment" type of idea
            // comments.
            Attach("mcomment", Comment(id, "Thanks"), "photo.png");

            var article = Api.Post($"api/article/Get?token={token}&articleId={id}")["Data"];
            Assert.Equal(id, (int)article["ArticleId"]);
            Assert.Equal("Owner", (string)article["AuthorFName"]);
            // Only "welcome" is joined, because the category tag "Guides" is listed under Themes
            // instead.
            Assert.Equal("welcome", (string)article["KeywordsJoined"]);
            Assert.Equal("Guides", (string)article["Themes"][0]["Label"]);
            // The organisation is reached through the list the article is sent to, since it is not
            // linked to the article directly.
            Assert.Equal("Sales", (string)article["Organizations"][0]["Label"]);
            Assert.Equal("plan.pdf", (string)article["Documents"][0]["OriginalFileName"]);
            Assert.Equal("photo.png", (string)article["Comments"][0]["Documents"][0]["OriginalFileName"]);

            var message = Api.Post($"api/message/Get?token={token}&messageId={id}")["Data"];
            Assert.Equal(1, (int)message["Author"]["PMemberId"]);
            // The address comes from the place linked to the message.
            Assert.Equal("1 Main St", (string)message["Address"]);
            Assert.Equal("Sales list", (string)message["Destinations"][0]["Title"]);
            Assert.Equal("Thanks", (string)message["Comments"][0]["Content"]);
            Assert.Equal("Guides", (string)Api.Post($"api/message/GetCategories?token={token}&messageId={id}")["Data"][0]["Label"]);

            var ids = Api.Post($"api/message/GetMessagesBySpocSessionSectionId?token={token}&projectId=1&spocSessionSectionId=7001&messageType=2")["Data"];
            // This endpoint answers plain ids, not objects.
            Assert.Equal(new[] { id, other }, ids.Select(x => (int)x));
        }

        [Fact]
        public void CategoriesDestinationsAndSystemTagsOfAMessageAreSetAndRead()
        {
            var token = Api.Token();
            var id = Article("Safety");
            int first = Tag("Health", isCategory: true), second = Tag("Security", isCategory: true);
            var listId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.List (project_id, title) VALUES (1, N'Managers') SELECT SCOPE_IDENTITY()"));
            // The system tag is linked directly in the database, since the API is only used here
            // to read it.
            Database.Scalar("INSERT INTO dbo.MessageTag (message_id, tag_id) VALUES (@p0, @p1)", id, Tag("Mandatory", isSystem: true));

            Api.Post($"api/message/AddCategory?token={token}&categoryId={first}&messageId={id}");
            Api.Post($"api/message/AddCategory?token={token}&categoryId={second}&messageId={id}");
            // Of the two categories, the first one added is the default. Once it is removed, the
            // default moves to the one left.
            Assert.Equal(first, (int)Api.Post($"api/message/GetDefaultCategory?token={token}&messageId={id}")["Data"]);
            Api.Post($"api/message/RemoveCategory?token={token}&categoryId={first}&messageId={id}");
            Assert.Equal(second, (int)Api.Post($"api/message/GetDefaultCategory?token={token}&messageId={id}")["Data"]);

            // The add answers true in Data. After the remove, the destination list must be empty.
            Assert.True((bool)Api.Post($"api/message/AddDestination?token={token}&listId={listId}&messageId={id}")["Data"]);
            Assert.Equal("Managers", (string)Api.Post($"api/message/GetDestination?token={token}&messageId={id}")["Data"][0]["Title"]);
            Api.Post($"api/message/RemoveDestination?token={token}&listId={listId}&messageId={id}");
            Assert.Empty(Api.Post($"api/message/GetDestination?token={token}&messageId={id}")["Data"]);

            // System tags come back as a raw table, and GetTags must leave them out, so it answers
            // nothing.
            Assert.Equal("Mandatory", (string)Api.Post($"api/message/GetSystemTags?token={token}&messageId={id}")["Data"]["Table"][0]["label"]);
            Assert.Empty(Api.Post($"api/message/GetTags?token={token}&messageId={id}")["Data"]);
        }

        [Fact]
        public void ATagIsAddedByLabelOnceAndByIdWhenTheTextIsNumeric()
        {
            var token = Api.Token();
            var id = Article("Coaching");
            var existing = Tag("feedback");

            // Labels that differ only by case must yield a single tag, stored as "mentoring". A
            // numeric text is taken as the id of the existing "feedback" tag, not as a new label.
            Api.Post($"api/message/AddTag?token={token}&tag=Mentoring&messageId={id}");
            Api.Post($"api/message/AddTag?token={token}&tag=mentoring&messageId={id}");
            Api.Post($"api/message/AddTag?token={token}&tag={existing}&messageId={id}");

            var tags = Api.Post($"api/message/GetTags?token={token}&messageId={id}")["Data"];
            // The labels are expected in the order feedback then mentoring, and the first tag must
            // be the existing row rather than a copy.
            Assert.Equal(new[] { "feedback", "mentoring" }, tags.Select(t => (string)t["Label"]));
            Assert.Equal(existing, (int)tags[0]["TagId"]);
            Assert.Equal(1, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.Tag WHERE label = N'mentoring'")));
        }

        [Fact]
        public void AnExtPropIsSetReplacedThenDropped()
        {
            var token = Api.Token();
            var id = Article("Events");
            // A 300-character value checks that a long value is stored and read back whole.
            var longValue = new string('x', 300);

            Api.Post($"api/message/SetExtProp?token={token}&key=City&value=Lyon&messageId={id}");
            Assert.Equal("Lyon", (string)Api.Post($"api/message/GetExtProp?token={token}&key=City&messageId={id}")["Data"]);
            // Setting the same key again replaces the value instead of adding a second one.
            Api.Post($"api/message/SetExtProp?token={token}&key=City&value={longValue}&messageId={id}");
            Assert.Equal(longValue, (string)Api.Post($"api/message/GetExtProp?token={token}&key=City&messageId={id}")["Data"]);

            // The drop answers true, and a dropped key then reads as an empty string.
            Assert.True((bool)Api.Post($"api/message/DropExtProp?token={token}&key=City&messageId={id}")["Data"]);
            Assert.Equal("", (string)Api.Post($"api/message/GetExtProp?token={token}&key=City&messageId={id}")["Data"]);
        }

        [Fact]
        public void DocumentsAndCommentsOfAMessageAreRead()
        {
            var token = Api.Token();
            var id = Article("Policies");
            Attach("message", id, "a.pdf");
            Attach("message", id, "b.docx");
            Comment(id, "Clear");

            // The count covers both documents, while pRowCount 1 limits the list to the first,
            // "a.pdf".
            Assert.Equal(2, (int)Api.Post($"api/message/GetDocumentCount?token={token}&messageId={id}")["Data"]);
            var documents = Api.Post($"api/message/GetDocuments?token={token}&messageId={id}&pRowCount=1")["Data"];
            Assert.Equal("a.pdf", (string)documents.Single()["OriginalFileName"]);
            // Comments come back as a raw table with the text in descr and the author's first name
            // in fname.
            var comment = Api.Post($"api/message/GetComments?token={token}&messageId={id}")["Data"]["Table"].Single();
            Assert.Equal("Clear", (string)comment["descr"]);
            Assert.Equal("Owner", (string)comment["fname"]);
        }

        [Fact]
        public void ParentCommentsLeaveOutTheAnswersThatAllCommentsHold()
        {
            var token = Api.Token();
            var id = Article("Q&A");
            var question = Comment(id, "Question");
            // This comment answers the question, so it is a reply and not a parent comment.
            Comment(id, "Answer", question);
            Comment(id, "Another question");

            // All comments, replies included, come back newest first.
            var all = Api.Post($"api/message/GetComments?token={token}&messageId={id}&sortOrder=desc")["Data"]["Table"];
            Assert.Equal(new[] { "Another question", "Answer", "Question" }, all.Select(c => (string)c["descr"]));
            // A rowCount of 0 sets no limit, so both parent comments come back oldest first,
            // without the answer.
            var parents = Api.Post($"api/message/GetParentComments?token={token}&sortOrder=ASC&rowCount=0&messageId={id}")["Data"]["Table"];
            Assert.Equal(new[] { "Question", "Another question" }, parents.Select(c => (string)c["descr"]));
            // DESC with rowCount 1 keeps only the newest parent comment.
            var first = Api.Post($"api/message/GetParentComments?token={token}&sortOrder=DESC&rowCount=1&messageId={id}")["Data"]["Table"];
            Assert.Equal("Another question", (string)first.Single()["descr"]);
        }

        [Fact]
        public void AMessageThatDoesNotExistIsNotFoundAndGetsNothing()
        {
            var token = Api.Token();
            Assert.Equal(404, (int)Api.Post($"api/message/Get?token={token}&messageId=999999")["Status"]);
            Assert.Equal(404, (int)Api.Post($"api/article/Get?token={token}&articleId=999999")["Status"]);

            // Adding a tag or category to a message that does not exist must create neither a link
            // nor the new tag row, as the counts check.
            Api.Post($"api/message/AddTag?token={token}&tag=orphan&messageId=999999");
            Api.Post($"api/message/AddCategory?token={token}&categoryId={Tag("Lost", isCategory: true)}&messageId=999999");
            Assert.Equal(0, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.MessageTag WHERE message_id = 999999")));
            Assert.Equal(0, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.Tag WHERE label = N'orphan'")));
            // A message that does not exist gives 0 as its default category and as its document
            // count.
            Assert.Equal(0, (int)Api.Post($"api/message/GetDefaultCategory?token={token}&messageId=999999")["Data"]);
            Assert.Equal(0, (int)Api.Post($"api/message/GetDocumentCount?token={token}&messageId=999999")["Data"]);
        }
    }
}
