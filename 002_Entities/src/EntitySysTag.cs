namespace Entities
{
    /// <summary>
    /// A system tag: a tag row read from the system tag lists.
    /// </summary>
    public class EntitySysTag : EntityTag
    {
    }
}
