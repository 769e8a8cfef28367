// Stand-in for the Unity engine's networking: UnityWebRequest really posts the form over HTTP.
// WEB_REQUEST_BASE, where set, replaces scheme, host and port of every request.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request times out after 10 seconds. Unity's UnityWebRequest has no timeout by
        /// default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        string url;
        WWWForm form;
        Task<HttpResponseMessage> task;

        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest { url = uri, form = formData }; }

        static string Rebase(string uri)
        {
            string b = Environment.GetEnvironmentVariable("WEB_REQUEST_BASE");
            if (string.IsNullOrEmpty(b)) return uri;
            var u = new Uri(uri);
            return b.TrimEnd('/') + u.PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = client.PostAsync(Rebase(url), new FormUrlEncodedContent(form.fields));
            var op = new UnityWebRequestAsyncOperation();
            op.done = () =>
            {
                // Frames run faster than real time here, so the frame that asks waits for the answer.
                try { task.Wait(); } catch (AggregateException) { }
                if (error == null && !isNetworkError && !isHttpError)
                {
                    if (task.IsFaulted || task.IsCanceled)
                    {
                        isNetworkError = true;
                        error = task.Exception != null ? task.Exception.GetBaseException().Message : "Request timeout";
                    }
                    else if (!task.Result.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)task.Result.StatusCode + " " + task.Result.ReasonPhrase;
                    }
                }
                return true;
            };
            return op;
        }

        /// <summary>
        /// This releases nothing, unlike Unity's, which frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
