// Stand-in for Unity's web layer (WWW, WWWForm): real HTTP on a background thread.
// The UNITY_HOST_MAP setting ("host=127.0.0.1:port;...") sends the hosts the code names to the
// stand-in servers; any other host, or a mapping to anything but 127.0.0.1, fails as unreachable,
// so nothing leaves this machine.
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
        public string Error;
        public byte[] Body = new byte[0];

        static string Map(string url)
        {
            var uri = new Uri(url);
            foreach (var pair in (Environment.GetEnvironmentVariable("UNITY_HOST_MAP") ?? "").Split(';'))
            {
                var kv = pair.Split('=');
                if (kv.Length == 2 && kv[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase) && kv[1].Trim().StartsWith("127.0.0.1:"))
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

        public WebCall(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            Interlocked.Increment(ref _pending);
            new Thread(() => Run(url, method, body, headers)) { IsBackground = true }.Start();
        }

        void Run(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                var target = Map(url);
                if (target == null) { Error = "Cannot resolve destination host"; return; }
                var request = (HttpWebRequest)WebRequest.Create(target);
                request.Method = method;
                // Calls here give up after ten seconds, whereas Unity's WWW sets no timeout of its
                // own.
                request.Timeout = 10000;
                request.Proxy = null;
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
                    var ms = new MemoryStream();
                    response.GetResponseStream().CopyTo(ms);
                    Body = ms.ToArray();
                    if ((int)response.StatusCode >= 400) Error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.StatusDescription;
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
                Interlocked.Decrement(ref _pending);
            }
        }
    }

    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    public partial class WWW : CustomYieldInstruction
    {
        readonly WebCall _call;
        /// <summary>The frame that made it: as in Unity, the download is first seen done in a later frame.</summary>
        readonly int _frame = Time.frameCount;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { _call = new WebCall(url, postData == null ? "GET" : "POST", postData, headers); }

        public override bool keepWaiting { get { return !_call.Done || Time.frameCount == _frame; } }
        public string error { get { return _call.Done ? _call.Error : null; } }
        public string text { get { return Encoding.UTF8.GetString(_call.Body); } }
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(_call.Body); return t; }
        }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}
