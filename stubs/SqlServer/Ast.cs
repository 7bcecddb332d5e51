// A stand-in for SQL Server: the syntax tree of the T-SQL it runs.
namespace SqlServerStandIn;

abstract class Expr { }
sealed class Lit : Expr { public object Value; public SqlType Type; public string Text; }
sealed class Col : Expr { public string Qualifier, Name; }
sealed class VarRef : Expr { public string Name; }
sealed class Unary : Expr { public string Op; public Expr E; }
sealed class Binary : Expr { public string Op; public Expr L, R; }
sealed class Func : Expr { public string Schema, Name, DatePart; public List<Expr> Args = new(); public bool Star, Distinct; public List<(Expr E, bool Desc)> Over; }
sealed class CastE : Expr { public Expr E; public SqlType Type; public bool Try; }
sealed class CaseE : Expr { public Expr Operand, Else; public List<(Expr When, Expr Then)> Whens = new(); }
sealed class SubQ : Expr { public Select Q; }
sealed class Exists : Expr { public Select Q; }
sealed class InE : Expr { public Expr E; public List<Expr> List; public Select Q; public bool Not; }
sealed class Between : Expr { public Expr E, Lo, Hi; public bool Not; }
sealed class LikeE : Expr { public Expr E, Pattern, Escape; public bool Not; }
sealed class IsNullE : Expr { public Expr E; public bool Not; }

sealed class SelItem { public Expr E; public string Alias, AssignVar, StarOf; public bool Star; }
sealed class Select
{
	public bool Distinct;
	public Expr Top, Where, Having, Offset, Fetch;
	public List<SelItem> Items = new();
	public List<Source> From = new();
	public List<Expr> GroupBy = new();
	public List<(Expr E, bool Desc)> OrderBy = new();
	public List<(Select Q, bool All)> Union = new();    // the SELECTs joined to this one by UNION [ALL]
}

abstract class Source { public string Alias; }
sealed class TableSrc : Source { public string Name; }
sealed class DerivedSrc : Source { public Select Q; }
sealed class FuncSrc : Source { public string Name; public List<Expr> Args; }
sealed class JoinSrc : Source { public Source L, R; public string Kind; public Expr On; }

abstract class Stmt { public int Pos, End; public string Text; }
sealed class Block : Stmt { public List<Stmt> Body = new(); }
sealed class Declare : Stmt { public List<(string Name, SqlType Type, Expr Init)> Vars = new(); }
sealed class SetVar : Stmt { public string Name; public Expr E; }
sealed class SetOption : Stmt { public string Option; public bool On; }
sealed class If : Stmt { public Expr Cond; public Stmt Then, Else; }
sealed class While : Stmt { public Expr Cond; public Stmt Body; }
sealed class Jump : Stmt { public string Kind; }
sealed class Return : Stmt { public Expr E; }
sealed class ExecArg { public string Name; public Expr E; public bool Output, Default; }
sealed class Exec : Stmt { public string ReturnVar, Proc; public List<ExecArg> Args = new(); }
sealed class SelectStmt : Stmt { public Select Q; }
sealed class Insert : Stmt { public string Table; public List<string> Cols; public List<List<Expr>> Rows; public Select Q; }
sealed class Update : Stmt { public string Table; public List<(string Col, Expr E)> Sets = new(); public Expr Where; }
sealed class Delete : Stmt { public string Table; public Expr Where; }

/// <summary>
/// Seed defaults to 1, as for a SQL Server IDENTITY, but the stub has no increment, which SQL
/// Server lets a column set.
/// </summary>
sealed class ColumnDef { public string Name; public SqlType Type; public bool Identity, NotNull, PrimaryKey, Unique; public long Seed = 1; public Expr Default; }
sealed class CreateTable : Stmt { public string Name; public List<ColumnDef> Cols = new(); public List<(string Kind, List<string> Cols)> Keys = new(); }
sealed class Param { public string Name; public SqlType Type; public Expr Default; public bool Output; }
sealed class CreateRoutine : Stmt
{
	/// <summary>
	/// SQL Server also has multi-statement table-valued functions (TF) and triggers (TR), which
	/// this stub has no Kind for.
	/// </summary>
	public string Kind, Name;           // Kind: P (procedure), FN (scalar function), IF (inline table-valued function), V (view)
	public List<Param> Params = new();
	public SqlType Returns;
	public List<Stmt> Body;
	public Select Query;
}
