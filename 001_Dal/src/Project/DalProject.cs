/*
 * Reads and writes project data in SQL Server: project settings, members and roles, tags,
 * categories, organisation and competency trees, ideas, articles, events, invitations,
 * permissions, statistics reports and password reset requests. Most methods follow one pattern:
 * create a SQLConn, open it, either build an EXEC or SQL text with values inserted directly or set
 * up a SqlCommand with typed parameters, run it, close the connection, and return a DataSet, an
 * id, a count or nothing. The class is static and has no fields, so no state is kept between calls
 * and the methods can run in any order. Several methods that read an output parameter catch the
 * exception and return a fallback value such as -1, -11 or 0 when running the procedure or parsing
 * the output fails. A few methods build the full query text themselves, most notably both
 * GetFilteredIdeas overloads.
 */
using Entities;
using kernel.Enums;
using galrovex;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Dal.Project
{
    /// <summary>
    /// Classe DalPoject manage le projet cote SQL
    /// </summary>
    public static class DalProject
    {
        /// <summary>
        /// Load les informations du projet
        /// </summary>
        /// <param name="pProjectId">id du projet</param>
        /// <returns> le Dateset resultant </returns>
        public static DataSet Load(int pProjectId, string enc)
        {
            // Builds one EXEC text for projectGetInfo. The project id is inserted as a bare number
            // and enc goes through Utils.txt2sql. The DataSet is filled with every result set the
            // procedure returns. LoadByDomain calls the same procedure in another way, so both
            // callers get the same result shape.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetInfo @ProjectId=" + pProjectId + ", @Enc=" + Utils.txt2sql(enc);
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet LoadByDomain(string domainName, string enc)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetInfo @ProjectId=0, @Enc=" + Utils.txt2sql(enc) + ", @domain=" + Utils.txt2sql(domainName);
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Creation du projet
        /// </summary>
        /// <param name="pOwnerId">id du proprietaire</param>
        /// <param name="title">nom du projet</param>
        /// <param name="shortDescription">description du projet</param>
        /// <returns> l'id du projet</returns>
        public static int Create(int pOwnerId, string title, string shortDescription)
        {
            // Creates a project through memberCreateProject and reads the new id from the
            // @ProjectId output parameter. The starting value -1 is always replaced. On success it
            // becomes the parsed id. On any exception it becomes -11, including when the output
            // comes back NULL, because DBNull's ToString is empty and Int32.Parse then throws.
            // Callers therefore test for -11, not -1.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("memberCreateProject", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
            // @Title is declared as NVarChar(120). The title check below keeps the sent value
            // within that declared size.
            cmd.Parameters.Add(new SqlParameter("@Title", SqlDbType.NVarChar, 120));

            // The output parameter is added to the collection before the call, so ExecuteNonQuery
            // can write the new project id into it.
            var spOut = new SqlParameter("@ProjectId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);

            // A title longer than 120 characters is cut to its first 120; a 150-character title
            // keeps characters 0 to 119. title must not be null, because its Length is read here.
            if (title.Length > 120)
            {
                title = title.Substring(0, 120);
            }

            if (shortDescription.Length > 255)
            {
                shortDescription = shortDescription.Substring(0, 255);
            }

            // Parameters are found by name after they are added. A misspelt name here throws an
            // IndexOutOfRangeException from the parameter collection before the procedure runs.
            cmd.Parameters["@MemberId"].Value = pOwnerId;
            cmd.Parameters["@Title"].Value = title;

            int pid = -1;

            try
            {
                // The procedure call and the output parse share one try block, so a failure in
                // either one leads to the -11 result.
                cmd.ExecuteNonQuery();
                pid = Int32.Parse(cmd.Parameters["@ProjectId"].Value.ToString());
            }
            catch (Exception)
            {
                pid = -11;
            }

            db.CloseConnection();

            return pid;
        }

        /// <summary>
        /// Suppression du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        public static bool Drop(int projectId)
        {
            // Runs projectDrop for the id and returns true when the value from db.ExecuteNonQuery
            // is zero or more. Only a negative value gives false. Exceptions from the call are not
            // caught here and reach the caller.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectDrop @ProjectId=" + projectId;
            int retVal = db.ExecuteNonQuery(sql);
            db.CloseConnection();

            return retVal >= 0;
        }

        /// <summary>
        /// mise a jour du projet
        /// </summary>
        /// <param name="title">nom du projet</param>
        /// <param name="shortDescription">description du projet</param>
        /// <param name="longDescription">description longues du projet</param>
        /// <param name="storageLocation">identification dans azure du fichier contenant le logo</param>
        /// <param name="twitterAccount">nom du compte twitter</param>
        /// <param name="twitterOAuthToken">jeton d'identification oAuth de twiiter</param>
        /// <param name="twitterOAuthTokenSecret">jeton d'identification sécurisé oAuth de twiiter</param>
        /// <param name="twitterOAuthVerifier">jeton d'identification avancé oAuth de twiiter</param>
        /// <param name="notifyByEmail">si les notifications doivent etre envoyé par mail</param>
        /// <param name="incomingEmail">addresse mail où les idees doivent etre envoyees</param>
        /// <param name="enableRssFeed">si le flux RSS est actif</param>
        /// <param name="invitationEmailTemplateId">id du template pour les mails d'invitation</param>
        /// <param name="digestEmailTemplateId">id du template pour l'envoi des résumés par mail</param>
        /// <param name="hasGuestAccess">si guets access est activé ou non (True = invités acceptés, False = invité non acceptés </param>
        /// <param name="projectId">id du projet</param>
        /// <returns>resultat</returns>
        public static int Update(string title, string shortDescription, string longDescription, string storageLocation, string twitterAccount, string twitterOAuthToken, string twitterOAuthTokenSecret,
                                    string twitterOAuthVerifier, bool notifyByEmail, string incomingEmail, bool enableRssFeed, int invitationEmailTemplateId, int digestEmailTemplateId, bool hasGuestAccess, bool hasAgreement, int projectId, int? parentProjectId = null , ProjectKind? kind = null)
        {
            // Builds one UPDATE for the project row in a fixed order: the full SET list, then
            // optional columns, then WHERE. Title is cut with Math.Min to 120 characters and the
            // short description to 255, so a 40-character title is kept whole and a 300-character
            // description keeps 255. A null value skips the cut. Booleans become 1 or 0. Template
            // ids of zero or less are written as SQL NULL, so 0 gives invitationEmailTemplate =
            // NULL. Only some string values are preceded by N, the SQL Server marker for Unicode
            // literals.
            string sql = "UPDATE dbo.Project SET " +
                            " title = N" + Utils.txt2sql(title != null ? title.Substring(0, Math.Min(120, title.Length)) : null) +
                            ", short_description = N" + Utils.txt2sql(shortDescription != null ? shortDescription.Substring(0, Math.Min(255, shortDescription.Length)) : null) +
                            ", long_description = N" + Utils.txt2sql(longDescription) +
                            ", storagelocation = N" + Utils.txt2sql(storageLocation) +
                            ", twitteraccount = N" + Utils.txt2sql(twitterAccount) +
                            ", twitteroauthtoken = " + Utils.txt2sql(twitterOAuthToken) +
                            ", twitteroauthtokensecret = " + Utils.txt2sql(twitterOAuthTokenSecret) +
                            ", twitteroauthverifier = " + Utils.txt2sql(twitterOAuthVerifier) +
                            ", emailnotification = " + (notifyByEmail ? "1" : "0") +
                            ", incomingemail = " + Utils.txt2sql(incomingEmail) +
                            ", rssfeed = " + (enableRssFeed ? "1" : "0") +
                            ", invitationEmailTemplate = " + (invitationEmailTemplateId > 0 ? invitationEmailTemplateId.ToString() : "NULL") +
                            ", digestEmailTemplate = " + (digestEmailTemplateId > 0 ? digestEmailTemplateId.ToString() : "NULL") +
                            ", guestaccess = " + (hasGuestAccess ? "1" : "0") +
                            ", agreement = " + (hasAgreement ? "1" : "0");

            // parentProjectId is written only when it has a value above zero. Passing null or 0
            // leaves the stored parent as it was instead of clearing it.
            if (parentProjectId != null && parentProjectId > 0)
            {
                sql = sql + ", parentProjectId = " + parentProjectId.ToString();
            }
            // kind is written as the integer value of the ProjectKind enum. A null kind leaves the
            // stored kind unchanged.
            if (kind != null)
            {
                sql = sql + ", kind = " + ((int)kind).ToString();
            }

            // The WHERE clause must be added after every optional column. A column appended after
            // this point would fall outside the SET list and break the statement.
            sql = sql + " WHERE project_id = " + projectId;


            // The connection is opened only after the text is complete, so it is not held open
            // while the text is being built.
            var db = new SQLConn();
            db.OpenConnection();
            db.ExecuteNonQuery(sql);
            db.CloseConnection();

            // Returns 1 whatever the UPDATE matched. No row count reaches the caller, and an
            // exception from ExecuteNonQuery goes up to the caller before this line runs.
            return 1;
        }

        /// <summary>
        /// Writes only the logo column of one project and leaves the other settings to Update. The
        /// logo text goes through Utils.txt2sql without the N prefix. The method returns 1 without
        /// reading the statement's result.
        /// </summary>
        public static int UpdateLogo(string logo, int projectId)
        {
            string sql = "UPDATE dbo.Project SET " +
                            " logo = " + Utils.txt2sql(logo) + " WHERE project_id = " + projectId;

            var db = new SQLConn();
            db.OpenConnection();
            db.ExecuteNonQuery(sql);
            db.CloseConnection();

            return 1;
        }

        /// <summary>
        /// Same shape as UpdateLogo, for the css column. The whole style text goes into a single
        /// literal, so its length is limited only by the column and the statement.
        /// </summary>
        public static int UpdateCss(string css, int projectId)
        {
            string sql = "UPDATE dbo.Project SET " +
                            " css = " + Utils.txt2sql(css) + " WHERE project_id = " + projectId;

            var db = new SQLConn();
            db.OpenConnection();
            db.ExecuteNonQuery(sql);
            db.CloseConnection();

            return 1;
        }

        /// <summary>
        /// ajoute le membre au projet
        /// </summary>
        /// <param name="pMemberId">id du membre</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>resultat</returns>
        public static int ProjectAddMember(int pMemberId, int projectId)
        {
            // Adds a member to a project through projectAddMember and returns the new
            // project-member id from @PMid. If the call throws, or the output is NULL and
            // Int32.Parse fails, the exception is caught and the starting -1 is returned. A
            // negative result therefore means no id was read.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectAddMember", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@MemberId", SqlDbType.Int));
            SqlParameter spOut = new SqlParameter("@PMid", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@MemberId"].Value = pMemberId;

            int pid = -1;

            try
            {
                cmd.ExecuteNonQuery();
                pid = Int32.Parse(cmd.Parameters["@PMid"].Value.ToString());
            }
            catch (Exception) { }

            db.CloseConnection();
            return pid;
        }

        /// <summary>
        /// applique le role du projet au membre
        /// </summary>
        /// <param name="pMemberId">id du membre</param>
        /// <param name="pRole">r oe a appliquer</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>resultat</returns>
        public static int ProjectMemberApplyRole(int pMemberId, string pRole, int projectId)
        {
            // Applies a role to a project member through pmemberApplyRole. @Role is Char(3), so
            // roles are passed as codes of up to three characters. Exceptions are caught and
            // ignored, and pMemberId is returned as it came in either way. The return value does
            // not show whether the role was stored.
            var db = new SQLConn();
            db.OpenConnection();
            try
            {
                var cmd = new SqlCommand("pmemberApplyRole", db.Connection) {
                    CommandType = CommandType.StoredProcedure, 
                    Parameters = {
                        new SqlParameter("@ProjectId", SqlDbType.Int),
                        new SqlParameter("@PMemberId", SqlDbType.Int),
                        new SqlParameter("@Role", SqlDbType.Char, 3)
                    }
                };
                cmd.Parameters["@ProjectId"].Value = projectId;
                cmd.Parameters["@PMemberId"].Value = pMemberId;
                cmd.Parameters["@Role"].Value = pRole;
                cmd.ExecuteNonQuery();
            }
            catch (Exception) { }

            db.CloseConnection();
            return pMemberId;
        }

        /// <summary>
        /// recupere les details du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>Dataset qui a les boites qui ont de la place pour des stats du projets</returns>
        public static DataSet GetWidgets(int projectId)
        {
            // Returns whatever result sets projectGetWidgets produces for the project. GetWidgets2
            // builds the same text and differs only in the procedure it names.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetWidgets @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les details du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>Dataset a les boites qui ont de la place pour des stats du projets</returns>
        public static DataSet GetWidgets2(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetWidgets2 @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// recupere les membres d'un projet
        /// </summary>
        /// <param name="ExtPropKey">clé de la propriété étendue</param>
        /// <param name="input"></param>
        /// <param name="projectId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public static DataSet GetMembers(string ExtPropKey, string input, int projectId, int? orgId = null, int? consumerId = null)
        {
            // Searches project members through dbo.GetMembers. input and ExtPropKey go through
            // Utils.txt2sql, and the project id is inserted as a number. @OrgId and @ConsumerId
            // are added only when they have a value above zero, so null, 0 or -5 leave those
            // arguments out and the procedure uses its own defaults.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.GetMembers @input=" + Utils.txt2sql(input) + ", @ProjectId=" + projectId + ", @Key=" + Utils.txt2sql(ExtPropKey);
            DataSet ds;
            if (orgId != null && orgId.Value > 0)
            {
                sql = sql + ", @OrgId=" + orgId;
            }

            if (consumerId != null && consumerId.Value > 0)
            {
                sql = sql + ", @ConsumerId=" + consumerId;
            }

            ds = db.FillDataSet(sql);
            db.CloseConnection();
            return ds;
        }

        public static DataSet GetMembersSimple(Entities.EntitySearchMember entitySearchMember)
        {
            // Passes the fields of an EntitySearchMember to GetMembersSimple. OrganizationsIds is
            // joined into one comma-separated text, so ids 4 and 9 become "4,9" and the procedure
            // receives the list as a single string. IncludeDisabled and SearchByEmail are added
            // through their own ToString with no conversion here. @ConsumerId is added only when
            // it is above zero.
            var db = new SQLConn();
            db.OpenConnection();
            var sql = "EXEC dbo.GetMembersSimple  @input=" + Utils.txt2sql(entitySearchMember.Input) +
                ", @ExtPropList=" + Utils.txt2sql(entitySearchMember.ExtentedPropertiesList) +
                ", @ExtPropValue=" + Utils.txt2sql(entitySearchMember.ExtendedPropertyValue) +
                ", @IncludeDisabled=" + entitySearchMember.IncludeDisabled +
                ", @SearchByEmail=" + entitySearchMember.SearchByEmail +
                ", @ProjectId=" + entitySearchMember.ProjectId +
                ", @OrganizationsIds=" + Utils.txt2sql(string.Join(",", entitySearchMember.OrganizationsIds));

            if (entitySearchMember.ConsumerId > 0)
            {
                sql = sql + ", @ConsumerId=" + entitySearchMember.ConsumerId;
            }

            var ds = db.FillDataSet(sql);
            db.CloseConnection();
            return ds;
        }

        /// <summary>
        /// Returns a list of project member ids filtered by the permission given in paramters: objectPermission should be "idea" or "article", action should
        /// be "edit" or "manage"
        /// </summary>
        /// <param name="projectId">id of the project to look into</param>
        /// <param name="objectPermission">permission on the object that will be tested to return a project member: "idea" or "article"</param>
        /// <param name="action">action on the object that will be tested to return a project member: "manage" or "edit"</param>
        /// <returns></returns>
        public static DataSet GetAllByPermission(int projectId, string objectPermission, string action)
        {
            // Lists project member ids whose permissions match an object and action pair, such as
            // idea with edit. Unlike most methods here, it calls neither OpenConnection nor
            // CloseConnection. The using block disposes the SQLConn as the DataSet is returned.
            using (var db = new SQLConn())
            {
                string query = "EXEC dbo.ProjectMembersIdByPermission @ProjectId=" + projectId + ", @ObjectPermission=" + Utils.txt2sql(objectPermission) + ", @ActionPermission=" + Utils.txt2sql(action);
                DataSet ds = db.FillDataSet(query); 
                return ds;
            }
        }

        /// <summary>
        /// recupere les membres d'un projet
        /// </summary>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>Dataset qui a les membres</returns>
        public static DataSet GetMembers(int pRowCount, int projectId)
        {
            // Gets up to pRowCount members through projectGetMembers. It uses the same using
            // pattern as GetAllByPermission: the SQLConn is disposed on return, and no explicit
            // open or close call is made.
            using (var db = new SQLConn())
            {
                string sql = "EXEC dbo.projectGetMembers @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
                DataSet ds = db.FillDataSet(sql);
                return ds;
            }
        }

        /// <summary>
        /// Same pattern as GetMembers(int, int), with one extended property key and value added as
        /// a filter. Both strings go through Utils.txt2sql, and the row count comes last in the
        /// argument list.
        /// </summary>
        public static DataSet GetMembersByExtendedProperties(int pRowCount, int projectId,  string extendedPropertieKey, string extendedPropertieValue)
        {
            using (var db = new SQLConn())
            {
                string sql = "EXEC dbo.projectGetMembersByExtendedProperties @ProjectId=" + projectId + ", @ExtendedPropertieKey=" + Utils.txt2sql(extendedPropertieKey) + ", @ExtendedPropertieValue=" + Utils.txt2sql(extendedPropertieValue) + ", @RowCount=" + pRowCount;
                DataSet ds = db.FillDataSet(sql);
                return ds;
            }
        }

        /// <summary>
        /// Returns the member rows from projectGetOnlineMembers. OnlineMemberCount calls a
        /// different procedure and returns only a number.
        /// </summary>
        public static DataSet GetOnlineMembers(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetOnlineMembers @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere le nombre de personne conecté au site
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>nombre de personne conecté au site</returns>
        public static int OnlineMemberCount(int projectId)
        {
            // Reads the single value from projectConnectedMemberCount with ExecuteScalar.
            // int.TryParse leaves r at 0 when the value's text is not an integer. A DBNull result
            // has empty text, so it gives 0 instead of throwing.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectConnectedMemberCount", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", projectId)
                }
            };
            int r;
            int.TryParse(cmd.ExecuteScalar().ToString(), out r);
            db.CloseConnection();

            return r;
        }

        /// <summary>
        /// récupère le nombre de commentaires sur un projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>nombre de commentaires</returns>
        public static int GetNumberComment(int projectId)
        {
            // Same scalar-to-int pattern as OnlineMemberCount, over ProjectGetNumberComment. A
            // value that cannot be parsed comes back as 0.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("ProjectGetNumberComment", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", projectId)
                }
            };
            int r;

            int.TryParse(cmd.ExecuteScalar().ToString(), out r);
            db.CloseConnection();

            return r;
        }

        /// <summary>
        /// récupère le nombre de likes sur les idées d'un projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>nombre de likes</returns>
        public static int GetNumberLikes(int projectId)
        {
            // Same scalar-to-int pattern as OnlineMemberCount, over ProjectCountIdeaLikes. A
            // DBNull or non-numeric value gives 0.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("ProjectCountIdeaLikes", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", projectId)
                }
            };
            int r;

            int.TryParse(cmd.ExecuteScalar().ToString(), out r);
            db.CloseConnection();

            return r;
        }

        /// <summary>
        /// le nombre de personne conecté au site aujourd'hui
        /// </summary>
        /// <returns>renvoi le nombre de personne conecté aujourd'hui</returns>
        public static int TodayMemberCount()
        {
            // Takes no project id. projectConnectedTodayMemberCount is run with no parameters, so
            // nothing in this call limits the count to one project. A value that cannot be parsed
            // gives 0.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectConnectedTodayMemberCount", db.Connection) { CommandType = CommandType.StoredProcedure };
            int r;
            int.TryParse(cmd.ExecuteScalar().ToString(), out r);
            db.CloseConnection();

            return r;
        }

        /// <summary>
        /// recupere les messages d'un projet
        /// </summary>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetMessages(int pRowCount, int projectId)
        {
            // Gets up to pRowCount messages for the project through projectGetMessages. Both
            // numbers are inserted as plain integers.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetMessages  @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les articles d'un projet
        /// </summary>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">si la langue est vide</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="pHighlighted">si les articles sont mis en avant</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetArticles(string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted, int projectId, int projectMemberId = 0)
        {
            // Calls projectGetArticles with every filter always present. The language goes through
            // Utils.txt2sql with true as its second argument, the flags are sent as 1 or 0, and
            // projectMemberId defaults to 0. Since 0 is always sent, the procedure's own default
            // for that argument never applies.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetArticles " +
                            " @ProjectId=" + projectId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                            ", @RowCount=" + pRowCount +
                            ", @ProjectMemberId=" + projectMemberId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere tous les articles d'un projet
        /// </summary>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">si la langue est vide</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="pHighlighted">si les articles sont mis en avant</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetAllArticles(string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted, int projectId)
        {
            // Same text as GetArticles without @ProjectMemberId, sent to projectGetAllArticles
            // instead.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetAllArticles " +
                            " @ProjectId=" + projectId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les articles d'une categorie d'un projet
        /// </summary>
        /// <param name="pCategoryId">id de la categorie</param>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">si la langue est vide</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="pHighlighted">si les articles sont mis en avant</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetArticlesFromCat(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted, int projectId)
        {
            // Same text as GetAllArticles with @CategoryId added right after the project id, sent
            // to projectGetArticlesFromCat.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetArticlesFromCat " +
                            " @ProjectId=" + projectId +
                            ", @CategoryId=" + pCategoryId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupère les articles d'un tag d'un projet
        /// </summary>
        /// <param name="pTagId">id du tag</param>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">si la langue est vide</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="pHighlighted">si les articles sont mis en avant</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetArticlesFromTag(int pTagId, string pLng, bool pAllowNullLng, int pRowCount, bool pHighlighted, int projectId)
        {
            // Same text as GetArticlesFromCat with @TagId in place of @CategoryId, sent to
            // projectGetArticlesFromTag.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetArticlesFromTag " +
                            " @ProjectId=" + projectId +
                            ", @TagId=" + pTagId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les evenement du projet dans un interval
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <param name="pYyyyMM"></param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="ignorePeriod">ignore la période indiquée</param>
        /// <param name="messageType">type d'évenement (0 = tous 1 = collaboratif 2 = message admin)</param>
        /// <param name="beginDate">date de debut de l'interval</param>
        /// <param name="endDate">date de fin de l'interval</param>
        /// <param name="pMemberId"></param>
        /// <returns></returns>
        public static DataSet GetEvents(int projectId,  string pYyyyMM, int pRowCount, bool ignorePeriod = false, int messageType = 0, DateTime? beginDate = null, DateTime? endDate = null, string userType = null, int pMemberId = -10)
        {
            // Builds projectGetEvents text from optional fragments. Each fragment is empty when
            // its filter is unset, and the fragments are joined in a fixed order after @RowCount.
            // A messageType of 0 means no type filter, and any other value is sent quoted, for
            // example '2'. An empty pYyyyMM leaves out @EventPeriod.
            string messageTypeSql;
            if (messageType == 0)
            {
                messageTypeSql = "";
            }
            else
            {
                messageTypeSql = ", @messageType='" + messageType.ToString() + "'";
            }
            // beginDate and endDate are independent, so either bound can be sent alone. Each is
            // written as quoted text in the yyyyMMdd HH:mm pattern, not as a typed date parameter.
            string beginDateSql = (beginDate != null) ? ", @BeginDate = '" + beginDate.Value.ToString("yyyyMMdd HH:mm") + "'" : "";
            string endDateSql = (endDate != null) ? ", @EndDate = '" + endDate.Value.ToString("yyyyMMdd HH:mm") + "'" : "";
            // userType is quoted here by hand instead of through Utils.txt2sql. Single quotes are
            // doubled, so a'b becomes 'a''b' and the quote stays inside the literal. Empty or null
            // leaves the argument out.
            string userTypeSql = !string.IsNullOrEmpty(userType) ? ", @UserType = '" + userType.Replace("'", "''") + "'" : "";
            // pMemberId defaults to -10, which leaves @PMemberId out. Any value from -9 up is sent
            // quoted, so 0 sends '0' and -1 sends '-1'.
            string pMemIdSql = pMemberId > -10 ? ", @PMemberId = '" + pMemberId.ToString() + "'" : "";
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetEvents @ProjectId=" + projectId + (String.IsNullOrEmpty(pYyyyMM) ? "" : ", @EventPeriod=" + Utils.txt2sql(pYyyyMM)) + ", @RowCount=" + pRowCount + messageTypeSql + beginDateSql + endDateSql + userTypeSql + pMemIdSql;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les evenement qui ont des mot cle en commun avec l'idee du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <param name="ideaId">id de l'idee</param>
        /// <param name="upcomingOnly">A venir uniquement.Si vrai, renvoie les événements à venir uniquement, sinon les événements passés</param>
        /// <param name="highlightedOnly">En avant uniquement.Si vrai, renvoie les événements mis en avant uniquement</param>
        /// <param name="catList">liste des id des tags en commun avec l'idee</param>
        /// <returns>Dataset qui a les evenements</returns>
        public static DataSet GetIdeaEvents(int projectId, int ideaId, bool upcomingOnly, bool highlightedOnly, string catList)
        {
            // Gets events linked to an idea. Each flag is always sent as 1 or 0. @TagsId is added
            // only for a non-empty catList, so the procedure falls back to its own default when no
            // tag list is given.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetIdeaEvents " +
                            " @ProjectId=" + projectId +
                            ", @IdeaId=" + ideaId +
                            ", @UpcomingOnly=" + (upcomingOnly ? "1" : "0") +
                            ", @HighlightedOnly=" + (highlightedOnly ? "1" : "0");

            if (!string.IsNullOrEmpty(catList))
            {
                sql = sql + ", @TagsId=" + Utils.txt2sql(catList);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Ajoute le tag du projet
        /// </summary>
        /// <param name="pTag">tag a ajouter</param>
        /// <param name="pIsSystem">est ce que c'est un systeme de tag ou pas</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet AddTag(string pTag, bool pIsSystem, int projectId)
        {
            // Adds a tag through projectAddTag. It returns the rows the procedure selects as a
            // DataSet, not a single id, so callers read the outcome from the result tables.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectAddTag @ProjectId=" + projectId + ", @Tag=" + Utils.txt2sql(pTag) + ", @IsSystem=" + (pIsSystem ? "1" : "0");
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les documents du projet
        /// </summary>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetDocuments(int pRowCount, int projectId)
        {
            // Gets up to pRowCount documents through projectGetDocuments, with both numbers
            // inserted as plain integers.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetDocuments @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les resources du projet
        /// </summary>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetResources(int pRowCount, int projectId)
        {
            // Same shape as GetDocuments, over projectGetResources.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetResources @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les tag d'un projet
        /// </summary>
        /// <param name="pOrderByWeight">la disribution du placement des tag dans le nuage est elle faite en aléatoire ou en continu</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <param name="lng">langue du projet (optionel)</param>
        /// <param name="guestMode">retourne uniquement les tags utilisés par les idées qui ne sont pas des guests accounts</param>
        /// <returns></returns>
        public static DataSet GetTags(bool pOrderByWeight, int pRowCount, int projectId, string lng = null, bool guestMode = false, string extProp = "", string extPropValue = "")
        {
            // Always sends the project id, the ordering flag and the row count. Language, guest
            // mode and the extended property key and value are each added only when given. Each
            // optional argument goes after the fixed ones, so their order among themselves does
            // not affect the named binding.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetTags " +
                            " @ProjectId=" + projectId +
                            ", @OrderByWeight=" + (pOrderByWeight ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            if (!string.IsNullOrEmpty(lng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(lng);
            }

            // guestMode is added only when true. string.Format writes it as ,@GuestMode=True;
            // false sends nothing, and the procedure default applies.
            if (guestMode)
            {
                sql += string.Format(",@GuestMode={0}", guestMode);
            }

            if (!string.IsNullOrEmpty(extProp))
            {
                sql = sql + ", @EpKey=" + Utils.txt2sql(extProp);
            }
            if (!string.IsNullOrEmpty(extPropValue))
            {
                sql = sql + ", @EpValue=" + Utils.txt2sql(extPropValue);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les tag systeme du projet dans une langue
        /// </summary>
        /// <param name="pLng">la langue</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetSystemTags(string pLng, int pRowCount, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetSystemTags @ProjectId=" + projectId + ", @RowCount=" + pRowCount;

            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// retourne la liste des tags correspondant aux objets du projet de type
        /// </summary>
        /// <param name="pArea">'all', 'idea' ou 'article': type des objects filtrés</param>
        /// <param name="pRowCount">max count of tags to return, 0 to return all</param>
        /// <returns></returns>
        public static DataSet GetUsedSystemTags(string pArea, int pRowCount, int projectId, bool guestmodeSessionEnabled = false, string extProp="", string extPropValue="")
        {
            // pArea is lowered, and any value other than idea or article becomes all. So "IDEA"
            // gives idea and "event" gives all. pArea must not be null, because ToLower is called
            // on it before any check.
            string pAreaToUse = pArea.ToLower();
            if ((pAreaToUse != "idea") && (pAreaToUse != "article"))
            {
                pAreaToUse = "all";
            }

            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetUsedSystemTags " +
                            " @ProjectId=" + projectId +
                            ", @Area=" + Utils.txt2sql(pAreaToUse) +
                            ", @RowCount=" + pRowCount;

            // Like GetTags, the guest flag is added as True only when set. The extended property
            // key and value follow, each only when non-empty.
            if (guestmodeSessionEnabled)
            {
                sql += string.Format(",@GuestMode={0}", guestmodeSessionEnabled);
            }
            if (!string.IsNullOrEmpty(extProp))
            {
                sql = sql + ",@EpKey=" + Utils.txt2sql(extProp);
            }
            if (!string.IsNullOrEmpty(extPropValue))
            {
                sql = sql + ",@EpValue=" + Utils.txt2sql(extPropValue);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// retourne la liste des thèmes correspondant aux objets du projet de type
        /// </summary>
        /// <param name="pLng">la langue</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetStreamThemes(string pLng, int pRowCount, int projectId)
        {
            // Gets discussion themes. @Lng is added only when the language is not empty, so null
            // and empty send the same text.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetStreamThemes @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// Ajoute le thème de discussion du projet
        /// </summary>
        /// <param name="pStreamTheme">thème a ajouter</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>id du thème ajouté</returns>
        public static int AddStreamTheme(string pStreamTheme, int projectId)
        {
            // Adds a discussion theme and returns its id from @StreamThemeId. It returns -1 when
            // the call fails or the output cannot be parsed. @StreamTheme is NVarChar(120), and
            // the text is not shortened here before it is assigned, unlike the title in Create.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectAddStreamTheme", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@StreamTheme", SqlDbType.NVarChar, 120));
            SqlParameter spOut = new SqlParameter("@StreamThemeId", SqlDbType.Int) {Direction = ParameterDirection.Output};
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@StreamTheme"].Value = pStreamTheme;

            int id = -1;

            try
            {
                cmd.ExecuteNonQuery();
                id = Int32.Parse(cmd.Parameters["@StreamThemeId"].Value.ToString());
            }
            catch (Exception) {}

            db.CloseConnection();
            return id;
        }

        /// <summary>
        /// recupere tous les tags similaires a la liste en parametre
        /// </summary>
        /// <param name="pTagList">liste de tag a comparer</param>
        /// <param name="tagCount"></param>
        /// <returns>Dataset avec tous les tags</returns>
        public static DataSet GetRelatedTags(string pTagList, int tagCount)
        {
            // Not tied to a project: only the tag list text and the count reach
            // projectGetRelatedTags. tagCount is inserted as a plain integer.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRelatedTags @TagList=" + Utils.txt2sql(pTagList) + ", @TagCount=" + tagCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// Proposition de tag
        /// </summary>
        /// <param name="pTypedChars">caracteres tapes</param>
        /// <param name="pLng">la langue</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>Dataset avec les tags qui ont des caracteres similaires</returns>
        public static DataSet ProposeTags(string pTypedChars, string pLng, int projectId, int orderByWeight)
        {
            // Autocomplete lookup for tags. The typed characters are preceded by N, the SQL Server
            // Unicode literal marker, while @Lng is not. orderByWeight is an int here and is
            // inserted as a number, not as a 1 or 0 flag.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectProposeTags " +
                            " @ProjectId="+projectId+
                            ", @TypedChars=N" + Utils.txt2sql(pTypedChars) +
                            ", @Lng=" + Utils.txt2sql(pLng) +
                            ", @OrderByWeight=" + orderByWeight;
           
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Proposition de tag pour le widget de sélection
        /// </summary>
        /// <param name="pTypedChars">caracteres tapes</param>
        /// <param name="pTagList">liste des tag qui ont du rapport</param>
        /// <returns>Dataset avec les tags qui ont des caracteres similaires</returns>
        public static DataSet ProposeRelatedTags(string pTypedChars, string pTagList, int tagCount)
        {
            // Same autocomplete idea as ProposeTags, but scoped by a tag list instead of a
            // project. The typed text again gets the N prefix.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectProposeRelatedTags @TypedChars=N" + Utils.txt2sql(pTypedChars) +
                                                            ", @TagList=" + Utils.txt2sql(pTagList) +
                                                            ", @TagCount=" + tagCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }


        /// <summary>
        /// recupere les categorie d'un projet
        /// </summary>
        /// <param name="pCategoryId">id de la categorie</param>
        /// <param name="pLng">la Langue</param>
        /// <param name="projectId">id du projet</param>
        /// <param name="OnlyUsedCat">n'affiche uniquement les categories utilisés par des articles ou des idées</param>
        /// <returns></returns>
        public static DataSet GetCategoryTree(int pCategoryId, string pLng, int projectId, int OnlyUsedCat = 0,  string extProp = "",string extPropValue = "")
        {
           
            // A pCategoryId of 0 leaves @CategoryId out, so the procedure starts from its default.
            // Any other id, including negative ones, is sent. OnlyUsedCat is always sent, 0 by
            // default. Language and extended property filters are added only when non-empty.
            var db = new SQLConn();
            db.OpenConnection();
            string sql;

            if (pCategoryId == 0)
            {
                sql = "EXEC dbo.projectGetCategoryTree @ProjectId=" + projectId + ", @OnlyUsedCat=" + OnlyUsedCat;
            }
            else
            {
                sql = "EXEC dbo.projectGetCategoryTree @ProjectId=" + projectId + ", @CategoryId=" + pCategoryId + ", @OnlyUsedCat=" + OnlyUsedCat;
            }

            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }
            if (!string.IsNullOrEmpty(extProp))
            {
                sql = sql + ", @EpKey=" + Utils.txt2sql(extProp);
            }
            if (!string.IsNullOrEmpty(extPropValue))
            {
                sql = sql + ", @EpValue=" + Utils.txt2sql(extPropValue);
            }

            DataSet ds = db.FillDataSet(sql);

            db.CloseConnection();

            return ds;
        }


        

        /// <summary>
        /// recupere les donnees des tags de categories utilisé par des articles ou des idées
        /// </summary>
        /// <param name="pSystemTagId">le tag systeme qui detrmine les categories qui sont utilisées par des articles ou des idées</param>
        /// <param name="pLng">la langue</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetUsedCategoryTree(int pSystemTagId, string pLng, int projectId, string extProp="", string extPropValue="")
        {

            // Calls the same procedure as GetCategoryTree with @OnlyUsedCat fixed at 1. A positive
            // pSystemTagId adds @FilterSystemTagId, and zero or less adds nothing. Language and
            // extended property filters are optional as in GetCategoryTree.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetCategoryTree @ProjectId=" + projectId + ", @OnlyUsedCat=1";

            if (pSystemTagId > 0)
            {
                sql = sql + ", @FilterSystemTagId=" + pSystemTagId;
            }
            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }
            if (!string.IsNullOrEmpty(extProp))
            {
                sql = sql + ", @EpKey=" + Utils.txt2sql(extProp);
            }
            if (!string.IsNullOrEmpty(extPropValue))
            {
                sql = sql + ", @EpValue=" + Utils.txt2sql(extPropValue);
            }            

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Retourne l'arbre d'une catégorie utilisée par des articles et des idées
        /// </summary>
        /// <param name="pParentCategoryId"></param>
        /// <param name="pLng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetUsedCategorySubTree(int pParentCategoryId, string pLng, int projectId)
        {
            // Always sends @CategoryId, even 0, unlike GetCategoryTree, which leaves it out for 0.
            // @OnlyUsedCat is fixed at 1 as in GetUsedCategoryTree.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetCategoryTree @ProjectId=" + projectId + ", @OnlyUsedCat=1";
            sql = sql + ", @CategoryId=" + pParentCategoryId;

            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();
            return ds;
        }

        public static int GetParentCategory(int pCategoryId, int projectId) 
        {
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectGetParentCategory", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@CategoryId", SqlDbType.Int));
            SqlParameter spOut = new SqlParameter("@ParentCategoryId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@CategoryId"].Value = pCategoryId;

            int id = 0;

            try
            {
                cmd.ExecuteNonQuery();
                id = Int32.Parse(cmd.Parameters["@ParentCategoryId"].Value.ToString());
            }
            catch (Exception) { }

            db.CloseConnection();
            return id;
        }

        public static DataSet GetRootCategoryTree(bool pUsedOnly, string pLng, int projectId)
        {

            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootCategoryTree @ProjectId=" + projectId;
            if (pUsedOnly)
            {
                sql = sql + ", @OnlyUsedCat=1";
            }
            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// recupère les thèmes de la newsletter
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetNewsLetterTree(int projectId)
        {

            // Returns every result set projectGetNewsLetterTree produces for the project. The only
            // argument is the project id.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetNewsLetterTree @ProjectId=" + projectId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Gets root template
        /// </summary>
        /// <param name="pUsedOnly"></param>
        /// <param name="pLng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetRootTemplateTree(bool pUsedOnly, string pLng, int projectId)
        {

            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootTemplateTree @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetRootPlannificationTree(int projectId)
        {

            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootPlannificationTree @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Cette fonction permet de recuperer l'arborence des modalité d'actions
        /// </summary>
        /// <param name="pUsedOnly"></param>
        /// <param name="pLng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetRootActionTree(bool pUsedOnly, string pLng, int projectId)
        {

            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootActionTree @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetRootStreamMessagesTree(string pTheme, int projectId)
        {
            // @Theme is added only for a non-empty theme, so null and empty send exactly the same
            // text.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootStreamMessagesTree @ProjectId=" + projectId + (!string.IsNullOrEmpty(pTheme) ? ", @Theme=" + Utils.txt2sql(pTheme) : "");
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetRootStreamMessagesTreeLatest(int pMessageId, string pTheme, int projectId)
        {
            // @MessageId is always sent and comes before the optional @Theme, which is added only
            // when non-empty, as in GetRootStreamMessagesTree.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootStreamMessagesTreeLatest @ProjectId=" + projectId + ", @MessageId=" + pMessageId + (!string.IsNullOrEmpty(pTheme) ? ", @Theme=" + Utils.txt2sql(pTheme) : "");
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetStreamMessageThemeList(string pLng, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetStreamMessageThemeList @ProjectId=" + projectId + ", @Lng=" + Utils.txt2sql(pLng);
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static int GetStats(string pStat, int projectId)
        {
            // Reads one named statistic as an int through @StatValue. The name is lowered before
            // it is sent, so "Ideas" and "ideas" ask for the same stat, and pStat must not be
            // null. A failed call or a NULL output gives 0.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectGetStats", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Stat", SqlDbType.VarChar, 120));
            SqlParameter spOut = new SqlParameter("@StatValue", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@Stat"].Value = pStat.ToLower();

            int value = 0;

            try
            {
                cmd.ExecuteNonQuery();
                value = Int32.Parse(cmd.Parameters["@StatValue"].Value.ToString());
            }
            catch (Exception) { }

            db.CloseConnection();
            return value;
        }

        /// <summary>
        /// recupere toutes les idee d'un projet
        /// </summary>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">la langue est elle vide</param>
        /// <param name="projectId">Id du projet</param>
        /// <returns>Dataset renvoyant les idee du projet</returns>
        public static DataSet GetIdeas(string pLng, bool pAllowNullLng, string pSortKind, int pRowCount, int projectId, bool pHighlighted = false)
        {
            // Sends every filter each time, so pHighlighted false sends @HighlightedOnly=0.
            // pSortKind is lowered before formatting and must not be null. pRowCount is inserted
            // as a plain number.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetIdeas " +
                            " @ProjectId=" + projectId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                            ", @HighlightedOnly=" + (pHighlighted ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetIdeasForSelection(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetIdeasForSelection @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetPlannificationsForDuplication(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetPlannificationsForDuplication @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere toutes les idee d'un projet qui est d'une certaine categorie
        /// </summary>
        /// <param name="pCategoryId">id de la categorie</param>
        /// <param name="pLng">la langue</param>
        /// <param name="pAllowNullLng">la langue est elle vide</param>
        /// <param name="projectId">Id du projet</param>
        /// <returns>Dataset renvoyant les idee du projet</returns>
        public static DataSet GetIdeasFromCat(int pCategoryId, string pLng, bool pAllowNullLng, string pSortKind, int pRowCount, int projectId)
        {
            // Same text as GetIdeas without the highlight flag and with @CategoryId added.
            // pSortKind is lowered here too and must not be null.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetIdeasFromCat " +
                            " @ProjectId=" + projectId +
                            ", @CategoryId=" + pCategoryId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @SortKind=" + Utils.txt2sql(pSortKind.ToLower()) +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Sends category, language flags and row count to projectGetHighlightedIdeas. No sort kind
        /// is passed, unlike GetIdeasFromCat.
        /// </summary>
        public static DataSet GetHighlighedIdeas(int pCategoryId, string pLng, bool pAllowNullLng, int pRowCount, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetHighlightedIdeas " +
                            " @ProjectId=" + projectId +
                            ", @CategoryId=" + pCategoryId +
                            ", @Lng=" + Utils.txt2sql(pLng, true) +
                            ", @NullLng=" + (pAllowNullLng ? "1" : "0") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// retourne la liste des IdeasIds matchant les criteres tuples tagType - codesCatéorie (peuvent être vides) + critères simples
        /// </summary>
        /// <param name="pTagList"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pStatus"></param>
        /// <param name="pFav"></param>
        /// <param name="pPmId"></param>
        /// <param name="pRowCount"></param>
        /// <param name="pHighlighted"></param>
        /// <param name="pExtProp"></param>
        /// <param name="pExtPropValue"></param>
        /// <param name="pLng"></param>
        /// <param name="UseLngFiltering"></param>
        /// <param name="UseLngFilteringNullAllowed"></param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetFilteredIdeas(string pTagList, string pCategory, int pAuthorId, string pStatus, bool pFav, int pPmId, int pRowCount, bool pHighlighted, string pExtProp, string pExtPropValue, string pLng, int UseLngFiltering, int UseLngFilteringNullAllowed, int projectId, bool ignoreUnpublished = false)
        {
            // Builds an ad-hoc query instead of calling a procedure. GetFilteredByTagIdsIdeas
            // supplies the candidate ideas for the tag list, and joins and WHERE conditions then
            // narrow them. A join is added only when a later condition uses its alias: i for
            // status or highlight, im for bookmarks, iep0 and up for extended properties, eplng
            // for language. epguest is always joined. Every JOIN must be added before WHERE 1=1,
            // and only AND conditions follow it.
            var db = new SQLConn();
            db.OpenConnection();

            string allTags = pTagList;

            // The category is added to the tag list as one more entry. Tags "3,7" with category
            // "12" give "3,7,12", and with no tags the list is just "12".
            if (!string.IsNullOrEmpty(pCategory))
            {
                allTags = allTags + (string.IsNullOrEmpty(allTags) ? "" : ",") + pCategory;
            }

            // Number of tags used for the intersection
            int numberOfTags = allTags.Split(',').Length;

            // numberOfTags counts the comma-separated entries, 3 for "3,7,12", and is passed with
            // the list to the tag function. An empty list still counts 1, because Split returns
            // one empty entry. allTags must not be null. SET ROWCOUNT limits the SELECT to
            // pRowCount rows, and in SQL Server 0 removes the limit.
            string sql = "SET ROWCOUNT " + pRowCount +
                         " \nSELECT fi.idea_id FROM dbo.GetFilteredByTagIdsIdeas(" + projectId + ", " + Utils.txt2sql(allTags) + ", " + numberOfTags + ") fi";

            // The Idea table is joined only when a status or highlight filter needs alias i.
            // Without either filter the query reads only the tag function's columns.
            if ((pStatus != "") | (pHighlighted))
            {
                sql = sql + " INNER JOIN dbo.Idea i ON fi.idea_id = i.idea_id";
            }

            // The mark join is a LEFT JOIN, but the later im.pm_id condition drops rows with no
            // mark for pPmId. As a result, only ideas marked by that project member remain.
            if (pFav)
            {
                sql = sql + " LEFT JOIN dbo.IdeaMark im ON im.idea_id = fi.idea_id";
            }

            // Keys and values are split once and matched by position, so the nth value filters the
            // nth key. Both pExtProp and pExtPropValue must not be null, because Split runs before
            // the emptiness check.
            string[] epKeys = pExtProp.Split(',');
            string[] epValues = pExtPropValue.Split(',');

            // Each key gets its own alias, iep0, iep1 and so on, so several properties can be
            // tested on the same idea. A key list "dept,site" produces two joins, each limited to
            // its key.
            if (!string.IsNullOrEmpty(pExtProp))
            {
                for (int i = 0; i < epKeys.Length; i++)
                {
                    string alias = "iep" + i;
                    sql = sql + " LEFT JOIN dbo.IdeaExtProp " + alias + " ON " + alias + ".idea_id = fi.idea_id AND " + alias + ".ep_key = " + Utils.txt2sql(epKeys[i]);
                }
            }
            // The language property is joined only when UseLngFiltering is exactly 1. Any other
            // value, such as 2, turns language filtering off.
            if (UseLngFiltering == 1)
            {
                sql = sql + " LEFT JOIN dbo.IdeaExtProp eplng ON eplng.ep_key = 'lng' AND eplng.idea_id = fi.idea_id";
            }
            // The guestaccess property is joined in every query, because the final condition
            // always tests it.
            sql = sql + " LEFT JOIN dbo.IdeaExtProp epguest ON epguest.ep_key = 'guestaccess' AND epguest.idea_id = fi.idea_id";


            // WHERE 1=1 is always true, so each optional filter can start with AND whichever ones
            // apply.
            sql = sql + " WHERE 1=1";
            
            // The author filter applies only for ids above zero, so 0 or -1 means any author.
            if (pAuthorId > 0)
            {
                sql = sql + " AND fi.author_id = " + pAuthorId;
            }

            // An empty pStatus means no status filter. Any other text is compared with i.status,
            // which exists because of the Idea join added above under the same test.
            if (pStatus != "")
            {
                sql = sql + " AND i.status = " + Utils.txt2sql(pStatus);
            }

            if (pFav)
            {
                sql = sql + " AND im.pm_id = " + pPmId;
            }

            if (pHighlighted)
            {
                sql = sql + " AND i.highlighted = 1";
            }

            if (!string.IsNullOrEmpty(pExtProp))
            {
                // Worked case: keys "dept,site" with values "sales" require iep0's value to equal
                // sales. There is no second value, so iep1 only needs a non-null value. An empty
                // slot, as in ",x" for the first key, likewise only requires that the property
                // exists.
                for (int i = 0; i < epKeys.Length; i++)
                {
                    string alias = "iep" + i;
                    if (i < epValues.Length)
                    {
                        if (!string.IsNullOrEmpty(epValues[i]))
                        {
                            sql = sql + " AND " + alias + ".ep_value = " + Utils.txt2sql(epValues[i]);
                        }
                        else
                        {
                            sql = sql + " AND " + alias + ".ep_value IS NOT NULL";
                        }
                    }
                    else
                    {
                        sql = sql + " AND " + alias + ".ep_value IS NOT NULL";
                    }
                }
            }

            // With UseLngFilteringNullAllowed set to 1, ideas without a lng property also match.
            // Otherwise the lng value must equal pLng, and ideas without one are dropped.
            if (UseLngFiltering == 1)
            {
                if (UseLngFilteringNullAllowed == 1)
                {
                    sql = sql + " AND (eplng.ep_value IS NULL OR eplng.ep_value = " + Utils.txt2sql(pLng) + ")";
                }
                else
                {
                    sql = sql + " AND eplng.ep_value = " + Utils.txt2sql(pLng);
                }
            }

            // Only ideas whose guestaccess property is the text true are kept. A missing property
            // becomes '' through ISNULL and is excluded.
            sql = sql + " AND ISNULL(epguest.ep_value, '') = 'true' ";

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Builds the same query shape as the other GetFilteredIdeas overload, driven by an
        /// EntityResourceSearch, with three additions. Learn projects keep only published ideas.
        /// LearnProjectId filters ideas by whether the learning project uses them as parents.
        /// TagType keeps only ideas that carry a system tag of that type.
        /// </summary>
        public static DataSet GetFilteredIdeas(Entities.EntityResourceSearch resourceSearch)
        {
            var db = new SQLConn();
            db.OpenConnection();

            // The category is merged into resourceSearch.TagList itself, so the caller's object is
            // changed. Passing the same object again adds the category a second time.
            if (!string.IsNullOrEmpty(resourceSearch.Category))
            {
                resourceSearch.TagList = resourceSearch.TagList + (string.IsNullOrEmpty(resourceSearch.TagList) ? "" : ",") + resourceSearch.Category;
            }

            // Number of tags used for the intersection
            int numberOfTags = resourceSearch.TagList.Split(',').Length;

            string sql = "SET ROWCOUNT " + resourceSearch.RowCount +
                         " \nSELECT fi.idea_id FROM dbo.GetFilteredByTagIdsIdeas(" + resourceSearch.ProjectId + ", " + Utils.txt2sql(resourceSearch.TagList) + ", " + numberOfTags + ") fi";

            // Idea is joined when status, highlight, the Learn kind or LearnProjectId needs alias
            // i. The published and learning-project conditions below refer to i and would fail to
            // compile without this join.
            if ((resourceSearch.Status != "") || (resourceSearch.Highlighted) || (resourceSearch.projectKind == ProjectKind.Learn) || (resourceSearch.LearnProjectId > 0))
            {
                sql = sql + " INNER JOIN dbo.Idea i ON fi.idea_id = i.idea_id";
            }

            if (resourceSearch.Bookmarked)
            {
                sql = sql + " LEFT JOIN dbo.IdeaMark im ON im.idea_id = fi.idea_id";
            }

            // ExtendedPropertyKey and ExtendedPropertyValue are split by position as in the other
            // overload and must not be null.
            string[] epKeys = resourceSearch.ExtendedPropertyKey.Split(',');
            string[] epValues = resourceSearch.ExtendedPropertyValue.Split(',');

            if (!string.IsNullOrEmpty(resourceSearch.ExtendedPropertyKey))
            {
                for (int i = 0; i < epKeys.Length; i++)
                {
                    string alias = "iep" + i;
                    sql = sql + " LEFT JOIN dbo.IdeaExtProp " + alias + " ON " + alias + ".idea_id = fi.idea_id AND " + alias + ".ep_key = " + Utils.txt2sql(epKeys[i]);
                }
            }
            // UseLanguageFilter is a bool here, where the other overload compares an int with 1.
            // UseLanguageFilterNullAllowed below plays the same role as its int counterpart.
            if (resourceSearch.UseLanguageFilter)
            {
                sql = sql + " LEFT JOIN dbo.IdeaExtProp eplng ON eplng.ep_key = 'lng' AND eplng.idea_id = fi.idea_id";
            }

            sql = sql + " LEFT JOIN dbo.IdeaExtProp epguest ON epguest.ep_key = 'guestaccess' AND epguest.idea_id = fi.idea_id";


            sql = sql + " WHERE 1=1";

            if (resourceSearch.AuthorId > 0)
            {
                sql = sql + " AND fi.author_id = " + resourceSearch.AuthorId;
            }

            if (resourceSearch.Status != "")
            {
                sql = sql + " AND i.status = " + Utils.txt2sql(resourceSearch.Status);
            }

            // Bookmarks are matched against resourceSearch.ProjectMemberId, so only ideas
            // bookmarked by that member remain after the LEFT JOIN.
            if (resourceSearch.Bookmarked)
            {
                sql = sql + " AND im.pm_id = " + resourceSearch.ProjectMemberId;
            }

            if (resourceSearch.Highlighted)
            {
                sql = sql + " AND i.highlighted = 1";
            }

            // For Learn projects, only ideas with published = 1 are returned.
            if (resourceSearch != null && resourceSearch.projectKind == ProjectKind.Learn)
            {
                sql = sql + " AND i.published = 1";
            }

            if (!string.IsNullOrEmpty(resourceSearch.ExtendedPropertyKey))
            {
                for (int i = 0; i < epKeys.Length; i++)
                {
                    string alias = "iep" + i;
                    if (i < epValues.Length)
                    {
                        if (!string.IsNullOrEmpty(epValues[i]))
                        {
                            sql = sql + " AND " + alias + ".ep_value = " + Utils.txt2sql(epValues[i]);
                        }
                        else
                        {
                            sql = sql + " AND " + alias + ".ep_value IS NOT NULL";
                        }
                    }
                    else
                    {
                        sql = sql + " AND " + alias + ".ep_value IS NOT NULL";
                    }
                }
            }


            if (resourceSearch.UseLanguageFilter)
            {
                if (resourceSearch.UseLanguageFilterNullAllowed)
                {
                    sql = sql + " AND (eplng.ep_value IS NULL OR eplng.ep_value = " + Utils.txt2sql(resourceSearch.Language) + ")";
                }
                else
                {
                    sql = sql + " AND eplng.ep_value = " + Utils.txt2sql(resourceSearch.Language);
                }
            }

            sql = sql + " AND ISNULL(epguest.ep_value, '') = 'true' ";

            // When AvailableInLearn is true, each idea must be the parent of some idea in the
            // learning project. Otherwise it must not be. Either branch opens a subquery that is
            // completed just below.
            if (resourceSearch.LearnProjectId > 0)
            {
                if (resourceSearch.AvailableInLearn == true)
                {
                    sql = sql + " AND i.idea_id IN (select iLearn.Parent_IdeaId FROM Idea iLearn WHERE iLearn.project_id=" + resourceSearch.LearnProjectId;
                }
                else
                {
                    // iLearn.Parent_IdeaId IS NOT NULL is needed in the NOT IN branch, because in
                    // SQL a NOT IN against a set containing NULL matches no row.
                    sql = sql + " AND i.idea_id NOT IN (select iLearn.Parent_IdeaId FROM Idea iLearn WHERE iLearn.project_id=" + resourceSearch.LearnProjectId + " AND iLearn.Parent_IdeaId IS NOT NULL ";
                }

                // Adds a condition inside the open subquery that leaves out learning-project ideas
                // sent to lists returned by InvisibleListTable. The two closing parentheses end
                // the inner NOT IN and then the IN or NOT IN opened above, so the branch text and
                // this line must change together.
                sql = sql + " AND iLearn.idea_id NOT IN ( SELECT DISTINCT id.idea_id FROM IdeaDestination id INNER JOIN dbo.InvisibleListTable(" + resourceSearch.LearnProjectId + ") tbl ON id.list_id = tbl.list_id))";

            }

            // Keeps only ideas that have a system tag (is_system = 1) whose Type equals TagType.
            // string.Format inserts the value into the text.
            if (resourceSearch.TagType != null)
            {
                sql = sql + string.Format(" AND fi.idea_id IN (SELECT idea_id FROM ideaTag it INNER JOIN Tag t on it.tag_id=t.tag_id and t.is_system =1 and t.Type={0})", resourceSearch.TagType.Value);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Trie d'une liste d'idées trouvées par recherche
        /// </summary>
        /// <param name="pIdeaList">liste des identifiants d'idées comme filtre</param>
        /// <param name="pSort">ordre du tri</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>liste des idées</returns>
        public static DataSet SortFoundIdeas(string pIdeaList, string pSort, int projectId, string keywords = "")
        {
            // Sorts an id list that a search has already produced. The list, sort kind and
            // keywords are sent as text, and keywords default to empty but are always included.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectSortFoundIdeas @ProjectId=" + projectId + ", @IdeaList=" + Utils.txt2sql(pIdeaList)
                            + ", @SortKind=" + Utils.txt2sql(pSort) + ", @Keywords =" + Utils.txt2sql(keywords);

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les auteurs du projet
        /// </summary>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetAuthors(int pRowCount, int projectId)
        {
            // Gets up to pRowCount authors through projectGetAuthors, with both numbers inserted
            // as plain integers.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetAuthors @ProjectId=" + projectId + ", @RowCount=" + pRowCount;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// envoi d'invitations
        /// </summary>
        /// <param name="pSenderId">id de l'envoyeur</param>
        /// <param name="pDuration">duree de la connexion</param>
        /// <param name="pAdditionalContent">information addition mail</param>
        /// <param name="email">adresse mail de l'invité</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static string SendInvitations(int pSenderId, int pDuration, string pAdditionalContent, string email, int projectId)
        {
            // Creates one invitation through projectSendInvitation and returns the key set in
            // @IKey. Output values are stored on the parameter when the call finishes, so reading
            // @IKey after CloseConnection still works. A NULL key comes back as an empty string,
            // because DBNull's ToString is empty. Exceptions from the call are not caught.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectSendInvitation", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@SenderId", SqlDbType.Int),
                    new SqlParameter("@Email", SqlDbType.VarChar, 120),
                    new SqlParameter("@Content", SqlDbType.NVarChar, 4000),
                    new SqlParameter("@Duration", SqlDbType.Int)
                }
            };
            SqlParameter spOut = new SqlParameter("@IKey", SqlDbType.VarChar, 120) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@SenderId"].Value = pSenderId;
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@Content"].Value = pAdditionalContent;
            cmd.Parameters["@Duration"].Value = pDuration;

            cmd.ExecuteNonQuery();
            db.CloseConnection();

            return cmd.Parameters["@IKey"].Value.ToString();
        }

        /// <summary>
        /// recupere les invitations d'un projet pour un statut donné
        /// </summary>
        /// <param name="pStatus">statut des invitations (optionnel)</param>
        /// <param name="pRowCount">nombre de rangés</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetInvitations(string pStatus, int pRowCount, int projectId)
        {
            // @Status is added only for a non-empty status, so null and empty send no status
            // argument. The row count always comes last.
            var db = new SQLConn();
            db.OpenConnection();

            string sql = "EXEC dbo.projectGetInvitations @ProjectId=" + projectId +
                            (!String.IsNullOrEmpty(pStatus) ? ", @Status=" + Utils.txt2sql(pStatus) : "") +
                            ", @RowCount=" + pRowCount;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Supprime les invitations en attente
        /// </summary>
        /// <param name="pInvitationIdList">liste des id d'invitation a supprimer</param>
        public static void DeleteInvitations(string pInvitationIdList)
        {
            // Turns the id list into a numeric IN list before building the text. Entries are
            // trimmed and kept only when int.TryParse succeeds, so "12, x, 7" becomes 12,7. A null
            // list is treated as empty. The status condition stops this statement from deleting
            // invitations whose status is A or R.
            var db = new SQLConn();
            db.OpenConnection();
            var invitationIds = (pInvitationIdList ?? "").Split(',').Select(id => id.Trim()).Where(id => { int value; return int.TryParse(id, out value); });
            string sql = "DELETE FROM dbo.Invitation WHERE invitation_id IN (" + string.Join(",", invitationIds) +
                            ") AND Status NOT IN ('A', 'R')";

            db.ExecuteNonQuery(sql);
            db.CloseConnection();
        }


        /// <summary>
        /// Statistiques des invitations
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>
        /// statut
        /// nombre d'invitations
        /// </returns>
        public static DataSet GetInvitationStats(int projectId)
        {
            // Returns the rows from projectGetInvitationStats, which the summary above describes
            // as status and count pairs.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetInvitationStats @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// ajouter la permission par default
        /// </summary>
        /// <param name="projectId">id du projet</param>
        public static void AddDefaultPermission(int projectId)
        {
            // Runs projectAddDefaultPermission for the project and returns nothing. Exceptions
            // from the call reach the caller.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectAddDefaultPermission @ProjectId=" + projectId;
            db.ExecuteNonQuery(sql);
            db.CloseConnection();
        }

        /// <summary>
        /// recupere la permission par défaut d'un projet
        /// </summary>
        /// <param name="pObject">objet</param>
        /// <param name="pAction">action</param>
        /// <returns></returns>
        public static int GetDefaultPermission(string pObject, string pAction, int projectId)
        {
            // Reads one default permission as an int from @Permission. The object and action are
            // Char(3) codes, for example three-letter abbreviations. A failed call or NULL output
            // returns 0, the same as a stored 0.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetDefaultPermission", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Obj", SqlDbType.Char, 3));
            cmd.Parameters.Add(new SqlParameter("@Action", SqlDbType.Char, 3));
            SqlParameter spOut = new SqlParameter("@Permission", SqlDbType.Int) {Direction = ParameterDirection.Output};
            
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@Obj"].Value = pObject;
            cmd.Parameters["@Action"].Value = pAction;
            int permission = 0;

            try
            {
                cmd.ExecuteNonQuery();
                permission = Int32.Parse(cmd.Parameters["@Permission"].Value.ToString());
            }
            catch (Exception) { }

            db.CloseConnection();
            return permission;
        }

        /// <summary>
        /// Set la permission par défaut d'un projet
        /// </summary>
        /// <param name="pObject">objet</param>
        /// <param name="pAction">action</param>
        /// <param name="pPermission">permission</param>
        public static void SetDefaultPermission(string pObject, string pAction, bool pPermission, int projectId)
        {
            // Stores a default permission as a bit, with object and action as Char(3) codes as in
            // GetDefaultPermission. Exceptions from the procedure are caught and discarded, so the
            // method returns normally whether or not the value was saved.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectSetDefaultPermission", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@Obj", SqlDbType.Char, 3));
            cmd.Parameters.Add(new SqlParameter("@Action", SqlDbType.Char, 3));
            cmd.Parameters.Add(new SqlParameter("@Permission", SqlDbType.Bit));
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@Obj"].Value = pObject;
            cmd.Parameters["@Action"].Value = pAction;
            cmd.Parameters["@Permission"].Value = pPermission;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception) { }

            db.CloseConnection();
        }

        /// <summary>
        /// envoi une nofication twitter
        /// </summary>
        /// <param name="pEvent">id de l'event</param>
        /// <param name="pObjId">id de l'objet</param>
        /// <param name="projectId">id du projet</param>
        public static void TwitterNotification(string pEvent, int pObjId, int projectId)
        {
            // Asks projectTwitterNotification to handle an event for an object. @Event is Char(4),
            // so event codes are up to four characters. Errors are caught and discarded, so the
            // caller carries on regardless.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectTwitterNotification", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@Event", SqlDbType.Char, 4),
                    new SqlParameter("@ObjectId", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@Event"].Value = pEvent;
            cmd.Parameters["@ObjectId"].Value = pObjId;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception) { }

            db.CloseConnection();
        }

        /// <summary>
        /// envoi une notification mail 
        /// </summary>
        /// <param name="pEvent">id de l'evenement</param>
        /// <param name="pObjId">id de l'objet</param>
        /// <param name="projectId">id du projet</param>
        public static void EmailNotification(string pEvent, int pObjId, int projectId)
        {
            // Same shape as TwitterNotification, over projectEmailNotification. The four-character
            // event code and the object id are passed the same way.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectEmailNotification", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@Event", SqlDbType.Char, 4),
                    new SqlParameter("@ObjectId", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@Event"].Value = pEvent;
            cmd.Parameters["@ObjectId"].Value = pObjId;

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception) { }

            db.CloseConnection();
        }

        /// <summary>
        /// recupere les listes du projet
        /// </summary>
        /// <param name="pShowSystem">affiche les listes systemes</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetLists(bool pShowSystem, int projectId)
        {
            // @ShowSystem=1 is added only when pShowSystem is true. Otherwise the argument is left
            // out and the procedure's default applies.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetLists @ProjectId=" + projectId;
            if (pShowSystem)
            {
                sql = sql + ", @ShowSystem=1";
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Returns the rows from projectGetDefaultAPIConsumerInfo for the project. The id is the
        /// only argument.
        /// </summary>
        public static DataSet GetDefaultAPIConsumerInfo(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetDefaultAPIConsumerInfo @ProjectId=" + projectId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les statistiques de l'activité du site
        /// </summary>
        /// <param name="pDateTo">date de depart</param>
        /// <param name="pDurationUnit">duree de la stat</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>nombre de membres
        /// nombre d'idées
        /// vues des idées
        /// nombre d'articles
        /// vues des articles
        /// nombre de message forum</returns>
        public static DataSet GetActivityStats(DateTime pDateTo, string pDurationUnit, int pDuration, int projectId)
        {
            // Uses a SqlCommand on db.Connection and a SqlDataAdapter instead of EXEC text.
            // FillSchema first copies column types and key information into a table named Results,
            // and Fill then loads the rows into that table. The connection is already open, so the
            // adapter leaves it open and CloseConnection ends it afterwards.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetActivityStats", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@DateTo"].Value = pDateTo;
            // pDurationUnit goes into a Char(1) parameter, so the unit is a single-letter code.
            // Together with pDuration, it sets how far back from pDateTo the statistics reach.
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les statistiques des membres du site
        /// </summary>
        /// <param name="pDateTo">date de depart</param>
        /// <param name="pDurationUnit">duree de la stat</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetMemberStats(DateTime pDateTo, string pDurationUnit, int pDuration, int projectId)
        {
            // Same as GetActivityStats but without FillSchema. The Results table gets its columns
            // from the returned data alone, with no key information.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetMemberStats", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@DateTo"].Value = pDateTo;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les statistiques des idees
        /// </summary>
        /// <param name="pCount">nombre de rangés</param>
        /// <param name="pDurationUnit">duree de la stat</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="pObjectType">Type d'objet Idea, PrjMember</param>
        /// <param name="pVerb">Verb de référence</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetIdeaStats(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb, int projectId)
        {
            // @DateTo is always DateTime.Now, so the window always ends at the moment of the call.
            // Only its length, pDuration units of pDurationUnit, comes from the caller. ObjectType
            // and Verb are NVarChar(25).
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetIdeaStats", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ObjectType", SqlDbType.NVarChar, 25),
                    new SqlParameter("@Verb", SqlDbType.NVarChar, 25)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@Verb"].Value = pVerb;


            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les statistiques des idees
        /// </summary>
        /// <param name="pCount">nombre de rangés</param>
        /// <param name="pDurationUnit">unite de temps de la duree h d m w</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="pObjectType">Type d'objet Idea, PrjMember</param>
        /// <param name="pVerb">Verb de référence</param>
        /// <param name="pExcludeList">la liste des membres a exclures</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetIdeaReport(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb, string pExcludeList, int projectId)
        {
            // Adds @ExcludedList, a VarChar(255) text of members to leave out, to the GetIdeaStats
            // parameters. The window again ends at DateTime.Now.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetIdeaReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ObjectType", SqlDbType.NVarChar, 25),
                    new SqlParameter("@Verb", SqlDbType.NVarChar, 25),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@Verb"].Value = pVerb;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetUserReport(int pCount, string pDurationUnit, int pDuration, string pObjectType, string pVerb, string pExcludeList, int pPmId, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetUserReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ObjectType", SqlDbType.NVarChar, 25),
                    new SqlParameter("@Verb", SqlDbType.NVarChar, 25),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255),
                    new SqlParameter("@PmId", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ObjectType"].Value = pObjectType;
            cmd.Parameters["@Verb"].Value = pVerb;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;
            cmd.Parameters["@PmId"].Value = pPmId;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Drops object type and verb from the GetIdeaReport parameters. The table is filled
        /// without FillSchema.
        /// </summary>
        public static DataSet GetGlobalUserReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetGlobalUserReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetUserConnectionsReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList, int pMemberId, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetUserConnectionsReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255),
                    new SqlParameter("@MemberId", SqlDbType.Int)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;
            cmd.Parameters["@MemberId"].Value = pMemberId;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetUserDetailedConnectionReport(int pCount, int pMemberId, string pDate, int pVerb, int pType, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetUserDetailedConnectionReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@MemberId", SqlDbType.Int),
                    new SqlParameter("@SelectedDate", SqlDbType.VarChar, 10),
                    new SqlParameter("@VerbId", SqlDbType.VarChar, 1),
                    new SqlParameter("@TypeId", SqlDbType.VarChar, 1)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@MemberId"].Value = pMemberId;
            cmd.Parameters["@SelectedDate"].Value = pDate;
            cmd.Parameters["@VerbId"].Value = pVerb;
            cmd.Parameters["@TypeId"].Value = pType;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Sends only the top count and the window ending at DateTime.Now to
        /// projectGetGlobalIdeaReport, without exclusions.
        /// </summary>
        public static DataSet GetGlobalIdeaReport(int pCount, string pDurationUnit, int pDuration, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetGlobalIdeaReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetSingleIdeaReport(int pCount, string pDurationUnit, int pDuration, string pExcludeList, int pIdeaId, int pVerb, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetSingleIdeaReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255),
                    new SqlParameter("@Idea_Id", SqlDbType.Int),
                    new SqlParameter("@VerbId", SqlDbType.VarChar, 1)
                }
            };
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;
            cmd.Parameters["@Idea_Id"].Value = pIdeaId;
            cmd.Parameters["@VerbId"].Value = pVerb;


            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Combines verb and type codes, sent as single-character text, with the usual window
        /// ending now, the exclusion list and an included-member list of up to 255 characters.
        /// </summary>
        public static DataSet GetCompleteReport(int pCount, int pVerb, int pType, string pDurationUnit, int pDuration, string pExcludeList, string pIncludedMember, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetCompleteReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@VerbId", SqlDbType.VarChar, 1),
                    new SqlParameter("@TypeId", SqlDbType.VarChar, 1),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@ExcludedList", SqlDbType.VarChar, 255),
                    new SqlParameter("@IncludedMember", SqlDbType.VarChar, 255)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@VerbId"].Value = pVerb;
            cmd.Parameters["@TypeId"].Value = pType;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@ExcludedList"].Value = pExcludeList;
            cmd.Parameters["@IncludedMember"].Value = pIncludedMember;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetCompleteReportOrganization(int projectId, int? organizationId, string pVerb, string pType, DateTime until, string pDurationUnit, int pDuration, string pIncludedMember)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("organisationGetCompleteReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int)
                }
            };

            cmd.Parameters.Add(new SqlParameter("@OrganisationId", SqlDbType.Int){IsNullable = true});
            cmd.Parameters.Add(new SqlParameter("@VerbId", SqlDbType.VarChar, 20));
            cmd.Parameters.Add(new SqlParameter("@ObjectId", SqlDbType.VarChar, 20));
            cmd.Parameters.Add(new SqlParameter("@DateTo", SqlDbType.DateTime));
            cmd.Parameters.Add(new SqlParameter("@DurationUnit", SqlDbType.Char, 1));
            cmd.Parameters.Add(new SqlParameter("@Duration", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@IncludedMember", SqlDbType.VarChar, 255));

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@OrganisationId"].Value = organizationId;
            cmd.Parameters["@VerbId"].Value = pVerb;
            cmd.Parameters["@ObjectId"].Value = pType;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@IncludedMember"].Value = pIncludedMember;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Uses the snake_case parameter names that scormGetCompleteReport expects. The
        /// organisation, course and member ids are all nullable ints assigned directly.
        /// </summary>
        public static DataSet GetScormReportOrganization(int projectId, int? organizationId, int? moduleId, int? pmId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("scormGetCompleteReport", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@project_id", SqlDbType.Int)
                }
            };

            cmd.Parameters.Add(new SqlParameter("@org_id", SqlDbType.Int){IsNullable = true});
            cmd.Parameters.Add(new SqlParameter("@course_Id", SqlDbType.Int){IsNullable = true});
            cmd.Parameters.Add(new SqlParameter("@pm_id", SqlDbType.Int) { IsNullable = true });

            cmd.Parameters["@project_id"].Value = projectId;
            cmd.Parameters["@org_id"].Value = organizationId;
            cmd.Parameters["@course_Id"].Value = moduleId;
            cmd.Parameters["@pm_id"].Value = pmId;


            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Returns the rows from projectGetSpoc for the project. The overload below calls a
        /// different procedure.
        /// </summary>
        public static DataSet GetSpoc(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetSpoc @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Calls projectGetSpocInstructorDesigner for one project member. The designer and
        /// instructor flags are sent as 1 or 0.
        /// </summary>
        public static DataSet GetSpoc(int pPmId, bool pDesigner, bool pInstructor, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetSpocInstructorDesigner @ProjectId=" + projectId + ", @PmId=" + pPmId + ",@Designer = " + (pDesigner ? "1" : "0") + ",@Instructor = " + (pInstructor ? "1" : "0");
            DataSet ds = db.FillDataSet(sql); 
            db.CloseConnection();

            return ds;
        }
    
        /// <summary>
        /// Retourne l'idpmmember à partir  d'un email pour un projet spécifié
        /// </summary>
        /// <param name="sEmail">email à retrouver</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetPMemberFromEmail(string sEmail, int projectId)
        {
            // Looks up a project member by email. The email goes through Utils.txt2sql and the
            // project id is inserted as a number.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetPMemberFromEmail @EMail= " + Utils.txt2sql(sEmail) + ", @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        public static DataSet GetQuiz(int pSpocId, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("spocGetQuiz", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters["@ProjectId"].Value = projectId;

            if (pSpocId > -2)
            {
                cmd.Parameters.Add(new SqlParameter("@SpocId", SqlDbType.Int));
                cmd.Parameters["@SpocId"].Value = pSpocId;
            }

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// recupere les statistiques des tags
        /// </summary>
        /// <param name="pCount">nombre de rangés</param>
        /// <param name="pDurationUnit">unite de temps de la duree h d m w</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="pSearch">critere de recherche (string)</param>
        /// <param name="pIsSys">est ce que le tag est un tag systeme</param>
        /// <param name="pIsCat">est ce que le tag est une categorie</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetTagStats(int pCount, string pDurationUnit, int pDuration, string pSearch, int pIsSys, int pIsCat, int projectId)
        {
            // Adds a search text of up to 25 characters and two int flags to the usual window
            // ending now. The flags choose system tags and category tags.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetTagStats", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@TopCount", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@Search", SqlDbType.NVarChar, 25),
                    new SqlParameter("@IsSystem", SqlDbType.Int),
                    new SqlParameter("@IsCat", SqlDbType.Int)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@Search"].Value = pSearch;
            cmd.Parameters["@IsSystem"].Value = pIsSys;
            cmd.Parameters["@IsCat"].Value = pIsCat;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        public static DataSet GetGlobalIdeaByEP(string pDurationUnit, int pDuration, string pEPRegroupement, string pEPRegroupementValue, int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGlobalIdeaByEP", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int),
                    new SqlParameter("@EPRegroupement", SqlDbType.VarChar, 255),
                    new SqlParameter("@EPRegroupementValue", SqlDbType.VarChar, 255)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@EPRegroupement"].Value = pEPRegroupement;
            if (!String.IsNullOrEmpty(pEPRegroupementValue))
            {
                cmd.Parameters["@EPRegroupementValue"].Value = pEPRegroupementValue;
            }

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les status du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>dataset contenant les statut</returns>
        public static DataSet GetStatus(int projectId)
        {
            // Returns the rows from projectGetStatus for the project. The id is the only argument.
            var db = new SQLConn();
            db.OpenConnection();
            DataSet ds = db.FillDataSet("EXEC dbo.projectGetStatus @ProjectId=" + projectId);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les descripteurs de propriétés étendues
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>dataset contenant les descripteurs de propriétés étendues</returns>
        public static DataSet GetExtPropDef(int projectId, string lng)
        {
            // @lng is always sent through Utils.txt2sql, even when empty. The project id is
            // inserted as a number.
            var db = new SQLConn();
            db.OpenConnection();
            DataSet ds = db.FillDataSet("EXEC dbo.projectGetExtPropDef @ProjectId=" + projectId + " ,@lng = " + Utils.txt2sql(lng));
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Ajoute un descripteur de propriété étendue au projet
        /// </summary>
        /// <param name="pKey">clé de la propriété</param>
        /// <param name="pType">type de la propriété</param>
        /// <param name="pLabel">libellé de la propriété dans la langue courante</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>id du nouveau descripteur</returns>
        public static int AddExtPropDef(string pKey, string pType, string pLabel, bool pIsIdeapublic, bool pIsArticlepublic, bool pIsEventpublic, bool pIsPMpublic, int projectId,ExtPropDefKind kind)
        {
            // Registers an extended property definition and returns its id from @Id. The four
            // visibility flags are sent as the strings "1" or "0", and kind as its integer value.
            // There is no try block, so a failed call or a NULL id throws to the caller instead of
            // returning a fallback value.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectAddExtPropDef", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", projectId),
                    new SqlParameter("@epd_key", pKey),
                    new SqlParameter("@epd_type", pType),
                    new SqlParameter("@epd_label", pLabel)
                }
            };
            cmd.Parameters.Add(new SqlParameter("@IsIdeapublic", pIsIdeapublic ? "1" : "0"));
            cmd.Parameters.Add(new SqlParameter("@IsArticlepublic", pIsArticlepublic ? "1" : "0"));
            cmd.Parameters.Add(new SqlParameter("@IsEventpublic", pIsEventpublic ? "1" : "0"));
            cmd.Parameters.Add(new SqlParameter("@IsPMpublic", pIsPMpublic ? "1" : "0"));
            cmd.Parameters.Add(new SqlParameter("@Kind", (int)kind) );
            SqlParameter spOut = new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);

            cmd.ExecuteNonQuery();

            int newId = Int32.Parse(cmd.Parameters["@Id"].Value.ToString());

            db.CloseConnection();
            return newId;
        }

        /// <summary>
        /// recupere les rangee de badges
        /// </summary>
        /// <returns>dataset contenant les identifiants et noms abrevies des rangees</returns>
        public static DataSet GetBadgesList()
        {
            // Not tied to a project: ProjectBadgeGetList runs with no arguments.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectBadgeGetList";
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// recupere les statistiques de distribution de badges
        /// </summary>
        /// <param name="pDurationUnit">unite de temps de la duree h d m w</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <returns></returns>
        public static DataSet GetBadgeStats( string pDurationUnit, int pDuration)
        {
            // Also has no project parameter. The window ends at DateTime.Now and lasts pDuration
            // units of pDurationUnit.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("ProjectBadgeGetStats", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@DateTo", SqlDbType.DateTime),
                    new SqlParameter("@DurationUnit", SqlDbType.Char, 1),
                    new SqlParameter("@Duration", SqlDbType.Int)
                }
            };

            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet("Results");
            da.FillSchema(ds, SchemaType.Mapped);
            da.Fill(ds, "Results");

            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere la liste des points d'experience affecté a des actions
        /// </summary>
        /// <returns>dataset contenant les identifiants et noms abrevies des points d'experience</returns>
        public static DataSet GetExperiencePointList(string lng="")
        {
            var db = new SQLConn();
            db.OpenConnection();
            // @lng is added only for text that is not blank, and its quotes are doubled by hand
            // instead of going through Utils.txt2sql. Because IsNullOrWhiteSpace is used, a value
            // of spaces counts as missing.
            string sql = "EXEC dbo.ProjectExperiencePointGetList "+  (!string.IsNullOrWhiteSpace(lng) ? "@lng = '" + lng.Replace("'", "''") + "'" : "");
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere le journal des points d'experience crédités
        /// </summary>
        /// <param name="pProjectId">projet</param>
        /// <param name="pMemberId">membre</param>
        /// <param name="pConsumerId">consommateur de l'api (application)</param>
        /// <returns>dataset contenant les identifiants et noms abrevies des rangees</returns>
        public static DataSet GetMemberExperiencePointList(int pProjectId,int pMemberId,int pConsumerId)
        {
            // Sends project, member and consumer ids as plain integers. 0 is sent as 0, since no
            // argument is left out.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectMemberExperiencePointLogGetList @ProjectId=" + pProjectId + ",  @MemberId=" + pMemberId + ",  @ConsumerId=" + pConsumerId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// ajout un service
        /// </summary>
        /// <param name="pOrg">nom de l'organisation</param>
        /// <param name="projectId">id du projet</param>
        public static void AddOrganisation(string pOrg, int projectId)
        {
            // Adds an organisation by name through projectAddOrg. Nothing is returned, and
            // exceptions reach the caller.
            var db = new SQLConn();
            db.OpenConnection();

            string sql = "EXEC dbo.projectAddOrg @ProjectId=" + projectId + ", @Org=" + Utils.txt2sql(pOrg);
            db.ExecuteNonQuery(sql);

            db.CloseConnection();
        }

        /// <summary>
        /// recupere la liste des services
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns>Dataset avec tous les Organisations</returns>
        public static DataSet GetOrganisations(int projectId)
        {
            // Returns the rows from projectGetOrganisations for the project, with the id as the
            // only argument.
            var db = new SQLConn();
            db.OpenConnection();

            string sql = "EXEC dbo.projectGetOrganisations  @ProjectId=" + projectId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les services d'un projet
        /// </summary>
        /// <param name="pOrganisationId">id de la categorie</param>
        /// <param name="pLng">la Langue</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetOrganisationTree(int pOrganisationId, string pLng, int projectId)
        {

            // Mirrors GetCategoryTree for organisations. An id of 0 leaves @OrgId out, and any
            // other id is sent. @Lng is added only when non-empty.
            var db = new SQLConn();
            db.OpenConnection();
            string sql;

            if (pOrganisationId == 0)
            {
                sql = "EXEC dbo.projectGetOrganisationTree @ProjectId=" + projectId;
            }
            else
            {
                sql = "EXEC dbo.projectGetOrganisationTree @ProjectId=" + projectId + ", @OrgId=" + pOrganisationId;
            }

            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupère les services utilisés par des utilisateurs du projet
        /// </summary>
        /// <param name="pSystemOrgId">le tag systeme qui detrmine les categories qui sont utilisées par des articles ou des idées</param>
        /// <param name="pLng">la langue</param>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetUsedOrganisationTree(int pSystemOrgId, string pLng, int projectId)
        {

            // Mirrors GetUsedCategoryTree. @OnlyUsedOrg is fixed at 1, and a positive pSystemOrgId
            // adds @FilterSystemOrgId.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetOrganisationTree @ProjectId=" + projectId + ", @OnlyUsedOrg=1";

            if (pSystemOrgId > 0)
            {
                sql = sql + ", @FilterSystemOrgId=" + pSystemOrgId;
            }
            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }
        
        /// <summary>
        /// recupère uniquement les sous branches des services qui sont utilisés par les utilisateurs
        /// </summary>
        /// <param name="pParentOrganisationId"></param>
        /// <param name="pLng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetUsedOrganisationSubTree(int pParentOrganisationId, string pLng, int projectId)
        {
            // Always sends @OrgId, even 0, with @OnlyUsedOrg fixed at 1, as GetUsedCategorySubTree
            // does for categories.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetOrganisationTree @ProjectId=" + projectId + ", @OnlyUsedOrg=1";
            sql = sql + ", @OrgId=" + pParentOrganisationId;

            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();
            return ds;
        }

        /// <summary>
        /// retrouve du service parent d'une organisation
        /// </summary>
        /// <param name="pOrganisationId">identifiant de l'organisation</param>
        /// <param name="projectId">identifiant du projet</param>
        /// <returns></returns>
        public static int GetParentOrganisation(int pOrganisationId, int projectId)
        {
            // Reads an organisation's parent id from @ParentOrganisationId. It returns 0 on any
            // exception or NULL output, the same as a stored 0.
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectGetParentOrganisation", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@OrgId", SqlDbType.Int));
            SqlParameter spOut = new SqlParameter("@ParentOrganisationId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@OrgId"].Value = pOrganisationId;

            int id = 0;

            try
            {
                cmd.ExecuteNonQuery();
                id = Int32.Parse(cmd.Parameters["@ParentOrganisationId"].Value.ToString());
            }
            catch (Exception) { }

            db.CloseConnection();
            return id;
        }

        /// <summary>
        /// recupere les services de premier niveau
        /// </summary>
        /// <param name="pUsedOnly"></param>
        /// <param name="pLng"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetRootOrganisationTree(bool pUsedOnly, string pLng, int projectId)
        {
            // @OnlyUsedOrg=1 is added only when pUsedOnly is true, and @Lng only when non-empty.
            // This mirrors GetRootCategoryTree.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootOrganisationTree @ProjectId=" + projectId;
            if (pUsedOnly)
            {
                sql = sql + ", @OnlyUsedOrg=1";
            }
            if (!string.IsNullOrEmpty(pLng))
            {
                sql = sql + ", @Lng=" + Utils.txt2sql(pLng);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// recupere les utilisateurs d'un service
        /// </summary>
        /// <param name="pOrganisationId"></param>
        /// <returns></returns>
        public static DataSet GetPMembersFromOrganisation(int pOrganisationId, int IsLowest, int projectId, OrganizationMemberRole? role = null, bool? returnDisabled = null)
        {
            // IsLowest is sent as given. role is sent as its enum integer only when present.
            // @ReturnDisabled = 1 is added only when returnDisabled is true, so false and null
            // both leave it out.
            var db = new SQLConn();
            db.OpenConnection();

            string sql = "EXEC dbo.projectGetPMembersFromOrg @ProjectId=" + projectId + " , @OrgId=" + pOrganisationId + " , @IsLowest=" + IsLowest;
            if (role.HasValue)
            {
                sql = sql + ", @Role=" + ((int)role.Value);
            }
            if (returnDisabled == true)
            {
                sql = sql + ", @ReturnDisabled = 1";
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere les utilisateurs d'un service filtré par ep
        /// </summary>
        /// <param name="pOrganisationId"></param>
        /// <param name="IsLowest"></param>
        /// <param name="projectId"></param>
        /// <param name="extPropKey"></param>
        /// <param name="extPropValue"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        public static DataSet GetPMembersFromOrganisationByExtProp(int pOrganisationId, int IsLowest, int projectId, string extPropKey,string extPropValue, OrganizationMemberRole? role = null)
        {
            var db = new SQLConn();
            db.OpenConnection();

            // The extended property key and value are always sent and quoted by hand with quotes
            // doubled. A null key or value becomes an empty quoted string, not a missing argument.
            string sql = "EXEC dbo.projectGetPMembersFromOrg @ProjectId=" + projectId + " , @OrgId=" + pOrganisationId + " , @IsLowest=" + IsLowest + " , @ExtPropKey='" + (extPropKey ?? "").Replace("'", "''") + "' , @ExtPropValue='" + (extPropValue ?? "").Replace("'", "''") + "'";
            if (role.HasValue)
            {
                sql = sql + ", @Role=" + ((int)role.Value);
            }

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Fills an unnamed DataSet through a SqlDataAdapter whose SelectCommand is the procedure.
        /// The tables get the adapter's default names, Table, Table1 and so on, not Results.
        /// </summary>
        public static DataSet GetCompetenciesTree(int projectId)
        {
            DataSet ds;
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("projectGetCompetencies", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@ProjectId", projectId));
            ds = new DataSet();
            new SqlDataAdapter { SelectCommand = cmd }.Fill(ds);
           
            db.CloseConnection();
            return ds;
        }


        /// <summary>
        /// recupere les competences de premier niveau du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <returns></returns>
        public static DataSet GetRootCompetenciesTree(int projectId, string lng="")
        {
            // @Lng is added only when the language is not empty. The project id is always sent.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetRootCompetenciesTree @ProjectId = " + projectId;
            if (!string.IsNullOrEmpty(lng))
            {
                sql = sql + ", @Lng="+Utils.txt2sql(lng);
            }
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// Retourne l'arbre des compétences d'une idée en ajoutant la near compétences 
        /// </summary>
        /// <param name="pIdeaId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetIdeaCompetenciesTree(int pIdeaId, int projectId)
        {
            // Sends the idea id first and the project id second to projectGetIdeaCompetenciesTree,
            // both as numbers.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetIdeaCompetenciesTree @IdeaId=" + pIdeaId + ", @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Retourne la liste des compétences d'une idée
        /// </summary>
        /// <param name="pIdeaId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public static DataSet GetIdeaCompetenciesList(int pIdeaId, int projectId)
        {
            // Same arguments as GetIdeaCompetenciesTree, sent to projectIdeaCompetenciesList.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectIdeaCompetenciesList @IdeaId=" + pIdeaId + ", @ProjectId=" + projectId;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// recupere le project id a partir de l'addresse mail des idees
        /// </summary>
        /// <param name="email">addresse email du projet</param>
        /// <returns>identification du projet</returns>
        public static int GetProjectIdFromIncomingEmail(string email)
        {
            // The email is cut to 120 characters to fit @Email's VarChar(120), and it must not be
            // null. Errors from the call itself are not caught. Only parsing the output is
            // guarded, which gives -1 when @ProjectId is NULL. The output can be read after
            // CloseConnection because its value is stored on the parameter.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetIdFromIncomingEmail", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@Email", SqlDbType.VarChar, 120));
            SqlParameter spOut = new SqlParameter("@ProjectId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);

            if (email.Length > 120)
            {
                email = email.Substring(0, 120);
            }

            cmd.Parameters["@Email"].Value = email;

            cmd.ExecuteNonQuery();

            db.CloseConnection();

            int pid = -1;
            try
            {
                pid = Int32.Parse(cmd.Parameters["@ProjectId"].Value.ToString());
            }
            catch (Exception) { }

            return pid;
        }

        /// <summary>
        /// Same shape as GetProjectIdFromIncomingEmail, with a key of up to 120 characters. -1 is
        /// returned when the output cannot be parsed.
        /// </summary>
        public static int GetProjectIdFromSyncFeedKey(string key)
        {
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetIdFromSyncFeedKey", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@Key", SqlDbType.VarChar, 120));
            SqlParameter spOut = new SqlParameter("@ProjectId", SqlDbType.Int) { Direction = ParameterDirection.Output };
            cmd.Parameters.Add(spOut);

            if (key.Length > 120)
            {
                key = key.Substring(0, 120);
            }

            cmd.Parameters["@Key"].Value = key;

            cmd.ExecuteNonQuery();

            db.CloseConnection();

            int pid = -1;
            try
            {
                pid = Int32.Parse(cmd.Parameters["@ProjectId"].Value.ToString());
            }
            catch (Exception) { }

            return pid;
        }

        /// <summary>
        /// recupere le flux de syndication du projet
        /// </summary>
        /// <param name="projectId">id du projet</param>
        /// <param name="SyndicationItemCount">nombre d'elements du flux</param>
        /// <returns>Dataset contenant les elements du flux</returns>
        public static DataSet GetProjectIdFromSyncFeed(int projectId, int SyndicationItemCount)
        {
            // Returns the syndication feed rows from projectGetSyndicationFeed, not a project id.
            // @RowCount is set to SyndicationItemCount.
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.projectGetSyndicationFeed @ProjectId=" + projectId + ", @RowCount=" + SyndicationItemCount;
            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
            
        }

        /// Renvoit les administrateurs d'un projet
        /// <returns>Dataset</returns>
        public static DataSet GetAdminList(int projectId, string extProp)
        {

            // Builds a query listing enabled members whose admin property is 'true', leaving out
            // one fixed account by email, sorted by a contact label of last name, first name and
            // email. When extProp is given, a second property join adds ' - ' and that property's
            // value to the label, with '' when the value is missing. Its key is quoted by hand
            // with quotes doubled.
            string sql = "SELECT pm.pm_id, m.lname + ' ' + m.fname + ' (' + m.email + ')' " + (!String.IsNullOrEmpty(extProp) ? " + ' - ' + ISNULL(ep2.ep_value, '') " : "") + " AS contact " +
                ",m.[member_id],m.[member_extid],m.[email],m.[fname],m.[lname],m.[password],m.[country],m.[cdate],m.[confirmed],m.[ckey],m.[lastconn],m.[bio],m.[twitter],m.[website],m.[notification],m.[usecustomavatar],m.[avatarfilename],m.[culture] " +
                "FROM dbo.ProjectMember pm " +
                "INNER JOIN dbo.Member m on pm.member_id = m.member_id " +
                "INNER JOIN dbo.PMExtProp ep ON ep.ep_key='admin' AND pm.pm_id = ep.pm_id" +
                (!String.IsNullOrEmpty(extProp) ? " LEFT JOIN dbo.PMExtProp ep2 ON ep2.ep_key='" + extProp.Replace("'", "''") +
                "' AND pm.pm_id = ep2.pm_id" : "") +
                " WHERE pm.project_id = " + projectId + 
                " AND pm.disabled = 0 " +
                " AND ep.ep_value = 'true' " +
                " AND m.email <> 'root@nomail.com' " +
                " ORDER BY contact ";
            
            var db = new SQLConn();
            db.OpenConnection();

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Renvoit les utilisateurs d'un projet
        /// </summary>
        /// <returns></returns>
        public static DataSet GetUserList(int projectId)
        {
            // Lists visible, enabled members who have no admin property value. The admin property
            // is LEFT JOINed, and ep.ep_value IS NULL keeps only members without such a value, so
            // a member whose admin property holds anything, even false, is left out. ISNULL on the
            // names keeps the label from becoming NULL when a name is missing.
            string sql = "SELECT pm.pm_id, ISNULL(m.lname, '') + ' ' + ISNULL(m.fname, '') + ' ( ' + m.email + ' )' AS contact " +
                "FROM dbo.ProjectMember pm " +
                "INNER JOIN dbo.Member m on pm.member_id = m.member_id " +
                "LEFT JOIN dbo.PMExtProp ep ON ep.ep_key='admin' AND pm.pm_id = ep.pm_id" +
                " WHERE (isnull([pm].isHidden, 0) = 0) and( pm.project_id = " + projectId + 
                " AND pm.disabled = 0 " +
                " AND ep.ep_value IS NULL " +
                " AND m.email <> 'root@nomail.com')" +
                " ORDER BY contact ";
            var db = new SQLConn();
            db.OpenConnection();

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Cette fonction sert à sauvegarder une demande de réinitialisation de mot de passe
        /// </summary>
        /// <param name="email">email d'un membre</param>
        /// <param name="resetKey"></param>
        /// <returns></returns>
        public static void PasswordCreateRequest(string email, string resetKey)
        {
            // Stores a reset key for an email through passwordCreateRequest. The email is up to
            // 120 characters and the key up to 50. Errors reach the caller.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("passwordCreateRequest", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@Email", SqlDbType.VarChar, 120),
                    new SqlParameter("@RKey", SqlDbType.VarChar, 50)
                }
            };
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@RKey"].Value = resetKey;

            cmd.ExecuteNonQuery();
            db.CloseConnection();
        }

        /// <summary>
        /// Cette fonction sert à modifier le mot de passe du membre et à désactiver la demande de réinitialisation
        /// </summary>
        /// <param name="hashedPwd"></param>
        /// <param name="email"></param>
        /// <param name="rKey"></param>
        /// <returns></returns>
        public static void PasswordReset(string hashedPwd, string email, string rKey)
        {
            // Runs two separate statements on one open connection. First the member's password
            // column is set to the given hashed value, then the matching reset request is
            // disabled. Both statements compare with the lowered email, and the second also needs
            // the request key to match.
            var db = new SQLConn();
            db.OpenConnection();

            string sql = "UPDATE dbo.Member SET password = " + Utils.txt2sql(hashedPwd) + " WHERE email = " + Utils.txt2sql(email.ToLower());
            db.ExecuteNonQuery(sql);

            // on desactive la demande de reinitialisation
            sql = "UPDATE dbo.PasswordRequest SET disabled = 1 WHERE email = " + Utils.txt2sql(email.ToLower()) + " AND rkey = " + Utils.txt2sql(rKey);
            db.ExecuteNonQuery(sql);

            db.CloseConnection();
        }


        /// <summary>
        /// Cette fonction sert à verifier qu'une demande de réinitialisation de mot de passe existe dans la base pour le mail donné
        /// </summary>
        /// <param name="email">email d'un membre</param>
        /// <param name="resetKey"></param>
        /// <returns>1 demande existe; 0 demande non existantes</returns>
        public static int PasswordCheckRequest(string email, string resetKey)
        {
            // Reads the procedure's RETURN value through a parameter whose direction is
            // ReturnValue. The summary above describes 1 as an existing request and 0 as none.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("passwordCheckRequest", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@Email", SqlDbType.VarChar, 120),
                    new SqlParameter("@RKey", SqlDbType.VarChar, 50)
                }
            };
            SqlParameter spOut = new SqlParameter("@Return_Value", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@Email"].Value = email;
            cmd.Parameters["@RKey"].Value = resetKey;

            cmd.ExecuteNonQuery();
            int returnvalue = Int32.Parse(cmd.Parameters["@Return_Value"].Value.ToString());

            db.CloseConnection();

            return returnvalue;
        }
        /// <summary>
        /// Runs the caller's full SQL text through FillDataSetForReports. No formatting or quoting
        /// is applied here, so the caller supplies the complete statement.
        /// </summary>
        public static DataSet ExecuteSqlRequestForDS(string sql)
        {

            var db = new SQLConn();
            db.OpenConnection();
            DataSet ds = db.FillDataSetForReports(sql);
            db.CloseConnection();

            return ds;

        }

        /// <summary>
        /// Cette fonction sert à s'abonner à un objet
        /// </summary>
        /// <param name="pMemberId">id du membre qui souhaite s'abonner</param>
        /// <param name="objId">id de l'objet</param>
        /// <param name="objType">type de l'objet</param>
        /// <returns></returns>
        public static bool NotifyMe(int pMemberId, int objId, string objType)
        {

            // Subscribes a project member to an object through objNotifyMe. It returns true only
            // when the RETURN value is exactly 1, so 0 or any other code gives false. @PmId
            // receives pMemberId.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("objNotifyMe", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ObjType", SqlDbType.VarChar, 10),
                    new SqlParameter("@ObjId", SqlDbType.Int),
                    new SqlParameter("@PmId", SqlDbType.Int)
                }
            };
            SqlParameter spOut = new SqlParameter("@Return_Value", DbType.Int32) { Direction = ParameterDirection.ReturnValue };
            cmd.Parameters.Add(spOut);
            cmd.Parameters["@ObjType"].Value = objType;
            cmd.Parameters["@ObjId"].Value = objId;
            cmd.Parameters["@PmId"].Value = pMemberId;

            cmd.ExecuteNonQuery();
            db.CloseConnection();

            return Int32.Parse(cmd.Parameters["@Return_Value"].Value.ToString()) == 1;
        }

        /// <summary>
        /// Supprime les anciens flags de suppression de liste (pour les listes marquées)
        /// </summary>
        /// <param name="projectID">id du projet</param>
        public static void DeleteOldLists(int projectID)
        {
            // Deletes the project's rows in dbo.List whose tobedeleted column equals 'True'. Any
            // list still flagged when this runs is removed for good.
            var db = new SQLConn();
            db.OpenConnection();
            
            string sql = "DELETE FROM dbo.List"
                        + " WHERE project_id = " + projectID
                        + " AND tobedeleted = 'True'"; 

            db.ExecuteNonQuery(sql);
            db.CloseConnection();

        }

        /// <summary>
        /// mettre a suprimer toutes les listes d'un projet
        /// </summary>
        /// <param name="projectID">id du projet</param>
        public static void SetListsToBeDeleted(int projectID)
        {
            // Runs projectDeleteLists for the whole project. Errors reach the caller.
            var db = new SQLConn();
            db.OpenConnection();
           
            var cmd = new SqlCommand("projectDeleteLists", db.Connection) {
                CommandType = CommandType.StoredProcedure,
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectID;
            cmd.ExecuteNonQuery();
            
            db.CloseConnection();
        }

        /// <summary>
        /// mettre a jour la suppression d'une liste (pour les listes marquées)
        /// </summary>
        /// <param name="projectID">id du projet</param>
        /// <param name="listID">id de la liste</param>
        public static void SetListNotToBeDeleted(int projectID, int listID)
        {
            // Runs projectSetListNotToBeDeleted for one list of one project. A list cleared this
            // way no longer meets DeleteOldLists' tobedeleted = 'True' condition if the procedure
            // resets that flag.
            var db = new SQLConn();
            db.OpenConnection();
         
            var cmd = new SqlCommand("projectSetListNotToBeDeleted", db.Connection) {

                CommandType = CommandType.StoredProcedure, 
                Parameters = {
                    new SqlParameter("@ProjectId", SqlDbType.Int),
                    new SqlParameter("@ListId", SqlDbType.Int)
                }
            };

            cmd.Parameters["@ProjectId"].Value = projectID;
            cmd.Parameters["@ListId"].Value = listID;
            cmd.ExecuteNonQuery();

            db.CloseConnection();
        }

        /// <summary>
        /// recupere les categories en vogue
        /// </summary>
        /// <param name="pCount">nombre de rangés</param>
        /// <param name="pDurationUnit">unite de temps de la duree</param>
        /// <param name="pDuration">duree de la stat</param>
        /// <param name="pCatId">id de la categorie</param>
        /// <param name="projectId">id du projet</param>
        /// <returns>renvoi le groupe des categories du projet en vogue</returns>
        public static DataSet GetTrendingTopics(int pCount, string pDurationUnit, int pDuration, int pCatId, int projectId)
        {
            // The window ends at DateTime.Now, and @CategoryId is always sent, even 0. The result
            // goes into an unnamed DataSet with default table names.
            var db = new SQLConn();
            db.OpenConnection();

            var cmd = new SqlCommand("projectGetTrendingTopics", db.Connection) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@TopCount", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@DateTo", SqlDbType.DateTime));
            cmd.Parameters.Add(new SqlParameter("@DurationUnit", SqlDbType.Char, 1));
            cmd.Parameters.Add(new SqlParameter("@Duration", SqlDbType.Int));
            cmd.Parameters.Add(new SqlParameter("@CategoryId", SqlDbType.Int));
            cmd.Parameters["@ProjectId"].Value = projectId;
            cmd.Parameters["@TopCount"].Value = pCount;
            cmd.Parameters["@DateTo"].Value = DateTime.Now;
            cmd.Parameters["@DurationUnit"].Value = pDurationUnit;
            cmd.Parameters["@Duration"].Value = pDuration;
            cmd.Parameters["@CategoryId"].Value = pCatId;

            DataSet ds = new DataSet();
            new SqlDataAdapter { SelectCommand = cmd }.Fill(ds);

            db.CloseConnection();

            return ds;
        }


        /// <summary>
        /// Returns the projects a member can access, filtered by kind sent as its enum integer. The
        /// overload without kind calls MemberGetAllProjectsAccess instead.
        /// </summary>
        public static DataSet GetProjectsAccess(int memberId, ProjectKind kind)
        {
            DataSet ds;
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("MemberGetProjectsAccess", db.Connection){ CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@MemberId", memberId));
            cmd.Parameters.Add(new SqlParameter("@Kind", (int)kind));
            ds = new DataSet();
            new SqlDataAdapter { SelectCommand = cmd }.Fill(ds);

            db.CloseConnection();
            return ds;
        }

        public static DataSet GetProjectsAccess(int memberId)
        {
            DataSet ds;
            var db = new SQLConn();
            db.OpenConnection();
            var cmd = new SqlCommand("MemberGetAllProjectsAccess", db.Connection) { CommandType = CommandType.StoredProcedure };

            cmd.Parameters.Add(new SqlParameter("@MemberId", memberId));
            ds = new DataSet();
            new SqlDataAdapter{ SelectCommand = cmd }.Fill(ds);

            db.CloseConnection();
            return ds;
        }


        /// <summary>
        /// Inserts one object and action pair for a role. All three values go through
        /// Utils.txt2sql.
        /// </summary>
        public static void SetRolePermission(string roleId, string obj, string action)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.InsertPMRolePermission @roleId=" + Utils.txt2sql(roleId) + ", @obj=" + Utils.txt2sql(obj) + ", @action=" + Utils.txt2sql(action);
            db.ExecuteNonQuery(sql);
            db.CloseConnection();
        }

        /// <summary>
        /// Calls ErasePMRolePermission for the role id. SetRolePermission adds pairs one call at a
        /// time.
        /// </summary>
        public static void EraseRolePermission(string roleId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ErasePMRolePermission @roleId=" + Utils.txt2sql(roleId);
            db.ExecuteNonQuery(sql);
            db.CloseConnection();
        }

        /// <summary>
        /// Returns the rows from ProjectGetAllProjectMembers for the project, with the id as the
        /// only argument.
        /// </summary>
        public static DataSet GetAllProjectMembers(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectGetAllProjectMembers @ProjectId=" + projectId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Sends the project id and a modality id, both as numbers, to ProjectGetIdeasFromModality.
        /// </summary>
        public static DataSet GetIdeasFromModality(int projectId, int modalityId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectGetIdeasFromModality @ProjectId=" + projectId + ", @modalityId = " + modalityId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Same as GetIdeasFromModality, but sends a modality type instead of a single modality id.
        /// </summary>
        public static DataSet GetIdeasFromModalityType(int projectId, int modalityType)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectGetIdeasFromModalityType @ProjectId=" + projectId + ", @ModalityType = " + modalityType;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Returns the rows from ProjectGetAllAdminProjectMembers, with the project id as the only
        /// argument.
        /// </summary>
        public static DataSet GetAllAdminProjectMembers(int projectId)
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC dbo.ProjectGetAllAdminProjectMembers @ProjectId=" + projectId;

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }

        /// <summary>
        /// Not tied to a project: ProjectGetAll runs with no arguments, and the DataSet holds
        /// whatever it selects.
        /// </summary>
        public static DataSet GetAll()
        {
            var db = new SQLConn();
            db.OpenConnection();
            string sql = "EXEC ProjectGetAll";

            DataSet ds = db.FillDataSet(sql);
            db.CloseConnection();

            return ds;
        }
        public static void ProjectUpdateMemberState(int ProjectMemberId, int ProjectId, bool State)
        {
            var db = new SQLConn();
            db.OpenConnection();
            // State is added as the text of a C# bool, True or False, not as 1 or 0 as the other
            // flags in this class are.
            string sql = "EXEC dbo.ProjectUpdateMemberState @ProjectMemberId=" + ProjectMemberId + ",@ProjectId=" + ProjectId + ",@State=" + State;
            db.ExecuteNonQuery(sql);
            db.CloseConnection();
        }
    }
}
