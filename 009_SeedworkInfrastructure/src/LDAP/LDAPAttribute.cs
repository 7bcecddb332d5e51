/*
 * Holds the attribute names used as dictionary keys when search results are turned into LDAPUser,
 * LDAPBusinessUnit and LDAPDepartment objects. The connector also stores each entry's
 * distinguished name under the dn value.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.DirectoryServices.Protocols;

namespace Seedwork.Infrastructure.LDAP
{
    public static class LDAPAttribute
    {

        /// <summary>
        /// The entity constructors lowercase each dictionary key before comparing it with these
        /// values, so a value must stay lowercase to match.
        /// </summary>
        public static String uid = "uid";
        public static String objectclass = "objectclass";
        public static String dn = "dn";
        public static String givenname = "givenname";
        public static String ou = "ou";
        public static String o = "o";
        public static String sn = "sn";
        public static String cn = "cn";
        public static String telephonenumber = "telephonenumber";
        public static String mail = "mail";
        public static String businesscategory = "businesscategory";
        public static String departmentnumber = "departmentnumber";
        public static String title = "title";
        public static String manager = "manager";
        public static String employeenumber = "employeenumber";
        public static String photo = "jpegPhoto";
    }
}
