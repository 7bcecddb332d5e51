/*
 * Stores and reads SCORM course packages, their lessons, learner sessions, user statistics,
 * objectives and launch records. Most work goes through stored procedures, plus two inline UPDATE
 * statements on ScormLesson. Each method opens its own galrovex.SQLConn, builds a command, runs it
 * and closes the connection; only DisableExistingLesson and ReactivateLesson close it in a finally
 * block and log failures to the shared _log. Optional arguments are left out of the parameter list
 * when null, so one procedure serves several lookups, such as ScormSessionGet by id or by member,
 * course and lesson. Most save methods return the id found in the first cell of the procedure's
 * result.
 */
using Entities;
using log4net;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Dal.Scorm
{
    public static class DalScorm
    {
        /// <summary>
        /// Class-wide logger; only the two lesson enable/disable methods write to it.
        /// </summary>
        static readonly ILog _log = LogManager.GetLogger(typeof(DalScorm));

        /// <summary>
        /// Reads one session by id. The overload below calls the same procedure with member, course
        /// and lesson instead, so the set of parameters sent is what separates the two lookups.
        /// </summary>
        public static DataSet GetSession(int sessionId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormSessionGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@Id", sessionId));

            // Fill puts each result set of the procedure into its own table of ds.
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        public static DataSet GetSession(int pmemberId, int courseId, int lessonId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormSessionGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@PMemberId", pmemberId));
            command.Parameters.Add(new SqlParameter("@CourseId", courseId));
            command.Parameters.Add(new SqlParameter("@LessonId", lessonId));

            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Renames a lesson with an inline UPDATE. A null name is sent as DBNull, so the column is
        /// set to NULL. Returns true whenever the statement runs, even if no row has that id.
        /// </summary>
        public static bool ScormLessonUpdate(int id, string name)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("UPDATE dbo.ScormLesson SET  LessonName = @LessonName WHERE Id = @Id", conn.Connection);
            command.Parameters.Add(new SqlParameter("@LessonName", (object)name ?? DBNull.Value));
            command.Parameters.Add(new SqlParameter("@Id", id));
            command.ExecuteNonQuery();
            conn.CloseConnection();
            return true;
        }

        public static DataSet GetUserStats(int? sessionId, int? userId, int? moduleId, int? userStatId, int? orgId, bool keepFinishedLessons = false)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormUserStatGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (sessionId != null)
            {
                command.Parameters.Add(new SqlParameter("@SessionId", sessionId));
            }
            if (userId != null)
            {
                command.Parameters.Add(new SqlParameter("@UserId", userId));
            }
            if (moduleId != null)
            {
                command.Parameters.Add(new SqlParameter("@ModuleId", moduleId));
            }
            if (userStatId != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", userStatId));
            }
            if (orgId != null)
            {
                command.Parameters.Add(new SqlParameter("@OrgId", orgId));
            }

            command.Parameters.Add(new SqlParameter("@KeepFinishedLessons", keepFinishedLessons));
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        public static DataSet GetCourseParam(int? courseId, int? projectId = null)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormCourseParamGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (courseId != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", courseId));
            }
            if (projectId != null)
            {
                command.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            }

            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }
        /// <summary>
        /// Same procedure as GetCourseParam, filtered by the package directory. A null
        /// pathDirectory makes a parameter with no value, so nothing is sent for it.
        /// </summary>
        public static DataSet GetCourseParamByPathDirectory(string pathDirectory)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormCourseParamGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@PathDirectory", pathDirectory));
            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        public static int SaveSession(int? id, int pmemberId, int courseId, int lessonId, string lessonMode)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormSessionSave", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (id != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", id));
            }
            command.Parameters.Add(new SqlParameter("@PmemberId", pmemberId));
            command.Parameters.Add(new SqlParameter("@CourseId", courseId));
            command.Parameters.Add(new SqlParameter("@LessonId", lessonId));
            // A null lessonMode makes a parameter with no value, so @LessonMode is not sent.
            command.Parameters.Add(new SqlParameter("@LessonMode", lessonMode));
            int.TryParse(command.ExecuteScalar().ToString(), out returnedId);
            conn.CloseConnection();
            return returnedId;
        }


        /// <summary>
        /// Writes one statistics row for a session. The strings other than success and completion
        /// are added as given, so a null one sends no value for that parameter. The id result
        /// follows SaveSession's rule: 0 for a non-numeric cell, and an exception when no row comes
        /// back.
        /// </summary>
        public static int SaveUserStats(int? id, int sessionId, string location, string status,
            string suspend, string score, string timespent, DateTime startDate, string data,
            DateTime? endDate, string userAgent, string success, string completion)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormUserStatSave", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (id != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", id));
            }
            command.Parameters.Add(new SqlParameter("@SessionId", sessionId));
            command.Parameters.Add(new SqlParameter("@Location", location));
            command.Parameters.Add(new SqlParameter("@Status", status));
            command.Parameters.Add(new SqlParameter("@Suspend", suspend));
            command.Parameters.Add(new SqlParameter("@Score", score));
            command.Parameters.Add(new SqlParameter("@TimeSpent", timespent));
            command.Parameters.Add(new SqlParameter("@StartDate", startDate));
            command.Parameters.Add(new SqlParameter("@Data", data));
            // endDate is sent only when it has a value.
            if (endDate != null)
            {
                command.Parameters.Add(new SqlParameter("@EndDate", endDate));
            }
            command.Parameters.Add(new SqlParameter("@UserAgent", userAgent));

            // success and completion are left out when null, empty or whitespace only; for example
            // "  " sends neither.
            if(!string.IsNullOrWhiteSpace(success))
            {
                command.Parameters.Add(new SqlParameter("@success", success));
            }
            if (!string.IsNullOrWhiteSpace(completion))
            {
                command.Parameters.Add(new SqlParameter("@completion", completion));
            }

            int.TryParse(command.ExecuteScalar().ToString(), out returnedId);
            conn.CloseConnection();
            return returnedId;

        }


        /// <summary>
        /// Saves a course package's settings and returns its id under the same rule as SaveSession.
        /// </summary>
        public static int SaveCourseParam(
            int? id,
            string name,
            bool forceSuspend,
            String version,
            string pathDirectory,
            int numberUpload,
            String code,
            bool autoLaunch,
            int? authorId,
            bool? deleted)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormCourseParamSave", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (id != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", id));
            }
            command.Parameters.Add(new SqlParameter("@Name", name));
            command.Parameters.Add(new SqlParameter("@PathDirectory", pathDirectory));
            command.Parameters.Add(new SqlParameter("@NumberUpload", numberUpload));
            command.Parameters.Add(new SqlParameter("@ForceSuspend", forceSuspend));
            command.Parameters.Add(new SqlParameter("@Version", version));
            command.Parameters.Add(new SqlParameter("@Code", code));
            command.Parameters.Add(new SqlParameter("@AutoLaunch", autoLaunch));
            // deleted is a bool?. When it is null, the boxed value is a null reference, so the
            // parameter goes out with no value rather than as NULL.
            command.Parameters.Add(new SqlParameter("@Deleted", deleted));


            // The author is sent only when known.
            if (authorId != null)
            {
                command.Parameters.Add(new SqlParameter("@AuthorId", authorId));
            }

            int.TryParse(command.ExecuteScalar().ToString(), out returnedId);
            conn.CloseConnection();
            return returnedId;
        }

        /// <summary>
        /// Disables every lesson linked to the package. SQL errors are logged and rethrown to the
        /// caller.
        /// </summary>
        public static void DisableExistingLesson(int scormCorseParamId)
        {
            var conn = new galrovex.SQLConn();

            // OpenConnection sits inside the try so the finally still calls CloseConnection if
            // opening fails. Exceptions other than SqlException are not logged here, but they
            // still pass through the finally.
            try { 
                conn.OpenConnection();

                SqlCommand command = new SqlCommand("ScormLessonDisable", conn.Connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@scormCorseParamId", scormCorseParamId));
                command.ExecuteNonQuery();
            }
            catch(SqlException e)
            {
                // The whole exception is logged, then passed on to the caller.
                _log.Error(e);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                conn.CloseConnection();
            }
        }

        /// <summary>
        /// Re-enables one lesson. Any exception is logged and rethrown to the caller.
        /// </summary>
        public static void ReactivateLesson(int id)
        {
            var conn = new galrovex.SQLConn();

            // Counterpart to DisableExistingLesson for a single lesson: it sets disabled back to
            // 0, with the integer id written into the statement text. As above, the finally closes
            // the connection on both success and failure.
            try {
                conn.OpenConnection();
                var command = new SqlCommand("Update ScormLesson set disabled=0 where id="+id.ToString(), conn.Connection);
                command.ExecuteNonQuery();
            }
            catch(Exception exp)
            {
                _log.Error(exp);
                throw;
            }
            finally {conn.CloseConnection();}
        }


        /// <summary>
        /// Adds a lesson to a course. requirements and ideaId are left out when null, while name
        /// and link are always added. The id result follows SaveSession's rule.
        /// </summary>
        public static int SaveLesson(string name, int courseId, int? requirements, String link, int? ideaId)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormLessonSave", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@LessonName", name));
            command.Parameters.Add(new SqlParameter("@CourseId", courseId));

            if (requirements != null)
            {
                command.Parameters.Add(new SqlParameter("@Requirements", requirements));
            }
            command.Parameters.Add(new SqlParameter("@Link", link));
            if (ideaId != null)
            {
                command.Parameters.Add(new SqlParameter("@IdeaId", ideaId));
            }

            int.TryParse(command.ExecuteScalar().ToString(), out returnedId);
            conn.CloseConnection();
            return returnedId;
        }


        /// <summary>
        /// Lists a course's lessons, narrowed to one idea when ideaId is given.
        /// </summary>
        public static DataSet GetLessons(int courseId, int? ideaId = null)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormLessonGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@CourseId", courseId));
            if (ideaId.HasValue)
            {
                command.Parameters.Add(new SqlParameter("@IdeaId", ideaId.Value));
            }

            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        public static DataSet GetLesson(int ideaId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormLessonGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.Add(new SqlParameter("@IdeaId", ideaId));

            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Returns the status text from the first cell, or an empty string when the procedure
        /// returns no row.
        /// </summary>
        public static string GetLessonStatus(int pmId, int lessonId)
        {
            string status = "";
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormLessonGetStatus", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@pmId", pmId));
            command.Parameters.Add(new SqlParameter("@LessonId", lessonId));


            var o = command.ExecuteScalar();
            if (o != null)
            {
                status = o.ToString();
            }
            conn.CloseConnection();
            return status;
        }


        /// <summary>
        /// Deletes lessons by course id through ScormLessonDelete; no result is read.
        /// </summary>
        public static void DeleteLessons(int courseId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormLessonDelete", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@CourseId", courseId));
            command.ExecuteNonQuery();

            conn.CloseConnection();
        }

        public static int GetScormConnectorByDomain(string domain)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormConnectorGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@Domain", domain));

            int scormConnectorId = 0;
            object o = command.ExecuteScalar();
            if (o != null)
            {
                int.TryParse(o.ToString(), out scormConnectorId);
            }

            conn.CloseConnection();
            return scormConnectorId;
        }

        public static int GetScormConnectorByAppCode(string appCode)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormConnectorGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@AppCode", appCode));

            int scormConnectorId = 0;
            object o = command.ExecuteScalar();
            if (o != null)
            {
                int.TryParse(o.ToString(), out scormConnectorId);
            }

            conn.CloseConnection();
            return scormConnectorId;
        }


        /// <summary>
        /// Lists the objectives recorded for one user statistics row.
        /// </summary>
        public static DataSet GetUserStatObjectives(int userStatId)
        {
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormObjectivesGet", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add(new SqlParameter("@UserStatId", userStatId));


            var ds = new DataSet();
            SqlDataAdapter ada = new SqlDataAdapter();
            ada.SelectCommand = command;
            ada.Fill(ds);
            conn.CloseConnection();
            return ds;
        }

        /// <summary>
        /// id and userStatId are sent only when set; status and score are always sent. The id
        /// result follows SaveSession's rule.
        /// </summary>
        public static int SaveUserStatObjectives(int? id, int? userStatId, string status, string score, string name)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();
            SqlCommand command = new SqlCommand("ScormObjectivesSave", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;
            if (id != null)
            {
                command.Parameters.Add(new SqlParameter("@Id", id));
            }
            if (userStatId != null)
            {
                command.Parameters.Add(new SqlParameter("@UserStatId", userStatId));
            }
            command.Parameters.Add(new SqlParameter("@Status", status));
            command.Parameters.Add(new SqlParameter("@Score", score));
            // Without braces, this if guards only the next statement: a null or empty name leaves
            // @Name out.
            if (!string.IsNullOrEmpty(name))
            command.Parameters.Add(new SqlParameter("@Name", name));


            int.TryParse(command.ExecuteScalar().ToString(), out returnedId);
            conn.CloseConnection();
            return returnedId;
        }

        /// <summary>
        /// Records a launch of a session with its raw data, score, elapsed time, start date and
        /// status. returnedId is never assigned after its declaration, so the method returns -1
        /// whatever the procedure does.
        /// </summary>
        public static int SaveSessionLaunched(int sessionId, string data, int score, float elapsedTime, DateTime startDate, string status)
        {
            int returnedId = -1;
            var conn = new galrovex.SQLConn();
            conn.OpenConnection();

            SqlCommand command = new SqlCommand("InsertScormSessionLaunched", conn.Connection);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.Add(new SqlParameter("@ScormSessionId", sessionId));
            command.Parameters.Add(new SqlParameter("@RawData", data));
            command.Parameters.Add(new SqlParameter("@Score", score));
            // A float is inferred as a SQL real parameter.
            command.Parameters.Add(new SqlParameter("@ElapsedTime", elapsedTime));
            command.Parameters.Add(new SqlParameter("@StartDate", startDate));
            command.Parameters.Add(new SqlParameter("@Status", status));

            command.ExecuteNonQuery();
            conn.CloseConnection();
            return returnedId;
        }

    }
}
