/*
 * Maps the Tag hierarchy into a single Tag table. The is_category and is_system flag columns tell
 * the three tag kinds apart, and all kinds share the key and the common columns.
 */
using System;
using Socle.DomainModel.Structure.TagBlock;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Socle.Infrastructure.Data.Configurations.Structure.TagBlock
{
    public class TagETC : EntityTypeConfiguration<Tag>
    {
        public TagETC()
        {
            this.ToTable("Tag");
            // The flag pairs pick the subtype when rows are read and are written on insert:
            // is_category 1 with is_system 0 is a CtgTag, 0 and 0 is a KeywordTag, and 0 and 1 is
            // a SysTag; no type is mapped for 1 and 1.
            this.Map<CtgTag>(m => { m.ToTable("Tag"); m.Requires("is_category").HasValue(1); m.Requires("is_system").HasValue(0); });
            this.Map<KeywordTag>(m => { m.ToTable("Tag"); m.Requires("is_category").HasValue(0); m.Requires("is_system").HasValue(0);});
            this.Map<SysTag>(m => { m.ToTable("Tag"); m.Requires("is_category").HasValue(0); m.Requires("is_system").HasValue(1); });

            // Primary Key
            this.HasKey(c => c.Id);

            // Identity key, filled by the database when the context saves.
            this.Property(c => c.Id).HasColumnName("tag_id").HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            this.Property(c => c.ProjectId).HasColumnName("project_id").IsRequired();
            this.Property(c => c.Label).HasColumnName("label").HasMaxLength(120).IsRequired();
            this.Property(c => c.CreationDate).HasColumnName("cdate").IsRequired();
            this.Property(c => c.Weight).HasColumnName("weight").IsRequired();
            this.Property(c => c.Sort).HasColumnName("sortcat").IsOptional();
            this.Property(c => c.ExternalId).HasColumnName("ext_id").HasMaxLength(50).IsOptional();
            this.Property(c => c.Illustration).HasColumnName("illustration").HasMaxLength(255).IsOptional();
            this.Property(c => c.Description).HasColumnName("descr").IsOptional();
        }
    }
}
