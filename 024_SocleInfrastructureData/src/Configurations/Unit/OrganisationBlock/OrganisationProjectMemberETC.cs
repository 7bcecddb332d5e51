/*
 * Maps links between project members and organisations onto the PMemberOrganisation table. Both id
 * columns are passed to the IsUnique extension under one index name, and deleting a project member
 * does not cascade to these rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Seedwork.Infrastructure.EF.Extensions;

namespace Socle.Infrastructure.Data.Configurations.Unit.OrganisationBlock
{
    public class OrganisationProjectMemberETC : EntityTypeConfiguration<OrganisationProjectMember>
    {
        public OrganisationProjectMemberETC()
        {
            ToTable("PMemberOrganisation");

            this.HasKey(c => c.Id);
            this.Property(c => c.Id).HasColumnName("pmorg_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // pm_id and org_id share the index name IX_ProjectMember_Organisation at positions 0
            // and 1. This groups the two columns into one index rather than giving each column its
            // own.
            this.Property(c => c.ProjectMemberId).HasColumnName("pm_id").IsRequired().IsUnique("IX_ProjectMember_Organisation", 0);
            this.Property(c => c.OrganisationId).HasColumnName("org_id").IsRequired().IsUnique("IX_ProjectMember_Organisation", 1);
            this.Property(c => c.Role).HasColumnName("Role").IsOptional();
            this.Property(c => c.CreationDate).HasColumnName("Cdate").IsOptional();

            this.HasRequired(c => c.ProjectMember).WithMany().HasForeignKey(c => c.ProjectMemberId).WillCascadeOnDelete(false);
        }
    }
}
