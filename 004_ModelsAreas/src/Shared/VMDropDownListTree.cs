/*
 * Builds a tree dropdown from a flat list of tags and exposes it as a single-quoted, JS-style
 * string. Tags whose ParentCategoryId is 0 become roots, and each tag's children are found by
 * matching ParentCategoryId to its TagId. AddFromParents calls itself on every child. DataSource
 * rebuilds the whole string on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Entities;
using System;
using Newtonsoft.Json;
using System.IO;
namespace Models.Areas.Shared
{
    public class VMDropDownListTree 
    {
        public string Value { get; set; }
        /// <summary>
        /// A public field, so it is not bound or serialized as a property.
        /// </summary>
        public List<EntityTag> List = new List<EntityTag>();
        public string Label { get; set; }
        public bool Required { get; set; }
        public bool ReadOnly { get; set; }
        public string AdditionalClass { get; set; } = "";
        public string OnChange { get; set; }
        public bool IsLabelValue { get; set; }
        public string HiddenId { get; set; }
        public string HiddenValue { get; set; }
        public string DataSource
        {
            get { return BuildTree(); }
        }

        public VMDropDownListTree() { }
        public VMDropDownListTree(string _value) { Value = _value; }
        /// <summary>
        /// The _addEmptyRow argument is accepted but not stored.
        /// </summary>
        public VMDropDownListTree(List<EntityTag> _list,string _label, string _value = "",bool _required = false, bool _readonly = false, bool _addEmptyRow = false,string _onChange = "")
        {
            List = _list;
            Value = _value;
            Required = _required;
            ReadOnly = _readonly;
            Label = _label;
            OnChange = _onChange;
        }

        public VMDropDownListTree(List<EntityTag> _list,string _label, string _value, bool _addEmptyRow, bool _isLabelValue)
        {
            List = _list;
            Value = _value;
            Label = _label;
            IsLabelValue = _isLabelValue;
        }

        public VMDropDownListTree(List<EntityTag> _list, string _label, string _value, bool _addEmptyRow, bool _isLabelValue,string _hiddenId)
        {
            List = _list;
            Value = _value;
            Label = _label;
            IsLabelValue = _isLabelValue;
            HiddenId = _hiddenId;
        }

        /// <summary>
        /// OptIn means only the three marked members are written, under their lowercase names.
        /// </summary>
        [JsonObject(MemberSerialization.OptIn)]
        public class VMDropDownListTreeItem
        {
            [JsonProperty]
            public Object id { get; set; }
            [JsonProperty]
            public Object title { get; set; }
            [JsonProperty]
            public List<VMDropDownListTreeItem> subs { get; set; }
        }

        /// <summary>
        /// Example: tags {TagId 1, parent 0, "A"} and {TagId 2, parent 1, "A/B"} give
        /// [{id:1,title:'A',subs:[{id:2,title:'B',subs:[]}]}]. Every double quote in the output,
        /// including any inside titles, becomes a single quote.
        /// </summary>
        public string BuildTree()
        {
            List<VMDropDownListTreeItem> result = new List<VMDropDownListTreeItem>();

            // Parent links must form a tree; a tag that is its own ancestor would make the
            // recursion never end.
            foreach (var item in List.Where(x => x.ParentCategoryId == 0)) {
                // TranslatedLabel wins over Label; single quotes become spaces so they do not
                // clash with the quote swap at the end.
                var cur = new VMDropDownListTreeItem { id = item.TagId, title = item.TranslatedLabel?.Replace("\'", " ") ?? item.Label?.Replace("\'", " ") };
                cur.subs = AddFromParents(cur, item.TagId);
                result.Add(cur);
            }

            JsonSerializer serializer = new JsonSerializer();
            StringWriter sw = new StringWriter();

            using (JsonTextWriter jsonWriter = new JsonTextWriter(sw))
            {

                // Unquoted property names plus the quote swap below give object-literal style text
                // rather than strict JSON.
                jsonWriter.QuoteName = false;
                serializer.Serialize(jsonWriter, result);
            }
            return sw.ToString().Replace("\"", "'").Replace(",subs:null", "");
        }

        /// <summary>
        /// Returns the children of parentId, each with its own subtree; leaves get an empty list
        /// rather than null.
        /// </summary>
        List<VMDropDownListTreeItem> AddFromParents(VMDropDownListTreeItem result, int parentId)
        {
            List<VMDropDownListTreeItem> retour = new List<VMDropDownListTreeItem>();
            foreach (var item in List.Where(x => x.ParentCategoryId == parentId))
            {
                var cur = new VMDropDownListTreeItem { id = item.TagId, title = item.TranslatedLabel?.Replace("\'", " ") ?? item.Label?.Replace("\'", " ") };
                // Child titles keep only the text after their last '/', so "A/B/C" shows as "C";
                // root titles are kept whole.
                cur.title = cur.title.ToString().Split('/')[cur.title.ToString().Split('/').Length - 1];
                cur.subs = AddFromParents(cur, item.TagId);
                retour.Add(cur);
            }
            return retour;
        }
    }
}
