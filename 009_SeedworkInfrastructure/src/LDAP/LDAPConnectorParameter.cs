/*
 * Holds the address, protocol settings and service-account identity that LDAPConnector copies onto
 * each LdapConnection it creates.
 */
using System.DirectoryServices.Protocols;

namespace Seedwork.Infrastructure.LDAP
{
	public class LDAPConnectorParameter
	{
		public string AccountUid { get; set; }
		public string AccountPwd { get; set; }
		public string AccountOu { get; set; }
		public string AccountO { get; set; }

		/// <summary>
		/// Built on each read without escaping, so uid "svc", ou "apps" and o "acme" give
		/// "uid=svc,ou=apps,o=acme".
		/// </summary>
		public string AccountDN
		{
			get
			{
				return string.Concat("uid=", AccountUid, ",ou=", AccountOu, ",o=", AccountO);
			}
		}

		public string Path { get; set; }
		public int Port { get; set; }

		public int ProtocolVersion { get; set; }
		public AuthType AuthType { get; set; }
		public bool IsSslACtive { get; set; }
		
	}
}
