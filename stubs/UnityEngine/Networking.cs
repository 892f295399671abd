// Stand-in for Unity's web requests (UnityWebRequest, DownloadHandlerFile, WWW, WWWForm) over
// HttpClient. A request runs on the thread pool; the game polls isDone or yields it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        protected readonly MemoryStream m_buffer = new MemoryStream();

        public virtual byte[] data { get { lock (m_buffer) return m_buffer.ToArray(); } }
        public virtual string text { get { return Encoding.UTF8.GetString(data); } }

        internal virtual void Begin() { }
        internal virtual void Receive(byte[] bytes, int count) { lock (m_buffer) m_buffer.Write(bytes, 0, count); }
        internal virtual void End() { }
        public virtual void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes the body of a successful response to a file, creating its folder.</summary>
    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_path;
        private readonly bool m_append;
        private FileStream m_file;

        public DownloadHandlerFile(string path) : this(path, false) { }

        public DownloadHandlerFile(string path, bool append)
        {
            m_path = path;
            m_append = append;
        }

        public override byte[] data { get { return null; } }
        public override string text { get { return null; } }

        internal override void Begin()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_path));
            Directory.CreateDirectory(dir);
            m_file = new FileStream(m_path, m_append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
        }

        internal override void Receive(byte[] bytes, int count) { m_file.Write(bytes, 0, count); }

        internal override void End()
        {
            m_file?.Dispose();
            m_file = null;
        }

        public override void Dispose() { End(); }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { m_request = request; }

        public UnityWebRequest webRequest { get { return m_request; } }
        public override bool isDone { get { return m_request.isDone; } }
        public override float progress { get { return m_request.downloadProgress; } }
    }

    public class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, ConnectTimeout = TimeSpan.FromSeconds(10) }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private long m_downloaded;
        private long m_contentLength = -1;
        private volatile bool m_done;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        internal byte[] body;
        internal string contentType;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, "HEAD"); }

        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), body = form.data, contentType = "application/x-www-form-urlencoded" };
        }

        public bool isDone { get { return m_done; } }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public ulong downloadedBytes { get { return (ulong)Interlocked.Read(ref m_downloaded); } }

        public float downloadProgress
        {
            get
            {
                if (m_done) return 1f;
                long total = Interlocked.Read(ref m_contentLength);
                // Below 1 until the request is done (the file closed), as in Unity.
                return total > 0 ? Math.Min((float)downloadedBytes / total, 0.99f) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value) { m_requestHeaders[name] = value; }

        public string GetResponseHeader(string name)
        {
            lock (m_responseHeaders) return m_responseHeaders.TryGetValue(name, out string v) ? v : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Run starts on a pool thread, so isDone, responseCode and the other results can
            // change between two lines of game code, whereas Unity updates them on the main
            // thread.
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Run()
        {
            try
            {
                using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        msg.Content = new ByteArrayContent(body);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (KeyValuePair<string, string> h in m_requestHeaders)
                    {
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (HttpResponseMessage response = await Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
                    {
                        responseCode = (long)response.StatusCode;
                        lock (m_responseHeaders)
                        {
                            foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) m_responseHeaders[h.Key] = string.Join(",", h.Value);
                            foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) m_responseHeaders[h.Key] = string.Join(",", h.Value);
                        }
                        if (response.Content.Headers.ContentLength.HasValue) Interlocked.Exchange(ref m_contentLength, response.Content.Headers.ContentLength.Value);
                        if (responseCode >= 400)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                            // The body of an error response is never read, so the handler stays
                            // empty, whereas Unity still downloads that body into the handler.
                            return;
                        }
                        if (method == "HEAD") return;
                        DownloadHandler handler = downloadHandler;
                        handler?.Begin();
                        try
                        {
                            using (Stream stream = await response.Content.ReadAsStreamAsync(m_cancel.Token))
                            {
                                byte[] buffer = new byte[64 * 1024];
                                int n;
                                while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, m_cancel.Token)) > 0)
                                {
                                    handler?.Receive(buffer, n);
                                    Interlocked.Add(ref m_downloaded, n);
                                }
                            }
                        }
                        finally
                        {
                            handler?.End();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = "Request aborted";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                // Every failure except an abort gets this one message here, whereas Unity reports
                // causes such as an unresolved host with their own text.
                error = "Cannot connect to destination host: " + e.Message;
            }
            finally
            {
                m_done = true;
            }
        }

        public void Abort() { m_cancel.Cancel(); }

        public void Dispose()
        {
            if (!m_done) m_cancel.Cancel();
            downloadHandler?.Dispose();
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>Form fields, sent url-encoded as Unity sends a form without files.</summary>
    public class WWWForm
    {
        private readonly StringBuilder m_fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_fields.Length > 0) m_fields.Append('&');
            m_fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_fields.ToString()); } }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_request;

        public WWW(string url)
        {
            m_request = UnityWebRequest.Get(url);
            m_request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            m_request = UnityWebRequest.Post(url, form);
            m_request.SendWebRequest();
        }

        public string url { get { return m_request.url; } }
        public bool isDone { get { return m_request.isDone; } }
        public string error { get { return m_request.isDone ? m_request.error : null; } }
        public string text { get { return m_request.isDone ? m_request.downloadHandler.text : ""; } }
        public byte[] bytes { get { return m_request.isDone ? m_request.downloadHandler.data : new byte[0]; } }
        public override bool keepWaiting { get { return !m_request.isDone; } }

        public void Dispose() { m_request.Dispose(); }
    }
}
