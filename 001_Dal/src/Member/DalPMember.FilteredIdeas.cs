/*
 * Builds SELECT statements that return the ids of ideas matching a set of optional filters; the WS
 * variant also returns a few idea columns. Each method starts from GetFilteredByTagIdsIdeas for a
 * project and tag list and keeps only rows also returned by GetIdeaForPMember for one member. It
 * adds joins only for the filters in use, then appends WHERE conditions whose aliases must match
 * those joins. The second GetFilteredIdeas overload reads its filters from an EntityResourceSearch
 * and adds competency, organization, modality, learn-project and tag-type filters. Each method
 * opens its own SQLConn and passes the row count to FillDataSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using galrovex;

namespace Dal.Member
{
    public static partial class DalPMember
    {
        //****************************************************************************
        //*     return the idea array of a project
        //****************************************************************************
        public static DataSet GetFilteredIdeas(
            String pTagList,
            String pCategory,
            Int32 pAuthorId,
            String pStatus,
            Boolean pFav,
            Int32 pPmId,
            Int32 pRowCount,
            Boolean pHighlighted,
            String pExtProp,
            String pExtPropValue,
            String pLng,
            int UseLngFiltering,
            int UseLngFilteringNullAllowed, int projectId, int thisPmId,
            bool removeUnpublished = false,
            bool extPropOR = false,
            string extPropPublish = null
        )
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            string lTagList = pTagList;
            if (!string.IsNullOrEmpty(pCategory))
            {
                // One trailing comma is removed before the category joins the tag list. For
                // example, "9," becomes "9", so "5,7" plus the category gives "5,7,9" rather than
                // a list ending in an empty entry.
                pCategory = pCategory.Substring(pCategory.Length - 1, 1) == "," ? pCategory.Substring(0, pCategory.Length - 1) : pCategory;
                lTagList += string.IsNullOrEmpty(lTagList) ? "" : ",";
                lTagList += pCategory;
            }

            // len is the number of comma-separated ids sent to GetFilteredByTagIdsIdeas. An empty
            // list still splits into one empty element, giving 1. lTagList must not be null here,
            // so pTagList is required when no category is given.
            var len = lTagList.Split(new[] { ',' }).Length;

            String lSQL = "SELECT fi.idea_id " +
            "FROM dbo.GetFilteredByTagIdsIdeas(" + projectId + ", " + Utils.txt2sql(lTagList) + ", " + len + ") fi";
            // Every result must also be returned by GetIdeaForPMember for thisPmId. This join is
            // added whichever other filters are set.
            lSQL += " INNER JOIN dbo.GetIdeaForPMember(" + thisPmId + ") pmi ON fi.idea_id = pmi.idea_id ";
            // The Idea table is joined only when a WHERE condition below reads i.status,
            // i.highlighted or i.published. A new condition on alias i needs its flag added to
            // this test, or the query refers to an alias that does not exist.
            if (pStatus != "" || (pHighlighted == true) || removeUnpublished)
                lSQL += " INNER JOIN dbo.Idea i ON fi.idea_id = i.idea_id";
            // IdeaMark is left-joined, but the later im.pm_id condition drops rows without a mark
            // by pPmId. Together they keep only ideas that member has marked.
            if (pFav == true)
                lSQL += " LEFT JOIN dbo.IdeaMark im ON im.idea_id = fi.idea_id";
            // Keys and values are split on commas and paired by position, so neither may contain a
            // comma. A key with no value in its position only requires the property to exist.
            var extPropsList = pExtProp?.Split(new[] { ',' });
            var extPropValueList = pExtPropValue?.Split(new[] { ',' });
            if (!String.IsNullOrEmpty(pExtProp))
            {
                // Each key gets its own LEFT JOIN aliased iep0, iep1 and so on. The WHERE loop
                // below rebuilds the same aliases from the same index, so both loops must walk the
                // same list.
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    var strAlias = "iep" + i;
                    lSQL += " LEFT JOIN dbo.IdeaExtProp " + strAlias + " ON " + strAlias + ".idea_id = fi.idea_id AND " + strAlias + ".ep_key = " + Utils.txt2sql(extPropsList[i]);
                }
            }
            // UseLngFiltering is compared with 1, so any other value, not only 0, turns language
            // filtering off.
            if (UseLngFiltering == 1)
            {
                lSQL += " LEFT JOIN dbo.IdeaExtProp eplng ON eplng.ep_key = 'lng' AND eplng.idea_id = fi.idea_id";
            }

            // epSwitch joins the idea property whose key is extPropPublish. Its value is compared
            // with the author id below as an alternative author.
            if (!string.IsNullOrEmpty(extPropPublish))
            {
                lSQL += " LEFT JOIN dbo.IdeaExtProp epSwitch ON epSwitch.ep_key = " + Utils.txt2sql(extPropPublish) + " AND epSwitch.idea_id = fi.idea_id";
            }

            // WHERE 1=1 lets every optional condition begin with AND, whichever of them are
            // present.
            lSQL += " WHERE 1=1";
            if (pAuthorId > 0)
            {
                if (!string.IsNullOrEmpty(extPropPublish))
                {
                    // With extPropPublish set, an idea matches when the author id equals
                    // fi.author_id or the epSwitch property value. For example, author 42 matches
                    // ideas written by 42 and ideas whose property holds 42.
                    lSQL += " AND ( fi.author_id = " + pAuthorId + " OR (epSwitch.ep_value=" + pAuthorId + "))";
                }
                else
                    lSQL += " AND fi.author_id = " + pAuthorId;
            }

            if (pStatus != "")
                lSQL += " AND i.status = " + Utils.txt2sql(pStatus);
            if (pFav == true)
                lSQL += " AND im.pm_id = " + pPmId;
            if (pHighlighted == true)
                lSQL += " AND i.highlighted = 1";
            if (removeUnpublished)
                lSQL += " AND i.published = 1";
            if (!String.IsNullOrEmpty(pExtProp))
            {
                // The property conditions share one parenthesis, opened on the first key and
                // closed on the last, so extPropOR switches the joiners to OR without affecting
                // the other filters. For example, keys "a,b", value list "x" and extPropOR true
                // give AND ( iep0.ep_value = x OR iep1.ep_value IS NOT NULL), where x is formatted
                // by Utils.txt2sql.
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    string extValue;
                    if (i == 0)
                    {
                        lSQL += " AND ( ";
                        extValue = " iep" + i;
                    }
                    else
                    {
                        if (!extPropOR)
                        {
                            extValue = " AND iep" + i;
                        }
                        else
                            extValue = " OR iep" + i;
                    }


                    if (extPropValueList != null && i < extPropValueList.Length)
                    {
                        // An empty entry in the value list, as in ",x" for the first key, only
                        // requires that key to be present on the idea.
                        if (!String.IsNullOrEmpty(extPropValueList[i]))
                            lSQL += extValue + ".ep_value = " + Utils.txt2sql(extPropValueList[i]);
                        else
                            lSQL += extValue + ".ep_value IS NOT NULL";
                    }
                    else
                        lSQL += extValue + ".ep_value IS NOT NULL";

                    if (i == extPropsList.Length - 1)
                        lSQL += ")";
                }
            }

            if (UseLngFiltering == 1)
            {
                // With UseLngFilteringNullAllowed set to 1, ideas without a lng property also
                // pass. Otherwise a missing property gives NULL, fails the equality, and only
                // ideas whose lng equals pLng remain.
                if (UseLngFilteringNullAllowed == 1)
                    lSQL += " AND (eplng.ep_value IS NULL OR eplng.ep_value = " + Utils.txt2sql(pLng) + ")";
                else
                    lSQL += " AND eplng.ep_value = " + Utils.txt2sql(pLng);
            }

            // Ideas placed in the JALTAREL_TRASH list and, on the next line, the JALTAREL_Hidden list
            // are always excluded.
            lSQL += " AND fi.idea_id NOT IN (SELECT idea_id FROM IdeaDestination id INNER JOIN List l on l.list_id = id.list_id WHERE l.ext_id = 'JALTAREL_TRASH')";
            lSQL += " AND fi.idea_id NOT IN (SELECT idea_id FROM IdeaDestination id INNER JOIN List l on l.list_id = id.list_id WHERE l.ext_id = 'JALTAREL_Hidden')";

            // The SQL contains no TOP clause; the row count is handed to FillDataSet together with
            // 0.
            var lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        //****************************************************************************
        //*     return the idea array of a project
        //****************************************************************************
        public static DataSet GetFilteredIdeas(Entities.EntityResourceSearch resourceSearch)
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            // This overload writes the trimmed category and the extended TagList back into
            // resourceSearch. Calling it again with the same object appends the category a second
            // time: TagList "5" with Category "9," becomes "5,9" after one call and "5,9,9" after
            // the next.
            if (!string.IsNullOrEmpty(resourceSearch.Category))
            {
                resourceSearch.Category = resourceSearch.Category.Substring(resourceSearch.Category.Length - 1, 1) == "," ? resourceSearch.Category.Substring(0, resourceSearch.Category.Length - 1) : resourceSearch.Category;
                resourceSearch.TagList += string.IsNullOrEmpty(resourceSearch.TagList) ? "" : ",";
                resourceSearch.TagList += resourceSearch.Category;
            }

            // A null TagList gives len 0 here, where the parameter-list overloads would throw; the
            // null is still passed to Utils.txt2sql.
            var len = resourceSearch.TagList?.Split(new[] { ',' }).Length ?? 0;

            String lSQL = "SELECT fi.idea_id " +
                          "FROM dbo.GetFilteredByTagIdsIdeas(" + resourceSearch.ProjectId + ", " + Utils.txt2sql(resourceSearch.TagList) + ", " + len + ") fi";
            // Competencies narrow the result through an inner join on a second filter function,
            // with the list length counted the same way as for the tags.
            if (!string.IsNullOrEmpty(resourceSearch.Competencies))
            {
                var lenComp = resourceSearch.Competencies.Split(new[] { ',' }).Length;
                lSQL += $" INNER JOIN dbo.GetFilteredByCompetenciesIdsIdeas({resourceSearch.ProjectId}, {Utils.txt2sql(resourceSearch.Competencies)}, {lenComp}) fcomp ON fcomp.idea_id= fi.idea_id";
            }

            lSQL += " INNER JOIN dbo.GetIdeaForPMember(" + resourceSearch.ProjectMemberId + ") pmi ON fi.idea_id = pmi.idea_id ";
            // The Idea join also covers Organization and LearnProjectId, because the organization
            // join and the learn-project condition both reference i.idea_id. Status is tested with
            // != "" here but with IsNullOrWhiteSpace in the WHERE part, so a null or blank status
            // adds the join and no condition.
            if (resourceSearch.Status != "" || resourceSearch.Highlighted || resourceSearch.IgnoreUnpublished || resourceSearch.Organization > 0 || resourceSearch.LearnProjectId > 0)
                lSQL += " INNER JOIN dbo.Idea i ON fi.idea_id = i.idea_id";
            if (resourceSearch.Bookmarked)
                lSQL += " LEFT JOIN dbo.IdeaMark im ON im.idea_id = fi.idea_id";

            if (resourceSearch.Organization > 0)
            {
                // The organization id is an int written directly into the join condition. Only
                // ideas whose IdeaOrganizationId property equals it are kept.
                lSQL += $" INNER JOIN dbo.IdeaExtProp ieo on ieo.idea_id = i.idea_id and ieo.ep_key = 'IdeaOrganizationId' and ieo.ep_value = {resourceSearch.Organization}";
            }

            var extPropsList = resourceSearch.ExtendedPropertyKey?.Split(new[] { ',' });
            var extPropValueList = resourceSearch.ExtendedPropertyValue?.Split(new[] { ',' });
            if (!string.IsNullOrEmpty(resourceSearch.ExtendedPropertyKey))
            {
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    var strAlias = "iep" + i;
                    lSQL += " LEFT JOIN dbo.IdeaExtProp " + strAlias + " ON " + strAlias +
                            ".idea_id = fi.idea_id AND " + strAlias + ".ep_key = " + Utils.txt2sql(extPropsList[i]);
                }
            }

            // Language filtering is switched on by a non-blank Language string rather than by a
            // separate flag, and it uses the same eplng alias as the condition added further down.
            if (!string.IsNullOrWhiteSpace(resourceSearch.Language))
            {
                lSQL += " LEFT JOIN dbo.IdeaExtProp eplng ON eplng.ep_key = 'lng' AND eplng.idea_id = fi.idea_id";
            }

            if (!string.IsNullOrEmpty(resourceSearch.ExtPropPublish))
            {
                lSQL += " LEFT JOIN dbo.IdeaExtProp epSwitch ON epSwitch.ep_key = " + Utils.txt2sql(resourceSearch.ExtPropPublish) + " AND epSwitch.idea_id = fi.idea_id";
            }

            lSQL += " WHERE 1=1";
            if (resourceSearch.AuthorId > 0)
            {
                if (!string.IsNullOrEmpty(resourceSearch.ExtPropPublish))
                {
                    lSQL += " AND ( fi.author_id = " + resourceSearch.AuthorId + " OR (epSwitch.ep_value=" + resourceSearch.AuthorId + "))";
                }
                else
                    lSQL += " AND fi.author_id = " + resourceSearch.AuthorId;
            }

            if (!string.IsNullOrWhiteSpace(resourceSearch.Status))
                lSQL += " AND i.status = " + Utils.txt2sql(resourceSearch.Status);
            if (resourceSearch.Bookmarked)
                lSQL += " AND im.pm_id = " + resourceSearch.ProjectMemberId;
            if (resourceSearch.Highlighted)
                lSQL += " AND i.highlighted = 1";
            if (resourceSearch.IgnoreUnpublished)
                lSQL += " AND i.published = 1";
            if (!String.IsNullOrEmpty(resourceSearch.ExtendedPropertyKey))
            {
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    string extValue;
                    if (i == 0)
                    {
                        lSQL += " AND ( ";
                        extValue = " iep" + i;
                    }
                    else
                    {
                        if (!resourceSearch.ExtPropOr)
                        {
                            extValue = " AND iep" + i;
                        }
                        else
                            extValue = " OR iep" + i;
                    }


                    if (extPropValueList != null && i < extPropValueList.Length)
                    {
                        if (!String.IsNullOrEmpty(extPropValueList[i]))
                            lSQL += extValue + ".ep_value = " + Utils.txt2sql(extPropValueList[i]);
                        else
                            lSQL += extValue + ".ep_value IS NOT NULL";
                    }
                    else
                        lSQL += extValue + ".ep_value IS NOT NULL";

                    if (i == extPropsList.Length - 1)
                        lSQL += ")";
                }
            }

            if (!string.IsNullOrWhiteSpace(resourceSearch.Language))
            {
                if (resourceSearch.UseLanguageFilterNullAllowed)
                    lSQL += " AND (eplng.ep_value IS NULL OR eplng.ep_value = " + Utils.txt2sql(resourceSearch.Language) + ")";
                else
                    lSQL += " AND eplng.ep_value = " + Utils.txt2sql(resourceSearch.Language);
            }

            // ModalityKind is matched as a bit mask: a system tag qualifies when its Type shares
            // any bit with the value. For example, a value of 6 matches tag types 2, 4 or 6, but
            // not 1.
            if (resourceSearch.ModalityKind.HasValue)
            {
                lSQL += $" AND fi.idea_id  in (select distinct idea_id from IdeaTag it inner join Tag t on it.tag_id = t.tag_id and t.is_system = 1 and (t.Type & {(int)resourceSearch.ModalityKind.Value}) <> 0)";
            }

            lSQL += " AND fi.idea_id NOT IN (SELECT idea_id FROM IdeaDestination id INNER JOIN List l on l.list_id = id.list_id WHERE l.ext_id = 'JALTAREL_TRASH')";
            lSQL += " AND fi.idea_id NOT IN (SELECT idea_id FROM IdeaDestination id INNER JOIN List l on l.list_id = id.list_id WHERE l.ext_id = 'JALTAREL_Hidden')";

            // The learn-project subquery is opened in both branches and left open, so the
            // invisible-list condition below is added inside it. The closing parenthesis comes
            // last, and reordering these appends breaks the SQL.
            if (resourceSearch.LearnProjectId > 0)
            {
                // A value of true keeps ideas that already have a child idea, linked through
                // Parent_IdeaId, in the learn project; any other value keeps ideas without one.
                // The NOT IN branch filters out NULL parents, because NOT IN against a set
                // containing NULL matches no rows.
                if (resourceSearch.AvailableInLearn == true)
                {
                    lSQL += " AND i.idea_id IN (select iLearn.Parent_IdeaId FROM Idea iLearn WHERE iLearn.project_id=" + resourceSearch.LearnProjectId;
                }
                else
                    lSQL += " AND i.idea_id NOT IN (select iLearn.Parent_IdeaId FROM Idea iLearn WHERE iLearn.project_id=" + resourceSearch.LearnProjectId + " AND iLearn.Parent_IdeaId IS NOT NULL ";

                // In both branches, a child placed in one of the learn project's
                // InvisibleListTable lists is ignored when deciding whether its parent has a
                // counterpart.
                lSQL += " AND iLearn.idea_id NOT IN ( SELECT DISTINCT id.idea_id FROM IdeaDestination id INNER JOIN dbo.InvisibleListTable("
                        + resourceSearch.LearnProjectId + ") tbl ON id.list_id = tbl.list_id)";
                lSQL += " )";
            }

            // TagType is compared for equality, unlike the bit test on ModalityKind, so only tags
            // of exactly that type qualify.
            if (resourceSearch.TagType != null)
            {
                lSQL += string.Format(" AND fi.idea_id IN (SELECT idea_id FROM ideaTag it INNER JOIN Tag t on it.tag_id=t.tag_id and t.is_system =1 and t.Type={0})", resourceSearch.TagType.Value);
            }

            var lDS = lSQLConn.FillDataSet(lSQL, 0, resourceSearch.RowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }

        public static DataSet GetFilteredIdeasForWS(
            String pTagList,
            String pCategory,
            Int32 pAuthorId,
            String pStatus,
            Boolean pFav,
            Int32 pPmId,
            Int32 pRowCount,
            Boolean pHighlighted,
            String pExtProp,
            String pExtPropValue,
            String pLng,
            int UseLngFiltering,
            int UseLngFilteringNullAllowed, int projectId, int thisPmId
        )
        {
            SQLConn lSQLConn = new SQLConn();
            lSQLConn.OpenConnection();

            var lTagList = pTagList;
            if (!string.IsNullOrEmpty(pCategory))
            {
                // The category is appended as given, with no trailing-comma trim. "9," therefore
                // adds an empty last tag id and raises len by one.
                lTagList += string.IsNullOrEmpty(lTagList) ? "" : ",";
                lTagList += pCategory;
            }

            var len = lTagList.Split(new[] { ',' }).Length;

            // The Idea table is always joined here because the select list returns its title,
            // illustration, cdate and viewcount columns.
            String lSQL = "SELECT fi.idea_id, i.title, i.illustration, i.cdate, i.viewcount FROM dbo.GetFilteredByTagIdsIdeas(" + projectId + ", " + Utils.txt2sql(lTagList) + ", " + len + ") fi";
            lSQL += " INNER JOIN dbo.GetIdeaForPMember(" + thisPmId + ") pmi ON fi.idea_id = pmi.idea_id ";
            lSQL += " INNER JOIN dbo.Idea i ON fi.idea_id = i.idea_id";
            if (pFav == true)
                lSQL += " LEFT JOIN dbo.IdeaMark im ON im.idea_id = fi.idea_id";

            // Both strings are split without a null check, so pExtProp and pExtPropValue must be
            // non-null; pass empty strings when no property filter is wanted.
            var extPropsList = pExtProp.Split(new[] { ',' });
            var extPropValueList = pExtPropValue.Split(new[] { ',' });
            if (!String.IsNullOrEmpty(pExtProp))
            {
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    var strAlias = "iep" + i;
                    lSQL += " LEFT JOIN dbo.IdeaExtProp " + strAlias + " ON " + strAlias + ".idea_id = fi.idea_id AND " + strAlias + ".ep_key = " + Utils.txt2sql(extPropsList[i]);
                }
            }
            if (UseLngFiltering == 1)
            {
                lSQL += " LEFT JOIN dbo.IdeaExtProp eplng ON eplng.ep_key = 'lng' AND eplng.idea_id = fi.idea_id";
            }

            lSQL += " WHERE 1=1";
            if (pAuthorId > 0)
                lSQL += " AND fi.author_id = " + pAuthorId;
            if (pStatus != "")
                lSQL += " AND i.status = " + Utils.txt2sql(pStatus);
            if (pFav == true)
                lSQL += " AND im.pm_id = " + pPmId;
            if (pHighlighted == true)
                lSQL += " AND i.highlighted = 1";
            // In this variant every property condition is joined with AND, with no surrounding
            // parenthesis and no OR mode.
            if (!String.IsNullOrEmpty(pExtProp))
            {
                for (int i = 0; i < extPropsList.Length; i++)
                {
                    var strAlias = "iep" + i;
                    //*     compare aussi si !=""
                    if (i < extPropValueList.Length)
                    {
                        if (!String.IsNullOrEmpty(extPropValueList[i]))
                            lSQL += " AND " + strAlias + ".ep_value = " + Utils.txt2sql(extPropValueList[i]);
                        else
                            lSQL += " AND " + strAlias + ".ep_value IS NOT NULL";
                    }
                    else
                        lSQL += " AND " + strAlias + ".ep_value IS NOT NULL";
                }
            }

            if (UseLngFiltering == 1)
            {
                if (UseLngFilteringNullAllowed == 1)
                    lSQL += " AND (eplng.ep_value IS NULL OR eplng.ep_value = " + Utils.txt2sql(pLng) + ")";
                else
                    lSQL += " AND eplng.ep_value = " + Utils.txt2sql(pLng);
            }

            // This variant applies no trash or hidden list exclusion and no publish switch, so its
            // results can differ from GetFilteredIdeas for the same filters.
            DataSet lDS = lSQLConn.FillDataSet(lSQL, 0, pRowCount);

            lSQLConn.CloseConnection();
            return lDS;
        }
    }
}
