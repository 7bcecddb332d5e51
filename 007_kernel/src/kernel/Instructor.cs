/*
 * Instructor pairs a project member with an instructor type and status. The constructors set just
 * the member or all three values, with no validation.
 */
namespace kernel
{
    public class Instructor
    {
        public PMember PMember { get; set; }

		public Enums.InstructorType InstructorType { get; set; }
		
		public Enums.InstructorStatus InstructorStatus { get; set; }

        public Instructor() { }

        public Instructor(PMember _pMember) { this.PMember = _pMember; }

		public Instructor(PMember _pMember, Enums.InstructorType _instructorType, Enums.InstructorStatus _instructorStatuse)
		{
			this.PMember = _pMember;
			this.InstructorType = _instructorType;
			this.InstructorStatus = _instructorStatuse;
		}
    }
}
