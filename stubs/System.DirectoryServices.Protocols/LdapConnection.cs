// Stand-in replacing Mono's unimplemented System.DirectoryServices.Protocols: the connection as LDAPConnector uses
// it ("host:port", a simple bind with a DN and password, searches), each call handed on to Novell.Directory.Ldap.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public delegate bool VerifyServerCertificateCallback(LdapConnection connection, X509Certificate certificate);

    public class LdapSessionOptions
    {
        public int ProtocolVersion { get; set; } = 3;
        public bool SecureSocketLayer { get; set; }
        public VerifyServerCertificateCallback VerifyServerCertificate { get; set; }
    }

    public class LdapConnection : IDisposable
    {
        private readonly Novell.Directory.Ldap.LdapConnection _connection = new Novell.Directory.Ldap.LdapConnection();
        private readonly string _host;
        private readonly int? _port;

        /// <summary>
        /// server: "host" or "host:port"; the connection opens at the first bind or request.
        /// </summary>
        public LdapConnection(string server)
        {
            var colon = server.LastIndexOf(':');
            _host = colon < 0 ? server : server.Substring(0, colon);
            _port = colon < 0 ? (int?)null : int.Parse(server.Substring(colon + 1));
            _connection.UserDefinedServerCertValidationDelegate += (certificate, errors) =>
                SessionOptions.VerifyServerCertificate == null ? errors == Net.Security.SslPolicyErrors.None : SessionOptions.VerifyServerCertificate(this, certificate);
        }

        public AuthType AuthType { get; set; } = AuthType.Negotiate;

        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();

        /// <summary>
        /// A simple bind (AuthType.Basic: the user name is the DN) or an anonymous one; a refused bind throws
        /// LdapException with the LDAP result code (49 for invalid credentials).
        /// </summary>
        public void Bind(NetworkCredential credential)
        {
            if (AuthType != AuthType.Basic && AuthType != AuthType.Anonymous)
                throw new NotSupportedException("The System.DirectoryServices.Protocols stand-in binds with AuthType.Basic or Anonymous only, not " + AuthType + ".");
            var anonymous = AuthType == AuthType.Anonymous || credential == null;
            Call(() => _connection.Bind(SessionOptions.ProtocolVersion, anonymous ? null : credential.UserName, anonymous ? null : credential.Password));
        }

        /// <summary>
        /// Runs a SearchRequest; a search the server fails (e.g. no such base DN) throws DirectoryOperationException.
        /// </summary>
        public DirectoryResponse SendRequest(DirectoryRequest request)
        {
            var search = request as SearchRequest;
            if (search == null)
                throw new NotSupportedException("The System.DirectoryServices.Protocols stand-in sends search requests only.");
            Call(() => { });
            var response = new SearchResponse();
            try
            {
                var attributes = new string[search.Attributes.Count];
                search.Attributes.CopyTo(attributes, 0);
                var results = _connection.Search(search.DistinguishedName, (int)search.Scope, search.Filter ?? "(objectClass=*)", attributes.Length == 0 ? null : attributes, false);
                while (results.hasMore())
                    response.Entries.Add(new SearchResultEntry(results.next()));
            }
            catch (Novell.Directory.Ldap.LdapException exception)
            {
                throw new DirectoryOperationException(exception.LdapErrorMessage ?? exception.Message, exception);
            }
            return response;
        }

        /// <summary>
        /// Connects first if need be; the library's failures become LdapException with their result code.
        /// </summary>
        private void Call(Action action)
        {
            try
            {
                if (!_connection.Connected)
                {
                    _connection.SecureSocketLayer = SessionOptions.SecureSocketLayer;
                    _connection.Connect(_host, _port ?? (SessionOptions.SecureSocketLayer ? 636 : 389));
                }
                action();
            }
            catch (Novell.Directory.Ldap.LdapException exception)
            {
                throw new LdapException(exception.ResultCode, exception.Message, exception.LdapErrorMessage, exception);
            }
        }

        /// <summary>
        /// Novell's Disconnect closes the stream under the thread that reads the answers, which then dies of an
        /// ObjectDisposedException that ends the process under Mono. So an unbind asks the server to close the
        /// connection, and the reader, seeing it closed, ends and closes it on its side.
        /// </summary>
        public void Dispose()
        {
            if (!_connection.Connected)
                return;
            _connection.SendRequest(new LdapUnbindRequest(null), null);
            for (var tries = 0; _connection.Connected && tries < 100; tries++)
                Threading.Thread.Sleep(10);
            if (_connection.Connected)
                _connection.Disconnect();
        }
    }
}
