/*
 * Empty entry point: Main takes arguments and does nothing.
 */
namespace SeedworkInfrastructure.Oracle
{
    public class Program
    {
        static void Main(string[] args)
        {

        }
    }
}
