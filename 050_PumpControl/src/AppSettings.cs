/*
 * Plain settings object serialized by ApplicationSettings; the initializers are the defaults used
 * when no file exists, reading fails, or JSON omits a property.
 */
using System.Text.Json;

namespace PumpControl
{
    public class AppSettings
    {
        public string Language { get; set; } = "en-US";

        public string LicenseID { get; set; } = "";
        public string DBConnectionString { get; set; } = "Server=.\\DMSSERVER;Initial Catalog=catabase;User=<db-user>;Password=<db-password>;Integrated Security=False;Connection Timeout=5";

        public string CloudApiBaseAddress { get; set; } = "http://localhost:7001";
    }
}
