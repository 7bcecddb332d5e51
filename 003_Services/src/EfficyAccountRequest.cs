using System.Collections.Generic;

namespace BusinessClient
{
    /// <summary>
    /// The JSON body the Efficy CRM posts to api/Efficy: the contacts whose platform account is to
    /// be created or updated ("Create", "Update") or disabled ("Delete"), each by its CRM key.
    /// </summary>
    public class EfficyAccountRequest
    {
        public List<EfficyAccountRecord> records { get; set; }
    }

    public class EfficyAccountRecord
    {
        public string key { get; set; }
        public string operation { get; set; }
    }
}
