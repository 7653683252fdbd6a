/*
 * Holds a client's e-mail address, company name and username.
 */
namespace DMSHelper
{
    public class ClientDetails
    {
        public string EMail { get; set; }
        public string CompanyName { get; set; }
        public string Username { get; set; }
    }
}
