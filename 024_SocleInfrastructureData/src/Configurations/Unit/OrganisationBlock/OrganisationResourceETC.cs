/*
 * Maps links between organisations and resources onto the OrganisationIdea table. The composite
 * key lets each resource link to an organisation at most once. Unlike ListIdea, this table stores
 * a sort order and opening, closing and desired end dates.
 */
using System.Data.Entity.ModelConfiguration;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Socle.DomainModel.Content.ResourceBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.OrganisationBlock
{
    public class OrganisationResourceETC : EntityTypeConfiguration<OrganisationResource>
    {
        public OrganisationResourceETC()
        {
            ToTable("OrganisationIdea");


            HasKey(c => new { c.OrganisationId, c.ResourceId });
            Property(c => c.OrganisationId).HasColumnName("OrganisationId");
            Property(c => c.ResourceId).HasColumnName("IdeaId");
            Property(c => c.Sort).HasColumnName("Sort").IsOptional();
            Property(c => c.OpeningDate).HasColumnName("OpeningDate").IsOptional();
            Property(c => c.ClosingDate).HasColumnName("ClosingDate").IsOptional();
            Property(c => c.CreationDate).HasColumnName("CreationDate").IsRequired();
            // DesiredEndDate is required, so every row must carry it. Opening and closing dates
            // may stay empty.
            Property(c => c.DesiredEndDate).HasColumnName("DesiredEndDate").IsRequired();
            Property(c => c.AssignerId).HasColumnName("AssignerId").IsOptional();

            this.HasOptional(c => c.Assigner).WithMany().HasForeignKey(c => c.AssignerId).WillCascadeOnDelete(false);
            // Deleting a resource does not cascade here, so its organisation links must be removed
            // first. The optional assigner link never cascades either.
            this.HasRequired(c => c.Resource).WithMany().HasForeignKey(c => c.ResourceId).WillCascadeOnDelete(false);
        }
    }
}
