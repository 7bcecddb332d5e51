using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Business
{
    /// <summary>
    /// A client's own post-processing of a call. The "clients" assembly, where a client deploys one
    /// (as for its resources in Services.Common), may hold a class named like the caller's class
    /// with a public static method named like the calling method, taking the response and the
    /// call's values and returning the response to use. Without one the response is unchanged.
    /// </summary>
    public class BusinessCommonClient
    {
        public static BusinessCommonClient Instance { get; } = new BusinessCommonClient();

        public T InvokeClientPostProcess<T>(MethodBase method, T response, List<object> parameters)
        {
            Assembly clients;
            try
            {
                clients = Assembly.Load("clients");
            }
            catch (IOException)
            {
                return response;
            }

            var postProcess = clients.GetTypes().Where(t => t.Name == method.DeclaringType.Name)
                .Select(t => t.GetMethod(method.Name, BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(T), typeof(List<object>) }, null))
                .FirstOrDefault(m => m != null && m.ReturnType == typeof(T));
            return postProcess == null ? response : (T)postProcess.Invoke(null, new object[] { response, parameters });
        }
    }
}
