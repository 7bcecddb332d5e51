// A stand-in for SQL Server, for running the project's data layers here: it speaks TDS 7.4 to SqlClient on 127.0.0.1
// and keeps the data in a SQLite file.
//   dotnet SqlServer.dll --port 14330 --db /path/to/file.sqlite
// A NEW database file is made from the T-SQL scripts of the repository's db/ folder, in this order: db/tables,
// db/views, db/functions, db/procedures, db/seed, each folder's *.sql files by name, each file split into batches at
// GO lines. An existing file is used as it is.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

int port = 0;
string file = null;
for (int i = 0; i + 1 < args.Length; i += 2)
	if (args[i] == "--port") port = int.Parse(args[i + 1]);
	else if (args[i] == "--db") file = Path.GetFullPath(args[i + 1]);
if (port <= 0 || file == null)
{
	Console.Error.WriteLine("usage: dotnet SqlServer.dll --port N --db FILE.sqlite");
	return 2;
}

if (!File.Exists(file))
{
	string current = "";
	try
	{
		using var s = new Session(file);
		foreach (var sql in new[] { "PRAGMA journal_mode=WAL", "CREATE TABLE __objects (name TEXT PRIMARY KEY COLLATE NOCASE, text TEXT NOT NULL)" })
			using (var cmd = new Microsoft.Data.Sqlite.SqliteCommand(sql, s.Db)) cmd.ExecuteNonQuery();
		var db = new DirectoryInfo(AppContext.BaseDirectory);
		while (db != null && !Directory.Exists(Path.Combine(db.FullName, "db", "tables"))) db = db.Parent;
		if (db == null) throw new DirectoryNotFoundException("no db/tables folder above " + AppContext.BaseDirectory);
		foreach (var folder in new[] { "tables", "views", "functions", "procedures", "seed" })
		{
			var dir = Path.Combine(db.FullName, "db", folder);
			if (!Directory.Exists(dir)) continue;
			foreach (var script in Directory.GetFiles(dir, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
			{
				current = script;
				foreach (var batch in Lexer.Batches(File.ReadAllText(script))) s.RunBatch(batch);
			}
		}
	}
	catch (Exception e)
	{
		Console.Error.WriteLine($"{current}: {(e is SqlError se ? $"line {se.Line}: " : "")}{e.Message}");
		foreach (var f in new[] { file, file + "-wal", file + "-shm" }) File.Delete(f);
		return 1;
	}
}
else
	using (var s = new Session(file)) Catalog.Load(s.Db);

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, database {file}");
while (true)
{
	var client = listener.AcceptTcpClient();
	client.NoDelay = true;
	new Thread(() =>
	{
		try { new Tds(client, file).Run(); }
		catch (Exception e) { Console.Error.WriteLine("connection closed: " + e.Message); }
		finally { client.Dispose(); }
	}) { IsBackground = true }.Start();
}
