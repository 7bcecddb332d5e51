/*
 * Describes an autocomplete tag field: its kind, optional target id, label, raw values, previously
 * restored key/value pairs and read-only flag.
 */
using kernel.Enums;
using System.Collections.Generic;
namespace Models.Areas.Shared
{
    public class VMAutoCompleteTag
    {
        public AutoCompleteKind Kind { get; set; }
        public int? TargetId { get; set; }
        public string Label { get; set; }
        public string Values { get; set; }
        public Dictionary<string, string> RestoredValues { get; set; }
        public bool ReadOnly { get; set; }
    }
}
