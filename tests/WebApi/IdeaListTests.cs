/*
 * Checks the idea listing, search and category routes for a member created by Data.AuthKey. The
 * ideas, tags, marks, comments and lists behind them are inserted directly in SQL. Helpers insert
 * an idea or tag of project 1 and return its identity, link tags to an idea, and read the IdeaId
 * values out of an answer's Data array in the order given. Search relies on
 * ServicesIdea.UpdateLucene having indexed each idea before the keyword queries.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Services;
using Xunit;

namespace Tests.WebApi
{
    [Collection("Database")]
    public class IdeaListTests
    {
        /// <summary>A new idea of project 1 by the project member; gives its id.</summary>
        private static int Idea(int authorId, string title, bool highlighted = false)
        {
            // The author is a pm id, either the test member's or pm 1. Highlighted ideas are what
            // GetHighlightedIdeas is checked against.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Idea (project_id, author_id, title, highlighted) VALUES (1, @p0, @p1, @p2) "
                + "SELECT SCOPE_IDENTITY()", authorId, title, highlighted));
        }

        /// <summary>A new tag of project 1 (a category under the parent one, when given); gives its id.</summary>
        private static int Tag(string label, int? parentCategory = null, int sortcat = 0)
        {
            // A tag is a category exactly when a parent is given. Tag("Parent", 0) therefore makes
            // a category under parent id 0, which serves as the root in the tree test.
            return Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Tag (project_id, label, is_category, parent_category, sortcat) VALUES (1, @p0, @p1, @p2, @p3) "
                + "SELECT SCOPE_IDENTITY()", label, parentCategory != null, (object)parentCategory ?? DBNull.Value, sortcat));
        }

        private static void Tagged(int ideaId, params int[] tagIds)
        {
            foreach (var tagId in tagIds)
                Database.Scalar("INSERT INTO dbo.IdeaTag (idea_id, tag_id) VALUES (@p0, @p1)", ideaId, tagId);
        }

        /// <summary>
        /// Keeps the answer's order, so Equal on the result checks ordering too. Assertions that
        /// must not depend on order sort first.
        /// </summary>
        private static int[] Ids(JObject answer)
        {
            return answer["Data"].Select(idea => (int)idea["IdeaId"]).ToArray();
        }

        [Fact]
        public void TheListsOfAMemberGiveTheIdeasItMaySeeWroteBookmarkedCommentedOrThatShareATag()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            var pmId = Data.PMemberId(authKey);
            var keyword = Tag("onboarding");
            var own = Idea(pmId, "Own", highlighted: true);
            var marked = Idea(1, "Marked");
            var commented = Idea(1, "Commented");
            var sentToOthers = Idea(1, "Sent to others");
            Tagged(own, keyword);
            Tagged(marked, keyword);
            Tagged(sentToOthers, keyword);
            // In one batch, the member bookmarks marked and comments on commented, and
            // sentToOthers is addressed to a new list the member is not in. SCOPE_IDENTITY there
            // is the new list's id.
            Database.Scalar("INSERT INTO dbo.IdeaMark (idea_id, pm_id) VALUES (@p0, @p2) "
                + "INSERT INTO dbo.IdeaComment (idea_id, author_id, descr) VALUES (@p1, @p2, N'Useful') "
                + "INSERT INTO dbo.List (project_id, title) VALUES (1, N'Others') "
                + "INSERT INTO dbo.IdeaDestination (idea_id, list_id) VALUES (@p3, SCOPE_IDENTITY())", marked, commented, pmId, sentToOthers);

            var all = Ids(Api.Post($"api/idea/GetAll?token={token}&authKey={authKey}"));
            // GetAll may also return other ideas of project 1, so only inclusion is checked.
            Assert.Subset(all.ToHashSet(), new[] { own, marked, commented }.ToHashSet());
            // An idea addressed to a list the member is outside of stays hidden, even though it
            // shares the keyword tag.
            Assert.DoesNotContain(sentToOthers, all);
            // The one GetAll call logs a single viewed trace for this member, not one per idea
            // returned.
            Assert.Equal(1, Convert.ToInt32(Database.Scalar("SELECT COUNT(*) FROM dbo.TraceLog t INNER JOIN dbo.ProjectMember pm ON pm.member_id = t.member_id "
                + "WHERE pm.pm_id = @p0 AND t.verb = 'viewed' AND t.object_type = 'idea'", pmId)));
            Assert.Contains(own, Ids(Api.Post($"api/pmember/GetHighlightedIdeas?token={token}&projectId=1&authKey={authKey}&rowCount=0&lng=fr")));
            Assert.Equal(new[] { marked }, Ids(Api.Post($"api/pmember/GetFavorites?token={token}&authKey={authKey}")));
            Assert.Equal(new[] { commented }, Ids(Api.Post($"api/pmember/GetIdeasCommented?token={token}&authKey={authKey}&projectId=1")));
            Assert.Equal(new[] { own }, Ids(Api.Post($"api/pmember/GetIdeasByAuthor?token={token}&authKey={authKey}&projectId=1")));
            // Related ideas share a tag with own. Marked does. SentToOthers does too but is
            // hidden, commented has no tag, and own itself is left out.
            Assert.Equal(new[] { marked }, Ids(Api.Post($"api/idea/GetRelatedIdeas?token={token}&ideaId={own}&authKey={authKey}&lng=&rowCount=0")));
        }

        [Fact]
        public void SearchKeepsTheIdeasThatHaveAllTheTagsAndFindsAKeyWordThroughTheIndex()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            // A word of this run only: the index outlives the tests' database.
            var word = "w" + Guid.NewGuid().ToString("N");
            // Fresh tags, so the tagList filter can only match ideas made by this test.
            int first = Tag("first"), second = Tag("second");
            var both = Idea(1, "Both tags");
            var one = Idea(1, "One tag, " + word);
            var none = Idea(1, "No tag, " + word);
            Tagged(both, first, second);
            Tagged(one, first);
            // What the program runs after an idea changes (a save, a tag, a category, a comment).
            foreach (var ideaId in new[] { both, one, none })
                ServicesIdea.UpdateLucene(ideaId);

            var search = $"api/idea/Search?token={token}&authKey={authKey}&projectId=1";
            // tagList requires every tag listed, so only both, which has first and second, is
            // returned.
            Assert.Equal(new[] { both }, Ids(Api.Post($"{search}&tagList={first},{second}")));
            // With first alone, both and one match. Sorting removes any dependence on the answer's
            // order.
            Assert.Equal(new[] { both, one }, Ids(Api.Post($"{search}&tagList={first}")).OrderBy(id => id));
            // Tags and keywords combine. None has the word but no tag, and both has the tag but
            // not the word, leaving one.
            Assert.Equal(new[] { one }, Ids(Api.Post($"{search}&tagList={first}&keyWords={word}")));
            // The keyword alone matches the two ideas whose titles contain it. Both is excluded
            // because its title lacks the word.
            Assert.Equal(new[] { one, none }, Ids(Api.Post($"{search}&keyWords={word}")).OrderBy(id => id));
        }

        [Fact]
        public void GetCategoryTreeGivesTheCategoriesUnderAParentInTheLanguageAsked()
        {
            var token = Api.Token();
            var authKey = Data.AuthKey(token);
            // Sales is created before Onboarding but has sortcat 2 against 1. The expected order
            // first, later therefore shows the tree sorts by sortcat, not by id.
            var parent = Tag("Parent", 0);
            var later = Tag("Sales", parent, sortcat: 2);
            var first = Tag("Onboarding", parent, sortcat: 1);
            // A grandchild of parent. The exact match on the two direct children shows it is not
            // listed at the top level.
            Tag("Under onboarding", first);
            Database.Scalar("INSERT INTO dbo.TagTranslation (tag_id, lng, label) VALUES (@p0, 'EN', N'Getting started')", first);

            var tree = Api.Post($"api/pmember/GetCategoryTree?token={token}&authKey={authKey}&parentCategoryId={parent}&lng=EN")["Data"];
            Assert.Equal(new[] { first, later }, tree.Select(category => (int)category["TagId"]));
            // Onboarding has an EN translation, so its translated label replaces the plain one.
            Assert.Equal("Getting started", (string)tree[0]["TranslatedLabel"]);
            // Sales has no EN translation, so its TranslatedLabel falls back to the plain label.
            Assert.Equal("Sales", (string)tree[1]["TranslatedLabel"]);
        }
    }
}
