using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a fresh database, built from db/, on the
    /// port of the JaltaRelDB connection string in App.config; it stops with the tests.
    /// </summary>
    public sealed class Database : IDisposable
    {
        private readonly Process _server;
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");

        /// <summary>The root of the repository, which holds the stand-ins and the tests' data.</summary>
        public static readonly string Root = FindRoot();

        private static string FindRoot()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "LearningPlatform.sln")))
                root = Path.GetDirectoryName(root);
            return root;
        }

        public Database()
        {
            var port = Regex.Match(ConfigurationManager.ConnectionStrings["JaltaRelDB"].ConnectionString, @"127\.0\.0\.1,(\d+)").Groups[1].Value;
            _server = StartStandIn("SqlServer", $"--port {port} --db \"{_file}\"");
        }

        /// <summary>
        /// Starts the stand-in stubs/{name} with these arguments, once it says it is listening.
        /// </summary>
        public static Process StartStandIn(string name, string arguments)
        {
            var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, $"stubs/{name}/bin/Debug/net10.0/{name}.dll")}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
            {
            }
            if (line == null)
                throw new InvalidOperationException($"The {name} stand-in did not start.");
            return process;
        }

        /// <summary>
        /// Runs SQL text on the stand-in with its @p0, @p1… parameters, for the data that a test makes; gives the first
        /// column of the first row.
        /// </summary>
        public static object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["JaltaRelDB"].ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                for (var i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
            File.Delete(_file);
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
