/*
 * Another concrete tag kind with only the members inherited from Tag.
 */
namespace Socle.DomainModel.Structure.TagBlock
{
    public class SysTag : Tag
    {
        public SysTag() : base()
        {
        }
    }
}
