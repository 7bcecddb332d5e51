// Stand-in replacing Mono's unimplemented System.DirectoryServices.Protocols: the enums that LDAPConnector and its
// parameters use, with the framework's values (LDAPSearch.AuthType is cast to AuthType).
namespace System.DirectoryServices.Protocols
{
    public enum AuthType
    {
        Anonymous = 0,
        Basic = 1,
        Negotiate = 2,
        Ntlm = 3,
        Digest = 4,
        Sicily = 5,
        Dpa = 6,
        Msn = 7,
        External = 8,
        Kerberos = 9
    }

    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }
}
