using Seedwork.DomainModel.Specifications;

namespace Socle.DomainModel.Core.ProjectBlock
{
    /// <summary>
    /// Holds no state or behaviour; it only gives project domain logic a home.
    /// </summary>
    public class ProjectDomainService
    {
        public ProjectDomainService()
        {
        }
    }
}
