// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, every URL sent to GAME_SERVER_URL (default http://127.0.0.1:8888).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW
    {
        /// <summary>
        /// Requests give up after 30 seconds, with the exception message as error; Unity's WWW has
        /// no such limit.
        /// </summary>
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<(string text, string error)> mTask;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            mTask = Request(url, form);
        }

        static async Task<(string text, string error)> Request(string url, WWWForm form)
        {
            try
            {
                string target = Redirect(url);
                HttpResponseMessage response = form == null
                    ? await sClient.GetAsync(target).ConfigureAwait(false)
                    : await sClient.PostAsync(target, new FormUrlEncodedContent(form.mFields)).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) return ("", (int)response.StatusCode + " " + response.ReasonPhrase);
                return (await response.Content.ReadAsStringAsync().ConfigureAwait(false), null);
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        // Keeps path and query, takes scheme, host and port from the setting.
        internal static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8888";
            Uri baseUri = new Uri(server);
            Uri uri = new Uri(url);
            return baseUri.Scheme + "://" + baseUri.Authority + uri.GetComponents(UriComponents.PathAndQuery, UriFormat.UriEscaped);
        }

        public bool isDone { get { return mTask.IsCompleted; } }

        // Blocks until the request is finished; "" when it failed.
        public string text { get { return mTask.GetAwaiter().GetResult().text; } }

        // Blocks until the request is finished; null when it succeeded.
        public string error { get { return mTask.GetAwaiter().GetResult().error; } }

        internal void Wait() { mTask.Wait(); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
    }
}
