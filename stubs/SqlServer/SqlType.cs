// A stand-in for SQL Server: the declared SQL types, and the conversion of values to them.
// Values are kept in SQLite's forms: integers and bit as long, float/real/decimal/money as double,
// strings, datetimes as 'yyyy-MM-dd HH:mm:ss.fff' text, uniqueidentifiers as lower-case text, binary as byte[].
using System.Globalization;

namespace SqlServerStandIn;

sealed class SqlError : Exception
{
	public int Number, Class, Line;
	public string Proc = "";
	public SqlError(int number, string message, int cls = 16) : base(message) { Number = number; Class = cls; }
}

sealed record SqlType(string Name, int Length = 0, int Precision = 0, int Scale = 0)
{
	public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
	public static readonly SqlType Int = new("int"), BigInt = new("bigint"), Bit = new("bit"), Float = new("float"),
		DateTime = new("datetime"), Guid = new("uniqueidentifier"), NVarCharMax = new("nvarchar", -1), VarBinaryMax = new("varbinary", -1);
	public static SqlType NVarChar(int len) => new("nvarchar", len);

	public bool IsInteger => Name is "int" or "bigint" or "smallint" or "tinyint" or "bit";
	public bool IsExact => Name is "decimal" or "numeric" or "money" or "smallmoney";
	public bool IsNumeric => IsInteger || IsExact || Name is "float" or "real";
	public bool IsString => Name is "nvarchar" or "varchar" or "nchar" or "char" or "ntext" or "text";
	public bool IsDate => Name is "datetime" or "datetime2" or "date" or "smalldatetime";
	public bool IsBinary => Name is "varbinary" or "binary" or "image";

	static readonly string[] Known = { "int", "bigint", "smallint", "tinyint", "bit", "decimal", "numeric", "money", "smallmoney", "float", "real",
		"nvarchar", "varchar", "nchar", "char", "ntext", "text", "datetime", "datetime2", "date", "smalldatetime", "uniqueidentifier", "varbinary", "binary", "image" };

	// Data type precedence of SQL Server (higher wins when two types meet in an expression).
	public int Rank => Name switch
	{
		"datetime" or "datetime2" or "smalldatetime" or "date" => 20, "float" => 19, "real" => 18, "decimal" or "numeric" => 17,
		"money" or "smallmoney" => 16, "bigint" => 15, "int" => 14, "smallint" => 13, "tinyint" => 12, "bit" => 11,
		"uniqueidentifier" => 9, "ntext" => 8, "text" => 7, "nvarchar" => 6, "nchar" => 5, "varchar" => 4, "char" => 3, _ => 1
	};

	public static SqlType Higher(SqlType a, SqlType b) => a == null ? b : b == null ? a : (b.Rank > a.Rank ? b : a);

	public override string ToString() => Name + (Length == -1 ? "(max)" : Length > 0 ? $"({Length})" : Precision > 0 ? $"({Precision},{Scale})" : "");

	// Converts a value (SQLite's or a client's) to this type's storage form; null stays null.
	public object Coerce(object v)
	{
		if (v == null || v is DBNull) return null;
		try
		{
			if (IsInteger)
			{
				// A string with a fraction, such as '2.7', is truncated to 2 here, while SQL
				// Server gives a conversion error for it.
				long l = v switch
				{
					bool b => b ? 1 : 0, string s when Name == "bit" && bool.TryParse(s, out var b2) => b2 ? 1 : 0,
					string s => (long)decimal.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture),
					double d => (long)Math.Truncate(d), _ => Convert.ToInt64(v, CultureInfo.InvariantCulture)
				};
				// No range check is made for the named size, so 300 stays 300 as tinyint, where
				// SQL Server raises an arithmetic overflow.
				return Name == "bit" ? (l != 0 ? 1L : 0L) : l;
			}
			// decimal, numeric and money become double here and so lose exactness, while SQL
			// Server keeps them exact.
			if (IsNumeric) return v is string s ? double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture) : Convert.ToDouble(v, CultureInfo.InvariantCulture);
			if (IsString) return ToText(v);
			// Milliseconds are kept as given, while SQL Server's datetime rounds them to .000,
			// .003 or .007, and datetime2's finer digits are dropped here.
			if (IsDate) return ToDateTime(v).ToString(DateFormat, CultureInfo.InvariantCulture);
			if (Name == "uniqueidentifier") return v is byte[] gb ? new System.Guid(gb).ToString() : System.Guid.Parse(v.ToString().Trim()).ToString();
			if (IsBinary) return v is byte[] ? v : v is string bs ? System.Text.Encoding.Unicode.GetBytes(bs) : BitConverter.GetBytes(Convert.ToInt64(v));
		}
		catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException)
		{
			throw new SqlError(245, $"Conversion failed when converting the value '{v}' to data type {Name}.");
		}
		return v;
	}

	string ToText(object v)
	{
		string s = v switch
		{
			byte[] b => System.Text.Encoding.Unicode.GetString(b), double d => d.ToString(CultureInfo.InvariantCulture),
			System.DateTime dt => dt.ToString(DateFormat, CultureInfo.InvariantCulture), System.Guid g => g.ToString(), bool b => b ? "1" : "0",
			_ => Convert.ToString(v, CultureInfo.InvariantCulture)
		};
		return Length > 0 && s.Length > Length ? s.Substring(0, Length) : s;
	}

	// SQL Server's unseparated date forms, which System.DateTime.Parse does not read: '20240131', '20240131 14:30'...
	static readonly string[] UnseparatedFormats = { "yyyyMMdd", "yyyyMMdd HH:mm", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff" };

	public static System.DateTime ToDateTime(object v) => v switch
	{
		System.DateTime d => d,
		string s => System.DateTime.TryParseExact(s.Trim(), UnseparatedFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : System.DateTime.Parse(s, CultureInfo.InvariantCulture),
		double d => new System.DateTime(1900, 1, 1).AddDays(d),
		long l => new System.DateTime(1900, 1, 1).AddDays(l),
		_ => throw new FormatException()
	};

	// Reads a type name as written in T-SQL: int, nvarchar(50), nvarchar(max), decimal(18,2)...
	public static SqlType FromName(string name, string a1 = null, string a2 = null, int defaultLength = 1)
	{
		name = name.ToLowerInvariant();
		if (name == "integer") name = "int";
		if (name == "sysname") return NVarChar(128);
		if (Array.IndexOf(Known, name) < 0) throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {name}.");
		int len = a1 == null ? 0 : a1.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(a1);
		if (name is "decimal" or "numeric") return new SqlType(name, 0, a1 == null ? 18 : len, a2 == null ? 0 : int.Parse(a2));
		if (name is "nvarchar" or "varchar" or "nchar" or "char" or "varbinary" or "binary") return new SqlType(name, a1 == null ? defaultLength : len);
		if (name is "ntext" or "text" or "image") return new SqlType(name, -1);
		return new SqlType(name);
	}
}
