/*
 * Builds a single, process-wide Unity container that maps each service contract to its application
 * service, repository and adapter, and gives callers child containers of it. CreateChildContainer
 * is the only entry point. The first call fills the static ParentContainer under SyncRoot and then
 * raises ParentContainerReady. Later calls see the flag, skip the lock and only create a child.
 * Because a child container inherits every registration, services resolve their contract from the
 * child, and hierarchical registrations get one instance per child.
 */
using System;
using Unity;
using Unity.Lifetime;
using Socle.Application.Services;
using Socle.Contract.MemberBlock;
using Socle.DomainModel.Core.MemberBlock;
using Socle.Infrastructure.Data;
using Socle.Infrastructure.Data.Repositories.Core;
using Seedwork.Infrastructure.Data;
using Seedwork.Infrastructure.EF;
using Socle.Application.Adapters;
using Socle.Contract.ProjectBlock;
using Socle.Contract.ResourceTrainingBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.DomainModel.Course.ResourceTrainingBlock;
using Socle.Infrastructure.Data.Repositories.Course;
using Socle.Contract.OrganisationBlock;
using Socle.DomainModel.Unit.DestinationBlock;
using Socle.DomainModel.Unit.OrganisationBlock;
using Socle.Infrastructure.Data.Repositories.Unit;
using Socle.Contract.DestinationBlock;
using Socle.Contract.TagBlock;
using Socle.DomainModel.Structure.CompetencyBlock;
using Socle.DomainModel.Structure.TagBlock;
using Socle.Infrastructure.Data.Repositories.Structure;
using Socle.Contract.CompetencyBlock;
using Socle.Contract.ResourceBlock;
using Socle.DomainModel.Content.ResourceBlock;
using Socle.Infrastructure.Data.Repositories.Content;
using Socle.Contract.ArticleBlock;
using Socle.DomainModel.Content.ArticleBlock;
using Socle.Contract.EventBlock;
using Socle.DomainModel.Course.EventBlock;
using Socle.Contract.FeatureBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Socle.Contract.AppConfigurationBlock;
using Socle.DomainModel.Structure.AppConfigurationBlock;

namespace Socle.DistributedService
{
    /// <summary>
    /// Unity Factory
    /// </summary>
    public static class UnityFactory
    {
        #region Instance fields

        /// <summary>
        /// A private object used only as the lock target, so code outside this class cannot take
        /// the same lock and block the first build.
        /// </summary>
        private static readonly Object SyncRoot = new Object();

        /// <summary>
        /// Stays null until the first caller enters the lock. It is written only inside that lock
        /// and is never reset, so the registrations run at most once per process.
        /// </summary>
        private static IUnityContainer ParentContainer = null;

        /// <summary>
        /// Volatile, so a thread that reads true without the lock also sees every registration
        /// written before the flag was set.
        /// </summary>
        private static volatile bool ParentContainerReady = false;

        #endregion

        #region Methods

        /// <summary>
        /// Creates the child container.
        /// </summary>
        /// <returns></returns>
        public static IUnityContainer CreateChildContainer()
        {
            //Instantiate parent container if it is null
            if (!ParentContainerReady)
            {
                // Double-checked locking: the unlocked ready-flag test keeps the common path lock-free,
                // and this lock makes sure only one thread builds and registers the parent
                // container.
                lock (SyncRoot)
                {
                    // Second check under the lock. A thread that waited while another thread built
                    // the container finds it non-null and goes on to create a child without
                    // registering anything again.
                    if (ParentContainer == null)
                    {
                        // The container is assigned before its registrations run, so the ready
                        // flag is only set once all of them have completed.
                        ParentContainer = new UnityContainer();

                        #region Dal

                        // The hierarchical lifetime gives each child container its own
                        // JaltaRelDbContext, shared by everything resolved from that child and
                        // disposed with it. Two children never share a context.
                        ParentContainer.RegisterType<JaltaRelDbContext>(new HierarchicalLifetimeManager());
                        // No lifetime manager is given, so each resolve builds a new unit of work.
                        // Any JaltaRelDbContext it takes comes from the hierarchical registration
                        // above.
                        ParentContainer.RegisterType<IUnitOfWork, EFUnitOfWork<JaltaRelDbContext>>();

                        #endregion

                        #region Core

                        #region Member

                        // Each block follows one pattern: repository interface to implementation,
                        // then domain service and adapter as concrete types, then the contract
                        // interface mapped to its application service. Without a lifetime manager,
                        // every type here is transient.
                        ParentContainer.RegisterType<IMemberRepository, MemberRepository>();
                        ParentContainer.RegisterType<MemberDomainService>();
                        ParentContainer.RegisterType<MemberAdapter>();
                        ParentContainer.RegisterType<IMemberService, MemberApplicationService>();

                        #endregion

                        #region Project

                        ParentContainer.RegisterType<IProjectRepository, ProjectRepository>();
                        ParentContainer.RegisterType<ProjectDomainService>();
                        ParentContainer.RegisterType<ProjectAdapter>();
                        ParentContainer.RegisterType<IProjectService, ProjectApplicationService>();

                        #endregion

                        #endregion

                        #region Course

                        #region ResourceTraining

                        // This block has no domain service, only repository, adapter and
                        // application service.
                        ParentContainer.RegisterType<IResourceTrainingRepository, ResourceTrainingRepository>();
                        ParentContainer.RegisterType<ResourceTrainingAdapter>();
                        ParentContainer.RegisterType<IResourceTrainingService, ResourceTrainingApplicationService>();
                        // Registration order does not matter. Types are only built at Resolve
                        // time, after ReadyFlag is set, so the archived repository can follow the
                        // service that may need it.
                        ParentContainer.RegisterType<IResourceTrainingArchivedRepository, ResourceTrainingArchivedRepository>();
                                                
                        #endregion

                        #endregion

                        #region Unit

                        #region Organisation

                        // The Organisation contract interfaces map to the Unit-layer repository
                        // and application service.
                        ParentContainer.RegisterType<IOrganisationRepository, OrganisationRepository>();
                        ParentContainer.RegisterType<OrganisationDomainService>();
                        ParentContainer.RegisterType<OrganisationAdapter>();
                        ParentContainer.RegisterType<IOrganisationService, OrganisationApplicationService>();

                        #endregion

                        #region Destination

                        // Destination has no domain service, so the block holds only repository,
                        // adapter and application service.
                        ParentContainer.RegisterType<IDestinationRepository, DestinationRepository>();
                        ParentContainer.RegisterType<DestinationAdapter>();
                        ParentContainer.RegisterType<IDestinationService, DestinationApplicationService>();

                        #endregion

                        #endregion

                        #region Structure

                        #region Tag

                        ParentContainer.RegisterType<ITagRepository, TagRepository>();
                        ParentContainer.RegisterType<ResourceAdapter>();
                        // TagService resolves ITagService here and passes every call to this
                        // TagApplicationService through InvokeService, keyed on the same method
                        // signatures.
                        ParentContainer.RegisterType<ITagService, TagApplicationService>();

                        #endregion

                        #region Competency

                        // Competency follows the three-part pattern with no domain service.
                        ParentContainer.RegisterType<ICompetencyRepository, CompetencyRepository>();
                        ParentContainer.RegisterType<CompetencyAdapter>();
                        ParentContainer.RegisterType<ICompetencyService, CompetencyApplicationService>();

                        #endregion

                        #endregion

                        #region Content

                        #region Resource

                        // Resource contracts map to the Content-layer repository and application
                        // service.
                        ParentContainer.RegisterType<IResourceRepository, ResourceRepository>();
                        ParentContainer.RegisterType<ResourceAdapter>();
                        ParentContainer.RegisterType<IResourceService, ResourceApplicationService>();

                        #endregion

                        #region Article

                        // Article uses the full four-part pattern, including ArticleDomainService.
                        ParentContainer.RegisterType<IArticleRepository, ArticleRepository>();
                        ParentContainer.RegisterType<ArticleDomainService>();
                        ParentContainer.RegisterType<ArticleAdapter>();
                        ParentContainer.RegisterType<IArticleService, ArticleApplicationService>();

                        #endregion

                        #endregion

                        #region Course

                        #region Event

                        // Event types come from the Course domain namespace.
                        ParentContainer.RegisterType<IEventRepository, EventRepository>();
                        ParentContainer.RegisterType<EventDomainService>();
                        ParentContainer.RegisterType<EventAdapter>();
                        ParentContainer.RegisterType<IEventService, EventApplicationService>();

                        #endregion

                        #region Feature

                        // Feature follows the three-part pattern with no domain service.
                        ParentContainer.RegisterType<IFeatureRepository, FeatureRepository>();
                        ParentContainer.RegisterType<FeatureAdapter>();
                        ParentContainer.RegisterType<IFeatureService, FeatureApplicationService>();

                        #endregion

                        #endregion

                        #region Organisation

                        // The OrganizationResource types keep their own spelling and are separate
                        // from the Organisation block above.
                        ParentContainer.RegisterType<IOrganizationResourceRepository, OrganizationResourceRepository>();
                        ParentContainer.RegisterType<OrganizationResourceAdapter>();
                        ParentContainer.RegisterType<IOrganizationResourceService, OrganizationResourceApplicationService>();

                        #endregion

                        #region AppConfiguration
                        // AppConfiguration is the last block registered before the ready flag is
                        // raised.
                        ParentContainer.RegisterType<IAppConfigurationRepository, AppConfigurationRepository>();
                        ParentContainer.RegisterType<AppConfigurationAdapter>();
                        ParentContainer.RegisterType<IAppConfigurationService, AppConfigurationApplicationService>();
                        #endregion

                        // Set only after every registration above has returned, so no thread can
                        // skip the lock and see a partly filled container.
                        ParentContainerReady = true;
                    }
                }
            }

            // Each call returns a new child that shares the parent's registrations. Disposing the
            // child ends the hierarchical DbContext instances it created, while the parent lives
            // for the whole process.
            return ParentContainer.CreateChildContainer();
        }

        #endregion
    }
}
