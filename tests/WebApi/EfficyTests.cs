using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.WebApi
{
    /// <summary>
    /// The Efficy CRM and SMTP stand-ins (stubs/Efficy, stubs/Smtp) on 127.0.0.1, on the ports of EfficyApiUrl and
    /// MAIL_SMTP_PORT in App.config: the CRM with the contacts of stubs/Efficy/users.json copied to a temp folder, the
    /// mail received landing in the same folder; they stop with the tests.
    /// </summary>
    public sealed class CrmAndMail : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Process _crm;
        private readonly Process _smtp;

        public CrmAndMail()
        {
            Directory.CreateDirectory(_folder);
            File.Copy(Path.Combine(Database.Root, "stubs/Efficy/users.json"), Path.Combine(_folder, "users.json"));
            var settings = ConfigurationManager.AppSettings;
            _crm = Database.StartStandIn("Efficy", $"--port {new Uri(settings["EfficyApiUrl"]).Port} --key {settings["EfficyApiKey"]} --users \"{Path.Combine(_folder, "users.json")}\"");
            _smtp = Database.StartStandIn("Smtp", $"--port {settings["MAIL_SMTP_PORT"]} --dir \"{Path.Combine(_folder, "mail")}\"");
        }

        /// <summary>The CRM's contact of this key, as the CRM has it now.</summary>
        public JObject Contact(string key)
        {
            return JArray.Parse(File.ReadAllText(Path.Combine(_folder, "users.json"))).Cast<JObject>().Single(c => (string)c["K_CONTACT"] == key);
        }

        /// <summary>
        /// The message received for this address, its base64 body decoded; waits for it up to 10 s (it is sent off the
        /// request).
        /// </summary>
        public string Mail(string to)
        {
            for (var tries = 0; tries < 100; tries++, Thread.Sleep(100))
            {
                var mail = Directory.GetFiles(Path.Combine(_folder, "mail"), "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("To: " + to));
                if (mail != null)
                {
                    var headersAndBody = mail.Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None);
                    return headersAndBody[0] + "\r\n\r\n" + Encoding.UTF8.GetString(Convert.FromBase64String(headersAndBody[1]));
                }
            }
            return null;
        }

        public void Dispose()
        {
            foreach (var process in new[] { _crm, _smtp })
            {
                process.Kill();
                process.WaitForExit();
            }
            Directory.Delete(_folder, true);
        }
    }

    [Collection("Database")]
    public class EfficyTests : IClassFixture<CrmAndMail>
    {
        private readonly CrmAndMail _crm;

        public EfficyTests(CrmAndMail crm)
        {
            _crm = crm;
        }

        /// <summary>POST api/Efficy with the records (key, operation), as the CRM posts them; gives the answer's lines.</summary>
        private static string Efficy(string token, params (string Key, string Operation)[] posted)
        {
            var records = new JObject { ["records"] = new JArray(posted.Select(r => new JObject { ["key"] = r.Key, ["operation"] = r.Operation })) };
            return ((string)Api.PostJson("api/Efficy", records, "Token", token)["result"]).Trim();
        }

        private static object PMember(int pmId, string column)
        {
            return Database.Scalar($"SELECT {column} FROM dbo.ProjectMember pm INNER JOIN dbo.Project p ON p.project_id = pm.project_id "
                + "INNER JOIN dbo.Member m ON m.member_id = pm.member_id WHERE pm.pm_id = @p0", pmId);
        }

        private static string ExtProp(int pmId, string key)
        {
            return (string)Database.Scalar("SELECT ep_value FROM dbo.PMExtProp WHERE pm_id = @p0 AND ep_key = @p1", pmId, key);
        }

        [Fact]
        public void CreateMakesTheContactADisabledBackOfficeAccountLinkedBothWaysAndMailsItsActivationCode()
        {
            // A Delete of a key that was never linked is skipped, and the records after it are made.
            var answer = Efficy(Api.Token(), ("9999", "Delete"), ("1001", "Create"));

            var pmId = int.Parse(Regex.Match(answer, @"^Account with ProjectMemberId :(\d+) Created$").Groups[1].Value);
            Assert.Equal(0, PMember(pmId, "p.Kind"));
            Assert.Equal(true, PMember(pmId, "pm.disabled"));
            Assert.Equal("Claire Martin Mentor", $"{PMember(pmId, "m.fname")} {PMember(pmId, "m.lname")} {ExtProp(pmId, "Job")}");
            var memberId = (int)PMember(pmId, "m.member_id");
            Assert.Equal(memberId, Database.Scalar("SELECT member_id FROM dbo.APIConsumerMember WHERE consumer_id = 1 AND ext_id = '1001'"));
            Assert.Equal(memberId.ToString(), (string)_crm.Contact("1001")["F_MK_ACCOUNT_PATWEB"]);
            var digit = ExtProp(pmId, "SYS_AccountValidationDigit");
            Assert.Matches("^[0-9]{6}$", digit);
            var mail = _crm.Mail("claire.martin@example.org");
            Assert.NotNull(mail);
            Assert.Contains(digit, mail);
        }

        [Fact]
        public void AnUpdateEnablesTheDisabledAccountAgainAndDeleteDisablesItWithTheMarker()
        {
            var token = Api.Token();
            var pmId = int.Parse(Regex.Match(Efficy(token, ("1002", "Create")), @"ProjectMemberId :(\d+)").Groups[1].Value);

            Assert.Equal("Account with Email :paul.durand@example.org Already Exists", Efficy(token, ("1002", "Update")));
            Assert.Equal(false, PMember(pmId, "pm.disabled"));

            Assert.Equal($"Account with ProjectMemberId :{pmId} Disabled", Efficy(token, ("1002", "Delete")));
            Assert.Equal(true, PMember(pmId, "pm.disabled"));
            Assert.Equal("true", ExtProp(pmId, "SYS_DisabledByEfficy"));
        }

        [Fact]
        public void ABadTokenIsRefusedAContactWithoutEmailIsReportedAndARecordThatFailsIsAServerError()
        {
            Assert.Equal("Bad token", Efficy(Guid.NewGuid().ToString(), ("1001", "Create")));
            Assert.Equal("User with key :1003 has empty email", Efficy(Api.Token(), ("1003", "Create")));

            // The contact's email is a member's with no account in the back office: the record fails.
            Database.Scalar("INSERT INTO dbo.Member (email, fname, lname) VALUES ('marc.leroy@example.org', N'Marc', N'Leroy')");
            var records = new JObject { ["records"] = new JArray(new JObject { ["key"] = "1004", ["operation"] = "Update" }) };
            Assert.Equal(500, (int)Api.PostJson("api/Efficy", records, "Token", Api.Token())["StatusCode"]);
        }
    }
}
