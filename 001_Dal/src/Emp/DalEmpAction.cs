/*
 * Wraps the action stored procedures and the dbo.EMP_Action table as static calls. Each call opens
 * its own SQLConn, runs one command and closes the connection before returning normally, so no
 * state is kept between calls. Reads return the DataSet that the procedure or function yields.
 * Writes return an affected-row count, a new id, a boolean, a constant or nothing. Integer ids are
 * written straight into the SQL text, while free text goes through TextParam so that a C# null
 * reaches the server as NULL. Actions are created with Create or CreateForNewsLetter and edited
 * with Update or UpdateAction. Recipient lists and extra members are attached through the
 * destination methods, and per-language subject and body through the translation methods.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using galrovex;
using kernel.Enums;
namespace Dal.Emp {

public static class DalEmpAction {

    /// <summary>
    /// Builds an NVarChar parameter whose null value becomes DBNull.Value, so a null string is sent
    /// as SQL NULL. SqlClient treats a parameter with a plain null Value as not supplied, and a
    /// statement that names it would then fail.
    /// </summary>
    private static SqlParameter TextParam(string name, string value) {
        return new SqlParameter(name, SqlDbType.NVarChar) { Value = (object)value ?? DBNull.Value };
    }

    /// <summary>
    /// Runs the command through a SqlDataAdapter into a new DataSet, one table per result set. The
    /// command's connection is already open, so Fill leaves it open for the caller to close.
    /// </summary>
    private static DataSet FillCommand(SqlCommand c) {
        var ds = new DataSet();
        new SqlDataAdapter(c).Fill(ds);
        return ds;
    }

    /// <summary>
    /// Le plan d'actions' complet (actions avec leur destinations)
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <returns>tableau associatif : action_id, condRef, condDelta, destinationId, label, destName</returns>
    public static DataSet GetRootTemplateTree(int projectId) {
        // The project id is an int, so concatenating it adds only digits; for example, projectId
        // 42 gives "@ProjectId=42".
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.projectGetRootTemplateTree @ProjectId=" + projectId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }

    /// <summary>
    /// Le plan d'actions' complet (actions avec leur destinations)
    /// </summary>
    /// <param name="newsLetterId">newsLetterId</param>
    /// <returns>tableau associatif : action_id, condRef, condDelta, destinationId, label, destName</returns>
    public static DataSet GeNewsLettertRootActionTree(int newsLetterId) {
        // Same pattern as GetRootTemplateTree, keyed by the newsletter id.
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.projectNewsLetterGetRootActionTree @NewsLetterId=" + newsLetterId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }

    /// <summary>
    /// Le plan d'actions' complet (actions avec leur destinations)
    /// </summary>
    /// <param name="animationPlanId">animationPlanId</param>
    /// <returns>tableau associatif : action_id, condRef, condDelta, destinationId, label, destName</returns>
    public static DataSet GeAnimationPlanRootActionTree(int animationPlanId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        // The animation plan id is passed under the name @PlannificationId, which is the name this
        // procedure takes.
        string q = "EXEC dbo.projectAnimationPlanrGetRootActionTree @PlannificationId=" + animationPlanId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }

    /// <summary>
    /// L'action info 
    /// </summary>
    /// <returns>tableau associatif : action_id, condRef, condDelta, destinationId, label, description, subject, body, plannificationId, categoryCode, EmailState</returns>
    public static DataSet Load(int actionId) {
        // Returns the action's fields in the DataSet the procedure yields; an id with no action
        // gives whatever that procedure returns.
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionGetInfo @ActionId=" + actionId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }

    /// <summary>
    /// Charge l'action par son externalId
    /// </summary>
    public static DataSet LoadByExtId(String ext_id) {
        var conn = new SQLConn();
        conn.OpenConnection();
        // The external id is text, so it is bound as the @ExtId parameter instead of being written
        // into the statement; a null ext_id arrives as NULL.
        string q = "EXEC dbo.EMP_ActionGetByExtId @ExtId=@ExtId";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@ExtId", ext_id));
        DataSet ds = FillCommand(c);
        conn.CloseConnection();
        return ds;
    }
    /// <summary>
    /// Charge la liste des actions d'un parent
    /// </summary>
    public static DataSet GetByParent(int parentActionId, int plannificationId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        // String.Format places the ids in order, parent first and then plannification; for
        // example, 7 and 3 give "@ParentSystemId=7, @PlannificationId=3".
        string q = String.Format("EXEC dbo.EMP_ActionGetByParent @ParentSystemId={0}, @PlannificationId={1}", parentActionId, plannificationId);
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }


    /// <summary>
    /// Le plan d'actions' complet (actions avec leur destinations)
    /// </summary>
    /// <param name="projectId">projectId</param>
    /// <returns>tableau associatif : action_id, condRef, condDelta, destinationId, label, destName</returns>
    public static DataSet GetRootActionTree(Int32 projectId) {
        SQLConn conn = new SQLConn();
        conn.OpenConnection();
        // Same as GetRootTemplateTree, but runs the action-tree procedure rather than the
        // template-tree one.
        string q = "EXEC dbo.projectGetRootActionTree @ProjectId=" + projectId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }


    
    public static int Update(string active, DateTime? CondRef, Int32 condDelta, 
        string destinationId, string label, string description, string subject, string body, 
        Int32 actionId, string varRef, AnimationPlanDestinationKind? destinationKind = null,ResourceTrainingStatus? statusKind=null) {
        // Rewrites one action row and returns the affected-row count from ExecuteNonQuery, so 0
        // means no row has that actionId. The action is timed either by CondRef or by varRef. A
        // date stores condRef and sets varRef to null; a null date clears condRef and stores
        // varRef. label, description and subject must not be null, and neither may varRef when
        // CondRef is null, because Substring is called on them.
        string q = "";
        string extra = "";
        // Each optional enum is appended as its integer value only when given, so a null leaves
        // that column unchanged. For example, a destinationKind whose value is 2 adds ",
        // DestinationKind = 2".
        if (destinationKind != null) {
            extra += ", DestinationKind = " + ((int)destinationKind);
        }
        if (statusKind != null) {
            extra += ", DestinationStatus = " + ((int)statusKind);    
        }
        string condRefText = null;
        string varRefText = null;
        if (CondRef != null) {
            var cd = (DateTime)CondRef;
            // The date is sent as text in yyyyMMdd HH:mm form: an eight-digit date, a space, then
            // the 24-hour hour and minute, so seconds are dropped.
            condRefText = cd.ToString(@"yyyyMMdd HH:mm");
            q = "UPDATE dbo.EMP_Action SET "
        +" condDelta = " + condDelta
        +", condRef = @CondRef"
        + ", destinationId = @DestinationId"
        + ", label = @Label"
        + ", descr = @Descr"
        + ", subject = @Subject"
        + ", body = @Body"
        + ", uDate= GETDATE()" 
        + ", isActive = @IsActive"
        + ", varRef = null" + extra
        + " WHERE action_id = " + actionId;
        } else {
          // varRef is cut to its first 255 characters; a 300-character value is stored as
          // characters 0 to 254.
          varRefText = varRef.Substring(0, Math.Min(255, varRef.Length));
          q = "UPDATE dbo.EMP_Action SET "
        +" condDelta = " + condDelta
        +", condRef = null"
        + ", destinationId = @DestinationId"
        + ", label = @Label"
        + ", descr = @Descr"
        + ", subject = @Subject"
        + ", body = @Body"
        + ", uDate= GETDATE()" 
        + ", isActive = @IsActive"
        + ", varRef = @VarRef" + extra
        + " WHERE action_id = " + actionId;          
        }
        // Text is cut before binding: label to 120 characters, description and subject to 255,
        // while body is sent whole. A 150-character label keeps its first 120.
        string labelText = label.Substring(0, Math.Min(120, label.Length));
        string descrText = description.Substring(0, Math.Min(255, description.Length));
        string subjectText = subject.Substring(0, Math.Min(255, subject.Length));
        var conn = new SQLConn();
        conn.OpenConnection();
        var c = new SqlCommand(q, conn.Connection);
        // Only the parameter named by the chosen statement is added: @CondRef with the date text,
        // or @VarRef with the cut reference.
        if (CondRef != null) {
            c.Parameters.Add(TextParam("@CondRef", condRefText));
        } else {
            c.Parameters.Add(TextParam("@VarRef", varRefText));
        }
        c.Parameters.Add(TextParam("@DestinationId", destinationId));
        c.Parameters.Add(TextParam("@Label", labelText));
        c.Parameters.Add(TextParam("@Descr", descrText));
        c.Parameters.Add(TextParam("@Subject", subjectText));
        c.Parameters.Add(TextParam("@Body", body));
        // active is passed as the text it holds, with no conversion in C#.
        c.Parameters.Add(TextParam("@IsActive", active));
        var u = c.ExecuteNonQuery();
        conn.CloseConnection();
        return u;
    }    

    /// <summary>
    /// Mise à jour de l'action avec detection des vars ccs
    /// </summary>
    public static int UpdateAction(Int32 actionId, bool isActive,
        DateTime? condRef, Int32 condDelta, AnimationPlanDestinationKind DestinationKind,
        string destinationId, string varRef, string label, string description,
        string subject, string body, string extId, ResourceTrainingStatus DestinationStatus) {
        // Unlike Update, nothing here is cut to length and the date keeps no time of day. isActive
        // becomes a literal 1 or 0, and both enums are always written. Returns the affected-row
        // count.
        string condRefText = null;
        string q = "UPDATE dbo.EMP_Action SET " 
        + " label = @Label"
        + " , descr = @Descr"
        + " , varRef = @VarRef";
        // The condition date is stored only when its year is after 1900. A null, or a placeholder
        // such as DateTime.MinValue, clears condref. The text is "yyyyMMdd", for example
        // 20240305, which the server reads the same way under any date-format setting.
        if (condRef != null && !string.IsNullOrEmpty(condRef.ToString()))
        {
            if (condRef.Value.Year > 1900)
            {
                condRefText = condRef.Value.ToString("yyyyMMdd");
                q += " , condref = @CondRef";
            }
            else
                q += " , condref = NULL ";
        }
        else
            q += " , condref = NULL ";
        q += " , condDelta = " + condDelta;
        q += " , destinationId = @DestinationId";
        // The enums are written into the text as their underlying integer values, like condDelta.
        q += " , DestinationKind = " + ((int)DestinationKind);
        q += " , DestinationStatus = " + ((int)DestinationStatus);
        q += " , subject = @Subject";
        q += " , body = @Body";
        q += " , ext_id = @ExtId";
        q += " , isActive = " + (isActive ?"1":"0");
        q += " , udate = GETDATE()";
        q += " WHERE action_id = " + actionId;
        var conn = new SQLConn();
        conn.OpenConnection();
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Label", label));
        c.Parameters.Add(TextParam("@Descr", description));
        c.Parameters.Add(TextParam("@VarRef", varRef));
        // @CondRef is added only when the statement refers to it, which happens only when a date
        // after 1900 was given.
        if (condRefText != null) {
            c.Parameters.Add(TextParam("@CondRef", condRefText));
        }
        c.Parameters.Add(TextParam("@DestinationId", destinationId));
        c.Parameters.Add(TextParam("@Subject", subject));
        c.Parameters.Add(TextParam("@Body", body));
        c.Parameters.Add(TextParam("@ExtId", extId));
        var u = c.ExecuteNonQuery();
        conn.CloseConnection();
        return u;
    }
    
    /// <summary>
    /// Créé une nouvelle action
    /// </summary>
    public static int Create(
        int PlannificationId, 
        int CondDelta, 
        string DestId, 
        string label, 
        string descr, 
        string subject, 
        string body, 
        int AuthorId,
        int ProjectId,
        int? parentSystemId
        ) {
        // Returns the id that EMP_ActionCreate writes into the @ActionId output parameter, or -11
        // when the call or the reading of that id throws. The starting -1 is replaced on both
        // paths.
        int id = -1;

        var conn = new SQLConn();
        conn.OpenConnection();
        SqlCommand c = new SqlCommand("EMP_ActionCreate", conn.Connection);
        c.CommandType = CommandType.StoredProcedure;
        c.Parameters.Add(new SqlParameter("@PlannificationId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@CondDelta", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@DestId", SqlDbType.NVarChar));
        // The label, descr and subject parameters are declared with sizes 120, 255 and 255, the
        // same limits that Update applies with Substring.
        c.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 120));
        c.Parameters.Add(new SqlParameter("@Descr", SqlDbType.NVarChar, 255));
        c.Parameters.Add(new SqlParameter("@Subject", SqlDbType.NVarChar, 255));
        c.Parameters.Add(new SqlParameter("@Body", SqlDbType.NVarChar));
        c.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@IsActive", SqlDbType.Bit));
        c.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@ParentSystemId", SqlDbType.Int));
        SqlParameter ip = new SqlParameter("@ActionId", SqlDbType.Int);
        ip.Direction = ParameterDirection.Output;
        c.Parameters.Add(ip);
        c.Parameters["@PlannificationId"].Value = PlannificationId;
        c.Parameters["@CondDelta"].Value = CondDelta;
        c.Parameters["@DestId"].Value = DestId;
        c.Parameters["@Label"].Value = label;
        c.Parameters["@Descr"].Value = descr;
        c.Parameters["@Subject"].Value = subject;
        c.Parameters["@Body"].Value = body;
        c.Parameters["@AuthorId"].Value = AuthorId;
        // New actions are created active.
        c.Parameters["@IsActive"].Value = 1;
        c.Parameters["@ProjectId"].Value = ProjectId;
        // When parentSystemId is null, this parameter keeps no value and SqlClient does not send
        // it, so the procedure receives no @ParentSystemId argument.
        if (parentSystemId != null) {
            c.Parameters["@ParentSystemId"].Value = (int)parentSystemId;
        }
        try {
            c.ExecuteNonQuery();
            // The output is read back as text and parsed. A NULL output is DBNull, whose text is
            // empty, so int.Parse throws and the result is -11.
            id = int.Parse(c.Parameters["@ActionId"].Value.ToString());
        } catch (Exception) {
            id = -11;
        }
        conn.CloseConnection();
        return id;
    }

    /// <summary>
    /// Créé une nouvelle action pour un actionPlan disgocié des templates (newsLetter ou appli WEB)
    /// </summary>
    public static int CreateForNewsLetter(
        int PlannificationId,   // Id de la plannification
        string Label,         // titre de la news
        string Descr,           // Message HTML de la news
        int AuthorId,
        int ProjectId
        )
    {
        // Only a label, an HTML description, the author and the project are sent. Any failure is
        // swallowed and the method returns -1, not the -11 that Create returns.
        int id = -1;

        var conn = new SQLConn();
        conn.OpenConnection();
        SqlCommand c = new SqlCommand("EMP_ActionNewsLetterCreate", conn.Connection);
        c.CommandType = CommandType.StoredProcedure;
        c.Parameters.Add(new SqlParameter("@PlannificationId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@Label", SqlDbType.NVarChar, 120));
        c.Parameters.Add(new SqlParameter("@Descr", SqlDbType.NVarChar, 255));
        c.Parameters.Add(new SqlParameter("@AuthorId", SqlDbType.Int));
        c.Parameters.Add(new SqlParameter("@ProjectId", SqlDbType.Int));
        SqlParameter ip = new SqlParameter("@ActionId", SqlDbType.Int);
        ip.Direction = ParameterDirection.Output;
        c.Parameters.Add(ip);
        c.Parameters["@PlannificationId"].Value = PlannificationId;
        c.Parameters["@Label"].Value = Label;
        c.Parameters["@Descr"].Value = Descr;
        c.Parameters["@AuthorId"].Value = AuthorId;
        c.Parameters["@ProjectId"].Value = ProjectId;
        try
        {
            c.ExecuteNonQuery();
            id = int.Parse(c.Parameters["@ActionId"].Value.ToString());
        }
        catch (Exception)
        {
        }
        conn.CloseConnection();
        return id;
    }

    /// <summary>
    /// Efface l'entité
    /// </summary>
    public static Boolean Drop(int actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionDrop @ActionId=" + actionId;
        int u = conn.ExecuteNonQuery(q);
        conn.CloseConnection();
        // Any result of 0 or more gives true, so a call that reports no row removed still returns
        // true.
        return u >= 0;
    }

    /// <summary>
    /// Renvoie les destinataires de l'action 
    /// </summary>
    public static DataSet GetDestination(Int32 actionId) {
        // Returns the recipient lists attached to the action.
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionGetDestination @ActionId=" + actionId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds; 
    }
    /// <summary>
    /// Links a recipient list to the action; both ids go into the EXEC text, the action first.
    /// </summary>
    public static void AddDestination(Int32 ListId, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionAddDestination @ActionId=" + actionId + ", @ListId=" + ListId;
        conn.ExecuteNonQuery(q);
        conn.CloseConnection();
    }
    public static void RemoveDestination(Int32 ListId, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionRemoveDestination @ActionId=" + actionId + ", @ListId=" + ListId;
        conn.ExecuteNonQuery(q);
        conn.CloseConnection();
    }

    /// <summary>
    /// Renvoie les destinataires de l'action 
    /// </summary>
    public static DataSet GetDestinationExtra(Int32 actionId)
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionGetDestinationExtra @ActionId=" + actionId;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds; 
    }

    /// <summary>
    /// Adds one member as an extra destination of the action, alongside the list destinations
    /// handled above.
    /// </summary>
    public static void AddDestinationExtra(Int32 MemberId, Int32 actionId)
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionAddDestinationExtra @ActionId=" + actionId + ", @MemberId=" + MemberId;
        conn.ExecuteNonQuery(q);
        conn.CloseConnection();
    }

    public static void RemoveDestinationExtra(Int32 MemberId, Int32 actionId)
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        // The member id is sent under the procedure parameter name @PmemberId.
        string q = "EXEC dbo.EMP_ActionRemoveDestinationExtra @ActionId=" + actionId + ", @PmemberId=" + MemberId;
        conn.ExecuteNonQuery(q);
        conn.CloseConnection();
    }

   /// <summary>
   /// This overload takes only the action id and removes all extra destinations of the action
   /// through a separate procedure.
   /// </summary>
   public static void RemoveDestinationExtra(Int32 actionId)
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionRemoveAllDestinationExtra @ActionId=" + actionId;
        conn.ExecuteNonQuery(q);
        conn.CloseConnection();
    }

    /// <summary>
    /// Renvoi la liste des actions à envoyer d'ici 2 heures (passées inclues)
    /// </summary>
    public static DataSet GetForEmailSystem()
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        // Takes no argument; the procedure alone decides which actions are due.
        string q = "EXEC dbo.EMP_ActionGetForEmailSystem";
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }


    // Traductions

    public static DataSet GetTranslatedSubject(String Lng, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        // The scalar function returns one value, so the DataSet holds one table with one row and
        // one column. The action id is inlined and the language code is bound as @Lng.
        string q = "SELECT dbo.EMP_ActionGetSubjectTranslation(" +actionId + " , @Lng)";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Lng", Lng));
        DataSet ds = FillCommand(c);
        conn.CloseConnection();
        return ds; 
    }

    /// <summary>
    /// Same shape as GetTranslatedSubject, reading the body translation instead.
    /// </summary>
    public static DataSet GetTranslatedBody(String Lng, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "SELECT dbo.EMP_ActionGetBodyTranslation(" +actionId + " , @Lng)";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Lng", Lng));
        DataSet ds = FillCommand(c);
        conn.CloseConnection();
        return ds; 
    }

    public static Int32 AddTranslation(String Lng, string SubjectTranslation, string BodyTranslation, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionAddTranslation @ActionId=" + actionId 
            + ", @Lng=@Lng"
            + ", @SubjectTranslation=@SubjectTranslation"
            + ", @BodyTranslation=@BodyTranslation";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Lng", Lng));
        // An empty or null subject or body is sent as NULL. The method returns 1 whatever the
        // procedure does, so a failure surfaces only as an exception.
        c.Parameters.Add(TextParam("@SubjectTranslation", String.IsNullOrEmpty(SubjectTranslation) ? null : SubjectTranslation));
        c.Parameters.Add(TextParam("@BodyTranslation", String.IsNullOrEmpty(BodyTranslation) ? null : BodyTranslation));
        c.ExecuteNonQuery();
        conn.CloseConnection();
        return 1;
    }

    public static Int32 AddBodyTranslation(String Lng, string BodyTranslation, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionAddBodyTranslation @ActionId=" + actionId 
            + ", @Lng=@Lng"
            + ", @BodyTranslation=@BodyTranslation";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Lng", Lng));
        // Here a null or empty body is sent as an empty string, not as NULL as in AddTranslation.
        c.Parameters.Add(TextParam("@BodyTranslation", String.IsNullOrEmpty(BodyTranslation) ? "" : BodyTranslation));
        c.ExecuteNonQuery();
        conn.CloseConnection();
        return 1;
    }

    public static Int32 AddSubjectTranslation(String Lng, string SubjectTranslation, Int32 actionId) {
        var conn = new SQLConn();
        conn.OpenConnection();
        string q = "EXEC dbo.EMP_ActionAddSubjectTranslation @ActionId=" + actionId 
            + ", @Lng=@Lng"
            + ", @SubjectTranslation=@SubjectTranslation";
        var c = new SqlCommand(q, conn.Connection);
        c.Parameters.Add(TextParam("@Lng", Lng));
        // As in AddBodyTranslation, a null or empty subject is sent as an empty string.
        c.Parameters.Add(TextParam("@SubjectTranslation", String.IsNullOrEmpty(SubjectTranslation) ? "" : SubjectTranslation));
        c.ExecuteNonQuery();
        conn.CloseConnection();
        return 1;
    }



    
    /// <summary>
    /// Renvoi l'historique des sessions sur une action
    /// </summary>
    /// <param name="actionId">Id de l'action (obligatoire)</param>
    /// <param name="RowCount">Nombre de sessions à fournir</param>
    /// <returns>DataSet contenant les informations</returns>
    public static DataSet GetHistory(Int32 RowCount, Int32 actionId)
    {
        var conn = new SQLConn();
        conn.OpenConnection();

        // The arguments are positional: actionId first, then RowCount, which is the reverse of the
        // C# parameter order. Swapping them would request another action's history.
        string q = "EXEC dbo.EMP_ActionGetHistory " + actionId + ", " + RowCount;      

        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds;
    }

    /// <summary>
    /// Acces à l'info du mail stocké dans EMP_LogMail
/// </summary>
    /// <param name="Id">Id du mail associé</param>
    /// <returns>DataSet contenant les information du log mail</returns>
    public static DataSet GetEMP_LogMail(Int32 Id)
    {
        var conn = new SQLConn();
        conn.OpenConnection();
        // Reads one mail log entry by its id through the same procedure that DalEmpLogMail.Get
        // uses.
        string q = "EXEC dbo.EMP_LogMailGetInfo @Id=" + Id;
        DataSet ds = conn.FillDataSet(q);
        conn.CloseConnection();
        return ds; 
    }
}
}
