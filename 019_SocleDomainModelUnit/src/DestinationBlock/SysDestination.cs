/*
 * Concrete destination that adds no members of its own; it inherits validation and member handling
 * from Destination and is queried through SearchSysDestination.
 */
using System.Linq.Expressions;
using Seedwork.DomainModel.Business;
using Seedwork.DomainModel.Entities;
using Socle.DomainModel.Core.ProjectBlock;

namespace Socle.DomainModel.Unit.DestinationBlock
{
    /// <summary>
    /// Class SysDestination
    /// </summary>
    public class SysDestination : Destination
    {

        #region constructors

        public SysDestination()
        {
        }

        #endregion

    }
}
