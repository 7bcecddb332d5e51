/*
 * Input to account create and update: userKey picks the contact and is sent as 0 when null,
 * UserData fills the base fields, and ExtProps fills the marketing category. Null fields are left
 * out of the request body.
 */
using Newtonsoft.Json.Linq;

namespace SeedworkInfrastructure.Efficy.Objects
{
    public class Request
    {
        public int? userKey { get; set; }

        public UserData UserData { get; set; }
        public ExtProps ExtProps { get; set; }
        public ActionEnum action { get; set; }
    }

    public class UserData
    {
        public string firstName { get; set; } = null;
        public string lastName { get; set; } = null;
        public string email { get; set; } = null;
        public string gender { get; set; } = null;
        public string linkedin { get; set; } = null;
    }

    public class ExtProps
    {
        public string accountLink { get; set; } = null;
        public string status { get; set; } = null;
    }
}
