namespace Seedwork.DomainModel.Entities
{
    /// <summary>
    /// Base of the domain entities; T is the entity itself. Only the key is shared, and each
    /// entity configuration maps it to its own column.
    /// </summary>
    public abstract class Entity<T>
    {
        public virtual int Id { get; set; }
    }
}
