using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.ProjectBlock
{
    /// <summary>
    /// Project domain logic that reaches past one aggregate: the project's notifications.
    /// </summary>
    public class ProjectDomainService
    {
        private readonly IProjectRepository _projectRepository;

        public ProjectDomainService(IProjectRepository projectRepository)
        {
            _projectRepository = projectRepository;
        }

        /// <summary>
        /// Notifies an event (a four-letter code, such as NMES for a new message) on an object of
        /// the project through each channel the project has set: Twitter when both its OAuth token
        /// and verifier are there, e-mail when NotifyByEmail is on. Either, both or neither may go.
        /// </summary>
        public void Notify(Project project, string eventCode, int objectId)
        {
            if (!string.IsNullOrEmpty(project.TwitterOAuthToken) && !string.IsNullOrEmpty(project.TwitterOAuthVerifier))
                _projectRepository.TwitterNotification(project.Id, eventCode, objectId);
            if (project.NotifyByEmail == true)
                _projectRepository.EmailNotification(project.Id, eventCode, objectId);
        }
    }
}
