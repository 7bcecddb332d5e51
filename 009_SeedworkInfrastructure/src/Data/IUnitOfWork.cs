using System;

namespace Seedwork.Infrastructure.Data
{
    // Defines the interface to be implemented by UnitOfWork Pattern 
    public interface IUnitOfWork : IDisposable
    {
        /// <summary>
        /// Persists pending changes; separate from the explicit transaction calls below.
        /// </summary>
        void Commit();

        void BeginTransaction();

        void CommitTransaction();

        void RollbackTransaction();
    }
}
