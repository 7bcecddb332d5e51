namespace Entities
{
    /// <summary>
    /// A category (theme): a tag with IsCategory set.
    /// </summary>
    public class EntityCategory : EntityTag
    {
    }
}
