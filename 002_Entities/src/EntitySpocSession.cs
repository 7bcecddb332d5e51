namespace Entities
{
    /// <summary>
    /// The lists and community of a SPOC session, from spocSessionGetInfo.
    /// </summary>
    public class EntitySpocSession
    {
        [DataNames("session_id")]
        public int SessionId { get; set; }

        [DataNames("community_id")]
        public int CommunityId { get; set; }

        [DataNames("instructorList_id")]
        public int InstructorListId { get; set; }

        [DataNames("memberList_id")]
        public int MemberListId { get; set; }
    }
}
