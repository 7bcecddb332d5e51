/*
 * Calls the WCF OrganisationService's GetOrganisationFromLDAP against the directory served by the
 * Ldap fixture and compares the returned tree as indented text. The tests state the expected
 * business units and departments with their distinguished names, and the faults for a department
 * outside its branch and for a refused bind.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Socle.Contract.OrganisationBlock;
using Socle.DistributedService;
using Xunit;

namespace Tests.Socle
{
    /// <summary>
    /// GetOrganisationFromLDAP through the WCF service as the host creates it, on the tests' directory (Ldap/directory.ldif).
    /// </summary>
    [Collection("Ldap")]
    public class OrganisationLdapTests
    {
        private static OrganisationDTO Get(string businessUnit = null, string department = null, bool loadDepartments = false, string password = "reader-secret")
        {
            var search = new LDAPSearchDTO
            {
                OrganisationName = "acme", BusinessUnitName = businessUnit, DepartmentNumber = department, LoadDepartments = loadDepartments, ProjectId = 1,
                AccountUid = "reader", AccountOu = "people", AccountPwd = password,
                AuthType = 1, // Basic: a simple bind
                IsSslACtive = false, Path = "127.0.0.1", Port = Ldap.Port, ProtocolVersion = 3
            };
            using (var service = new OrganisationService())
                return service.GetOrganisationFromLDAP(search);
        }

        /// <summary>
        /// Each node as "label externalId", with its descendants, in order.
        /// </summary>
        private static IEnumerable<string> Tree(OrganisationDTO node)
        {
            // Each level adds two spaces of indent. Children are ordered by Label, so the result
            // does not depend on the order the directory returns them. For example, a root with
            // one child gives "root id" followed by "  child id".
            return new[] { node.Label + " " + node.ExternalId }.Concat(node.Descendants.OrderBy(d => d.Label).SelectMany(d => Tree(d).Select(line => "  " + line)));
        }

        [Fact]
        public void AnOrganisationIsReadFromTheDirectoryWithItsBusinessUnits()
        {
            var organisation = Get();
            // Without LoadDepartments, the business units are the only children.
            Assert.Equal(new[] { "acme acme", "  sales ou=sales,ou=businessunit,ou=org,o=acme", "  support ou=support,ou=businessunit,ou=org,o=acme" }, Tree(organisation));
            Assert.Equal(1, organisation.ProjectId);
        }

        [Fact]
        public void BusinessUnitsAreReadWithTheDepartmentsOfTheirOwnBranch()
        {
            Assert.Equal(new[]
            {
                "acme acme",
                "  sales ou=sales,ou=businessunit,ou=org,o=acme",
                "    1010 departmentNumber=1010,ou=dept,ou=org,ou=sales,o=acme",
                "    1020 departmentNumber=1020,ou=dept,ou=org,ou=sales,o=acme",
                "  support ou=support,ou=businessunit,ou=org,o=acme",
                "    2010 departmentNumber=2010,ou=dept,ou=org,ou=support,o=acme"
            }, Tree(Get(loadDepartments: true)));
            // When a business unit is named, that unit becomes the root of the result, with only
            // its own departments.
            Assert.Equal(new[] { "support ou=support,ou=businessunit,ou=org,o=acme", "  2010 departmentNumber=2010,ou=dept,ou=org,ou=support,o=acme" }, Tree(Get("support", loadDepartments: true)));
        }

        [Fact]
        public void ADepartmentIsReadByItsNumberAndOneNotInTheDirectoryIsNotFound()
        {
            Assert.Equal(new[] { "1020 departmentNumber=1020,ou=dept,ou=org,ou=sales,o=acme" }, Tree(Get("sales", "1020")));
            // The department exists, but under the other business unit's branch. The fault's
            // DATA_NOT_FOUND entry lists the entity type followed by the three search keys.
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => Get("sales", "2010"));
            Assert.Equal(new[] { "LDAPDepartment", "acme", "sales", "2010" }, fault.Detail["DATA_NOT_FOUND"]);
        }

        [Fact]
        public void AWrongDirectoryPasswordIsRefused()
        {
            // LDAPConnector logs the refused bind and throws its own exception, which reaches the caller as an
            // unexpected-error fault, not as a business one; its text stays in the server's log.
            var fault = Assert.Throws<FaultException>(() => Get(password: "wrong"));
            Assert.Equal("Unexpected", fault.Code.Name);
            Assert.StartsWith("Unexpected error", fault.Message);
        }
    }
}
