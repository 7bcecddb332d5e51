/*
 * A referent row tying ProjectMemberId to ResourceId, with a name built from its parts and a
 * member fetched on demand through a delegate.
 */
using System;

namespace Entities
{
    public class EntityResourceReferents
    {
        [DataNames("ResourceReferents_Id")]
        public int Id { get; set; }

        [DataNames("Resource_Id")]
        public int ResourceId { get; set; }

        [DataNames("ProjectMember_Id")]
        public int ProjectMemberId { get; set; }

        [DataNames("fname")]
        public string FirstName { get; set; }

        [DataNames("lname")]
        public string LastName { get; set; }

        public string FullName {
            get
            {
                // The last name comes first: FirstName "A" with LastName "B" gives "B A".
                return LastName + " " + FirstName;
            }
        }

        public Func<int, EntityPMember> GetProjectMember;

        private EntityPMember _projectMember;

        public EntityPMember ProjectMember {
            get
            {
                // The same lazy rule applies: the id must be above 0 and a delegate set, and a
                // null result is fetched again on the next read.
                if (_projectMember == null && ProjectMemberId > 0 && GetProjectMember != null)
                    _projectMember = GetProjectMember(ProjectMemberId);
                return _projectMember;
            }
        }
    }
}
