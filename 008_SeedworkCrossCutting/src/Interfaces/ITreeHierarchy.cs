/*
 * Contract for single-parent tree nodes: a null AncestorId marks the root, and Ancestor holds the
 * linked parent.
 */
using System.Collections.Generic;

namespace Seedwork.CrossCutting.Interfaces
{
    public interface ITreeHierarchy<T> where T : ITreeHierarchy<T>
    {
        int Id { get; set; }
        int? AncestorId { get; set; }
        T Ancestor { get; set; }
        ICollection<T> Descendants { get; set; }
    }
}
