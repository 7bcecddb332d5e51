// A stand-in for the Efficy CRM, for running the platform's Efficy client (011 ApiEfficy) here: an HTTP server on
// 127.0.0.1 that serves the calls ApiEfficy makes, on any path, from the contacts of a JSON file.
//   dotnet Efficy.dll --port 8090 --key KEY --users FILE.json
// GET ?EfficyAPIKey=KEY opens a session and answers with its cookie, EfficySession. Every POST, sent with that cookie
// and the X-Efficy-ApiKey header, is a JSON array of calls, each answered as it was sent with "#handled": true and
// what it gives (see Crm.cs). Without a session or the key, a POST is answered 401 with "#error" on each call.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using EfficyStandIn;

int port = 0;
string key = "", file = null;
for (int i = 0; i + 1 < args.Length; i += 2)
	if (args[i] == "--port") port = int.Parse(args[i + 1]);
	else if (args[i] == "--key") key = args[i + 1];
	else if (args[i] == "--users") file = Path.GetFullPath(args[i + 1]);
if (port <= 0 || file == null)
{
	Console.Error.WriteLine("usage: dotnet Efficy.dll --port N --key KEY --users FILE.json");
	return 2;
}

var crm = new Crm(file);
var sessions = new HashSet<string>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Efficy CRM stand-in listening on http://127.0.0.1:{port}/, {crm.Count} contacts from {file}");
while (true)
{
	var context = listener.GetContext();
	ThreadPool.QueueUserWorkItem(_ =>
	{
		try { Serve(context); }
		catch (Exception e) { Console.Error.WriteLine("request failed: " + e.Message); }
		finally { context.Response.Close(); }
	});
}

void Serve(HttpListenerContext context)
{
	var request = context.Request;
	var response = context.Response;
	if (request.HttpMethod == "GET")
	{
		if (request.QueryString["EfficyAPIKey"] != key)
		{
			Answer(response, 401, new JsonObject { ["#error"] = "wrong API key" });
			return;
		}
		var id = Guid.NewGuid().ToString("N");
		lock (sessions) sessions.Add(id);
		response.Headers.Add("Set-Cookie", $"EfficySession={id}; Path=/; HttpOnly");
		Answer(response, 200, new JsonObject { ["#handled"] = true });
		Console.WriteLine($"session {id} opened");
		return;
	}
	if (request.HttpMethod != "POST")
	{
		Answer(response, 405, new JsonObject { ["#error"] = "GET for a session, POST for calls" });
		return;
	}

	JsonArray calls;
	using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
	{
		var body = reader.ReadToEnd();
		try { calls = JsonNode.Parse(body, null, new JsonDocumentOptions { AllowTrailingCommas = true }) as JsonArray; }
		catch (JsonException) { calls = null; }
	}
	if (calls == null || calls.Any(c => c is not JsonObject))
	{
		Answer(response, 400, new JsonArray(new JsonObject { ["#error"] = "the body is not a JSON array of calls" }));
		return;
	}

	var session = request.Cookies["EfficySession"]?.Value;
	bool open;
	lock (sessions) open = session != null && sessions.Contains(session);
	if (!open || request.Headers["X-Efficy-ApiKey"] != key)
	{
		foreach (JsonObject call in calls)
			call["#error"] = open ? "wrong API key" : "no session";
		Answer(response, 401, calls);
		return;
	}

	foreach (JsonObject call in calls)
	{
		if ((string)call["@name"] == "logoff")
		{
			lock (sessions) sessions.Remove(session);
			call["#handled"] = true;
			Console.WriteLine($"session {session} closed");
		}
		else
			crm.Run(call);
	}
	Answer(response, 200, calls);
}

static void Answer(HttpListenerResponse response, int status, JsonNode body)
{
	var bytes = Encoding.UTF8.GetBytes(body.ToJsonString(Crm.Plain));
	response.StatusCode = status;
	response.ContentType = "application/json; charset=utf-8";
	response.ContentLength64 = bytes.Length;
	response.OutputStream.Write(bytes);
}
