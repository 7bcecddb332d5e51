/*
 * Extends the email action with newsletter settings (period rule, dates, an active flag and an
 * external id) kept in a separate newsletter row linked to the action by ActionId. Loading fills
 * these settings from the first result row and then, by default, reloads the underlying action so
 * that subject, body and project come from it. PrepareEmail reads up to three composition rows and
 * fetches the member's filtered ideas for each composition's tag. It sorts them by the composition
 * type and renders each list as HTML blocks that replace %component_1% to %component_3% in the
 * translated subject and body. The finished message is either logged once per address or sent
 * directly.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using Entities;

using Dal.Newsletter;
using galrovex;

namespace kernel
{

    /// <summary>
    /// Classe metier EmpAction
    /// </summary>
    public class NewsLetter : EmpAction
    {
        #region Attributes & Properties

        /// <summary>
        /// Id de la Newsletter
        /// </summary>
        public int NewsLetterId { set; get; }

        /// <summary>
        /// Enregistrement de type Newsletter ou Simple_Email
        /// </summary>
        public bool IsNewsLetter { set; get; }

        /// <summary>
        /// Regle de périodicité
        /// </summary>
        public string Periodicity { set; get; }

        /// <summary>
        /// Numéro de la période
        /// </summary>
        public int PeriodValue { set; get; }

        /// <summary>
        /// Date de la période
        /// </summary>
        public DateTime PeriodDate { set; get; }

        /// <summary>
        /// Indique si la newsletter est active (true) ou non(false)
        /// </summary>
        public Boolean IsActive { set; get; }

        /// <summary>
        /// Date de la dernière génération de la newsletter
        /// </summary>
        public DateTime LastGenerate { set; get; }

        /// <summary>
        /// Id de la newsletter dans la table External_Data
        /// </summary>
        public string ExtId { set; get; }

        #endregion Attributes & Properties

        #region Constructors

        /// <summary>
        /// Constructeur de la classe NewsLetter
        /// </summary>
        public NewsLetter()
        { }

        /// <summary>
        /// Constructeur de la classe NewsLetter
        /// </summary>
        /// <param name="pNewsLetterId"></param>
        public NewsLetter(int pNewsLetterId)
        {
            // Any exception raised while loading is caught and dropped, so a failed load leaves
            // the object with whatever values were set before the failure.
            try
            {
                // With one argument this binds to NewsLetter.Load, because C# prefers an
                // applicable overload declared in the derived class, so bBaseLoad defaults to true
                // and the action row is loaded too.
                this.Load(pNewsLetterId);
            }
            catch (Exception) { }
        }

        #endregion Constructors

        #region Methods

        #region CRUD

        /// <summary>
        /// Création d'une ligne dans la table Animation_Plan_Action_NewsLetter
        /// </summary>
        /// <param name="pActionId"></param>
        /// <param name="pPeriodValue"></param>
        /// <param name="pPeriodicity"></param>
        /// <param name="pPeriodDate"></param>
        /// <param name="pIsNewsLetter"></param>
        /// <param name="pIsActive"></param>
        /// <param name="pLastGenerate"></param>
        /// <returns></returns>

        public int Create(int pActionId, int pPeriodValue, string pPeriodicity, DateTime pPeriodDate, bool pIsNewsLetter, bool pIsActive, DateTime pLastGenerate)
        {
            // Only inserts the newsletter row for an already existing action id and returns the
            // data layer's result unchanged; nothing is reloaded into this object.
            return DalNewsletter.Create(pActionId, pPeriodValue, pPeriodicity, pPeriodDate, pIsNewsLetter, pIsActive, pLastGenerate);
        }

        /// <summary>
        /// Vérification de l'existence d'une newsletter liée à un élément du projet
        /// </summary>
        /// <param name="pObjectId">Id de l'élément du projet</param>
        /// <param name="pAuthorId">Id de l'initiateur de la newsletter</param>
        /// <param name="pProjectId">Id du projet</param>
        /// <returns>renvoi l'id de la newsletter si elle existe, sinon -1</returns>
        public static int GetNewsLetterPlannification(int pObjectId, int pAuthorId, int pProjectId)
        {
            // Static, so it needs no loaded instance; the value comes straight from the data
            // layer.
            return DalNewsletter.GetNewsLetterPlannification(pObjectId, pAuthorId, pProjectId);
        }

        /// <summary>
        /// Chargement de la dataset à partir de la table Animation_Plan_Action_Newsletter
        /// </summary>
        /// <param name="pNewsLetterId"></param>
        /// <param name="bBaseLoad"></param>
        /// <returns></returns>
        public int Load(int pNewsLetterId, bool bBaseLoad = true)
        {
            // bBaseLoad is passed to the data layer and also decides below whether the action
            // itself is reloaded.
            DataSet oDataSet = DalNewsletter.Load(pNewsLetterId, bBaseLoad);

            // Every field is read from row 0 of the Result table and further rows are ignored; an
            // invalid dataset leaves all properties unchanged.
            if (Utils.IsDataSetValid(oDataSet))
            {
                if (oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"] != DBNull.Value)
                {
                    this.NewsLetterId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["PeriodValue"] != DBNull.Value)
                {
                    this.PeriodValue = (int.Parse(oDataSet.Tables["Result"].Rows[0]["PeriodValue"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["IsNewsLetter"] != DBNull.Value)
                {
                    this.IsNewsLetter = (bool.Parse(oDataSet.Tables["Result"].Rows[0]["IsNewsLetter"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["PeriodDate"] != DBNull.Value)
                {
                    this.PeriodDate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["PeriodDate"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["action_id"] != DBNull.Value)
                {
                    // ActionId changes only when the column is non-null; otherwise the id held
                    // before the call is kept and is the one base.Load uses below.
                    base.ActionId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["action_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["IsActive"] != DBNull.Value)
                {
                    // This IsActive is the auto-property declared in NewsLetter, which hides the
                    // action's IsActive filled by EmpAction.Load, so the two flags are stored
                    // separately.
                    this.IsActive = (bool.Parse(oDataSet.Tables["Result"].Rows[0]["IsActive"].ToString()));
                }
                // A null periodicity becomes an empty string rather than staying null.
                this.Periodicity = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["Periodicity"], "");
                if (oDataSet.Tables["Result"].Rows[0]["LastGenerate"] != DBNull.Value)
                {
                    this.LastGenerate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["LastGenerate"].ToString()));
                }
                this.ExtId = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["ext_id"], "");

            }

            if (bBaseLoad)
            {
                // Reloads the action row so Subject, Body, ProjectId and PlannificationId, which
                // PrepareEmail relies on, come from the action table; with bBaseLoad false they
                // keep their earlier values.
                base.Load(base.ActionId);
            }

            // Always returns 1, whether or not a row was found.
            return 1;
        }

        /// <summary>
        /// Chargement d'une dataset à partir de la table Animation_Plan_Action_Newsletter
        /// </summary>
        /// <param name="pActionId"></param>
        /// <returns></returns>
        public int LoadByActionId(int pActionId)
        {
            // Looks up the newsletter row by its action id instead of its own id.
            DataSet oDataSet = DalNewsletter.LoadByActionId(pActionId);

            if (Utils.IsDataSetValid(oDataSet))
            {
                if (oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"] != DBNull.Value)
                {
                    this.NewsLetterId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["NewsLetter_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["action_id"] != DBNull.Value)
                {
                    // The action id read here, not pActionId, is what base.Load uses below; if no
                    // row comes back, the ActionId held before the call is used.
                    base.ActionId = (int.Parse(oDataSet.Tables["Result"].Rows[0]["action_id"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["PeriodValue"] != DBNull.Value)
                {
                    this.PeriodValue = (int.Parse(oDataSet.Tables["Result"].Rows[0]["PeriodValue"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["IsNewsLetter"] != DBNull.Value)
                {
                    this.IsNewsLetter = (bool.Parse(oDataSet.Tables["Result"].Rows[0]["IsNewsLetter"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["PeriodDate"] != DBNull.Value)
                {
                    this.PeriodDate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["PeriodDate"].ToString()));
                }
                if (oDataSet.Tables["Result"].Rows[0]["IsActive"] != DBNull.Value)
                {
                    this.IsActive = (bool.Parse(oDataSet.Tables["Result"].Rows[0]["IsActive"].ToString()));
                }
                this.Periodicity = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["Periodicity"], "");
                if (oDataSet.Tables["Result"].Rows[0]["LastGenerate"] != DBNull.Value)
                {
                    this.LastGenerate = (DateTime.Parse(oDataSet.Tables["Result"].Rows[0]["LastGenerate"].ToString()));
                }
                this.ExtId = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[0]["ext_id"], "");
            }

            // Unlike Load, this method always reloads the action.
            base.Load(base.ActionId);

            return 1;
        }

        /// <summary>
        /// Création d'une Newsletter
        /// </summary>
        /// <param name="pPlannificationId"></param>
        /// <param name="pCondDelta"></param>
        /// <param name="pDestId"></param>
        /// <param name="pLabel"></param>
        /// <param name="pDescr"></param>
        /// <param name="pSubject"></param>
        /// <param name="pBody"></param>
        /// <param name="pAuthorId"></param>
        /// <param name="pProjectId"></param>
        /// <param name="pPeriodValue"></param>
        /// <param name="pPeriodicity"></param>
        /// <param name="pPeriodDate"></param>
        /// <param name="pIsNewsLetter"></param>
        /// <param name="pIsActive"></param>
        /// <param name="pLastGenerate"></param>
        /// <returns></returns>
        public int Create(int pPlannificationId, int pCondDelta, string pDestId, string pLabel, string pDescr, string pSubject, string pBody, int pAuthorId, int pProjectId, int pPeriodValue, string pPeriodicity, DateTime pPeriodDate, bool pIsNewsLetter, bool pIsActive, DateTime pLastGenerate)
        {
            // NewsLetter declares no 9-argument Create, so this binds to EmpAction.Create, which
            // trims and truncates the texts, inserts the action and, on a positive new id, reloads
            // the object so base.ActionId holds that id.
            this.Create(pPlannificationId, pCondDelta, pDestId, pLabel, pDescr, pSubject, pBody, pAuthorId, pProjectId);
            // The 7-argument overload then inserts the newsletter row linked to base.ActionId. The
            // base Create's return value is not looked at, so when the label is empty and nothing
            // is inserted, this line links to the ActionId the object already held.
            return Create(base.ActionId, pPeriodValue, pPeriodicity, pPeriodDate, pIsNewsLetter, pIsActive, pLastGenerate);
        }

        /// <summary>
        /// Suppression d'une ligne dans la table Animation_Plan_Action_NewsLetter
        /// </summary>
        /// <returns></returns>
        public int Delete()
        {
            // Deletes by NewsLetterId only; the action row is handled separately by
            // EmpAction.Drop.
            return DalNewsletter.Delete(this.NewsLetterId);
        }

        /// <summary>
        /// Mise à jour d'une ligne dans la table Animation_Plan_Action_NewsLetter
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            // Saves the newsletter row keyed by NewsLetterId with the current properties,
            // including ExtId and LastGenerate; the action's own fields are saved separately by
            // EmpAction.Update.
            return DalNewsletter.Update(base.ActionId, this.Periodicity, this.PeriodValue, this.PeriodDate, this.IsActive, this.LastGenerate, this.ExtId, this.NewsLetterId);
        }

        #endregion CRUD

        /// <summary>
        /// Préparation du mail
        /// </summary>
        /// <param name="pPMId"></param>
        /// <param name="pPrepareLog"></param>
        public void PrepareEmail(int pPMId, bool pPrepareLog)
        {   
            // Each of the three slots gets its own type string, idea list and composition object;
            // a slot without a composition row keeps an empty type and a default NewsLetterCompo.
            string sCompoType1 = string.Empty;
            string sCompoType2 = string.Empty;
            string sCompoType3 = String.Empty;

            List<int> ListId1 = new List<int>();
            List<int> ListId2 = new List<int>();
            List<int> ListId3 = new List<int>();

            // Unlike EmpAction.PrepareEmail, this version neither compares the member's project
            // with ProjectId nor checks EmailNotification before building the mail.
            PMember oPM = new PMember(pPMId);
            Member oMember = new Member(oPM.MemberId);

            List<int> ListCompoID = new List<int>();

            NewsLetterCompo oCN = new NewsLetterCompo();
            NewsLetterCompo oCompo1 = new NewsLetterCompo();
            NewsLetterCompo oCompo2 = new NewsLetterCompo();
            NewsLetterCompo oCompo3 = new NewsLetterCompo();
            int IdCompo = -1;

            // The order of the composition rows in the Result table decides which one becomes
            // component 1, 2 or 3.
            DataSet oDataSet = oCN.LoadByNewsLetterId(this.NewsLetterId);
            int Rows = oDataSet.Tables["Result"].Rows.Count;
            if (Rows > 0)
            {
                for (int k = 0; k < Rows; k++)
                {

                    if (oDataSet.Tables["Result"].Rows[k]["NewsLetterCompo_id"] != DBNull.Value)
                    {

                        // When a row's id is null, IdCompo keeps the previous row's value, or -1
                        // on the first row.
                        IdCompo = int.Parse(oDataSet.Tables["Result"].Rows[k]["NewsLetterCompo_id"].ToString());


                    }
                    // Only rows 0, 1 and 2 become component slots; later rows are only added to
                    // ListCompoID.
                    if (k == 0)
                    {
                        oCompo1 = new NewsLetterCompo(IdCompo);
                        sCompoType1 = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[k]["type"], "");
                    }

                    if (k == 1)
                    {
                        oCompo2 = new NewsLetterCompo(IdCompo);
                        sCompoType2 = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[k]["type"], "");
                    }

                    if (k == 2)
                    {
                        oCompo3 = new NewsLetterCompo(IdCompo);
                        sCompoType3 = (string)Utils.Nvl(oDataSet.Tables["Result"].Rows[k]["type"], "");
                    }

                    ListCompoID.Add(IdCompo);


                }
            }



            // Subject and body start from the action fields loaded by EmpAction.Load; translation
            // and substitution work on these local copies and leave the properties unchanged.
            string sSubject = base.Subject;
            string sBody = base.Body;
            string sLng = string.Empty;
            string sCulture = oMember.Culture;
            // A member without a culture falls back to the configured default; if reading it
            // throws, the culture stays empty and no translation is looked up.
            if (string.IsNullOrEmpty(sCulture))
            {
                string sDfltCulture = string.Empty;
                try
                {
                    sDfltCulture = CfgVar.DEFAULT_CULTURE;
                }
                catch (Exception ex) { }
                sCulture = sDfltCulture;
            }
            if (!string.IsNullOrEmpty(sCulture))
            {
                sLng = sCulture;
            }
            // Once a language is set, the translated texts replace the base ones unless the
            // lookup returns an empty string.
            if (!string.IsNullOrEmpty(sLng))
            {
                sSubject = Utils.Nvl2(GetTranslatedSubject(sLng), sSubject);
                sBody = Utils.Nvl2(GetTranslatedBody(sLng), sBody);
            }

            string Var = String.Empty;

            int IdeaCount = -1;

            // A tag id of -1 becomes an empty filter string: tag 12 is passed as "12", tag -1 as
            // "".
            Var = oCompo1.TagId.ToString();

            if (Var == "-1")
            {
                Var = string.Empty;

            }


            // The member's filtered ideas are flattened into a list of idea_id values, which
            // SortFoundIdeas then orders according to the slot's composition type.
            DataTable Compo1Table = oPM.GetFilteredIdeas(Var, -1, 0).Tables["result"];
            // oProject is built once here and reused for slots 2 and 3.
            Project oProject = new Project(this.ProjectId);
            string Result = Utils.TableToList(Compo1Table, "idea_id");
            DataSet ResultFound = oProject.SortFoundIdeas(Result, sCompoType1, "");

            DataTable ResultFoundTable = ResultFound.Tables["result"];

            IdeaCount = ResultFound.Tables["result"].Rows.Count;

            // Null or non-positive idea ids are skipped, so ListId1 keeps only ids above zero, in
            // sorted order.
            if (IdeaCount > 0)
                for (int p = 0; p < IdeaCount; p++)
                {

                    int idea_id = -1;

                    if (ResultFound.Tables["Result"].Rows[p]["idea_id"] != DBNull.Value)
                    {
                        idea_id = int.Parse(ResultFound.Tables["Result"].Rows[p]["idea_id"].ToString());
                    }
                    if (idea_id > 0)
                    {

                        ListId1.Add(idea_id);
                    }

                }



            // Slots 2 and 3 repeat the slot 1 steps with their own tag and type; a missing
            // composition still runs a query, using the default object's TagId and an empty type.
            Var = oCompo2.TagId.ToString();

            if (Var == "-1")
            {
                Var = string.Empty;

            }

            // Result1 and ResultFound1 belong to slot 2, and Result2 and ResultFound2 to slot 3;
            // each suffix is one lower than its slot number.
            string Result1 = Utils.TableToList(oPM.GetFilteredIdeas(Var, -1, 0).Tables["result"], "idea_id");
            DataSet ResultFound1 = oProject.SortFoundIdeas(Result1, sCompoType2, "");
            DataTable ResultFoundTable1 = ResultFound1.Tables["result"];

            IdeaCount = ResultFound1.Tables["result"].Rows.Count;

            if (IdeaCount > 0)
                for (int p = 0; p < IdeaCount; p++)
                {

                    int idea_id = -1;

                    if (ResultFound1.Tables["Result"].Rows[p]["idea_id"] != DBNull.Value)
                    {
                        idea_id = int.Parse(ResultFound1.Tables["Result"].Rows[p]["idea_id"].ToString());
                    }
                    if (idea_id > 0)
                    {

                        ListId2.Add(idea_id);
                    }

                }



            Var = oCompo3.TagId.ToString();

            if (Var == "-1")
            {
                Var = string.Empty;

            }

            string Result2 = Utils.TableToList(oPM.GetFilteredIdeas(Var, -1, 0).Tables["result"], "idea_id");
            DataSet ResultFound2 = oProject.SortFoundIdeas(Result2, sCompoType3, "");
            DataTable ResultFoundTable2 = ResultFound2.Tables["result"];

            IdeaCount = ResultFound2.Tables["result"].Rows.Count;

            if (IdeaCount > 0)
                for (int p = 0; p < IdeaCount; p++)
                {

                    int idea_id = -1;

                    if (ResultFound2.Tables["Result"].Rows[p]["idea_id"] != DBNull.Value)
                    {
                        idea_id = int.Parse(ResultFound2.Tables["Result"].Rows[p]["idea_id"].ToString());
                    }
                    if (idea_id > 0)
                    {

                        ListId3.Add(idea_id);
                    }

                }

            // Body and subject go through the same substitution, so a component tag placed in the
            // subject is also replaced by the HTML blocks.
            sBody = this.SetVar(sBody, oMember, oPM, ListId1, ListId2, ListId3);
            sSubject = this.SetVar(sSubject, oMember, oPM, ListId1, ListId2, ListId3);


            // In log mode one EmpLogMail row is written for the main address and one for each row
            // of the member's additional emails, all with the same subject and body.
            if (pPrepareLog)
            {
                EmpLogMail oLogEmail = new EmpLogMail();

                // Uses the action ids and project loaded by EmpAction.Load.
                oLogEmail.Create(base.ActionId, base.PlannificationId, sSubject, sBody, oMember.Email, base.ProjectId);

                DataTable AdditionalEmails = oMember.GetAdditionalEmails().Tables["result"];
                int nCount = AdditionalEmails.Rows.Count;
                foreach (DataRow AdditionalEmail in AdditionalEmails.Rows)
                {
                    EmpLogMail oLog = new EmpLogMail();

                    oLog.Create(base.ActionId, base.PlannificationId, sSubject, sBody, AdditionalEmail["email"].ToString(), base.ProjectId);
                }
            }
            else
            {
                // In test mode the email is sent to the member's main address only.
                Email oMail = new Email();
                // The sender address and name come from the postmaster settings in CfgVar.
                oMail.FromAddress = CfgVar.POSTMASTER_EMAIL;
                oMail.FromName = CfgVar.POSTMASTER_NAME;
                oMail.To = oMember.Email;
                oMail.Subject = sSubject;
                oMail.Body = sBody;
                oMail.Send();
            }
        }

        /// <summary>
        /// Envoi d'un email de test
        /// </summary>
        /// <param name="pPMId"></param>
        public void SendTestEmail(int pPMId)
        {   

            // Because PrepareEmail is redeclared in NewsLetter, this call runs the newsletter
            // version with log mode off, so the message is sent at once.
            this.PrepareEmail(pPMId, false);
        }

        /// <summary>
        /// Traitement des balises de substitution
        /// </summary>
        /// <param name="pRawString"></param>
        /// <param name="pMember"></param>
        /// <param name="pPM"></param>
        /// <param name="ListCompo1"></param>
        /// <param name="ListCompo2"></param>
        /// <param name="ListCompo3"></param>
        private string SetVar(string pRawString, Member pMember, PMember pPM, List<int> ListCompo1, List<int> ListCompo2, List<int> ListCompo3)
        {
            string sResult = pRawString;
            // The member tags are replaced before the component tags, and each Replace covers
            // every occurrence.
            sResult = sResult.Replace("%email%", pMember.Email);
            sResult = sResult.Replace("%fname%", pMember.FirstName);
            sResult = sResult.Replace("%lname%", pMember.LastName);
            sResult = sResult.Replace("%extid%", pMember.ExternalId);
            sResult = sResult.Replace("%pmid%", pPM.PMemberId.ToString());
            sResult = sResult.Replace("%points%", pPM.Points.ToString());
            string sEmailIdea = string.Empty;
            string sIllus = string.Empty;
            string sEmail = string.Empty;
            // The base address is computed once and prefixed to each illustration path that starts
            // with a slash.
            string adresse_base = AdressBase(base.ProjectId);

            for (int m = 0; m < ListCompo1.Count; m++)
            {
                // Each id is loaded as a full Idea, so a slot with n ideas costs n idea loads plus
                // n illustration lookups.
                Idea Idea = new Idea(ListCompo1.ElementAt(m));
                sIllus = Idea.GetIllustration("T1_");
                // Only the leading "/" of the illustration path is replaced by the base address.
                sIllus = sIllus.StartsWith("/") ? adresse_base + sIllus.Substring(1) : sIllus;
                // The idea id is written in uppercase hexadecimal: id 255 gives DIRECT_URL
                // followed by "?IFF".
                string sUrlIdea = CfgVar.DIRECT_URL + "?I" + Idea.IdeaId.ToString("X");

                // Each idea becomes its own 550px table holding a 120px-wide thumbnail and an
                // HTML-encoded title, both linked to the idea URL and followed by a line break;
                // blocks are appended in list order.
                sEmailIdea = sEmailIdea + "<TABLE WIDTH=\"550px\"><TBODY><TR><TD WIDTH=\"20%\"><CENTER><A HREF=\"" + sUrlIdea + "\"><IMG WIDTH=\"120\" SRC=\"" + sIllus + "\" /></A></CENTER></TD><TD WIDTH=\"80%\"><A CLASS=\"cTitle\" HREF=\"" + sUrlIdea + "\">" + System.Net.WebUtility.HtmlEncode(Idea.Title) + "</A></TD></TR></TBODY></TABLE><br />";
            }

            // With no ideas the tag is replaced by an empty string, so it does not appear in the
            // mail.
            sResult = sResult.Replace("%component_1%", sEmailIdea);

            // sEmail is cleared before slots 2 and 3 so that their blocks do not pile up.
            sEmail = string.Empty;

            for (int m = 0; m < ListCompo2.Count; m++)
            {
                Idea Idea = new Idea(ListCompo2.ElementAt(m));
                sIllus = Idea.GetIllustration("T1_");
                // With a base of "B/" and an illustration of "/img/a.jpg" the result is
                // "B/img/a.jpg"; a path without a leading slash is used as it is.
                sIllus = sIllus.StartsWith("/") ? adresse_base + sIllus.Substring(1) : sIllus;
                string sUrlIdea = CfgVar.DIRECT_URL + "?I" + Idea.IdeaId.ToString("X");

                sEmail = sEmail + "<TABLE WIDTH=\"550px\"><TBODY><TR><TD WIDTH=\"20%\"><CENTER><A HREF=\"" + sUrlIdea + "\"><IMG WIDTH=\"120\" SRC=\"" + sIllus + "\" /></A></CENTER></TD><TD WIDTH=\"80%\"><A CLASS=\"cTitle\" HREF=\"" + sUrlIdea + "\">" + System.Net.WebUtility.HtmlEncode(Idea.Title) + "</A></TD></TR></TBODY></TABLE><br />";
            }

            sResult = sResult.Replace("%component_2%", sEmail);


            sEmail = string.Empty;

            for (int m = 0; m < ListCompo3.Count; m++)
            {
                Idea Idea = new Idea(ListCompo3.ElementAt(m));
                sIllus = Idea.GetIllustration("T1_");
                sIllus = sIllus.StartsWith("/") ? adresse_base + sIllus.Substring(1) : sIllus;
                string sUrlIdea = CfgVar.DIRECT_URL + "?I" + Idea.IdeaId.ToString("X");

                sEmail = sEmail + "<TABLE WIDTH=\"550px\"><TBODY><TR><TD WIDTH=\"20%\"><CENTER><A HREF=\"" + sUrlIdea + "\"><IMG WIDTH=\"120\" SRC=\"" + sIllus + "\" /></A></CENTER></TD><TD WIDTH=\"80%\"><A CLASS=\"cTitle\" HREF=\"" + sUrlIdea + "\">" + System.Net.WebUtility.HtmlEncode(Idea.Title) + "</A></TD></TR></TBODY></TABLE><br />";
            }

            sResult = sResult.Replace("%component_3%", sEmail);

            return sResult;
        }


        /// <summary>
        /// Builds the site address used for illustration paths from the Domain app setting,
        /// swapping in the project's own domain name when one is found.
        /// </summary>
        public string AdressBase(int pProjectId)
        {
            Project oProject = new Project(pProjectId);

            string sDomain = "";
            // An exception while reading the setting is caught, leaving sDomain as the empty
            // string.
            try
            {
                sDomain = ConfigurationManager.AppSettings["Domain"];
            }
            catch (Exception ex) { }
            string sDomainName = "";
            try
            {
                // Takes domainname from row 0 of the project's default API consumer info; any
                // failure, including an empty table, leaves sDomainName empty.
                sDomainName = oProject.GetDefaultAPIConsumerInfo().Tables["result"].Rows[0]["domainname"].ToString();
            }
            catch (Exception ex) { }

            if (!string.IsNullOrEmpty(sDomainName))
            {
                // Every occurrence of CfgVar.DOMAIN in the setting is replaced by the project's
                // domain name; without a domain name the setting is returned as read.
                sDomain = sDomain.Replace(CfgVar.DOMAIN, sDomainName);
            }



            return sDomain;
        }

        /// <summary>
        /// Récupération des planifications des newsletters en cours à partir du dernier envoi
        /// </summary>
        /// <returns></returns>
        public static DataSet NewsGetForEmailSystem()
        {
            // Static, so it needs no loaded instance, and returns DalNewsletter's dataset
            // unchanged.
            return DalNewsletter.NewsGetForEmailSystem();
        }

        #endregion
    }
}
