/*
 * Builds a category tree from a flat, depth-first list of rows carrying tag_id, lvl and tag_label,
 * then renders it as nested HTML list items that link each category by id. Recursive makes one
 * node per call. It attaches as children the following rows one level deeper, and it stops at the
 * first row at its own level or higher.
 */
using System.Collections.Generic;
using System.Data;

namespace kernel
{
    public class NestedCat : Entities.EntityNestedTag
    {
        public List<NestedCat> Children = new List<NestedCat>();
        public bool HasChildren { get; set; }

        public static NestedCat Recursive(DataRowCollection pCatRows, int listPos)
        {
            NestedCat pNestedCat = new NestedCat();

            var catRow = listPos < 0 ? pCatRows[listPos + 1] : pCatRows[listPos];
            pNestedCat.Index = int.Parse(catRow["tag_id"].ToString());
            pNestedCat.lvl = int.Parse(catRow["lvl"].ToString());
            pNestedCat.label = catRow["tag_label"].ToString();


            // Example: rows with lvl 0,1,2,1,0 read from position 0 give children at positions 1
            // and 3. Position 2 is deeper, so this loop skips it and the call for position 1
            // adopts it. Position 4 ends the scan.
            for (int i = listPos + 1; i < pCatRows.Count; i++)
            {
                if (int.Parse(pCatRows[i]["lvl"].ToString()) == int.Parse(catRow["lvl"].ToString()) + 1)
                {
                    // HasChildren is only ever set here, when a child is added; it stays false
                    // otherwise.
                    pNestedCat.HasChildren = true;
                    pNestedCat.Children.Add(Recursive(pCatRows, i));
                }
                else if (int.Parse(pCatRows[i]["lvl"].ToString()) <= int.Parse(catRow["lvl"].ToString()))
                {
                    return pNestedCat;
                }

            }

            return pNestedCat;
        }

        public static string DisplayTree(NestedCat pNestedCat, string pCatList)
        {
            return "" + (pCatList == string.Empty ? pNestedCat.Display("") : pNestedCat.Display(pCatList)) + pNestedCat.log;
        }


        public string Display(string pCatList= "")
        {
            string result = string.Empty;

            foreach (NestedCat Child in Children)
            {
                // Only the children are rendered, never the node itself. Labels are HTML-encoded
                // before insertion, and the id is written as an integer.
                result += "<li><a href=\"/idea/?c=" + Child.Index.ToString() + "\">" + System.Net.WebUtility.HtmlEncode(Child.label) + "</a>";
                
                bool hasChildren = (Child.Children.Count > 0);
                if (hasChildren)
                {
                    result += "<ul>";
                } 
                result += Child.Display("");
                if (hasChildren)
                {
                    result += "</ul>";
                }
                result += "</li>";
            }

            return result;
        }

    }
}
