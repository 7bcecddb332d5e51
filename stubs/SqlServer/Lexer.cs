// A stand-in for SQL Server: splits T-SQL text into tokens.
using System.Text;

namespace SqlServerStandIn;

enum Tok { Ident, Var, Number, String, Binary, Op, End }

sealed record Token(Tok Kind, string Text, int Pos, bool Quoted = false, bool Unicode = false)
{
	// Keyword test: an unquoted identifier whose text is one of the given words.
	public bool Is(params string[] words) => Kind == Tok.Ident && !Quoted && words.Any(w => w.Equals(Text, StringComparison.OrdinalIgnoreCase));
	public bool IsOp(string op) => Kind == Tok.Op && Text == op;
}

static class Lexer
{
	public static List<Token> Lex(string sql)
	{
		var list = new List<Token>();
		int i = 0, n = sql.Length;
		while (i < n)
		{
			char c = sql[i];
			if (char.IsWhiteSpace(c)) { i++; continue; }
			if (c == '-' && i + 1 < n && sql[i + 1] == '-') { while (i < n && sql[i] != '\n') i++; continue; }
			if (c == '/' && i + 1 < n && sql[i + 1] == '*')
			{
				int depth = 0;
				do
				{
					if (sql[i] == '/' && i + 1 < n && sql[i + 1] == '*') { depth++; i += 2; }
					else if (sql[i] == '*' && i + 1 < n && sql[i + 1] == '/') { depth--; i += 2; }
					else i++;
				} while (depth > 0 && i < n);
				continue;
			}
			int start = i;
			if ((c == 'N' || c == 'n') && i + 1 < n && sql[i + 1] == '\'') { list.Add(new Token(Tok.String, ReadQuoted(sql, ref i, 1, '\''), start, false, true)); continue; }
			if (c == '\'') { list.Add(new Token(Tok.String, ReadQuoted(sql, ref i, 0, '\''), start)); continue; }
			if (c == '[') { list.Add(new Token(Tok.Ident, ReadQuoted(sql, ref i, 0, ']'), start, true)); continue; }
			if (c == '"') { list.Add(new Token(Tok.Ident, ReadQuoted(sql, ref i, 0, '"'), start, true)); continue; }
			if (c == '0' && i + 1 < n && (sql[i + 1] == 'x' || sql[i + 1] == 'X'))
			{
				i += 2;
				while (i < n && Uri.IsHexDigit(sql[i])) i++;
				list.Add(new Token(Tok.Binary, sql.Substring(start + 2, i - start - 2), start));
				continue;
			}
			if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(sql[i + 1])))
			{
				while (i < n && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
				if (i < n && (sql[i] == 'e' || sql[i] == 'E'))
				{
					i++;
					if (i < n && (sql[i] == '+' || sql[i] == '-')) i++;
					while (i < n && char.IsDigit(sql[i])) i++;
				}
				list.Add(new Token(Tok.Number, sql.Substring(start, i - start), start));
				continue;
			}
			if (c == '@' || c == '#' || c == '_' || char.IsLetter(c))
			{
				i++;
				while (i < n && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
				string text = sql.Substring(start, i - start);
				list.Add(new Token(c == '@' ? Tok.Var : Tok.Ident, text, start));
				continue;
			}
			string two = i + 1 < n ? sql.Substring(i, 2) : "";
			if (two is "<>" or "!=" or "<=" or ">=" or "!<" or "!>") { list.Add(new Token(Tok.Op, two, start)); i += 2; continue; }
			if ("=<>+-*/%&|^~(),.;".IndexOf(c) >= 0) { list.Add(new Token(Tok.Op, c.ToString(), start)); i++; continue; }
			// A money literal such as $5 fails here with error 102, while SQL Server reads it as a
			// money constant.
			throw new SqlError(102, $"Incorrect syntax near '{c}'.");
		}
		list.Add(new Token(Tok.End, "", n));
		return list;
	}

	static string ReadQuoted(string sql, ref int i, int skip, char close)
	{
		i += skip + 1;
		var sb = new StringBuilder();
		while (true)
		{
			if (i >= sql.Length) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
			char c = sql[i++];
			if (c == close)
			{
				if (i < sql.Length && sql[i] == close) { sb.Append(c); i++; continue; }
				return sb.ToString();
			}
			sb.Append(c);
		}
	}

	// Splits a script into batches at lines holding only GO.
	public static IEnumerable<string> Batches(string script)
	{
		var sb = new StringBuilder();
		foreach (var line in script.Replace("\r\n", "\n").Split('\n'))
		{
			// A line such as GO 2 is kept as batch text here, while sqlcmd and SSMS take it as a
			// separator that runs the batch twice.
			if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase)) { if (sb.ToString().Trim().Length > 0) yield return sb.ToString(); sb.Clear(); }
			else sb.Append(line).Append('\n');
		}
		if (sb.ToString().Trim().Length > 0) yield return sb.ToString();
	}
}
