using Entities;
using System;
using System.Collections.Generic;
using System.Data;
using Dal.Newsletter;

namespace Services
{
    /// <summary>
    /// Not declared static, unlike the other services here, but all its members are static.
    /// </summary>
    public class ServicesNewsLetter
    {
        /// <summary>Save a new newsletter.</summary>
        /// <param name='plannificationId'>The plannification id.</param>
        /// <param name='condDelta'>The condition delta.</param>
        /// <param name='destId'>The destination id.</param>
        /// <param name='label'>The action label.</param>
        /// <param name='descr'>The action description.</param>
        /// <param name='subject'>The email subject.</param>
        /// <param name='body'>The email body.</param>
        /// <param name='authorId'>Id of author.</param>
        /// <param name='projectId'>Project Containing newsLetter.</param>
        /// <param name='pPeriodValue'>The minute period value.</param>
        /// <param name='pPeriodicity'>The periodicity.</param>
        /// <param name='pPeriodDate'>The newsletter effective date.</param>
        /// <param name='pIsNewsLetter'>If true elearning is a newsLetter.</param>
        /// <param name='pIsActive'>If true newsLetter is actives.</param>
        /// <param name='pLastGenerate'>Last generation date.</param>
        /// <returns>newsletter created</returns>
        public static EntityNewsLetter Create(int plannificationId, int condDelta, string destId, string label, string descr, string subject, string body, int authorId, int projectId, int pPeriodValue, string pPeriodicity, DateTime pPeriodDate, bool pIsNewsLetter, bool pIsActive, DateTime pLastGenerate)
        {
            // The email action is created first because the newsletter row stores its ActionId.
            // The newsletter cannot be inserted without it.
            var action = ServicesEmpAction.Create(plannificationId, condDelta, destId, label, descr, subject, body, authorId, projectId, null);
            int newsLetterId = DalNewsletter.Create(action.ActionId, pPeriodValue, pPeriodicity, pPeriodDate, pIsNewsLetter, pIsActive, pLastGenerate);
            // Reloaded so the caller receives the values as stored rather than the arguments
            // passed in.
            return Get(newsLetterId);
        }

        /// <summary>
        /// Return the newsletter plannification's id of an object.
        /// </summary>
        /// <param name="pObjectId">The object's id.</param>
        /// <param name="pAuthorId">The author's id.</param>
        /// <param name="pProjectId">The project's id.</param>
        /// <returns>The newsletter plannification's id of an object.</returns>
        public static int GetNewsLetterPlannification(int pObjectId, int pAuthorId, int pProjectId)
        {
            return DalNewsletter.GetNewsLetterPlannification(pObjectId, pAuthorId, pProjectId);
        }

        /// <summary>Get newsletter by Id.</summary>
        /// <param name='newsLetterId'>NewsLetter Id.</param>
        /// <returns>newsLetter</returns>
        public static EntityNewsLetter Get(int newsLetterId)
        {
            // Loads with the second flag set to false.
            DataSet ds = DalNewsletter.Load(newsLetterId, false);
            Mapper<EntityNewsLetter> m = new Mapper<EntityNewsLetter>();
            return m.MapRow(ds);
        }
        /// <summary>Get newsletter by ExtId.</summary>
        /// <param name='extId'>NewsLetter Extended value.</param>
        /// <returns>newsLetter</returns>
        public static EntityNewsLetter GetByExtId(string extId)
        {
            DataSet ds = DalNewsletter.LoadByExtId(extId);
            Mapper<EntityNewsLetter> m = new Mapper<EntityNewsLetter>();
            return m.MapRow(ds);
        }

        /// <summary>Get newsletter by project Id.</summary>
        /// <param name='projectId'>Project Id.</param>
        /// <returns>NewsLetter Tree</returns>
        public static List<EntityNewsLetter> GetNewsLetterTree(int projectId)
        {
            DataSet ds = DalNewsletter.GetNewsLetterTree(projectId);
            Mapper<EntityNewsLetter> m = new Mapper<EntityNewsLetter>();
            return m.MapList(ds);
        }

        /// <summary>Delete newsletter by id.</summary>
        /// <param name='newsLetterId'>NewsLetter Id.</param>
        public static int Delete(int newsLetterId)
        {
            return DalNewsletter.Delete(newsLetterId);
        }

        /// <summary>Update newsLetter.</summary>
        /// <param name='newsletter'>NewsLetter entity.</param>        
        public static int Update(EntityNewsLetter newsletter)
        {
            // Writes every editable field, ExtId included, keyed by NewsLetterId. A partially
            // filled entity overwrites the stored values with whatever it holds.
            return DalNewsletter.Update(newsletter.ActionId , newsletter.Periodicity, newsletter.PeriodValue, newsletter.PeriodDate, newsletter.IsActive, newsletter.LastGenerate, newsletter.ExtId, newsletter.NewsLetterId);
        }

        /// <summary>Get all enabled actions.</summary>
        public static IEnumerable<EntityEmpAction> GetEnabledActions()
        {
            // Returns email actions, not newsletters, mapped from the email system query.
            var mapper = new Mapper<EntityEmpAction>();
            var results = DalNewsletter.NewsGetForEmailSystem();
            return mapper.MapList(results);
        }
    }
}
