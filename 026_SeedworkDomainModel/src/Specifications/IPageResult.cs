using System.Collections.Generic;

namespace Seedwork.DomainModel.Specifications
{
    /// <summary>
    /// One page of items; Count is the number of items over all pages.
    /// </summary>
    public interface IPageResult<T>
    {
        int? Count { get; }
        IEnumerable<T> Items { get; }
    }

    internal class PageResult<T> : IPageResult<T>
    {
        public int? Count { get; set; }
        public IEnumerable<T> Items { get; set; }
    }
}
