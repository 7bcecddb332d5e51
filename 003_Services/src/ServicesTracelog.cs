/*
 * Records member actions in the trace log and turns them into gamification rewards. The Send
 * overloads write a log row, taking the consumer, member and project either from the current
 * context or from the caller. UpdateExperiencePoint and UpdateBadges fetch the rules configured
 * for a verb and object type and keep those whose tag, if any, is on the object. They then add
 * experience points or raise a badge counter; a badge counter that moves into another scale is
 * logged as earned, and its id is appended to the member's "NewBadge" extended property. The
 * remaining methods query trace logs and map them to EntityTraceLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Entities;
using kernel;
using galrovex;

using Dal.Log;


namespace Services
{
    ///<summary>
    /// ServicesTracelog est la classe representant les services liés aux logs des actions d'un participants
    ///</summary>
    public static class ServicesTracelog
    {
        /// <summary>
        /// Envoit les logs vers la BD
        /// </summary>
        /// <param name="memberId">Member ID</param>
        /// <param name="projectId">Id du projet</param>
        /// <param name="verb">Action faite par le participant</param>
        /// <param name="activityType">Type de l'objet sur lequel l'action a été faite</param>
        /// <param name="activityId">Objet sur lequel l'action a été faite</param>
        /// <param name="additionalInfo">Les informations supplémentaires comme le contenu d'une idée</param>
        public static void Send(int memberId, int projectId, string verb, string activityType, int activityId, string additionalInfo)
        {
            // The consumer comes from the current context, while member and project are explicit.
            // The trailing data-layer argument is passed as an empty string.
            DalTraceLog.SendLogDb(Common.Consumer.ConsumerId, memberId, projectId, verb, activityType, activityId, additionalInfo, "");
        }

        /// <summary>
        /// Envoit les logs vers la BD
        /// </summary>
        /// <param name="verb">Action faite par le participant</param>
        /// <param name="objectType">Type de l'objet sur lequel l'action a été faite</param>
        /// <param name="objectId">Objet sur lequel l'action a été faite</param>
        /// <param name="additionalInfo">Les informations supplémentaires comme le contenu d'une idée</param>
        /// <param name="memberId">Member ID</param>
        public static void Send(string verb, string objectType, int objectId, string additionalInfo = "", string subObject = "", int memberId = 0)
        {
            // Zero means the current member; any other value, including a negative one, is logged
            // as given. The project is taken from the current context.
            if (memberId == 0)
            {
                memberId = Common.CurrentMemberId;
            }

            DalTraceLog.SendLogDb(Common.Consumer.ConsumerId, memberId, Common.CurrentProjectId, verb, objectType, objectId, additionalInfo, "");
        }


        public static void Send(int consumerId, int memberId, int projectId, string verb, string objectType, int objectId, string additionalInfo = "", string subObject = "")
        {
            // Every value is explicit here, so callers can log for a consumer or project other
            // than the current one.
            DalTraceLog.SendLogDb(consumerId, memberId, projectId, verb, objectType, objectId, additionalInfo, "");
        }

        public static IEnumerable<EntityTraceLog> GetProjectMemberHistorical(int projectMemberId)
        {
            DataSet _ds = DalTraceLog.GetProjectMemberHistorical(projectMemberId);
            var _mapper = new Mapper<EntityTraceLog>();

            return _mapper.MapList(_ds);
        }

        /// <summary>
        /// For each experience rule matching the verb, object type and consumer, grants its Points
        /// once. A log entry is created, and the member's running total for this project and
        /// consumer is raised, or created when none exists. For example, a total of 40 and a rule
        /// worth 5 becomes 45.
        /// </summary>
        public static void UpdateExperiencePoint(int pConsumerId, string pVerb, string pObject_type,
        int pMemberId, int pProjectId, int pObject_Id)
        {

            foreach (var _aExperiencePoints in LoadExperienceByVerbObject(pVerb, pObject_type, pMemberId, pProjectId, pConsumerId))
            {
                bool _bObtainPoints = true;
                // A rule tied to a tag applies only when the data layer finds that tag on the
                // object; an invalid or empty result skips the rule.
                if (_aExperiencePoints.TagId > 0)
                {
                    DataSet _dsTag = DalTraceLog.GetTagId(pObject_type, pObject_Id, _aExperiencePoints.TagId);
                    if (!Utils.IsDataSetValid(_dsTag))
                        _bObtainPoints = false;
                }

                if (_bObtainPoints)
                {
                    // A tag id of -1 and an empty label mark an untagged rule in the log entry.
                    int _iTagId = -1;
                    string _Tag = string.Empty;
                    string _ObjectTitle = string.Empty;
                    if (_aExperiencePoints.TagId > 0)
                    {
                        _iTagId = int.Parse(_aExperiencePoints.TagId.ToString());
                        var _Tage = ServicesTag.Get(_iTagId);
                        _Tag = _Tage.Label;
                    }

                    //Add ObjectTitle for log
                    switch (pObject_type.ToLower())
                    {
                        // The object type is compared lower-cased. The title is fetched only for
                        // these four types; it stays empty for other types and becomes null when
                        // the object is not found. Resources are read through ServicesIdea, like
                        // ideas.
                        case "idea":
                            var _idea = ServicesIdea.Get(pObject_Id);
                            _ObjectTitle = _idea != null ? _idea.Title : null;
                            break;
                        case "resource":
                            var _resource = ServicesIdea.Get(pObject_Id);
                            _ObjectTitle = _resource != null ? _resource.Title : null;
                            break;
                        case "event":
                            var _event = ServicesEvent.Get(pObject_Id);
                            _ObjectTitle = _event != null ? _event.Title : null;
                            break;
                        case "article":
                            var _article = ServicesArticle.Get(pObject_Id);
                            _ObjectTitle = _article != null ? _article.Title : null;
                            break;
                    }

                    ServicesMemberExperiencePointLog.Create(pProjectId, pMemberId, pConsumerId, pObject_type,
                    pObject_Id, pVerb, _iTagId, _aExperiencePoints.Points, _Tag, _ObjectTitle);

                    // Takes the first row returned for this member, project and consumer. When
                    // there is none, a row starting at the rule's points is created instead.
                    var aMemberExperiencePoint = ServicesMember.MemberGetExperienceInfoBy(pMemberId, pProjectId, pConsumerId)
                                                 .FirstOrDefault();
                    if (aMemberExperiencePoint != null)
                    {
                        aMemberExperiencePoint.PointsTotal = aMemberExperiencePoint.PointsTotal + _aExperiencePoints.Points;
                        aMemberExperiencePoint.Mdate = DateTime.Now;
                        ServicesMemberExperiencePoint.Update(aMemberExperiencePoint);
                    }
                    else
                    {
                        ServicesMemberExperiencePoint.Create(pMemberId, pProjectId, pConsumerId, _aExperiencePoints.Points, DateTime.Now, DateTime.Now);
                    }
                }

            }

        }

        public static EntityTraceLog Get(int id)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            DataSet _ds = DalTraceLog.Get(id);

            return _mapper.MapRow(_ds);
        }

        /// <summary>
        /// For each badge rule matching the verb and object type (and whose tag, if any, is on the
        /// object), the member's counter for that badge is raised by one. CheckIsNewBadge then
        /// decides whether the count moved into another scale. Ids of member badges that changed
        /// scale are collected and merged into the NewBadge property at the end.
        /// </summary>
        public static void UpdateBadges(string verb, string objectType, int objectId, int projectId, int projectMemberId, int memberId, int consumerId)
        {
            var newBadgeIdList = new List<int>();

            foreach (var _aBadge in LoadBadgeByVerbObject(verb, objectType, memberId, projectId))
            {
                bool _bObtainPoints = true;
                if (_aBadge.TagId > 0)
                {
                    DataSet _dsTag = DalTraceLog.GetTagId(objectType, objectId, _aBadge.TagId);
                    if (!Utils.IsDataSetValid(_dsTag))
                        _bObtainPoints = false;
                }

                if (_bObtainPoints)
                {
                    var _mb = ServicesMember.MemberBadgeGetInfoBy(_aBadge.BadgeId, projectId, memberId);
                    // An existing member badge is saved with the raised value first. A second save
                    // stores the new scale only when one was reached.
                    if (_mb != null && _mb.MemberBadgeId > 0)
                    {
                        var _bs = ServicesBadgeScale.Get(_mb.BadgeScaleId);
                        var oldValue = _mb.Value;
                        _mb.Value = oldValue + 1;

                        ServicesMemberBadge.Update(_mb);

                        var newBadgeValue = -1;
                        // The old value is passed so the check compares the scale at the old count
                        // with the scale at the old count plus one.
                        newBadgeValue = CheckIsNewBadge(oldValue, _aBadge, memberId, projectId, consumerId);
                        if (newBadgeValue != -1)
                        {
                            _mb.BadgeScaleId = newBadgeValue;
                            ServicesMemberBadge.Update(_mb);
                            newBadgeIdList.Add(_mb.MemberBadgeId);
                        }
                    }
                    else
                    {
                        // A first occurrence creates the member badge with value 1 and no scale
                        // (-1), then checks the step from 0 to 1. So a scale that starts at 1 is
                        // awarded right away.
                        int iBadgeScaleId = -1;

                        var MemberBadgeId = ServicesMemberBadge.Create(memberId, projectId, _aBadge.BadgeId, 1, iBadgeScaleId,
                            DateTime.Now, DateTime.Now);

                        var mb = ServicesMemberBadge.Get(MemberBadgeId);
                        iBadgeScaleId = CheckIsNewBadge(0, _aBadge, memberId, projectId, consumerId);

                        if (iBadgeScaleId != -1)
                        {
                            mb.BadgeScaleId = iBadgeScaleId;
                            ServicesMemberBadge.Update(mb);
                            newBadgeIdList.Add(MemberBadgeId);
                        }
                    }
                }
            }

            SaveNewBadgeExtProp(newBadgeIdList, projectMemberId);
        }

        /// <summary>
        /// Merges badge ids into the comma-separated NewBadge property without duplicates, keeping
        /// existing ids first. For example, stored "3,7" with new ids 7 and 9 becomes "3,7,9".
        /// Nothing is written when both sides are empty, and a non-numeric stored entry makes
        /// int.Parse throw.
        /// </summary>
        private static void SaveNewBadgeExtProp(List<int> badgesId, int projectMemberId)
        {
            var currentBadges = ServicesPMember.GetExtProp("NewBadge", projectMemberId);
            var newBadges = new List<int>();

            if (!string.IsNullOrWhiteSpace(currentBadges))
            {
                newBadges = currentBadges.Split(',').Select(int.Parse).ToList();
            }

            foreach (var x in badgesId)
            {
                if (!newBadges.Contains(x))
                {
                    newBadges.Add(x);
                }
            }

            if (newBadges.Any())
            {
                ServicesPMember.SetExtProp("NewBadge", string.Join(",", newBadges), projectMemberId);
            }
        }

        /// <summary>
        /// Looks up the scale id for the current value and for value plus one, using -1 when the
        /// data layer returns no valid row or a null id. When the two differ, it returns the new
        /// scale id and logs an "earned" badgescale entry labelled with the badge. It returns -1
        /// when neither value has a scale or both share one. For example, value 4 in scale 10 and
        /// value 5 in scale 11 returns 11.
        /// </summary>
        private static int CheckIsNewBadge(int value, EntityBadge badge, int memberId, int projectId, int consumerId)
        {
            int returnVal = -1;
            int currentScaleId = -1;
            int newScaleId = -1;

            DataSet _dsGetMemberBadgeScale = ServicesMember.MemberBadgeScaleByValue(badge.BadgeId, value);
            if (Utils.IsDataSetValid(_dsGetMemberBadgeScale) && _dsGetMemberBadgeScale.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
            {
                currentScaleId = int.Parse(_dsGetMemberBadgeScale.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());
            }

            value++;
            DataSet _dsGetMemberBadgeScaleNew = ServicesMember.MemberBadgeScaleByValue(badge.BadgeId, value);
            if (Utils.IsDataSetValid(_dsGetMemberBadgeScaleNew) && _dsGetMemberBadgeScaleNew.Tables["Result"].Rows[0]["BadgeScale_id"] != DBNull.Value)
            {
                newScaleId = int.Parse(_dsGetMemberBadgeScaleNew.Tables["Result"].Rows[0]["BadgeScale_id"].ToString());

            }

            if (currentScaleId == -1 && newScaleId == -1)
            {
                returnVal = -1;
            }
            else
            {
                if (currentScaleId != newScaleId)
                {
                    returnVal = newScaleId;
                    // Logs through the overload that takes consumer, member and project
                    // explicitly, with newScaleId as the object id and the badge label as
                    // additional info.
                    Send(memberId, consumerId, projectId, "earned", "badgescale", newScaleId, badge.Label);
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Turns each badge_id row of the Result table into a badge loaded through
        /// ServicesBadge.Get, keeping row order. An invalid DataSet gives an empty list.
        /// </summary>
        public static List<EntityBadge> LoadBadgeByVerbObject
            (string Verb, string Object_type, int pMemberId, int pProjectId)
        {
            int iBadgeId = -1;
            var _aBadgeinfo = new List<EntityBadge>();

            var _dsGetBadgeByVerbObject = DalTraceLog.LoadBadgeByVerbObject(Verb, Object_type);
            if (Utils.IsDataSetValid(_dsGetBadgeByVerbObject))
            {
                for (int _i = 0; _i < _dsGetBadgeByVerbObject.Tables["Result"].Rows.Count; _i++)
                {
                    if (_dsGetBadgeByVerbObject.Tables["Result"].Rows[_i]["badge_id"] != DBNull.Value)
                    {
                        iBadgeId = int.Parse(_dsGetBadgeByVerbObject.Tables["Result"].Rows[_i]["badge_id"].ToString());
                    }


                    EntityBadge _BadgeInfo = ServicesBadge.Get(iBadgeId, "");
                    _aBadgeinfo.Add(_BadgeInfo);
                }
            }
            return _aBadgeinfo;
        }

        /// <summary>
        /// Follows the same pattern for experience rules, filtered by verb, object type and
        /// consumer. Each experiencepoint_id row is loaded through ServicesExperiencePoint.Get, and
        /// an invalid DataSet gives an empty list.
        /// </summary>
        public static List<EntityExperiencePoint> LoadExperienceByVerbObject
            (string Verb, string Object_type, int pMemberId, int pProjectId, int pConsumerId)
        {
            int iExperiencePointsId = -1;
            var _aBadgeinfo = new List<EntityExperiencePoint>();

            var _dsGetBadgeByVerbObject = Dal.Log.DalTraceLog.LoadExperienceByVerbObject(Verb, Object_type, pConsumerId);
            if (Utils.IsDataSetValid(_dsGetBadgeByVerbObject))
            {
                for (int _i = 0; _i < _dsGetBadgeByVerbObject.Tables["Result"].Rows.Count; _i++)
                {
                    if (_dsGetBadgeByVerbObject.Tables["Result"].Rows[_i]["experiencepoint_id"] != DBNull.Value)
                    {
                        iExperiencePointsId = int.Parse(_dsGetBadgeByVerbObject.Tables["Result"].Rows[_i]["experiencepoint_id"].ToString());
                    }

                    EntityExperiencePoint _BadgeInfo = ServicesExperiencePoint.Get(iExperiencePointsId);
                    _aBadgeinfo.Add(_BadgeInfo);
                }
            }
            return _aBadgeinfo;
        }

        /// <summary>
        /// Returns the raw DataSet without mapping, unlike the other queries here.
        /// </summary>
        public static DataSet GetPurchases(int projectId, int pMemberId)
        {
            return DalTraceLog.GetPurchases(projectId, pMemberId);
        }

        /// <summary>
        /// count is passed to the data layer with a default of 20, as in the other list queries
        /// here.
        /// </summary>
        public static List<EntityTraceLog> Get(int projectId, string objectType, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            DataSet _ds = DalTraceLog.Get(projectId, objectType, count);

            return _mapper.MapList(_ds);
        }

        public static List<EntityTraceLog> GetByTag(int projectId, string objectType, int tagId, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            // The data layer takes count before tagId, unlike this method's parameter order.
            DataSet _ds = DalTraceLog.GetByTag(projectId, objectType, count, tagId);

            return _mapper.MapList(_ds);
        }

        public static List<EntityTraceLog> GetByVerbs(int projectId, string objectType, string verbList, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            // The data layer takes count before verbList.
            DataSet _ds = DalTraceLog.GetByVerbs(projectId, objectType, count, verbList);

            return _mapper.MapList(_ds);
        }

        public static IEnumerable<EntityTraceLog> GetIdeasByVerbs(int projectId, string verbList, bool published, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            DataSet _ds = DalTraceLog.GetIdeasByVerbs(projectId, verbList, published, count);

            return _mapper.MapList(_ds);
        }

        /// <summary>
        /// Liste les logs des idées en fonction des verbes et de l'objet spécifié
        /// </summary>
        /// <param name="projectId">ID du projet</param>
        /// <param name="verb">verbes sur lesquels on veut les logs sous forme de liste séparée par des virgules</param>
        /// <param name="_object">le type des objets (idea ou resource)</param>
        /// <param name="objectId">ID de l'objet</param>
        /// <returns>Liste d'objets contenant les logs d'activité des internautes</returns>
        public static List<EntityTraceLog> GetByVerbsAndObject(int projectId, string verb, string _object, int objectId, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            // The data layer expects objectId before the object type and count last, so the
            // arguments are reordered here.
            DataSet _ds = DalTraceLog.GetByVerbsAndObject(projectId, objectId, _object, verb, count);

            return _mapper.MapList(_ds);
        }

        public static int GetCountByVerbsAndObject(int projectId, string verb, string objectType, int objectId)
        {
            // Returns the data layer's count directly, with objectId placed before verb and
            // objectType.
            return DalTraceLog.GetCountByVerbsAndObject(projectId, objectId, verb, objectType);
        }

        public static List<EntityTraceLog> GetByTagAndVerbs(int projectId, string objectType, int tagId, string verbList, int count = 20)
        {
            var _mapper = new Mapper<EntityTraceLog>();
            // Arguments go to the data layer as project, type, count, tag and verb list.
            DataSet _ds = DalTraceLog.GetByTagAndVerbs(projectId, objectType, count, tagId, verbList);

            return _mapper.MapList(_ds);
        }
    }
}
