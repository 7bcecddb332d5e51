/*
 * Unit of work over a DbContext it owns and disposes. Commit saves pending changes.
 * BeginTransaction, CommitTransaction and RollbackTransaction manage at most one open database
 * transaction, and that transaction spans every Commit made while it is open. CommitTransaction
 * and RollbackTransaction expect a prior BeginTransaction, since both use _transaction directly.
 */
using System;
using System.Data.Entity;

using Seedwork.Infrastructure.Data;

using log4net;

namespace Seedwork.Infrastructure.EF
{
    public class EFUnitOfWork<T> : IUnitOfWork, IDisposable where T : DbContext
    {
        #region constants and fields

        static private readonly ILog _log = LogManager.GetLogger(typeof(EFUnitOfWork<T>));
        protected readonly T _context;
        protected DbContextTransaction _transaction;

        #endregion

        #region Constructors and Destructor

        public EFUnitOfWork(T context)
        {
            _context = context;
        }

        #endregion

        #region IUnitOfWork implementation

        public void Dispose()
        {
            // The transaction is released before the context whose connection it uses.
            if (_transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
            if (_context != null)
                _context.Dispose();
        }

        public virtual void Commit()
        {
            _log.DebugFormat("Commit - current transaction is {0} - context = {1}", _transaction == null ? "null" : "not null", _context);
            _context.SaveChanges();
        }

        public void BeginTransaction()
        {
            _log.DebugFormat("Begin transaction - current transaction is {0} - context = {1}", _transaction == null ? "null" : "not null", _context);
            // A second BeginTransaction while one is open reuses it rather than nesting.
            if (_transaction == null)
                _transaction = _context.Database.BeginTransaction();
        }

        public void CommitTransaction()
        {
            _log.DebugFormat("Commit transaction - current transaction is {0}", _transaction == null ? "null" : "not null");
            _transaction.Commit();
            _transaction.Dispose();
            // Clearing the field lets a later BeginTransaction open a fresh transaction.
            _transaction = null;
        }

        public void RollbackTransaction()
        {
            _log.DebugFormat("Rollback transaction - current transaction is {0}", _transaction == null ? "null" : "not null");
            _transaction.Rollback();
            _transaction.Dispose();
            // After a rollback, the unit is ready for a new BeginTransaction.
            _transaction = null;
        }

        #endregion
    }

}
