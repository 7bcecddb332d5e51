/*
 * Exercises the Member, Project, Resource, Tag and Article WCF services against the shared
 * database fixture, with a new service instance for each call as the host creates them. Rows that
 * the services offer no call for, such as features, competencies and external ids, are written
 * with Database.Scalar, and some outcomes are read back with SQL the same way. Emails, codes and
 * cultures come from new guids so that each test sees only its own rows. Project 1 and member 1
 * are expected to already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Socle.Application.Services;
using Socle.Contract.ArticleBlock;
using Socle.Contract.MemberBlock;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceBlock;
using Socle.Contract.TagBlock;
using Socle.DistributedService;
using Unity;
using Xunit;

namespace Tests.Socle
{
    /// <summary>
    /// The WCF services as the host creates them, one instance a call, on EF and the stand-in.
    /// </summary>
    [Collection("Database")]
    public class ServiceTests
    {
        /// <summary>
        /// Each call gets a unique email. The optional culture lets one test mark its own members
        /// so it can search for them.
        /// </summary>
        private static int NewMember(string lastName, string culture = null)
        {
            var email = Guid.NewGuid().ToString("N") + "@test";
            return new MemberService().CreateMember(new ShortMemberDTO { Email = email, FirstName = "Ada", LastName = lastName, Culture = culture }).Id.Value;
        }

        /// <summary>
        /// Creates a project owned by member 1. notifyByEmail turns on the project's e-mail
        /// channel, which the notification test relies on.
        /// </summary>
        private static int NewProject(bool notifyByEmail = false)
        {
            return new ProjectService().CreateProject(new ShortProjectDTO { OwnerId = 1, Title = "Academy", NotifyByEmail = notifyByEmail }).Id.Value;
        }

        [Fact]
        public void MemberServiceCreatesUpdatesAndFindsAMember()
        {
            var id = NewMember("King");
            // The email is read back because the update sends it again.
            var email = new MemberService().GetMemberById(id).Email;
            new MemberService().UpdateMember(new ShortMemberDTO { Id = id, Email = email, FirstName = "Ada", LastName = "Lovelace" });

            var found = Assert.Single(new MemberService().SearchMember(new MemberSearchDTO { Email = email }));
            Assert.Equal(id, found.Id);
            // FullName is expected to be the last name, a space, then the first name.
            Assert.Equal("Lovelace Ada", found.FullName);
        }

        [Fact]
        public void ProjectServiceCreatesAProjectAndAddsAndRemovesAFeature()
        {
            var projectId = NewProject();
            // The insert and SCOPE_IDENTITY run in one batch, so the scalar is the new row's
            // identity. SQL Server returns that identity as a decimal, which is why it goes
            // through Convert.ToInt32. The guid code keeps Code unique across runs.
            var featureId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Feature (Code, Label, Enabled, ProjectId) VALUES (@p0, N'Badges', 1, 1) SELECT SCOPE_IDENTITY()",
                Guid.NewGuid().ToString("N")));

            new ProjectService().AddFeature(projectId, featureId);
            var project = new ProjectService().GetProjectById(projectId);
            Assert.Equal("Academy", project.Title);
            Assert.Equal(featureId, Assert.Single(project.Features).Id);

            new ProjectService().RemoveFeature(projectId, featureId);
            Assert.Empty(new ProjectService().GetProjectById(projectId).Features);
        }

        [Fact]
        public void ResourceServiceCreatesAResourceWithItsTagCompetencyAndProperties()
        {
            var tagId = new TagService().CreateKeywordTag(new KeywordTagDTO { ProjectId = 1, Label = "safety" }).Id.Value;
            var competencyId = Convert.ToInt32(Database.Scalar("INSERT INTO dbo.Competencies (project_id, label) VALUES (1, N'First aid') SELECT SCOPE_IDENTITY()"));
            // The language is set at creation, and it is expected back among the extended
            // properties.
            var id = new ResourceService().CreateResource(new ShortResourceDTO { ProjectId = 1, AuthorId = 1, Title = "Fire drill", ViewCount = 0, FavCount = 0, Vote = 0, Language = "fr" }).Id.Value;

            new ResourceService().AddTag(id, tagId);
            new ResourceService().AddCompetency(id, competencyId);
            new ResourceService().CreateOrUpdateExtProp(id, "level", "2");
            var resource = new ResourceService().GetResourceById(id);
            Assert.Equal("safety", Assert.Single(resource.Tags).Label);
            // The language appears under the key "lng", next to the property added by
            // CreateOrUpdateExtProp.
            Assert.Equal(new object[] { "fr", "2" }, new[] { resource.ExtProps["lng"], resource.ExtProps["level"] });
            Assert.Equal(1, Database.Scalar("SELECT COUNT(*) FROM dbo.ResourceCompetencies WHERE ResourceId = @p0 AND CompetencyId = @p1", id, competencyId));

            new ResourceService().RemoveTag(id, tagId);
            Assert.Empty(new ResourceService().GetResourceById(id).Tags);
        }

        [Fact]
        public void TagServiceCreatesAKeywordTagAndUpdatesIt()
        {
            var externalId = Guid.NewGuid().ToString("N");
            var id = new TagService().CreateKeywordTag(new KeywordTagDTO { ProjectId = 1, Label = "onboarding", ExternalId = externalId }).Id;

            // The label is sent with surrounding spaces, and the next lines expect it to be stored
            // trimmed.
            new TagService().UpdateTag(new KeywordTagDTO { Id = id, Label = " induction ", ExternalId = externalId });
            var tag = new TagService().GetTagByExternalId(externalId, 1);
            // The lookup returns the base tag type, and a keyword tag is expected to come back as
            // a KeywordTagDTO.
            Assert.IsType<KeywordTagDTO>(tag);
            Assert.Equal("induction", tag.Label);
            Assert.Contains(new TagService().SearchKeywordTag(new TagSearchDTO { ProjectId = 1 }), t => t.Id == id);
            // A keyword tag shows up in the keyword search but not in the category search.
            Assert.DoesNotContain(new TagService().SearchCtgTag(new TagSearchDTO { ProjectId = 1 }), t => t.Id == id);
        }

        /// <summary>
        /// Notify queues a new message (NMES) through the channels the project has set, here e-mail alone, for an
        /// article sent to everyone; an article sent to a list is not announced to the project.
        /// </summary>
        [Fact]
        public void ArticleServiceNotifiesAnArticleForEveryoneThroughTheProjectsChannels()
        {
            var projectId = NewProject(notifyByEmail: true);
            // The new project member's Id, not the member id, serves as the author of the
            // articles.
            var authorId = new ProjectService().AddMember(projectId, 1).Id;
            var forAll = new ArticleService().CreateArticle(new ShortArticleDTO { ProjectId = projectId, AuthorId = authorId, Title = "Welcome", AllowComments = true }).Id.Value;
            // A NotificationDestinationId sends this article to a list rather than to everyone.
            var forList = new ArticleService().CreateArticle(new ShortArticleDTO { ProjectId = projectId, AuthorId = authorId, Title = "Sales", AllowComments = true, NotificationDestinationId = 1 }).Id.Value;

            new ArticleService().Notify(forAll);
            new ArticleService().Notify(forList);
            Assert.Equal("NMES", Database.Scalar("SELECT event FROM dbo.EmailNotification WHERE project_id = @p0 AND object_id = @p1", projectId, forAll));
            // Only one e-mail row exists for the project, so notifying the list article queued
            // nothing. With e-mail as the only channel set, no Twitter row is written.
            Assert.Equal(1, Database.Scalar("SELECT COUNT(*) FROM dbo.EmailNotification WHERE project_id = @p0", projectId));
            Assert.Equal(0, Database.Scalar("SELECT COUNT(*) FROM dbo.TwitterNotification WHERE project_id = @p0", projectId));
        }

        [Fact]
        public void ArticleSearchByAnExternalIdKeepsOnlyItsArticle()
        {
            var projectId = NewProject();
            var authorId = new ProjectService().AddMember(projectId, 1).Id;
            var ids = new[] { "Welcome", "Sales" }.Select(title => new ArticleService().CreateArticle(
                new ShortArticleDTO { ProjectId = projectId, AuthorId = authorId, Title = title, AllowComments = true }).Id.Value).ToList();
            // The external id is written straight into dbo.Message, keyed by the article id,
            // because the test has no service call for it.
            Database.Scalar("UPDATE dbo.Message SET ext_id = 'ART-2' WHERE message_id = @p0", ids[1]);

            Assert.Equal(ids[1], Assert.Single(new ArticleService().SearchArticle(new ArticleSearchDTO { ProjectId = projectId, ExternalId = "ART-2" })).Id);
        }

        [Fact]
        public void AMemberSearchIsFilteredSortedAndPaged()
        {
            // The first 10 hex digits of a guid form a culture value that only these three members
            // share.
            var culture = Guid.NewGuid().ToString("N").Substring(0, 10);
            foreach (var name in new[] { "Babbage", "Church", "Ada" })
                NewMember(name, culture);
            // PaginateMember is called on the application service resolved from a Unity child
            // container, cast to MemberApplicationService for that method.
            var service = (MemberApplicationService)UnityFactory.CreateChildContainer().Resolve<IMemberService>();

            // Three members match. Sorted by last name descending, the one expected alone on this
            // page comes last. With a page size of 2, that means PageIndex 1 is the second page,
            // and Count is the total of 3 rather than the page size.
            var page = service.PaginateMember(new MemberSearchDTO { Culture = culture, PageIndex = 1, PageSize = 2, SortingPropertyName = "lname", Ascending = false });
            Assert.Equal(3, page.Count);
            Assert.Equal("Ada", Assert.Single(page.Items).LastName);
        }

        [Fact]
        public void ABusinessErrorReachesTheCallerWithItsMessages()
        {
            // An unknown external id gives DATA_NOT_FOUND with the entity type, the id and the
            // project, in that order.
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new ResourceService().GetResourceByExternalId("missing", 1));
            Assert.Equal(new[] { "Resource", "missing", "1" }, Assert.Single(fault.Detail, e => e.Key == "DATA_NOT_FOUND").Value);
        }

        [Fact]
        public void AMemberIsAddedToAProjectManagedAndRemoved()
        {
            var projectId = NewProject();
            int memberId = NewMember("Hopper"), managerId = NewMember("Liskov");
            var projectMember = new ProjectService().AddMember(projectId, memberId);
            var manager = new ProjectService().AddMember(projectId, managerId);
            Assert.Equal(projectId, projectMember.ProjectId);
            // Adding a member who is already in the project is refused with a business fault.
            Assert.Contains("ProjectMember already added", Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new ProjectService().AddMember(projectId, memberId)).Detail.Keys);

            // AddManager takes the project, the managed member and the manager. The manager's
            // Managed list then holds the managed member's project member.
            new ProjectService().AddManager(projectId, memberId, managerId);
            Assert.Equal(projectMember.Id, Assert.Single(new ProjectService().GetProjectMemberById(projectId, managerId).Managed).Id);
            new ProjectService().RemoveManager(projectId, memberId, managerId);
            Assert.Empty(new ProjectService().GetProjectMemberById(projectId, managerId).Managed);

            new ProjectService().RemoveMember(projectId, memberId);
            // After removal, looking the member up raises DATA_NOT_FOUND with the project and
            // member ids, while the manager's own project member remains.
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new ProjectService().GetProjectMemberById(projectId, memberId));
            Assert.Equal(new[] { "ProjectMember", projectId.ToString(), memberId.ToString() }, fault.Detail["DATA_NOT_FOUND"]);
            Assert.Equal(manager.Id, new ProjectService().GetProjectMemberById(projectId, managerId).Id);
        }

        [Fact]
        public void SubCategoriesAreAddedUnderACategoryInTurn()
        {
            var projectId = NewProject();
            var category = new TagService().CreateCtgTag(new ShortCtgTagDTO { ProjectId = projectId, Label = "Safety" });
            // The subcategories pass project 1, yet the search below finds them under projectId,
            // so the test expects them to end up in the category's project.
            new TagService().AddSubCtgTag(category.Id.Value, new ShortCtgTagDTO { ProjectId = 1, Label = "Fire" });
            new TagService().AddSubCtgTag(category.Id.Value, new ShortCtgTagDTO { ProjectId = 1, Label = "Floods" });

            var subs = new TagService().SearchCtgTag(new TagSearchDTO { ProjectId = projectId }).Where(t => t.AncestorId == category.Id).OrderBy(t => t.Sort).ToList();
            Assert.Equal(new[] { "Fire", "Floods" }, subs.Select(t => t.Label));
            // Sort starts at 1 under the category and follows the order in which the subcategories
            // were added.
            Assert.Equal(new int?[] { 1, 2 }, subs.Select(t => t.Sort));
        }
    }
}
