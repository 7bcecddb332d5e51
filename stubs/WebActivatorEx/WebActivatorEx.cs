// Stand-in for WebActivatorEx (not served by any registry here): only what SwaggerConfig uses. An
// assembly-level PreApplicationStartMethod names a static method that runs when the web application
// starts, before Application_Start.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Compilation;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : Attribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; private set; }
        public string MethodName { get; private set; }
    }

    public static class ActivationManager
    {
        /// <summary>
        /// Runs the start methods named by the application's assemblies.
        /// </summary>
        public static void Run()
        {
            foreach (var attribute in BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .SelectMany(a => a.GetCustomAttributes(typeof(PreApplicationStartMethodAttribute), false).Cast<PreApplicationStartMethodAttribute>()))
            {
                attribute.Type.GetMethod(attribute.MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
        }
    }
}
