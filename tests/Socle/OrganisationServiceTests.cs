/*
 * Drives the WCF OrganisationService, and ResourceService once, against the database fixture, with
 * a new service instance for each call. Each test creates its own organisations and uses new guids
 * wherever external ids must be unique, so tests that share the database do not see each other's
 * rows. A business refusal arrives as FaultException<Dictionary<string, string[]>>, whose keys
 * name the rule that was broken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Socle.Contract.OrganisationBlock;
using Socle.Contract.ResourceBlock;
using Socle.DistributedService;
using Xunit;

namespace Tests.Socle
{
    /// <summary>
    /// The WCF OrganisationService as the host creates it, one instance a call, on EF and the stand-in; member 1 is
    /// project member 1 of project 1.
    /// </summary>
    [Collection("Database")]
    public class OrganisationServiceTests
    {
        /// <summary>
        /// Creates a top-level organisation in project 1, passing 1 as the second argument, and
        /// returns its id. Id.Value throws if the returned Id is null.
        /// </summary>
        private static int NewRoot(string label, string externalId = null)
        {
            return new OrganisationService().CreateOrganisation(new ShortOrganisationDTO { ProjectId = 1, Label = label, ExternalId = externalId }, 1).Id.Value;
        }

        /// <summary>
        /// Adds a child organisation under parentId, in project 1, and returns its id.
        /// </summary>
        private static int NewSub(int parentId, string label)
        {
            return new OrganisationService().AddSubOrganisation(parentId, new ShortOrganisationDTO { ProjectId = 1, Label = label }, 1).Id.Value;
        }

        [Fact]
        public void OrganisationServiceCreatesAnOrganisationUpdatesItAndOpensAResourceToIt()
        {
            var externalId = Guid.NewGuid().ToString("N");
            var id = NewRoot("Acme", externalId);
            new OrganisationService().UpdateOrganisation(new ShortOrganisationDTO { Id = id, Label = "Acme Corp", ExternalId = externalId, Disabled = false });
            var resourceId = new ResourceService().CreateResource(new ShortResourceDTO { ProjectId = 1, AuthorId = 1, Title = "Fire drill", ViewCount = 0, FavCount = 0, Vote = 0 }).Id.Value;
            // Links the resource with both middle arguments null and an end date 30 days after
            // today.
            new OrganisationService().AddResource(id, resourceId, null, null, DateTime.Today.AddDays(30));

            var organisation = new OrganisationService().GetOrganisationByExternalId(externalId, 1);
            // The updated label, the root id equal to its own id, and its single linked resource
            // are checked together.
            Assert.Equal(new object[] { "Acme Corp", id, resourceId }, new object[] { organisation.Label, organisation.RootId, Assert.Single(organisation.Resources).ResourceId });
            // Each link's organisation is read while the search's rows are (MARS).
            Assert.Equal("Acme Corp", Assert.Single(new OrganisationService().SearchOrganisationResource(new OrganisationResourceSearchDTO { ResourceId = resourceId })).Label);
        }

        /// <summary>
        /// The refused create ends its transaction with the call: the next write of another connection goes through.
        /// </summary>
        [Fact]
        public void ACreateRefusedForATakenExternalIdHoldsNothingAfterIt()
        {
            var externalId = Guid.NewGuid().ToString("N");
            var id = NewRoot("Acme", externalId);
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => NewRoot("Acme again", externalId));
            Assert.Contains("ExternalId duplicate", fault.Detail.Keys);

            // This update runs on a new service instance. It could only succeed if the refused
            // create had released what it held, and reading the label back confirms that the write
            // went through.
            new OrganisationService().UpdateOrganisation(new ShortOrganisationDTO { Id = id, Label = "Acme Corp", ExternalId = externalId, Disabled = false });
            Assert.Equal("Acme Corp", new OrganisationService().GetOrganisationById(id).Label);
        }

        [Fact]
        public void ASubOrganisationIsAddedAndRebasedUnderItsRoot()
        {
            var root = NewRoot("Acme");
            var sales = NewSub(root, "Sales");
            NewSub(sales, "1010");
            var second = NewSub(sales, "1020");

            // Rebasing moves 1020 from under Sales to directly under the root. It becomes the
            // root's second child, so Sort is 2 after Sales's 1, and both AncestorId and RootId
            // are the root.
            var moved = new OrganisationService().RebaseOrganisation(second, root);
            Assert.Equal(new int?[] { root, root, 2 }, new[] { moved.AncestorId, moved.RootId, moved.Sort });
            var tree = new OrganisationService().GetOrganisationByRootId(root);
            Assert.Equal(new[] { "Sales", "1020" }, tree.Descendants.OrderBy(d => d.Sort).Select(d => d.Label));
            // Sales keeps only 1010 after the move.
            Assert.Equal("1010", Assert.Single(tree.Descendants.Single(d => d.Id == sales).Descendants).Label);
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new OrganisationService().RebaseOrganisation(sales, sales));
            Assert.Contains("Descendant cannot be moved under itself", fault.Detail.Keys);
        }

        [Fact]
        public void AMemberIsAddedWithARoleChangedAndRemoved()
        {
            var id = NewRoot("Acme");
            var search = new OrganisationProjectMemberSearchDTO { OrganizationIds = new List<int> { id } };
            // Adds project member 1 with role 2. Adding the same member again is refused even with
            // another role, so a role can only be changed through UpdateRole.
            var added = new OrganisationService().AddMember(id, 1, 2);
            Assert.Equal(new int?[] { 1, 2 }, new[] { added.ProjectMemberId, added.Role });
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new OrganisationService().AddMember(id, 1, 3));
            Assert.Contains("Member already assigned", fault.Detail.Keys);

            new OrganisationService().UpdateRole(id, 1, 3);
            Assert.Equal(3, Assert.Single(new OrganisationService().SearchProjectMemberOrganisation(search)).Role);
            new OrganisationService().RemoveMember(id, 1);
            Assert.Empty(new OrganisationService().SearchProjectMemberOrganisation(search));
        }

        /// <summary>
        /// Disabling disables the whole subtree; enabling enables one organisation, once no ancestor is disabled.
        /// </summary>
        [Fact]
        public void ADisabledOrganisationDisablesItsSubOrganisations()
        {
            var root = NewRoot("Acme");
            var sales = NewSub(root, "Sales");

            // Disabling the root also disables Sales, so Sales cannot be enabled on its own while
            // the root stays disabled.
            new OrganisationService().DisableOrganisation(root);
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => new OrganisationService().EnableOrganisation(sales));
            Assert.Contains("At least one ancestor is still disabled", fault.Detail.Keys);
            new OrganisationService().EnableOrganisation(root);
            var tree = new OrganisationService().GetOrganisationById(root);
            // Enabling the root enables only the root: Sales stays disabled.
            Assert.Equal(new bool?[] { false, true }, new[] { tree.Disabled, Assert.Single(tree.Descendants).Disabled });
        }
    }
}
