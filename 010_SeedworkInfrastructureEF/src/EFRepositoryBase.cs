/*
 * Base class for repositories that share one DbContext of type T, given at construction and held
 * for subclasses.
 */
using System.Data.Entity;

namespace Seedwork.Infrastructure.EF
{
    public class EFRepositoryBase<T> where T : DbContext
    {
        #region Constructors and Destructor

        public EFRepositoryBase(T context)
        {
            _context = context;
        }

        #endregion

        #region constants and fields

        protected readonly T _context;
        #endregion

    }
}
