/*
 * Consumer loads an API consumer record by id, consumer key, auth key or app name, and keeps its
 * secret, member, project quota and creation date. Authenticate must run on a loaded instance,
 * because it checks a timestamp and an MD5 verifier against ConsumerSecret before asking the data
 * layer for a token. The remaining methods pass ConsumerId to the data layer to link projects, map
 * external ids to members, issue OAuth keys and list projects, articles, invitations and badges.
 * CreateTipi enforces MaxTipiCount before creating and linking a project.
 */
using System;
using System.Data;
using galrovex;
using log4net;
using Dal.WebApi;
using Entities;

using kernel.Mappers;
using kernel.Mapping;

namespace kernel
{
    public class Consumer: EntityConsumer
    {

        public Consumer() { }
        public Consumer(string pConsumerKey) { Load(pConsumerKey); }
        public Consumer(int pConsumerId) { Load(pConsumerId, "",""); }

        // The secret itself, for the local development sign-in only.
        public string ConsumerSecretDoNotUse { get { return ConsumerSecret; } }

        /// <summary>
        /// Whichever of id, key or auth key is set selects the record. Returns 1 when the data set
        /// is valid and -1 otherwise, in which case all fields keep their previous values.
        /// ConsumerKey is converted with ToString first, so a DBNull becomes an empty string.
        /// </summary>
        public int Load(int pConsumerId, string pConsumerKey = "", string pAuthKey = "")
        {
            DataSet ds = DalWebApi.Load(pConsumerId, pConsumerKey, pAuthKey);
            if (Utils.IsDataSetValid(ds))
            {
                ConsumerKey      = Utils.Nvl(ds.Tables["Result"].Rows[0]["consumerkey"].ToString(),"");
                ConsumerSecret   = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["consumersecret"], "");
                AppName          = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["appname"], "");
                DomainName       = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["domainname"], "");
                
                if (ds.Tables["Result"].Rows[0]["consumer_id"] != DBNull.Value)
                    ConsumerId   = Int32.Parse(ds.Tables["Result"].Rows[0]["consumer_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                    MemberId     = Int32.Parse(ds.Tables["Result"].Rows[0]["member_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["maxtipicount"] != DBNull.Value)
                    MaxTipiCount = Int32.Parse(ds.Tables["Result"].Rows[0]["maxtipicount"].ToString());
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());
                
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Passes 0 as the id so that the lookup goes by key.
        /// </summary>
        public int Load( string pConsumerKey )
        {
            return Load(0, pConsumerKey);
        }

        public int LoadFromKey(string pAuthKey)
        {
            return Load(0,"", pAuthKey);
        }

        /// <summary>
        /// Returns the loaded secret, or an empty string on any exception, including a lookup with
        /// no rows. Fields assigned before the exception stay assigned.
        /// </summary>
        public string LoadFromAppname(string pAppName)
        {
            try
            {
                DataSet ds = DalWebApi.LoadFromAppname(pAppName);

                ConsumerKey = Utils.Nvl(ds.Tables["Result"].Rows[0]["consumerkey"].ToString(), "");
                ConsumerSecret = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["consumersecret"], "");
                AppName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["appname"], "");
                DomainName = (string)Utils.Nvl(ds.Tables["Result"].Rows[0]["domainname"], "");

                if (ds.Tables["Result"].Rows[0]["consumer_id"] != DBNull.Value)
                    ConsumerId = Int32.Parse(ds.Tables["Result"].Rows[0]["consumer_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["member_id"] != DBNull.Value)
                    MemberId = Int32.Parse(ds.Tables["Result"].Rows[0]["member_id"].ToString());
                if (ds.Tables["Result"].Rows[0]["maxtipicount"] != DBNull.Value)
                    MaxTipiCount = Int32.Parse(ds.Tables["Result"].Rows[0]["maxtipicount"].ToString());
                if (ds.Tables["Result"].Rows[0]["cdate"] != DBNull.Value)
                    CreationDate = DateTime.Parse(ds.Tables["Result"].Rows[0]["cdate"].ToString());

            }
            catch (Exception)
            {
                return String.Empty;
            }
            return ConsumerSecret;

        }

        /// <summary>
        /// Returns null if the timestamp falls outside API_TIMESTAMP_DELTA or if pVerifier differs
        /// from MD5(pTimeStamp + ConsumerSecret). Otherwise it returns whatever the data layer
        /// produces for ConsumerId.
        /// </summary>
        public string Authenticate(string pTimeStamp, string pVerifier)
        {
            // 1/ on vérifie le timeStamp
            if (!Utils.CheckTimeStamp(pTimeStamp, CfgVar.API_TIMESTAMP_DELTA))
            {
                return null;
            }
            // 2/ on vérifie le verifier
            if (!FixedTimeEquals(Utils.GetMD5(pTimeStamp + ConsumerSecret), pVerifier))
            {
                return null;
            }
            return DalWebApi.Authenticate(ConsumerId);
        }

        /// <summary>
        /// Every character of pExpected is visited whatever the mismatch position, and differences
        /// are ORed into diff. The length XOR also counts, and a shorter pActual is padded with
        /// '\0'. "ab" against "ac" gives 0 | ('b'^'c') = 1, so the result is false. Two nulls
        /// compare equal.
        /// </summary>
        private static bool FixedTimeEquals(string pExpected, string pActual)
        {
            if (pExpected == null || pActual == null)
            {
                return pExpected == null && pActual == null;
            }
            int diff = pExpected.Length ^ pActual.Length;
            for (int i = 0; i < pExpected.Length; i++)
            {
                char c = i < pActual.Length ? pActual[i] : '\0';
                diff |= pExpected[i] ^ c;
            }
            return diff == 0;
        }

        public void LinkProject(int pProjectId)
        {
            // permet de déclarer un projet pour un consumer.
            DalWebApi.LinkProject(pProjectId, ConsumerId);
        }

        public void UnlinkProject(int pProjectId)
        {
            DalWebApi.UnlinkProject(pProjectId, ConsumerId);
        }

        public bool HasProjectAccess(int pProjectId)
        {
            return DalWebApi.HasProjectAccess(pProjectId, ConsumerId);
        }

        public bool HasMemberAccess(int pMemberId)
        {
            return DalWebApi.HasMemberAccess(pMemberId, ConsumerId);
        }

        /// <summary>
        /// Trims every field except the password. An empty ExtId returns -4 without touching the
        /// database; otherwise the data layer's result is returned.
        /// </summary>
        public int AutoRegisterMember(string pExtId, string pEmail, string pFirstName, string pLastName, string pPassword)
        {
            int returnValue = 0; //pas défini

            // trim les paramètres (consumer_id et rien d autre passe)
            pExtId = (Utils.Nvl(pExtId, "")).Trim();
            pEmail = (Utils.Nvl(pEmail, "")).Trim();
            pFirstName = (Utils.Nvl(pFirstName, "")).Trim();
            pLastName = (Utils.Nvl(pLastName, "")).Trim();

            //on vérifie qu'un extId est fourni:
            if (String.IsNullOrEmpty(pExtId)) returnValue = -4;
            

            if (returnValue > -1)
            {
                // enregistre le membre
                returnValue = DalWebApi.AutoRegisterMember(pExtId, pEmail, pFirstName, pLastName, pPassword, ConsumerId);
            }

            //renvoie 1 ou l'erreur
            return returnValue;
        }

        /// <summary>
        /// Only the emptiness check trims; the original pExtId goes to the data layer untrimmed. A
        /// blank id yields -4.
        /// </summary>
        public int GetMemberIdFromExtId(string pExtId)
        {
            int returnValue = 0; //pas défini

            //on vérifie qu'un extId est fourni:
            if (String.IsNullOrEmpty((Utils.Nvl(pExtId, "")).Trim())) returnValue = -4;

            if (returnValue > -1)
            {
                returnValue = DalWebApi.GetMemberIdFromExtId(pExtId, ConsumerId);
            }

            //renvoie 1 ou l'erreur
            return returnValue;
        }

        /// <summary>
        /// returnValue only gates the lookup. A memberId of 0 or less returns an empty string.
        /// </summary>
        public string GetExtIdFromMemberId(int memberId)
        {
            int returnValue = 1; //pas défini
            string retExtId = String.Empty;

            //on vérifie qu'un memberId est fourni:
            if (memberId <= 0 ) returnValue = -4;

            if (returnValue > 0)
            {
                retExtId = DalWebApi.GetExtIdFromMemberId(memberId, ConsumerId);
            }

            return  retExtId;
        }

        public DataSet GetLinkedProjects()
        {
            // liste des projets geres par la cle de consumer
            return DalWebApi.GetLinkedProjects(ConsumerId);
        }

        /// <summary>
        /// A blank ext id resolves to -4, so _GetOAuthKey returns null for it.
        /// </summary>
        public string GetOAuthKey(string pExtId, int pProjectId)
        { 
            // récupère ou crée la clé
            int pMemberId = GetMemberIdFromExtId(pExtId);
            return _GetOAuthKey(pMemberId, pProjectId);
        }

        public string GetOAuthKey(int pMemberId, int projectId = -1)
        {
            // récupère ou crée la clé
            return _GetOAuthKey(pMemberId, projectId);
        }

        /// <summary>
        /// Returns null for any member id of 0 or less. Otherwise the data layer returns an
        /// existing key or creates one.
        /// </summary>
        private string _GetOAuthKey(int memberId, int pProjectId)
        {
            // récupère ou crée la clé
            if (memberId > 0)
            {
                return DalWebApi.GetOAuthKey(memberId, pProjectId, ConsumerId);
            }
            return null;
        }

        public DataSet GetMemberProjects(int pMemberId)
        {
            // liste des projets geres par la cle de consumer
            return DalWebApi.GetMemberProjects(pMemberId, ConsumerId);
        }

        public DataSet GetGuestProjects()
        {
            return DalWebApi.GetGuestProjects(ConsumerId);
        }

        public DataSet GetMemberArticles(int pMemberId, int pRowCount = 0)
        {
            return DalWebApi.GetMemberArticles(pMemberId, ConsumerId, pRowCount);
        }

        public DataSet GetArticles(int pRowCount = 0)
        {
            return DalWebApi.GetArticles(pRowCount, ConsumerId);
        }

        /// <summary>
        /// A MaxTipiCount of 0 or less means no limit. With a limit of 3 and 3 linked projects, the
        /// method returns -10 before creating anything. The new project is created for this
        /// consumer's MemberId, linked on success, and its id returned; otherwise Create's
        /// non-positive result passes through.
        /// </summary>
        public int CreateTipi(string pTipiName, string pTipiDescr)
        {
            int returnValue = MemberId;

            if (MaxTipiCount > 0)
            {
                // teste le nb de tipis deja cree
                if (GetLinkedProjects().Tables["Result"].Rows.Count >= MaxTipiCount)
                {
                    //gere dans l'api le nb de tipis.
                    return -10;
                }
            }

            // creation d'un tipi
            Project prj = new Project();
            returnValue = prj.Create(returnValue, pTipiName, pTipiDescr);

            if (returnValue > 0)
            {
                LinkProject(prj.ProjectId);
                return prj.ProjectId;
            }
            else
            {
                return returnValue;
            }
        }
        
        public int GetLinkedProjectId()
        {
            try
            {
                DataSet dsTipis = GetLinkedProjects();

                if (Utils.IsDataSetValid(dsTipis))
                {
                    // With more than one linked project, the DefaultProjectId app setting is used;
                    // with exactly one, that row's project_id. A missing setting or a parse
                    // failure is caught, and -1 is returned.
                    return Int32.Parse(dsTipis.Tables[0].Rows.Count > 1 ? System.Configuration.ConfigurationManager.AppSettings["DefaultProjectId"] : dsTipis.Tables["result"].Rows[0]["project_id"].ToString());
                }
            }
            catch (Exception)
            { }
            return -1;
        }

        public DataSet GetMemberInvitations(int pMemberId)
        {
            return DalWebApi.GetMemberInvitations(pMemberId, ConsumerId);
        }
        
        public DataSet GetLinkedMembers()
        {
            return DalWebApi.GetLinkedMembers(ConsumerId);
        }

        public DataSet GetBadgesList(int pMemberId)
        {
            return DalWebApi.GetBadgesList(pMemberId, ConsumerId);
        }
    }
}
