using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace RALVONO.Mobile.Helpers
{
    /// <summary>
    /// Sends the app's calls to its servers. The environment variable RALVONO_SERVER_URL, when set,
    /// points every base URL at that server instead, keeping the URL's path.
    /// </summary>
    public static class HttpService
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Example: with RALVONO_SERVER_URL=http://127.0.0.1:5080, the base
        /// https://service.example/api/ and path Events/Get give http://127.0.0.1:5080/api/Events/Get.
        /// </summary>
        public static string ResolveUrl(string baseUrl, string path, Dictionary<string, string> query = null)
        {
            var server = Environment.GetEnvironmentVariable("RALVONO_SERVER_URL");
            if (!string.IsNullOrEmpty(server))
                baseUrl = server.TrimEnd('/') + new Uri(baseUrl).AbsolutePath;

            var url = baseUrl + path;
            if (query != null && query.Any())
                url += "?" + string.Join("&", query.Select(q => q.Key + "=" + WebUtility.UrlEncode(q.Value)));

            return url;
        }

        /// <summary>
        /// Returns the body, or null when the call fails or the server refuses it.
        /// </summary>
        public static async Task<string> GetAsync(string baseUrl, string path, Dictionary<string, string> query = null, string accessToken = null)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, baseUrl, path, null, query, accessToken);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the form when one is given, else the body as JSON. Returns the body of the answer,
        /// or null when the call fails or the server refuses it.
        /// </summary>
        public static async Task<string> PostAsync<T>(string baseUrl, string path, T body, Dictionary<string, string> form = null)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, baseUrl, path, CreateContent(body, form), null, null);
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : null;
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        public static HttpContent CreateContent<T>(T body, Dictionary<string, string> form)
        {
            if (form != null)
                return new FormUrlEncodedContent(form);

            return new StringContent(JsonHelper.Serialize(body), Encoding.UTF8, "application/json");
        }

        public static Task<HttpResponseMessage> SendAsync(HttpMethod method, string baseUrl, string path, HttpContent content, Dictionary<string, string> query, string accessToken)
        {
            var request = new HttpRequestMessage(method, ResolveUrl(baseUrl, path, query)) { Content = content };
            if (!string.IsNullOrEmpty(accessToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

            return Client.SendAsync(request);
        }
    }
}
