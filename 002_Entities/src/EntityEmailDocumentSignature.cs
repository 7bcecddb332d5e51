/*
 * Carries the member, parameters, culture and template text for one document-signature email;
 * RequestAssignerId is nullable.
 */
namespace Entities
{
    public class EntityEmailDocumentSignature
    {
        #region Properties
        public EntityPMember Member { get; set; }
        public string Params { get; set; }
        public string Culture { get; set; }
        public string EmailTemplate { get; set; }
        public int? RequestAssignerId { get; set; }
        #endregion

        #region Constructor
        public EntityEmailDocumentSignature()
        {
        }
        #endregion
    }
}
