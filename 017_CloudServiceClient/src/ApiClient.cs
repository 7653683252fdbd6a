using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CloudServiceClient
{
    /// <summary>
    /// HTTP base of the service clients: relative URLs are resolved against the base address.
    /// </summary>
    public abstract class ApiClient
    {
        private readonly HttpClient httpClient;

        protected ApiClient(string baseAddress)
        {
            // Without a trailing slash the last path segment of the base would be replaced by the
            // relative URL.
            httpClient = new HttpClient { BaseAddress = new Uri(baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/") };
        }

        protected async Task<HttpResponseMessage> Post(string url, HttpContent content)
        {
            return await httpClient.PostAsync(url, content);
        }

        /// <summary>
        /// A non-success status throws; the body of a success is deserialized as JSON.
        /// </summary>
        protected async Task<T> Get<T>(string url)
        {
            var response = await httpClient.GetAsync(url);
            response.EnsureSuccessStatusCode();
            var content = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}
