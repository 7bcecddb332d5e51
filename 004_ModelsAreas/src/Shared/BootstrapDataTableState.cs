/*
 * Records the state of a data table (kind, page, keyword, per-key filters and sort indexes) so it
 * can be saved and restored.
 */
using System.Collections.Generic;
namespace Models.Areas.Shared
{
    /// <summary>
    /// The Serializable mark lets runtime serializers persist the whole state, including the
    /// Filters dictionary.
    /// </summary>
    [System.Serializable]
    public class BootstrapDataTableState
    {
        public string Kind { get; set; }
        public int Page { get; set; }
        public string Keyword { get; set; }
        public Dictionary<int,string> Filters { get; set; }
        public int IndexSortAsc { get; set; }
        public int IndexSortDesc { get; set; }
    }
}
