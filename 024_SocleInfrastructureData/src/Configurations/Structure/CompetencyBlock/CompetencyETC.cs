/*
 * Maps the Competency entity and its per-culture translations onto the Competencies and
 * CompetenciesTranslation tables with Entity Framework code-first configuration. The two classes
 * meet at the one-to-many link, where each translation row points back to its competency through
 * competencies_id.
 */
using Socle.DomainModel.Structure.CompetencyBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Structure.CompetencyBlock
{
    public class CompetencyETC : EntityTypeConfiguration<Competency>
    {
        public CompetencyETC()
        {
            this.ToTable("Competencies");

            // Primary Key
            this.HasKey(c => c.Id);

            // The database generates the key on insert, so a new Competency has no usable Id until
            // the context saves it.
            this.Property(c => c.Id).HasColumnName("Competencies_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.ProjectId).HasColumnName("project_id").IsOptional();
            this.Property(c => c.Label).HasColumnName("label").HasMaxLength(120).IsOptional();
            this.Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            this.Property(c => c.Description).HasColumnName("descr").IsOptional();
            this.Property(c => c.ExternalId).HasColumnName("ext_id").IsOptional();

            // Configure a OneToMany relation CompetencyTranslation
            this.HasMany(c => c.Translations).WithRequired(c => c.Competency).HasForeignKey(cc => cc.EntityId).WillCascadeOnDelete(true);
        }
    }

    public class CompetencyTranslationETC : EntityTypeConfiguration<CompetencyTranslation>
    {
        public CompetencyTranslationETC()
        {
            this.ToTable("CompetenciesTranslation");

            // Primary Key
            this.HasKey(c => c.Id);

            this.Property(c => c.Id).HasColumnName("translation_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Required because each translation must belong to a competency; deleting a competency
            // cascades to its translation rows, so translations never outlive their owner.
            this.Property(c => c.EntityId).HasColumnName("competencies_id").IsRequired();
            // Holds the culture code, must be set on every translation and is capped at 50
            // characters.
            this.Property(c => c.Culture).HasColumnName("lng").HasMaxLength(50).IsRequired();
            this.Property(c => c.Label).HasColumnName("label").HasMaxLength(120).IsOptional();
            this.Property(c => c.Description).HasColumnName("descr").IsOptional();
        }
    }
}
