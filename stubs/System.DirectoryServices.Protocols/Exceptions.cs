// Stand-in replacing Mono's unimplemented System.DirectoryServices.Protocols: the exceptions that its connection
// throws, as the framework's do: LdapException with the LDAP result code (49: invalid credentials) for a failed
// connection or bind, DirectoryOperationException for a request the server fails.
namespace System.DirectoryServices.Protocols
{
    public class DirectoryException : Exception
    {
        public DirectoryException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    public class LdapException : DirectoryException
    {
        public LdapException(int errorCode, string message, string serverErrorMessage, Exception inner)
            : base(message, inner)
        {
            ErrorCode = errorCode;
            ServerErrorMessage = serverErrorMessage;
        }

        public int ErrorCode { get; }
        public string ServerErrorMessage { get; }
    }

    public class DirectoryOperationException : DirectoryException
    {
        public DirectoryOperationException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
