/*
 * Reads and saves SCORM data, including per-user session statistics, objectives, lessons and
 * course parameters, by passing calls to DalScorm and mapping the resulting DataSets with Mapper.
 * It also has two display helpers: one turns a status code into a localized string, and one
 * formats a number of seconds as a clock time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Dal.Scorm;
using Entities;
using galrovex;

namespace Services
{
    public static class ServicesScorm
    {
        /// <summary>
        /// Only the session filter is given; the three middle filters are null. keepFinishedLessons
        /// is passed through unchanged.
        /// </summary>
        public static List<ScormUserStat> GetUserStatsBySessionId(int sessionId, bool keepFinishedLessons)
        {
            var ds = DalScorm.GetUserStats(sessionId,null,null,null,null, keepFinishedLessons);
            var mapper = new Mapper<ScormUserStat>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Get User stats by session and userId
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<ScormUserStat> GetUserStats(int sessionId, int userId)
        {
            // Filters by both session and user and always passes false for keeping finished
            // lessons. ToList copies the mapped list into a new one.
            var ds = DalScorm.GetUserStats(sessionId, userId, null,null,null, false);
            var mapper = new Mapper<ScormUserStat>();
            return mapper.MapList(ds).ToList();
        }

        public static ScormLesson GetLesson(int ideaId)
        {
            var ds = DalScorm.GetLesson(ideaId);
            var mapper = new Mapper<ScormLesson>();
            return mapper.MapRow(ds);
        }

        /// <summary>
        /// A null or blank code falls back to the "tLaunch" resource key. Any other code is used as
        /// its own localization key.
        /// </summary>
        public static string GetStatusText(object statusCode)
        {
            if (statusCode != null && !string.IsNullOrWhiteSpace(statusCode.ToString()))
            {
                return Common.GetLocString(statusCode.ToString());
            }
            return Common.GetLocString("tLaunch");
        }

        public static int GetScormConnectorByDomain(string domain)
        {
            return DalScorm.GetScormConnectorByDomain(domain);
        }

        /// <summary>
        /// Get objectives by SCORM user stat
        /// </summary>
        /// <param name="userStatId"></param>
        /// <returns></returns>
        public static List<ScormObjective> GetUserStatObjectives(int userStatId)
        {
            var mapper = new Mapper<ScormObjective>();
            DataSet objectives = DalScorm.GetUserStatObjectives(userStatId);
            return mapper.MapList(objectives);
        }

        public static int SaveUserStatsObjectives(Entities.ScormObjective objective)
        {
            return DalScorm.SaveUserStatObjectives(objective.Id, objective.UserStatId, objective.Status, objective.Score, objective.Name);
        }

        public static int SaveSessionLaunched(int sessionId, string data, int score, float elapsedTime, DateTime startDate, string status)
        {
            return DalScorm.SaveSessionLaunched(sessionId, data, score, elapsedTime, startDate, status);
        }

        /// <summary>
        /// A value that does not parse leaves 0 seconds, giving "00:00:00". For example, "3725"
        /// becomes 1 hour, 2 minutes and 5 seconds, shown as "01:02:05".
        /// </summary>
        public static string FormatTimeSpent(string timeSpent)
        {
            double timeSpentSeconds;
            double.TryParse(timeSpent, out timeSpentSeconds);
            timeSpent = new DateTime(TimeSpan.FromSeconds(timeSpentSeconds).Ticks).ToString("HH:mm:ss");
            return timeSpent;
        }

        /// <summary>
        /// ideaId is optional; when it is null it is passed on as null.
        /// </summary>
        public static List<ScormLesson> GetLessons(int courseId, int? ideaId=null)
        {
            var ds = DalScorm.GetLessons(courseId, ideaId);
            var mapper = new Mapper<ScormLesson>();
            return mapper.MapList(ds);
        }

        public static int SaveUserStats(ScormUserStat userStat)
        {
            // Sends every field of the stat, including Id, so the data layer gets the whole record
            // in one call.
            return DalScorm.SaveUserStats(userStat.Id, userStat.SessionId, userStat.Location, userStat.Status, userStat.Suspend, userStat.Score, userStat.TimeSpent, userStat.StartDate, userStat.Data, userStat.EndDate, userStat.UserAgent, userStat.Success, userStat.Completion);
        }

        public static List<ScormCourseParam> GetAllCourseParam(int projectId)
        {
            // Passes null as the first filter and sets only projectId, so it asks for every course
            // parameter of the project.
            var ds = DalScorm.GetCourseParam(null, projectId: projectId);
            var mapper = new Mapper<ScormCourseParam>();
            return mapper.MapList(ds);
        }

        public static bool UpdateLesson(int id, string name)
        {
            return DalScorm.ScormLessonUpdate(id, name);
        }
    }
}
