/*
 * Checks whether the internet can be reached by trying the service API, then pinging the service
 * host, then pinging a public host. The first check that succeeds ends the sequence. Each probe
 * turns any exception into false, so a failed check never throws to the caller. Each probe has a
 * short timeout, so the slowest case is about one second for the API attempt plus half a second
 * per ping.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;

namespace CloudServiceClient
{
    public static class InternetConnection
    {
        /// <summary>
        /// The checks run in order and stop at the first success, so pings are only sent when the
        /// API request fails or returns a blank body.
        /// </summary>
        public static bool IsAvaillable()
        {
            if (IsAPIAvailable("https://cloud-service.example/api/home")) return true;
            if (Ping("www.cloud-service.example")) return true;
            if (Ping("www.google.com")) return true;
            return false;
        }

        public static bool Ping(string url)
        {
            try
            {
                var ping = new Ping();
                // The 500 ms timeout bounds the wait; an unresolvable host or other failure throws
                // and is reported as unreachable by the catch.
                var replyStatus =  ping.Send(url, 500).Status;
                return (replyStatus == IPStatus.Success);
            }
            catch
            {
                return false;
            }


        }

        public static bool IsUrlAvailable(string url)
        {
            try
            {
                // HEAD fetches only headers; GetResponse throws WebException for error statuses,
                // so those land in the catch and return false, and only 200 OK counts.
                WebRequest req = WebRequest.Create(url);
                req.Timeout = 2000;
                req.Method = "HEAD";
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                {
                    return resp.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal class MyWebClient : WebClient
        {
            internal int Timeout { get; set; }
            protected override WebRequest GetWebRequest(Uri Address)
            {

                WebRequest request = base.GetWebRequest(Address);
                // Every request from this client gets a fixed one-second timeout.
                request.Timeout = 1000;
                return request;
            }
        }
        public static bool IsAPIAvailable(string url)
        {
            try
            {
                MyWebClient wc = new MyWebClient();
                string httpResult = wc.DownloadString(url);
                // Any non-blank body counts as available; the content itself is not checked.
                return (!String.IsNullOrWhiteSpace(httpResult));
            }
            catch
            {
                return false;
            }
        }
    }
}
