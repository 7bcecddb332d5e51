namespace Entities
{
    /// <summary>
    /// The API authentication of a consumer: the same row of APIAuthGetInfo as EntityConsumer.
    /// </summary>
    public class EntityAPIAuth : EntityConsumer
    {
    }
}
