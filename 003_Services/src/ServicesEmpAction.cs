using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Entities;
using Dal.Emp;

namespace Services
{
    public static class ServicesEmpAction
    {
        public static List<EntityEmpLogMail> GetHistory(int RowCount, int ActionId)
        {
            var mapper = new Mapper<EntityEmpLogMail>();
            var ds = DalEmpAction.GetHistory(RowCount,ActionId);
            return mapper.MapList(ds);
        }

        public static EntityEmpLogMail GetEMP_LogMail(int Id)
        {
            var mapper = new Mapper< EntityEmpLogMail>();
            var ds = DalEmpAction.GetEMP_LogMail(Id);
            return mapper.MapRow(ds);
        }
        /// <summary>
        /// loads the tree for generic mailings
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<EntityEmpTemplate> GetRootTemplateTree(int projectId)
        {
            var mapper = new Mapper<EntityEmpTemplate>();
            var ds = DalEmpAction.GetRootTemplateTree(projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// gets the tree for the current animationplanid
        /// </summary>
        /// <param name="animationPlanId"></param>
        /// <returns></returns>
        public static List<EntityEmpAction> GeAnimationPlanRootActionTree(int animationPlanId)
        {
            var mapper = new Mapper<EntityEmpAction>();
            var ds = DalEmpAction.GeAnimationPlanRootActionTree(animationPlanId);
            return mapper.MapList(ds);
        }


        /// <summary>
        /// get by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static EntityEmpAction Get(int id)
        {
            var mapper = new Mapper<EntityEmpAction>();
            var ds = DalEmpAction.Load(id);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// get by extid and projectid
        /// </summary>
        /// <param name="ext_id"></param>
        /// <returns></returns>
        public static EntityEmpAction GetByExtId(string ext_id)
        {
            var mapper = new Mapper<EntityEmpAction>();
            var ds = DalEmpAction.LoadByExtId(ext_id);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// get by parenttemplateid
        /// </summary>
        /// <param name="parentActionId"></param>
        /// <param name="plannificationId"></param>
        /// <returns></returns>
        public static EntityEmpAction GetByParent(int parentActionId, int plannificationId)
        {
            var mapper = new Mapper<EntityEmpAction>();
            var ds = DalEmpAction.GetByParent(parentActionId,plannificationId);
            return mapper.MapRow(ds);
        }


        /// <summary>
        /// Create Action
        /// </summary>
        /// <param name="PlannificationId"></param>
        /// <param name="label"></param>
        /// <param name="description"></param>
        /// <param name="authorId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static EntityEmpAction Create(
            int PlannificationId,
            int CondDelta,
            string DestId,
            string Label,
            string Descr,
            string Subject,
            string Body,
            int AuthorId,
            int ProjectId,
            int? parentSystemId
           )
        {
            // ret only marks an empty label; a label of only spaces also counts as empty once it
            // is trimmed.
            int ret = 1;
            // A null Label or Subject throws on Trim, while a null Descr is allowed and passed on
            // as null.
            var label = Label.Trim();
            // Lengths are cut to 120 for the label and 255 for the description and subject.
            if (label.Length > 120)
            {
                label = label.Substring(0, 120);
            }
            var description = Descr?.Trim();
            if (description?.Length > 255)
            {
                description = description.Substring(0, 255);
            }
            var subject = Subject.Trim();
            if (subject.Length > 255)
            {
                subject = subject.Substring(0, 255);
            }

            if (label == "")
            {
                ret = -1;
            }
            if (ret > 0)
            {
                int actionId = DalEmpAction.Create(PlannificationId, CondDelta, DestId, label, description, subject, Body, AuthorId, ProjectId, parentSystemId);
                // A non-positive id from the data layer means the insert failed and the method
                // returns null.
                if (actionId > 0)
                {
                    return Get(actionId);
                }
            }
            return null;

        }

        /// <summary>
        /// CUSTOM CREATOR FOR PROJECT 197
        /// </summary>
        /// <param name="PlannificationId"></param>
        /// <param name="label"></param>
        /// <param name="description"></param>
        /// <param name="authorId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static int CreateForNewsLetter(
            int PlannificationId,
            string Label,
            string Descr,
            int AuthorId,
            int ProjectId
           )
        {
            // This overload passes the same arguments on to the data layer and returns its result.
            return DalEmpAction.CreateForNewsLetter(PlannificationId, Label, Descr, AuthorId, ProjectId);
        }

      /// <summary>
        /// update the current action
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public static int Update(EntityEmpAction action)
        {
            return DalEmpAction.UpdateAction(
                    action.ActionId,
                    action.IsActive,
                    action.CondRef,
                    action.CondDelta,
                    action.DestinationKind,
                    action.DestinationId,
                    action.VarRef,
                    action.Label,
                    action.Description,
                    action.Subject,
                    action.Body,
                    action.ExtId,
                    action.DestinationStatus
                    );
        }

        /// <summary>
        /// Delete Action
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Drop(int id)
        {
            return DalEmpAction.Drop(id);
        }

        /// <summary>
        /// Gets the destination
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public static List<int> GetDestination(int actionId)
        {
            var result = new List<int>();
            int ids = -1;
            int count = 0;

            var ds = DalEmpActionDestination.Load (actionId);
            // The DataSet must contain a table named "Result"; without it this line throws.
            count = ds.Tables["Result"].Rows.Count;
            if (count > 0) 
            {
                // iterate through list of vars
                for (int i = 0; i < count; i++)
                {
                    ids = -1;
                    // Null list ids and ids of zero or less are left out of the result.
                    if (ds.Tables["Result"].Rows[i]["listId"] != DBNull.Value)
                    {
                        ids = int.Parse(ds.Tables["Result"].Rows[i]["listId"].ToString());                       
                    }
                    if (ids > 0)
                    {
                        result.Add(ids);
                    }
                }
            }
            return result;
        }

        public static void AddDestination(int ListId, int actionId)
        {
            DalEmpAction.AddDestination(ListId, actionId);
        }

        public static void RemoveDestination(int ListId, int actionId)
        {
            DalEmpAction.RemoveDestination(ListId, actionId);
        }
        /// <summary>
        /// Retrives the list of extra email destination for a given action.
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public static List<string> GetDestinationExtra(int actionId)
        {
            var email = string.Empty;
            var result = new List<string>();
            var ds = DalEmpAction.GetDestinationExtra(actionId);
            if (ds.Tables["Result"].Rows.Count != 0)
            {
                for (int i = 0; i < ds.Tables["Result"].Rows.Count; i++)
                {
                    email = string.Empty;
                    // A null email column comes back as an empty string and is still added to the
                    // list.
                    email = ds.Tables["Result"].Rows[i]["email"].ToString();
                    result.Add(email);
                }
            }
            return result;
        }

        /// <summary>
        /// Retrieves the list of extra email destination for a given action
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public static List<int> GetDestinationExtraProjectMemberId(int actionId)
        {
            // This reads the first table, not the one named "Result", and Field<int> throws on a
            // null pm_id.
            return (from x in DalEmpAction.GetDestinationExtra(actionId).Tables[0].AsEnumerable()
                    select x.Field<int>("pm_id")).ToList();
        }

        public static void AddDestinationExtra(int MemberId, int actionId)
        {
            DalEmpAction.AddDestinationExtra(MemberId, actionId);
        }

        public static void RemoveDestinationExtra(int MemberId, int actionId)
        {
            DalEmpAction.RemoveDestinationExtra(MemberId, actionId);
        }

        public static void RemoveDestinationExtra(int actionId)
        {
            DalEmpAction.RemoveDestinationExtra(actionId);
        }

        #region Subject and Body Translation Section
        /// <summary>
        /// get a translated subject
        /// </summary>
        /// <param name="Lng">the 3 char code of the Language ex FRA</param>
        /// <returns>Returns the translation</returns>
        public static string GetTranslatedSubject(string Lng, int actionId)
        {
            // Throws when no translation row is returned.
            return DalEmpAction.GetTranslatedSubject(Lng, actionId).Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        ///  get the translated body content
        /// </summary>
        /// <param name="Lng"></param>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public static string GetTranslatedBody(string Lng, int actionId)
        {
            // Throws when no translation row is returned.
            return DalEmpAction.GetTranslatedBody(Lng, actionId).Tables["result"].Rows[0][0].ToString();
        }

        /// <summary>
        /// Add a translation for the subject
        /// </summary>
        /// <param name="Lng">the 3 char code of the Language ex FRA</param>
        /// <param name="SubjectTranslation">add the translation of the subject</param>
        /// <returns></returns>
        public static int AddSubjectTranslation(string Lng, string SubjectTranslation, int actionId)
        {
            return DalEmpAction.AddSubjectTranslation(Lng, SubjectTranslation, actionId);

        }
        /// <summary>
        /// ADD A TRNALSATION TO THE CUURENT MAIL
        /// </summary>
        /// <param name="Lng"></param>
        /// <param name="BodyTranslation"></param>
        /// <param name="actionId"></param>
        /// <returns></returns>
        public static int AddBodyTranslation(string Lng, string BodyTranslation, int actionId)
        {
            return DalEmpAction.AddBodyTranslation(Lng, BodyTranslation, actionId);
        }

        #endregion

        /// <summary>
        /// Retrieves all the action Ids of the email system
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<int> GetIdsForEmailSystem()
        {
            // This query is deferred, so the data layer is called again every time the result is
            // enumerated.
            return (from x in DalEmpAction.GetForEmailSystem().Tables[0].AsEnumerable()
                    select x.Field<int>("action_id"));
        }
    }
}
