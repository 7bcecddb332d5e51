/*
 * Contract for nodes that can each have several ancestors and several descendants.
 */
using System.Collections.Generic;

namespace Seedwork.CrossCutting.Interfaces
{
    public interface IMultiRelationship<T> where T : IMultiRelationship<T>
    {
        int Id { get; set; }
        ICollection<T> Ancestors { get; set; }
        ICollection<T> Descendants { get; set; }
    }
}
