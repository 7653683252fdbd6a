// Stand-in for the DMS licence server: an HTTP server on 127.0.0.1 that refuses every request.
// Token requests get 401 (invalid_grant), everything else 403 (access_denied), each with a JSON
// error body. It issues no token, no instance code and no licence file.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServerStandIn
{
    public class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public string BaseAddress { get; }
        public int Requests { get; private set; }

        public RefusingLicenseServer(int port)
        {
            BaseAddress = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "Licence server" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Requests++;
                var token = context.Request.Url.AbsolutePath.Contains("token");
                var body = token
                    ? "{\"error\":\"invalid_grant\",\"error_description\":\"Refused by the licence server stand-in.\"}"
                    : "{\"error\":\"access_denied\",\"error_description\":\"Refused by the licence server stand-in.\"}";
                var bytes = Encoding.UTF8.GetBytes(body);
                try
                {
                    context.Response.StatusCode = token ? 401 : 403;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The listener already answered the request (for example 411 for a POST without
                    // a length).
                }
            }
        }
    }
}
