/*
 * Builds a department from one search-result dictionary. objectclass, dn and departmentnumber are
 * found by lowercasing the keys, and the ou and o lists are cut from the distinguished name. A
 * null dictionary leaves every property null.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Seedwork.Infrastructure.LDAP
{
	public class LDAPDepartment
	{
		public String Dn { get; private set; }
		public String ObjectClass { get; private set; }
		public String DepartmentNumber { get; private set; }
		public String Ou { get; private set; }
		public String O { get; private set; }

		internal LDAPDepartment(Dictionary<String, String> ldapProperties)
		{
			if (ldapProperties != null)
			{
				this.ObjectClass = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.objectclass).Value;
				this.Dn = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.dn).Value;
				this.DepartmentNumber = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.departmentnumber).Value;
				// For example, Dn "departmentNumber=42,ou=dept,ou=org,ou=sales,o=acme" gives Ou
				// "dept,org,sales" and O "acme". The first part is skipped, prefixes match
				// case-sensitively, and a null Dn throws.
				this.Ou = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("ou=")).Select(ou => ou.Replace("ou=", "")));
				this.O = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("o=")).Select(ou => ou.Replace("o=", "")));
			}
		}
	}
}
