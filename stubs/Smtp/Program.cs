// A stand-in for an SMTP server, for the platform's mail here (mail can't leave this machine): it receives on
// 127.0.0.1 what System.Net.Mail.SmtpClient sends (EHLO or HELO, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT; no TLS,
// no AUTH) and writes each message, as received, to a .eml file of the folder given; nothing is sent on.
//   dotnet Smtp.dll --port 2525 --dir FOLDER
using System.Net;
using System.Net.Sockets;
using System.Text;

int port = 0;
string dir = null;
for (int i = 0; i + 1 < args.Length; i += 2)
	if (args[i] == "--port") port = int.Parse(args[i + 1]);
	else if (args[i] == "--dir") dir = Path.GetFullPath(args[i + 1]);
if (port <= 0 || dir == null)
{
	Console.Error.WriteLine("usage: dotnet Smtp.dll --port N --dir FOLDER");
	return 2;
}
Directory.CreateDirectory(dir);

int received = 0;
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SMTP stand-in listening on 127.0.0.1:{port}, messages to {dir}");
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() =>
	{
		try { Session(client.GetStream()); }
		catch (Exception e) { Console.Error.WriteLine("connection closed: " + e.Message); }
		finally { client.Dispose(); }
	}) { IsBackground = true }.Start();
}

void Session(NetworkStream stream)
{
	var input = new BufferedStream(stream);
	string from = null;
	var to = new List<string>();
	Reply(stream, "220 127.0.0.1 SMTP stand-in ready");
	while (true)
	{
		var bytes = ReadLine(input);
		if (bytes == null)
			return;
		var line = Encoding.ASCII.GetString(bytes);
		var verb = line.Split(' ', 2)[0].ToUpperInvariant();
		var rest = line.Length > verb.Length ? line[(verb.Length + 1)..].Trim() : "";
		switch (verb)
		{
			case "EHLO":
			case "HELO":
				from = null;
				to.Clear();
				Reply(stream, "250 127.0.0.1");
				break;
			case "MAIL" when rest.StartsWith("FROM:", StringComparison.OrdinalIgnoreCase):
				from = Address(rest[5..]);
				to.Clear();
				Reply(stream, "250 OK");
				break;
			case "RCPT" when rest.StartsWith("TO:", StringComparison.OrdinalIgnoreCase):
				if (from == null)
				{
					Reply(stream, "503 MAIL FROM first");
					break;
				}
				to.Add(Address(rest[3..]));
				Reply(stream, "250 OK");
				break;
			case "DATA":
				if (to.Count == 0)
				{
					Reply(stream, "503 RCPT TO first");
					break;
				}
				Reply(stream, "354 End data with <CR><LF>.<CR><LF>");
				var message = new MemoryStream();
				while (true)
				{
					var data = ReadLine(input) ?? throw new IOException("connection closed in DATA");
					if (data.Length == 1 && data[0] == '.')
						break;
					// A line starting with a dot was sent with one more (RFC 5321, 4.5.2).
					int skip = data.Length > 0 && data[0] == '.' ? 1 : 0;
					message.Write(data, skip, data.Length - skip);
					message.Write("\r\n"u8);
				}
				var name = $"{DateTime.UtcNow:yyyyMMdd-HHmmss-fff}-{Interlocked.Increment(ref received)}.eml";
				// Written under another name first, so that a reader of the folder never sees half a message.
				File.WriteAllBytes(Path.Combine(dir, name + ".part"), message.ToArray());
				File.Move(Path.Combine(dir, name + ".part"), Path.Combine(dir, name));
				Console.WriteLine($"{name}: from <{from}> to <{string.Join(">, <", to)}>");
				from = null;
				to.Clear();
				Reply(stream, "250 OK");
				break;
			case "RSET":
				from = null;
				to.Clear();
				Reply(stream, "250 OK");
				break;
			case "NOOP":
				Reply(stream, "250 OK");
				break;
			case "QUIT":
				Reply(stream, "221 Bye");
				return;
			default:
				Reply(stream, "502 Command not implemented");
				break;
		}
	}
}

// The address between < and > (or the text itself), without parameters such as BODY=8BITMIME.
static string Address(string text)
{
	text = text.Trim();
	int open = text.IndexOf('<'), close = text.IndexOf('>');
	return open >= 0 && close > open ? text[(open + 1)..close] : text.Split(' ')[0];
}

static void Reply(NetworkStream stream, string line) => stream.Write(Encoding.ASCII.GetBytes(line + "\r\n"));

// One line without its CR LF (or bare LF); null when the client has gone.
static byte[] ReadLine(Stream stream)
{
	var line = new MemoryStream();
	while (true)
	{
		int b = stream.ReadByte();
		if (b < 0)
			return line.Length > 0 ? line.ToArray() : null;
		if (b == '\n')
			break;
		line.WriteByte((byte)b);
	}
	var bytes = line.ToArray();
	return bytes.Length > 0 && bytes[^1] == '\r' ? bytes[..^1] : bytes;
}
