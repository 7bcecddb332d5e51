// A stand-in for the Efficy CRM: its contacts (entity Cont), one JSON object each with the fields ApiEfficy reads
// (K_CONTACT, NAME, FIRSTNAME, EMAIL1, F_CIVILITY, F_MK_ACCOUNT_PATWEB ...), and the calls ApiEfficy sends:
//   {"@name":"api","@func":[{"@name":"query","key":"88888024","param1":"ID"}]}
//       "#result": {"#class":"dataset","#data":[the contact whose K_CONTACT is ID]}
//   {"@name":"api","@func":[{"@name":"query","key":"88888020","param1":"EMAIL"[,"param2":"NAME","param3":"FIRSTNAME"]}]}
//       "#result": {"#class":"dataset","#data":[the contacts of that EMAIL1 (and NAME, FIRSTNAME), case ignored]}
//   {"@name":"edit","entity":"Cont","key":KEY,"commit":true,"closecontext":true,
//    "@func":[{"@name":"update"[,"category":"CONT$MARKETING"],"@data":{"FIELD":"VALUE", ...}}, ...]}
//       the fields set on the contact of that key (a new contact for key 0, its key in the answer's "key"), D_CHANGE
//       set to now, the contacts written back to the file
// A call the CRM can't serve gets "#error" (a text) instead.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace EfficyStandIn;

public class Crm
{
	// Writes é or + as they are rather than as \u escapes.
	public static readonly JsonSerializerOptions Plain = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	// The contact fields that hold whole numbers (ApiEfficy reads them as int).
	static readonly HashSet<string> Numbers = new() { "F_MK_STATUS", "V_ADHESION_YEAR", "new_code_contact" };
	readonly string file;
	readonly List<JsonObject> contacts;
	int edits;

	public Crm(string file)
	{
		this.file = file;
		contacts = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(c => c.AsObject()).ToList();
		if (contacts.Any(c => !int.TryParse(Text(c["K_CONTACT"]), out _)))
			throw new InvalidDataException(file + ": every contact needs a numeric K_CONTACT");
	}

	public int Count => contacts.Count;

	public void Run(JsonObject call)
	{
		lock (contacts)
		{
			var error = (string)call["@name"] switch
			{
				"api" => Api(call),
				"edit" => Edit(call),
				_ => "unknown call " + call["@name"]
			};
			if (error != null)
				call["#error"] = error;
			else
				call["#handled"] = true;
		}
	}

	string Api(JsonObject call)
	{
		if (call["@func"] is not JsonArray functions)
			return "no @func";
		foreach (var function in functions.OfType<JsonObject>())
		{
			if ((string)function["@name"] != "query")
			{
				function["#error"] = "unknown function " + function["@name"];
				continue;
			}
			IEnumerable<JsonObject> found;
			string param1 = Text(function["param1"]), param2 = Text(function["param2"]), param3 = Text(function["param3"]);
			switch (Text(function["key"]))
			{
				case "88888024":
					found = contacts.Where(c => Text(c["K_CONTACT"]) == param1);
					break;
				case "88888020":
					found = contacts.Where(c => Same(c["EMAIL1"], param1)
						&& (param2 == "" || Same(c["NAME"], param2)) && (param3 == "" || Same(c["FIRSTNAME"], param3)));
					break;
				default:
					function["#error"] = "unknown query " + function["key"];
					continue;
			}
			function["#result"] = new JsonObject
			{
				["#class"] = "dataset",
				["#data"] = new JsonArray(found.Select(c => (JsonNode)c.DeepClone()).ToArray())
			};
			function["#handled"] = true;
		}
		return null;
	}

	string Edit(JsonObject call)
	{
		if ((string)call["entity"] != "Cont")
			return "unknown entity " + call["entity"];
		if (!int.TryParse(Text(call["key"]), out var key))
			return "no key";
		var updates = (call["@func"] as JsonArray)?.OfType<JsonObject>().ToList() ?? new List<JsonObject>();
		var fields = new Dictionary<string, JsonNode>();
		foreach (var update in updates)
		{
			if ((string)update["@name"] != "update" || update["@data"] is not JsonObject data)
				return "unknown function " + update["@name"];
			foreach (var (name, value) in data)
			{
				if (name == "K_CONTACT" || name == "D_CHANGE")
					return name + " is set by the CRM";
				if (Numbers.Contains(name) && Text(value) != "" && !int.TryParse(Text(value), out _))
					return name + " takes a whole number";
				fields[name] = Numbers.Contains(name)
					? (Text(value) == "" ? null : JsonValue.Create(int.Parse(Text(value))))
					: value?.DeepClone();
			}
		}

		JsonObject contact;
		if (key == 0)
		{
			key = contacts.Select(c => int.Parse(Text(c["K_CONTACT"]))).DefaultIfEmpty(0).Max() + 1;
			contact = new JsonObject { ["K_CONTACT"] = key.ToString() };
			contacts.Add(contact);
		}
		else if ((contact = contacts.FirstOrDefault(c => Text(c["K_CONTACT"]) == key.ToString())) == null)
			return "no contact of key " + key;
		foreach (var (name, value) in fields)
			contact[name] = value;
		contact["D_CHANGE"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
		Save();

		call["key"] = key;
		call["edithandle"] = (++edits).ToString();
		foreach (var update in updates)
			update["#handled"] = true;
		Console.WriteLine($"contact {key} edited: {string.Join(", ", fields.Keys)}");
		return null;
	}

	void Save()
	{
		var text = new JsonArray(contacts.Select(c => (JsonNode)c.DeepClone()).ToArray())
			.ToJsonString(new JsonSerializerOptions(Plain) { WriteIndented = true });
		File.WriteAllText(file + ".tmp", text + "\n");
		File.Move(file + ".tmp", file, true);
	}

	// A value as text: a string as it is, a number as written, null or absent as "".
	static string Text(JsonNode value) =>
		value is JsonValue v && v.GetValueKind() == JsonValueKind.String ? (string)v : value?.ToJsonString() ?? "";

	static bool Same(JsonNode value, string text) => string.Equals(Text(value), text, StringComparison.OrdinalIgnoreCase);
}
