/*
 * Maps ProjectMember, the row that ties one Member to one Project, to the ProjectMember table. It
 * configures a cascading one-to-many link to extension properties and a required link to Member.
 * That Member link does not cascade, so deleting a Member still referenced here is refused by the
 * foreign key. It also maps a many-to-many between the Managed and Managers collections through
 * the ProjectMemberManager join table.
 */
using Socle.DomainModel.Core.ProjectBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;
using Socle.DomainModel.Core.MemberBlock;

namespace Socle.Infrastructure.Data.Configurations.Core.ProjectBlock
{
    public class ProjectMemberETC : EntityTypeConfiguration<ProjectMember>
    {
        public ProjectMemberETC()
        {
            ToTable("ProjectMember");

            HasKey(pk => pk.Id);

            // The database generates pm_id, and PMExtProp rows reference it through their own
            // pm_id column.
            Property(c => c.Id).HasColumnName("pm_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            Property(c => c.ProjectId).HasColumnName("project_id").IsRequired();

            // member_id is also the foreign key of the required Member relationship configured
            // below.
            Property(c => c.MemberId).HasColumnName("member_id").IsRequired();

            // A ProjectMember can have one or more ProjectMemberExtProps

            HasMany(c => c.ExtProps)
                .WithRequired(pm => pm.ProjectMember)
                .HasForeignKey(cc => cc.ProjectMemberId)
                .WillCascadeOnDelete(true);

            // A ProjectMember has 1 Member
            HasRequired(pc => pc.Member)
                .WithMany()
                .HasForeignKey(pc => pc.MemberId)
                .WillCascadeOnDelete(false);

            Property(c => c.DisabledDate).HasColumnName("ddate").IsOptional();

            Property(c => c.Disabled).HasColumnName("disabled").IsOptional();

            Property(c => c.CreationDate).HasColumnName("cdate").IsOptional();

            Property(c => c.EmailNotification).HasColumnName("notification").IsOptional();

            Property(c=>c.Sort).HasColumnName("sorder").IsOptional();

            Property(c => c.IsHidden).HasColumnName("isHidden").IsOptional();

            // Each join row pairs ManagerId, the key of the ProjectMember whose Managed collection
            // holds the entry, with ProjectMemberId, the key of the entity in that collection.
            // Managers reads the same rows from the other side.
            HasMany(c => c.Managed).WithMany(p => p.Managers).Map(
                m =>
                    {
                        m.ToTable("ProjectMemberManager");
                        m.MapLeftKey("ManagerId");
                        m.MapRightKey("ProjectMemberId");
                    });
        }
    }
}
