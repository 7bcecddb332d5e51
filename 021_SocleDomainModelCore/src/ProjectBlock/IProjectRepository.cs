using System.Collections.Generic;
using Seedwork.DomainModel.Specifications;
using Socle.DomainModel.Core.MemberBlock;
using Socle.DomainModel.Structure.FeatureBlock;

namespace Socle.DomainModel.Core.ProjectBlock
{
    /// <summary>
    /// Storage contract for projects and memberships. Search and paging take the specification
    /// built by ProjectSpecification.SearchProject.
    /// </summary>
    public interface IProjectRepository
    {
        Project GetProjectById(int projectId);

        ProjectMember GetProjectMemberById(int projectMemberId);

        IEnumerable<Project> SearchProject(ISpecification<Project> specification);

        IPageResult<Project> PaginateProject(ISpecification<Project> specification);

        /// <summary>
        /// Returns a new instance from storage, so collections and proxies are prepared by the
        /// store.
        /// </summary>
        Project CreateProject();

        ProjectMember CreateProjectMember();

        /// <summary>
        /// Queues a notification of the event on the object for the bot that sends the project's
        /// e-mails (EmailNotification) or its tweets (TwitterNotification); the row is written at
        /// once, not at the unit of work's commit.
        /// </summary>
        void EmailNotification(int projectId, string eventCode, int objectId);

        void TwitterNotification(int projectId, string eventCode, int objectId);
    }
}
