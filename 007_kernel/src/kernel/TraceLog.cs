/*
 * Records member activity and applies gamification rules to it. The Send overloads all end in
 * Send(consumer, member, project, ...), which does nothing unless the member id is above zero. It
 * then runs, as its flags allow and in this order: an xAPI statement posted to a remote LRS
 * through TinCan, a database log row, badge counter updates and experience point awards. The LRS
 * step runs first because it stores the returned statement id in XApi_LRStatement_Guid, which the
 * database row then carries. Badge updates can call Send again to log an earned badge scale, and
 * the static Get methods read logs back as EntityTraceLog lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using kernel.Mapping;
using galrovex;
using TinCan;
using System.IO;


namespace kernel
{
    /// <summary>
    /// The flags are plain properties, so a caller can change them between construction and Send;
    /// UseBadge and UseExperiencePoint start false and UseInternalLog starts true.
    /// </summary>
    [Serializable()]
    public class TraceLog
    {
        /// <summary>
        /// Holds the page passed to the Send overload that takes member and project from the page.
        /// </summary>
        protected APage oAPage;

        /// <summary>
        /// Use xAPI log feed
        /// </summary>
        public Boolean UseXApi { get; set; }

        /// <summary>
        /// Whether to use internal database log for this event.
        /// </summary>
        public Boolean UseInternalLog { get; set; } = true;

        /// <summary>
        /// Url of the xAPI statement feed
        /// </summary>
        public String XApi_LRS_Uri { get; set; }

        /// <summary>
        /// Username of the remote LRS
        /// </summary>
        public String XApi_LRS_Login { get; set; }

        /// <summary>
        /// Password of the remote LRS
        /// </summary>
        public String XApi_LRS_Password { get; set; }

        /// <summary>
        /// xAPI Statement guid
        /// </summary>
        public String XApi_LRStatement_Guid { get; set; } // updated after xAPI statement is sent

        /// <summary>
        /// Use Badge assign for this log event.
        /// </summary>
        /// 
        public Boolean UseBadge { get; set; }

        /// <summary>
        /// Use Experience Point assign for this log event.
        /// </summary>
        /// 
        public Boolean UseExperiencePoint { get; set; }

        #region constructors


        /// <summary>
        /// xAPI is on only when CfgVar.XAPI is 1 and XAPI_LRS_URI is non-empty; with an empty URI
        /// the constructor returns early, leaving login and password null.
        /// </summary>
        public TraceLog()
        {
            if (CfgVar.XAPI == 1)
            {
                //xApi is the external new log
                UseXApi = true;

                XApi_LRS_Uri = CfgVar.XAPI_LRS_URI;
                if (String.IsNullOrEmpty(XApi_LRS_Uri))
                {
                    UseXApi = false;
                    return;
                }
                XApi_LRS_Login = CfgVar.XAPI_LRS_LOGIN;
                XApi_LRS_Password = CfgVar.XAPI_LRS_PASSWORD;
            }
            else
            {
                UseXApi = false;
            }

        }

        #endregion

        /// <summary>
        /// Returns true in every case, so the result says nothing about whether any step succeeded.
        /// A member id of 0 or below skips all four steps.
        /// </summary>
        public Boolean Send(Int32 pConsumerId, Int32 pMemberId, Int32 pProjectId, string pVerb, string pActivityType, Int32 pActivityId, string pAdditionalInfo)
        {
            if (pMemberId > 0)
            {
                // Must run before SendLogDb so the statement id from the LRS reaches the database
                // row.
                if (UseXApi == true)
                {
                    SendLogLRS(pConsumerId, pMemberId, pProjectId, pVerb, pActivityType, pActivityId, pAdditionalInfo);
                }

                if (UseInternalLog == true)
                {
                    // The row receives XApi_LRStatement_Guid, which keeps its last value when the
                    // LRS step is off, skips the activity type or fails, so it can be null or the
                    // id of an earlier statement sent by this instance.
                    SendLogDb(pConsumerId, pMemberId, pProjectId, pVerb, pActivityType, pActivityId, pAdditionalInfo);
                }

                if (UseBadge == true)
                {
                    // Badge processing can re-enter Send through CheckIsNewBadge with verb
                    // "earned" and type "badgescale".
                    UpdateBadges(pConsumerId, pVerb, pActivityType, pMemberId, pProjectId, pActivityId);
                }

                if (UseExperiencePoint == true)
                {
                    UpdateExperiencePoint(pConsumerId, pVerb, pActivityType, pMemberId, pProjectId, pActivityId);
                }

            }

            return true;
        }

        public Boolean Send(APage pPage, Int32 pMemberId, Int32 pProjectId, string pVerb, string pActivityType, Int32 pActivityId, string pAdditionalInfo)
        {
            // The session's "AuthKey" selects the consumer; the consumer id passed on is read from
            // the Consumer after LoadFromKey.
            String sAuthKey = (String)((Page)pPage).Session["AuthKey"];

            Consumer oConsumer = new Consumer();
            oConsumer.LoadFromKey(sAuthKey);

            // The inner result is discarded and true is returned.
            Send(oConsumer.ConsumerId, pMemberId, pProjectId, pVerb, pActivityType, pActivityId, pAdditionalInfo);

            return true;

        }

        public Boolean Send(APage pPage, string pVerb, string pActivityType, Int32 pActivityId, string pAdditionalInfo)
        {
            oAPage = pPage;
            String sAuthKey = (String)((Page)pPage).Session["AuthKey"];

            Consumer oConsumer = new Consumer();
            oConsumer.LoadFromKey(sAuthKey);

            // Member and project come from the page rather than from arguments.
            Send(oConsumer.ConsumerId, pPage.MemberId, pPage.ProjectId, pVerb, pActivityType, pActivityId, pAdditionalInfo);


            return true;

        }
        public Boolean Send(APage pPage, string pVerb, string pActivityType, Int32 pActivityId)
        {
            // Forwards an empty additional info, so no xAPI result is attached.
            return Send(pPage, pVerb, pActivityType, pActivityId, string.Empty);
        }

        protected void SendLogDb(Int32 pConsumerId, Int32 pMemberId, Int32 pProjectId, string pVerb, string pActivityType, Int32 pActivityId, string pAdditionalInfo)
        {
            // The last argument links the database row to the xAPI statement when one was sent.
            Dal.Log.DalTraceLog.SendLogDb(pConsumerId, pMemberId, pProjectId, pVerb, pActivityType, pActivityId, pAdditionalInfo, XApi_LRStatement_Guid);
        }


        #region * PRIVATE METHODS **

        protected void SendLogLRS(Int32 pConsumerId, Int32 pMemberId, Int32 pProjectId, string pVerb, string pActivityType, Int32 pActivityId, string pAdditionalInfo)
        {
            // The consumer's DomainName, if set, replaces CfgVar.DOMAIN in every URL built below.
            Consumer oConsumer = new Consumer(pConsumerId);
            string sDomain = oConsumer.DomainName;

            Project oProject = new Project(pProjectId);
            // The member's email becomes the agent's mbox as a mailto URI, and the first and last
            // names joined by a space become its name.
            Member oMember = new Member(pMemberId);

            // make agent from member
            Agent agent = new Agent
            {
                mbox = "mailto:" + oMember.Email,
                name = oMember.FirstName + " " + oMember.LastName,
            };


            // The verb URI is the fixed base plus the raw verb text, and that text is also the
            // en-US display.
            Verb verb = new Verb()
            {
                id = new Uri("http://learning-portal.example/xApi/verbs/" + pVerb),
                display = new LanguageMap()
            };
            verb.display.Add("en-US", pVerb);

            String sActivityName = "";
            String sViewUrl = "";
            string sUrlTarget = "";


            // Each known type maps to DIRECT_URL plus a query letter and the id in upper-case hex:
            // idea 255 gives "?IFF", event 255 "?MFF", document 255 "?DFF". Comparisons are
            // case-insensitive and the types are distinct, so at most one branch runs.
            if (pActivityType.ToLower() == "resource" || pActivityType.ToLower() == "idea")
            {
                Idea oIdea = new Idea(pActivityId);
                sActivityName = oIdea.Title;
                sViewUrl = CfgVar.DIRECT_URL + "?I" + pActivityId.ToString("X");
            }

            if (pActivityType.ToLower() == "event")
            {
                Event oEvent = new Event(pActivityId);
                sActivityName = oEvent.Title;
                sViewUrl = CfgVar.DIRECT_URL + "?M" + pActivityId.ToString("X");
            }

            if (pActivityType.ToLower() == "project")
            {
                sActivityName = oProject.Title;
                // The project URL uses pProjectId, not pActivityId.
                sViewUrl = CfgVar.DIRECT_URL + "?E" + pProjectId.ToString("X");
            }
            if (pActivityType.ToLower() == "document")
            {
                Document oDocument = new Document(pActivityId);
                sActivityName = oDocument.OriginalFileName;
                sViewUrl = CfgVar.DIRECT_URL + "?D" + pActivityId.ToString("X");
            }
            if (pActivityType.ToLower() == "pmember")
            {
                // For a project member the name shown is that of the underlying member, while the
                // URL carries the project-member id.
                PMember oPMember = new PMember(pActivityId);
                Member oAuxMember = new Member(oPMember.MemberId);
                sActivityName = oAuxMember.FirstName + " " + oAuxMember.LastName;
                sViewUrl = CfgVar.DIRECT_URL + "?P" + pActivityId.ToString("X");
            }
            if (pActivityType.ToLower() == "streammessage")
            {
                // A stream message gets a URL but no name, so the activity name stays empty.
                sViewUrl = CfgVar.DIRECT_URL + "?S" + pActivityId.ToString("X");
            }

            // An activity type not listed above leaves sViewUrl empty, and no statement is sent
            // for it.
            if (String.IsNullOrEmpty(sViewUrl))
            {
                return;
            }
            TinCan.Activity createdActivity = new TinCan.Activity();

            ActivityDefinition definitionActivity = new ActivityDefinition()
            {
                name = new LanguageMap()
            };
            definitionActivity.name.Add("en-US", sActivityName);
            // The activity type URI uses pActivityType as given, not lower-cased.
            definitionActivity.type = new Uri("http://learning-portal.example/xApi/activities/" + pActivityType);
            createdActivity.definition = definitionActivity;

            if (!String.IsNullOrEmpty(sDomain))
            {
                // Runs after the target URL is final and before it becomes a Uri; a URL that does
                // not contain CfgVar.DOMAIN is left unchanged.
                sViewUrl = sViewUrl.Replace(CfgVar.DOMAIN, sDomain);
            }

            createdActivity.id = new Uri(sViewUrl);

            //PARENTS

            TinCan.Context Context = new TinCan.Context();

            // The project is always attached as the single parent context activity, with the same
            // "?E" URL and domain substitution as a project target.
            TinCan.Activity parentActivity = new TinCan.Activity();

            ActivityDefinition definitionParentActivity = new ActivityDefinition()
            {
                name = new LanguageMap()
            };
            definitionParentActivity.name.Add("en-US", oProject.Title);
            definitionParentActivity.type = new Uri("http://learning-portal.example/xApi/activities/project");
            parentActivity.definition = definitionParentActivity;
            sUrlTarget = CfgVar.DIRECT_URL + "?E" + pProjectId.ToString("X");
            if (!String.IsNullOrEmpty(sDomain))
            {
                sUrlTarget = sUrlTarget.Replace(CfgVar.DOMAIN, sDomain);
            }

            parentActivity.id = new Uri(sUrlTarget);

            Context.contextActivities = new ContextActivities() { parent = new List<TinCan.Activity>() };
            Context.contextActivities.parent.Add(parentActivity);

            Statement statement = new Statement
            {
                actor = agent,
                verb = verb,
                target = createdActivity,
                context = Context,
            };





            //optional result
            if (!String.IsNullOrEmpty(pAdditionalInfo))
            {
                // Extra info travels as the statement's result response and is left off when
                // empty.
                TinCan.Result Result = new TinCan.Result()
                {
                    response = pAdditionalInfo
                };
                statement.result = Result;
            }

            //save to the remote LRS
            var lrs = new RemoteLRS(XApi_LRS_Uri, XApi_LRS_Login, XApi_LRS_Password);
            // A new RemoteLRS is built for each statement from the credentials read in the
            // constructor.
            var lrsResponse = lrs.SaveStatement(statement);

            // Only a successful save updates the stored statement id; a failed one leaves the
            // previous value in place.
            if(lrsResponse.success == true)
            {
                XApi_LRStatement_Guid = lrsResponse.content.id.ToString();
            }
        }


        /// <summary>
        /// Each rule loaded for the verb, object type and consumer is applied on its own, so two
        /// matching rules produce two log rows and two additions to the member's total.
        /// </summary>
        public void UpdateExperiencePoint(Int32 pConsumerId, string pVerb, string pObject_type, Int32 pMemberId, Int32 pProjectId, Int32 pObject_Id)
        {

            string sLabel = string.Empty;
            Int32 iMemberExperiencePoint = -1;

            List<ExperiencePoint> ListExperiencePoint = new List<ExperiencePoint>();
            ListExperiencePoint = LoadExperienceByVerbObject(pVerb, pObject_type, pMemberId, pProjectId, pConsumerId);

            for (int iIndex = 0; iIndex < ListExperiencePoint.Count; iIndex++)
            {
                ExperiencePoint IdExperiencePoint = ListExperiencePoint[iIndex];

                // A rule with a TagId above zero applies only when GetTagId finds that tag on the
                // object; a TagId of zero or below applies to every object.
                bool CanExecute = true;
                //Tag
                if (((int)IdExperiencePoint.TagId) > 0 && !Utils.IsDataSetValid(Dal.Log.DalTraceLog.GetTagId(pObject_type, pObject_Id, IdExperiencePoint.TagId)))
                {

                    CanExecute = false;

                }
                if (CanExecute == true)
                {

                    int iTagId = -1;
                    string sTagTitle = string.Empty;
                    string sObjectTitle = string.Empty;

                    // A rule with no tag is logged with tag id -1 and an empty tag title.
                    if (IdExperiencePoint.TagId != null)
                    {
                        iTagId = int.Parse(IdExperiencePoint.TagId.ToString());
                        sTagTitle = new kernel.Tag(iTagId).Label;
                    }

                    // Titles are loaded for idea, resource, event and article only, with idea and
                    // resource both reading an Idea; other types are logged with an empty title.
                    switch (pObject_type.ToLower())
                    {
                        case "idea":
                            Idea oResource = new Idea(pObject_Id);
                            sObjectTitle = oResource.Title;
                            break;
                        case "resource":
                            Idea oIdea = new Idea(pObject_Id);
                            sObjectTitle = oIdea.Title;
                            break;
                        case "event":
                            Event oECalendar = new Event(pObject_Id);
                            sObjectTitle = oECalendar.Title;
                            break;
                        case "article":
                            Article oStory = new Article(pObject_Id);
                            sObjectTitle = oStory.Title;
                            break;
                    }


                    //Insert into MemberExperienceLog table
                    MemberExperiencePointLog ThisMemberExperiencePointLog = new MemberExperiencePointLog();
                    // The per-award log row is written before the total is updated.
                    ThisMemberExperiencePointLog.Create(
                        pProjectId,
                        pMemberId,
                        pConsumerId,
                        pObject_type,
                        pObject_Id,
                        pVerb,
                        iTagId,
                        IdExperiencePoint.Points,
                        sTagTitle,
                        sObjectTitle,
                        DateTime.Now
                        );


                    //Recalculate MemberExperiencePoint
                    Member oMember = new Member(pMemberId);
                    // Totals are kept per member, project and consumer.
                    DataSet MemberExperiencePointDS = oMember.MemberGetExperienceInfoBy(pMemberId, pProjectId, pConsumerId);

                    if (MemberExperiencePointDS.Tables["Result"].Rows.Count > 0)
                    { //UPDATE if exists

                        if (MemberExperiencePointDS.Tables["Result"].Rows[0]["MemberExperiencePoint_id"] != DBNull.Value)
                            iMemberExperiencePoint = int.Parse(MemberExperiencePointDS.Tables["Result"].Rows[0]["MemberExperiencePoint_id"].ToString());

                        MemberExperiencePoint oMemberExperiencePoint = new MemberExperiencePoint(iMemberExperiencePoint);
                        // The rule's points are added to the stored total: a total of 40 plus a
                        // 10-point rule gives 50.
                        oMemberExperiencePoint.PointsTotal = oMemberExperiencePoint.PointsTotal + IdExperiencePoint.Points;
                        oMemberExperiencePoint.Mdate = DateTime.Now;
                        oMemberExperiencePoint.Update();

                    }
                    else
                    {
                        //Create
                        MemberExperiencePoint ThisMemberExperiencePoint = new MemberExperiencePoint();
                        // With no total row yet, one is created holding this rule's points, with
                        // both dates set to now.
                        iMemberExperiencePoint = ThisMemberExperiencePoint.Create(pMemberId, pProjectId, pConsumerId, IdExperiencePoint.Points, DateTime.Now, DateTime.Now);

                    }


                    // When SendPointsToWBT is 1, wbtportal.dll is loaded from the bin folder on
                    // every award. UpdatePointsFromJALTAREL is then called by reflection with the
                    // member id, the project id and the points, in that order. If the method is
                    // not found, nothing is called.
                    if (CfgVar.SendPointsToWBT == 1)
                    {

                        //Load External Dll
                        Assembly asm = Assembly.LoadFrom(Utils.GetBinFullPath() + "wbtportal.dll");
                        Type type = asm.GetType("WBTPortal.JALTARELPoints");
                        object objClass = Activator.CreateInstance(type);

                        MethodInfo myMethod = type.GetMethod("UpdatePointsFromJALTAREL");

                        if (myMethod != null)
                        {
                            ParameterInfo[] myParams = myMethod.GetParameters();
                            object[] objLista = { pMemberId, pProjectId, IdExperiencePoint.Points };
                            string strUpdateInfo = (string)myMethod.Invoke(objClass, objLista);
                        }
                    }

                }
            }
        }


        /// <summary>
        /// For each badge tied to the verb and object type, the member's counter for that badge
        /// goes up by one, and CheckIsNewBadge decides whether the new count reaches another scale.
        /// Member-badge ids that reached one are collected and saved at the end.
        /// </summary>
        public void UpdateBadges(Int32 pConsumerId, string pVerb, string pObject_type, Int32 pMemberId, Int32 pProjectId, Int32 pObject_Id)
        {
            int iMemberBadge = -1;
            int iBadgeScale = -1;
            int iBadgeId = -1;
            string sLabel = string.Empty;
            string sTagTitle = string.Empty;
            string sObjectTitle = string.Empty;

            List<Badge> ListBadge = new List<Badge>();
            List<int> ListNewBadgeID = new List<int>();

            ListBadge = LoadBadgeByVerbObject(pVerb, pObject_type, pMemberId, pProjectId);

            for (int iIndex = 0; iIndex < ListBadge.Count; iIndex++)
            {
                Badge IdBadge = ListBadge[iIndex];
                iBadgeId = IdBadge.BadgeId;
                sLabel = IdBadge.Label;

                // Same tag filter as for experience points: a positive TagId requires the object
                // to carry that tag.
                bool CanExecute = true;
                //Tag
                if (((int)IdBadge.TagId) > 0 && !Utils.IsDataSetValid(Dal.Log.DalTraceLog.GetTagId(pObject_type, pObject_Id, IdBadge.TagId)))
                {

                    CanExecute = false;

                }

                if (CanExecute == true)
                {

                    //Retrieve Member Badge using the Verb 
                    Member oMember = new Member(pMemberId);
                    // Looks up the member's existing record for this badge in this project.
                    DataSet MemberBadgeDS = oMember.MemberBadgeGetInfoBy(iBadgeId, pProjectId, pMemberId);


                    // An existing record is updated in place; otherwise one is created in the else
                    // branch.
                    if (MemberBadgeDS.Tables["Result"].Rows.Count > 0)
                    { //UPDATE if exists

                        if (MemberBadgeDS.Tables["Result"].Rows[0]["MemberBadge_id"] != DBNull.Value)
                            iMemberBadge = int.Parse(MemberBadgeDS.Tables["Result"].Rows[0]["MemberBadge_id"].ToString());

                        if (MemberBadgeDS.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
                            iBadgeScale = int.Parse(MemberBadgeDS.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());

                        MemberBadge oMemberBadge = new MemberBadge(iMemberBadge);
                        int v = oMemberBadge.Value;

                        BadgeScale ThisBadgeScale = new BadgeScale(iBadgeScale);
                        int min = ThisBadgeScale.Scale_Value_Min;
                        int max = ThisBadgeScale.Scale_Value_Max;

                        // The counter is saved first; the scale check then uses the value from
                        // before the increment.
                        oMemberBadge.Value = v + 1;
                        oMemberBadge.Update();

                        int iMemberBadgeScale = -1;
                        // Passing the old value v compares the scale at v with the one at v + 1:
                        // with v 4, scale 2 at 4 and scale 3 at 5, the result is 3.
                        iMemberBadgeScale = CheckIsNewBadge(pMemberId, v, iBadgeId, pConsumerId, pProjectId);

                        // Only a changed scale is written back, with a second Update, and the
                        // member-badge id queued as new.
                        if (iMemberBadgeScale != -1)
                        {
                            oMemberBadge.BadgeScaleId = iMemberBadgeScale;
                            oMemberBadge.Update();
                            ListNewBadgeID.Add(iMemberBadge);
                        }


                    }
                    else
                    {
                        // A first hit starts the counter at 1.
                        int iValue = 1;
                        int iBadgeScaleID = -1;

                        DataSet BadgeScaleDS = oMember.MemberBadgeGetInfoBy(iBadgeId, pProjectId, pMemberId);

                        if (BadgeScaleDS.Tables["Result"].Rows.Count > 0 && BadgeScaleDS.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
                        {
                            iBadgeScaleID = int.Parse(BadgeScaleDS.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());
                        }


                        //Create
                        MemberBadge ThisMemberBadge = new MemberBadge();
                        // The record is created before the scale check so its member-badge id
                        // exists for the list.
                        iMemberBadge = ThisMemberBadge.Create(pMemberId, pProjectId, iBadgeId, iValue, iBadgeScaleID, DateTime.Now, DateTime.Now);

                        //Check if exists a new Time (Badge scale)
                        iBadgeScaleID = CheckIsNewBadge(pMemberId, iValue - 1, iBadgeId, pConsumerId, pProjectId);

                        if (iBadgeScaleID != -1)
                        {
                            ThisMemberBadge.BadgeScaleId = iBadgeScaleID;
                            ThisMemberBadge.Update();
                            ListNewBadgeID.Add(iMemberBadge);
                        }
                    }
                }
            }

            //Save New Badges in the extprop 
            SaveNewBadgeExtProp(pMemberId, pProjectId, ListNewBadgeID);

        }

        /// <summary>
        /// Appends the ids to the comma-separated "NewBadge" extended property of the member's
        /// project membership: "12" plus [15, 18] becomes "12,15,18". The property is written back
        /// even when the list is empty.
        /// </summary>
        public void SaveNewBadgeExtProp(int pMemberId, int pProjectId, List<int> ListBadgesId)
        {
            Member IdMember = new Member(pMemberId);
            PMember IdProjectMember = new PMember(IdMember.GetProjectMemberId(pProjectId, false));
            string ExtProp_NewBadge = IdProjectMember.GetExtProp("NewBadge");

            for (int iIndex = 0; iIndex < ListBadgesId.Count; iIndex++)
            {
                string NewBadgeID = ListBadgesId[iIndex].ToString();
                if (!string.IsNullOrEmpty(ExtProp_NewBadge))
                {
                    ExtProp_NewBadge = ExtProp_NewBadge + "," + NewBadgeID;
                }
                else
                {
                    ExtProp_NewBadge = NewBadgeID;
                }
            }

            IdProjectMember.SetExtProp("NewBadge", ExtProp_NewBadge);

        }
        /// <summary>
        /// Returns the scale id for pValue + 1 when it differs from the scale for pValue, after
        /// logging an "earned" event for it; returns -1 when both lookups find nothing or both give
        /// the same scale. If a scale exists at pValue but none at pValue + 1, the event is still
        /// sent with activity id -1, and -1 is returned.
        /// </summary>
        public int CheckIsNewBadge(int pMemberId, int pValue, int pBadgeId, int pConsumerId, int pProjectId)
        {
            int iCheck = -1;
            int iActualMemberBadgeScale = -1;
            int iNextMemberBadgeScale = -1;

            // The badge label becomes the additional info of the earned event.
            string badgeScaleLabel = new Badge(pBadgeId).Label;

            //ACTUAL BADGE SCALE
            Member IdMember = new Member(pMemberId);
            DataSet BadgeScaleDS_Actual = IdMember.MemberBadgeScaleByValue(pBadgeId, pValue);

            if (BadgeScaleDS_Actual.Tables["Result"].Rows.Count > 0 && BadgeScaleDS_Actual.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
            {
                iActualMemberBadgeScale = int.Parse(BadgeScaleDS_Actual.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());
            }

            //NEXT BADGE SCALE
            int PlusValue = pValue + 1;

            DataSet BadgeScaleDS_Next = IdMember.MemberBadgeScaleByValue(pBadgeId, PlusValue);

            if (BadgeScaleDS_Next.Tables["Result"].Rows.Count > 0 && BadgeScaleDS_Next.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
            {
                iNextMemberBadgeScale = int.Parse(BadgeScaleDS_Next.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());
            }


            if (iActualMemberBadgeScale == -1 && iNextMemberBadgeScale == -1)
            {
                iCheck = -1;
            }
            else
            {
                // The nested Send uses this instance's flags, so it can post to the LRS, log to
                // the database and run badge and experience rules for "earned" on "badgescale".
                if (iActualMemberBadgeScale != iNextMemberBadgeScale)
                {
                    //Add log if exists next time
                    Send(pConsumerId, pMemberId, pProjectId, "earned", "badgescale", iNextMemberBadgeScale, badgeScaleLabel);

                    iCheck = iNextMemberBadgeScale;
                }
            }

            return iCheck;
        }

        //Module Log: Badges
        public List<Badge> LoadBadgeByVerbObject(String Verb, String Object_type, Int32 pMemberId, Int32 pProjectId)
        {
            int iBadgeId = -1;
            List<Badge> ListBadge = new List<Badge>();

            //Retrieve the list of Badges with this Verb + Object_type 
            DataSet BadgeDS = Dal.Log.DalTraceLog.LoadBadgeByVerbObject(Verb, Object_type);

            if (Utils.IsDataSetValid(BadgeDS))
            {

                for (int iIndex = 0; iIndex < BadgeDS.Tables["Result"].Rows.Count; iIndex++)
                {
                    if (BadgeDS.Tables["Result"].Rows[iIndex]["badge_id"] != DBNull.Value)
                        iBadgeId = int.Parse(BadgeDS.Tables["Result"].Rows[iIndex]["badge_id"].ToString());

                    // Each badge is loaded in full with its own lookup.
                    Badge oBadge = new Badge(iBadgeId);
                    ListBadge.Add(oBadge);

                }
            }
            return ListBadge;
        }

        //Module Log: Experience Point
        public List<ExperiencePoint> LoadExperienceByVerbObject(String Verb, String Object_type, Int32 pMemberId, Int32 pProjectId, int pConsumerId)
        {

            int iExperiencePoint = -1;
            List<ExperiencePoint> ListExperiencePoint = new List<ExperiencePoint>();

            //Retrieve the list of ExperiencePoint with this Verb + Object_type 
            DataSet IdExperiencePointDS = Dal.Log.DalTraceLog.LoadExperienceByVerbObject(Verb, Object_type, pConsumerId);

            if (Utils.IsDataSetValid(IdExperiencePointDS))
            {


                for (int iIndex = 0; iIndex < IdExperiencePointDS.Tables["Result"].Rows.Count; iIndex++)
                {

                    if (IdExperiencePointDS.Tables["Result"].Rows[iIndex]["experiencepoint_id"] != DBNull.Value)
                        iExperiencePoint = int.Parse(IdExperiencePointDS.Tables["Result"].Rows[iIndex]["experiencepoint_id"].ToString());

                    ExperiencePoint oExperiencePoint = new ExperiencePoint(iExperiencePoint);
                    ListExperiencePoint.Add(oExperiencePoint);

                }
            }

            return ListExperiencePoint;
        }

        /// <summary>
        /// Get All puchases of a project
        /// </summary>
        /// <param name="projectId">Project_id</param>
        /// <param name="pMemberId">MemberId</param>
        /// <returns></returns>
        public DataSet GetPurchases(int projectId, Int32 pMemberId)
        {
            // Passes the project and member ids straight to the data layer.
            return Dal.Log.DalTraceLog.GetPurchases(projectId, pMemberId);
        }

        /// <summary>
        /// Get Trace Logs by project id and object type
        /// </summary>
        /// <param name="projectId"> Project ID </param>
        /// <param name="objectType"> Object Type </param>
        /// <param name="count"> Number of logs returned </param>
        /// <returns>List of EntityTraceLog</returns>
        public static IEnumerable<Entities.EntityTraceLog> Get(Int32 projectId, String objectType, int count = 20)
        {
            // Maps each row of the data-layer result into an EntityTraceLog through Mapper; count
            // limits how many logs are returned and defaults to 20.
            var maper = new Mapper<Entities.EntityTraceLog>();
            var result = Dal.Log.DalTraceLog.Get(projectId, objectType, count); ;

            return maper.MapList(result);
        }

        /// <summary>
        /// Get Trace Logs by project id and object type, and filter by TagID
        /// </summary>
        /// <param name="projectId"> Project ID </param>
        /// <param name="objectType"> Object Type </param>
        /// <param name="count"> Number of logs returned</param>
        /// <param name="tagId"> Tag ID </param>
        /// <returns>List of EntityTraceLog</returns>
        public static IEnumerable<Entities.EntityTraceLog> GetByTag(Int32 projectId, String objectType, int tagId, int count = 20)
        {
            var maper = new Mapper<Entities.EntityTraceLog>();
            // The data layer takes count before tagId, the reverse of this method's parameter
            // order.
            var result = Dal.Log.DalTraceLog.GetByTag(projectId, objectType, count, tagId);

            return maper.MapList(result);
        }

        /// <summary>
        /// Get Trace Logs by project id and object type, and filter by Verbs
        /// </summary>
        /// <param name="projectId"> Project ID </param>
        /// <param name="objectType"> Object Type </param>
        /// <param name="verbList"> Verb List </param>
        /// <param name="count"> Number of logs returned</param>
        /// <returns>List of EntityTraceLog</returns>
        public static IEnumerable<Entities.EntityTraceLog> GetByVerbs(Int32 projectId, String objectType, String verbList, int count = 20)
        {
            var maper = new Mapper<Entities.EntityTraceLog>();
            // verbList is passed through as a single string, after count.
            var result = Dal.Log.DalTraceLog.GetByVerbs(projectId, objectType, count, verbList);

            return maper.MapList(result);
        }

        /// <summary>
        /// Get Trace Logs by project id and object type, and filter by Tag and Verbs
        /// </summary>
        /// <param name="projectId"> Project ID </param>
        /// <param name="objectType"> Object Type </param>
        /// <param name="tagId"> Tag ID </param>
        /// <param name="verbList"> Verb List </param>
        /// <param name="count"> Number of logs returned</param>
        /// <returns>List of EntityTraceLog</returns>
        public static IEnumerable<Entities.EntityTraceLog> GetByTagAndVerbs(Int32 projectId, String objectType, int tagId, String verbList, int count = 20)
        {
            var maper = new Mapper<Entities.EntityTraceLog>();
            // Arguments reach the data layer in the order count, tagId, verbList.
            var result = Dal.Log.DalTraceLog.GetByTagAndVerbs(projectId, objectType, count, tagId, verbList);

            return maper.MapList(result);
        }

        #endregion


    }

}
