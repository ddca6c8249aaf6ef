// Stand-in for the Unity engine: WWW, WWWForm, Ping over real loopback HTTP/TCP, hosts sent through EngineHost.HostMap. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // One HttpClient for all requests; every address goes through the host map and only loopback is contacted.
    internal static class NetHttp
    {
        public const string NotMapped = "host not mapped";
        public static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };

        // host -> mapped host:port (port stays when the value has none); false when not mapped and not loopback.
        public static bool Map(string host, int port, out string newHost, out int newPort)
        {
            newHost = host; newPort = port;
            var map = EngineHost.HostMap;
            if (map != null && (map.TryGetValue(host + ":" + port, out string value) || map.TryGetValue(host, out value)))
            {
                int colon = value.LastIndexOf(':');
                if (colon > 0 && int.TryParse(value.Substring(colon + 1), out int p)) { newHost = value.Substring(0, colon); newPort = p; }
                else newHost = value;
            }
            return IsLoopback(newHost);
        }

        static bool IsLoopback(string host) =>
            string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) ||
            (IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip));

        public sealed class Reply { public byte[] data; public int code; public string reason, error; }

        // Never throws: a failure before any answer comes back as error (code 0).
        public static async Task<Reply> Send(string url, HttpMethod method, byte[] body, Dictionary<string, string> headers, CancellationToken ct)
        {
            var r = new Reply();
            try
            {
                Uri target = MapUrl(url);
                if (target == null) { r.error = NotMapped; return r; }
                using var req = new HttpRequestMessage(method, target);
                if (body != null) req.Content = new ByteArrayContent(body);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var resp = await Client.SendAsync(req, ct);
                r.data = await resp.Content.ReadAsByteArrayAsync(ct);
                r.code = (int)resp.StatusCode;
                r.reason = resp.ReasonPhrase;
            }
            catch (Exception e) { r.error = ct.IsCancellationRequested ? "aborted" : e.Message; }
            return r;
        }

        // Only loopback hosts are reached: a request still running when the game looks at it gets its answer within that
        // frame (up to 10 s of real time, the game's own time-out), so replies never race the frame loop on a busy machine.
        public static void WaitFrame(Task task) { if (!task.IsCompleted) task.Wait(TimeSpan.FromSeconds(10)); }

        public static Uri MapUrl(string url)
        {
            var uri = new Uri(url);
            if (!Map(uri.Host, uri.Port, out string host, out int port)) return null;
            return new UriBuilder(uri) { Host = host, Port = port }.Uri;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string err;
        readonly Task running;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            running = Task.Run(() => Run(postData, headers));
        }

        async Task Run(byte[] postData, Dictionary<string, string> headers)
        {
            var r = await NetHttp.Send(url, postData != null ? HttpMethod.Post : HttpMethod.Get, postData, headers, cts.Token);
            data = r.data;
            err = r.error ?? (r.code >= 400 ? r.code + " " + r.reason : null);
            done = true;
        }

        public string url { get; }
        public bool isDone { get { NetHttp.WaitFrame(running); return done; } }
        public string error => done ? err : null;
        public byte[] bytes => done && data != null ? data : Array.Empty<byte>();
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public override bool keepWaiting => !isDone;
        public void Dispose() { if (!done) cts.Cancel(); }
    }

    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }

    // Stands in for an ICMP ping by a TCP connect to the mapped host:port (port 80 when the map gives none).
    public sealed class Ping
    {
        volatile bool done;
        int ms = -1;
        readonly Task running;

        public Ping(string address)
        {
            running = Task.Run(async () =>
            {
                try
                {
                    if (EngineHost.HostMap == null || !EngineHost.HostMap.ContainsKey(address) || !NetHttp.Map(address, 80, out string host, out int port)) return;
                    var sw = System.Diagnostics.Stopwatch.StartNew();
                    using var client = new TcpClient();
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await client.ConnectAsync(host, port, cts.Token);
                    ms = (int)sw.ElapsedMilliseconds;
                    done = true;
                }
                catch (Exception) { } // no answer: never done, time stays -1
            });
        }

        public bool isDone { get { NetHttp.WaitFrame(running); return done; } }
        public int time => done ? ms : -1;
    }
}
