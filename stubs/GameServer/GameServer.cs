// Stand-in for the game's web server. Answers what the game asks of its fixed hosts:
//   .../info.txt         server info for the ServerSDK stand-in (contacts, version, force-update
//                        flag, save/rank URLs, which the UnityWebRequest stand-in sends here,
//                        game list): the text of the data file InfoFile, by default info.txt
//                        beside the server, read on each request
//   .../words.json       the banned-word list
//   /rank/save.php       score upload: keeps the latest score per user_key and kind, answers
//                        {"rank": the uploader's place, "ranks": the list best first}
//   /rank/list.php       the rank list of a kind
//   /debug.php           debug messages, kept in DebugLog and printed
// Start: dotnet run --project stubs/GameServer -- [port]   (default 5080)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server
    {
        private class Entry
        {
            public string user_key;
            public string name;
            public long time;
            public long level;
            public double score;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, List<Entry>> _ranks = new Dictionary<string, List<Entry>>();
        private readonly object _lock = new object();

        public List<string> DebugLog { get; } = new List<string>();

        public string InfoFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "info.txt");

        private static readonly string[] _words = { "傻瓜", "笨蛋", "垃圾" };

        public void Start(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                string body;
                try
                {
                    body = Handle(ctx.Request.Url, ref status);
                }
                catch (Exception ex)
                {
                    status = 400;
                    body = ex.Message;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private string Handle(Uri url, ref int status)
        {
            string path = url.AbsolutePath;
            NameValueCollection q = HttpUtility.ParseQueryString(url.Query);
            if (path.EndsWith("/info.txt"))
                return File.ReadAllText(InfoFile);
            if (path.EndsWith("/words.json"))
                return JsonSerializer.Serialize(_words);
            if (path == "/debug.php")
            {
                string line = q["user_key"] + ": " + q["debug_msg"];
                lock (_lock)
                    DebugLog.Add(line);
                Console.WriteLine("debug " + line);
                return "ok";
            }
            if (path == "/rank/save.php")
            {
                string kind = q["kind"] ?? "0";
                var entry = new Entry
                {
                    user_key = q["user_key"],
                    name = q["name"],
                    time = long.Parse(q["time"] ?? "0"),
                    level = long.Parse(q["level"] ?? "0"),
                    score = double.Parse(q["score"] ?? "0", System.Globalization.CultureInfo.InvariantCulture),
                };
                lock (_lock)
                {
                    List<Entry> list;
                    if (!_ranks.TryGetValue(kind, out list))
                        _ranks[kind] = list = new List<Entry>();
                    list.RemoveAll(e => e.user_key == entry.user_key);
                    list.Add(entry);
                    list.Sort((a, b) => b.score.CompareTo(a.score));
                    return JsonSerializer.Serialize(new Dictionary<string, object>
                    {
                        ["rank"] = list.IndexOf(entry) + 1,
                        ["ranks"] = Rows(list),
                    });
                }
            }
            if (path == "/rank/list.php")
            {
                lock (_lock)
                {
                    List<Entry> list;
                    _ranks.TryGetValue(q["kind"] ?? "0", out list);
                    return JsonSerializer.Serialize(new Dictionary<string, object> { ["ranks"] = Rows(list ?? new List<Entry>()) });
                }
            }
            status = 404;
            return "not found";
        }

        private static object Rows(List<Entry> list)
        {
            return list.Take(50).Select(e => new Dictionary<string, object>
            {
                ["name"] = e.name,
                ["time"] = e.time,
                ["level"] = e.level,
                ["score"] = e.score,
            }).ToList();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var server = new Server();
            server.Start(port);
            Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            server.Stop();
        }
    }
}
