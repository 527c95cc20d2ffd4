// Tours server stand-in: HttpListener on http://127.0.0.1:<port>/ serving the API under /api/
// (see ApiHandlers.cs), previews under /previews/<file> and tour files under /files/<tourId>/<file>
// from its data folder. Usable in-process by tests: new TourServer(0, dir) picks a free port.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs.Server
{
    public sealed partial class TourServer : IDisposable
    {
        /// <summary>The data folder copied next to the binary on build.</summary>
        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "data");

        private static readonly Dictionary<string, string> ContentTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            [".png"] = "image/png", [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".webp"] = "image/webp",
            [".json"] = "application/json", [".xml"] = "application/xml", [".txt"] = "text/plain; charset=utf-8",
            [".mp3"] = "audio/mpeg", [".ogg"] = "audio/ogg", [".wav"] = "audio/wav", [".mp4"] = "video/mp4",
            [".webm"] = "video/webm",
        };

        private readonly DataFolder data;
        /// <summary>Sign-in tokens (token → user id), in memory only: a restart invalidates them all.</summary>
        private readonly ConcurrentDictionary<string, int> tokens = new();
        private HttpListener listener;

        public TourServer(int port, string dataDir)
        {
            if (port < 0 || port > 65535) throw new ArgumentOutOfRangeException(nameof(port));
            if (!Directory.Exists(dataDir)) throw new DirectoryNotFoundException($"No data folder {dataDir}");
            Port = port;
            data = new DataFolder(dataDir);
        }

        /// <summary>The port listened on; if 0 was given, the free port chosen by Start.</summary>
        public int Port { get; private set; }
        public string BaseUrl => $"http://127.0.0.1:{Port}/";
        public string ApiUrl => BaseUrl + "api/";
        public string DataDir => data.Root;
        /// <summary>Where the per-request log lines go; null for none.</summary>
        public TextWriter Log { get; set; } = Console.Out;

        public void Start()
        {
            if (listener != null) throw new InvalidOperationException("Already started");
            for (int attempt = 0; ; attempt++)
            {
                int port = Port != 0 ? Port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add($"http://127.0.0.1:{port}/");
                try { l.Start(); }
                catch (HttpListenerException) when (Port == 0 && attempt < 10) { l.Close(); continue; }
                Port = port;
                listener = l;
                break;
            }
            _ = Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            try { listener?.Close(); } catch (ObjectDisposedException) { }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var watch = Stopwatch.StartNew();
            var req = ctx.Request;
            var resp = ctx.Response;
            try { Route(req, resp); }
            catch (Exception e)
            {
                try { Send(resp, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.ToString())); } catch { }
            }
            finally
            {
                try { resp.Close(); } catch { }
            }
            Log?.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {req.HttpMethod} {req.RawUrl} -> {resp.StatusCode} ({watch.ElapsedMilliseconds} ms)");
        }

        private void Route(HttpListenerRequest req, HttpListenerResponse resp)
        {
            var path = req.Url.AbsolutePath;
            if (path.StartsWith("/api/", StringComparison.Ordinal))
            {
                var (status, json) = Api(req, path.Substring("/api/".Length));
                Send(resp, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json ?? ""));
                return;
            }

            string file = null;
            if (path.StartsWith("/previews/", StringComparison.Ordinal))
                file = data.SafeFile("previews", Uri.UnescapeDataString(path.Substring("/previews/".Length)));
            else if (path.StartsWith("/files/", StringComparison.Ordinal))
                file = data.SafeFile("tours", Uri.UnescapeDataString(path.Substring("/files/".Length)));

            if (file == null || (req.HttpMethod != "GET" && req.HttpMethod != "HEAD"))
            {
                Send(resp, file == null ? 404 : 405, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(file == null ? "Not found" : "Method not allowed"));
                return;
            }
            var type = ContentTypes.TryGetValue(Path.GetExtension(file), out var t) ? t : "application/octet-stream";
            var bytes = File.ReadAllBytes(file);
            if (req.HttpMethod == "HEAD") { resp.StatusCode = 200; resp.ContentType = type; resp.ContentLength64 = bytes.Length; }
            else Send(resp, 200, type, bytes);
        }

        private static void Send(HttpListenerResponse resp, int status, string contentType, byte[] body)
        {
            resp.StatusCode = status;
            resp.ContentType = contentType;
            resp.ContentLength64 = body.Length;
            resp.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>Absolute URL on this server for a data value: http(s) URLs stay, "/x" is a server path,
        /// anything else is a path below <paramref name="folder"/>.</summary>
        private string Absolute(string value, string folder)
        {
            if (string.IsNullOrEmpty(value)) return value;
            if (value.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || value.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return value;
            var path = value.StartsWith('/') ? value.TrimStart('/') : folder + value;
            return BaseUrl + string.Join("/", path.Replace('\\', '/').Split('/').Select(Uri.EscapeDataString));
        }
    }
}
