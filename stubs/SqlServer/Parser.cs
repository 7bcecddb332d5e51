// A stand-in for SQL Server: reads the T-SQL it runs into the syntax tree of Ast.cs.
// What it does not know fails with an error that names the statement.
namespace SqlServerStandIn;

sealed class Parser
{
	readonly string sql;
	readonly List<Token> t;
	int p;

	static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase) {
		"select", "from", "where", "group", "having", "order", "union", "inner", "left", "right", "full", "outer", "cross", "join", "on",
		"as", "and", "or", "not", "is", "null", "in", "like", "between", "exists", "case", "when", "then", "else", "end", "insert", "update",
		"delete", "set", "declare", "if", "while", "begin", "return", "exec", "execute", "values", "into", "top", "distinct", "offset",
		"fetch", "by", "asc", "desc", "create", "go", "with", "break", "continue", "output", "out", "default", "print", "commit", "rollback" };

	public Parser(string sql) { this.sql = sql; t = Lexer.Lex(sql); }

	public static List<Stmt> ParseBatch(string sql)
	{
		var ps = new Parser(sql);
		var list = new List<Stmt>();
		while (ps.Skip(";") || ps.Cur.Kind != Tok.End) { if (ps.Cur.Kind != Tok.End) list.Add(ps.Statement()); }
		return list;
	}

	// "@a int, @b nvarchar(10) OUTPUT" as sent to sp_executesql.
	public static List<Param> ParseParamList(string decl)
	{
		var ps = new Parser(decl);
		var list = ps.Params(false);
		if (ps.Cur.Kind != Tok.End) throw ps.Syntax();
		return list;
	}

	Token Cur => t[p];
	Token Peek(int k = 1) => t[Math.Min(p + k, t.Count - 1)];
	Token Next() => t[p++];
	bool Skip(string op) { if (Cur.IsOp(op)) { p++; return true; } return false; }
	bool SkipKw(params string[] kw) { if (Cur.Is(kw)) { p++; return true; } return false; }
	SqlError Syntax() => new(102, $"Incorrect syntax near '{(Cur.Kind == Tok.End ? "end of batch" : Cur.Text)}'.");
	void Expect(string op) { if (!Skip(op)) throw Syntax(); }
	void ExpectKw(string kw) { if (!SkipKw(kw)) throw Syntax(); }
	string Ident() { if (Cur.Kind != Tok.Ident || (!Cur.Quoted && Reserved.Contains(Cur.Text))) throw Syntax(); return Next().Text; }

	// [server.][db.][schema.]name: only the last part counts (every object lives in dbo).
	string ObjectName()
	{
		string name = Ident();
		while (Cur.IsOp(".") && Peek().Kind == Tok.Ident) { p++; name = Ident(); }
		return name;
	}

	Stmt Statement()
	{
		int start = p;
		Stmt s;
		try { s = StatementBody(); }
		catch (SqlError e) when (e.Number == 102)
		{
			int from = t[start].Pos, to = Math.Min(sql.Length, Math.Max(Cur.Pos + 40, from + 40));
			// SQL Server's own error 102 message stops at the token; this one also adds the text
			// of the statement it could not run.
			throw new SqlError(102, $"{e.Message} The stand-in does not run the statement '{Snippet(from, to)}'.");
		}
		s.Pos = t[start].Pos;
		s.End = t[p - 1].Pos + Math.Max(1, t[p - 1].Text.Length);
		s.Text = Snippet(s.Pos, s.End);
		return s;
	}

	string Snippet(int from, int to) { var s = sql.Substring(from, Math.Min(to, sql.Length) - from).Trim(); s = string.Join(" ", s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); return s.Length > 200 ? s.Substring(0, 200) + "..." : s; }

	Stmt StatementBody()
	{
		var c = Cur;
		if (c.Is("begin"))
		{
			p++;
			// BEGIN TRANSACTION, BEGIN TRY and BEGIN CATCH fail with error 102 here, while SQL
			// Server runs them.
			if (Cur.Is("tran", "transaction", "try", "catch", "distributed")) throw Syntax();
			var b = new Block();
			while (!Cur.Is("end")) { if (Cur.Kind == Tok.End) throw Syntax(); if (!Skip(";")) b.Body.Add(Statement()); }
			p++;
			return b;
		}
		if (c.Is("declare"))
		{
			p++;
			var d = new Declare();
			do
			{
				if (Cur.Kind != Tok.Var) throw Syntax();
				string name = Next().Text.ToLowerInvariant();
				SkipKw("as");
				// Table and cursor variables fail here, while SQL Server accepts DECLARE @t TABLE
				// and cursor declarations.
				if (Cur.Is("table", "cursor")) throw Syntax();
				var type = DataType();
				d.Vars.Add((name, type, Skip("=") ? Expression() : null));
			} while (Skip(","));
			return d;
		}
		if (c.Is("set"))
		{
			p++;
			if (Cur.Kind == Tok.Var)
			{
				string name = Next().Text.ToLowerInvariant();
				Expect("=");
				return new SetVar { Name = name, E = Expression() };
			}
			if (Cur.Is("nocount")) { p++; bool on = Cur.Is("on"); if (!SkipKw("on", "off")) throw Syntax(); return new SetOption { Option = "nocount", On = on }; }
			// Only SET NOCOUNT and variable assignment are read; SQL Server's other SET options,
			// such as XACT_ABORT, fail here with error 102.
			throw Syntax();
		}
		if (c.Is("if"))
		{
			p++;
			var s = new If { Cond = Expression(), Then = Statement() };
			Skip(";");
			if (SkipKw("else")) s.Else = Statement();
			return s;
		}
		if (c.Is("while")) { p++; return new While { Cond = Expression(), Body = Statement() }; }
		if (c.Is("break", "continue")) { p++; return new Jump { Kind = c.Text.ToLowerInvariant() }; }
		if (c.Is("return"))
		{
			p++;
			var r = new Return();
			if (Cur.Kind != Tok.End && !Cur.IsOp(";") && !Cur.Is("end", "else") && !StartsStatement()) r.E = Expression();
			return r;
		}
		if (c.Is("exec", "execute")) { p++; return ExecBody(); }
		if (c.Is("select")) return new SelectStmt { Q = Query() };
		if (c.Is("insert"))
		{
			p++;
			SkipKw("into");
			var s = new Insert { Table = ObjectName() };
			if (Cur.IsOp("(") && !Peek().Is("select")) { p++; s.Cols = new(); do s.Cols.Add(Ident()); while (Skip(",")); Expect(")"); }
			if (SkipKw("values"))
			{
				s.Rows = new();
				do { Expect("("); var row = new List<Expr>(); do row.Add(Expression()); while (Skip(",")); Expect(")"); s.Rows.Add(row); } while (Skip(","));
			}
			else if (Cur.Is("select") || (Cur.IsOp("(") && Peek().Is("select"))) s.Q = Query();
			else throw Syntax();
			return s;
		}
		if (c.Is("update"))
		{
			p++;
			var s = new Update { Table = ObjectName() };
			ExpectKw("set");
			do
			{
				string col = Ident();
				if (Skip(".")) col = Ident();
				Expect("=");
				s.Sets.Add((col, Expression()));
			} while (Skip(","));
			if (SkipKw("where")) s.Where = Expression();
			return s;
		}
		if (c.Is("delete"))
		{
			p++;
			SkipKw("from");
			var s = new Delete { Table = ObjectName() };
			if (SkipKw("where")) s.Where = Expression();
			return s;
		}
		if (c.Is("create"))
		{
			p++;
			if (SkipKw("table")) return CreateTableBody();
			if (SkipKw("procedure", "proc")) return RoutineBody("P");
			if (SkipKw("function")) return RoutineBody("FN");
			if (SkipKw("view")) { var v = new CreateRoutine { Kind = "V", Name = ObjectName() }; ExpectKw("as"); v.Query = Query(); return v; }
			throw Syntax();
		}
		// ALTER, DROP, MERGE, TRUNCATE, THROW, RAISERROR and WITH common table expressions all end
		// here in error 102, while SQL Server runs them.
		throw Syntax();
	}

	bool StartsStatement() => Cur.Is("select", "insert", "update", "delete", "declare", "set", "if", "while", "begin", "return", "exec", "execute", "create", "break", "continue");

	Stmt ExecBody()
	{
		var s = new Exec();
		if (Cur.Kind == Tok.Var && Peek().IsOp("=")) { s.ReturnVar = Next().Text.ToLowerInvariant(); p++; }
		s.Proc = ObjectName();
		if (Cur.Kind == Tok.End || Cur.IsOp(";") || StartsStatement() || Cur.Is("end", "else")) return s;
		do
		{
			var a = new ExecArg();
			if (Cur.Kind == Tok.Var && Peek().IsOp("=")) { a.Name = Next().Text.ToLowerInvariant(); p++; }
			if (SkipKw("default")) a.Default = true; else a.E = Expression();
			if (SkipKw("output", "out")) a.Output = true;
			s.Args.Add(a);
		} while (Skip(","));
		return s;
	}

	Stmt CreateTableBody()
	{
		var s = new CreateTable { Name = ObjectName() };
		Expect("(");
		do
		{
			if (Cur.Is("constraint")) { p += 2; }
			if (Cur.Is("primary", "unique", "foreign"))
			{
				string kind = Next().Text.ToLowerInvariant();
				if (kind != "unique") ExpectKw("key");
				SkipKw("clustered", "nonclustered");
				var cols = new List<string>();
				Expect("(");
				do { cols.Add(Ident()); SkipKw("asc", "desc"); } while (Skip(","));
				Expect(")");
				// Foreign keys, here and in column REFERENCES clauses, are read and dropped, so
				// nothing checks them as SQL Server does.
				if (kind == "foreign") { ExpectKw("references"); ObjectName(); if (Skip("(")) { do Ident(); while (Skip(",")); Expect(")"); } }
				else s.Keys.Add((kind, cols));
				continue;
			}
			var c = new ColumnDef { Name = Ident(), Type = DataType() };
			while (true)
			{
				if (SkipKw("identity"))
				{
					c.Identity = true;
					if (Skip("(")) { c.Seed = long.Parse(Next().Text); Expect(","); if (Next().Text != "1") throw new SqlError(102, "The stand-in runs IDENTITY columns with an increment of 1 only."); Expect(")"); }
				}
				else if (SkipKw("not")) { ExpectKw("null"); c.NotNull = true; }
				else if (SkipKw("null")) { }
				else if (SkipKw("constraint")) Ident();
				else if (SkipKw("default")) c.Default = Expression();
				else if (SkipKw("primary")) { ExpectKw("key"); SkipKw("clustered", "nonclustered"); c.PrimaryKey = true; }
				else if (SkipKw("unique")) { SkipKw("clustered", "nonclustered"); c.Unique = true; }
				else if (SkipKw("references")) { ObjectName(); if (Skip("(")) { Ident(); Expect(")"); } }
				else break;
			}
			s.Cols.Add(c);
		} while (Skip(","));
		Expect(")");
		return s;
	}

	List<Param> Params(bool routine)
	{
		var list = new List<Param>();
		if (Cur.Kind != Tok.Var) return list;
		do
		{
			if (Cur.Kind != Tok.Var) throw Syntax();
			var prm = new Param { Name = Next().Text.ToLowerInvariant() };
			SkipKw("as");
			prm.Type = DataType();
			if (routine && Skip("=")) prm.Default = Expression();
			if (SkipKw("output", "out")) prm.Output = true;
			SkipKw("readonly");
			list.Add(prm);
		} while (Skip(","));
		return list;
	}

	Stmt RoutineBody(string kind)
	{
		var s = new CreateRoutine { Kind = kind, Name = ObjectName() };
		bool paren = Skip("(");
		s.Params = Params(true);
		if (paren) Expect(")");
		if (kind == "FN")
		{
			ExpectKw("returns");
			if (SkipKw("table"))
			{
				s.Kind = "IF";
				SkipKw("as");
				ExpectKw("return");
				bool par = Cur.IsOp("(") && Peek().Is("select");
				if (par) p++;
				s.Query = Query();
				if (par) Expect(")");
				return s;
			}
			s.Returns = DataType();
		}
		ExpectKw("as");
		s.Body = new();
		while (Skip(";") || Cur.Kind != Tok.End) { if (Cur.Kind != Tok.End) s.Body.Add(Statement()); }
		return s;
	}

	SqlType DataType(int defaultLength = 1)
	{
		string name = Ident();
		string a1 = null, a2 = null;
		if (Skip("("))
		{
			a1 = Next().Text;
			if (Skip(",")) a2 = Next().Text;
			Expect(")");
		}
		return SqlType.FromName(name, a1, a2, defaultLength);
	}

	// ---- queries ----

	// A SELECT, or SELECTs joined by UNION [ALL]: the first holds the others, and the ORDER BY and OFFSET written after the
	// last, which sort and page the whole union.
	public Select Query()
	{
		var q = Member(out bool paren);
		if (!Cur.Is("union")) return q;
		if (paren) q = new Select { Items = { new SelItem { Star = true } }, From = { new DerivedSrc { Q = q, Alias = "__union" } } };
		var last = q;
		while (SkipKw("union"))
		{
			if (!paren && (last.OrderBy.Count > 0 || last.Offset != null)) throw Syntax();
			bool all = SkipKw("all");
			last = Member(out paren);
			q.Union.Add((last, all));
		}
		if (paren) OrderOffset(q);
		else
		{
			(q.OrderBy, q.Offset, q.Fetch) = (last.OrderBy, last.Offset, last.Fetch);
			(last.OrderBy, last.Offset, last.Fetch) = (new(), null, null);
		}
		return q;
	}

	Select Member(out bool paren)
	{
		paren = Skip("(");
		if (paren) { var inner = Query(); Expect(")"); return inner; }
		ExpectKw("select");
		var q = new Select { Distinct = SkipKw("distinct") };
		SkipKw("all");
		if (SkipKw("top"))
		{
			if (Skip("(")) { q.Top = Expression(); Expect(")"); } else q.Top = Primary();
			// TOP with PERCENT or WITH TIES fails here; SQL Server supports both.
			if (Cur.Is("percent", "with")) throw Syntax();
		}
		do q.Items.Add(SelectItem()); while (Skip(","));
		if (SkipKw("from")) do q.From.Add(JoinedSource()); while (Skip(","));
		if (SkipKw("where")) q.Where = Expression();
		if (SkipKw("group")) { ExpectKw("by"); do q.GroupBy.Add(Expression()); while (Skip(",")); }
		if (SkipKw("having")) q.Having = Expression();
		OrderOffset(q);
		// INTERSECT, EXCEPT, FOR XML or JSON and OPTION hints fail here, though SQL Server accepts
		// them.
		if (Cur.Is("intersect", "except", "for", "option")) throw Syntax();
		return q;
	}

	void OrderOffset(Select q)
	{
		if (!SkipKw("order")) return;
		ExpectKw("by");
		q.OrderBy = OrderItems();
		if (SkipKw("offset"))
		{
			q.Offset = Expression();
			if (!SkipKw("rows", "row")) throw Syntax();
			if (SkipKw("fetch"))
			{
				if (!SkipKw("next", "first")) throw Syntax();
				q.Fetch = Expression();
				if (!SkipKw("rows", "row")) throw Syntax();
				ExpectKw("only");
			}
		}
	}

	List<(Expr, bool)> OrderItems()
	{
		var list = new List<(Expr, bool)>();
		do { var e = Expression(); bool desc = Cur.Is("desc"); SkipKw("asc", "desc"); list.Add((e, desc)); } while (Skip(","));
		return list;
	}

	SelItem SelectItem()
	{
		if (Skip("*")) return new SelItem { Star = true };
		if (Cur.Kind == Tok.Ident && Peek().IsOp(".") && Peek(2).IsOp("*")) { var q = Next().Text; p += 2; return new SelItem { Star = true, StarOf = q }; }
		if (Cur.Kind == Tok.Var && Peek().IsOp("=")) { var v = Next().Text.ToLowerInvariant(); p++; return new SelItem { AssignVar = v, E = Expression() }; }
		if (Cur.Kind == Tok.Ident && !Reserved.Contains(Cur.Text) && Peek().IsOp("=")) { var a = Next().Text; p++; return new SelItem { Alias = a, E = Expression() }; }
		var it = new SelItem { E = Expression() };
		if (SkipKw("as")) it.Alias = Cur.Kind == Tok.String ? Next().Text : Ident();
		else if (Cur.Kind == Tok.String || (Cur.Kind == Tok.Ident && (Cur.Quoted || !Reserved.Contains(Cur.Text)))) it.Alias = Next().Text;
		return it;
	}

	Source JoinedSource()
	{
		var s = PrimarySource();
		while (true)
		{
			string kind;
			if (SkipKw("join")) kind = "INNER";
			else if (Cur.Is("inner") && Peek().Is("join")) { p += 2; kind = "INNER"; }
			else if (Cur.Is("left")) { p++; SkipKw("outer"); ExpectKw("join"); kind = "LEFT"; }
			else if (Cur.Is("cross") && Peek().Is("join")) { p += 2; kind = "CROSS"; }
			else if (Cur.Is("right", "full", "cross", "outer")) throw Syntax();
			else return s;
			var j = new JoinSrc { L = s, R = PrimarySource(), Kind = kind };
			if (kind != "CROSS") { ExpectKw("on"); j.On = Expression(); }
			s = j;
		}
	}

	Source PrimarySource()
	{
		Source s;
		if (Cur.IsOp("("))
		{
			if (!Peek().Is("select")) throw Syntax();
			p++;
			s = new DerivedSrc { Q = Query() };
			Expect(")");
		}
		else
		{
			string name = ObjectName();
			if (Skip("("))
			{
				var args = new List<Expr>();
				if (!Cur.IsOp(")")) do args.Add(Expression()); while (Skip(","));
				Expect(")");
				s = new FuncSrc { Name = name, Args = args };
			}
			else s = new TableSrc { Name = name };
		}
		SkipKw("as");
		if (Cur.Kind == Tok.Ident && (Cur.Quoted || !Reserved.Contains(Cur.Text))) s.Alias = Next().Text;
		if (s is DerivedSrc && s.Alias == null) throw Syntax();
		// Table hints such as WITH (NOLOCK) fail here, while SQL Server accepts them.
		if (Cur.Is("with") && Peek().IsOp("(")) throw Syntax();
		return s;
	}

	// ---- expressions ----

	public Expr Expression() => Or();

	Expr Or() { var l = And(); while (SkipKw("or")) l = new Binary { Op = "OR", L = l, R = And() }; return l; }
	Expr And() { var l = Not(); while (SkipKw("and")) l = new Binary { Op = "AND", L = l, R = Not() }; return l; }
	Expr Not() => SkipKw("not") ? new Unary { Op = "NOT", E = Not() } : Predicate();

	Expr Predicate()
	{
		if (SkipKw("exists")) { Expect("("); var q = Query(); Expect(")"); return new Exists { Q = q }; }
		var l = Additive();
		if (Cur.Kind == Tok.Op && Cur.Text is "=" or "<>" or "!=" or "<" or ">" or "<=" or ">=" or "!<" or "!>")
			return new Binary { Op = Next().Text, L = l, R = Additive() };
		if (Cur.Is("is")) { p++; bool not = SkipKw("not"); ExpectKw("null"); return new IsNullE { E = l, Not = not }; }
		bool neg = false;
		if (Cur.Is("not") && Peek().Is("in", "like", "between")) { p++; neg = true; }
		if (SkipKw("in"))
		{
			Expect("(");
			var e = new InE { E = l, Not = neg };
			if (Cur.Is("select")) e.Q = Query(); else { e.List = new(); do e.List.Add(Expression()); while (Skip(",")); }
			Expect(")");
			return e;
		}
		if (SkipKw("like")) { var e = new LikeE { E = l, Pattern = Additive(), Not = neg }; if (SkipKw("escape")) e.Escape = Additive(); return e; }
		if (SkipKw("between")) { var lo = Additive(); ExpectKw("and"); return new Between { E = l, Lo = lo, Hi = Additive(), Not = neg }; }
		if (neg) throw Syntax();
		return l;
	}

	Expr Additive()
	{
		var l = Multiplicative();
		while (Cur.Kind == Tok.Op && Cur.Text is "+" or "-" or "&" or "|" or "^") l = new Binary { Op = Next().Text, L = l, R = Multiplicative() };
		return l;
	}

	Expr Multiplicative()
	{
		var l = UnaryExpr();
		while (Cur.Kind == Tok.Op && Cur.Text is "*" or "/" or "%") l = new Binary { Op = Next().Text, L = l, R = UnaryExpr() };
		return l;
	}

	Expr UnaryExpr()
	{
		if (Cur.Kind == Tok.Op && Cur.Text is "-" or "+" or "~")
		{
			string op = Next().Text;
			var e = UnaryExpr();
			if (op == "-" && e is Lit { Value: long or double or decimal } lit) return Parser.Literal("-" + lit.Text);
			return new Unary { Op = op, E = e };
		}
		return Primary();
	}

	public static Lit Literal(string text)
	{
		var ci = System.Globalization.CultureInfo.InvariantCulture;
		if (text.Contains('e') || text.Contains('E')) return new Lit { Value = double.Parse(text, ci), Type = SqlType.Float, Text = text };
		if (text.Contains('.'))
		{
			int scale = text.Length - text.IndexOf('.') - 1;
			// The value is parsed as a double rather than kept as the exact decimal SQL Server
			// uses, so a literal like 0.1 is not held exactly.
			return new Lit { Value = double.Parse(text, ci), Type = new SqlType("decimal", 0, Math.Max(text.Replace("-", "").Length - 1, scale), scale), Text = text };
		}
		long v = long.Parse(text, ci);
		// SQL Server types an integer literal outside the int range as numeric with as many digits
		// as it has, e.g. 3000000000 as numeric(10,0); here such a literal is decimal(19,0).
		return new Lit { Value = v, Type = v is >= int.MinValue and <= int.MaxValue ? SqlType.Int : new SqlType("decimal", 0, 19, 0), Text = text };
	}

	Expr Primary()
	{
		var c = Cur;
		switch (c.Kind)
		{
			case Tok.Number: p++; return Literal(c.Text);
			case Tok.String: p++; return new Lit { Value = c.Text, Type = new SqlType(c.Unicode ? "nvarchar" : "varchar", Math.Max(1, c.Text.Length)) };
			case Tok.Binary: p++; return new Lit { Value = Convert.FromHexString(c.Text.Length % 2 == 1 ? "0" + c.Text : c.Text), Type = new SqlType("varbinary", Math.Max(1, c.Text.Length / 2)) };
			case Tok.Var: p++; return new VarRef { Name = c.Text.ToLowerInvariant() };
		}
		if (c.IsOp("("))
		{
			p++;
			Expr e = Cur.Is("select") ? new SubQ { Q = Query() } : Expression();
			Expect(")");
			return e;
		}
		if (c.Kind != Tok.Ident) throw Syntax();
		if (c.Is("null")) { p++; return new Lit(); }
		if (c.Is("case"))
		{
			p++;
			var e = new CaseE();
			if (!Cur.Is("when")) e.Operand = Expression();
			while (SkipKw("when")) { var w = Expression(); ExpectKw("then"); e.Whens.Add((w, Expression())); }
			if (SkipKw("else")) e.Else = Expression();
			ExpectKw("end");
			return e;
		}
		if (c.Is("cast", "try_cast") && Peek().IsOp("("))
		{
			p += 2;
			var e = Expression();
			ExpectKw("as");
			var type = DataType(30);
			Expect(")");
			return new CastE { E = e, Type = type, Try = c.Is("try_cast") };
		}
		if (c.Is("convert", "try_convert") && Peek().IsOp("("))
		{
			p += 2;
			var type = DataType(30);
			Expect(",");
			var e = Expression();
			// The style argument of CONVERT is read and dropped, whereas SQL Server uses it to
			// pick date and number formats.
			if (Skip(",")) Expression();
			Expect(")");
			return new CastE { E = e, Type = type, Try = c.Is("try_convert") };
		}
		if (!c.Quoted && Reserved.Contains(c.Text)) throw Syntax();
		var parts = new List<string> { Next().Text };
		while (Cur.IsOp(".") && Peek().Kind == Tok.Ident) { p++; parts.Add(Next().Text); }
		if (Skip("("))
		{
			var f = new Func { Name = parts[^1].ToLowerInvariant(), Schema = parts.Count > 1 ? parts[^2] : null };
			if (f.Schema == null && f.Name is "dateadd" or "datediff" or "datepart") { f.DatePart = Ident().ToLowerInvariant(); Expect(","); }
			if (Skip("*")) f.Star = true;
			else if (!Cur.IsOp(")"))
			{
				f.Distinct = SkipKw("distinct");
				do f.Args.Add(Expression()); while (Skip(","));
			}
			Expect(")");
			if (SkipKw("over"))
			{
				// OVER accepts only ORDER BY here; PARTITION BY and window frames fail, while SQL
				// Server supports them.
				Expect("(");
				ExpectKw("order");
				ExpectKw("by");
				f.Over = OrderItems();
				Expect(")");
			}
			return f;
		}
		return new Col { Name = parts[^1], Qualifier = parts.Count > 1 ? parts[^2] : null };
	}
}
