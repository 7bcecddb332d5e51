/*
 * Instructor view of a project member: EntityInstructor extends EntityPMember with event count,
 * place, unavailabilities, type and status. Its only constructor copies an existing project member
 * into the new object by reflection.
 */
using System.Collections.Generic;
using galrovex;
using kernel;
using kernel.Enums;
using System.Web;

namespace Entities
{
    public class EntityInstructor : EntityPMember
    {
        public int NbEvents { get; set; }
        public int PlaceId { get; set; }
        public List<EntityInstructorUnavailability> Unavailabilities { get; set; }
        public InstructorType InstructorType { get; set; }
        public InstructorStatus InstructorStatus { get; set; }

        /// <summary>
        /// For each public property declared on EntityPMember that is writable and exists on this
        /// type, reads it from pMember's runtime type and writes it here. Read-only computed
        /// properties such as FullName are skipped because CanWrite is false. Member is copied, and
        /// reading it can run pMember's GetMember loader. The Get* delegates are fields, not
        /// properties, so they are not copied and lazy lists on the new object do not load. A null
        /// pMember throws at GetType.
        /// </summary>
        public EntityInstructor(EntityPMember pMember)
        {
            foreach(var pmInfo in typeof(EntityPMember).GetProperties())
            {
                if (this.GetType().GetProperty(pmInfo.Name) != null && pmInfo.CanWrite)
                {
                    var pmValue = pMember.GetType().GetProperty(pmInfo.Name).GetValue(pMember, null);
                    this.GetType().GetProperty(pmInfo.Name).SetValue(this, pmValue, null);
                }
            }
        }
    }
}
