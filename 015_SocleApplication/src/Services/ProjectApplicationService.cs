/*
 * Runs use cases on projects: reading a project or one of its members, searching, creating and
 * updating projects, and linking features, members and managers to them. Most writes follow one
 * order. They load the project by id and raise a DATA_NOT_FOUND business exception if it is
 * missing, then load and check the other party the same way. The domain object validates the
 * change and throws on errors, the change is applied, and Commit is called once on the shared unit
 * of work. ProjectAdapter converts between DTOs and domain objects in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using Socle.Contract.ProjectBlock;
using Socle.DomainModel.Core.MemberBlock;
using Socle.DomainModel.Structure.FeatureBlock;
using Socle.DomainModel.Core.ProjectBlock;
using Socle.Application.Adapters;
using Seedwork.Infrastructure.Data;
using Socle.DomainModel.Structure.AppConfigurationBlock;
using Seedwork.DomainModel.Business;
using Seedwork.CrossCutting.Extensions;

namespace Socle.Application.Services
{
    public class ProjectApplicationService : IProjectService
    {
        #region Private properties
        private readonly IMemberRepository _memberRepository;
        private readonly IFeatureRepository _featureRepository;
        private readonly IAppConfigurationRepository _appConfigurationRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly ProjectAdapter _projectAdapter;
        private readonly IUnitOfWork _unitOfWork; 
        #endregion
        #region Constructor
	    public ProjectApplicationService(IMemberRepository memberRepository, IFeatureRepository featureRepository, IAppConfigurationRepository appConfigurationRepository, IProjectRepository projectRepository, ProjectAdapter projectAdapter, IUnitOfWork unitOfWork)
        {
            _memberRepository = memberRepository;
            _featureRepository = featureRepository;
            _appConfigurationRepository = appConfigurationRepository;
            _projectRepository = projectRepository;
            _projectAdapter = projectAdapter;
            _unitOfWork = unitOfWork;
	    }
        #endregion
        #region Public methods
        public ProjectDTO GetProjectById(int projectId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            // The entity type name and the searched key are passed along with the error code when
            // the project is null.
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            return _projectAdapter.CreateProjectDTO(project);            
        }
        public ProjectMemberDTO GetProjectMemberById(int projectId, int memberId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            // Members are looked up by member id within this project's ProjectMembers, so a member
            // that exists but is not linked to this project is also reported as not found.
            ProjectMember projectMember = project.ProjectMembers.FirstOrDefault(p=>p.MemberId == memberId);
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", projectId, memberId);
            return _projectAdapter.CreateProjectMemberDTO(projectMember);
        }
        public List<ShortProjectDTO> SearchProject(ProjectSearchDTO searchDTO)
        {
            // A null search DTO raises an argument exception rather than a business one. The
            // adapter then turns the DTO into the domain search that the specification filters on.
            searchDTO.ThrowArgumentExceptionIfNull("searchDTO");
            var spec= ProjectSpecification.SearchProject(_projectAdapter.CreateProjectSearch(searchDTO));
            // ToList runs the search here, so the list is fully built before it is returned.
            return _projectRepository.SearchProject(spec).Select(m => _projectAdapter.CreateShortProjectDTO(m)).ToList();
        }

        public ProjectDTO CreateProject(ShortProjectDTO projectDTO)
        {
            projectDTO.ThrowArgumentExceptionIfNull("projectDTO");
            // A new project must arrive without an Id; a DTO that carries one is rejected as an
            // argument error before the adapter builds anything.
            projectDTO.Id.ThrowArgumentExceptionIfNotNull("Id");
            Project project = _projectAdapter.CreateProject(projectDTO);
            project.Validate().ThrowBusinessExceptionIfError();
            // Commit runs only after validation passes, and the returned DTO is built afterwards
            // from the same project object.
            _unitOfWork.Commit();

            return  _projectAdapter.CreateProjectDTO(project);            
        }

        public void UpdateProject(ShortProjectDTO projectDTO)
        {
            projectDTO.ThrowArgumentExceptionIfNull("projectDTO");
            projectDTO.Id.ThrowArgumentExceptionIfNull("Id");
            Project project = _projectRepository.GetProjectById(projectDTO.Id.Value);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectDTO.Id);
            // The adapter copies the DTO onto the loaded project before validation, so validation
            // checks the project in its updated state.
            _projectAdapter.UpdateProject(projectDTO, project);
            project.Validate().ThrowBusinessExceptionIfError();

            _unitOfWork.Commit();
        }
        public void AddFeature(int projectId, int featureId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            Feature feature = _featureRepository.GetFeatureById(featureId);
            feature.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Feature", featureId);
            // The project decides whether the feature may be added, and any errors throw before
            // AddFeature changes anything.
            project.ValidateAddFeature(feature).ThrowBusinessExceptionIfError();

            project.AddFeature(feature);
            _unitOfWork.Commit();
        }

        public void RemoveFeature(int projectId, int featureId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            Feature feature = _featureRepository.GetFeatureById(featureId);
            feature.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Feature", featureId);
            project.ValidateRemoveFeature(feature).ThrowBusinessExceptionIfError();

            project.RemoveFeature(feature);
            // Besides being unlinked from the project, the feature is also passed to the feature
            // repository's RemoveFeature, and both changes go into the same commit.
            _featureRepository.RemoveFeature(feature);
            _unitOfWork.Commit();

        }

        public void RemoveMember(int projectId, int memberId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            ProjectMember projectMember = project.ProjectMembers.FirstOrDefault(pm =>  pm.MemberId == memberId );            
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", memberId);

            project.ValidateRemoveProjectMember(projectMember).ThrowBusinessExceptionIfError();

            project.RemoveProjectMember(projectMember);
            _unitOfWork.Commit();
        }
        public void UpdateMember(int projectId, int memberId, bool isHidden)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            ProjectMember projectMember = project.ProjectMembers.FirstOrDefault(pm =>  pm.MemberId == memberId );            
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", memberId);

            // Hiding or showing a member has no domain validation; the flag is set on the loaded
            // link and saved by the commit.
            projectMember.IsHidden = isHidden;

            _unitOfWork.Commit();
        }

        public ShortProjectMemberDTO AddMember(int projectId, int memberId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            Member member = _memberRepository.GetMemberById(memberId);
            member.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Member", memberId);
            // The adapter builds a new project-member link from the member, and the link is
            // attached to the project only after both validations pass.
            ProjectMember projectMember = _projectAdapter.CreateProjectMember(member);
            // The project is checked before the link gets its project id, which would already
            // count it among the project's members.
            var validation = project.ValidateAddProjectMember(projectMember);
            projectMember.ProjectId = project.Id;

            (validation + projectMember.Validate()).ThrowBusinessExceptionIfError();

            project.AddProjectMember(projectMember);
            _unitOfWork.Commit();
            // The short DTO is built after the commit from the same link object.
            return _projectAdapter.CreateShortProjectMemberDTO(projectMember);
        }
        public void AddManager(int projectId, int memberId, int managerId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            ProjectMember projectMember = project.ProjectMembers.FirstOrDefault(pm =>  pm.MemberId == memberId );            
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", memberId);
            // The manager must also be a member of this same project, and is looked up in
            // ProjectMembers by member id like the managed member.
            ProjectMember projectMemberManager = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == managerId);            
            projectMemberManager.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", managerId);
            // If memberId and managerId are equal, both lookups return the same link; nothing here
            // rejects that, so only ValidateAddManager decides.
            projectMember.ValidateAddManager(projectMemberManager).ThrowBusinessExceptionIfError();
            projectMember.AddManager(projectMemberManager);
            _unitOfWork.Commit();
        }
        public void RemoveManager(int projectId, int memberId, int managerId)
        {
            Project project = _projectRepository.GetProjectById(projectId);
            project.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "Project", projectId);
            ProjectMember projectMember = project.ProjectMembers.FirstOrDefault(pm =>  pm.MemberId == memberId );            
            projectMember.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", memberId);
            ProjectMember projectMemberManager = project.ProjectMembers.FirstOrDefault(pm => pm.MemberId == managerId);            
            projectMemberManager.ThrowBusinessExceptionIfNull("DATA_NOT_FOUND", "ProjectMember", managerId);
            // Mirrors AddManager: both links must exist in this project, and the managed member
            // validates the removal before RemoveManager runs.
            projectMember.ValidateRemoveManager(projectMemberManager).ThrowBusinessExceptionIfError();
            projectMember.RemoveManager(projectMemberManager);
            _unitOfWork.Commit();

        }
        #endregion

    }
}
