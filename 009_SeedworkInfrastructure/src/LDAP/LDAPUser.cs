/*
 * Maps one search-result dictionary to a user. Each attribute is found by lowercasing the
 * dictionary keys and comparing them with an LDAPAttribute name, so a key returned as givenName
 * still matches. An attribute that the entry lacks leaves its property null. Ou and O come from
 * the distinguished name rather than from attributes. A null dictionary, which GetUser passes when
 * no user matches, leaves every property null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seedwork.Infrastructure.LDAP
{
	public class LDAPUser
	{
		public String Uid { get; private set; }
		public String Dn { get; private set; }
		public String ObjectClass { get; private set; } 
		public String Ou { get; private set; }
		public String O { get; private set; }
		public String FirstName { get; private set; }
		public String LastName { get; private set; }
		public String DisplayName { get; private set; }
		public String PhoneNumber { get; private set; }
		public String Mail { get; private set; }
		public String BusinessCategory { get; private set; }
		public String DepartmentNumber { get; private set; }
		public String Title { get; private set; }
		public String Manager { get; private set; }
		public String Matricule { get; private set; }

		internal LDAPUser(Dictionary<String, String> ldapProperties)
		{
			if (ldapProperties != null)
			{
				this.Uid = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.uid).Value;
				this.ObjectClass = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.objectclass).Value;
				this.Dn = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.dn).Value;

				// For example, Dn "uid=u1,ou=people,ou=sales,o=acme" gives Ou "people,sales" and O
				// "acme". The uid= part is skipped, prefixes match case-sensitively, and a null Dn
				// throws here.
				this.Ou = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("ou=")).Select(ou => ou.Replace("ou=", "")));
				this.O = String.Join(",", this.Dn.Split(',').Where(dn => dn.StartsWith("o=")).Select(ou => ou.Replace("o=", "")));

				// Values of multi-valued attributes arrive already joined by commas, so two mail
				// addresses give one Mail string.
				this.FirstName = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.givenname).Value;
				this.LastName = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.sn).Value;
				// DisplayName is read from cn and LastName from sn.
				this.DisplayName = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.cn).Value;
				this.PhoneNumber = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.telephonenumber).Value;
				this.Mail = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.mail).Value;
				this.Title = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.title).Value;
				this.DepartmentNumber = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.departmentnumber).Value;
				this.BusinessCategory = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.businesscategory).Value;
				this.Manager = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.manager).Value;
				// Matricule is read from employeenumber.
				this.Matricule = ldapProperties.FirstOrDefault(p => p.Key.ToLower() == LDAPAttribute.employeenumber).Value;
			}
		}
	}
}
