// Stand-in for the licence server that SyteNex calls: a small local HTTP server on this machine
// that answers every call of the client (login, password reset, token check, licence resolve/check/release)
// and always refuses: it issues no token and grants no licence. It is not the product's server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    /// <summary>
    /// Runs a local HTTP listener on a background thread that answers each known API path with a
    /// fixed refusal status and JSON body, and any other path with 404 and a generic refusal. Start
    /// must follow construction; Dispose stops the listener, so the blocked GetContext throws and
    /// the serving loop returns. Each request body is read and discarded, and its path is logged
    /// under a lock so Requests can be read from another thread. Program serves on the argument,
    /// setting or default prefix until killed.
    /// </summary>
    public sealed class RefusingLicenseServer : IDisposable
    {
        /// <summary>Same setting and default as SyteNex.Remote.RemoteConstants.</summary>
        public const string ServerSetting = "SYTENEX_LICENSE_SERVER";
        public const string DefaultServer = "http://127.0.0.1:47123/";

        // path -> (HTTP status, JSON body). Each body carries the fields the client reads for that call.
        private static readonly Dictionary<string, KeyValuePair<int, string>> Answers = new Dictionary<string, KeyValuePair<int, string>>
        {
            { "/api/login", Refuse(401, "{\"success\":false,\"token\":\"\",\"code\":\"ERR_INVALID_CREDENTIALS\",\"message\":\"Invalid credentials\"}") },
            { "/api/password/reset", Refuse(404, "{\"success\":false,\"code\":\"ERR_USER_NOT_FOUND\",\"message\":\"User not found\"}") },
            { "/api/token/check", Refuse(401, "{\"success\":false,\"code\":\"ERR_INVALID_TOKEN\",\"message\":\"Invalid token\"}") },
            { "/api/license/resolve", Refuse(401, LicenceRefusal) },
            { "/api/license/check", Refuse(401, LicenceRefusal) },
            { "/api/license/release", Refuse(401, LicenceRefusal) },
        };

        private const string LicenceRefusal = "{\"status\":\"failure\",\"result\":\"ERR_INVALID_TOKEN\",\"message\":\"Invalid token\",\"id\":\"\",\"available\":0,\"total\":0,\"modules\":[]}";
        private const string UnknownCall = "{\"success\":false,\"code\":\"ERR_GENERIC\",\"status\":\"failure\",\"result\":\"ERR_GENERIC\",\"message\":\"Unknown call\"}";

        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private Thread thread;

        public RefusingLicenseServer(string prefix)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; }

        /// <summary>Paths of the calls received so far, in order.</summary>
        public IList<string> Requests { get { lock (requests) return requests.ToArray(); } }

        public static string PrefixFromSetting()
        {
            string setting = Environment.GetEnvironmentVariable(ServerSetting);
            return string.IsNullOrEmpty(setting) ? DefaultServer : setting;
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "RefusingLicenseServer" };
            thread.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) reader.ReadToEnd();
            lock (requests) requests.Add(path);

            KeyValuePair<int, string> answer;
            if (!Answers.TryGetValue(path, out answer))
                answer = Refuse(404, UnknownCall);
            Console.WriteLine("{0} {1} -> {2} (refused)", context.Request.HttpMethod, path, answer.Key);

            byte[] body = Encoding.UTF8.GetBytes(answer.Value);
            context.Response.StatusCode = answer.Key;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }

        private static KeyValuePair<int, string> Refuse(int status, string json)
        {
            return new KeyValuePair<int, string>(status, json);
        }
    }

    public static class Program
    {
        /// <summary>
        /// LicenseServer.exe [prefix]: serves until killed. The prefix defaults to the setting
        /// SYTENEX_LICENSE_SERVER, else http://127.0.0.1:47123/.
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new RefusingLicenseServer(args.Length > 0 ? args[0] : RefusingLicenseServer.PrefixFromSetting());
            server.Start();
            Console.WriteLine("Licence server stand-in (always refuses) listening on " + server.Prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
