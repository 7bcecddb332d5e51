/*
 * Maps SCORM sessions, user statistics, course parameters and lessons between DalScorm and entity
 * objects. Each read fetches a DataSet from DalScorm and turns it into one entity with
 * Mapper.MapRow or into a list with MapList. Each save passes an entity's fields to DalScorm in
 * that method's argument order and returns its int unchanged. GetCourseParam chains into
 * GetLessons, and IsLessonSuccedded chains GetSession into GetUserStatsByModuleId and filters the
 * result. HasAcces and GetStatusText call no data layer: HasAcces tests the current request path
 * against a fixed list, and GetStatusText turns a status code into a French label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Dal.Scorm;
using Entities;
using kernel.Mapping;
namespace kernel.Scorm
{
    public static class ScormServices
    {
        public static ScormSession GetSession(int sessionId)
        {
            var result = DalScorm.GetSession(sessionId);
            var mapper = new Mapper<ScormSession>();
            return mapper.MapRow(result);
        }

        public static ScormSession GetSession(int pmemberId, int courseId, int lessonId)
        {
            var result = DalScorm.GetSession(pmemberId, courseId, lessonId);
            var mapper = new Mapper<ScormSession>();
            return mapper.MapRow(result);
        }

        /// <summary>
        /// The GetUserStats wrappers fill only some of its first five slots, in the order session
        /// id, user id, module id, stat id and org id; here only the stat id is set.
        /// </summary>
        public static ScormUserStat GetUserStatsById(int userStatId)
        {
            var result = DalScorm.GetUserStats(null, null, null, userStatId, null, false);
            var mapper = new Mapper<ScormUserStat>();
            return mapper.MapRow(result);
        }

        public static ScormUserStat GetUserStatsBySessionId(int sessionId)
        {
            var result = DalScorm.GetUserStats(sessionId, null, null, null, null, false);
            var mapper = new Mapper<ScormUserStat>();
            return mapper.MapRow(result);
        }

        /// <summary>
        /// Only the user id slot is set, so every stat row returned for that user is mapped into
        /// the list.
        /// </summary>
        public static List<ScormUserStat> GetUserStatsByUserId(int userId)
        {
            var result = DalScorm.GetUserStats(null, userId, null, null, null, false);
            var mapper = new Mapper<ScormUserStat>();
            return mapper.MapList(result).ToList();
        }

        public static List<ScormUserStat> GetUserStatsByModuleId(int moduleId, int? userId = null, int? orgId = null)
        {
            // ToList runs inside the using block, so the list is fully built before the DataSet is
            // disposed.
            using (DataSet result = DalScorm.GetUserStats(null, userId, moduleId, null, orgId, false))
            {
                var mapper = new Mapper<ScormUserStat>();
                return mapper.MapList(result).ToList();
            }
        }

        /// <summary>
        /// ideaId is not sent to DalScorm.GetCourseParam; it only narrows the lessons, e.g.
        /// courseId 5 and ideaId 12 load course 5 and then GetLessons(5, 12).
        /// </summary>
        public static ScormCourseParam GetCourseParam(int courseId, int? ideaId = null)
        {
            var result = DalScorm.GetCourseParam(courseId, null);
            var mapper = new Mapper<ScormCourseParam>();
            var courseParam = mapper.MapRow(result);
            // Lessons are attached only when a course was mapped with an Id, because GetLessons
            // needs Id.Value.
            if (courseParam != null && courseParam.Id != null)
            {
                courseParam.lessons = GetLessons(courseParam.Id.Value, ideaId);
            }
            return courseParam;
        }

        public static List<ScormCourseParam> GetAllCourseParam(int projectId)
        {
            // A null course id with a project id asks for the course parameters of that project,
            // mapped as a list.
            var result = DalScorm.GetCourseParam(null, projectId);
            var mapper = new Mapper<ScormCourseParam>();
            return mapper.MapList(result);
        }

        public static int SaveSession(ScormSession session)
        {
            // The session's Id is passed along with its other fields, and DalScorm's integer
            // result is returned as is.
            var result = DalScorm.SaveSession(session.Id, session.PmemberId, session.CourseId, session.LessonId, session.LessonMode);
            return result;
        }

        public static int SaveUserStats(ScormUserStat userStat)
        {
            var result = DalScorm.SaveUserStats(userStat.Id, userStat.SessionId, userStat.Location, userStat.Status, userStat.Suspend, userStat.Score, userStat.TimeSpent, userStat.StartDate, userStat.Data, userStat.EndDate, userStat.UserAgent, userStat.Success, userStat.Completion);
            return result;
        }

        public static int SaveCourseParam(ScormCourseParam courseParam)
        {
            var result = DalScorm.SaveCourseParam(courseParam.Id, courseParam.Name, courseParam.ForceSuspend, courseParam.Version, courseParam.PathDirectory, courseParam.NumberUpload, courseParam.Code, courseParam.AutoLaunch, courseParam.AuthorId, courseParam.Deleted);
            return result;
        }

        public static int SaveLesson(ScormLesson lesson)
        {
            var result = DalScorm.SaveLesson(lesson.Name, lesson.CourseId, lesson.Requirements, lesson.Link, lesson.IdeaId);
            return result;
        }

        public static List<ScormLesson> GetLessons(int courseId, int? ideaId)
        {
            var result = DalScorm.GetLessons(courseId, ideaId);
            var mapper = new Mapper<ScormLesson>();
            return mapper.MapList(result);
        }

        public static ScormLesson GetLesson(int ideaId)
        {
            var result = DalScorm.GetLesson(ideaId);
            var mapper = new Mapper<ScormLesson>();
            return mapper.MapRow(result);
        }

        public static string GetLessonStatus(int pmId, int lessonId)
        {
            var result = DalScorm.GetLessonStatus(pmId, lessonId);
            return result;
        }

        /// <summary>
        /// Returns "" for null and falls back to statusCode.ToString() for any code not listed.
        /// </summary>
        public static string GetStatusText(object statusCode)
        {
            var statusText = "";
            if(statusCode != null)
            {
                statusText = statusCode.ToString();
                // Matching is on statusCode as string, so a non-string value such as a char keeps
                // its ToString text. Codes are case-sensitive here: "P" gives "Réussi", but "p"
                // stays "p".
                switch (statusCode as string)
                {
                    case "P":
                        statusText = "Réussi";
                        break;
                    case "C":
                        statusText = "Terminé";
                        break;
                    case "T":
                        statusText = "Terminé";
                        break;
                    case "F":
                        statusText = "Échoué";
                        break;
                    case "I":
                        statusText = "En cours";
                        break;
                    case "N":
                        statusText = "En cours";
                        break;
                    case "B":
                        statusText = "Terminé";
                        break;
                }
            }
            return statusText;
        }

        public static bool HasAcces()
        {
            // The path comes from AbsolutePath, so the query string takes no part in the match.
            var url = HttpContext.Current?.Request?.Url?.AbsolutePath.ToLower();
            var urls = new List<string>() { "scorm/index", "spoc/content", "spoc_quiz", "_setElapsedTime", "alertMessage", "_setscore", "idea/modalitypreview", "idea/modality" };
            // With the restriction disabled every URL passes. Otherwise a substring match on the
            // lower-cased URL path is needed; a null URL makes Contains throw.
            var result = CfgVar.ENABLE_SCORM_PLAYER_PAGE_RESTRICTION == false || urls.Any(x => url.Contains(x.ToString().ToLower()));
            // When access is refused, the path is logged at Debug level before returning false.
            if (result == true)
            {
                return true;
            }

            var logger = log4net.LogManager.GetLogger("ScormConnector HasAcces");
            logger.Debug("url :" + url);
            return false;
        }

        public static void DisableExistingLesson(int scormCorseParamId)
        {
            DalScorm.DisableExistingLesson(scormCorseParamId);
        }

        public static void ReactivateLesson(int id)
        {
            DalScorm.ReactivateLesson(id);
        }

        public static bool IsLessonSuccedded(int ideaId, int pmId, int sessionId)
        {
            bool result = false;
            // The variable holds a session, not a stat; its CourseId and Id drive the lookup
            // below.
            var userstat = ScormServices.GetSession(sessionId);
            if (userstat != null && userstat.Id != null)
            {
                // The session's CourseId is used as the module id, and pmId is used as the user
                // filter.
                List<ScormUserStat> scormUserStats = ScormServices.GetUserStatsByModuleId(userstat.CourseId, pmId);
                if (scormUserStats != null && scormUserStats.Count > 0)
                {
                    // Only stats recorded under this exact session are kept before the status
                    // test.
                    scormUserStats = scormUserStats.Where(x => x.SessionId == userstat.Id.Value).ToList();
                    // "P" or "C", matched case-insensitively, counts as success. A null Status
                    // does not count.
                    if (scormUserStats.Where(x => x.Status?.ToUpper() == "P" || x.Status?.ToUpper() == "C").Count() > 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
            
        }
    }
}
