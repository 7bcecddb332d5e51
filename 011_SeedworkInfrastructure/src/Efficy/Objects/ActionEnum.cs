/*
 * Request action kinds; BuildBody writes a body only for Add and Update.
 */
namespace SeedworkInfrastructure.Efficy.Objects
{
    public enum ActionEnum
    {
        Add = 1,
        Update = 2,
        Delete = 3
    }
}
