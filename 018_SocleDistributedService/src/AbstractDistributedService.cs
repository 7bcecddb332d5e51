using System;
using System.Security;
using System.ServiceModel;
using System.Transactions;
using log4net;
using Unity;
using Socle.DistributedService.Exceptions;

namespace Socle.DistributedService
{
    /// <summary>
    /// Base of the WCF services: each instance resolves its business service from its own child
    /// container, disposed with the instance, and every call goes through InvokeService, which
    /// turns any exception into a fault. An instance serves one call, as basicHttpBinding's sessionless calls
    /// get on .NET; Mono's WCF keeps one otherwise, with its context and what a failed call left in it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public abstract class AbstractDistributedService : IDisposable
    {
        /// <summary>
        /// Set by the static constructor of each service.
        /// </summary>
        protected static ILog Logger { get; set; }

        protected IUnityContainer _childContainer;

        protected AbstractDistributedService()
        {
            _childContainer = UnityFactory.CreateChildContainer();
        }

        public void Dispose()
        {
            _childContainer.Dispose();
        }

        protected TResult InvokeService<T1, TResult>(Func<T1, TResult> service, T1 arg1)
        {
            return Invoke(() => service(arg1));
        }

        protected TResult InvokeService<T1, T2, TResult>(Func<T1, T2, TResult> service, T1 arg1, T2 arg2)
        {
            return Invoke(() => service(arg1, arg2));
        }

        protected TResult InvokeService<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> service, T1 arg1, T2 arg2, T3 arg3)
        {
            return Invoke(() => service(arg1, arg2, arg3));
        }

        protected void InvokeService<T1>(Action<T1> service, T1 arg1)
        {
            Invoke(() => { service(arg1); return true; });
        }

        protected void InvokeService<T1, T2>(Action<T1, T2> service, T1 arg1, T2 arg2)
        {
            Invoke(() => { service(arg1, arg2); return true; });
        }

        protected void InvokeService<T1, T2, T3>(Action<T1, T2, T3> service, T1 arg1, T2 arg2, T3 arg3)
        {
            Invoke(() => { service(arg1, arg2, arg3); return true; });
        }

        protected void InvokeService<T1, T2, T3, T4, T5>(Action<T1, T2, T3, T4, T5> service, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
        {
            Invoke(() => { service(arg1, arg2, arg3, arg4, arg5); return true; });
        }

        /// <summary>
        /// ManagerException logs the exception and always throws the fault. A call runs outside any ambient
        /// transaction, so that the unit of work commits its own: Mono's WCF leaves one, never completed, on the
        /// threads that open its channel listeners. The instance is disposed after its call, as .NET's host disposes
        /// it (Mono's does not), so that its context, with a transaction that a refused call left open, ends there.
        /// </summary>
        private TResult Invoke<TResult>(Func<TResult> service)
        {
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    return service();
                }
            }
            catch (SecurityException securityException)
            {
                ManagerException.ThrowException(Logger, securityException);
                throw;
            }
            catch (Exception exception)
            {
                ManagerException.ThrowException(Logger, exception);
                throw;
            }
            finally
            {
                Dispose();
            }
        }
    }
}
