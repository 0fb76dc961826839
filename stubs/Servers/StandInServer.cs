// Stand-in for the game's servers (Onyx backend, time server, version, news, coupons, more-games
// lists): one HttpListener on 127.0.0.1 that answers every route the game's code calls. The web
// layer of the engine stand-in maps the hosts the code names to this address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Servers
{
    /// <summary>What a route receives: the path, the query and form fields and the raw body.</summary>
    public class Request
    {
        public string Path;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
        public string Body = "";

        public string this[string key]
        {
            get { string v; return Fields.TryGetValue(key, out v) ? v : null; }
        }
    }

    /// <summary>What a route answers.</summary>
    public class Response
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body = new byte[0];

        public static Response Json(object value)
        {
            return new Response { Body = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(value)) };
        }

        public static Response Bytes(byte[] data, string type)
        {
            return new Response { ContentType = type, Body = data };
        }

        public static readonly Response NotFound = new Response { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
    }

    public class StandInServer
    {
        static StandInServer _current;

        /// <summary>The hosts the game's code names; all of them reach this server.</summary>
        static readonly string[] Hosts = { "services.example", "platform.example", "timeserver.example", "studio.example", "cdn.example", "localhost" };

        HttpListener _listener;
        readonly Dictionary<string, Func<Request, Response>> _routes = new Dictionary<string, Func<Request, Response>>(StringComparer.OrdinalIgnoreCase);

        StandInServer()
        {
            GameRoutes.Register(this);
            OnyxRoutes.Register(this);
        }

        /// <summary>Adds a route by its path, as the code's URLs name it (without the host).</summary>
        public void Route(string path, Func<Request, Response> handler)
        {
            _routes[path.TrimEnd('/')] = handler;
        }

        /// <summary>Starts listening on a free port of 127.0.0.1 and maps the code's hosts to it.</summary>
        public static void Start()
        {
            if (_current != null) return;
            var server = new StandInServer();
            int port = 18080;
            for (; ; port++)
            {
                try
                {
                    server._listener = new HttpListener();
                    server._listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    server._listener.Start();
                    break;
                }
                catch (Exception e) when (e is HttpListenerException || e is System.Net.Sockets.SocketException)
                {
                    if (port > 18400) throw;
                }
            }
            new Thread(server.Loop) { IsBackground = true, Name = "StandInServer" }.Start();
            var map = new StringBuilder();
            foreach (var host in Hosts) map.Append(host).Append("=127.0.0.1:").Append(port).Append(';');
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", map.ToString());
            _current = server;
        }

        /// <summary>Stops the server; requests then fail as with no connection.</summary>
        public static void Stop()
        {
            if (_current == null) return;
            try { _current._listener.Stop(); _current._listener.Close(); } catch (ObjectDisposedException) { }
            _current = null;
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = Read(context.Request);
                Func<Request, Response> handler;
                response = _routes.TryGetValue(request.Path.TrimEnd('/'), out handler) ? handler(request) : Response.NotFound;
            }
            catch (Exception e)
            {
                response = new Response { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(e.Message) };
            }
            try
            {
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        static Request Read(HttpListenerRequest http)
        {
            var request = new Request { Path = http.Url.AbsolutePath };
            foreach (string key in http.QueryString) if (key != null) request.Fields[key] = http.QueryString[key];
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8)) request.Body = reader.ReadToEnd();
            if ((http.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
            {
                var form = System.Web.HttpUtility.ParseQueryString(request.Body);
                foreach (string key in form) if (key != null) request.Fields[key] = form[key];
            }
            return request;
        }
    }
}
