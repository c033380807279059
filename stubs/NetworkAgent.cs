// Stand-in for the host's network wrapper (Evritra.Modern.Utilities.Services.Wrappers.Network):
// a real HTTP GET. When NETWORKAGENT_BASE_URL is set (e.g. http://127.0.0.1:8085), the request
// goes there with its own path and query.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace Evritra.Modern.Utilities.Services.Wrappers.Network
{
    public class NetworkAgent
    {
        /// <summary>
        /// The body of the response on success; null on another status.
        /// </summary>
        public async Task<string> GetHttpResponseAsStringAsync(Uri uri)
        {
            string baseUrl = Environment.GetEnvironmentVariable("NETWORKAGENT_BASE_URL");
            if (!string.IsNullOrEmpty(baseUrl))
            {
                uri = new Uri(new Uri(baseUrl), uri.PathAndQuery);
            }

            try
            {
                using (WebResponse response = await WebRequest.CreateHttp(uri).GetResponseAsync())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return await reader.ReadToEndAsync();
                }
            }
            catch (WebException exception) when (exception.Response != null)
            {
                exception.Response.Dispose();
                return null;
            }
        }
    }
}
