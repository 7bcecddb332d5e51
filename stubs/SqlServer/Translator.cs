// A stand-in for SQL Server: turns one T-SQL query or DML statement into SQLite SQL, with the SQL type of each
// expression. Variables become SQLite parameters, scalar user functions calls of tsql_udf (run by Engine),
// inline table-valued functions and views subqueries.
using System.Globalization;

namespace SqlServerStandIn;

sealed record Column(string Name, SqlType Type);
sealed class Rel { public string Alias; public List<Column> Cols; }
sealed class Scope { public List<Rel> Rels = new(); public Scope Parent; }

sealed class Translator
{
	readonly Session session;
	readonly Frame frame;
	public readonly Dictionary<string, object> Binds = new();
	readonly Dictionary<string, string> paramOf = new();
	Dictionary<string, (string Sql, SqlType Type)> subst;

	static readonly SqlType Identity = new("numeric", 0, 38, 0);

	public Translator(Session session, Frame frame) { this.session = session; this.frame = frame; }

	public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

	public static string LitSql(object v) => v switch
	{
		null => "NULL",
		long l => l.ToString(CultureInfo.InvariantCulture),
		double d => d.ToString("R", CultureInfo.InvariantCulture) is var s && (s.Contains('.') || s.Contains('E')) ? s : s + ".0",
		string s => "'" + s.Replace("'", "''") + "'",
		byte[] b => "X'" + Convert.ToHexString(b) + "'",
		_ => throw new SqlError(50000, "The stand-in cannot write the value " + v)
	};

	string Bind(string key, object value)
	{
		if (!paramOf.TryGetValue(key, out var name)) { name = "@p" + paramOf.Count; paramOf[key] = name; }
		Binds[name] = value;
		return name;
	}

	// ---- expressions ----

	public (string Sql, SqlType Type) X(Expr e, Scope sc)
	{
		switch (e)
		{
			case Lit l: return (LitSql(l.Value), l.Type);
			case VarRef v: return Var(v.Name);
			case Col c: return Column(c, sc);
			case Unary u:
				{
					var (a, at) = X(u.E, sc);
					return u.Op == "NOT" ? ($"(NOT {a})", null) : ($"({u.Op}{a})", at);
				}
			case Binary b: return BinaryOp(b, sc);
			case Func f: return Call(f, sc);
			case CastE c:
				{
					if (c.E is Lit lit && !c.Try) return (LitSql(c.Type.Coerce(lit.Value)), c.Type);
					return ($"{(c.Try ? "tsql_try_cast" : "tsql_cast")}({X(c.E, sc).Sql}, '{c.Type}')", c.Type);
				}
			case CaseE c:
				{
					SqlType type = null;
					var sb = new System.Text.StringBuilder("(CASE");
					if (c.Operand != null) sb.Append(' ').Append(X(c.Operand, sc).Sql);
					foreach (var (w, th) in c.Whens)
					{
						var (ts, tt) = X(th, sc);
						type = SqlType.Higher(type, tt);
						sb.Append($" WHEN {X(w, sc).Sql} THEN {ts}");
					}
					if (c.Else != null) { var (es, et) = X(c.Else, sc); type = SqlType.Higher(type, et); sb.Append($" ELSE {es}"); }
					return (sb.Append(" END)").ToString(), type);
				}
			// SQLite takes the first row of a scalar subquery, where SQL Server fails with error
			// 512 when it returns more than one.
			case SubQ q: { var (sql, cols) = Select(q.Q, sc); return ($"({sql})", cols[0].Type); }
			case Exists x: return ($"(EXISTS ({Select(x.Q, sc).Sql}))", null);
			case InE i:
				{
					string list = i.Q != null ? Select(i.Q, sc).Sql : string.Join(", ", i.List.Select(a => X(a, sc).Sql));
					return ($"({X(i.E, sc).Sql}{(i.Not ? " NOT" : "")} IN ({list}))", null);
				}
			case Between b: return ($"({X(b.E, sc).Sql}{(b.Not ? " NOT" : "")} BETWEEN {X(b.Lo, sc).Sql} AND {X(b.Hi, sc).Sql})", null);
			// SQLite's LIKE knows only % and _, not T-SQL's [ ] character ranges, and ignores case
			// only for ASCII letters.
			case LikeE l: return ($"({X(l.E, sc).Sql}{(l.Not ? " NOT" : "")} LIKE {X(l.Pattern, sc).Sql}{(l.Escape != null ? " ESCAPE " + X(l.Escape, sc).Sql : "")})", null);
			case IsNullE n: return ($"({X(n.E, sc).Sql} IS{(n.Not ? " NOT" : "")} NULL)", null);
		}
		throw new SqlError(50000, "The stand-in cannot translate " + e.GetType().Name);
	}

	(string, SqlType) Var(string name)
	{
		if (name == "@@rowcount") return (Bind(name, session.RowCount), SqlType.Int);
		if (name == "@@identity") return (Bind(name, session.Identity), Identity);
		if (subst != null)
		{
			if (subst.TryGetValue(name, out var s)) return s;
		}
		else if (frame.Vars.TryGetValue(name, out var v)) return (Bind(name, v.Value), v.Type);
		throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
	}

	static Column Find(Rel r, string name) => r.Cols.FirstOrDefault(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));

	(string, SqlType) Column(Col c, Scope sc)
	{
		for (var s = sc; s != null; s = s.Parent)
		{
			if (c.Qualifier != null)
			{
				var rel = s.Rels.FirstOrDefault(r => r.Alias.Equals(c.Qualifier, StringComparison.OrdinalIgnoreCase));
				if (rel == null) continue;
				var col = Find(rel, c.Name) ?? throw new SqlError(207, $"Invalid column name '{c.Name}'.");
				return ($"{Q(rel.Alias)}.{Q(col.Name)}", col.Type);
			}
			var hits = s.Rels.Where(r => Find(r, c.Name) != null).ToList();
			if (hits.Count > 1) throw new SqlError(209, $"Ambiguous column name '{c.Name}'.");
			if (hits.Count == 1) { var col = Find(hits[0], c.Name); return ($"{Q(hits[0].Alias)}.{Q(col.Name)}", col.Type); }
		}
		if (c.Qualifier != null) throw new SqlError(4104, $"The multi-part identifier \"{c.Qualifier}.{c.Name}\" could not be bound.");
		throw new SqlError(207, $"Invalid column name '{c.Name}'.");
	}

	(string, SqlType) BinaryOp(Binary b, Scope sc)
	{
		var (l, lt) = X(b.L, sc);
		var (r, rt) = X(b.R, sc);
		switch (b.Op)
		{
			case "AND": case "OR": return ($"({l} {b.Op} {r})", null);
			case "=": case "<>": case "!=": case "<": case ">": case "<=": case ">=": case "!<": case "!>":
				// uniqueidentifiers are kept in lower case; a string compared to one is brought to the same form.
				if (lt?.Name == "uniqueidentifier" && rt != null && rt.IsString) r = $"tsql_cast({r}, 'uniqueidentifier')";
				if (rt?.Name == "uniqueidentifier" && lt != null && lt.IsString) l = $"tsql_cast({l}, 'uniqueidentifier')";
				string op = b.Op switch { "!=" => "<>", "!<" => ">=", "!>" => "<=", _ => b.Op };
				return ($"({l} {op} {r})", null);
		}
		var type = SqlType.Higher(lt, rt);
		bool lStr = lt == null || lt.IsString, rStr = rt == null || rt.IsString;
		if (b.Op == "+" && lStr && rStr && (lt != null || rt != null))
		{
			int len = lt?.Length is > 0 && rt?.Length is > 0 && lt.Length + rt.Length <= 4000 ? lt.Length + rt.Length : -1;
			return ($"({l} || {r})", SqlType.NVarChar(len));
		}
		if (b.Op is "+" or "-" && (lt?.IsDate == true) && rt?.IsNumeric == true)
			return ($"tsql_dateadd('day', {(b.Op == "-" ? "-" : "")}({r}), {l})", lt);
		// Non-integer division, decimal included, is done in floating point, where SQL Server
		// keeps decimal division exact.
		if (b.Op == "/" && type != null && !type.IsInteger) return ($"(CAST({l} AS REAL) / {r})", type);
		if (b.Op == "^") return ($"(({l} | {r}) - ({l} & {r}))", type);
		return ($"({l} {b.Op} {r})", type);
	}

	(string, SqlType) Call(Func f, Scope sc)
	{
		var args = f.Args.Select(a => X(a, sc)).ToList();
		string A(int i) => i < args.Count ? args[i].Sql : throw new SqlError(174, $"The {f.Name} function requires more arguments.");
		SqlType T(int i) => i < args.Count ? args[i].Type : null;
		if (f.Over != null)
		{
			if (f.Name != "row_number" || args.Count > 0) throw new SqlError(4108, $"The stand-in runs no windowed function but ROW_NUMBER().");
			return ($"ROW_NUMBER() OVER (ORDER BY {OrderBy(f.Over, sc, null)})", SqlType.BigInt);
		}
		if (f.Schema == null)
			switch (f.Name)
			{
				case "count": case "count_big":
					return ($"COUNT({(f.Star ? "*" : (f.Distinct ? "DISTINCT " : "") + A(0))})", f.Name == "count" ? SqlType.Int : SqlType.BigInt);
				case "sum": case "min": case "max":
					// MIN and MAX of tinyint, smallint or bit are also typed int here, where SQL
					// Server keeps the argument's type for them and refuses bit for all three.
					return ($"{f.Name.ToUpperInvariant()}({(f.Distinct ? "DISTINCT " : "")}{A(0)})", T(0)?.Name is "tinyint" or "smallint" or "bit" ? SqlType.Int : T(0));
				case "getdate": return ("tsql_getdate()", SqlType.DateTime);
				case "newid": return ("tsql_newid()", SqlType.Guid);
				// The result is not cut to the first argument's length, as SQL Server's ISNULL
				// does.
				case "isnull": return ($"IFNULL({A(0)}, {A(1)})", T(0) ?? T(1));
				case "coalesce": return ($"COALESCE({string.Join(", ", args.Select(a => a.Sql))})", args.Select(a => a.Type).Aggregate((SqlType)null, SqlType.Higher));
				case "scope_identity": return (Bind("scope_identity()", frame.ScopeIdentity), Identity);
				case "len": return ($"LENGTH(RTRIM({A(0)}))", SqlType.Int);
				case "upper": case "lower": case "ltrim": case "rtrim": return ($"{f.Name}({A(0)})", T(0));
				case "dateadd": return ($"tsql_dateadd('{f.DatePart}', {A(0)}, {A(1)})", T(1)?.IsDate == true ? T(1) : SqlType.DateTime);
				case "datediff": return ($"tsql_datediff('{f.DatePart}', {A(0)}, {A(1)})", SqlType.Int);
				case "serverproperty": return ($"tsql_serverproperty({A(0)})", SqlType.NVarChar(128));
			}
		var fn = Catalog.Routine(f.Name);
		if (fn == null || fn.Kind != "FN")
		{
			// Built-in functions other than those in the switch above, such as SUBSTRING, ABS or
			// AVG, end here unless a user scalar function bears the name.
			if (f.Schema == null) throw new SqlError(195, $"'{f.Name}' is not a recognized built-in function name.");
			throw new SqlError(4121, $"Cannot find either column \"{f.Schema}\" or the user-defined function or aggregate \"{f.Schema}.{f.Name}\", or the name is ambiguous.");
		}
		return ($"tsql_udf({LitSql(fn.Name)}{string.Concat(args.Select(a => ", " + a.Sql))})", fn.Returns);
	}

	// Converts a value written into a column of another kind of type (string into uniqueidentifier, datetime, bit...).
	public static string Conv(string sql, SqlType from, SqlType to)
	{
		static int Family(SqlType t) => t.IsNumeric ? 1 : t.IsString ? 2 : t.IsDate ? 3 : t.IsBinary ? 4 : 5;
		if (from == null || to == null || (Family(from) == Family(to) && (to.Name != "bit" || from.Name == "bit"))) return sql;
		return $"tsql_cast({sql}, '{to}')";
	}

	// ---- queries ----

	public (string Sql, List<Column> Cols) Select(Select q, Scope parent)
	{
		if (q.Union.Count == 0) return Single(q, parent, true);
		// A union: its columns are named by the first SELECT and typed by the higher type of each; SQLite takes no
		// ORDER BY or LIMIT in a member, so a member with TOP or its own ORDER BY is a subquery.
		var (sql, cols) = Single(q, parent, false);
		if (q.Top != null) sql = $"SELECT * FROM ({sql})";
		var sb = new System.Text.StringBuilder(sql);
		foreach (var (m, all) in q.Union)
		{
			var (ms, mc) = Select(m, parent);
			if (mc.Count != cols.Count) throw new SqlError(205, "All queries combined using a UNION, INTERSECT or EXCEPT operator must have an equal number of expressions in their target lists.");
			cols = cols.Select((c, i) => c with { Type = SqlType.Higher(c.Type, mc[i].Type) }).ToList();
			if (m.Union.Count > 0 || m.Top != null || m.OrderBy.Count > 0) ms = $"SELECT * FROM ({ms})";
			sb.Append(all ? " UNION ALL " : " UNION ").Append(ms);
		}
		if (q.OrderBy.Count > 0) sb.Append(" ORDER BY ").Append(OrderBy(q.OrderBy, new Scope { Parent = parent }, cols));
		if (q.Offset != null) sb.Append($" LIMIT {(q.Fetch != null ? X(q.Fetch, null).Sql : "-1")} OFFSET {X(q.Offset, null).Sql}");
		return (sb.ToString(), cols);
	}

	// One SELECT; its ORDER BY and OFFSET when they are its own (not a union's).
	(string Sql, List<Column> Cols) Single(Select q, Scope parent, bool ordered)
	{
		var sc = new Scope { Parent = parent };
		var from = q.From.Select(s => Source(s, sc, parent)).ToList();
		var parts = new List<string>();
		var cols = new List<Column>();
		foreach (var it in q.Items)
		{
			if (it.Star)
			{
				var rels = it.StarOf == null ? sc.Rels : sc.Rels.Where(r => r.Alias.Equals(it.StarOf, StringComparison.OrdinalIgnoreCase)).ToList();
				if (rels.Count == 0) throw new SqlError(4104, $"The multi-part identifier \"{it.StarOf}\" could not be bound.");
				foreach (var r in rels)
					foreach (var c in r.Cols) { parts.Add($"{Q(r.Alias)}.{Q(c.Name)} AS {Q(c.Name)}"); cols.Add(c); }
				continue;
			}
			var (x, t) = X(it.E, sc);
			string name = it.AssignVar ?? it.Alias ?? (it.E is Col col ? col.Name : "");
			parts.Add($"{x} AS {Q(name == "" ? "_c" + parts.Count : name)}");
			cols.Add(new Column(name, t));
		}
		var sb = new System.Text.StringBuilder("SELECT ");
		if (q.Distinct) sb.Append("DISTINCT ");
		sb.Append(string.Join(", ", parts));
		if (from.Count > 0) sb.Append(" FROM ").Append(string.Join(", ", from));
		if (q.Where != null) sb.Append(" WHERE ").Append(X(q.Where, sc).Sql);
		if (q.GroupBy.Count > 0) sb.Append(" GROUP BY ").Append(string.Join(", ", q.GroupBy.Select(g => X(g, sc).Sql)));
		if (q.Having != null) sb.Append(" HAVING ").Append(X(q.Having, sc).Sql);
		if (ordered && q.OrderBy.Count > 0)
			sb.Append(" ORDER BY ").Append(OrderBy(q.OrderBy, sc, cols));
		if (ordered && q.Offset != null) sb.Append($" LIMIT {(q.Fetch != null ? X(q.Fetch, sc).Sql : "-1")} OFFSET {X(q.Offset, sc).Sql}");
		else if (q.Top != null) sb.Append($" LIMIT {X(q.Top, sc).Sql}");
		return (sb.ToString(), cols);
	}

	// ORDER BY items; an unqualified name there may be a select-list alias.
	string OrderBy(List<(Expr E, bool Desc)> items, Scope sc, List<Column> cols) => string.Join(", ", items.Select(o =>
		(o.E is Col { Qualifier: null } c && cols != null && cols.Any(k => k.Name.Equals(c.Name, StringComparison.OrdinalIgnoreCase)) ? Q(c.Name) : X(o.E, sc).Sql)
		+ (o.Desc ? " DESC" : "")));

	string Source(Source src, Scope sc, Scope outer)
	{
		switch (src)
		{
			case TableSrc t:
				{
					var def = Catalog.Table(t.Name);
					if (def == null && Catalog.Routine(t.Name) is { Kind: "V" } view) return Inline(view, t.Alias, new(), sc);
					if (def == null) throw new SqlError(208, $"Invalid object name '{t.Name}'.");
					string alias = t.Alias ?? def.Name;
					sc.Rels.Add(new Rel { Alias = alias, Cols = Catalog.Columns(def) });
					return $"{Q(def.Name)} AS {Q(alias)}";
				}
			case DerivedSrc d:
				{
					var (sql, cols) = Select(d.Q, outer);
					sc.Rels.Add(new Rel { Alias = d.Alias, Cols = cols });
					return $"({sql}) AS {Q(d.Alias)}";
				}
			case FuncSrc f:
				{
					var fn = Catalog.Routine(f.Name);
					if (fn == null || fn.Kind != "IF") throw new SqlError(208, $"Invalid object name '{f.Name}'.");
					if (f.Args.Count != fn.Params.Count) throw new SqlError(313, $"An insufficient number of arguments were supplied for the procedure or function {fn.Name}.");
					var map = new Dictionary<string, (string, SqlType)>();
					for (int i = 0; i < fn.Params.Count; i++)
					{
						var (x, t) = X(f.Args[i], outer);
						map[fn.Params[i].Name] = (Conv(x, t, fn.Params[i].Type), fn.Params[i].Type);
					}
					return Inline(fn, f.Alias, map, sc);
				}
			case JoinSrc j:
				{
					string l = Source(j.L, sc, outer), r = Source(j.R, sc, outer);
					return j.Kind == "CROSS" ? $"{l} CROSS JOIN {r}" : $"{l} {j.Kind} JOIN {r} ON {X(j.On, sc).Sql}";
				}
		}
		throw new SqlError(50000, "The stand-in cannot translate " + src.GetType().Name);
	}

	// An inline table-valued function or a view: its query as a subquery, its parameters replaced by the arguments.
	string Inline(CreateRoutine r, string alias, Dictionary<string, (string, SqlType)> args, Scope sc)
	{
		var saved = subst;
		subst = args;
		try
		{
			var (sql, cols) = Select(r.Query, null);
			alias ??= r.Name;
			sc.Rels.Add(new Rel { Alias = alias, Cols = cols });
			return $"({sql}) AS {Q(alias)}";
		}
		finally { subst = saved; }
	}

	// ---- data changes ----

	public string Insert(Insert s, CreateTable def)
	{
		var cols = s.Cols ?? def.Cols.Where(c => !c.Identity).Select(c => c.Name).ToList();
		var types = cols.Select(c => (def.Cols.FirstOrDefault(d => d.Name.Equals(c, StringComparison.OrdinalIgnoreCase)) ?? throw new SqlError(207, $"Invalid column name '{c}'.")).Type).ToList();
		string head = $"INSERT INTO {Q(def.Name)} ({string.Join(", ", cols.Select(Q))}) ";
		if (s.Q != null) return head + Select(s.Q, null).Sql;
		var rows = s.Rows.Select(row =>
		{
			if (row.Count != cols.Count) throw new SqlError(110, "There are fewer columns in the INSERT statement than values specified in the VALUES clause.");
			return "(" + string.Join(", ", row.Select((v, i) => { var (x, t) = X(v, null); return Conv(x, t, types[i]); })) + ")";
		});
		return head + "VALUES " + string.Join(", ", rows);
	}

	public string Update(Update s, CreateTable def)
	{
		var sc = new Scope();
		sc.Rels.Add(new Rel { Alias = def.Name, Cols = Catalog.Columns(def) });
		var sets = s.Sets.Select(set =>
		{
			var col = Find(sc.Rels[0], set.Col) ?? throw new SqlError(207, $"Invalid column name '{set.Col}'.");
			var (x, t) = X(set.E, sc);
			return $"{Q(col.Name)} = {Conv(x, t, col.Type)}";
		});
		return $"UPDATE {Q(def.Name)} SET {string.Join(", ", sets)}" + (s.Where != null ? " WHERE " + X(s.Where, sc).Sql : "");
	}

	public string Delete(Delete s, CreateTable def)
	{
		var sc = new Scope();
		sc.Rels.Add(new Rel { Alias = def.Name, Cols = Catalog.Columns(def) });
		return $"DELETE FROM {Q(def.Name)}" + (s.Where != null ? " WHERE " + X(s.Where, sc).Sql : "");
	}

	// The SQLite table for a CREATE TABLE: identity columns become INTEGER PRIMARY KEY AUTOINCREMENT, strings compare
	// without regard to case as under SQL Server's default collation.
	public string CreateTable(CreateTable s)
	{
		var parts = new List<string>();
		foreach (var c in s.Cols)
		{
			if (c.Identity) { parts.Add($"{Q(c.Name)} INTEGER PRIMARY KEY AUTOINCREMENT"); continue; }
			var t = c.Type;
			string affinity = t.IsInteger ? "INTEGER" : t.Name is "float" or "real" ? "REAL" : t.IsNumeric ? "NUMERIC" : t.IsBinary ? "BLOB" : "TEXT";
			string def = "";
			if (c.Default != null)
			{
				var (x, dt) = X(c.Default, null);
				if (Binds.Count > 0) throw new SqlError(128, "Variables are not allowed in a DEFAULT.");
				def = $" DEFAULT ({Conv(x, dt, t)})";
			}
			// NOCASE folds only ASCII letters and SQLite counts trailing spaces, while SQL
			// Server's default collation ignores the case of all letters and ignores trailing
			// spaces in comparisons.
			parts.Add($"{Q(c.Name)} {affinity}{(c.NotNull ? " NOT NULL" : "")}{(t.IsString ? " COLLATE NOCASE" : "")}{def}{(c.PrimaryKey ? " PRIMARY KEY" : "")}{(c.Unique ? " UNIQUE" : "")}");
		}
		foreach (var (kind, cols) in s.Keys)
		{
			if (kind == "primary" && cols.Count == 1 && s.Cols.Any(c => c.Identity && c.Name.Equals(cols[0], StringComparison.OrdinalIgnoreCase))) continue;
			parts.Add($"{(kind == "primary" ? "PRIMARY KEY" : "UNIQUE")} ({string.Join(", ", cols.Select(Q))})");
		}
		return $"CREATE TABLE {Q(s.Name)} ({string.Join(", ", parts)})";
	}
}
