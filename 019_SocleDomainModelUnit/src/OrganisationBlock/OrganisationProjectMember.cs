/*
 * Links one project member to one organisation with a numeric role and a creation time.
 * Organisation.AddProjectMember fills both foreign-key ids from the linked entities, and Validate
 * requires them.
 */
using System;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;
using Seedwork.DomainModel.Business;

namespace Socle.DomainModel.Unit.OrganisationBlock
{
    public class OrganisationProjectMember : Entity<OrganisationProjectMember>
    {
        public virtual int? ProjectMemberId { get; set; }
        public virtual ProjectMember ProjectMember { get; set; }
        public virtual int? OrganisationId { get; set; }
        public virtual Organisation Organisation { get; set; }
        public virtual int? Role { get; set; }
        public virtual DateTime? CreationDate { get; set; }

        public OrganisationProjectMember()
        {
        }

        /// <summary>
        /// Only the two ids are checked here; Role and CreationDate may be null.
        /// </summary>
        public ValidationResult Validate()
        {
            var validationResult = new ValidationResult();

            if (!ProjectMemberId.HasValue)
                validationResult.AddError("ProjectMemberId missing");
            if (!OrganisationId.HasValue)
                validationResult.AddError("OrganisationId missing");

            return validationResult;
        }
    }
}
