/*
 * Legal entity and manager both reuse LuccaEntity's Id, Name and Url unchanged.
 */
namespace SeedworkInfrastructure.Lucca.Object
{ 
    public class LegalEntity : LuccaEntity
    {
    }

    public class Manager : LuccaEntity
    {
    }
}
