/*
 * Serves the project contract as a thin relay. The constructor resolves an IProjectService
 * implementation from the child Unity container. Each method passes the matching inner method and
 * its arguments to the inherited InvokeService, returning its result where the contract has one.
 */
using log4net;
using Unity;
using Socle.Contract.ProjectBlock;
using System.Collections.Generic;
using System.ServiceModel;

namespace Socle.DistributedService
{
    public class ProjectService : AbstractDistributedService, IProjectService
    {
        private readonly IProjectService _projectService;

        static ProjectService()
        {
            Logger = LogManager.GetLogger(typeof(ProjectService));
        }

        public ProjectService()
            : base()
        {
            // Depends on the base constructor having built _childContainer; a resolution failure
            // propagates out of this constructor.
            _projectService = _childContainer.Resolve<IProjectService>();
        }

        public ProjectDTO GetProjectById(int projectId)
        {
            return InvokeService<int, ProjectDTO>(_projectService.GetProjectById, projectId);
        }

        public List<ShortProjectDTO> SearchProject(ProjectSearchDTO searchDTO)
        {
            return InvokeService<ProjectSearchDTO, List<ShortProjectDTO>>(_projectService.SearchProject, searchDTO);
        }

        public ProjectMemberDTO GetProjectMemberById(int projectId, int memberId)
        {
            // Both type arguments before the result are int, so projectId then memberId must keep
            // the inner method's parameter order; a swap would still compile.
            return InvokeService<int, int, ProjectMemberDTO>(_projectService.GetProjectMemberById, projectId, memberId);
        }

        public ProjectDTO CreateProject(ShortProjectDTO projectDTO)
        {
            return InvokeService<ShortProjectDTO, ProjectDTO>(_projectService.CreateProject, projectDTO);
        }

        public void UpdateProject(ShortProjectDTO projectDTO)
        {
            InvokeService<ShortProjectDTO>(_projectService.UpdateProject, projectDTO);
        }

        public void AddFeature(int projectId, int featureId)
        {
            InvokeService<int, int>(_projectService.AddFeature, projectId, featureId);
        }

        public void RemoveFeature(int projectId, int featureId)
        {
            InvokeService<int, int>(_projectService.RemoveFeature, projectId, featureId);
        }

        public ShortProjectMemberDTO AddMember(int projectId, int memberId)
        {
            // Returns the ShortProjectMemberDTO from the inner call, not a full ProjectMemberDTO
            // as GetProjectMemberById does.
            return InvokeService<int, int, ShortProjectMemberDTO>(_projectService.AddMember, projectId, memberId);
        }

        public void RemoveMember(int projectId, int memberId)
        {
            InvokeService<int, int>(_projectService.RemoveMember, projectId, memberId);
        }

        public void UpdateMember(int projectId, int memberId, bool isHidden)
        {
            // The bool type argument matches isHidden, which is forwarded as given.
            InvokeService<int, int, bool>(_projectService.UpdateMember, projectId, memberId, isHidden);
        }

        public void AddManager(int projectId, int memberId, int managerId)
        {
            // All three ids are ints, so the order projectId, memberId, managerId must match the
            // inner AddManager exactly; the compiler cannot catch a swap.
            InvokeService<int, int, int>(_projectService.AddManager, projectId, memberId, managerId);
        }

        public void RemoveManager(int projectId, int memberId, int managerId)
        {
            InvokeService<int, int, int>(_projectService.RemoveManager, projectId, memberId, managerId);
        }
    }
}
