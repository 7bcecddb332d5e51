/*
 * Links one document to one project member by id, with its own row id and a code string; each
 * property carries a DataNames key.
 */
namespace Entities
{
    public class EntityProjectMemberDocument
    {
        #region Properties

        [DataNames("id")]
        public int Id { get; set; }

        [DataNames("document_id")]
        public int DocumentId { get; set; }

        [DataNames("pm_id")]
        public int ProjectMemberId { get; set; }

        [DataNames("code")]
        public string Code { get; set; }

        #endregion

        #region Constructor
        public EntityProjectMemberDocument()
        {

        }

        #endregion
    }
}
