/*
 * Holds one activity log entry: consumer, member, project, verb, object, extra info and creation
 * date. It also carries switches for the internal log, badges, experience points and xAPI, plus
 * the learning record store's address and credentials. The constructor sets the xAPI switch and
 * credentials from CfgVar.
 */
using System;

namespace Entities
{
    public class EntityTraceLog
    {
        #region Properties
        [DataNames("log_id")]
        public int Id { get; set; }

        [DataNames("consumer_id")]
        public int ConsumerId { get; set; }

        [DataNames("member_id")]
        public int MemberId { get; set; }

        [DataNames("pm_id")]
        public int ProjectMemberId { get; set; }

        [DataNames("project_id")]
        public int ProjectId { get; set; }

        [DataNames("verb")]
        public string Verb { get; set; }

        [DataNames("object_type")]
        public string ObjectType { get; set; }

        [DataNames("object_id")]
        public int ObjectId { get; set; }

        [DataNames("xapistatementguid")]
        public string XApiStatementGuid { get; set; }

        [DataNames("cdate")]
        public DateTime CreationDate { get; set; }

        [DataNames("additionalinfo")]
        public string AdditionalInfo { get; set; }

        [DataNames("object_title")]
        public string ObjectTitle { get; set; }

        /// <summary>
        /// The internal log switch starts true; UseBadge and UseExperiencePoint start false.
        /// </summary>
        public Boolean UseInternalLog { get; set; } = true;
        public Boolean UseBadge { get; set; }
        public Boolean UseExperiencePoint { get; set; }

        //XAPI
        public Boolean UseXApi { get; set; }
        public String XApi_LRS_Uri { get; set; }
        public String XApi_LRS_Login { get; set; }
        public String XApi_LRS_Password { get; set; }
        public String XApi_LRStatement_Guid { get; set; }

        #endregion

        #region Constructor
        public EntityTraceLog()
        {
            // UseXApi ends true only when the XAPI setting is 1 and the URI setting is non-empty,
            // and login and password are read only in that case. With XAPI at 1 and an empty URI,
            // UseXApi is false and both credentials stay null.
            if (kernel.CfgVar.XAPI == 1)
            {
                UseXApi = true;
                XApi_LRS_Uri = kernel.CfgVar.XAPI_LRS_URI;
                if (string.IsNullOrEmpty(XApi_LRS_Uri))
                {
                    UseXApi = false;
                }
                else
                {
                    XApi_LRS_Login = kernel.CfgVar.XAPI_LRS_LOGIN;
                    XApi_LRS_Password = kernel.CfgVar.XAPI_LRS_PASSWORD;
                }
            }
            else
            {
                UseXApi = false;
            }
        }
        #endregion
    }
}
