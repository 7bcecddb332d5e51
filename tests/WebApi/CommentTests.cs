using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using kernel;
using Services;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class CommentTests
    {
        /// <summary>A PNG image of the size given.</summary>
        public static byte[] Png(int width, int height)
        {
            // Encodes a blank bitmap as PNG in memory; ToArray copies the bytes out before the
            // stream is disposed.
            using (var image = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void ACommentOnAnIdeaIsRefusedWithoutThePermissionThenAddedAndDeletedByItsAuthorAlone()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            // SCOPE_IDENTITY comes back as a numeric value, not an int, hence Convert.ToInt32
            // rather than a cast.
            var ideaId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Idea (project_id, author_id, title, status) VALUES (1, 1, N'Onboarding', 'NEW') SELECT SCOPE_IDENTITY()"));
            // content=Nice%20one reaches the server decoded, which is why the stored text is
            // compared with "Nice one".
            var query = $"?token={token}&authKey={authKey}&objId={ideaId}&objType=idea&content=Nice%20one";

            // A member just made through SSO holds no COM/NEW permission, so the first call
            // answers with Status 403.
            Assert.Equal(403, (int)Api.Post("api/pmember/AddComment" + query)["Status"]);
            ServicesPMember.SetPermission("COM", "NEW", true, Data.PMemberId(authKey), false, 1);
            var commentId = (int)Api.Post("api/pmember/AddComment" + query)["Data"];
            // The row must tie the comment to the idea and to the project member behind authKey.
            Assert.Equal("Nice one", Database.Scalar("SELECT descr FROM dbo.IdeaComment WHERE comment_id = @p0 AND idea_id = @p1 AND author_id = @p2", commentId, ideaId, Data.PMemberId(authKey)));

            // Another member who may comment may not delete it.
            var otherAuthKey = Data.AuthKey(token);
            ServicesPMember.SetPermission("COM", "NEW", true, Data.PMemberId(otherAuthKey), false, 1);
            // Data 0 means nothing was deleted, which the count that follows confirms.
            Assert.Equal(0, (int)Api.Post($"api/pmember/DeleteComment?token={token}&authKey={otherAuthKey}&objType=idea&commentId={commentId}")["Data"]);
            Assert.Equal(1, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.IdeaComment WHERE comment_id = @p0", commentId)));
            Assert.Equal(1, (int)Api.Post($"api/pmember/DeleteComment?token={token}&authKey={authKey}&objType=idea&commentId={commentId}")["Data"]);
            Assert.Equal(0, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.IdeaComment WHERE comment_id = @p0", commentId)));
        }

        [Fact]
        public void AnImageSentWithACommentOnAnArticleIsStoredWithItsThumbnailsAndListedThenTheCommentDeletedByItsAuthorAlone()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            ServicesPMember.SetPermission("COM", "NEW", true, Data.PMemberId(authKey), false, 1);
            // An article sent to a list, whose members are told of its comments.
            var articleId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.List (project_id, title) VALUES (1, N'Readers') DECLARE @l int SET @l = SCOPE_IDENTITY() "
                + "INSERT INTO dbo.PMList (pm_id, list_id) VALUES (1, @l) "
                + "INSERT INTO dbo.Message (project_id, author_id, title, isArticle, destination_type, destination_id) VALUES (1, 1, N'Welcome', 1, 'L', @l) SELECT SCOPE_IDENTITY()"));

            // A 1000×500 PNG sent as the form's "file" field, read server-side through
            // Request.Files.
            var commentId = (int)Api.PostFile($"api/pmember/AddComment?token={token}&authKey={authKey}&objId={articleId}&objType=article&content=See%20this", "board.png", Png(1000, 500))["Data"];

            // Article Get nests the comments and their documents; the first of each is the one
            // just sent.
            var document = Api.Post($"api/article/Get?token={token}&articleId={articleId}")["Data"]["Comments"][0]["Documents"][0];
            Assert.Equal(commentId, (int)document["ObjectId"]);
            Assert.Equal("board.png", (string)document["OriginalFileName"]);
            var stored = (string)document["StorageFileName"];
            // StorageLocation and the stored name are joined with no separator, so the location
            // must already end in one.
            Assert.True(File.Exists((string)document["StorageLocation"] + stored));
            var thumbnails = CfgVar.THUMBNAIL_STORAGE_PATH + "tipi_1\\";
            using (var thumbnail = Image.FromFile(thumbnails + "tb_" + stored + ".png"))
            using (var preview = Image.FromFile(thumbnails + "pr_" + stored + ".png"))
            {
                // The 2:1 shape is kept: 1000 scaled by 0.15 gives 150 wide and 500 gives 75;
                // scaled by 0.8 it gives 800 by 400.
                Assert.Equal(new Size(150, 75), thumbnail.Size);
                Assert.Equal(new Size(800, 400), preview.Size);
            }

            var otherAuthKey = Data.AuthKey(token);
            ServicesPMember.SetPermission("COM", "NEW", true, Data.PMemberId(otherAuthKey), false, 1);
            Assert.Equal(0, (int)Api.Post($"api/pmember/DeleteComment?token={token}&authKey={otherAuthKey}&objType=article&commentId={commentId}")["Data"]);
            Assert.Equal(1, (int)Api.Post($"api/pmember/DeleteComment?token={token}&authKey={authKey}&objType=article&commentId={commentId}")["Data"]);
            Assert.Equal(0, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.MessageComment WHERE comment_id = @p0", commentId)));
        }
    }
}
