/*
 * Builds an organisation tree from flat, depth-first rows holding org_id, lvl and org_label. It
 * renders the tree as nested HTML list items whose links call Organisation.getPMembers with each
 * organisation id. It walks the rows like NestedCat but keeps no HasChildren flag; Display checks
 * the child count instead.
 */
using System.Collections.Generic;
using System.Data;

namespace kernel
{
    public class NestedOrg : Entities.EntityNestedOrg
    {
        public List<NestedOrg> Children = new List<NestedOrg>();

        public static NestedOrg Recursive(DataRowCollection pOrgRows, int listPos)
        {
            NestedOrg pNestedOrg = new NestedOrg();

            var orgRow = listPos < 0 ? pOrgRows[listPos + 1] : pOrgRows[listPos];
            pNestedOrg.Index = int.Parse(orgRow["org_id"].ToString());
            pNestedOrg.lvl = int.Parse(orgRow["lvl"].ToString());
            pNestedOrg.label = orgRow["org_label"].ToString();


            // A row exactly one level deeper becomes a child built by a recursive call. Deeper
            // rows are skipped here because that child's own call collects them. The first row at
            // this level or above ends the node: for rows lvl 1,2,2,1 starting at position 0,
            // positions 1 and 2 become children and position 3 stops the scan.
            for (int i = listPos + 1; i < pOrgRows.Count; i++)
            {
                if (int.Parse(pOrgRows[i]["lvl"].ToString()) == int.Parse(orgRow["lvl"].ToString()) + 1)
                {
                    pNestedOrg.Children.Add(Recursive(pOrgRows, i));
                }
                else if (int.Parse(pOrgRows[i]["lvl"].ToString()) <= int.Parse(orgRow["lvl"].ToString()))
                {
                    return pNestedOrg;
                }

            }

            return pNestedOrg;
        }

        public static string DisplayTree(NestedOrg pNestedOrg, string pOrgList)
        {
            return "" + (pOrgList == string.Empty ? pNestedOrg.Display("") : pNestedOrg.Display(pOrgList)) + pNestedOrg.log;
        }


        public string Display(string pOrgList= "")
        {
            string result = string.Empty;

            foreach (NestedOrg Child in Children)
            {
                // The root's own label is never output. The link text is HTML-encoded, and the id
                // goes in as a plain integer.
                result += "<li><a href=\"#\" onclick=\"Organisation.getPMembers("+Child.Index.ToString()+"); return false;\">" + System.Net.WebUtility.HtmlEncode(Child.label) + "</a>";
                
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
