/*
 * Pairs an organization name with the business units the connector adds after construction; the
 * list starts empty.
 */
using System;
using System.Collections.Generic;

namespace Seedwork.Infrastructure.LDAP
{
    public class LDAPOrganization
    {
        public String O { get; private set; }
		public List<LDAPBusinessUnit> BusinessUnits { get; internal set; }

		internal LDAPOrganization(String organization)
		{
			this.O = organization;
			this.BusinessUnits = new List<LDAPBusinessUnit>();
		}
    }
}
