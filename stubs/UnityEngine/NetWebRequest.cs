// Stand-in for the Unity engine: UnityEngine.Networking.UnityWebRequest over the same mapped loopback HTTP as WWW. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes ?? Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly string method;
        byte[] body;
        Dictionary<string, string> headers;
        volatile bool done;

        UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => done;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Post(string uri, WWWForm form) => new UnityWebRequest(uri, "POST") { body = form.data, headers = form.headers };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                var r = await NetHttp.Send(url, new HttpMethod(method), body, headers, cts.Token);
                downloadHandler.bytes = r.data;
                responseCode = r.code;
                isNetworkError = r.error != null;
                error = r.error ?? (r.code >= 400 ? "HTTP/1.1 " + r.code + " " + r.reason : null);
                done = true;
                op.progress = 1f;
                op.isDone = true;
            });
            return op;
        }

        public void Dispose() { if (!done) cts.Cancel(); }
    }
}
