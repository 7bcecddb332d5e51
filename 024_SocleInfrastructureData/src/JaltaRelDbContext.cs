/*
 * Defines the Entity Framework 6 context over the JaltaRelDB connection. It exposes one set per
 * persisted entity, fixes loading and change-tracking behaviour in the constructor, and registers
 * the mapping configuration objects when the model is built. Each repository receives one instance
 * and reaches its tables through these sets. Entities they load, add or remove therefore share
 * this context's tracking and are written together when it is saved. No initializer runs, so the
 * mapped schema must already exist in the database.
 */
using System.Data.Entity;
using Socle.DomainModel.Content.ArticleBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.DomainModel.Core.MemberBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.EventBlock;
using Socle.DomainModel.Course.ResourceTrainingBlock;
using Socle.DomainModel.Course.ScormCourseBlock;
using Socle.DomainModel.Structure.AppConfigurationBlock;
using Socle.DomainModel.Structure.CompetencyBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Socle.DomainModel.Structure.RoleBlock;
using Socle.DomainModel.Structure.TagBlock;
using Socle.DomainModel.Unit.DestinationBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Socle.Infrastructure.Data.Configurations.Content.ArticleBlock;
using Socle.Infrastructure.Data.Configurations.Content.ResourceBlock;
using Socle.Infrastructure.Data.Configurations.Core.MemberBlock;
using Socle.Infrastructure.Data.Configurations.Core.ProjectBlock;
using Socle.Infrastructure.Data.Configurations.Course.ResourceTrainingBlock;
using Socle.Infrastructure.Data.Configurations.Course.ScormCourseBlock;
using Socle.Infrastructure.Data.Configurations.Structure.AppConfigurationBlock;
using Socle.Infrastructure.Data.Configurations.Structure.CompetencyBlock;
using Socle.Infrastructure.Data.Configurations.Structure.FeatureBlock;
using Socle.Infrastructure.Data.Configurations.Structure.RoleBlock;
using Socle.Infrastructure.Data.Configurations.Structure.TagBlock;
using Socle.Infrastructure.Data.Configurations.Unit.DestinationBlock;
using Socle.Infrastructure.Data.Configurations.Unit.OrganisationBlock;

// Socle.Infrastructure.Data.JaltaRelDbContext

namespace Socle.Infrastructure.Data
{
    /// <summary>
    /// A DbContext instance is not thread-safe, so one instance should serve one unit of work and
    /// every repository built on it in that unit.
    /// </summary>
    public class JaltaRelDbContext : DbContext
    {
        #region properties

        /// <summary>
        /// The DbContext base constructor finds these public settable set properties and assigns
        /// them, and each entity type exposed here becomes part of the model even when no
        /// configuration is registered for it below.
        /// </summary>
        public DbSet<Member> Members { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectMember> ProjectMembers { get; set; }

        public DbSet<Organisation> Organisations { get; set; }
        public DbSet<OrganisationProjectMember> OrganisationProjectMembers { get; set; }
        public DbSet<OrganisationResource> OrganisationResources { get; set; }

        public DbSet<AudDestination> AudDestinations { get; set; }
        public DbSet<SysDestination> SysDestinations { get; set; }
        public DbSet<Destination> Destinations { get; set; }
        public DbSet<AudDestinationResource> AudDestinationResources { get; set; }
        public DbSet<DestinationProjectMember> DestinationProjectMembers { get; set; }

        public DbSet<Role> Roles { get; set; }
        public DbSet<Feature> Features { get; set; }
        public DbSet<AppConfiguration> AppConfigurations { get; set; }

        /// <summary>
        /// The property names here differ from the entity types they hold (Ideas holds Resource,
        /// IdeaTags ResourceTag, IdeaExtProps ResourceExtProp), so code must reach those entities
        /// through these names.
        /// </summary>
        public DbSet<Resource> Ideas { get; set; }
        public DbSet<ResourceTag> IdeaTags { get; set; }
        public DbSet<ResourceExtProp> IdeaExtProps { get; set; }

        public DbSet<Article> Articles { get; set; }
        public DbSet<ArticleExtProp> ArticleExtProps { get; set; }

        public DbSet<Event> Events { get; set; }
        public DbSet<EventExtProp> EventExtProps { get; set; }
        /// <summary>
        /// IdeaEvents is the set of EventResource entities.
        /// </summary>
        public DbSet<EventResource> IdeaEvents { get; set; }
        public DbSet<EventRegistration> EventRegistrations { get; set; }

        public DbSet<ResourceTraining> ResourceTrainings { get; set; }
        public DbSet<ResourceTrainingArchived> ResourceTrainingsArchived { get; set; }

        public DbSet<ScormCourse> ScormCourses { get; set; }
        public DbSet<ScormLesson> ScormLessons { get; set; }

        public DbSet<Tag> Tags { get; set; }
        public DbSet<CtgTag> CtgTags { get; set; }
        public DbSet<SysTag> SysTags { get; set; }
        public DbSet<KeywordTag> KeywordTags { get; set; }

        /// <summary>
        /// This is the only set declared virtual, so a class deriving from this context can
        /// override it.
        /// </summary>
        public virtual DbSet<Competency> Competencies { get; set; }
        public DbSet<CompetencyTranslation> CompetenciesTranslations { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Binds to the connection string named JaltaRelDB in the application configuration; the
        /// "name=" form fails at startup if that entry is absent instead of creating a database by
        /// convention.
        /// </summary>
        public JaltaRelDbContext()
            : base("name=JaltaRelDB")
        {
            // Passing null turns off database initialization for this context type, so EF never
            // creates, drops or checks the schema. The setting is static per type, so each
            // constructor call sets the same value again.
            Database.SetInitializer<JaltaRelDbContext>(null);
            
            // With proxies on, DbSet.Create returns a generated subclass of the entity. The
            // repositories' create methods rely on this so that new entities get the same proxy
            // behaviour as queried ones.
            Configuration.ProxyCreationEnabled = true;
            // Virtual navigation properties on proxied entities load on first access by sending a
            // query through this context. Reading one after the context is disposed fails, and
            // looping over many entities issues one query per access.
            Configuration.LazyLoadingEnabled = true;
            // Changes made to tracked entities are found by scanning when SaveChanges, Find, Add
            // and similar calls run, so edits need no explicit state change.
            Configuration.AutoDetectChangesEnabled = true;
            // EF does not run entity validation before saving, so constraint violations only
            // appear as errors from the database during SaveChanges.
            Configuration.ValidateOnSaveEnabled = false;
            
        }

        #endregion

        #region methods

        /// <summary>
        /// Sets with no configuration registered here (events, scorm-independent
        /// extensions, SysDestination and the tag subtypes without their own class) are mapped by
        /// convention or through the configuration of a related type.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF6 builds the model once per context type in an application domain and caches it,
            // so this method runs on first use, not for every instance.
            base.OnModelCreating(modelBuilder);

            // Each object added here carries the mapping for one entity type; changes to these
            // mappings take effect only when the model is built again, that is after a restart.
            modelBuilder.Configurations.Add(new MemberETC());
            modelBuilder.Configurations.Add(new ProjectETC());
            modelBuilder.Configurations.Add(new ProjectMemberETC());

            modelBuilder.Configurations.Add(new OrganisationETC());
            modelBuilder.Configurations.Add(new OrganisationProjectMemberETC());
            modelBuilder.Configurations.Add(new OrganisationResourceETC());

            modelBuilder.Configurations.Add(new AudDestinationETC());
            modelBuilder.Configurations.Add(new DestinationETC());
            modelBuilder.Configurations.Add(new AudDestinationResourceETC());
            modelBuilder.Configurations.Add(new DestinationProjectMemberETC());

            modelBuilder.Configurations.Add(new RoleETC());
            modelBuilder.Configurations.Add(new FeatureETC());
            modelBuilder.Configurations.Add(new AppConfigurationETC());

            modelBuilder.Configurations.Add(new ResourceETC());
            modelBuilder.Configurations.Add(new ResourceTagETC());
            modelBuilder.Configurations.Add(new ResourceExtPropETC());

            modelBuilder.Configurations.Add(new ArticleETC());
            modelBuilder.Configurations.Add(new ArticleExtPropETC());
            
            modelBuilder.Configurations.Add(new ResourceTrainingETC());
            modelBuilder.Configurations.Add(new ResourceTrainingArchivedETC());

            modelBuilder.Configurations.Add(new TagETC());
            modelBuilder.Configurations.Add(new CtgTagETC());

            modelBuilder.Configurations.Add(new CompetencyETC());
            modelBuilder.Configurations.Add(new CompetencyTranslationETC());

            modelBuilder.Configurations.Add(new ScormCourseETC());
            modelBuilder.Configurations.Add(new ScormLessonETC());
        }

        #endregion
    }
}
