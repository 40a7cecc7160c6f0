// Stand-in for the engine's web requests (Unity): real HTTP through HttpClient. A host ending in
// ".example" is sent to the base address in LESSONS_SERVER, keeping path and query.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data = new byte[0];
        public bool isDone { get; internal set; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        internal virtual void Received() { }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Received()
        {
            // Only a PNG header sets width and height here. Any other image, JPEG included, keeps
            // both at 0, whereas Unity decodes PNG and JPEG into pixels.
            texture = new Texture2D { bytes = data };
            // A PNG header gives the size; nothing is decoded.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                texture.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                texture.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        internal Task<HttpResponseMessage> task;
        internal bool finished;

        public override bool isDone
        {
            get
            {
                if (!finished && task.IsCompleted) Finish();
                return finished;
            }
        }

        internal void Finish()
        {
            finished = true;
            UnityWebRequest.inFlight.Remove(this);
            if (task.IsFaulted || task.IsCanceled)
            {
                request.isNetworkError = true;
                // Every failure gets this one message, a timeout included, while Unity's text
                // depends on the cause.
                request.error = "Cannot connect to destination host";
                return;
            }
            var response = task.Result;
            request.responseCode = (long)response.StatusCode;
            request.downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
            request.downloadHandler.isDone = true;
            request.downloadHandler.Received();
            if (request.responseCode >= 400)
            {
                request.isHttpError = true;
                request.error = $"HTTP/1.1 {request.responseCode} {response.ReasonPhrase}";
            }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests here fail after 30 seconds, while a UnityWebRequest has no timeout unless its
        /// timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static readonly List<UnityWebRequestAsyncOperation> inFlight = new List<UnityWebRequestAsyncOperation>();

        readonly HttpMethod method;
        readonly WWWForm form;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; }
        public DownloadHandler downloadHandler { get; internal set; } = new DownloadHandler();
        public bool isNetworkError { get; internal set; }
        public bool isHttpError { get; internal set; }
        public string error { get; internal set; }
        public long responseCode { get; internal set; }

        internal UnityWebRequest(string url, HttpMethod method, WWWForm form = null)
        {
            this.url = url;
            this.method = method;
            this.form = form;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, HttpMethod.Get);
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, HttpMethod.Post, formData);

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        internal static Uri Address(string url)
        {
            var uri = new Uri(url);
            var server = Environment.GetEnvironmentVariable("LESSONS_SERVER");
            if (uri.Host.EndsWith(".example") && !string.IsNullOrEmpty(server))
                return new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            return uri;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var message = new HttpRequestMessage(method, Address(url));
            foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
            var op = new UnityWebRequestAsyncOperation { request = this, task = client.SendAsync(message) };
            inFlight.Add(op);
            return op;
        }

        /// <summary>
        /// Does nothing here, while in Unity Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(uri, HttpMethod.Get) { downloadHandler = new DownloadHandlerTexture() };
    }
}
