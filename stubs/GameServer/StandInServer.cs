// Stand-in for the game's servers (main server, game server, channel sign-in check).
// It is not the real server: it answers each action by name from replies.json and keeps
// only the little state the login jobs need (accounts, sessions, nicknames) in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class StandInServer : IDisposable
    {
        class Account
        {
            public int Id;
            public string Name, Pwd, NickName, HeadGid;
            public DateTime Created = DateTime.Now;
            public int ZuanShi, JinBi;   // 余额：每次登录取 xingLogin2 的值，购买时扣除
            public Dictionary<string, int> Bought = new Dictionary<string, int>();   // 本次登录买到的物品 id -> 数量
        }

        // FirstLogin 的五个初始生物（selectId 0..4）对应的头像 id
        static readonly string[] StarterMids = { "1", "10", "8", "14", "50" };
        static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly string regLoginKey;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();   // by account name
        readonly Dictionary<string, Account> sessions = new Dictionary<string, Account>();   // by session cookie value
        JsonObject replies = new JsonObject();
        Thread thread;
        int nextId = 1001;

        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";
        public string MainServerUrl => BaseUrl + "mainjh/";
        public string SdkCheckUrl => BaseUrl + "login/check.html";

        public StandInServer(int port, string regLoginKey)
        {
            this.regLoginKey = regLoginKey;
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add(BaseUrl);
            AddAccount("demo", "demo123").NickName = "探险家";
        }

        public void Start()
        {
            string file = Environment.GetEnvironmentVariable("JH_REPLIES");
            if (string.IsNullOrEmpty(file)) file = Path.Combine(AppContext.BaseDirectory, "replies.json");
            replies = JsonNode.Parse(File.ReadAllText(file, Encoding.UTF8)).AsObject();
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "StandInServer" };
            thread.Start();
        }

        public void Dispose()
        {
            try { listener.Close(); } catch (ObjectDisposedException) { }
            thread?.Join(2000);
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }   // closed
                try
                {
                    Answer(ctx);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("StandInServer: " + e);
                    try { Send(ctx.Response, 500, "text/plain", e.Message); } catch (Exception) { }
                }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath.TrimEnd('/');
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name == "check.html")
            {
                // 渠道登录验证：有 token 即通过（"0" 表示成功）
                Send(ctx.Response, 200, "text/plain", string.IsNullOrEmpty(req.QueryString["sess"]) ? "1" : "0");
                return;
            }
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            string cookie = SessionCookie(req);
            JsonObject reply;
            if (cookie != null && name != "xingLogin2" && name != "login" && !sessions.ContainsKey(cookie.Substring("PHPSESSID=".Length)))
            {
                // 会话已失效（超时或账号在别处登录）：客户端回到 loading
                Send(ctx.Response, 200, "application/json; charset=utf-8", Result("-1", "登录超时").ToJsonString(JsonOut));
                return;
            }
            switch (name)
            {
                case "getServerList": reply = ServerList(); break;
                case "xingRegister": reply = Register(form["uname"], form["pwd"]); break;
                case "xingLogin": reply = Login(form["uname"], form["pwd"]); break;
                case "xingLogin2": reply = EnterGame(FindById(Decrypt(form["sid"], regLoginKey)), ctx.Response); break;
                case "login": reply = EnterGame(ChannelAccount(Decrypt(form["chUid"], regLoginKey)), ctx.Response); break;
                case "setNickName": reply = SetNickName(cookie, form["selectId"], form["nickName"]); break;
                case "getFirendMessage": reply = Messages(cookie, form["msgId"]); break;
                case "getShopList": reply = Pick(cookie, name, form["type"]); break;
                case "maoxian": reply = Pick(cookie, name, form["level"]); break;
                case "pkWithYiYu": reply = Pick(cookie, name, form["yyid"]); break;
                case "getMapStarJlInfo": reply = Pick(cookie, name, form["mapId"]); break;
                case "sureStarLq": reply = Pick(cookie, name, form["map"]); break;
                case "buZhuaMons": reply = Pick(cookie, name, form["isdj"]); break;
                case "getMaoXianGlv": reply = Pick(cookie, name, form["lv"]); break;
                case "getMaoXianGlvInfo": reply = Pick(cookie, name, form["id"]); break;
                case "gouMaiForJinBi": reply = Buy(cookie, form, name, false); break;
                case "gouMaiForZuanShi": reply = Buy(cookie, form, name, true); break;
                default: reply = Entry(name); break;
            }
            if (!reply.ContainsKey("state")) reply["state"] = "1";
            Send(ctx.Response, 200, "application/json; charset=utf-8", reply.ToJsonString(JsonOut));
        }

        static void Send(HttpListenerResponse resp, int code, string type, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            resp.StatusCode = code;
            resp.ContentType = type;
            resp.ContentLength64 = bytes.Length;
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.Close();
        }

        /// <summary>replies.json 中该动作的回复（副本）；没有条目时回复成功</summary>
        JsonObject Entry(string name)
        {
            JsonObject entry = replies[name]?.DeepClone() as JsonObject;
            return entry ?? new JsonObject { ["state"] = "1", ["msg"] = "成功" };
        }

        static JsonObject Result(string state, string msg)
        {
            return new JsonObject { ["state"] = state, ["msg"] = msg };
        }

        JsonObject ServerList()
        {
            JsonArray data = new JsonArray();
            data.Add(new JsonObject { ["id"] = "1", ["name"] = "进化岛一区", ["ip"] = BaseUrl });
            data.Add(new JsonObject { ["id"] = "2", ["name"] = "进化岛二区", ["ip"] = BaseUrl });
            return new JsonObject { ["state"] = "1", ["data"] = data };
        }

        Account AddAccount(string name, string pwd)
        {
            Account a = new Account { Id = nextId++, Name = name, Pwd = pwd };
            accounts[name] = a;
            return a;
        }

        JsonObject Register(string encName, string encPwd)
        {
            string name = Decrypt(encName, regLoginKey), pwd = Decrypt(encPwd, regLoginKey);
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pwd)) return Result("0", "账号或密码不能为空");
            if (accounts.ContainsKey(name)) return Result("0", "账号已存在");
            AddAccount(name, pwd);
            return Result("1", "注册成功");
        }

        JsonObject Login(string encName, string encPwd)
        {
            string name = Decrypt(encName, regLoginKey), pwd = Decrypt(encPwd, regLoginKey);
            Account a;
            if (name == null || !accounts.TryGetValue(name, out a) || a.Pwd == null || a.Pwd != pwd)
                return Result("0", "账号或密码错误");
            JsonObject r = Result("1", "登录成功");
            r["xingId"] = a.Id.ToString();
            return r;
        }

        Account FindById(string id)
        {
            return accounts.Values.FirstOrDefault(a => a.Id.ToString() == id);
        }

        Account ChannelAccount(string chUid)
        {
            if (string.IsNullOrEmpty(chUid)) return null;
            Account a;
            return accounts.TryGetValue("channel:" + chUid, out a) ? a : AddAccount("channel:" + chUid, null);
        }

        /// <summary>进入游戏服务器：新会话 cookie + 玩家全部数据（replies.json 的 xingLogin2 条目）</summary>
        JsonObject EnterGame(Account a, HttpListenerResponse resp)
        {
            if (a == null) return Result("0", "账号不存在");
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] token = new char[26];
            for (int i = 0; i < token.Length; i++) token[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            string value = new string(token);
            foreach (string old in sessions.Where(kv => kv.Value == a).Select(kv => kv.Key).ToList()) sessions.Remove(old);   // 别处的登录失效
            sessions[value] = a;
            resp.AppendHeader("Set-Cookie", "PHPSESSID=" + value + "; path=/");
            JsonObject p = Entry("xingLogin2");
            p["id"] = a.Id.ToString();
            p["nickName"] = a.NickName;   // null: 新账号，客户端进入开场动画和创建角色
            if (a.HeadGid != null) p["headGid"] = a.HeadGid;
            p["createTime"] = a.Created.ToString("yyyy-MM-dd HH:mm:ss");
            p["loginTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            a.ZuanShi = int.Parse(p["zuanshi"].ToString());
            a.JinBi = int.Parse(p["jinbi"].ToString());
            a.Bought.Clear();
            return p;
        }

        /// <summary>请求的会话 cookie 值（PHPSESSID=...）</summary>
        static string SessionCookie(HttpListenerRequest req)
        {
            string header = req.Headers["Cookie"] ?? "";
            foreach (string part in header.Split(';'))
            {
                string s = part.Trim();
                if (s.StartsWith("PHPSESSID=")) return s;
            }
            return null;
        }

        /// <summary>会话对应的账号；key 为客户端的 MMKey（cookie 的后 16 位）</summary>
        Account Session(string cookie, out string key)
        {
            key = null;
            Account a;
            if (cookie == null || !sessions.TryGetValue(cookie.Substring("PHPSESSID=".Length), out a)) return null;
            key = cookie.Substring(cookie.Length - 16);
            return a;
        }

        JsonObject SetNickName(string cookie, string encSelect, string encNick)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string nick = Decrypt(encNick, key);
            if (string.IsNullOrWhiteSpace(nick)) return Result("0", "昵称不能为空");
            if (accounts.Values.Any(o => o != a && o.NickName == nick)) return Result("0", "昵称已存在");
            int sel;
            a.NickName = nick;
            a.HeadGid = int.TryParse(Decrypt(encSelect, key), out sel) && sel >= 0 && sel < StarterMids.Length ? StarterMids[sel] : StarterMids[1];
            JsonObject r = Result("1", "创建角色成功");
            r["mos"] = Entry("xingLogin2")["mos"]?.DeepClone() ?? new JsonArray();
            r["headGid"] = a.HeadGid;
            return r;
        }

        /// <summary>消息轮询：每次只发一条 id 大于客户端 msgId 的消息（消息陆续到达），syslastId 为已发的最大 id</summary>
        JsonObject Messages(string cookie, string encMsgId)
        {
            JsonObject r = Entry("getFirendMessage");
            string key;
            int last = 0;
            Account a = Session(cookie, out key);
            if (a != null)
            {
                int.TryParse(Decrypt(encMsgId, key), out last);
                if (r["userInfo"] is JsonObject u)
                {
                    u["zuanshi"] = a.ZuanShi.ToString();
                    u["jinbi"] = a.JinBi.ToString();
                }
            }
            JsonArray msgs = r["msgs"] as JsonArray;
            if (msgs == null) return r;
            JsonArray news = new JsonArray();
            int max = last;
            foreach (JsonNode m in msgs)
            {
                int id;
                int.TryParse(m?["id"]?.ToString(), out id);
                if (id <= last) continue;
                news.Add(m.DeepClone());
                max = Math.Max(max, id);
                break;
            }
            r["msgs"] = news;
            r["syslastId"] = max.ToString();
            return r;
        }

        /// <summary>按请求字段的值取回复：条目中以该值为键的一项，没有时为整个条目</summary>
        JsonObject Pick(string cookie, string name, string encValue)
        {
            string key;
            Session(cookie, out key);
            JsonObject r = Entry(name);
            return r[Decrypt(encValue, key) ?? ""]?.DeepClone() as JsonObject ?? r;
        }

        /// <summary>商店购买：按物品 id 取回复；单价×数量超过余额时拒绝，成功时扣除余额并累加物品数量</summary>
        JsonObject Buy(string cookie, System.Collections.Specialized.NameValueCollection form, string name, bool zuan)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string id = Decrypt(form["id"], key) ?? "";
            int n;
            int.TryParse(Decrypt(form["gmCount"], key), out n);
            JsonObject r = Entry(name)[id]?.DeepClone() as JsonObject;
            if (r == null || n < 1) return Result("0", "该物品不存在");
            int cost = Price(id, zuan ? "zuanShi" : "price") * n;
            if (cost > (zuan ? a.ZuanShi : a.JinBi)) return Result("0", zuan ? "钻石不足，请先充值" : "金币不足");
            if (zuan) a.ZuanShi -= cost; else a.JinBi -= cost;
            r[zuan ? "zuanshi" : "jinbi"] = (zuan ? a.ZuanShi : a.JinBi).ToString();
            int had;
            a.Bought.TryGetValue(id, out had);
            a.Bought[id] = had + n;
            r["wpInfo"]["count"] = (int.Parse(r["wpInfo"]["count"].ToString()) + had + n).ToString();
            return r;
        }

        /// <summary>单价：商店列表（getShopList 各类）或钻石兑换（getPriceZuanShi）中该物品的价格</summary>
        int Price(string id, string field)
        {
            foreach (var list in replies["getShopList"] as JsonObject ?? new JsonObject())
                foreach (JsonNode d in list.Value?["data"] as JsonArray ?? new JsonArray())
                    if (d?["wpid"]?.ToString() == id && d[field] != null) return int.Parse(d[field].ToString());
            JsonNode p = replies["getPriceZuanShi"]?[id]?["data"]?[field];
            return p == null ? 0 : int.Parse(p.ToString());
        }

        /// <summary>解密客户端字段（JHCodeUtil.Encrypt 的逆运算）；失败返回 null</summary>
        static string Decrypt(string base64, string key)
        {
            if (base64 == null || key == null) return null;
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Encoding.UTF8.GetBytes(key);
                    aes.IV = Encoding.UTF8.GetBytes("1567864564688787");
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    byte[] data = Convert.FromBase64String(base64);
                    return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
