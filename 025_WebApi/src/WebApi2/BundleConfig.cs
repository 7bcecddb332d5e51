/*
 * Registers no bundles: RegisterBundles leaves the collection unchanged.
 */
using System.Web;
using System.Web.Optimization;

namespace WebApi2
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
        }
    }
}
