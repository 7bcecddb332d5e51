/*
 * Models one node of a per-project tree of organisations, with parent, root and child links and
 * the resources and project members assigned to it. Most changes come as a Validate method that
 * returns a ValidationResult, plus a mutator that applies the change without checking again, so
 * callers run the validator first. Mutators copy ProjectId, RootId and Root from the new parent
 * and give new children or links the next Sort number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seedwork.CrossCutting.Extensions;
using Seedwork.CrossCutting.Interfaces;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class Organisation : Entity<Organisation>, ITreeHierarchy<Organisation>
    {
        public virtual int? ProjectId { get; set; }
        public virtual string Label { get; set; }
        public virtual DateTime? CreationDate { get; set; }
        public virtual int? Sort { get; set; }
        public virtual string ExternalId { get; set; }
        public virtual string Illustration { get; set; }
        public virtual string Description { get; set; }
        public virtual bool? Disabled { get; set; }
        public virtual DateTime? DisabledDate { get; set; }
        public virtual string Address { get; set; }
        public virtual int? ListId { get; set; }

        public virtual Destination Destination { get; set; }
        
        public virtual int? RootId { get; set; }
        public virtual Organisation Root { get; set; }

        public virtual int? AncestorId { get; set; }
        public virtual Organisation Ancestor { get; set; }
        /// <summary>
        /// Descendants, Resources and ProjectMembers must be loaded, non-null collections, since
        /// the methods below call Any, Max and Add on them directly.
        /// </summary>
        public virtual ICollection<Organisation> Descendants { get; set; }
        public virtual ICollection<OrganisationResource> Resources { get; set; }
        public virtual ICollection<OrganisationProjectMember> ProjectMembers { get; set; }

        public Organisation()
        {
        }

        public ValidationResult Validate()
        {
            var validationResult = new ValidationResult();

            if (Label == null)
                validationResult.AddError("Label missing");
            if (!ProjectId.HasValue)
                validationResult.AddError("Project missing");
            if (!CreationDate.HasValue)
                validationResult.AddError("CreationDate missing");

            return validationResult;
        }

        /// <summary>
        /// Deletion is refused for a disabled organisation and for one still holding children,
        /// member links or resource links, so a subtree must be emptied from the bottom up.
        /// </summary>
        public ValidationResult ValidateDelete()
        {
            var validationResult = new ValidationResult();

            if (Disabled == true)
                validationResult.AddError("Organisation disabled");
            if (Descendants.Any())
                validationResult.AddError("Organisation contains children");
            if (ProjectMembers.Any())
                validationResult.AddError("Organisation contains member still assigned");
            if (Resources.Any())
                validationResult.AddError("Organisation contains resource still assigned");

            return validationResult;
        }

        /// <summary>
        /// Moving is allowed only within the same project and tree. The loop climbs from this node
        /// through its ancestors, and meeting the moved node means this node lies in its subtree,
        /// so the move would form a cycle. Example: with A over B over C, rebasing A under C visits
        /// C, B, then A and fails. ReferenceEquals needs both nodes to come from the same loaded
        /// graph.
        /// </summary>
        public ValidationResult ValidateRebaseDescendant(Organisation descendant)
        {
            var validationResult = new ValidationResult();

            if (ProjectId != descendant.ProjectId)
                validationResult.AddError("Descendant ProjectId inconsistency");
            if (RootId != descendant.RootId)
                validationResult.AddError("Descendant RootId inconsistency");
            for (var node = this; node != null; node = node.Ancestor)
            {
                if (ReferenceEquals(node, descendant))
                {
                    validationResult.AddError("Descendant cannot be moved under itself");
                    break;
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Only a new leaf can be attached: the child's own Validate errors come first, then one
        /// error if it already has children.
        /// </summary>
        public ValidationResult ValidateAddDescendant(Organisation descendant)
        {
            var validationResult = descendant.Validate();

            if (descendant.Descendants.Any())
                validationResult.AddError("Descendant contains children");

            return validationResult;
        }

        /// <summary>
        /// A member from another project is refused, as is a second link for a member that is equal
        /// under ProjectMember.Equals.
        /// </summary>
        public ValidationResult ValidateAddProjectMember(ProjectMember projectMember)
        {
            ValidationResult validationResult = new ValidationResult();

            if (projectMember.ProjectId != ProjectId)
                validationResult.AddError("ProjectMember ProjectId inconsistency");
            if (ProjectMembers.Any(pm => pm.ProjectMember.Equals(projectMember)))
                validationResult.AddError("Member already assigned");

            return validationResult;
        }

        public ValidationResult ValidateRemoveProjectMember(ProjectMember projectMember)
        {
            ValidationResult validationResult = new ValidationResult();

            if (!ProjectMembers.Any(pm => pm.ProjectMember.Equals(projectMember)))
                validationResult.AddError("Member not assigned");

            return validationResult;
        }

        /// <summary>
        /// A null Disabled is not treated as already enabled. Re-enabling is refused while any
        /// ancestor up to the root is disabled, so no node is active beneath a disabled one.
        /// </summary>
        public ValidationResult ValidateEnable()
        {
            var validationResult = new ValidationResult();

            if (Disabled == false)
                validationResult.AddError("Organisation already enabled");

            var ancestor = Ancestor;
            while (ancestor != null)
            {
                if (ancestor.Disabled == true)
                {
                    validationResult.AddError("At least one ancestor is still disabled");
                    break;
                }
                ancestor = ancestor.Ancestor;
            }

            return validationResult;
        }

        public ValidationResult ValidateDisable()
        {
            var validationResult = new ValidationResult();

            if (Disabled == true)
                validationResult.AddError("Organisation already disabled");

            return validationResult;
        }

        /// <summary>
        /// Copies the entity's own Id into RootId, making this node the top of its tree; Id must
        /// hold its value by then for children added later to inherit it.
        /// </summary>
        public void IsRoot()
        {
            RootId = Id;
        }

        public void Enable()
        {
            Disabled = false;
            DisabledDate = null;
        }

        /// <summary>
        /// The flag is set through Traverse on the nodes it visits from this one; DateTime.Now is
        /// read on each visit, so the stamps may differ slightly.
        /// </summary>
        public void Disable()
        {
            this.Traverse(o =>
            {
                o.Disabled = true;
                o.DisabledDate = DateTime.Now;
            });
        }

        /// <summary>
        /// Assumes ValidateAddDescendant passed. The child takes the next Sort among its new
        /// siblings: with sorts 1 and 4 it gets 5. With no siblings, Max over the nullable sorts
        /// gives null, GetValueOrDefault turns that into 0, and the child gets 1.
        /// </summary>
        public Organisation AddDescendant(Organisation descendant)
        {
            descendant.Ancestor = this;
            descendant.RootId = RootId;
            descendant.Root = Root;
            descendant.Sort = Descendants.Max(d => d.Sort).GetValueOrDefault() + 1;
            descendant.ProjectId = ProjectId;

            Descendants.Add(descendant);
            return descendant;
        }

        public Organisation RebaseDescendant(Organisation descendant)
        {
            // Requires a current Ancestor. The node leaves its old parent's Descendants before
            // being added here, and ValidateRebaseDescendant is expected to have passed.
            descendant.Ancestor.Descendants.Remove(descendant);
            // The sort is computed before the node is linked to this parent (EF's proxies then
            // already count it among the Descendants), so its own old sort does not count.
            descendant.Sort = Descendants.Max(d => d.Sort).GetValueOrDefault() + 1;
            descendant.Ancestor = this;
            // RootId and Root are rewritten through Traverse so the moved subtree joins its new
            // tree. ProjectId is set only on the moved node, which the validator already required
            // to match.
            descendant.Traverse(d =>
            {
                d.RootId = RootId;
                d.Root = Root;
            });
            descendant.ProjectId = ProjectId;

            Descendants.Add(descendant);
            return descendant;
        }

        /// <summary>
        /// The resource must belong to this project and must not already be linked, with links
        /// matched by Resource.Equals.
        /// </summary>
        public ValidationResult ValidateAddResource(Resource resource)
        {
            ValidationResult validationResult = new ValidationResult();

            if (resource.ProjectId != ProjectId)
                validationResult.AddError("Resource ProjectId inconsistency");
            if (Resources.Any(r => r.Resource.Equals(resource)))
                validationResult.AddError("Resource already assigned");

            return validationResult;
        }

        public ValidationResult ValidateRemoveResource(Resource resource)
        {
            ValidationResult validationResult = new ValidationResult();

            if (!Resources.Any(r => r.Resource.Equals(resource)))
                validationResult.AddError("Resource not assigned");

            return validationResult;
        }

        public OrganisationResource AddResource(Resource resource, DateTime? openingDate, DateTime? closingDate, DateTime? desiredEndDate)
        {
            // Sort follows the same max-plus-one rule as AddDescendant; CreationDate is the
            // current time, and the three other dates are stored as given, null included.
            var organisationResource = new OrganisationResource
            {
                Sort = Resources.Max(d => d.Sort).GetValueOrDefault() + 1,
                Organisation = this,
                OrganisationId = Id,
                CreationDate = DateTime.Now,
                ClosingDate = closingDate,
                DesiredEndDate = desiredEndDate,
                OpeningDate = openingDate,
                Resource = resource,
                ResourceId = resource.Id
            };

            Resources.Add(organisationResource);
            return organisationResource;
        }

        public OrganisationResource RemoveResource(Resource resource)
        {
            // First throws when no link matches, so ValidateRemoveResource should pass beforehand;
            // only the first matching link is removed.
            var organisationResource = Resources.First(p => p.Resource.Equals(resource));
            Resources.Remove(organisationResource);
            return organisationResource;
        }

        public OrganisationProjectMember AddProjectMember(ProjectMember projectMember, int role)
        {
            var organisationProjectMember = new OrganisationProjectMember
            {
                ProjectMember = projectMember,
                ProjectMemberId = projectMember.Id,
                Organisation = this,
                OrganisationId = Id,
                Role = role,
                CreationDate = DateTime.Now,
            };

            ProjectMembers.Add(organisationProjectMember);
            return organisationProjectMember;
        }

        public OrganisationProjectMember RemoveProjectMember(ProjectMember projectMember)
        {
            // Unlike the validators, which use ProjectMember.Equals, this matches links by
            // MemberId; First throws if none matches.
            var organisationProjectMember = ProjectMembers.First(p => p.ProjectMember.MemberId == projectMember.MemberId);
            ProjectMembers.Remove(organisationProjectMember);
            return organisationProjectMember;
        }
    }
}
