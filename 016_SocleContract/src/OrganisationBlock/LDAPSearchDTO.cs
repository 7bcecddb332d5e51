/*
 * Carries both what to look up in an LDAP directory (organisation, business unit, department
 * number, whether to load departments, and the project) and how to reach it (account uid and OU,
 * password, auth type, SSL flag, path, port and protocol version).
 */
using System.Runtime.Serialization;


namespace Socle.Contract.OrganisationBlock
{
    [DataContract]
    public class LDAPSearchDTO
    {
        #region public attributes
        [DataMember]
        public string OrganisationName { get; set;}
        [DataMember]
        public string BusinessUnitName { get; set; }
        [DataMember]
        public string DepartmentNumber { get; set; }

        [DataMember]
        public bool? LoadDepartments { get; set; }

        [DataMember]
        public int? ProjectId { get; set; }

        [DataMember]
        public string AccountUid { get; set; }

        [DataMember]
        public string AccountOu { get; set; }

        /// <summary>
        /// AccountPwd is a [DataMember], so it is serialized together with the rest of the object.
        /// </summary>
        [DataMember]
        public string AccountPwd { get; set; }

        /// <summary>
        /// AuthType and ProtocolVersion are plain nullable ints; this class gives no meaning to
        /// their values.
        /// </summary>
        [DataMember]
        public int? AuthType { get; set; }

        [DataMember]
        public bool? IsSslACtive { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public int? Port { get; set; }

        [DataMember]
        public int? ProtocolVersion { get; set; }
        #endregion
    }
}
