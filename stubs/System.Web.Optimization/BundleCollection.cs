// Stand-in for System.Web.Optimization (not served by any registry here): the bundle collection that
// BundleConfig.RegisterBundles takes; nothing registers a bundle.
namespace System.Web.Optimization
{
    public class BundleCollection
    {
    }
}
