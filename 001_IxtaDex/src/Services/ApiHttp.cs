using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaDex.Services
{
    /// <summary>
    /// What every HTTP helper of the app shares: the one base address (Settings.UrlApi, read on
    /// each call), the signed-in user's token as a bearer token, and reading JSON replies.
    /// </summary>
    internal static class ApiHttp
    {
        /// <summary>
        /// The base address without a trailing slash.
        /// </summary>
        internal static string BaseUrl => (Settings.UrlApi ?? string.Empty).TrimEnd('/');

        /// <summary>
        /// An absolute http(s) address is kept as it is; a route is put under the base address.
        /// </summary>
        internal static string Url(string route)
        {
            if (Uri.TryCreate(route, UriKind.Absolute, out Uri absolute)
                && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
                return route;

            return BaseUrl + "/" + (route ?? string.Empty).TrimStart('/');
        }

        /// <summary>
        /// A client whose BaseAddress ends with a slash, so relative routes ("WH_T7/...") land
        /// under the base address. The token, when there is one, goes as a bearer token.
        /// </summary>
        internal static HttpClient CreateClient(string token = null)
        {
            var client = new HttpClient { BaseAddress = new Uri(BaseUrl + "/"), Timeout = TimeSpan.FromSeconds(60) };
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (string.IsNullOrEmpty(token))
                token = Session.AccessToken;
            if (!string.IsNullOrEmpty(token))
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            return client;
        }

        /// <summary>
        /// Reads a reply envelope (ApiResponse and the like). When the body does not say its
        /// HttpCode, the transport's status code is put there; a body that is not a JSON object
        /// gives an envelope holding only that code. A status that is not a success gives
        /// IsError true and IsSuccess false, as a call that never got a reply does.
        /// </summary>
        internal static async Task<T> ReadEnvelopeAsync<T>(HttpResponseMessage response)
        {
            string body = response.Content == null ? null : await response.Content.ReadAsStringAsync();
            JObject envelope = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(body))
                    envelope = JToken.Parse(body) as JObject;
            }
            catch (JsonReaderException)
            {
                envelope = null;
            }

            if (envelope == null)
                envelope = new JObject { ["Message"] = response.ReasonPhrase };
            if (envelope.Property("HttpCode", StringComparison.OrdinalIgnoreCase) == null)
                envelope["HttpCode"] = (int)response.StatusCode;
            if (!response.IsSuccessStatusCode)
            {
                envelope.Property("IsError", StringComparison.OrdinalIgnoreCase)?.Remove();
                envelope.Property("IsSuccess", StringComparison.OrdinalIgnoreCase)?.Remove();
                envelope["IsError"] = true;
                envelope["IsSuccess"] = false;
            }

            return envelope.ToObject<T>();
        }

        /// <summary>
        /// An envelope for a call that never got a reply (no connection, time-out).
        /// </summary>
        internal static T FailedEnvelope<T>(Exception ex)
        {
            return new JObject { ["HttpCode"] = 0, ["Message"] = ex.Message, ["IsError"] = true }.ToObject<T>();
        }

        /// <summary>
        /// Reads a plain JSON reply; an unsuccessful status or an empty body gives default(T).
        /// </summary>
        internal static async Task<T> ReadJsonAsync<T>(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode || response.Content == null)
                return default(T);

            string body = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrWhiteSpace(body))
                return default(T);

            return JsonConvert.DeserializeObject<T>(body);
        }

        /// <summary>
        /// GET route, reply read as an envelope.
        /// </summary>
        internal static async Task<T> GetEnvelopeAsync<T>(string route, string token = null)
        {
            try
            {
                using (var client = CreateClient(token))
                using (var response = await client.GetAsync(Url(route)))
                    return await ReadEnvelopeAsync<T>(response);
            }
            catch (HttpRequestException ex) { return FailedEnvelope<T>(ex); }
            catch (TaskCanceledException ex) { return FailedEnvelope<T>(ex); }
        }

        /// <summary>
        /// POST route with the body as JSON, reply read as an envelope.
        /// </summary>
        internal static async Task<T> PostEnvelopeAsync<T, TBody>(string route, TBody body, string token = null)
        {
            try
            {
                using (var client = CreateClient(token))
                using (var response = await client.PostAsJsonAsync(Url(route), body))
                    return await ReadEnvelopeAsync<T>(response);
            }
            catch (HttpRequestException ex) { return FailedEnvelope<T>(ex); }
            catch (TaskCanceledException ex) { return FailedEnvelope<T>(ex); }
        }

        /// <summary>
        /// GET route, reply read as plain JSON (default(T) when unsuccessful).
        /// </summary>
        internal static async Task<T> GetJsonAsync<T>(string route, string token = null)
        {
            using (var client = CreateClient(token))
            using (var response = await client.GetAsync(Url(route)))
                return await ReadJsonAsync<T>(response);
        }

        /// <summary>
        /// POST route with the body as JSON, reply read as plain JSON (default(T) when
        /// unsuccessful).
        /// </summary>
        internal static async Task<T> PostJsonAsync<T, TBody>(string route, TBody body, string token = null)
        {
            using (var client = CreateClient(token))
            using (var response = await client.PostAsJsonAsync(Url(route), body))
                return await ReadJsonAsync<T>(response);
        }

        /// <summary>
        /// A query string from names and values, each escaped.
        /// </summary>
        internal static string Query(IList<string> names, IList<string> values)
        {
            var parts = new List<string>();
            for (int i = 0; i < names.Count; i++)
                parts.Add(Uri.EscapeDataString(names[i] ?? string.Empty) + "=" + Uri.EscapeDataString(i < values.Count ? values[i] ?? string.Empty : string.Empty));
            return string.Join("&", parts);
        }
    }
}
