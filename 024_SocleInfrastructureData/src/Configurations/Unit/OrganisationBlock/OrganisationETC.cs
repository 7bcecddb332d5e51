/*
 * Maps Organisation to its table as a tree within a project. Each row may point to a parent
 * through parent_org and to a top-level node through root_org, and neither self-reference
 * cascades. It also links an optional Destination through ListId. Its ProjectMembers and Resources
 * require an organisation, so deleting one deletes them too.
 */
using Socle.DomainModel.Unit.OrganisationBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using Socle.DomainModel.Unit.DestinationBlock;

namespace Socle.Infrastructure.Data.Configurations.Unit.OrganisationBlock
{
	
	public class OrganisationETC : EntityTypeConfiguration<Organisation>
	{
		public OrganisationETC()
		{
			
			ToTable("Organisation");

			HasKey(c => c.Id); // primary key

			Property(c => c.Id).HasColumnName("org_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity); // primary key
			Property(c => c.ProjectId).HasColumnName("project_id").IsRequired();
			Property(c => c.Label).HasColumnName("label").HasMaxLength(200).IsRequired(); 

			Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
 
			// Example: a top-level organisation A has a null parent_org, and a child B stores A's
			// id here and is listed in A.Descendants.
			Property(c => c.AncestorId).HasColumnName("parent_org").IsOptional(); // self referencing

			Property(c => c.Sort).HasColumnName("sortorg").IsOptional(); // a sort number for sibling

			Property(c => c.RootId).HasColumnName("root_org").IsOptional(); // self referencing
			 
			Property(c => c.ExternalId).HasMaxLength(200).HasColumnName("ext_id").IsOptional();
			Property(c => c.Illustration).HasMaxLength(255).HasColumnName("illustration").IsOptional();
			Property(c => c.Description).HasColumnName("descr").IsOptional();
			Property(c => c.Disabled).HasColumnName("disabled").IsOptional();
			Property(c => c.DisabledDate).HasColumnName("ddate").IsOptional();

			Property(c => c.Address)
				.HasColumnName("Address")
				.IsOptional();

			// ListId is both a mapped column and the foreign key of the optional Destination link
			// below, which has no inverse collection.
			Property(c => c.ListId)
				.HasColumnName("ListId")
				.IsOptional();

			// Because this link does not cascade, deleting a Destination that rows still reference
			// fails on the foreign key instead of removing those organisations. The same holds for
			// a root or parent.
			HasOptional(c => c.Destination)
			.WithMany()
			.HasForeignKey(c => c.ListId)
			.WillCascadeOnDelete(false);

			// root
			HasOptional(c => c.Root)
				.WithMany()
				.HasForeignKey(c => c.RootId)
				.WillCascadeOnDelete(false);

			// descendants
			HasOptional(c => c.Ancestor)
				.WithMany(c => c.Descendants)
				.HasForeignKey(c => c.AncestorId)
				.WillCascadeOnDelete(false);

			HasMany(c => c.ProjectMembers)
				.WithRequired(pm => pm.Organisation)
				.HasForeignKey(cc => cc.OrganisationId)
				.WillCascadeOnDelete(true);

			HasMany(c => c.Resources)
				.WithRequired(pm => pm.Organisation)
				.HasForeignKey(cc => cc.OrganisationId)
				.WillCascadeOnDelete(true);
		} 	
	}
}
