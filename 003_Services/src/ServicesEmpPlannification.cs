using System;
using System.Collections.Generic;
using log4net;
using Entities;
using Dal.Emp;

namespace Services
{
	/// <summary>
	/// Summary description for ServicesEmpPlannification
	/// </summary>
    public static  class ServicesEmpPlannification
    {
        /// <summary>
        /// Get anniamtion plan by Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static EntityEmpPlannification Get(int id)
        {
            var mapper = new Mapper<EntityEmpPlannification>();
            var ds = DalEmpPlannification.Load(id);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// Get animation plan by external Id
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="extId"></param>
        /// <returns></returns>
        public static EntityEmpPlannification GetByExtId(int projectId, string extId)
        {
            var mapper = new Mapper<EntityEmpPlannification>();
            var ds = DalEmpPlannification.LoadByExtId(projectId, extId);
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// returns a list of animation plans
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<EntityEmpPlannification> GetAllPlannifications(int projectId)
        {
            var mapper = new Mapper< EntityEmpPlannification>();
            var ds = DalEmpPlannification.GetAllPlannifications(projectId);
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Returns a list of animation plans for duplication
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static List<EntityEmpPlannification> GetPlannificationsForDuplication(int projectId)
        {
            var mapper = new Mapper<EntityEmpPlannification>();
            var ds = DalEmpPlannification.GetPlannificationsForDuplication(projectId);
            return mapper.MapList(ds);
        }


        /// <summary>
        /// Create an animation plan
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="label"></param>
        /// <param name="description"></param>
        /// <param name="authorId"></param>
        /// <param name="projectId"></param>
        /// <param name="isSystem"></param>
        /// <returns></returns>
        public static EntityEmpPlannification Create(int objectId, string objectType, string label, string description, int authorId, int projectId, bool isSystem)
        {
            EntityEmpPlannification ret = null;
            
       
            // A null label throws here; a null description stays null.
            label = label.Trim();
            // The label is cut to 120 characters and the description to 255.
            if (label.Length > 120)
            {
                label = label.Substring(0, 120);
            }
            description = description?.Trim();
            if (description?.Length > 255)
            {
                description = description.Substring(0, 255);
            }

            
            

            // An empty label skips the insert and returns null, as does a non-positive new id.
            if (!string.IsNullOrEmpty(label))
            {
                var plannificationId = DalEmpPlannification.Create(objectId, objectType, label, description, authorId, projectId, isSystem);
                if (plannificationId > 0)
                {
                    ret = Get(plannificationId);
                }
            }

            return ret;
        }

        /// <summary>
        /// Update an animation plan
        /// </summary>
        /// <param name="animationPlan"></param> 
        /// <returns></returns>
        public static bool Update(EntityEmpPlannification animationPlan)
        {
            // Only the label, description and external id are written; other fields on the entity
            // are ignored.
            return DalEmpPlannification.Update(animationPlan.Label,animationPlan.Description,animationPlan.ExtId, animationPlan.PlannificationId) ;
        }

        /// <summary>
        /// Delete the animation plan
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool Drop(int id)
        {
            return DalEmpPlannification.Drop(id);
        }

        /// <summary>
        /// Checks if the plannification of an object already exist
        /// </summary>
        /// <param name="ObjId"></param>
        /// <param name="ObjType"></param>
        /// <returns></returns>
        public static EntityEmpPlannification PlannificationExists(int ObjId, string ObjType)
        {
            var mapper = new Mapper<EntityEmpPlannification>();
            var ds = DalEmpPlannification.PlannificationExists(ObjId, ObjType);
            // Returns the matching plan, or whatever MapRow yields when nothing matches; it does
            // not return a bool.
            return mapper.MapRow(ds);
        }
    }//end of class
}//end of namespace
