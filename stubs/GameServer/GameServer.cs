// Stand-in for the game's server (api.php, uploader.php, files/): a small HTTP server on loopback that keeps
// accounts, songs and uploaded files in memory and answers in the shapes OrgNetworkManager's callers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
    class Account { public long id; public string token, nickname, avatar, deviceId, firebaseToken; }
    class Song
    {
        public long id, accountId;
        public string filename, title, category, meta;
        public float length;
        public DateTime created, chosen;
        public bool editorChoice;
        public Dictionary<long, float> rates = new Dictionary<long, float>();   // rater's accountId -> score in -1..1
        public float Avg => rates.Count == 0 ? 0 : rates.Values.Average();
        public float Score => rates.Values.Sum();
    }

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly object gate = new object();
    readonly List<Account> accounts = new List<Account>();
    readonly List<Song> songs = new List<Song>();
    readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    long nextSongId = 1;
    HttpListener listener;

    /// <summary>Accounts that Login reports with m = 1: each entry is an accountId (e.g. "1") or a nickname.</summary>
    public HashSet<string> Moderators { get; }
    /// <summary>The catalogue GetShop answers as shopData (shape read by ShopWindow.Process / ShopSlot.Bind).</summary>
    public string ShopData = DefaultShop;
    public int Port { get; private set; }
    public string Url => "http://127.0.0.1:" + Port + "/";

    /// <param name="port">0 picks a free port at Start.</param>
    public GameServer(int port = 0, params string[] moderators)
    {
        Port = port;
        Moderators = new HashSet<string>(moderators ?? new string[0]);
    }

    public void Start()
    {
        if (Port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add(Url);
        listener.Start();
        var l = listener;
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        });
    }

    public void Stop()
    {
        try { listener?.Stop(); listener?.Close(); } catch { }
        listener = null;
    }

    void Handle(HttpListenerContext ctx)
    {
        int status = 200;
        string contentType = "application/json; charset=utf-8";
        byte[] output;
        try
        {
            var req = ctx.Request;
            var ms = new MemoryStream();
            req.InputStream.CopyTo(ms);
            byte[] body = ms.ToArray();
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath.TrimStart('/'));
            if (req.HttpMethod == "POST" && path == "api.php")
            {
                var form = ParseForm(req.ContentType, body);
                string b64 = Encoding.UTF8.GetString(form["inputParams"]).Replace(' ', '+');
                var p = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(b64)));
                JObject answer;
                lock (gate) answer = Api(p);
                output = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            }
            else if (req.HttpMethod == "POST" && path == "uploader.php")
            {
                var form = ParseForm(req.ContentType, body);
                byte[] data = form.TryGetValue("file", out var f) ? f : body;
                string name = Guid.NewGuid().ToString("N") + ".dat";
                lock (gate) files[name] = data;
                contentType = "text/plain; charset=utf-8";
                output = Encoding.UTF8.GetBytes(name);
            }
            else if (req.HttpMethod == "GET" && path.StartsWith("files/"))
            {
                string name = path.Substring(6);
                byte[] data = null;
                if (name.IndexOfAny(new[] { '/', '\\' }) < 0 && name != ".." && name != ".")
                    lock (gate) files.TryGetValue(name, out data);
                if (data == null) { status = 404; contentType = "text/plain"; output = Encoding.UTF8.GetBytes("not found"); }
                else { contentType = "application/octet-stream"; output = data; }
            }
            else { status = 404; contentType = "text/plain"; output = Encoding.UTF8.GetBytes("not found"); }
        }
        catch (Exception e)
        {
            status = 400; contentType = "text/plain"; output = Encoding.UTF8.GetBytes("bad request: " + e.Message);
        }
        try
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = output.Length;
            ctx.Response.OutputStream.Write(output, 0, output.Length);
            ctx.Response.Close();
        }
        catch { }
    }

    /// <summary>Fields of an urlencoded or multipart/form-data body, by name.</summary>
    static Dictionary<string, byte[]> ParseForm(string contentType, byte[] body)
    {
        var d = new Dictionary<string, byte[]>();
        int bi = contentType == null ? -1 : contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
        if (bi < 0)
        {
            foreach (var pair in Encoding.ASCII.GetString(body).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) d[WebUtility.UrlDecode(pair.Substring(0, eq))] = Encoding.UTF8.GetBytes(WebUtility.UrlDecode(pair.Substring(eq + 1)));
            }
            return d;
        }
        string sep = "--" + contentType.Substring(bi + 9).Split(';')[0].Trim().Trim('"');
        string s = Encoding.Latin1.GetString(body);   // one char per byte, so indexes map to bytes
        int pos = s.IndexOf(sep, StringComparison.Ordinal);
        while (pos >= 0)
        {
            int start = pos + sep.Length;
            int next = s.IndexOf("\r\n" + sep, start, StringComparison.Ordinal);
            if (next < 0) break;
            string part = s.Substring(start, next - start);
            int h = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            var m = h < 0 ? Match.Empty : Regex.Match(part.Substring(0, h), "\\bname=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            if (m.Success) d[m.Groups[1].Value] = Encoding.Latin1.GetBytes(part.Substring(h + 4));
            pos = next + 2;
        }
        return d;
    }

    static string S(JObject p, string key) => (string)p[key] ?? "";
    static long L(JObject p, string key) => long.TryParse(S(p, key), out long v) ? v : -1;
    static JObject Status(string s) => new JObject { ["status"] = s };
    bool IsModerator(Account a) => Moderators.Contains(a.id.ToString()) || Moderators.Contains(a.nickname);

    JObject Api(JObject p)
    {
        string type = S(p, "type");
        string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", Inv);
        if (type == "Register")
        {
            var a = new Account
            {
                id = accounts.Count + 1, token = Guid.NewGuid().ToString("N"),
                nickname = S(p, "nickname"), avatar = S(p, "avatar"), deviceId = S(p, "deviceUniqueID")
            };
            accounts.Add(a);
            return new JObject { ["status"] = "ok", ["loginToken"] = a.token, ["accountId"] = a.id.ToString(), ["now"] = now };
        }
        string token = S(p, "logintoken");
        var me = accounts.Find(a => a.token == token);
        if (me == null) return Status("notfound");
        Song song = songs.Find(x => x.id == L(p, "clipId"));
        switch (type)
        {
            case "Login":
                return new JObject { ["status"] = "ok", ["accountId"] = me.id.ToString(), ["now"] = now, ["m"] = IsModerator(me) ? 1 : 0 };
            case "RemoteParams":
                return Status("ok");
            case "SetFirebaseToken":
                me.firebaseToken = S(p, "firebaseToken");
                return Status("ok");
            case "SetNickname":
                me.nickname = S(p, "nickname");
                return Status("ok");
            case "SetAvatar":
                me.avatar = S(p, "avatar");
                return Status("ok");
            case "GetProfile":
                var who = accounts.Find(a => a.id == L(p, "accountId"));
                if (who == null) return Status("notfound");
                return new JObject
                {
                    ["status"] = "ok",
                    ["profile"] = new JObject
                    {
                        // Profile.Pars reads level, followers and following and throws without them; the server
                        // keeps none of them, so it answers the starting values.
                        ["id"] = who.id.ToString(), ["nickname"] = who.nickname, ["avatar"] = who.avatar,
                        ["level"] = 1, ["followers"] = 0, ["following"] = 0
                    }
                };
            case "GetShop":
                return new JObject { ["status"] = "ok", ["shopData"] = ShopData };
            case "PublishSong":
                float.TryParse(S(p, "length").Replace(',', '.'), NumberStyles.Float, Inv, out float length);
                var added = new Song
                {
                    id = nextSongId++, accountId = me.id, filename = S(p, "filename"), title = S(p, "title"),
                    category = S(p, "category"), meta = S(p, "meta"), length = length, created = DateTime.Now
                };
                songs.Add(added);
                return new JObject { ["status"] = "ok", ["clipId"] = added.id.ToString() };
            case "GetNewMusics":
                return Clips(p, songs.OrderByDescending(x => x.id));
            case "BestMusicsOfDay":
                return Clips(p, Best(1));
            case "BestMusicsOfWeek":
                return Clips(p, Best(7));
            case "BestMusicsOfMonth":
                return Clips(p, Best(30));
            case "GetEditorChoiceSongs":
                return Clips(p, songs.Where(x => x.editorChoice).OrderByDescending(x => x.chosen).ThenByDescending(x => x.id));
            case "GetProfileMusics":
                return Clips(p, songs.Where(x => x.accountId == L(p, "accountId")).OrderByDescending(x => x.id));
            case "GetSearchSongs":
                string q = S(p, "searchText").Trim();
                return Clips(p, songs.Where(x => x.title.Contains(q, StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.id));
            case "GetBestWeekAuthors":
                var since = DateTime.Now.AddDays(-7);
                var authors = songs.Where(x => x.created >= since).GroupBy(x => x.accountId)
                    .Select(g => (account: accounts.Find(a => a.id == g.Key), score: g.Count() + g.Sum(x => x.Score)))
                    .OrderByDescending(t => t.score).ThenBy(t => t.account.id)
                    .Select(t => new JObject
                    {
                        ["accountId"] = t.account.id.ToString(), ["nickname"] = t.account.nickname,
                        ["avatar"] = t.account.avatar, ["score"] = t.score.ToString(Inv)
                    });
                return new JObject { ["status"] = "ok", ["onlineData"] = new JObject { ["authors"] = new JArray(Page(p, authors)) } };
            case "SetMusicRate":
                if (song == null) return Status("notfound");
                float.TryParse(S(p, "rateScore").Replace(',', '.'), NumberStyles.Float, Inv, out float rate);
                song.rates[me.id] = Math.Clamp(rate, -1f, 1f);
                return new JObject { ["status"] = "ok", ["rates"] = song.rates.Count.ToString(), ["avgRate"] = song.Avg.ToString(Inv) };
            case "RemoveSong":
            case "SetEditorChoiceSong":
            case "ChangeSongTitle":
                if (song == null) return Status("notfound");
                if (!IsModerator(me) && !(type == "RemoveSong" && song.accountId == me.id)) return Status("denied");
                if (type == "RemoveSong") songs.Remove(song);
                else if (type == "ChangeSongTitle") song.title = S(p, "title");
                else { song.editorChoice = true; song.chosen = DateTime.Now; }
                return Status("ok");
        }
        return Status("unknown");
    }

    /// <summary>Songs published within the last <paramref name="days"/> days, best average rating first.</summary>
    IEnumerable<Song> Best(int days)
    {
        var since = DateTime.Now.AddDays(-days);
        return songs.Where(x => x.created >= since).OrderByDescending(x => x.Avg).ThenByDescending(x => x.rates.Count).ThenByDescending(x => x.id);
    }

    /// <summary>The requested page (1-based "page", "perPage" rows) of a list.</summary>
    static IEnumerable<T> Page<T>(JObject p, IEnumerable<T> all)
    {
        int page = Math.Max(1, (int)Math.Max(1, L(p, "page")));
        long per = L(p, "perPage");
        int perPage = per > 0 ? (int)Math.Min(per, 1000) : 20;
        return all.Skip((page - 1) * perPage).Take(perPage).ToList();
    }

    JObject Clips(JObject p, IEnumerable<Song> list)
    {
        var clips = Page(p, list).Select(s =>
        {
            var a = accounts.Find(x => x.id == s.accountId);
            return new JObject
            {
                ["clipId"] = s.id.ToString(), ["accountId"] = s.accountId.ToString(), ["title"] = s.title, ["filename"] = s.filename,
                ["length"] = s.length, ["rates"] = s.rates.Count.ToString(), ["avgRate"] = s.Avg.ToString(Inv),
                ["score"] = s.Score.ToString(Inv), ["editorChoice"] = s.editorChoice, ["nickname"] = a.nickname, ["avatar"] = a.avatar
            };
        });
        return new JObject { ["status"] = "ok", ["onlineData"] = new JObject { ["clips"] = new JArray(clips) } };
    }

    const string DefaultShop = @"{""shopTitle"": ""فروشگاه سکه آنلاین"", ""items"": [
 {""id"": 0, ""title"": ""کیسه سکه"", ""coins"": 500, ""freeCoins"": 0, ""price"": ""9,000"", ""inDiscount"": false, ""sku"": ""coins_500"", ""skuDiscount"": ""coins_500_off"", ""priceDiscount"": """", ""recommended"": """"},
 {""id"": 1, ""title"": ""صندوق سکه"", ""coins"": 1500, ""freeCoins"": 200, ""price"": ""19,000"", ""inDiscount"": true, ""sku"": ""coins_1500"", ""skuDiscount"": ""coins_1500_off"", ""priceDiscount"": ""15,000"", ""recommended"": ""پیشنهاد ویژه""},
 {""id"": 2, ""title"": ""گنج سکه"", ""coins"": 4000, ""freeCoins"": 800, ""price"": ""39,000"", ""inDiscount"": false, ""sku"": ""coins_4000"", ""skuDiscount"": ""coins_4000_off"", ""priceDiscount"": """", ""recommended"": ""محبوب ترین""},
 {""id"": 3, ""title"": ""سکه بی نهایت"", ""coins"": -1, ""freeCoins"": 0, ""price"": ""99,000"", ""inDiscount"": false, ""sku"": ""coins_unlimited"", ""skuDiscount"": ""coins_unlimited_off"", ""priceDiscount"": """", ""recommended"": """"}]}";
}

static class Program
{
    /// <summary>dotnet run --project stubs/GameServer -- [--port 8090] [--moderator idOrNickname[,...]] ; runs until killed.</summary>
    static void Main(string[] args)
    {
        int port = 8090;
        var moderators = new List<string>();
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--moderator") moderators.AddRange(args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries));
        }
        var server = new GameServer(port, moderators.ToArray());
        server.Start();
        Console.WriteLine("Game server stand-in on " + server.Url + " (moderators: " + string.Join(",", moderators) + ")");
        Thread.Sleep(Timeout.Infinite);
    }
}
