using System.Configuration;

namespace Business
{
    /// <summary>
    /// The client's own settings, each read from the appSettings key of its name; a missing one is
    /// null.
    /// </summary>
    public static class BusinessConfigurationClient
    {
        public static string EfficyApiUrl => ConfigurationManager.AppSettings["EfficyApiUrl"];
        public static string EfficyApiKey => ConfigurationManager.AppSettings["EfficyApiKey"];
    }
}
