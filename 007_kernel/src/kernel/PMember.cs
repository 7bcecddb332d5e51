/*
 * Wraps one project membership, the link between a member and a project, and forwards most
 * requests to Dal.Member.DalPMember with this instance's PMemberId appended, and sometimes
 * ProjectId or MemberId as well. Load must run first, through the int constructor or directly,
 * because nearly every other method reads the ids it sets. Load, the permission lookup and the two
 * fullest GetAllIdeas overloads read through CacheManager. Revoke, UnRevoke and SetPermission
 * remove the matching keys so the next read goes back to the database. Many overload chains fill
 * in defaults and funnel into one full overload, and the export methods build HTML or XML from
 * this data and from related Member, Project, Idea, Article and Event objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Entities;
using System.Xml;
using galrovex;
using System.Web;

namespace kernel
{
    /// <summary>
    /// Project-scoped member built on ProjectMember, whose PMemberId, ProjectId, MemberId, flags
    /// and dates are filled by Load. Instances are marked serializable, so the Member property and
    /// the InstructorUnavailibilities list travel with them.
    /// </summary>
    [Serializable]
    public class PMember: ProjectMember
    {
        /// <summary>
        /// Leaves every inherited id at its default, so the data methods only work after Load is
        /// called or the ids are set by hand.
        /// </summary>
        public PMember() { }
        /// <summary>
        /// Loads at once, so a new PMember(id) is ready for any of the query methods.
        /// </summary>
        public PMember(int pPMemberId)
        {
            Load(pPMemberId);
        }

        /// <summary>
        /// Sets PMemberId first, then reads row 0 of the "Result" table through CacheManager under
        /// the key "CachedPMember_{id}", calling the DAL only when the cache supplies nothing.
        /// Revoke and UnRevoke remove that same key, so the key format must stay identical in all
        /// three places. It returns 1 whether or not a row was found.
        /// </summary>
        public int Load(int pPMemberId)
        {
            this.PMemberId = pPMemberId;

            // The lambda is the fill-on-miss loader. The numeric and boolean arguments go to
            // CacheManager unchanged, and Load does not depend on their meaning.
            DataSet pm = CacheManager<DataSet>.Get(string.Format("CachedPMember_{0}", PMemberId), () => Dal.Member.DalPMember.Load(PMemberId), 5, false);

            // When the DataSet fails this check, only PMemberId changes. ProjectId, MemberId and
            // Member keep whatever values they had before.
            if (Utils.IsDataSetValid(pm))
            {
                // Each column is copied only when it is not DBNull, so a null column leaves the
                // property at its previous value rather than resetting it.
                if (pm.Tables["Result"].Rows[0]["project_id"] != DBNull.Value)
                {
                    // The value is parsed from its string form, so a non-numeric value throws
                    // FormatException here and aborts the rest of the load.
                    this.ProjectId = int.Parse(pm.Tables["Result"].Rows[0]["project_id"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                {
                    this.MemberId = int.Parse(pm.Tables["Result"].Rows[0]["member_id"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["disabled"] != DBNull.Value)
                {
                    // bool.Parse accepts only "True" or "False" in any casing, which is the string
                    // form of a boolean column value.
                    this.IsDisabled = bool.Parse(pm.Tables["Result"].Rows[0]["disabled"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                {
                    // The date goes through ToString and DateTime.Parse, so both steps use the
                    // current culture's date format.
                    this.RegistrationDate = DateTime.Parse(pm.Tables["Result"].Rows[0]["cdate"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["ddate"] != DBNull.Value)
                {
                    this.DisabledDate = DateTime.Parse(pm.Tables["Result"].Rows[0]["ddate"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["isOwner"] != DBNull.Value)
                {
                    this.IsOwner = bool.Parse(pm.Tables["Result"].Rows[0]["isOwner"].ToString());
                }
                if (pm.Tables["Result"].Rows[0]["notification"] != DBNull.Value)
                {
                    this.EmailNotification = bool.Parse(pm.Tables["Result"].Rows[0]["notification"].ToString());
                }
                // Load the points
                if (pm.Tables["Result"].Rows[0]["points"] != DBNull.Value)
                {
                    this.Points = int.Parse(pm.Tables["Result"].Rows[0]["points"].ToString());
                }

                // Load sub entities
                this.Member = new Member(MemberId);
            }
            return 1;
        }

        /// <summary>
        /// Assigned only by a successful Load. The export methods build their own Member and do not
        /// read this property.
        /// </summary>
        public Member Member { get; set; }

        /// <summary>
        /// Thin pass-through; the filter string defaults to "all" and is interpreted by the DAL.
        /// </summary>
        public DataSet GetPortfolio(string pFilter = "all")
        {
            return Dal.Member.DalPMember.GetPortfolio(pFilter, PMemberId);
        }

        public DataSet GetDocuments(int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetDocuments(pRowCount, PMemberId);
        }

        public DataSet GetVotes()
        {
            return Dal.Member.DalPMember.GetVotes(PMemberId);
        }

        /// <summary>
        /// Owners get 1 at once, with no cache or database lookup. Anyone else gets the DAL result
        /// cached under a key built from object, action, PMemberId and ProjectId. For example,
        /// ("idea","edit") for pm 7 in project 3 uses "CachedPermission_idea_edit_7_3".
        /// </summary>
        public int GetPermission(string pObject, string pAction)
        {
            if (this.IsOwner)
                return 1;
            else
                return CacheManager<int>.Get(string.Format("CachedPermission_{0}_{1}_{2}_{3}", pObject, pAction, PMemberId, ProjectId), () => Dal.Member.DalPMember.GetPermission(pObject, pAction, PMemberId, ProjectId), 1, false);
        }

        /// <summary>
        /// Does nothing for owners, matching GetPermission, which never reads stored permissions
        /// for them.
        /// </summary>
        public void SetPermission(string pObject, string pAction, bool pPermission)
        {
            if (!IsOwner)
            {
                // The cached entry is dropped before the write so the next GetPermission reads the
                // new value from the DAL. This key format must match the one in GetPermission
                // exactly.
                CacheManager<int>.Remove(string.Format("CachedPermission_{0}_{1}_{2}_{3}", pObject, pAction, PMemberId, ProjectId));
                Dal.Member.DalPMember.SetPermission(pObject, pAction, pPermission, PMemberId, ProjectId);
            }
        }

        /// <summary>
        /// Return the html export of the Member
        /// - Name
        /// - Join at...
        /// - Bio
        /// - Info: location, website, twitter
        /// </summary>
        /// <returns></returns>
        public string GetHtmlExport()
        {
            // A fresh Member is constructed from MemberId on every call, so the export reflects
            // current member data even if the Member property is stale.
            Member m = new Member(MemberId);
            string lExport = "";

            // First and last name are joined with a space and HTML-encoded as a whole.
            lExport += "<h3>" + HttpUtility.HtmlEncode(m.FirstName + " " + m.LastName) + "</h3>\n";
            // The join date uses the default ToString of the current culture, so the text differs
            // between server locales.
            lExport += "<div class=\"info\">Joined on " + RegistrationDate.ToString() + "</div>\n";
            // The bio is appended as raw HTML, unlike the other member fields, so any markup it
            // holds is kept.
            lExport += (!string.IsNullOrEmpty(m.Bio) ? m.Bio : "");
            // Location is always written, even when the country is empty; the country code goes
            // through SQLUtils.GetLitteralCountry before encoding.
            lExport += "<div class=\"moreinfo\"> Location: " + HttpUtility.HtmlEncode(SQLUtils.GetLitteralCountry(m.Country)) + "<br />\n";
            // The Website line appears only for a non-empty value. The href uses attribute
            // encoding and the link text uses element encoding.
            lExport += (!string.IsNullOrEmpty(m.Website) ? " Website: <a href=\"" + HttpUtility.HtmlAttributeEncode(m.Website) + "\">" + HttpUtility.HtmlEncode(m.Website) + "</a><br />\n" : "");
            // The handle is first path-encoded for the URL and then attribute-encoded for the
            // href, while the visible text is only HTML-encoded.
            lExport += (!string.IsNullOrEmpty(m.Twitter) ? " Twitter: <a href=\"http://www.twitter.com/" + HttpUtility.HtmlAttributeEncode(HttpUtility.UrlPathEncode(m.Twitter)) + "\">" + HttpUtility.HtmlEncode(m.Twitter) + "</a><br />\n" : "");
            lExport += "</div>\n";

            return lExport;
        }

        /// <summary>
        /// Creates the element through pDoc but does not attach it; the caller must append the
        /// returned element wherever it belongs.
        /// </summary>
        public XmlElement GetXmlExport(XmlDocument pDoc)
        {
            Member m = new Member(MemberId);
            XmlElement atMember, atMemberBio;

            atMember = pDoc.CreateElement("Member");
            atMember.SetAttribute("Name", m.FirstName + " " + m.LastName);
            // Id carries PMemberId, the project membership id, not the underlying MemberId.
            atMember.SetAttribute("Id", PMemberId.ToString());
            atMember.SetAttribute("JoinDate", RegistrationDate.ToString());
            // Location is written only when the country has non-whitespace text. Website and
            // Twitter below are written unconditionally.
            if(!string.IsNullOrWhiteSpace(m.Country))
            {
                atMember.SetAttribute("Location", SQLUtils.GetLitteralCountry(m.Country));
            }
            atMember.SetAttribute("Website", m.Website);
            atMember.SetAttribute("Twitter", m.Twitter);

            // Three avatar URLs are emitted at sizes 24, 50 and 80, each from Member.GetAvatarUrl.
            atMember.SetAttribute("Avatar_24", m.GetAvatarUrl(24));
            atMember.SetAttribute("Avatar_50", m.GetAvatarUrl(50));
            atMember.SetAttribute("Avatar_80", m.GetAvatarUrl(80));

            // The Bio element is always appended. It holds a CDATA copy of the bio only when the
            // bio is non-empty, and stays an empty element otherwise.
            atMemberBio = pDoc.CreateElement("Bio");
            if (m.Bio != null && m.Bio != "")
            {
                XmlCDataSection atMemberBioData = pDoc.CreateCDataSection(m.Bio);
                atMemberBio.AppendChild(atMemberBioData);
            }
            atMember.AppendChild(atMemberBio);

            return atMember;
        }

        /// <summary>
        /// Clears the cached Load data before changing state in the DAL, so a later Load reads the
        /// new state instead of the cached row.
        /// </summary>
        public override void Revoke()
        {
            CacheManager<DataSet>.Remove(string.Format("CachedPMember_{0}", PMemberId));
            Dal.Member.DalPMember.Revoke(PMemberId);
        }

        /// <summary>
        /// Mirror of Revoke, with the same cache eviction before the DAL call.
        /// </summary>
        public void UnRevoke()
        {
            CacheManager<DataSet>.Remove(string.Format("CachedPMember_{0}", PMemberId));
            Dal.Member.DalPMember.UnRevoke(PMemberId);
        }

        /// <summary>
        /// Full form of the message query that the shorter overloads below funnel into. Object type
        /// "M", "A" or "E" selects messages, articles or events, and pYyyyMM, pLng and the two
        /// flags narrow the result.
        /// </summary>
        public DataSet GetAllMessages(int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted)
        {
            return Dal.Member.DalPMember.GetAllMessages(pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, PMemberId);
        }

        public DataSet GetAllMessages(int pRowCount, string pObjectType, string pYyyyMM)
        {
            // Defaults are an empty language, null language allowed and not highlighted only.
            return this.GetAllMessages(pRowCount, pObjectType, pYyyyMM, string.Empty, true, false);
        }

        public DataSet GetAllMessages(int pRowCount, string pObjectType)
        {
            // Also leaves the month empty. GetAllMessages(10) traces to (10, "M", "", "", true,
            // false).
            return this.GetAllMessages(pRowCount, pObjectType, string.Empty, string.Empty, true,false);
        }
        public DataSet GetAllMessages(int pRowCount = 0)
        {
            return this.GetAllMessages(pRowCount, "M");
        }

        /// <summary>
        /// Articles are messages of object type "A" with no month filter.
        /// </summary>
        public DataSet GetAllArticles(string pLng, bool pAllowNullLng, bool pHighlighted, int pRowCount)
        {
            return this.GetAllMessages(pRowCount, "A", string.Empty, pLng, pAllowNullLng, pHighlighted);
        }

        public DataSet GetAllArticles(string pLng, bool pAllowNullLng, int pRowCount = 0)
        {
            return this.GetAllMessages(pRowCount, "A", string.Empty, pLng, pAllowNullLng, false);
        }

        /// <summary>
        /// Goes through the two-argument GetAllMessages, so language and highlight take its
        /// defaults.
        /// </summary>
        public DataSet GetAllArticles(int pRowCount = 0)
        {
            return this.GetAllMessages(pRowCount, "A");
        }

        /// <summary>
        /// Events are messages of object type "E", filtered to the month string given.
        /// </summary>
        public DataSet GetAllEvents(string pYyyyMM, int pRowCount = 0)
        {
            return this.GetAllMessages(pRowCount, "E", pYyyyMM);
        }

        public DataSet GetAllEvents(int pRowCount = 0)
        {
            // Defaults to the current month on the local clock, formatted as four-digit year then
            // two-digit month, so only that month's events are returned.
            string lYyyyMM;
            lYyyyMM = DateTime.Now.ToString("yyyyMM");
            return this.GetAllEvents(lYyyyMM, pRowCount);
        }

        /// <summary>
        /// Same filtering as GetAllMessages restricted to one tag. ascOrder sets the sort direction
        /// the DAL applies.
        /// </summary>
        public DataSet GetAllMessagesFromTag(int pTagId, int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted, bool ascOrder)
        {
            return Dal.Member.DalPMember.GetAllMessagesFromTag(pTagId, pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, PMemberId, ascOrder);
        }

        public DataSet GetAllArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, bool pHighlighted, int pRowCount, bool ascOrder = false)
        {
            return this.GetAllMessagesFromTag(pTagId, pRowCount, "A", string.Empty, pLng, pAllowNullLng, pHighlighted, ascOrder);
        }

        public DataSet GetAllArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, int pRowCount = 0)
        {
            // Default highlight and sort flags are both false.
            return this.GetAllMessagesFromTag(pTagId, pRowCount, "A", string.Empty, pLng, pAllowNullLng, false,false);
        }

        public DataSet GetAllArticlesFromTag(int pTagId, int pRowCount = 0)
        {
            // Empty language with null language allowed, matching the defaults of the untagged
            // article overloads.
            return this.GetAllMessagesFromTag(pTagId, pRowCount, "A", string.Empty, string.Empty, true, false,false);
        }

        /// <summary>
        /// Category counterpart of GetAllMessages with the same filter set and no sort flag.
        /// </summary>
        public DataSet GetAllMessagesFromCat(int pCategoryId, int pRowCount, string pObjectType, string pYyyyMM, string pLng, bool pAllowNullLng, bool pHighlighted)
        {
            return Dal.Member.DalPMember.GetAllMessagesFromCat(pCategoryId, pRowCount, pObjectType, pYyyyMM, pLng, pAllowNullLng, pHighlighted, PMemberId);
        }

        public DataSet GetAllArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, bool pHighlighted, int pRowCount)
        {
            return this.GetAllMessagesFromCat(pCategoryId, pRowCount, "A", string.Empty, pLng, pAllowNullLng, pHighlighted);
        }

        public DataSet GetAllArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount = 0)
        {
            return this.GetAllMessagesFromCat(pCategoryId, pRowCount, "A", string.Empty, pLng, pAllowNullLng, false);
        }

        public DataSet GetAllArticlesFromCat(int pCategoryId, int pRowCount = 0)
        {
            // Same defaults as GetAllArticlesFromTag(int, int), applied to a category instead.
            return this.GetAllMessagesFromCat(pCategoryId, pRowCount, "A", string.Empty, string.Empty, true, false);
        }

        public DataSet GetMessages(string pType, int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetMessages(pType, pRowCount, PMemberId);
        }

        public DataSet GetPrivateMessages(int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetPrivateMessages(pRowCount, PMemberId);
        }

        public DataSet GetPrivateAndListMessages(int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetPrivateAndListMessages(pRowCount, PMemberId);
        }

        /// <summary>
        /// Returns all the lists where the PMember is a member of
        /// </summary>
        /// <returns></returns>
        public DataSet GetLists(bool isSystem = false)
        {
            return Dal.Member.DalPMember.GetLists(PMemberId, isSystem);
        }

        /// <summary>
        /// Return True if the current PMember is a member of the list
        /// </summary>
        /// <param name="pListId">List Id</param>
        /// <returns></returns>
        public bool IsMemberOfTheList(int pListId)
        {
            return Dal.Member.DalPMember.IsMemberOfTheList(pListId, PMemberId);
        }

        public string GetExtProp(string pKey)
        {
            return Dal.Member.DalPMember.GetExtProp(pKey, PMemberId);
        }

        /// <summary>
        /// Static, so it needs no loaded instance. A null pMemberId is passed through to the DAL
        /// unchanged.
        /// </summary>
        public static bool CheckExistExtProp(string pKey, string epValue, int? pMemberId = null)
        {
            return Dal.Member.DalPMember.CheckExistExtProp(pKey, epValue, pMemberId);
        }

        /// <summary>
        /// Set/Add an extended property
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="pValue"></param>
        public void SetExtProp(string pKey, string pValue)
        {
            Dal.Member.DalPMember.SetExtProp(pKey, pValue, PMemberId);
        }

        /// <summary>
        /// Delete an extended property
        /// </summary>
        /// <param name="pKey"></param>
        public void DropExtProp(string pKey)
        {
            Dal.Member.DalPMember.DropExtProp(pKey, PMemberId);
        }

        /// <summary>
        /// Applies a role
        /// </summary>
        /// <param name="pRole">Role</param>
        public void ApplyRole(string pRole)
        {
            // Scoped by both PMemberId and ProjectId, so the instance must have been loaded first.
            Dal.Member.DalPMember.ApplyRole(pRole, PMemberId, ProjectId);
        }

        /// <summary>
        /// Full form of the highlighted-idea query. GetHighlighedIdeas() traces to (0), then (0,
        /// 0), then (0, null, true, 0): category 0, no language, null language allowed, row count
        /// 0.
        /// </summary>
        public DataSet GetHighlighedIdeas(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount)
        {
            return Dal.Member.DalPMember.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, pRowCount, PMemberId);
        }

        public DataSet GetHighlighedIdeas(int pCategoryId, string pLng, bool pAllowNullLng)
        {
            return this.GetHighlighedIdeas(pCategoryId, pLng, pAllowNullLng, 0);
        }

        public DataSet GetHighlighedIdeas(int pCategoryId, int pRowCount)
        {
            // A null language is passed here, whereas the message overloads pass string.Empty.
            return this.GetHighlighedIdeas(pCategoryId, null, true, pRowCount);
        }

        public DataSet GetHighlighedIdeas(int pRowCount)
        {
            return this.GetHighlighedIdeas(0, pRowCount);
        }

        public DataSet GetHighlighedIdeas()
        {
            return this.GetHighlighedIdeas(0);
        }

        /// <summary>
        /// Cached under a five-part key of PMemberId, language, null-language flag, sort kind and
        /// row count, and always asks the DAL for non-highlighted ideas. A null pLng is written as
        /// an empty segment in the key.
        /// </summary>
        public DataSet GetAllIdeas(string pLng, bool pAllowNullLng, string pSortKind, int pRowCount)
        {
            return CacheManager<DataSet>.Get(string.Format("CachedPMemberGetIdeas_{0}_{1}_{2}_{3}_{4}", PMemberId, pLng, pAllowNullLng, pSortKind, pRowCount), () => Dal.Member.DalPMember.GetAllIdeas(pLng, pAllowNullLng, pSortKind, pRowCount, PMemberId, false), 5, false);
        }

        public DataSet GetAllIdeas(string pLng, bool pAllowNullLng, string pSortKind, int pRowCount, bool HighLighted)
        {
            // The key has a sixth segment for HighLighted. Calls with HighLighted false therefore
            // use a separate cache entry from the five-argument overload even though both fetch
            // the same thing.
            return CacheManager<DataSet>.Get(string.Format("CachedPMemberGetIdeas_{0}_{1}_{2}_{3}_{4}_{5}", PMemberId, pLng, pAllowNullLng, pSortKind, pRowCount, HighLighted), () => Dal.Member.DalPMember.GetAllIdeas(pLng, pAllowNullLng, pSortKind, pRowCount, PMemberId, HighLighted), 5, false);
        }

        public DataSet GetAllIdeas(string pLng, bool pAllowNullLng, string pSortKind, bool HighLighted)
        {
            return this.GetAllIdeas(pLng, pAllowNullLng, pSortKind, 0, HighLighted);
        }

        public DataSet GetAllIdeas(string pLng, bool pAllowNullLng, string pSortKind)
        {
            return this.GetAllIdeas(pLng, pAllowNullLng, pSortKind, 0);
        }

        public DataSet GetAllIdeas(string pSortKind, int pRowCount, bool HighLighted)
        {
            // A null language with null language allowed is the default for the shorter overloads.
            // The sort kind "default" is added further down the chain.
            return this.GetAllIdeas(null, true, pSortKind, pRowCount, HighLighted);
        }

        public DataSet GetAllIdeas(string pSortKind, int pRowCount)
        {
            return this.GetAllIdeas(null, true, pSortKind, pRowCount);
        }

        public DataSet GetAllIdeas(string pSortKind, bool HighLighted)
        {
            return this.GetAllIdeas(pSortKind, 0, HighLighted);
        }

        public DataSet GetAllIdeas(string pSortKind)
        {
            return this.GetAllIdeas(pSortKind, 0);
        }

        public DataSet GetAllIdeas(bool HighLighted)
        {
            return this.GetAllIdeas("default", 0, HighLighted);
        }

        public DataSet GetAllIdeas()
        {
            // GetAllIdeas() traces to ("default", 0), then (null, true, "default", 0), landing in
            // the cached five-argument overload.
            return this.GetAllIdeas("default", 0);
        }

        /// <summary>
        /// Not cached, unlike GetAllIdeas; every call goes to the DAL.
        /// </summary>
        public DataSet GetIdeasFromCat(int pCategoryId, string pLng, bool pAllowNullLng, string pSortKind, int pRowCount)
        {
            return Dal.Member.DalPMember.GetIdeasFromCat(pCategoryId, pLng, pAllowNullLng, pSortKind, pRowCount, PMemberId);
        }

        public DataSet GetIdeasFromCat(int pCategoryId, string pLng, bool pAllowNullLng, string pSortKind)
        {
            return this.GetIdeasFromCat(pCategoryId, pLng, pAllowNullLng, pSortKind, 0);
        }

        public DataSet GetIdeasFromCat(int pCategoryId, string pSortKind, int pRowCount)
        {
            return this.GetIdeasFromCat(pCategoryId, null, true, pSortKind, pRowCount);
        }

        public DataSet GetIdeasFromCat(int pCategoryId, string pSortKind)
        {
            return this.GetIdeasFromCat(pCategoryId, pSortKind, 0);
        }

        public DataSet GetIdeasFromCat(int pCategoryId)
        {
            // Fills sort kind "default" and row count 0, then a null language with null language
            // allowed.
            return this.GetIdeasFromCat(pCategoryId, "default", 0);
        }

        /// <summary>
        /// Full filter query. Beyond the caller's filters it adds the language-filtering settings
        /// from CfgVar, ProjectId and PMemberId, so language filtering is governed by configuration
        /// as well as by pLng.
        /// </summary>
        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted, string pExtProp, string pExtPropValue, string pLng, bool removeUnpublished = false, bool extPropOR = false, string extPropPublish = null)
        {
            return Dal.Member.DalPMember.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, pHighlighted, pExtProp, pExtPropValue, pLng, CfgVar.USE_LNG_FILTERING, CfgVar.USE_LNG_FILTERING_NULL_ALLOWED, ProjectId, PMemberId, removeUnpublished, extPropOR, extPropPublish);
        }

        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted, string pExtProp, string pExtPropValue)
        {
            // Each shorter overload fills one more trailing argument with an empty string or false
            // and delegates upward.
            return this.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, pHighlighted, pExtProp, pExtPropValue, string.Empty);
        }

        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted, string pExtProp)
        {
            return this.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, pHighlighted, pExtProp, string.Empty);
        }

        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted)
        {
            return this.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, pHighlighted, string.Empty, string.Empty);
        }

        public DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount)
        {
            return this.GetFilteredIdeas(pTagList, pCategory, pAuthorId, pStatus, pFav, pPmId, pRowCount, false, string.Empty, string.Empty);
        }

        public DataSet GetFilteredIdeas(string pTagList, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount)
        {
            // An empty category string is passed, so the category filter is left blank.
            return this.GetFilteredIdeas(pTagList, "", pAuthorId, pStatus, pFav, pPmId, pRowCount);
        }

        public DataSet GetFilteredIdeas(string pTagList, int pAuthorId, int pRowCount)
        {
            // Fills an empty status, not-favourite and pmId 0.
            return this.GetFilteredIdeas(pTagList, pAuthorId, "", false, 0, pRowCount);
        }

        public DataSet GetFilteredIdeas(int pAuthorId)
        {
            return this.GetFilteredIdeas("", pAuthorId, 0);
        }

        public DataSet GetFilteredIdeas(string pTagList, int pAuthorId)
        {
            return this.GetFilteredIdeas(pTagList, pAuthorId, 0);
        }

        public DataSet GetFilteredIdeas(string pTagList)
        {
            return this.GetFilteredIdeas(pTagList, 0);
        }

        /// <summary>
        /// With no arguments this calls GetIdeas("default", 0), a separate DAL query, instead of
        /// the filter chain above.
        /// </summary>
        public DataSet GetFilteredIdeas()
        {
            return this.GetIdeas("default", 0);
        }

        public DataSet GetSpecialIssues()
        {
            // Selects ideas whose extended property "specialissue" equals "true", with every other
            // filter blank, 0 or false.
            return GetFilteredIdeas("", "", 0, "", false, 0, 0, false, "specialissue", "true");
        }



        /// <summary>
        /// Check if there is a PMember access to a specific idea
        /// </summary>
        /// <param name="pIdeaId">Idea Id</param>
        /// <returns></returns>
        public bool HasIdeaAccess(int pIdeaId)
        {
            return Dal.Member.DalPMember.HasIdeaAccess(pIdeaId, PMemberId);
        }

        /// <summary>
        /// Check if there is a PMember access to a specific message
        /// </summary>
        /// <param name="pMessageId">Message</param>
        /// <param name="pObjectType">object_type</param>
        /// <returns></returns>
        public bool HasMessageAccess(int pMessageId, string pObjectType)
        {
            return Dal.Member.DalPMember.HasMessageAccess(pMessageId, pObjectType, PMemberId);
        }

        /// <summary>
        /// Articles are checked as messages of object type "A".
        /// </summary>
        public bool HasArticleAccess(int pArticleId)
        {
            return this.HasMessageAccess(pArticleId, "A");
        }

        /// <summary>
        /// Events are checked as messages of object type "E".
        /// </summary>
        public bool HasEventAccess(int pEventId)
        {
            return this.HasMessageAccess(pEventId, "E");
        }

        /// <summary>
        /// Defaults to a 31-day window with no language and null language allowed.
        /// </summary>
        public DataSet GetNotificationForLatestActivity(string pLng = "", bool pAllowNullLng = true, int pDeltaDay = 31)
        {
            return Dal.Member.DalPMember.GetNotificationForLatestActivity(pLng, pAllowNullLng, pDeltaDay, PMemberId);
        }

        public DataSet GetNotificationForLatestActivityBk(string pLng = "", bool pAllowNullLng = true, int pDeltaDay = 31)
        {
            return Dal.Member.DalPMember.GetNotificationForLatestActivityBk(pLng, pAllowNullLng, pDeltaDay, PMemberId);
        }

        /// <summary>
        /// pIdeaId -1 is the default passed when no idea is given. Upcoming-only is on by default
        /// and highlighted-only is off.
        /// </summary>
        public DataSet GetIdeaEvents(int pIdeaId = -1, string pRegStatus = "", bool pUpcomingOnly = true, bool pHighlightedOnly = false)
        {
            return Dal.Member.DalPMember.GetIdeaEvents(pIdeaId, pRegStatus, pUpcomingOnly, pHighlightedOnly, PMemberId);
        }

        public DataSet GetIdeaEvents(string pRegStatus)
        {
            // Keeps the defaults for upcoming and highlighted and fills only the registration
            // status.
            return this.GetIdeaEvents(-1, pRegStatus);
        }

        public bool RequestMissionRegistration(int missionId)
        {
            return true;
        }

        /// <summary>
        /// Writes the registration first, then loads the event to find its linked idea. When one
        /// exists, the same status is copied onto this member's assignment for that idea, so the
        /// two records change together. When GetLinkedIdeaId returns null, only the registration is
        /// updated.
        /// </summary>
        public void UpdateEventRegistration(int pEventId, string status, Enums.EventRegistrationAttendance? attendance = null)
        {
            Dal.Member.DalPMember.UpdateEventRegistration(pEventId, this.PMemberId, status, attendance);
            var e = new Event(pEventId);
            var eventIdea = e.GetLinkedIdeaId();

            if (eventIdea != null)
            {
                IdeaAsgn.CreateOrUpdateStatus(this.PMemberId, eventIdea.IdeaId, status, pEventId);
            }
        }

        /// <summary>
        /// -1 is the default event id and is passed through as is.
        /// </summary>
        public DataSet GetEventReg(int pEventId = -1)
        {
            return Dal.Member.DalPMember.GetEventReg(pEventId, this.PMemberId);
        }

        /// <summary>
        /// Only pEventId reaches the DAL, so this returns the event's registrations without any
        /// restriction to this member.
        /// </summary>
        public DataSet GetAllEventReg(int pEventId)
        {
            return Dal.Member.DalPMember.GetAllEventReg(pEventId);
        }

        public DataSet GetRootCategoryTree(string pLng)
        {
            return Dal.Member.DalPMember.GetRootCategoryTree(pLng, PMemberId);
        }

        public DataSet GetRootCategoryTreeWithEPFilter(string pEPKey, string pEPValue, string pLng)
        {
            return Dal.Member.DalPMember.GetRootCategoryTreeWithEPFilter(pEPKey, pEPValue, pLng, PMemberId);
        }

        public DataSet GetCategoryTreeWithEPFilter(int pParentCatId, string pEPKey, string pEPValue, string pLng)
        {
            return Dal.Member.DalPMember.GetCategoryTreeWithEPFilter(pParentCatId, pEPKey, pEPValue, pLng, PMemberId);
        }

        public DataSet GetCategoryTree(int pParentCatId, string pLng)
        {
            return Dal.Member.DalPMember.GetCategoryTree(pParentCatId, pLng, PMemberId);
        }

        /// <summary>
        /// A system tag id of 0 and an empty language are the defaults passed through.
        /// </summary>
        public DataSet GetUsedCategoryTree(int pSystemTagId = 0, string pLng = "")
        {
            return Dal.Member.DalPMember.GetUsedCategoryTree(pSystemTagId, pLng, PMemberId);
        }

        /// <summary>
        /// Return all data in HTML
        /// </summary>
        /// <returns></returns>
        public string GetFullHtmlExport(string[] pStatus)
        {
            string lExport;

            lExport = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\"><html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en-US\" lang=\"en-US\"><head>\n" +
                        "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />\n" +
                        "<style type=\"text/css\">\n" +
                        "body,html{font-family:Trebuchet, Verdana, Arial, Helvetica;background-color:#fff;color:#666;font-size:12px;}\n" +
                        "h1,h2{font-weight:400;color:#000;border-bottom:1px solid #000;}\n" +
                        "h1{font-size:2.2em;margin:0 0 25px;}\n" +
                        "h2{font-size:1.8em;margin:30px 0 0;}\n" +
                        "h3{font-size:1.5em;font-weight:400;margin:40px 0 0;}\n" +
                        "h4{color:#0b0;margin:10px 0 0 25px;}\n" +
                        ".ideaTitle{margin:0; color:#b00;}\n" +
                        ".info{font-size:0.9em;font-style:italic;margin:5px 0;}\n" +
                        ".sdescr{font-weight:700;font-style:italic;border:1px solid;background-color:#ffd;margin:10px 0 20px 25px;padding:5px;}\n" +
                        ".ldescr{margin:10px 0 20px 25px;}\n" +
                        ".idea{margin:40px 0 0 15px;}\n" +
                        ".vote,.view,.com{float:left;text-align:center;border:1px solid #CCC;color:#00f;background-color:#ececec;height:40px;width:50px;margin:0 5px 0 0;padding:10px 0 0;}\n" +
                        ".ideaContent{margin:20px 0 20px 25px;}\n" +
                        ".status{color:#00f;font-size:0.8em;margin:0 0 15px;}\n" +
                        ".tag,.doc{margin:5px 0 0 25px;}\n" +
                        ".comment{border-left:1px solid;background-color:#ececec;margin:10px 0 0 25px;padding:0 0 0 5px;}\n" +
                        "</style>\n" +
                        "<title>portal.example export - " + DateTime.Now.ToShortDateString() + "</title>\n" +
                        "</head>\n" +
                        "<body>\n";

            // Title
            lExport += "<h1>portal.example export</h1>\n";
            // These anchor names must match the name attributes emitted before each section
            // heading below.
            lExport += "<ul><li><a href=\"#Project\">Project</a></li>\n" +
                        "<li><a href=\"#Resources\">Resources</a></li>\n" +
                        "<li><a href=\"#Articles\">Articles</a></li>\n" +
                        "<li><a href=\"#Events\">Events</a></li>\n" +
                        "</ul>\n";

            // Project info
            Project p = new Project(ProjectId);
            // The project title is HTML-encoded; it is loaded from ProjectId, so Load must have
            // set it.
            lExport += "<a name=\"Project\" /><h2>" + HttpUtility.HtmlEncode(p.Title) + "</h2>\n";

            // Status list of resources
            lExport += "<a name=\"Resources\" /><h2>Resources</h2>\n";
            // Resources
            var resources = this.GetAllIdeas();
            // Resources come from the parameterless GetAllIdeas, which means the cached,
            // non-highlighted, "default" sort listing.
            var resourcesDt = resources.Tables["Result"];
            int nbResults = resourcesDt.Rows.Count;

            for (int i = 0; i < nbResults; i++)
            {
                // Each row's idea_id is parsed and a full Idea is constructed, so every resource
                // costs its own load.
                Idea idea = new Idea(int.Parse(resourcesDt.Rows[i]["idea_id"].ToString()));

                // An empty status array exports every idea. Otherwise Array.IndexOf keeps only
                // ideas whose Status exactly matches an entry; with {"open"}, an idea in any other
                // status is skipped.
                if (pStatus.Length > 0)
                {
                    string currentStatus = idea.Status;
                    if (Array.IndexOf(pStatus, currentStatus) >= 0)
                    {
                        lExport += idea.GetHtmlExport();
                    }
                }
                else
                {
                    lExport += idea.GetHtmlExport();
                }

            }
            lExport += "\n";

            // Articles
            lExport += "<a name=\"Articles\" /><h2>Messages</h2>\n";
            // The section is headed "Messages" but is filled from GetAllArticles, that is object
            // type "A".
            var articles = this.GetAllArticles();
            var articlesDt = articles.Tables["Result"];
            nbResults = articlesDt.Rows.Count;

            for (int i = 0; i < nbResults; i++)
            {
                // Article ids come from the message_id column.
                Article art = new Article(int.Parse(articlesDt.Rows[i]["message_id"].ToString()));
                lExport += art.GetHtmlExport();
            }
            lExport += "\n";

            // Events
            lExport += "<a name=\"Events\" /><h2>Events</h2>\n";
            // GetAllEvents() uses the current month, so only this month's events are exported.
            var events = this.GetAllEvents();
            var eventsDt = events.Tables["Result"];
            nbResults = eventsDt.Rows.Count;

            for (int i = 0; i < nbResults; i++)
            {
                Event ev = new Event(int.Parse(eventsDt.Rows[i]["message_id"].ToString()));
                lExport += ev.GetHtmlExport();
            }
            lExport += "\n";

            lExport += "</body>\n" +
                "</html>";
            return lExport;
        }

        public string GetFullHtmlExport(string pStatus)
        {
            // Wraps the single status in a one-element array, so only ideas in that exact status
            // are exported.
            string[] pStatusArray = new string[] { pStatus };
            return this.GetFullHtmlExport(pStatusArray);
        }

        public string GetFullHtmlExport()
        {
            // An empty array turns off the status filter in the main overload.
            string[] pStatus = new string[] { };
            return GetFullHtmlExport(pStatus);
        }

        public int GetPersonalCommentCount(string pObject_type, int pObject_Id)
        {
            // Counts only this member's personal comments on the given object.
            return Dal.Member.DalPMember.GetPersonalCommentCount(pObject_type, pObject_Id, this.PMemberId);
        }

        public DataSet GetPersonalCommentList(string pObject_type, int pObject_Id, int pActif)
        {
            return Dal.Member.DalPMember.GetPersonalCommentList(pObject_type, pObject_Id, pActif, PMemberId);
        }

        public DataSet GetCompetenciesEvaluation(string CompetencyList)
        {
            return Dal.Member.DalPMember.GetCompetenciesEvaluation(CompetencyList, PMemberId);
        }

        public DataSet GetCompetenciesById(int pCompetenciesId)
        {
            return Dal.Member.DalPMember.GetCompetenciesById(pCompetenciesId, PMemberId);
        }

        /// <summary>
        /// Static lookup by the pmId given, through the competencies DAL rather than DalPMember.
        /// </summary>
        public static DataSet GetCompetencies(int pmId)
        {
            return Dal.Competencies.DalCompetencies.GetCompetenciesByPMember(pmId);
        }

        public int DeletePersonalComment(int pIdeaPersonalComment_id)
        {
            // Only the comment id is passed, not this member's id, so the DAL call is not limited
            // to this member's comments.
            return Dal.Member.DalPMember.DeletePersonalComment(pIdeaPersonalComment_id);
        }

        public int SetPersonalNoteListInactif(string pObject_type, int pObject_Id)
        {
            return Dal.Member.DalPMember.SetPersonalNoteListInactif(pObject_type, pObject_Id, this.PMemberId);
        }

        public DataSet GetBadges()
        {
            return Dal.Member.DalPMember.GetBadges(this.PMemberId);
        }


        /// <summary>
        /// role defaults to 0 and is passed to the DAL unchanged.
        /// </summary>
        public void AddOrganisation(int pOrgId, int role = 0)
        {
            Dal.Member.DalPMember.AddOrganisation(pOrgId, this.PMemberId, role);
        }

        public void RemoveOrganisation(int pOrgId)
        {
            Dal.Member.DalPMember.RemoveOrganisation(pOrgId, this.PMemberId);
        }

        /// <summary>
        /// Maps the returned DataSet into Organisation objects through the generic mapper.
        /// isthelowest, role and lng are passed to the DAL as given.
        /// </summary>
        public List<Organisation> GetOrganisations(bool isthelowest = false, Enums.OrganizationMemberRole? role = null, string lng = "")
        {

            var dsOrgs = Dal.DalOrganisation.GetOrganisations(this.PMemberId, isthelowest, role, lng);
            kernel.Mapping.Mapper <Organisation> OrgMapper = new Mapping.Mapper<Organisation>();
            return OrgMapper.MapList(dsOrgs);

        }

        /// <summary>
        /// Only the first organisation in the list returned with isthelowest set is examined. Its
        /// members in projectId are fetched, mapped to PMember objects, and searched for
        /// targetPmId. With no such organisation the answer is false.
        /// </summary>
        public bool IsManagerOf(int targetPmId, int projectId)
        {
            bool ismanagerOf = false;
            List<Organisation> manageOrgs = GetOrganisations(true);
            if (manageOrgs.Count > 0)
            {
                // check that the target pmember is a member of this join organisation
                kernel.Mapping.Mapper<PMember> Mapper = new kernel.Mapping.Mapper<PMember>();
                // The literal 1 is passed to GetPMembersFromOrganisation as given; the mapped list
                // is searched with Exists on PMemberId.
                ismanagerOf =  Mapper.MapList(Dal.Project.DalProject.GetPMembersFromOrganisation(manageOrgs[0].OrganizationId, 1, projectId)).Exists(x => x.PMemberId == targetPmId);
            }

            return ismanagerOf;
        }

        public bool IsRoleMemberOf(Enums.OrganizationMemberRole role, int projectId)
        {
            // True when at least one organisation returned with isthelowest set carries the given
            // role for this member.
            return this.GetOrganisations(true, role).Count>0;
        }


        public int GetNbComments()
        {
            return Dal.Member.DalPMember.GetNbComments(PMemberId);
        }

        public List<int> GetIdeaHistory(int pRowCount)
        {
            // Keyed by MemberId and ProjectId, not PMemberId. Only the object_id column of table 0
            // is read.
            DataSet result = Dal.Member.DalPMember.GetIdeaHistory(pRowCount, this.MemberId, this.ProjectId);
            List<int> pResults = new List<int>();
            // When the DataSet fails validation, an empty list is returned instead of null.
            if (Utils.IsDataSetValid(result))
            {
                foreach (DataRow r in result.Tables[0].Rows)
                {
                    pResults.Add(Convert.ToInt32(r["object_id"]));
                }
            }
            return pResults;
        }

        public DataSet GetCommandHistory()
        {
            // Uses MemberId, so the history spans the member and is not limited to this
            // membership.
            return Dal.Member.DalPMember.GetCommandHistory(this.MemberId);

        }

        public int GetNbLikesOnCommentFromPosts()
        {
            return Dal.Member.DalPMember.GetNbLikesOnCommentFromPosts(PMemberId);
        }

        /// <summary>
        /// Get Number of like given by this PMember on all ideas
        /// </summary>
        /// <returns></returns>
        public int GetPMemberNbIdeaLikes()
        {
            return Dal.Member.DalPMember.GetPMemberNbIdeaLikes(PMemberId);
        }

        /// <summary>
        /// Null until GetInstructorUnavailabilities runs. Each run replaces it with a new list.
        /// </summary>
        public List<Entities.InstructorUnavailibility> InstructorUnavailibilities;

        /// <summary>
        /// pm_id is supplied by the caller, not taken from this instance. id defaults to 0 and is
        /// forwarded with the dates.
        /// </summary>
        public int SaveInstructorUnavailability(int pm_id, DateTime startDate, DateTime endDate, int id = 0)
        {
            return Dal.DalMemberInstructor.SaveInstructorUnavailability(pm_id, startDate, endDate, id);
        }

        /// <summary>
        /// Returns nothing; the result lands in InstructorUnavailibilities for the pm_id given,
        /// which may be another member. The list is left empty when the DataSet is null, has no
        /// tables or has no rows.
        /// </summary>
        public void GetInstructorUnavailabilities(int pm_id)
        {
            var instructorUnavailabilities = Dal.DalMemberInstructor.GetInstructorUnavailabilities(pm_id);

            InstructorUnavailibilities = new List<Entities.InstructorUnavailibility>();

            if (instructorUnavailabilities != null &&
                instructorUnavailabilities.Tables.Count > 0 &&
                instructorUnavailabilities.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in instructorUnavailabilities.Tables[0].Rows)
                {
                    // Each row needs Id, Pm_id, StartDate and EndDate. Convert throws on DBNull or
                    // values it cannot convert.
                    var instructorUnavailibility = new Entities.InstructorUnavailibility
                    {
                        Id = Convert.ToInt32(dr["Id"]),
                        PmId = Convert.ToInt32(dr["Pm_id"]),
                        StartDate = Convert.ToDateTime(dr["StartDate"]),
                        EndDate = Convert.ToDateTime(dr["EndDate"])
                    };

                    InstructorUnavailibilities.Add(instructorUnavailibility);
                }
            }
        }

        public void DeleteInstructorUnavailability(int instructorUnavailibilityId)
        {
            // delete from database
            Dal.DalMemberInstructor.InstructorUnavailabilityDelete(instructorUnavailibilityId);
        }

        /// <summary>
        /// Builds an instructor id to event count map for the project and date range. A duplicate
        /// InstructorId row makes Dictionary.Add throw ArgumentException, and an empty result gives
        /// an empty dictionary.
        /// </summary>
        public Dictionary<int, int> GetNumberEventsByInstructors(int projectId, DateTime startDate, DateTime endDate)
        {
            var numberEventsByInstructors = Dal.DalMemberInstructor.GetNumberEventsByInstructors(projectId, startDate, endDate);

            var dictionary = new Dictionary<int, int>();
            if (numberEventsByInstructors != null &&
                numberEventsByInstructors.Tables.Count > 0 &&
                numberEventsByInstructors.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in numberEventsByInstructors.Tables[0].Rows)
                {
                    dictionary.Add(Convert.ToInt32(dr["InstructorId"]), Convert.ToInt32(dr["NumberEvent"]));
                }
            }
            return dictionary;
        }

        /// <summary>
        /// The stat name string is forwarded to the DAL unchanged.
        /// </summary>
        public int GetStats(string pStat)
        {
            return Dal.Member.DalPMember.GetStats(pStat, PMemberId);
        }

        /// <summary>
        /// Direct, uncached idea listing. GetFilteredIdeas() also lands here with "default" and 0.
        /// </summary>
        public DataSet GetIdeas(string pSortKind, int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetIdeas(pSortKind, pRowCount, PMemberId);
        }

        public DataSet GetIdeas(int pRowCount = 0)
        {
            return this.GetIdeas("default", pRowCount);
        }

        public DataSet GetComments(int pRowCount = 0)
        {
            return Dal.Member.DalPMember.GetComments(pRowCount, PMemberId);
        }

        public DataSet GetUsedIdeaExtPropValue(string pEPKey)
        {
            // Scoped by both PMemberId and ProjectId for the extended property key given.
            return Dal.Member.DalPMember.GetUsedIdeaExtPropValue(PMemberId, ProjectId, pEPKey);
        }

    }
}
