// A stand-in for SQL Server: the TDS 7.4 protocol, as SqlClient speaks it (no encryption), one thread per connection,
// with MARS (the SMP sessions of one connection share its database session and are served in turn).
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsReader
{
	readonly byte[] b;
	int p;
	public TdsReader(byte[] b, int start = 0) { this.b = b; p = start; }
	public bool End => p >= b.Length;
	public byte Peek => b[p];
	public byte U8() => b[p++];
	public ushort U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(p)); p += 2; return v; }
	public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(p)); p += 4; return v; }
	public long I64() { var v = BinaryPrimitives.ReadInt64LittleEndian(b.AsSpan(p)); p += 8; return v; }
	public byte[] Bytes(int n) { var v = b.AsSpan(p, n).ToArray(); p += n; return v; }
	public string Chars(int n) => Encoding.Unicode.GetString(Bytes(2 * n));
	public string BVarchar() => Chars(U8());

	// The ALL_HEADERS block before a SQLBatch, an RPC or a transaction manager request.
	public void SkipAllHeaders() { int len = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(p)); p += len; }

	// A partially length-prefixed value: total length, then chunks up to a zero-length one.
	public byte[] Plp()
	{
		if ((ulong)I64() == ulong.MaxValue) return null;
		var ms = new MemoryStream();
		for (int n = I32(); n != 0; n = I32()) ms.Write(Bytes(n));
		return ms.ToArray();
	}

	// TYPE_INFO and value of an RPC parameter, given back in the forms the engine keeps (see SqlType.cs).
	public object Value()
	{
		byte code = U8();
		long Int(int n) => n switch { 1 => U8(), 2 => (short)U16(), 4 => I32(), _ => I64() };
		object Money(int n) => n switch { 0 => null, 4 => I32() / 10000.0, _ => ((long)I32() << 32 | (uint)I32()) / 10000.0 };
		object Date(int n) => n switch
		{
			0 => null,
			4 => Text(new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16())),
			_ => Text(new DateTime(1900, 1, 1).AddDays(I32()).AddTicks((long)Math.Round((uint)I32() * (TimeSpan.TicksPerSecond / 300.0))))
		};
		switch (code)
		{
			case 0x1F: return null;
			case 0x30: return Int(1);
			case 0x32: return Int(1);
			case 0x34: return Int(2);
			case 0x38: return Int(4);
			case 0x7F: return Int(8);
			case 0x3B: return (double)BitConverter.Int32BitsToSingle(I32());
			case 0x3E: return BitConverter.Int64BitsToDouble(I64());
			case 0x3C: return Money(8);
			case 0x7A: return Money(4);
			case 0x3D: return Date(8);
			case 0x3A: return Date(4);
			case 0x26: case 0x68: { U8(); int n = U8(); return n == 0 ? null : Int(n); }
			case 0x6D: { U8(); int n = U8(); return n == 0 ? null : n == 4 ? BitConverter.Int32BitsToSingle(I32()) : BitConverter.Int64BitsToDouble(I64()); }
			case 0x6E: U8(); return Money(U8());
			case 0x6F: U8(); return Date(U8());
			case 0x6A: case 0x6C:
				{
					U8(); U8(); int scale = U8(), n = U8();
					if (n == 0) return null;
					int sign = U8();
					var mag = new BigInteger(Bytes(n - 1), isUnsigned: true);
					// A decimal parameter comes back as double, so its exactness is lost, while
					// SQL Server keeps it as decimal.
					return (double)((decimal)mag / (decimal)BigInteger.Pow(10, scale)) * (sign == 1 ? 1 : -1);
				}
			case 0x24: { U8(); int n = U8(); return n == 0 ? null : new Guid(Bytes(16)).ToString(); }
			case 0x28: { int n = U8(); return n == 0 ? null : Text(new DateTime(1, 1, 1).AddDays(Day3())); }
			case 0x2A:
				{
					int scale = U8(), n = U8();
					if (n == 0) return null;
					var t = new byte[8];
					Bytes(n - 3).CopyTo(t, 0);
					long ticks = BitConverter.ToInt64(t) * (long)Math.Pow(10, 7 - scale);
					return Text(new DateTime(1, 1, 1).AddDays(Day3()).AddTicks(ticks));
				}
			case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
				{
					ushort max = U16();
					if (code is not (0xA5 or 0xAD)) Bytes(5);
					byte[] data = max == 0xFFFF ? Plp() : U16() is var n && n == 0xFFFF ? null : Bytes(n);
					// varchar data is read as code page 1252 whatever collation the five skipped
					// bytes name, while SQL Server decodes it by that collation.
					return data == null ? null : code is 0xE7 or 0xEF ? Encoding.Unicode.GetString(data) : code is 0xA7 or 0xAF ? Tds.Ansi.GetString(data) : data;
				}
			case 0x23: case 0x63: case 0x22:
				{
					I32();
					if (code != 0x22) Bytes(5);
					int n = I32();
					if (n < 0) return null;
					var data = Bytes(n);
					return code == 0x63 ? Encoding.Unicode.GetString(data) : code == 0x23 ? Tds.Ansi.GetString(data) : data;
				}
		}
		// Types not listed above, such as time, datetimeoffset, xml and table-valued parameters,
		// end here, while SQL Server accepts them.
		throw new SqlError(8016, $"The stand-in does not read parameters of TDS type 0x{code:X2}.");
	}

	int Day3() { int d = b[p] | b[p + 1] << 8 | b[p + 2] << 16; p += 3; return d; }
	static string Text(DateTime d) => d.ToString(SqlType.DateFormat, CultureInfo.InvariantCulture);
}

// The tokens of one response.
sealed class TdsWriter : IOutput
{
	public readonly MemoryStream Buf = new();
	public bool InProc;
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

	void U8(int v) => Buf.WriteByte((byte)v);
	void U16(int v) { U8(v); U8(v >> 8); }
	void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); Buf.Write(s); }
	void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); Buf.Write(s); }
	void BVarchar(string s) { U8(s.Length); Buf.Write(Encoding.Unicode.GetBytes(s)); }
	void UsVarchar(string s) { U16(s.Length); Buf.Write(Encoding.Unicode.GetBytes(s)); }

	// A token with a two-byte length before its body.
	void Sized(int token, Action body)
	{
		U8(token);
		long at = Buf.Position;
		U16(0);
		body();
		long end = Buf.Position;
		Buf.Position = at;
		U16((int)(end - at - 2));
		Buf.Position = end;
	}

	public void EnvChange(int type, string now, string old) => Sized(0xE3, () => { U8(type); BVarchar(now); BVarchar(old); });
	public void EnvChange(int type, byte[] now, byte[] old) => Sized(0xE3, () => { U8(type); U8(now.Length); Buf.Write(now); U8(old.Length); Buf.Write(old); });

	public void Message(int token, int number, int state, int cls, string msg, string proc, int line) => Sized(token, () =>
	{
		// The server name is always "localhost", and through Error the state is always 1, where
		// SQL Server sends its own name and each error's state.
		I32(number); U8(state); U8(cls); UsVarchar(msg); BVarchar("localhost"); BVarchar(proc ?? ""); I32(line);
	});

	public void Error(SqlError e) => Message(0xAA, e.Number, 1, e.Class, e.Message, e.Proc, Math.Max(1, e.Line));

	public void LoginAck() => Sized(0xAD, () =>
	{
		U8(1); Buf.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarchar("Microsoft SQL Server"); Buf.Write(new byte[] { 0x0B, 0x00, 0x08, 0x34 });
	});

	public void DoneToken(int token, int status, int curCmd, long count) { U8(token); U16(status); U16(curCmd); I64(count); }
	public void Done(byte curCmd, long count, bool withCount) => DoneToken(InProc ? 0xFF : 0xFD, 0x01 | (withCount ? 0x10 : 0), curCmd, count);
	public void ReturnStatus(int v) { U8(0x79); I32(v); }

	public void ReturnValue(int ordinal, string name, SqlType t, object v)
	{
		U8(0xAC); U16(ordinal); BVarchar(name); U8(0x01); I32(0); U16(0x0001);
		TypeInfo(t);
		Value(t, v);
	}

	public void Rows(List<Column> cols, List<object[]> rows)
	{
		U8(0x81); U16(cols.Count);
		foreach (var c in cols) { I32(0); U16(0x0001); TypeInfo(c.Type); BVarchar(c.Name); }
		foreach (var row in rows)
		{
			U8(0xD1);
			for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, row[i]);
		}
	}

	static bool Max(SqlType t) => t.IsString ? t.Length is -1 or > 4000 : t.Length is -1 or > 8000;

	// Every string goes out as nvarchar and every date as datetime: the client gets string and DateTime either way.
	void TypeInfo(SqlType t)
	{
		if (t.IsInteger) { if (t.Name == "bit") { U8(0x68); U8(1); } else { U8(0x26); U8(IntSize(t)); } }
		else if (t.Name is "float" or "real") { U8(0x6D); U8(t.Name == "real" ? 4 : 8); }
		else if (t.Name is "money" or "smallmoney") { U8(0x6E); U8(8); }
		else if (t.IsExact) { U8(0x6A); U8(17); U8(t.Precision > 0 ? t.Precision : 38); U8(t.Scale); }
		else if (t.IsDate) { U8(0x6F); U8(8); }
		else if (t.Name == "uniqueidentifier") { U8(0x24); U8(16); }
		else if (t.IsBinary) { U8(0xA5); U16(Max(t) ? 0xFFFF : Math.Max(1, t.Length)); }
		else { U8(0xE7); U16(Max(t) ? 0xFFFF : 2 * Math.Max(1, t.Length)); Buf.Write(Collation); }
	}

	static int IntSize(SqlType t) => t.Name switch { "tinyint" => 1, "smallint" => 2, "bigint" => 8, _ => 4 };

	void Value(SqlType t, object v)
	{
		if (t.IsString || t.IsBinary)
		{
			byte[] data = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes(v.ToString());
			if (!Max(t)) { if (data == null) U16(0xFFFF); else { U16(data.Length); Buf.Write(data); } return; }
			if (data == null) { I64(-1); return; }
			I64(data.Length);
			if (data.Length > 0) { I32(data.Length); Buf.Write(data); }
			I32(0);
			return;
		}
		if (v == null) { U8(0); return; }
		if (t.IsInteger)
		{
			int n = t.Name == "bit" ? 1 : IntSize(t);
			long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
			U8(n);
			if (n == 8) I64(l); else if (n == 4) I32((int)l); else if (n == 2) U16((int)l); else U8((int)l);
		}
		else if (t.Name is "float" or "real")
		{
			double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
			if (t.Name == "real") { U8(4); I32(BitConverter.SingleToInt32Bits((float)d)); } else { U8(8); I64(BitConverter.DoubleToInt64Bits(d)); }
		}
		else if (t.Name is "money" or "smallmoney")
		{
			long m = (long)Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture) * 10000);
			U8(8); I32((int)(m >> 32)); I32((int)m);
		}
		else if (t.IsExact)
		{
			decimal d = Math.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), t.Scale);
			var mag = new BigInteger(decimal.Truncate(Math.Abs(d) * (decimal)BigInteger.Pow(10, t.Scale))).ToByteArray(isUnsigned: true);
			U8(17); U8(d < 0 ? 0 : 1);
			var bytes = new byte[16];
			mag.CopyTo(bytes, 0);
			Buf.Write(bytes);
		}
		else if (t.IsDate)
		{
			var dt = SqlType.ToDateTime(v);
			int days = (int)Math.Floor((dt - new DateTime(1900, 1, 1)).TotalDays);
			long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
			if (ticks >= 300L * 86400) { days++; ticks = 0; }
			U8(8); I32(days); I32((int)ticks);
		}
		else if (t.Name == "uniqueidentifier") { U8(16); Buf.Write(Guid.Parse(v.ToString()).ToByteArray()); }
		else throw new SqlError(50000, $"The stand-in cannot send the type {t}.");
	}
}

sealed class Tds
{
	public static readonly Encoding Ansi;
	static Tds() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); Ansi = Encoding.GetEncoding(1252); }

	// PRELOGIN answer: version 11.0.2100, ENCRYPT_NOT_SUP, no instance, MARS (its last byte) as the client asks.
	static readonly byte[] PreLoginReply = Convert.FromHexString("00001A000601002000010200210001030022000004002200" + "01FF" + "0B000834000002" + "00" + "00");

	// A MARS session: the SMP DATA packets received and sent, and the message being received.
	sealed class Smp { public uint Received, Sent; public MemoryStream Msg; public byte Type, Status; }
	readonly Dictionary<ushort, Smp> smp = new();

	readonly Stream net;
	readonly Session session;
	int packetSize = 4096;
	long tranId;
	ushort? sid;

	public Tds(TcpClient client, string dbFile) { net = client.GetStream(); session = new Session(dbFile); }

	public void Run()
	{
		using (session)
			while (true)
			{
				var msg = Read(out byte type, out byte status, out sid);
				if (msg == null) return;
				if ((status & 0x08) != 0) session.Reset();
				var w = new TdsWriter();
				// A request that resets a pooled connection is acknowledged, as SQL Server does (ENVCHANGE 18).
				if ((status & 0x08) != 0) w.EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
				session.Out = w;
				try
				{
					switch (type)
					{
						case 0x12: Send(PreLogin(msg)); continue;
						case 0x10: Login(msg, w); break;
						case 0x01: Batch(msg, w); break;
						case 0x03: Rpc(msg, w); break;
						case 0x0E: Transaction(msg, w); break;
						case 0x06: w.DoneToken(0xFD, 0x20, 0, 0); break;
						default: return;
					}
				}
				catch (Exception e)
				{
					w.Error(e as SqlError ?? new SqlError(50000, e.Message));
					w.DoneToken(0xFD, 0x02, 0, 0);
				}
				Send(w.Buf.ToArray());
			}
	}

	static byte[] PreLogin(byte[] msg)
	{
		var reply = (byte[])PreLoginReply.Clone();
		for (int at = 0; msg[at] != 0xFF; at += 5)
			if (msg[at] == 0x04) reply[^1] = msg[BinaryPrimitives.ReadUInt16BigEndian(msg.AsSpan(at + 1))];
		return reply;
	}

	// One message: packets up to the one whose status has EOM (0x01), on the connection or, under MARS, on the SMP
	// session given back in sid. The status of the first packet is given back.
	byte[] Read(out byte type, out byte status, out ushort? sid)
	{
		type = status = 0;
		sid = null;
		var ms = new MemoryStream();
		var head = new byte[8];
		while (true)
		{
			try { net.ReadExactly(head); } catch (EndOfStreamException) { return null; } catch (IOException) { return null; }
			if (head[0] == 0x53) { var m = Frame(head, out sid, out type, out status); if (m != null) return m; continue; }
			if (ms.Length == 0) { type = head[0]; status = head[1]; }
			var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(head.AsSpan(2)) - 8];
			net.ReadExactly(body);
			ms.Write(body);
			if ((head[1] & 0x01) != 0) return ms.ToArray();
		}
	}

	// An SMP frame (its first 8 bytes read): SYN opens a session, FIN closes it, DATA carries one TDS packet of it, and
	// is acknowledged while a message goes on (the client sends up to the window: the packets received, plus 4).
	// Gives back a message that the packet ends.
	byte[] Frame(byte[] head, out ushort? sid, out byte type, out byte status)
	{
		type = status = 0;
		var rest = new byte[8];
		net.ReadExactly(rest);
		byte flags = head[1];
		ushort id = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(2));
		sid = id;
		var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(4)) - 16];
		net.ReadExactly(body);
		if ((flags & 0x01) != 0) smp[id] = new Smp();
		if ((flags & 0x04) != 0) smp.Remove(id);
		if ((flags & 0x08) == 0 || !smp.TryGetValue(id, out var s)) return null;
		s.Received++;
		if (s.Msg == null) { s.Msg = new MemoryStream(); s.Type = body[0]; s.Status = body[1]; }
		s.Msg.Write(body, 8, body.Length - 8);
		if ((body[1] & 0x01) == 0) { SmpWrite(id, s, 0x02, Array.Empty<byte>()); return null; }
		(type, status) = (s.Type, s.Status);
		var msg = s.Msg.ToArray();
		s.Msg = null;
		return msg;
	}

	void SmpWrite(ushort id, Smp s, byte flags, byte[] packet)
	{
		var frame = new byte[16 + packet.Length];
		frame[0] = 0x53;
		frame[1] = flags;
		BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(2), id);
		BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(4), frame.Length);
		BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(8), flags == 0x08 ? ++s.Sent : s.Sent);
		BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(12), s.Received + 4);
		packet.CopyTo(frame, 16);
		net.Write(frame);
	}

	void Send(byte[] data)
	{
		int chunk = packetSize - 8, id = 1;
		for (int at = 0; at < data.Length; at += chunk)
		{
			int n = Math.Min(chunk, data.Length - at);
			var packet = new byte[n + 8];
			packet[0] = 0x04;
			packet[1] = (byte)(at + n >= data.Length ? 0x01 : 0x00);
			// Bytes 4 and 5 of the header, the SPID, stay zero, where SQL Server puts the
			// session's id there.
			BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(n + 8));
			packet[6] = (byte)id++;
			Array.Copy(data, at, packet, 8, n);
			if (sid is ushort mars && smp.TryGetValue(mars, out var s)) SmpWrite(mars, s, 0x08, packet); else net.Write(packet);
		}
	}

	/// <summary>
	/// Any login is accepted: the user name and password are never read, where SQL Server checks
	/// them and fails with error 18456.
	/// </summary>
	void Login(byte[] msg, TdsWriter w)
	{
		int size = BinaryPrimitives.ReadInt32LittleEndian(msg.AsSpan(8));
		int dbAt = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(68)), dbLen = BinaryPrimitives.ReadUInt16LittleEndian(msg.AsSpan(70));
		// The database name is only echoed back: every name, and master when none is given,
		// reaches the same SQLite file.
		string db = dbLen > 0 ? Encoding.Unicode.GetString(msg, dbAt, 2 * dbLen) : "master";
		w.EnvChange(1, db, "master");
		w.Message(0xAB, 5701, 2, 0, $"Changed database context to '{db}'.", "", 1);
		// The collation sent is always this fixed one, while SQL Server sends the database's own.
		w.EnvChange(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>());
		w.EnvChange(2, "us_english", "");
		w.Message(0xAB, 5703, 1, 0, "Changed language setting to us_english.", "", 1);
		w.LoginAck();
		packetSize = size is >= 512 and <= 32767 ? size : 4096;
		w.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
		w.DoneToken(0xFD, 0, 0, 0);
	}

	void Batch(byte[] msg, TdsWriter w)
	{
		int at = BinaryPrimitives.ReadInt32LittleEndian(msg);
		session.RunBatch(Encoding.Unicode.GetString(msg, at, msg.Length - at));
		w.DoneToken(0xFD, 0, 0, 0);
	}

	sealed record RpcParam(string Name, byte Status, object Value);

	void Rpc(byte[] msg, TdsWriter w)
	{
		var r = new TdsReader(msg);
		r.SkipAllHeaders();
		var calls = new List<(string Name, int ProcId, List<RpcParam> Params)>();
		while (!r.End)
		{
			int len = r.U16(), procId = 0;
			string name = null;
			if (len == 0xFFFF) procId = r.U16(); else name = r.Chars(len);
			r.U16();
			var prms = new List<RpcParam>();
			while (!r.End && r.Peek is not (0x80 or 0xFF or 0xFE)) prms.Add(new RpcParam(r.BVarchar(), r.U8(), r.Value()));
			if (!r.End) r.U8();
			calls.Add((name, procId, prms));
		}
		w.InProc = true;
		for (int k = 0; k < calls.Count; k++)
		{
			var (name, procId, prms) = calls[k];
			int more = k < calls.Count - 1 ? 0x01 : 0;
			try
			{
				int status = 0;
				Frame f;
				// sp_executesql, by number 10 or by name, is the only system procedure run, while
				// SQL Server also runs others such as sp_prepare and sp_execute.
				if (procId == 10 || (name != null && ProcName(name).Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)))
				{
					var args = prms.Skip(1).ToList();
					string decl = args.Count > 0 && args[0].Name == "" ? (string)args[0].Value : null;
					if (decl != null) args.RemoveAt(0);
					f = session.RunExecuteSql((string)prms[0].Value, decl, Given(args));
				}
				else if (name == null) throw new SqlError(2812, $"The stand-in runs no system procedure number {procId}.");
				else (status, f) = session.CallProcedure(ProcName(name), Given(prms));
				w.ReturnStatus(status);
				for (int i = 0; i < prms.Count; i++)
					if ((prms[i].Status & 0x01) != 0 && f.Vars.TryGetValue(prms[i].Name.ToLowerInvariant(), out var v))
						w.ReturnValue(i, prms[i].Name, v.Type, v.Value);
				w.DoneToken(0xFE, more, 0xE0, 0);
			}
			catch (Exception e)
			{
				w.Error(e as SqlError ?? new SqlError(50000, e.Message));
				w.DoneToken(0xFE, 0x02 | more, 0xE0, 0);
			}
		}
	}

	// Parameters sent with the default-value flag (0x02) are left to the declared default.
	static List<(string, object)> Given(List<RpcParam> prms) => prms.Where(a => (a.Status & 0x02) == 0).Select(a => (a.Name, a.Value)).ToList();

	static string ProcName(string name) => Lexer.Lex(name).Last(t => t.Kind == Tok.Ident).Text;

	// Transaction manager requests: BEGIN (5), COMMIT (7), ROLLBACK (8).
	void Transaction(byte[] msg, TdsWriter w)
	{
		var r = new TdsReader(msg);
		r.SkipAllHeaders();
		int request = r.U16();
		var descriptor = BitConverter.GetBytes(tranId);
		// Only the request type is read, so the isolation level and name that a BEGIN request
		// carries are ignored, where SQL Server applies them, and other requests such as a save
		// point are refused below.
		switch (request)
		{
			case 5:
				session.Transaction("BEGIN");
				w.EnvChange(8, BitConverter.GetBytes(++tranId), Array.Empty<byte>());
				break;
			case 7: session.Transaction("COMMIT"); w.EnvChange(9, Array.Empty<byte>(), descriptor); break;
			case 8: session.Transaction("ROLLBACK"); w.EnvChange(10, Array.Empty<byte>(), descriptor); break;
			default: throw new SqlError(50000, $"The stand-in does not run transaction manager request {request}.");
		}
		w.DoneToken(0xFD, 0, 0, 0);
	}
}
