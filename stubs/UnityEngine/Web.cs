// Stand-in for Unity's web layer (WWW, WWWForm, UnityWebRequest): real HTTP on a background thread.
// The UNITY_HOST_MAP setting ("host=127.0.0.1:port;...") sends the hosts the code names to the
// stand-in servers; any other host fails as unreachable, so nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>One HTTP exchange, run on a thread; the coroutine waits while it is not done.</summary>
    internal sealed class WebCall
    {
        public volatile bool Done;
        public Action OnDone;
        public string Error;
        public long Status;
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        static string Map(string url, out string host)
        {
            var uri = new Uri(url);
            host = uri.Host;
            foreach (var pair in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(';'))
            {
                var kv = pair.Split('=');
                if (kv.Length == 2 && kv[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return null;
        }

        static int _pending;

        /// <summary>Waits (real time, at most a few seconds) for the calls in flight, so a reply is there by the next frame.</summary>
        internal static void AwaitPending()
        {
            for (int i = 0; i < 5000 && Volatile.Read(ref _pending) > 0; i++) Thread.Sleep(1);
        }

        readonly Action _start;
        public void Start() { _start(); }

        public WebCall(string url, string method, byte[] body, IDictionary<string, string> headers, bool autoStart = true)
        {
            Interlocked.Increment(ref _pending);
            _start = () => new Thread(() => Run(url, method, body, headers)) { IsBackground = true }.Start();
            if (autoStart) _start();
        }

        void Run(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                string host;
                var target = Map(url, out host);
                if (target == null) { Error = "Cannot resolve destination host"; return; }
                var request = (HttpWebRequest)WebRequest.Create(target);
                request.Method = method;
                request.Timeout = 10000;
                request.Headers["X-Original-Host"] = host;
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
                        else request.Headers[h.Key] = h.Value;
                if (body != null)
                {
                    if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                    using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
                using (response)
                {
                    Status = (long)response.StatusCode;
                    foreach (string key in response.Headers) Headers[key.ToUpperInvariant()] = response.Headers[key];
                    var ms = new MemoryStream();
                    response.GetResponseStream().CopyTo(ms);
                    Body = ms.ToArray();
                    if (Status >= 400) Error = "HTTP/1.1 " + Status + " " + response.StatusDescription;
                }
            }
            catch (WebException e)
            {
                Error = e.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host" : e.Message;
            }
            catch (Exception e) { Error = e.Message; }
            finally
            {
                Done = true;
                if (OnDone != null) OnDone();
                Interlocked.Decrement(ref _pending);
            }
        }
    }

    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebCall _call;
        public string url { get; private set; }

        public WWW(string url) : this(url, null, null, "GET") { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, "POST") { }
        public WWW(string url, byte[] postData) : this(url, postData, null, "POST") { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, postData == null ? "GET" : "POST") { }
        WWW(string url, byte[] body, Dictionary<string, string> headers, string method)
        {
            this.url = url;
            _call = new WebCall(url, method, body, headers);
        }

        public override bool keepWaiting { get { return !_call.Done; } }
        public bool isDone { get { return _call.Done; } }
        public float progress { get { return _call.Done ? 1f : 0f; } }
        public string error { get { return _call.Done ? _call.Error : null; } }
        public byte[] bytes { get { return _call.Body; } }
        public string text { get { return Encoding.UTF8.GetString(_call.Body); } }
        public Dictionary<string, string> responseHeaders { get { return _call.Headers; } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(_call.Body); return t; }
        }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine.Networking
{
    public partial class UploadHandler { internal byte[] _data; public byte[] data { get { return _data; } } public string contentType; }
    public partial class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { _data = data; } }
    public partial class DownloadHandler
    {
        internal byte[] _data = new byte[0];
        public byte[] data { get { return _data; } }
        public string text { get { return Encoding.UTF8.GetString(_data); } }
    }
    public partial class DownloadHandlerBuffer : DownloadHandler { }

    public sealed partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        WebCall _call;
        public string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public int timeout;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method) { this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Post(string url, WWWForm form)
        {
            var r = new UnityWebRequest(url, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data));
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }
        public static UnityWebRequest Post(string url, string postData)
        {
            var r = new UnityWebRequest(url, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }

        public void SetRequestHeader(string name, string value) { _headers[name] = value; }
        public string GetResponseHeader(string name) { string v; return _call != null && _call.Headers.TryGetValue(name.ToUpperInvariant(), out v) ? v : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            _call = new WebCall(url, method, uploadHandler != null ? uploadHandler.data : null, _headers, false);
            _call.OnDone = () => { downloadHandler._data = _call.Body; op.isDone = true; };
            _call.Start();
            return op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        public bool isDone { get { return _call != null && _call.Done; } }
        public bool isNetworkError { get { return isDone && _call.Error != null && _call.Status == 0; } }
        public bool isHttpError { get { return isDone && _call.Status >= 400; } }
        public string error { get { return isDone ? _call.Error : null; } }
        public long responseCode { get { return _call == null ? -1 : _call.Status; } }
        public void Dispose() { }
    }
}
