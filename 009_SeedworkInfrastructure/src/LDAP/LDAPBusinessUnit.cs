/*
 * Builds a business unit from one search-result dictionary, taking its name and its ou and o lists
 * from the distinguished name. The Departments list starts empty and is filled by the connector
 * only when departments are requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seedwork.Infrastructure.LDAP
{
    public class LDAPBusinessUnit
    {
        public String Name { get; private set; }
        public String Dn { get; private set; }
        public String ObjectClass { get; private set; }
        public String Ou { get; private set; }
        public String O { get; private set; }

		public List<LDAPDepartment> Departments { get; internal set; }

		internal LDAPBusinessUnit(Dictionary<String, String> ldapProperties)
		{
			if (ldapProperties != null)
			{
				this.ObjectClass = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.objectclass).Value;
				this.Dn = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.dn).Value;
				// For example, Dn "ou=sales,ou=businessunit,ou=org,o=acme" gives Name "sales", Ou
				// "sales,businessunit,org" and O "acme". Prefixes match case-sensitively, and a Dn
				// with no ou= part makes First throw.
				this.Name = this.Dn.Split(',').Where(dn => dn.StartsWith("ou=")).First().Replace("ou=", "");
				this.Ou = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("ou=")).Select(ou => ou.Replace("ou=", "")));
				this.O = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("o=")).Select(ou => ou.Replace("o=", "")));
			}

			this.Departments = new List<LDAPDepartment>();
		}
    }
}
