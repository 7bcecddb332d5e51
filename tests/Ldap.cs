/*
 * Runs a slapd LDAP server as an xUnit collection fixture. The constructor copies the slapd.conf
 * template into a new temp folder with its {folder} placeholder filled in, loads directory.ldif
 * offline with slapadd, then starts slapd on a free loopback port and waits until that port
 * accepts connections. Dispose kills the server and deletes the folder. Port is static so that
 * tests in the collection can read it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts an LDAP server, Debian's slapd, on 127.0.0.1 and a free port, with the configuration of Ldap/slapd.conf
    /// and the tree of Ldap/directory.ldif loaded into a temp folder; it stops with the tests.
    /// </summary>
    public sealed class Ldap : IDisposable
    {
        private readonly Process _server;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public static int Port { get; private set; }

        public Ldap()
        {
            var root = Database.Root;
            // The data subfolder is created before slapadd runs on the configuration that was
            // copied into this folder.
            Directory.CreateDirectory(Path.Combine(_folder, "data"));
            var configuration = Path.Combine(_folder, "slapd.conf");
            File.WriteAllText(configuration, File.ReadAllText(Path.Combine(root, "tests/Ldap/slapd.conf")).Replace("{folder}", _folder));
            // The tree is loaded before slapd starts. A nonzero exit code stops the fixture, so no
            // test runs against an empty directory.
            var load = Run("/usr/sbin/slapadd", $"-f \"{configuration}\" -l \"{Path.Combine(root, "tests/Ldap/directory.ldif")}\"");
            load.WaitForExit();
            if (load.ExitCode != 0)
                throw new InvalidOperationException("slapadd could not load Ldap/directory.ldif.");

            // Binding to port 0 lets the system choose a free port. The listener is stopped right
            // away so that slapd can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // -d 0: in the foreground, without debug output.
            _server = Run("/usr/sbin/slapd", $"-d 0 -f \"{configuration}\" -h ldap://127.0.0.1:{Port}/");
            // This polls every 100 ms. The filter catches SocketException only while tries is
            // below 50 and slapd is still running. On the 51st failure, about 5 seconds in, or as
            // soon as slapd has exited, the exception leaves the constructor.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", Port).Close();
                    return;
                }
                catch (SocketException) when (tries < 50 && !_server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static Process Run(string file, string arguments)
        {
            // UseShellExecute false starts the executable directly, with no shell.
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(_folder, true);
        }
    }

    [CollectionDefinition("Ldap")]
    public class LdapCollection : ICollectionFixture<Ldap>
    {
    }
}
