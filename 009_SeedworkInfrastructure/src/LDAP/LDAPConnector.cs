/*
 * Wraps one LdapConnection configured from LDAPConnectorParameter and offers lookups for users,
 * the organization, business units and departments. Each public lookup first binds the shared
 * connection with the service account through the private Authenticate, which binds once and then
 * does nothing until disposal. It then builds a base DN under o=AccountO, runs Search, and maps
 * each returned dictionary to an entity. Lookup failures are logged and returned as null, but a
 * failed service-account bind throws. Password checks use a separate short-lived connection, so
 * the service-account bind on the shared connection stays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.DirectoryServices.Protocols;
using log4net;

namespace Seedwork.Infrastructure.LDAP
{
	/// <summary>
	/// Get LDAP information
	/// </summary>   
	public class LDAPConnector : IDisposable
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(LDAPConnector));

		//Private
		private readonly LdapConnection _ldapConnection;
		private readonly LDAPConnectorParameter _ldapConnectorParameter;
		/// <summary>
		/// Set after a successful service-account bind so that later lookups skip rebinding. It is
		/// cleared when a bind fails and on Dispose.
		/// </summary>
		private bool _isAuthenticate;

		/// <summary>
		/// Public
		/// </summary>   
		/// <param name="ldapConnectorParameter"></param>   
		public LDAPConnector(LDAPConnectorParameter ldapConnectorParameter)
		{
			this._ldapConnectorParameter = ldapConnectorParameter;

			// The server address is "Path:Port", so Path "dir" and Port 636 give "dir:636".
			this._ldapConnection = new LdapConnection(string.Format("{0}:{1}", _ldapConnectorParameter.Path, _ldapConnectorParameter.Port));
			this._ldapConnection.AuthType = _ldapConnectorParameter.AuthType;
			this._ldapConnection.SessionOptions.ProtocolVersion = _ldapConnectorParameter.ProtocolVersion;
			this._ldapConnection.SessionOptions.SecureSocketLayer = _ldapConnectorParameter.IsSslACtive;
			// The server certificate is accepted only if it passes chain verification on this
			// machine and names the configured host.
			this._ldapConnection.SessionOptions.VerifyServerCertificate = this.IsTrustedServerCertificate;
		}

		/// <summary>
		/// This is the VerifyServerCertificate callback, and returning false makes the connection
		/// refuse the server. It collects the certificate's DNS name and each subject alternative
		/// name. It accepts the certificate when any name equals Path, ignoring case, or when a
		/// wildcard name covers the first label of Path.
		/// </summary>
		private Boolean IsTrustedServerCertificate(LdapConnection connection, X509Certificate certificate)
		{
			X509Certificate2 serverCertificate = new X509Certificate2(certificate);

			// Chain validation is checked before any name comparison.
			if (!serverCertificate.Verify())
			{
				return false;
			}

			String host = this._ldapConnectorParameter.Path;

			// With no configured host there is nothing to compare names against, so the
			// certificate is refused.
			if (String.IsNullOrEmpty(host))
			{
				return false;
			}

			List<String> names = new List<String> { serverCertificate.GetNameInfo(X509NameType.DnsName, false) };

			X509Extension alternativeNames = serverCertificate.Extensions["2.5.29.17"];

			if (alternativeNames != null)
			{
				// Format yields text such as "DNS Name=a.corp, DNS Name=b.corp", which gives
				// "a.corp" and "b.corp". An entry with no '=' is kept whole because IndexOf
				// returns -1.
				names.AddRange(alternativeNames.Format(false).Split(',').Select(n => n.Substring(n.IndexOf('=') + 1).Trim()));
			}

			int dot = host.IndexOf('.');

			// Wildcard example: for host "ldap.corp.local", dot is 4 and host.Substring(4) is
			// ".corp.local", which matches "*.corp.local". A host with no dot, or one that starts
			// with a dot, never matches a wildcard.
			return names.Any(n => n != null
				&& (String.Equals(n, host, StringComparison.OrdinalIgnoreCase)
					|| (n.StartsWith("*.") && dot > 0 && String.Equals(n.Substring(1), host.Substring(dot), StringComparison.OrdinalIgnoreCase))));
		}

		/// <summary>
		/// Turns a multi-valued attribute into one comma-joined string, so two mail values "a" and
		/// "b" give "a,b". Values that arrive as bytes instead of text are Base64-encoded.
		/// </summary>
		private static String JoinValues(DirectoryAttribute attribute)
		{
			List<String> values = new List<String>();

			for (int i = 0; i < attribute.Count; i++)
			{
				Object value = attribute[i];
				values.Add(value as String ?? Convert.ToBase64String((Byte[])value));
			}

			return string.Join(",", values);
		}

		public void Dispose()
		{
			this._isAuthenticate = false;
			this._ldapConnection.Dispose();
		}

		/// <summary>
		/// Replaces the characters that are special in a filter value with a backslash and two hex
		/// digits, so "a*b" becomes "a\2ab" and matches literally instead of as a wildcard. Null or
		/// empty input is returned as is.
		/// </summary>
		private static String EscapeFilterValue(String value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}

			StringBuilder builder = new StringBuilder();

			foreach (Char c in value)
			{
				switch (c)
				{
					case '\\': builder.Append("\\5c"); break;
					case '*': builder.Append("\\2a"); break;
					case '(': builder.Append("\\28"); break;
					case ')': builder.Append("\\29"); break;
					case '\0': builder.Append("\\00"); break;
					default: builder.Append(c); break;
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Backslash-escapes the characters that are special inside a DN attribute value: any of ,
		/// + " \ &lt; &gt; ; =, a leading # or space, and a trailing space. For example, "R&amp;D,
		/// Lab" becomes "R&amp;D\, Lab". Null or empty input is returned as is.
		/// </summary>
		private static String EscapeDnValue(String value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return value;
			}

			StringBuilder builder = new StringBuilder();

			for (int i = 0; i < value.Length; i++)
			{
				Char c = value[i];

				if (",+\"\\<>;=".IndexOf(c) >= 0
					|| (i == 0 && (c == '#' || c == ' '))
					|| (i == value.Length - 1 && c == ' '))
				{
					builder.Append('\\');
				}

				builder.Append(c);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Sends one request that returns every attribute, since the attribute list is null. Each
		/// entry becomes a dictionary keyed by the attribute name as the server spells it, with the
		/// DN under "dn". If the reply is not a SearchResponse, the loop throws, and each caller
		/// catches this.
		/// </summary>
		private List<Dictionary<String, String>> Search(String searchDn, String ldapFilter, SearchScope scope)
		{
			SearchRequest request = new SearchRequest(searchDn, ldapFilter, scope, null);

			SearchResponse response = this._ldapConnection.SendRequest(request) as SearchResponse;

			List<Dictionary<String, String>> result = new List<Dictionary<string, string>>();

			//Entry
			foreach (SearchResultEntry entry in response.Entries)
			{
				Dictionary<String, String> ldapProperties = new Dictionary<string, string>();

				ldapProperties[LDAPAttribute.dn] = entry.DistinguishedName;

				//Attribute
				foreach (String attributeName in entry.Attributes.AttributeNames)
				{
					ldapProperties[attributeName] = JoinValues(entry.Attributes[attributeName]);
				}

				result.Add(ldapProperties);
			}

			return result;
		}

		/// <summary>
		/// Binds once for each connector with the DN built by AccountDN. On failure it resets the
		/// flag, logs the cause and throws a generic exception. The public lookups call this
		/// outside their try blocks, so that exception reaches their callers.
		/// </summary>
		private void Authenticate()
		{
			try
			{
				if (!this._isAuthenticate)
				{
					String accountDN = _ldapConnectorParameter.AccountDN;
					String accountPwd = _ldapConnectorParameter.AccountPwd;

					NetworkCredential networkCredential = new NetworkCredential(accountDN, accountPwd);

					this._ldapConnection.Bind(networkCredential);

					this._isAuthenticate = true;
				}
			}
			catch (Exception ex)
			{
				this._isAuthenticate = false;

				_log.Error(ex);

				throw new Exception("Le compte de service n'a pû s'authentifier.");
			}
		}

		/// <summary>
		/// Checks a user's password by binding as user.Dn on a new connection set up like the
		/// shared one. Any bind error, including wrong credentials, is logged and gives false.
		/// </summary>
		public Boolean Authenticate(LDAPUser user, String password)
		{
			try
			{
				// An empty password is refused before binding, because LDAP servers treat a simple
				// bind with an empty password as an unauthenticated bind and can report success.
				if (String.IsNullOrEmpty(password))
				{
					return false;
				}

				using (LdapConnection ldapConnection = new LdapConnection(string.Format("{0}:{1}", _ldapConnectorParameter.Path, _ldapConnectorParameter.Port)))
				{
					ldapConnection.AuthType = _ldapConnectorParameter.AuthType;
					ldapConnection.SessionOptions.ProtocolVersion = _ldapConnectorParameter.ProtocolVersion;
					ldapConnection.SessionOptions.SecureSocketLayer = _ldapConnectorParameter.IsSslACtive;
					ldapConnection.SessionOptions.VerifyServerCertificate = this.IsTrustedServerCertificate;

					NetworkCredential networkCredential = new NetworkCredential(user.Dn, password);

					ldapConnection.Bind(networkCredential);

					return true;
				}
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("User {0} failed to authenticate. Message : {1}", user.Dn, ex);
			}

			return false;
		}

		/// <summary>
		/// Searches the whole tree under o=AccountO for a uid equal to the escaped name and uses
		/// the first hit.
		/// </summary>
		public LDAPUser GetUser(String userName)
		{
			this.Authenticate();

			try
			{
				String accountODN = string.Format("o={0}", this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(accountODN, "uid=" + EscapeFilterValue(userName), SearchScope.Subtree);

				// When nothing matches, FirstOrDefault gives null and the constructor leaves every
				// property null. The caller then gets a user with no Dn instead of null; null is
				// returned only when the search throws.
				return new LDAPUser(ldapProperties.FirstOrDefault());
			}
			catch (Exception ex)
			{
				_log.Error("User not found :" + ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Lists the direct children of ou=people,ou=&lt;unit&gt;,o=AccountO; for example, unit
		/// "sales" with AccountO "acme" searches "ou=people,ou=sales,o=acme". A base DN that does
		/// not exist makes the request throw, which gives null.
		/// </summary>
		public List<LDAPUser> SearchUser(String businessUnitName)
		{
			this.Authenticate();

			try
			{
				String businessUnitDN = string.Format("ou=people,ou={0},o={1}", EscapeDnValue(businessUnitName), this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(businessUnitDN, "(objectClass=*)", SearchScope.OneLevel);

				return ldapProperties.Select(p => new LDAPUser(p)).ToList();
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("User not found : {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// Uses the same base as the other overload but keeps only entries whose departmentNumber
		/// equals the escaped value.
		/// </summary>
		public List<LDAPUser> SearchUser(String businessUnitName, string departmentNumber)
		{
			this.Authenticate();

			try
			{
				String businessUnitDN = string.Format("ou=people,ou={0},o={1}", EscapeDnValue(businessUnitName), this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(businessUnitDN, string.Format("(departmentNumber={0})", EscapeFilterValue(departmentNumber)), SearchScope.OneLevel);

				return ldapProperties.Select(p => new LDAPUser(p)).ToList();
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("User not found : {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// SearchBusinessUnit returns null on failure, which makes AddRange throw here, so this
		/// method also returns null in that case.
		/// </summary>
		public LDAPOrganization GetOrganization(Boolean loadDepartments = false)
		{
			this.Authenticate();

			try
			{
				LDAPOrganization organization = new LDAPOrganization(this._ldapConnectorParameter.AccountO);

				organization.BusinessUnits.AddRange(this.SearchBusinessUnit(loadDepartments));

				return organization;
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("Organization not found : {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// Reads the entry at ou=&lt;unit&gt;,ou=businessunit,ou=org,o=AccountO; the subtree scope
		/// also returns entries below it, and only the first is kept. Departments are looked up by
		/// the name passed in, and a null department list makes AddRange throw, which gives null.
		/// </summary>
		public LDAPBusinessUnit GetBusinessUnit(String businessUnitName, Boolean loadDepartments = false)
		{
			this.Authenticate();

			try
			{
				String businessUnitDN = string.Format("ou={0},ou=businessunit,ou=org,o={1}", EscapeDnValue(businessUnitName), this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(businessUnitDN, "(objectClass=*)", SearchScope.Subtree);

				LDAPBusinessUnit businessUnit = new LDAPBusinessUnit(ldapProperties.FirstOrDefault());

				if (loadDepartments)
				{
					businessUnit.Departments.AddRange(this.SearchDepartment(businessUnitName));
				}

				return businessUnit;
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("BusinessUnit {0} not found. Message : {1}", businessUnitName, ex);
			}

			return null;
		}

		/// <summary>
		/// Lists the direct children of ou=businessunit,ou=org,o=AccountO. When asked, it fills
		/// each unit's departments by its parsed Name, at a cost of one extra search per unit. One
		/// null department result makes the whole call return null.
		/// </summary>
		public List<LDAPBusinessUnit> SearchBusinessUnit(Boolean loadDepartments = false)
		{
			this.Authenticate();

			try
			{
				String organizationDN = string.Format("ou=businessunit,ou=org,o={0}", this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(organizationDN, "(objectClass=*)", SearchScope.OneLevel);

				List<LDAPBusinessUnit> businessUnits = ldapProperties.Select(p => new LDAPBusinessUnit(p)).ToList();

				if (loadDepartments)
				{
					businessUnits.ForEach(bu =>
						{
							bu.Departments.AddRange(this.SearchDepartment(bu.Name));
						});
				}

				return businessUnits;
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("BusinessUnit not found. Message : {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// For example, unit "sales", number "42" and AccountO "acme" give
		/// "departmentNumber=42,ou=dept,ou=org,ou=sales,o=acme".
		/// </summary>
		public LDAPDepartment GetDepartment(String businessUnitName, String departmentNumber)
		{
			this.Authenticate();

			try
			{
				String departmentDN = string.Format("departmentNumber={0},ou=dept,ou=org,ou={1},o={2}", EscapeDnValue(departmentNumber), EscapeDnValue(businessUnitName), this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(departmentDN, "(objectClass=*)", SearchScope.Subtree);

				return new LDAPDepartment(ldapProperties.FirstOrDefault());
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("Department not found : {0}", ex);
			}

			return null;
		}

		/// <summary>
		/// Lists the direct children of ou=dept,ou=org,ou=&lt;unit&gt;,o=AccountO and returns null
		/// on failure.
		/// </summary>
		public List<LDAPDepartment> SearchDepartment(String businessUnitName)
		{
			this.Authenticate();

			try
			{
				String departmentsDN = string.Format("ou=dept,ou=org,ou={0},o={1}", EscapeDnValue(businessUnitName), this._ldapConnectorParameter.AccountO);

				List<Dictionary<String, String>> ldapProperties = this.Search(departmentsDN, "(objectClass=*)", SearchScope.OneLevel);

				return ldapProperties.Select(p => new LDAPDepartment(p)).ToList();
			}
			catch (Exception ex)
			{
				_log.ErrorFormat("Department not found : {0}", ex);
			}

			return null;
		}
	}
}
