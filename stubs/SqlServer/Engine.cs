// A stand-in for SQL Server: runs T-SQL batches, procedures and functions over a SQLite file.
// Control flow and variables are run here; each query or data change is translated to SQLite (Translator.cs).
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

// Tables, views, procedures and functions, as created by T-SQL; their CREATE text is kept in the SQLite table __objects.
static class Catalog
{
	static readonly ConcurrentDictionary<string, CreateTable> tables = new(StringComparer.OrdinalIgnoreCase);
	static readonly ConcurrentDictionary<string, CreateRoutine> routines = new(StringComparer.OrdinalIgnoreCase);

	public static CreateTable Table(string name) => tables.TryGetValue(name, out var t) ? t : null;
	public static CreateRoutine Routine(string name) => routines.TryGetValue(name, out var r) ? r : null;
	public static bool Exists(string name) => tables.ContainsKey(name) || routines.ContainsKey(name);
	public static List<Column> Columns(CreateTable t) => t.Cols.Select(c => new Column(c.Name, c.Type)).ToList();

	public static void Add(Stmt s)
	{
		if (s is CreateTable t) tables[t.Name] = t;
		else if (s is CreateRoutine r) routines[r.Name] = r;
	}

	public static void Load(SqliteConnection db)
	{
		using var cmd = new SqliteCommand("SELECT text FROM __objects ORDER BY rowid", db);
		using var rd = cmd.ExecuteReader();
		while (rd.Read())
		{
			var s = Parser.ParseBatch(rd.GetString(0))[0];
			s.Text = rd.GetString(0);
			Add(s);
		}
	}
}

sealed class Variable { public SqlType Type; public object Value; public bool Supplied; }

sealed class Frame
{
	public readonly Dictionary<string, Variable> Vars = new();
	public object ScopeIdentity, ReturnValue;
	public string Proc = "", Source = "";
}

interface IOutput
{
	void Rows(List<Column> cols, List<object[]> rows);
	void Done(byte curCmd, long count, bool withCount);
}

enum Flow { Next, Break, Continue, Return }

sealed class Session : IDisposable
{
	public const byte CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
	public readonly SqliteConnection Db;
	public IOutput Out;
	public bool NoCount, InTran;
	bool begun;
	public long RowCount;
	public object Identity;

	public Session(string file)
	{
		Db = new SqliteConnection($"Data Source={file};Default Timeout=30;Pooling=False");
		Db.Open();
		Db.CreateFunction("tsql_getdate", () => DateTime.Now.ToString(SqlType.DateFormat, CultureInfo.InvariantCulture));
		Db.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString());
		Db.CreateFunction("tsql_cast", (object v, string type) => TypeOf(type).Coerce(v));
		Db.CreateFunction("tsql_try_cast", (object v, string type) => { try { return TypeOf(type).Coerce(v); } catch (SqlError) { return null; } });
		Db.CreateFunction("tsql_dateadd", (string part, object n, object d) => DateAdd(part, n, d), true);
		Db.CreateFunction("tsql_datediff", (string part, object a, object b) => DateDiff(part, a, b), true);
		Db.CreateFunction("upper", (object s) => s is string str ? str.ToUpperInvariant() : s, true);
		Db.CreateFunction("lower", (object s) => s is string str ? str.ToLowerInvariant() : s, true);
		Db.CreateFunction("tsql_serverproperty", (string name) => ServerProperty(name), true);
		Db.CreateFunction("tsql_udf", (object[] args) => CallFunction((string)args[0], args.Skip(1).ToArray()));
	}

	public void Dispose() => Db.Dispose();

	// The RESETCONNECTION bit of a pooled connection: back to the state of a new login.
	public void Reset()
	{
		// Does less than SQL Server's connection reset, which also drops the session's temporary
		// tables and restores the SET options and database context. Here only an open transaction
		// is rolled back, and NOCOUNT, @@ROWCOUNT and @@IDENTITY go back to their start values.
		if (InTran) Transaction("ROLLBACK");
		NoCount = false; RowCount = 0; Identity = null;
	}

	// BEGIN, COMMIT or ROLLBACK of the client's transaction. SQL Server locks only what a transaction changes: its SQLite
	// transaction, which locks the whole file for writing, begins at its first change (Changing), and one that has only
	// read holds nothing.
	public void Transaction(string verb)
	{
		if (begun) using (var cmd = new SqliteCommand(verb, Db)) cmd.ExecuteNonQuery();
		InTran = verb == "BEGIN";
		begun = false;
	}

	void Changing()
	{
		if (InTran && !begun) using (var cmd = new SqliteCommand("BEGIN IMMEDIATE", Db)) cmd.ExecuteNonQuery();
		begun = InTran;
	}

	static readonly ConcurrentDictionary<string, SqlType> typeCache = new();
	static SqlType TypeOf(string text) => typeCache.GetOrAdd(text, s =>
	{
		var m = System.Text.RegularExpressions.Regex.Match(s, @"^(\w+)(?:\((\w+)(?:,(\d+))?\))?$");
		return SqlType.FromName(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : null, m.Groups[3].Success ? m.Groups[3].Value : null, 30);
	});

	/// <summary>
	/// SERVERPROPERTY answers these four names with fixed values, whatever file is open, and null
	/// for any other name. SQL Server reports its own instance's values and knows many more
	/// property names, such as ServerName and Collation.
	/// </summary>
	static object ServerProperty(string name) => name?.ToLowerInvariant() switch
	{
		"engineedition" => 2L,
		"edition" => "Standard Edition (64-bit)",
		"productversion" => "11.0.2100.60",
		"productlevel" => "RTM",
		_ => null
	};

	/// <summary>
	/// DATEADD and DATEDIFF take only these parts. They fail with error 155 on quarter, dayofyear,
	/// weekday, microsecond or nanosecond, which SQL Server accepts.
	/// </summary>
	static string DatePart(string part) => part switch
	{
		"year" or "yy" or "yyyy" => "year", "month" or "mm" or "m" => "month", "day" or "dd" or "d" => "day", "week" or "wk" or "ww" => "week",
		"hour" or "hh" => "hour", "minute" or "mi" or "n" => "minute", "second" or "ss" or "s" => "second", "millisecond" or "ms" => "millisecond",
		_ => throw new SqlError(155, $"'{part}' is not a recognized datepart option.")
	};

	static object DateAdd(string part, object n, object d)
	{
		if (n == null || d == null) return null;
		var dt = SqlType.ToDateTime(d);
		int k = Convert.ToInt32(n, CultureInfo.InvariantCulture);
		dt = DatePart(part) switch
		{
			"year" => dt.AddYears(k), "month" => dt.AddMonths(k), "day" => dt.AddDays(k), "week" => dt.AddDays(7 * k),
			"hour" => dt.AddHours(k), "minute" => dt.AddMinutes(k), "second" => dt.AddSeconds(k), _ => dt.AddMilliseconds(k)
		};
		return dt.ToString(SqlType.DateFormat, CultureInfo.InvariantCulture);
	}

	// DATEDIFF counts the boundaries crossed, as SQL Server does.
	static object DateDiff(string part, object a, object b)
	{
		if (a == null || b == null) return null;
		DateTime x = SqlType.ToDateTime(a), y = SqlType.ToDateTime(b);
		DateTime Trunc(DateTime d, long ticks) => new(d.Ticks - d.Ticks % ticks);
		// Counts come back as 64-bit numbers with no overflow check. SQL Server's DATEDIFF returns
		// int and fails with an overflow error instead, as it does for milliseconds between dates
		// about 25 days apart.
		return DatePart(part) switch
		{
			"year" => y.Year - x.Year,
			"month" => (y.Year - x.Year) * 12 + y.Month - x.Month,
			"day" => (long)(y.Date - x.Date).TotalDays,
			"week" => (long)(y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7,
			"hour" => (long)(Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)).TotalHours,
			"minute" => (long)(Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)).TotalMinutes,
			"second" => (long)(Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)).TotalSeconds,
			_ => (long)(Trunc(y, TimeSpan.TicksPerMillisecond) - Trunc(x, TimeSpan.TicksPerMillisecond)).TotalMilliseconds
		};
	}

	// ---- entry points ----

	public void RunBatch(string sql)
	{
		var stmts = Parser.ParseBatch(sql);
		var f = new Frame { Source = sql };
		if (stmts.Count > 0 && stmts[0] is CreateRoutine r) { Create(r, sql); return; }
		Run(stmts, f);
	}

	// sp_executesql: the statement, the declaration of its parameters, and their values (by name).
	public Frame RunExecuteSql(string sql, string decl, List<(string Name, object Value)> args)
	{
		var f = new Frame { Source = sql };
		foreach (var prm in decl == null ? new List<Param>() : Parser.ParseParamList(decl)) f.Vars[prm.Name] = new Variable { Type = prm.Type };
		foreach (var (name, value) in args)
		{
			if (!f.Vars.TryGetValue(name.ToLowerInvariant(), out var v)) throw new SqlError(8145, $"{name} is not a parameter for procedure sp_executesql.");
			v.Value = v.Type.Coerce(value);
			v.Supplied = true;
		}
		var missing = f.Vars.FirstOrDefault(v => !v.Value.Supplied).Key;
		if (missing != null) throw new SqlError(8178, $"The parameterized query '({decl}){sql}' expects the parameter '{missing}', which was not supplied.");
		Run(Parser.ParseBatch(sql), f);
		return f;
	}

	// A procedure called by name (RPC or EXEC): its return status and the frame that holds its parameters' last values.
	public (int Status, Frame Frame) CallProcedure(string name, List<(string Name, object Value)> args)
	{
		var r = Catalog.Routine(name);
		if (r == null || r.Kind != "P") throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
		var f = new Frame { Proc = r.Name, Source = r.Text };
		int pos = 0;
		var given = new Dictionary<string, object>();
		foreach (var (n, value) in args)
		{
			string key = string.IsNullOrEmpty(n) ? (pos < r.Params.Count ? r.Params[pos++].Name : throw new SqlError(8144, $"Procedure or function {r.Name} has too many arguments specified.")) : n.ToLowerInvariant();
			if (!r.Params.Any(p => p.Name == key)) throw new SqlError(8145, $"{n} is not a parameter for procedure {r.Name}.");
			given[key] = value;
		}
		foreach (var prm in r.Params)
		{
			object v = given.TryGetValue(prm.Name, out var g) ? g
				: prm.Default != null ? Eval(prm.Default, f)
				: throw new SqlError(201, $"Procedure or function '{r.Name}' expects parameter '{prm.Name}', which was not supplied.") { Proc = r.Name };
			f.Vars[prm.Name] = new Variable { Type = prm.Type, Value = prm.Type.Coerce(v) };
		}
		bool noCount = NoCount;
		try { Run(r.Body, f); }
		finally { NoCount = noCount; }
		return (f.ReturnValue == null ? 0 : Convert.ToInt32(f.ReturnValue, CultureInfo.InvariantCulture), f);
	}

	object CallFunction(string name, object[] args)
	{
		var r = Catalog.Routine(name);
		if (args.Length != r.Params.Count) throw new SqlError(313, $"An insufficient number of arguments were supplied for the procedure or function {r.Name}.");
		var f = new Frame { Proc = r.Name, Source = r.Text };
		for (int i = 0; i < args.Length; i++) f.Vars[r.Params[i].Name] = new Variable { Type = r.Params[i].Type, Value = r.Params[i].Type.Coerce(args[i]) };
		var (output, rowCount) = (Out, RowCount);
		Out = null;
		try { Run(r.Body, f); }
		finally { (Out, RowCount) = (output, rowCount); }
		return r.Returns.Coerce(f.ReturnValue);
	}

	// ---- statements ----

	Flow Run(List<Stmt> list, Frame f)
	{
		foreach (var s in list)
		{
			var flow = Run(s, f);
			if (flow != Flow.Next) return flow;
		}
		return Flow.Next;
	}

	Flow Run(Stmt st, Frame f)
	{
		try
		{
			switch (st)
			{
				case Block b: return Run(b.Body, f);
				case Declare d:
					foreach (var (name, type, init) in d.Vars)
					{
						if (f.Vars.ContainsKey(name)) throw new SqlError(134, $"The variable name '{name}' has already been declared. Variable names must be unique within a query batch or stored procedure.");
						f.Vars[name] = new Variable { Type = type, Value = init == null ? null : type.Coerce(Eval(init, f)) };
					}
					break;
				case SetVar sv:
					{
						var v = Var(f, sv.Name);
						v.Value = v.Type.Coerce(Eval(sv.E, f));
						RowCount = 1;
						break;
					}
				case SetOption o: NoCount = o.On; RowCount = 0; break;
				case If i:
					if (Truth(i.Cond, f)) return Run(i.Then, f);
					if (i.Else != null) return Run(i.Else, f);
					break;
				case While w:
					while (Truth(w.Cond, f))
					{
						var flow = Run(w.Body, f);
						if (flow == Flow.Break) break;
						if (flow == Flow.Return) return flow;
					}
					break;
				case Jump j: return j.Kind == "break" ? Flow.Break : Flow.Continue;
				case Return r:
					f.ReturnValue = r.E == null ? null : Eval(r.E, f);
					return Flow.Return;
				case Exec e: Exec(e, f); break;
				case SelectStmt s: Select(s.Q, f); break;
				case Insert s:
					{
						var def = Table(s.Table);
						long n = Change(new Translator(this, f), tr => tr.Insert(s, def), CmdInsert);
						if (n > 0 && def.Cols.Any(c => c.Identity))
						{
							using var cmd = new SqliteCommand("SELECT last_insert_rowid()", Db);
							f.ScopeIdentity = Identity = cmd.ExecuteScalar();
						}
						break;
					}
				case Update s: Change(new Translator(this, f), tr => tr.Update(s, Table(s.Table)), CmdUpdate); break;
				case Delete s: Change(new Translator(this, f), tr => tr.Delete(s, Table(s.Table)), CmdDelete); break;
				case CreateTable ct: Create(ct, f.Source.Substring(ct.Pos, ct.End - ct.Pos)); break;
				case CreateRoutine cr: throw new SqlError(111, $"'CREATE {(cr.Kind == "P" ? "PROCEDURE" : cr.Kind == "V" ? "VIEW" : "FUNCTION")}' must be the first statement in a query batch.");
				// Any other statement kind fails with error 50000 naming its text, where SQL
				// Server would run it.
				default: throw new SqlError(50000, $"The stand-in does not run the statement '{st.Text}'.");
			}
			return Flow.Next;
		}
		catch (SqlError e) when (e.Line == 0)
		{
			e.Line = f.Source.Take(st.Pos).Count(c => c == '\n') + 1;
			if (e.Proc == "") e.Proc = f.Proc;
			throw;
		}
		catch (SqliteException e)
		{
			throw new SqlError(50000, $"{e.Message} In the statement '{st.Text}'.") { Line = f.Source.Take(st.Pos).Count(c => c == '\n') + 1, Proc = f.Proc };
		}
	}

	static CreateTable Table(string name) => Catalog.Table(name) ?? throw new SqlError(208, $"Invalid object name '{name}'.");

	Variable Var(Frame f, string name) => f.Vars.TryGetValue(name, out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

	SqliteCommand Command(string sql, Translator tr)
	{
		var cmd = new SqliteCommand(sql, Db);
		foreach (var (k, v) in tr.Binds) cmd.Parameters.AddWithValue(k, v ?? DBNull.Value);
		return cmd;
	}

	object Eval(Expr e, Frame f)
	{
		var tr = new Translator(this, f);
		var (sql, _) = tr.X(e, null);
		using var cmd = Command("SELECT " + sql, tr);
		var v = cmd.ExecuteScalar();
		return v is DBNull ? null : v;
	}

	bool Truth(Expr cond, Frame f)
	{
		var tr = new Translator(this, f);
		using var cmd = Command($"SELECT CASE WHEN {tr.X(cond, null).Sql} THEN 1 ELSE 0 END", tr);
		return Convert.ToInt64(cmd.ExecuteScalar()) == 1;
	}

	long Change(Translator tr, Func<Translator, string> translate, byte curCmd)
	{
		Changing();
		using var cmd = Command(translate(tr), tr);
		long n = cmd.ExecuteNonQuery();
		RowCount = n;
		Out?.Done(curCmd, n, !NoCount);
		return n;
	}

	void Select(Select q, Frame f)
	{
		var tr = new Translator(this, f);
		var (sql, cols) = tr.Select(q, null);
		var rows = new List<object[]>();
		using (var cmd = Command(sql, tr))
		using (var rd = cmd.ExecuteReader())
			while (rd.Read())
			{
				var row = new object[cols.Count];
				for (int i = 0; i < row.Length; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
				rows.Add(row);
			}
		RowCount = rows.Count;
		if (q.Items.Any(i => i.AssignVar != null))
		{
			if (q.Items.Any(i => i.AssignVar == null)) throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
			foreach (var row in rows)
				for (int i = 0; i < row.Length; i++) { var v = Var(f, q.Items[i].AssignVar); v.Value = v.Type.Coerce(row[i]); }
			Out?.Done(CmdSelect, rows.Count, !NoCount);
			return;
		}
		// A column whose type the translation could not tell takes the type of its values.
		for (int i = 0; i < cols.Count; i++)
			if (cols[i].Type == null)
			{
				var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
				// SQL Server types every column from the query itself. Here a column with no
				// non-null value is reported as int, and SQLite integers become int or bigint by
				// their range alone, so a client may see another type than SQL Server would give.
				var t = vals.Count == 0 ? SqlType.Int : vals.All(v => v is long) ? (vals.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? SqlType.Int : SqlType.BigInt)
					: vals.All(v => v is long or double) ? SqlType.Float : vals.All(v => v is byte[]) ? SqlType.VarBinaryMax : SqlType.NVarCharMax;
				cols[i] = cols[i] with { Type = t };
			}
		foreach (var row in rows)
			for (int i = 0; i < row.Length; i++) row[i] = cols[i].Type.Coerce(row[i]);
		Out?.Rows(cols, rows);
		Out?.Done(CmdSelect, rows.Count, !NoCount);
	}

	void Exec(Exec e, Frame f)
	{
		var r = Catalog.Routine(e.Proc);
		if (r == null || r.Kind != "P") throw new SqlError(2812, $"Could not find stored procedure '{e.Proc}'.");
		var args = e.Args.Select((a, i) => (Name: a.Name ?? (i < r.Params.Count ? r.Params[i].Name : throw new SqlError(8144, $"Procedure or function {r.Name} has too many arguments specified.")), Arg: a)).ToList();
		var (status, pf) = CallProcedure(e.Proc, args.Where(a => !a.Arg.Default).Select(a => (a.Name, Eval(a.Arg.E, f))).ToList());
		foreach (var (name, a) in args.Where(a => a.Arg.Output))
		{
			if (a.E is not VarRef target) throw new SqlError(179, "Cannot use the OUTPUT option when passing a constant to a stored procedure.");
			var v = Var(f, target.Name);
			v.Value = v.Type.Coerce(pf.Vars[name].Value);
		}
		if (e.ReturnVar != null) { var v = Var(f, e.ReturnVar); v.Value = v.Type.Coerce((long)status); }
	}

	void Create(Stmt s, string text)
	{
		string name = s is CreateTable t ? t.Name : ((CreateRoutine)s).Name;
		if (Catalog.Exists(name)) throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
		Changing();
		if (s is CreateTable ct)
		{
			var tr = new Translator(this, new Frame());
			using (var cmd = new SqliteCommand(tr.CreateTable(ct), Db)) cmd.ExecuteNonQuery();
			var seed = ct.Cols.FirstOrDefault(c => c.Identity)?.Seed ?? 1;
			if (seed != 1)
				using (var cmd = new SqliteCommand("INSERT INTO sqlite_sequence (name, seq) VALUES ($n, $s)", Db))
				{
					cmd.Parameters.AddWithValue("$n", ct.Name);
					cmd.Parameters.AddWithValue("$s", seed - 1);
					cmd.ExecuteNonQuery();
				}
		}
		using (var cmd = new SqliteCommand("INSERT INTO __objects (name, text) VALUES ($n, $t)", Db))
		{
			cmd.Parameters.AddWithValue("$n", name);
			cmd.Parameters.AddWithValue("$t", text);
			cmd.ExecuteNonQuery();
		}
		s.Text = text;
		Catalog.Add(s);
	}
}
