/*
 * RoleDTO has no DataContract attributes, so a DataContractSerializer treats it as a plain type
 * and includes every public read/write property.
 */
namespace Socle.Contract.RoleBlock
{
    public class RoleDTO
    {
        public int? Id { get; set; }

        public string Code { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }
    }
}
