// Stand-in for the game's servers (main server, game server, channel sign-in check).
// It is not the real server: it answers each action by name from replies.json and keeps in
// memory only the little state that the jobs' own checks need: accounts, sessions and nicknames,
// and for one login the gold, diamonds, stamina and fame, one-time claims and the changes a job
// makes (creatures, warehouse, tribe, talents, pairing, line-ups, team rooms).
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
            public int ZuanShi, JinBi, TiLi, MingWang;   // 余额、体力、名望：每次登录取 xingLogin2 的值，购买、冒险时增减
            public Dictionary<string, int> Bought = new Dictionary<string, int>();   // 本次登录买到的物品 id -> 数量；买走的生物、领过的奖励
            public Dictionary<string, int> Bound = new Dictionary<string, int>();    // 生物 id -> 绑定的技能序号（本次登录）
            public Dictionary<string, JsonObject> Mons = new Dictionary<string, JsonObject>();   // 本次登录改动过的生物
            public JsonArray[] Store;                                                // 仓库（本次登录）：物品、生物
            public Dictionary<string, int> Held = new Dictionary<string, int>();     // 存取过的用户物品 id -> 背包里的数量
            public int WpPages, SwPages;                                             // 已解锁的仓库页数
            public JsonObject Pairing;                                               // 生物训练：发布或训练中的生物（本次登录的最后一次回复）
            public int MaoXian;                                                      // 新注册玩家的冒险关卡（从第1关开始）；0：用 xingLogin2 的数据
            public JsonObject Pvp = new JsonObject();                                // 竞技玩法（本次登录）：防守阵容、排位/单挑/3v3 的出战生物、轮询次数
            public TeamRoom Room;                                                    // 所在的组队房间（部落之争 / 魔兽 / 通灵，本次登录）
            public string BlId = "0";                                                // 所在部落（本次登录）：createBl 建立，exitBuLuo 退出
            public JsonObject Founded;                                               // 本次登录建立的部落：blId、部落名、种族、酋长
        }

        class TeamRoom
        {
            public string Kind, Leader;       // 玩法 bl / jt / tl，队长昵称
            public bool Lead, Map, Fight;     // 自己是队长，队伍在地图上，队长选定了对手
            public int Polls, Fights;         // 进房后的轮询次数，已打的战斗数
            public JsonArray Mons;            // 各位置上的生物（客户端 monArrs 的格式）
            public JsonNode Zf;               // 使用中的阵法 zfInfo
            public JsonObject Counts = new JsonObject();   // 上一场战斗后的次数、积分、资源（之后的轮询照此回复）
            public string Target, NanDu;      // 队长选定的对手（部落之争的房间号 / 魔兽 id），通灵房间的难度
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
            if (path.StartsWith("/img/"))
            {
                // 开服活动的图片：replies.json 的 "img" 条目列出存在的图片，其余 404
                Send(ctx.Response, replies["img"]?[name] != null ? 200 : 404, "image/png", "");
                return;
            }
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
            if (cookie != null && !path.StartsWith("/mainjh/") && name != "xingLogin2" && name != "login" && !sessions.ContainsKey(cookie.Substring("PHPSESSID=".Length)))
            {
                // 游戏服务器的会话已失效（超时或账号在别处登录）：客户端回到 loading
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
                case "maoxian": reply = MaoXian(cookie, form); break;
                case "pkWithYiYu": reply = Pick(cookie, name, form["yyid"]); break;
                case "getMapStarJlInfo": reply = Pick(cookie, name, form["mapId"]); break;
                case "sureStarLq": reply = Pick(cookie, name, form["map"]); break;
                case "buZhuaMons": reply = Pick(cookie, name, form["isdj"]); break;
                case "getMaoXianGlv": reply = Pick(cookie, name, form["lv"]); break;
                case "getMaoXianGlvInfo": reply = Pick(cookie, name, form["id"]); break;
                case "addPkPostion": reply = Formation(cookie, form); break;
                case "getPriceZuanShi": reply = Pick(cookie, name, form["wpId"]); break;
                case "getSingerMonsterInfo": reply = Pick(cookie, name, form["umid"]); break;
                case "getMessage": reply = Chat(cookie, form); break;
                case "getShopMonList": reply = MonList(cookie); break;
                case "gouMaiMons": reply = BuyMon(cookie, form); break;
                case "lingQuPaiMaiMonsters": reply = Once(cookie, name, null, "没有可以领取的生物"); break;
                case "addFirend": reply = Once(cookie, name, form["nickName"], "对方已经是你的好友", "该玩家不存在"); break;
                case "getTJFriendsTwo": reply = Recommend(cookie); break;
                case "canUsInfo": reply = Pick(cookie, name, form["suid"]); break;
                case "getInviteInfo": case "writeCode": case "lqInvitePrize": reply = Invite(cookie, form, name); break;
                case "getChengJiuInfo": reply = Achievements(cookie, form); break;
                case "lingQuChengJiu": reply = Once(cookie, name, form["id"], "该成就奖励已领取"); break;
                case "getChouQuInfo": reply = DrawInfo(cookie); break;
                case "chouQuJiYin": reply = Draw(cookie, form); break;
                case "getDantiaoShopList": reply = Points(cookie); break;
                case "exchangeDantiao": reply = Exchange(cookie, form); break;
                case "gouMaiForJinBi": reply = Buy(cookie, form, name, false); break;
                case "gouMaiForZuanShi": reply = Buy(cookie, form, name, true); break;
                case "useWuPin": reply = ByItem(cookie, form, name, "uwpId"); break;
                case "chuShou": reply = ByItem(cookie, form, name, "id"); break;
                case "getMonsterTuJian": reply = Pick(cookie, name, form["raceId"]); break;
                case "getMonsterInfo": reply = Pick(cookie, name, form["mid"]); break;
                case "getZBTJ": reply = Pick(cookie, name, form["wpLevel"]); break;
                case "getZhuangBeiInfo": reply = Pick(cookie, name, form["wpId"]); break;
                case "useCh": reply = Pick(cookie, name, form["currentId"]); break;
                case "bianSe": case "xianjiMos": case "fenPeiShuXing": case "xingGeConver": case "zhuanSheng":
                case "reloadAtt": case "reloadAttToOk": case "checkMonSkilIsBd": case "monSkBangDing": reply = Creature(cookie, form, name); break;
                case "wupinCK": case "monCK": case "wpCkSj": case "swCkSj": case "storeThings": case "getStoreThings": reply = Store(cookie, form, name); break;
                case "getLqLJCZ": case "getDailyCZLq": case "getHdXhzsLq": case "getSWLLq": case "getMxLq": reply = Once(cookie, name, form["hid"], "该奖励已领取"); break;
                case "getExchangeUrl": reply = Once(cookie, name, form["id"], "该商品已经售完"); break;
                case "fuHuaAgg": reply = Once(cookie, name, null, "今天已经孵化过彩蛋了"); break;
                case "sureBzdh": reply = Once(cookie, name, form["id"], "材料不足"); break;
                case "getKaiFuQianDaoJiangLi": reply = Once(cookie, name, form["cDay"], "该天奖励已领取"); break;
                case "getQianDaoJiangLi": reply = Once(cookie, name, null, "今天已经签到过了"); break;
                case "getLunchInfoUrl": case "getLunch": case "getWishInfoUrl": case "getWishImgsUrl": case "getWishPrize":
                case "getKaiFuQianDaoList": case "getQianDaoList": case "getKaiFuAllInfo": reply = Welfare(cookie, name); break;
                case "getDefend": case "defendBattle": case "downBattle": case "getPaiWeiUpInfo": case "upPaiweMons":
                case "getDanTiaoZhiWangInfo": case "topMonsterForDanTiao": case "getKofInfo": case "kofBattle":
                case "startKoftMatch": case "kofReLoad": case "getHuSongJL": case "shiWuLianPk":
                case "huSong": case "getHuSongList": case "qiangDuoHuSong": case "LqDuanWeiJl":
                case "getJinJiChangInfo": case "jinJiChangPk": case "danTiaoPk": case "paiWeiPk": reply = Pvp(cookie, form, name); break;
                case "useZhenFa":
                    reply = Pick(cookie, name, form["zfId"]);
                    TeamRoom room = Session(cookie, out _)?.Room;
                    if (room != null && reply["zfInfo"] != null) room.Zf = reply["zfInfo"].DeepClone();
                    break;
                case "blCreateFactionRoom": case "blinRoom": case "blBattle": case "blTRRoom": case "blReady": case "blOpenMap": case "blCloseMap": case "goBlPK": case "blExitRoom": case "blReLoad":
                case "createJTRoom": case "jtinRoom": case "jtBattle": case "jtTRRoom": case "jtReady": case "jtOpenMap": case "jtCloseMap": case "goJTPK": case "jtExitRoom": case "jtReLoad":
                case "createTLRoom": case "inTLRoom": case "tlBattle": case "tlTRRoom": case "tlReady": case "tlPk": case "exitTLRoom": case "tlReLoad": reply = Room(cookie, form, name); break;
                case "lqHuoYueSinger": reply = Earn(cookie, Once(cookie, name, form["typeId"], "该任务奖励已领取"), "adJb"); break;
                case "daTiMu": reply = Earn(cookie, Earn(cookie, Pick(cookie, name, form["tid"]), "jinbi"), "mingWang"); break;
                case "getDaoMuData": case "DaoMuing": case "reloadDaoMu": reply = DaoMu(cookie, form, name); break;
                case "getTianFuInfo": case "upTianFu": reply = Talent(cookie, form, name); break;
                case "hangUpJPCW": reply = Pairing(cookie, name, Pick(cookie, name, form["MonId"])); break;
                case "selectJiaoPeiInfo": case "QQJp": case "getBackSW": reply = Pairing(cookie, name, Entry(name)); break;
                case "lQSW": reply = Pairing(cookie, name, Pick(cookie, name, form["zuanShi"])); break;
                case "createBl": case "exitBuLuo": case "tiChuBuLuo": case "optShenQing": case "clearAllSq": case "zengSongTCY": case "getBuLuoBossInfo":
                case "buLuoInfo": case "buLuoChengYuan": case "hGChengYuan": case "buLuoShenQing": case "getBlCkInfo": reply = Tribe(cookie, form, name); break;
                case "renMingBuLuo": case "buyGoods": reply = Pick(cookie, name, form["type"]); break;
                case "jianShe": reply = Pick(cookie, name, form["jianSheType"]); break;
                case "blQiangDuo": reply = Pick(cookie, name, form["tuid"]); break;
                case "shenQingBuLuo": reply = Pick(cookie, name, form["blId"]); break;
                case "lqblgz": reply = Once(cookie, name, null, "今日工资已领取"); break;
                case "pkBlBoss": reply = Once(cookie, name, null, "今日挑战次数已用完"); break;
                default: reply = Entry(name); break;
            }
            Balance(cookie, reply);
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
            return replies[name]?.DeepClone() as JsonObject ?? new JsonObject { ["state"] = "1", ["msg"] = "成功" };
        }

        static JsonObject Result(string state, string msg)
        {
            return new JsonObject { ["state"] = state, ["msg"] = msg };
        }

        JsonObject ServerList()
        {
            JsonArray data = new JsonArray();
            data.Add(new JsonObject { ["id"] = "1", ["name"] = "一区", ["ip"] = BaseUrl });
            data.Add(new JsonObject { ["id"] = "2", ["name"] = "二区", ["ip"] = BaseUrl });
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
            AddAccount(name, pwd).MaoXian = 1;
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
            if (a.MaoXian > 0)
            {
                p["maoxianlevel"] = a.MaoXian.ToString();   // 新玩家：冒险和食物链从头开始
                p["level"] = "1";
                p["starInfo"] = new JsonArray();
            }
            a.ZuanShi = int.Parse(p["zuanshi"].ToString());
            a.JinBi = int.Parse(p["jinbi"].ToString());
            a.TiLi = int.Parse(p["tiLi"].ToString());
            a.MingWang = int.Parse(p["mingWang"].ToString());
            a.Bought.Clear();
            a.Bound.Clear();
            a.Mons.Clear();
            a.Held.Clear();
            a.Pairing = null;
            a.Pvp.Clear();
            a.Room = null;
            a.BlId = p["blId"]?.ToString() ?? "0";
            a.Store = new[] { Entry("wupinCK")["result"]?.DeepClone() as JsonArray ?? new JsonArray(), Entry("monCK")["result"]?.DeepClone() as JsonArray ?? new JsonArray() };
            a.WpPages = a.SwPages = 1;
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

        /// <summary>消息轮询：每次只发一条 id 大于客户端 msgId 的消息（消息陆续到达），syslastId 为已发的最大 id；
        /// userInfo 为本次登录的余额、体力、名望和所在部落</summary>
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
                    u["tiLi"] = a.TiLi.ToString();
                    u["mingWang"] = a.MingWang.ToString();
                    u["blId"] = a.BlId;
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

        /// <summary>冒险：新玩家打当前关卡为首通（条目 "new"，关卡+1）；其余按关卡取回复，新玩家的关卡不变</summary>
        JsonObject MaoXian(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Account a = Session(cookie, out key);
            bool first = a != null && a.MaoXian > 0 && Decrypt(form["level"], key) == a.MaoXian.ToString();
            JsonObject r = first ? (JsonObject)Entry("maoxian")["new"].DeepClone() : Pick(cookie, "maoxian", form["level"]);
            if (first) a.MaoXian++;
            if (a != null && a.MaoXian > 0 && r.ContainsKey("maoxianlevel")) r["maoxianlevel"] = a.MaoXian.ToString();
            return r;
        }

        /// <summary>布阵：生物上到该位置，原在该位置的生物下阵；回复全部生物（本次登录改动过的为准）</summary>
        JsonObject Formation(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string id = Decrypt(form["usGuaiWuId"], key) ?? "", pos = Decrypt(form["postion"], key) ?? "0";
            JsonObject r = Result("1", "布阵成功");
            JsonArray mos = new JsonArray();
            foreach (JsonNode m in (JsonArray)Entry("xingLogin2")["mos"])
            {
                string mid = m["id"].ToString();
                JsonObject mon = a.Mons.TryGetValue(mid, out JsonObject c) ? c : (JsonObject)m.DeepClone();
                if (mid == id) mon["pkPostion"] = pos;
                else if (mon["pkPostion"].ToString() == pos) mon["pkPostion"] = "0";
                a.Mons[mid] = mon;
                mos.Add(mon.DeepClone());
            }
            r["mos"] = mos;
            return r;
        }

        /// <summary>组队房间（部落之争 bl、魔兽 jt、通灵 tl）：建房或进房（条目按房间号 / 难度分项）后记下房间的成员；
        /// 上阵、踢人、准备改成员，队长巡逻时队伍在地图上；轮询按进房后第 n 次取条目的 "n" 分项（"*" 为其余），
        /// 分项的 join 是这时进房的队员（已在房间的不再入座）；队长选定对手后的下一次轮询开战（条目 pk 的第 k 场），
        /// 对手是选定的部落或魔兽（地图上的名字），通灵的关卡为房间的难度</summary>
        JsonObject Room(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string kind = name.StartsWith("bl") || name == "goBlPK" ? "bl" : name.ToLower().Contains("jt") ? "jt" : "tl";
            string pos = kind == "tl" ? "pkPostion" : "pkPosition", me = a.Id.ToString();
            string Field(string f) => Decrypt(form[f], key) ?? "";
            JsonObject r = Entry(name);
            TeamRoom room = a.Room;
            bool join = name.EndsWith("inRoom") || name == "inTLRoom";
            if (join || name.Contains("reate"))
            {
                r = join ? Pick(cookie, name, form["roomId"]) : kind == "tl" ? Pick(cookie, name, form["nandu"]) : r;
                if (r["state"]?.ToString() != "1" && r.ContainsKey("state")) return r;
                a.Room = new TeamRoom { Kind = kind, Lead = !join, Map = join && kind != "tl", NanDu = r["nandu"]?.ToString(),
                    Leader = join ? r["nickName"].ToString() : a.NickName, Mons = r["monArrs"] as JsonArray ?? new JsonArray() };
                r["nickName"] = a.Room.Leader;
                r["monArrs"] = a.Room.Mons.DeepClone();
                return r;
            }
            if (room == null || room.Kind != kind) return Result("0", "你不在房间中");
            JsonNode mine = room.Mons.FirstOrDefault(m => m["uid"].ToString() == me);
            if (name.EndsWith("Battle"))
            {
                JsonObject mon = Owned("mos", Field("mid"));
                if (mon == null) return Result("0", "该生物不存在");
                if (room.Mons.Any(m => m != mine && m[pos].ToString() == Field("p"))) return Result("0", "该位置已有队员");
                room.Mons.Remove(mine);
                room.Mons.Add(new JsonObject { [pos] = Field("p"), [kind == "tl" ? "sourceMid" : "imageId"] = mon["mid"].ToString(), ["isReady"] = "0", ["uid"] = me,
                    ["isBY"] = mon["isBY"].ToString(), ["byColor"] = mon["byColor"].ToString(), ["lv"] = Entry("xingLogin2")["level"].ToString(), ["nickName"] = a.NickName });
            }
            else if (name.EndsWith("TRRoom"))
            {
                if (!room.Lead || !room.Mons.Remove(room.Mons.FirstOrDefault(m => m != mine && m[pos].ToString() == Field("p"))))
                    r = Result("0", room.Lead ? "该位置没有队员" : "你不是队长,无法进行该操作!");   // 踢人的回复总带 monArrs
            }
            else if (name.EndsWith("Ready"))
            {
                if (mine == null) return Result("0", "请先选择出战生物");
                bool on = mine["isReady"].ToString() == "0";
                mine["isReady"] = on ? "1" : "0";
                r = Result(on ? "1" : "2", on ? "准备成功" : "已取消准备");
            }
            else if (name.EndsWith("OpenMap"))
            {
                if (!room.Lead) return Result("0", "只有队长才能开始巡逻");
                room.Map = true;
            }
            else if (name.EndsWith("CloseMap"))
            {
                if (!room.Lead) { a.Room = null; return Result("2", "你已退出队伍"); }
                room.Map = false;
            }
            else if (name.StartsWith("go") || name == "tlPk")
            {
                if (!room.Lead) return Result("0", "你不是队长,无法进行该操作!");
                if (kind == "tl" && room.Mons.Any(m => m["isReady"].ToString() != "1")) return Result("0", "还有队员没有准备");
                room.Fight = r["state"]?.ToString() != "2";
                room.Target = Field(kind == "bl" ? "otherRoomId" : "gwId");
                room.Map = false;
            }
            else if (name.Contains("xit"))
            {
                a.Room = null;
                return r;
            }
            else
            {
                room.Polls++;
                JsonArray pk = r["pk"] as JsonArray;
                r = (room.Fight ? pk[Math.Min(room.Fights++, pk.Count - 1)] : r[room.Polls.ToString()] ?? r["*"]).DeepClone().AsObject();
                room.Fight = false;
                foreach (JsonNode m in r["join"] as JsonArray ?? new JsonArray())
                    if (!room.Mons.Any(x => x[pos].ToString() == m[pos].ToString() || x["uid"].ToString() == m["uid"].ToString())) room.Mons.Add(m.DeepClone());
                r.Remove("join");
                foreach (string f in new[] { "pkCount", "jlCount", "jf", "ziyuan" })
                    if (r[f] != null && r["state"].ToString() == "3") room.Counts[f] = r[f].ToString();
                    else if (r[f] != null && room.Counts[f] != null) r[f] = room.Counts[f].ToString();
                if (r["result"]?[me] is JsonObject u)
                {
                    if (u["usJinBi"] != null) u["usJinBi"] = (a.JinBi += int.Parse((u["jinbi"] ?? u["jbJiangLi"]).ToString())).ToString();
                    if (u["adMw"] != null) u["mingWang"] = (a.MingWang += int.Parse(u["adMw"].ToString())).ToString();
                }
                if (room.Map && r["state"].ToString() != "3") { r["state"] = "2"; r["inMap"] = "1"; r["isReady"] = "1"; }
                if (r["state"].ToString() == "3" && r["result"] is JsonObject fight)
                {
                    JsonNode t = (r["data"] ?? r["mapInfo"]?["info"])?.AsArray().FirstOrDefault(x => (x["id"] ?? x["roomId"]).ToString() == room.Target);
                    if (kind == "bl" && t != null) fight["buluos"][1]["blName"] = t["blName"].ToString();
                    if (kind == "bl" && a.Founded?["blId"]?.ToString() == a.BlId) fight["buluos"][0]["blName"] = a.Founded["blName"].ToString();
                    if (kind == "jt" && t != null)
                    {
                        fight["difang"] = t["name"].ToString();
                        foreach (JsonNode g in fight["guaiWuInfo"].AsArray().Where(g => g["p"].ToString() == "2")) { g["mid"] = t["mid"].ToString(); g["name"] = t["name"].ToString(); }
                    }
                    if (room.NanDu != null) fight["nandu"] = room.NanDu;
                }
                r["nickName"] = room.Leader;
                if (room.Zf != null) r["zfInfo"] = room.Zf.DeepClone();
                if (room.Zf?[0]?["zName"] != null && r["result"] is JsonObject res) res["zhenFa1"] = room.Zf[0]["zName"].ToString();
            }
            r["monArrs"] = room.Mons.DeepClone();
            return r;
        }

        /// <summary>按请求字段的值取回复：replies.json 中该动作的条目以字段值为键分项（"*" 为其余的值）</summary>
        JsonObject Pick(string cookie, string name, string encValue)
        {
            string key;
            Session(cookie, out key);
            JsonObject entry = Entry(name);
            return (entry[Decrypt(encValue, key) ?? ""] ?? entry["*"])?.DeepClone() as JsonObject ?? Result("0", "没有该项");
        }

        /// <summary>竞技玩法：上阵/下阵改本次登录的阵容（初值取各自查询动作的条目），查询回复该阵容；
        /// kofReLoad、getHuSongJL 按本次登录第 n 次调用取条目的 "n" 分项（"*" 为其余），开始匹配时 kofReLoad 从头计数</summary>
        JsonObject Pvp(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string p = Decrypt(form["p"], key) ?? "", mid = Decrypt(form["mid"] ?? form["userMid"], key) ?? "";
            JsonObject r = Entry(name);
            JsonNode Keep(string k, string from, Func<JsonNode, JsonNode> part) => a.Pvp[k] ??= part(Entry(from)).DeepClone();
            switch (name)
            {
                case "defendBattle": case "downBattle":
                    JsonObject d = (JsonObject)Keep("defend", "getDefend", e => e["monArrs"][0]);
                    foreach (string k in d.Select(x => x.Key).ToList()) if (d[k].ToString() == mid) d[k] = "0";
                    d["p" + p] = name == "defendBattle" ? mid : "0";
                    r["monArrs"] = new JsonArray(d.DeepClone());
                    break;
                case "getDefend": r["monArrs"] = new JsonArray(Keep("defend", name, e => e["monArrs"][0]).DeepClone()); break;
                case "upPaiweMons": case "getPaiWeiUpInfo": case "paiWeiPk":
                    // 排位：两只出战生物；每赢一场（条目 paiWeiPk 的 shengli）胜场和段位加一
                    JsonObject pw = (JsonObject)Keep("paiwei", "getPaiWeiUpInfo", e => new JsonObject { ["p1"] = e["p1"].DeepClone(), ["p2"] = e["p2"].DeepClone(), ["win"] = 0 });
                    if (name == "upPaiweMons") pw["p" + p] = mid;
                    if (name == "paiWeiPk" && r["shengli"]?.ToString() == "1") pw["win"] = (int)pw["win"] + 1;
                    if (name == "paiWeiPk") break;
                    r["p1"] = pw["p1"].DeepClone();
                    r["p2"] = pw["p2"].DeepClone();
                    foreach (string k in new[] { "duanwei", "sheng" }) if (r.ContainsKey(k)) r[k] = (int.Parse(r[k].ToString()) + (int)pw["win"]).ToString();
                    if (r.ContainsKey("maxduanwei")) r["maxduanwei"] = Math.Max(int.Parse(r["maxduanwei"].ToString()), int.Parse(r["duanwei"].ToString())).ToString();
                    break;
                case "topMonsterForDanTiao": a.Pvp["dantiao"] = mid; break;
                case "kofBattle": case "getKofInfo": case "startKoftMatch":
                    JsonArray kof = (JsonArray)Keep("kof", "getKofInfo", e => e["playerMonids"]);
                    if (name == "kofBattle") kof[int.Parse(p) - 1] = mid;
                    if (name == "startKoftMatch") a.Pvp.Remove("n:kofReLoad");
                    if (name != "kofBattle") r["playerMonids"] = kof.DeepClone();
                    break;
                case "getJinJiChangInfo": case "jinJiChangPk": case "getDanTiaoZhiWangInfo": case "danTiaoPk":
                    // 竞技场、单挑的每日挑战次数（查询条目的 pkCount / pkCt）减去本次登录已挑战的次数，用完后不能挑战；单挑每次获胜加一胜点
                    string info = name == "jinJiChangPk" ? "getJinJiChangInfo" : name == "danTiaoPk" ? "getDanTiaoZhiWangInfo" : name;
                    JsonObject infoEntry = Entry(info);
                    string count = infoEntry.ContainsKey("pkCount") ? "pkCount" : "pkCt";
                    int used = (int?)a.Pvp[info] ?? 0, left = int.Parse(infoEntry[count].ToString()) - used;
                    if (name != info && left <= 0) return Result("0", "今日挑战次数已用完");
                    if (name != info) a.Pvp[info] = ++used;
                    r[name == "danTiaoPk" ? "pkct" : count] = (name == info ? left : left - 1).ToString();
                    if (infoEntry.ContainsKey("shenliCt")) r["shenliCt"] = (int.Parse(infoEntry["shenliCt"].ToString()) + used).ToString();
                    if (name == "getDanTiaoZhiWangInfo") r["mid"] = Keep("dantiao", name, e => e["mid"]).DeepClone();
                    break;
                case "shiWuLianPk":
                    // 名望（本次登录）达到当前段位所需（swlList）才能挑战，胜利后升一段；1、3、10、19 段升段时上阵数加一
                    JsonObject me = Entry("xingLogin2");
                    int lv = (int?)a.Pvp["swl"] ?? (a.MaoXian > 0 ? 1 : int.Parse(me["level"].ToString()));
                    int need = int.Parse(me["swlList"].AsArray().First(x => x["lv"].ToString() == lv.ToString())["needExp"].ToString());
                    if (a.MingWang < need) return Result("3", "名望不足" + need + "，无法挑战食物链" + (lv + 1) + "段");
                    a.Pvp["swl"] = lv + 1;
                    r["shiwuLevel"] = (lv + 1).ToString();
                    r["addPkCount"] = new[] { 1, 3, 10, 19 }.Contains(lv) ? (Array.IndexOf(new[] { 1, 3, 10, 19 }, lv) + 2).ToString() : "0";
                    break;
                case "huSong": case "qiangDuoHuSong":
                    // 护送（按 level 分项）开始后列表显示本人在护送、领奖回复护送中（条目的 running 分项）；抢夺按 quid 分项
                    r = (r[Decrypt(form[name == "huSong" ? "level" : "quid"], key) ?? ""] ?? r["*"]).DeepClone().AsObject();
                    if (name == "huSong" && r["state"]?.ToString() != "0") a.Pvp["hs"] = "1";
                    break;
                case "getHuSongList":
                    if (a.Pvp["hs"] != null) { r["ishusong"] = a.Pvp["hs"].DeepClone(); r["tm"] = "0"; }
                    break;
                case "LqDuanWeiJl":
                    r = Once(cookie, name, null, "本段位奖励已领取");
                    if (r["state"]?.ToString() != "0" && r["type"]?.ToString() == "钻石") a.ZuanShi += int.Parse(r["num"].ToString());
                    break;
                default:
                    if (name == "getHuSongJL" && a.Pvp["hs"]?.ToString() == "1") { r = r["running"].DeepClone().AsObject(); break; }
                    int n = (int?)a.Pvp["n:" + name] ?? 0;
                    a.Pvp["n:" + name] = ++n;
                    r = (r[n.ToString()] ?? r["*"]).DeepClone().AsObject();
                    if (name == "getHuSongJL" && r["state"]?.ToString() == "1") a.Pvp["hs"] = "0";
                    break;
            }
            return r;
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
            Add(a, r["wpInfo"], n);
            return r;
        }

        /// <summary>物品到手 n 个：回复中的数量为登录时的数量加上本次登录买到、换到的</summary>
        static void Add(Account a, JsonNode wp, int n)
        {
            string id = wp["wupinId"].ToString();
            int had;
            a.Bought.TryGetValue(id, out had);
            a.Bought[id] = had + n;
            wp["count"] = (int.Parse(wp["count"].ToString()) + had + n).ToString();
        }

        /// <summary>积分商店：可用积分为列表的 jf 减去本次登录兑换用掉的</summary>
        JsonObject Points(string cookie)
        {
            string key;
            Account a = Session(cookie, out key);
            JsonObject r = Entry("getDantiaoShopList");
            int spent;
            if (a != null && a.Bought.TryGetValue("jf", out spent)) r["jf"] = (int.Parse(r["jf"].ToString()) - spent).ToString();
            return r;
        }

        /// <summary>积分兑换（条目按 exid 分项：wpData）：数量须为正整数，积分不足时拒绝</summary>
        JsonObject Exchange(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string id = Decrypt(form["id"], key) ?? "";
            JsonNode row = (replies["getDantiaoShopList"]?["data"] as JsonArray)?.FirstOrDefault(d => d?["exid"]?.ToString() == id);
            JsonObject r = Entry("exchangeDantiao")[id]?.DeepClone() as JsonObject;
            if (row == null || r == null) return Result("0", "没有该物品");
            int n;
            if (!int.TryParse(Decrypt(form["ct"], key), out n) || n < 1) return Result("0", "兑换数量错误");
            int left = int.Parse(Points(cookie)["jf"].ToString()) - int.Parse(row["jiFen"].ToString()) * n;
            if (left < 0) return Result("0", "积分不足");
            int spent;
            a.Bought.TryGetValue("jf", out spent);
            a.Bought["jf"] = spent + int.Parse(row["jiFen"].ToString()) * n;
            r["jiFen"] = left.ToString();
            Add(a, r["wpData"], n);
            return r;
        }

        /// <summary>聊天轮询：只发 id 大于 msgId 的消息；"全部"发各频道的，其他频道只发该频道的</summary>
        JsonObject Chat(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Session(cookie, out key);
            int last;
            int.TryParse(Decrypt(form["msgId"], key), out last);
            string type = Decrypt(form["type"], key) ?? "全部";
            JsonObject r = Entry("getMessage");
            JsonArray msgs = r["msgs"] as JsonArray ?? new JsonArray();
            r["msgs"] = new JsonArray(msgs.Where(m => int.Parse(m["id"].ToString()) > last && (type == "全部" || m["type"].ToString() == type)).Select(m => m.DeepClone()).ToArray());
            return r;
        }

        /// <summary>生物交易列表：本次登录买走的生物不再列出，领过拍卖生物后不再提示领取</summary>
        JsonObject MonList(string cookie)
        {
            string key;
            Account a = Session(cookie, out key);
            JsonObject r = Entry("getShopMonList");
            if (a == null || !(r["data"] is JsonArray list)) return r;
            r["data"] = new JsonArray(list.Where(d => !a.Bought.ContainsKey("mon" + d["userMid"])).Select(d => d.DeepClone()).ToArray());
            if (a.Bought.ContainsKey("lingQuPaiMaiMonsters")) r["canPaiMaiLq"] = "0";
            return r;
        }

        /// <summary>购买生物：价格以列表为准，提交的价格不同时回复 state 2 和现价；条目按 userMid 分项（msg, mos）</summary>
        JsonObject BuyMon(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string umid = Decrypt(form["userMid"], key) ?? "";
            JsonNode row = (replies["getShopMonList"]?["data"] as JsonArray)?.FirstOrDefault(d => d?["userMid"]?.ToString() == umid);
            JsonObject r = Entry("gouMaiMons")[umid]?.DeepClone() as JsonObject;
            if (row == null || r == null || a.Bought.ContainsKey("mon" + umid)) return Result("0", "该生物已下架");
            int price = int.Parse(row["price"].ToString());
            if (Decrypt(form["newPrice"], key) != price.ToString())
            {
                JsonObject c = Result("2", "该生物的价格已变为" + price + "钻石，请确认后再购买");
                c["zuanshi"] = a.ZuanShi.ToString();
                c["price"] = price.ToString();
                return c;
            }
            if (price > a.ZuanShi) return Result("0", "钻石不足，请先充值");
            a.ZuanShi -= price;
            a.Bought["mon" + umid] = 1;
            r["zuanshi"] = a.ZuanShi.ToString();
            return r;
        }

        /// <summary>福利（本次登录）：午餐领一次；免费许愿后再许愿扣20钻石，领取愿望后重来；签到列表标出领过的天；开服活动图片地址指向本服务</summary>
        JsonObject Welfare(string cookie, string name)
        {
            Account a = Session(cookie, out _);
            if (a == null) return Result("0", "请重新登录");
            bool wished = a.Bought.ContainsKey("wish");
            JsonObject r = Entry(name);
            switch (name)
            {
                case "getLunchInfoUrl": r["canEat"] = a.Bought.ContainsKey("getLunch") ? "0" : "1"; break;
                case "getLunch": if (a.Bought.ContainsKey(name)) return Result("0", "你这个点已经领取过体力了噢！"); a.Bought[name] = 1; break;
                case "getWishInfoUrl": if (!wished) return Result("2", "可以免费许愿"); break;
                case "getWishImgsUrl": r["zuanshi"] = wished ? "-20" : "+0"; a.Bought["wish"] = 1; break;
                case "getWishPrize": if (!wished) return Result("0", "你还没有许愿"); a.Bought.Remove("wish"); break;
                case "getQianDaoList": if (a.Bought.ContainsKey("getQianDaoJiangLi")) r["data"]["userData"]["isLq"] = "1"; break;
                case "getKaiFuQianDaoList":
                    foreach (string k in a.Bought.Keys.Where(k => k.StartsWith("getKaiFuQianDaoJiangLi")))
                        r["data"]["userData"]["qDay" + k.Substring("getKaiFuQianDaoJiangLi".Length)] = "1";
                    break;
                case "getKaiFuAllInfo":
                    foreach (JsonNode d in r["data"].AsArray())
                        if (d["url"] != null && d["url"].ToString() != "-1") d["url"] = BaseUrl + d["url"];
                    break;
            }
            return r;
        }

        /// <summary>只能成一次的请求：按字段值取条目的分项（没有字段时为整个条目），本次登录成过的再来时拒绝</summary>
        JsonObject Once(string cookie, string name, string encValue, string msg, string missing = "没有该项")
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string value = encValue == null ? "" : Decrypt(encValue, key) ?? "";
            JsonObject r = value == "" ? Entry(name) : Entry(name)[value]?.DeepClone() as JsonObject;
            if (r == null) return Result("0", missing);
            if (a.Bought.ContainsKey(name + value)) return Result("0", msg);
            if (r["state"]?.ToString() != "0") a.Bought[name + value] = 1;
            return r;
        }

        /// <summary>部落（本次登录）：建立（钻石足够时）、退出改所在部落，建立的部落的信息是请求的部落名、种族，酋长是自己；踢出的成员、处理过或清空的申请、赠出的仓库物品不再列出；boss 的情况按本次登录挑战过的次数（0/1）取分项</summary>
        JsonObject Tribe(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string Field(string f) => Decrypt(form[f], key) ?? "";
            JsonArray Left(JsonObject e, string list, string mark, string field) =>
                new JsonArray((e[list] as JsonArray ?? new JsonArray()).Where(x => !a.Bought.ContainsKey(mark + x[field]) && !a.Bought.ContainsKey(mark + "*")).Select(x => x.DeepClone()).ToArray());
            JsonObject r = Entry(name);
            switch (name)
            {
                case "createBl":
                    Balance(cookie, r);
                    if (r["state"]?.ToString() == "0") break;
                    a.BlId = r["blId"].ToString();
                    a.Founded = new JsonObject { ["blId"] = a.BlId, ["blName"] = Field("blName"), ["zhongzu"] = Field("zhongzu"), ["nickName"] = a.NickName };
                    break;
                case "exitBuLuo": a.BlId = "0"; break;
                case "tiChuBuLuo": a.Bought["tiChu" + Field("tiChuUid")] = 1; break;
                case "optShenQing": a.Bought["sq" + Field("sqUid")] = 1; break;
                case "clearAllSq": a.Bought["sq*"] = 1; break;
                case "zengSongTCY": a.Bought["ck" + Field("ckid")] = 1; r["result"] = Left(Entry("getBlCkInfo"), "result", "ck", "ckid"); break;
                case "getBuLuoBossInfo": r = (JsonObject)r[a.Bought.ContainsKey("pkBlBoss") ? "1" : "0"].DeepClone(); break;
                case "buLuoShenQing": r["data"] = Left(r, "data", "sq", "uid"); break;
                case "getBlCkInfo": r["result"] = Left(r, "result", "ck", "ckid"); break;
                case "buLuoInfo":
                    if (a.Founded?["blId"]?.ToString() == a.BlId)
                        foreach (string f in new[] { "blName", "zhongzu", "nickName" }) r["data"][f] = a.Founded[f].ToString();
                    break;
                default: r["data"] = Left(r, "data", "tiChu", "uid"); break;
            }
            return r;
        }

        /// <summary>奖励的金币或名望（回复里的加数）记入余额，或花费的钻石从余额扣除，消息轮询报的余额随之改变</summary>
        JsonObject Earn(string cookie, JsonObject r, string field, bool diamonds = false)
        {
            Account a = Session(cookie, out _);
            if (a != null && r["state"]?.ToString() != "0" && int.TryParse(r[field]?.ToString(), out int v))
            {
                if (diamonds) a.ZuanShi -= v; else Sum(a, field) += v;
            }
            return r;
        }

        /// <summary>生物训练：发布、训练、取回、领取的回复里的 playerData / second 记下，查询时回复记下的；
        /// 训练、领取、取回的是发布的那只生物（没有时拒绝）：训练回复它的 playerData，领取、取回回复它的数据 mos，
        /// 领取时它的成长加上条目 change 的变化（ori / change 为前后的成长），提前领取花费 cost 钻石</summary>
        JsonObject Pairing(string cookie, string name, JsonObject r)
        {
            Account a = Session(cookie, out _);
            if (a == null) return r;
            JsonNode posted = (a.Pairing?["playerData"] as JsonArray)?.FirstOrDefault()?.DeepClone();
            if (name == "QQJp" || name == "lQSW" || name == "getBackSW")
            {
                if (posted == null) return Result("0", "没有发布生物,无法" + (name == "QQJp" ? "训练" : name == "lQSW" ? "领取" : "取回") + "生物!");
                string id = posted["MonId"].ToString();
                if (name == "QQJp") { posted["isJp"] = "1"; r["playerData"] = new JsonArray(posted); }
                else if (r["playerData"] != null)
                {
                    JsonObject mon = (JsonObject)Changed(a, new JsonObject(), id, null);
                    if (r["change"] is JsonArray d)
                    {
                        string[] f = { "liliangAdd", "minjieAdd", "moliAdd" };
                        r["ori"] = new JsonArray(f.Select(k => (JsonNode)mon[k].ToString()).ToArray());
                        for (int i = 0; i < f.Length; i++) mon[f[i]] = (decimal.Parse(mon[f[i]].ToString()) + decimal.Parse(d[i].ToString())).ToString();
                        r["change"] = new JsonArray(f.Select(k => (JsonNode)mon[k].ToString()).ToArray());
                        r["imageId"] = mon["mid"].ToString();
                        r["ski"] = mon["Skills"].ToString().Split('|').ElementAtOrDefault(1) ?? "0";
                        a.Mons[id] = (JsonObject)mon.DeepClone();
                    }
                    r["mos"] = mon;
                }
                if (name == "lQSW") Earn(cookie, r, "cost", true);
            }
            if (!(r["playerData"] is JsonArray)) return r;
            if (name != "selectJiaoPeiInfo") a.Pairing = (JsonObject)r.DeepClone();
            else if (a.Pairing != null)
            {
                r["playerData"] = a.Pairing["playerData"].DeepClone();
                r["second"] = a.Pairing["second"]?.DeepClone() ?? "0";
            }
            return r;
        }

        /// <summary>天赋：upTianFu 升级第 index 项（条目 getTianFuInfo 的 data 中的次序），花费该项当前等级的金币（客户端显示的算法）；
        /// 本次登录升到的等级记在账号上，查询时回复</summary>
        JsonObject Talent(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            Account a = Session(cookie, out string key);
            if (a == null) return Result("0", "请重新登录");
            JsonObject r = Entry(name), d = Entry("getTianFuInfo")["data"].DeepClone().AsObject();
            string[] rows = d.Select(kv => kv.Key).Where(k => k != "tianfu").ToArray();
            foreach (string f in rows) if (a.Bought.TryGetValue("tianfu" + f, out int up)) d[f] = up.ToString();
            if (name == "upTianFu")
            {
                if (!int.TryParse(Decrypt(form["index"], key), out int i) || i < 0 || i >= rows.Length) return Result("0", "没有该项");
                int lv = int.Parse(d[rows[i]].ToString()), cost = (int)((lv * 20 + 100) * lv * 0.1f) + 20 + lv / 20 * 2000;
                r["jinbi"] = (-cost).ToString();
                Balance(cookie, r);
                if (r["state"]?.ToString() == "0") return r;
                a.Bought["tianfu" + rows[i]] = lv + 1;
                d[rows[i]] = (lv + 1).ToString();
            }
            r["data"] = d;
            return r;
        }

        /// <summary>考古：挖一格或重置用掉一张藏宝图（登录数据里的 351），用完后回复条目 "none"；剩余张数写入 BTcount / ct。
        /// 挖过的格（index 从 1 起）在盘面里记为 "-1"，重置后清空</summary>
        JsonObject DaoMu(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            a.Bought.TryGetValue("baoTu", out int used);
            int left = int.Parse(Owned("userWupin", "351")?["count"]?.ToString() ?? "0") - used;
            JsonObject r = Entry(name);
            if (name == "getDaoMuData")
            {
                r["BTcount"] = left.ToString();
                for (int i = 1; i <= 9; i++)
                    if (a.Bought.ContainsKey("dug" + i)) r["dmdata"][i - 1] = "-1";
                return r;
            }
            if (left < 1) return (JsonObject)r["none"].DeepClone();
            a.Bought["baoTu"] = used + 1;
            if (name == "reloadDaoMu")
                for (int i = 1; i <= 9; i++) a.Bought.Remove("dug" + i);
            else a.Bought["dug" + Decrypt(form["index"], key)] = 1;
            r = (JsonObject)r["ok"].DeepClone();
            r["ct"] = (left - 1).ToString();
            return r;
        }

        /// <summary>邀请：填写邀请码（条目按邀请码分项）、领取宝箱（按 lqid 分项）；回复的 datas 带上本次登录的填写和领取</summary>
        JsonObject Invite(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            JsonObject r = name == "getInviteInfo" ? Entry(name)
                : name == "writeCode" ? Once(cookie, name, form["code"], "你已填写完成邀请码", "邀请码不存在")
                : Once(cookie, name, form["lqid"], "对不起，你已领取该宝箱物品，不能重复领取");
            if (r["state"]?.ToString() == "0") return r;
            if (name == "writeCode") a.Bought["code"] = 1;
            JsonObject d = Entry("getInviteInfo")["datas"][0].DeepClone().AsObject();
            if (a.Bought.ContainsKey("code")) d["writecode"] = "1";
            for (int i = 1; i <= 6; i++)
                if (a.Bought.ContainsKey("lqInvitePrize" + i)) d["b" + i] = "1";
            r["datas"] = new JsonArray(d);
            return r;
        }

        /// <summary>成就（条目按类型分项）：本次登录领过的记为已领；notGetData 为还有奖励可领的类型</summary>
        JsonObject Achievements(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            JsonObject r = Pick(cookie, "getChengJiuInfo", form["type"]);
            string key;
            Account a = Session(cookie, out key);
            if (a == null || !(r["data"] is JsonArray list)) return r;
            Func<JsonNode, bool> claimed = c => a.Bought.ContainsKey("lingQuChengJiu" + c["id"]);
            foreach (JsonNode c in list.Where(claimed)) c["isLwu"] = "1";
            r["notGetData"] = new JsonArray(Entry("getChengJiuInfo").Where(t => t.Value?["data"] is JsonArray l && l.Any(c => c["isLwu"]?.ToString() == "0" && !claimed(c)))
                .Select(t => (JsonNode)new JsonObject { ["type"] = t.Key }).ToArray());
            return r;
        }

        /// <summary>推荐好友：本次登录已加的不再推荐</summary>
        JsonObject Recommend(string cookie)
        {
            string key;
            Account a = Session(cookie, out key);
            JsonObject r = Entry("getTJFriendsTwo");
            if (a != null && r["data"] is JsonArray list)
                r["data"] = new JsonArray(list.Where(d => !a.Bought.ContainsKey("addFirend" + d["nickName"])).Select(d => d.DeepClone()).ToArray());
            return r;
        }

        /// <summary>提取信息：本次登录用过的免费单抽记为 0 小时前，计数加上本次登录的提取次数</summary>
        JsonObject DrawInfo(string cookie)
        {
            string key;
            Account a = Session(cookie, out key);
            JsonObject r = Entry("getChouQuInfo");
            if (a == null || r["data"] == null) return r;
            foreach (string kind in new[] { "jy", "zb" })
            {
                if (a.Bought.ContainsKey("free" + kind)) r["data"][kind] = "0";
                int ct;
                a.Bought.TryGetValue(kind + "Ct", out ct);
                r["data"][kind + "Ct"] = ((int.Parse(r["data"][kind + "Ct"].ToString()) + ct) % 10).ToString();
            }
            return r;
        }

        /// <summary>提取（条目按 type 分项）：满 24 小时的单抽免费一次，否则单抽 30、十连 270 钻石；钻石不足回复 state 2</summary>
        JsonObject Draw(string cookie, System.Collections.Specialized.NameValueCollection form)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string type = Decrypt(form["type"], key) ?? "";
            JsonObject r = Entry("chouQuJiYin")[type]?.DeepClone() as JsonObject;
            if (r == null) return Result("0", "没有该项");
            string kind = type.StartsWith("jiYin") ? "jy" : "zb";
            int n = type.EndsWith("10") ? 10 : 1;
            bool free = n == 1 && !a.Bought.ContainsKey("free" + kind) && int.Parse(Entry("getChouQuInfo")["data"][kind].ToString()) >= 24;
            int cost = free ? 0 : n == 1 ? 30 : 270;
            if (cost > a.ZuanShi) return Result("2", "钻石不足");
            a.ZuanShi -= cost;
            if (free) a.Bought["free" + kind] = 1;
            int ct;
            a.Bought.TryGetValue(kind + "Ct", out ct);
            a.Bought[kind + "Ct"] = ct + n;
            r["zuanShi"] = a.ZuanShi.ToString();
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

        /// <summary>回复中以 + 或 - 开头的金币（jinbi，竞技奖励的 usJinBi / god）、钻石（zuanshi，限时兑换的 zuanShi）、体力（tili / tiLi）、名望（mingWang）
        /// 是余额的变化：记入账号并回复新余额；不够时拒绝，拒绝的回复只带这些字段的现有余额</summary>
        void Balance(string cookie, JsonObject r)
        {
            Account a = Session(cookie, out _);
            if (a == null) return;
            string[] change = new[] { "usJinBi", "god", "jinbi", "zuanshi", "zuanShi", "tili", "tiLi", "mingWang" }
                .Where(f => r[f]?.ToString() is string v && v != "" && (v[0] == '+' || v[0] == '-')).ToArray();
            string lack = change.FirstOrDefault(f => Sum(a, f) + int.Parse(r[f].ToString()) < 0);
            if (lack != null)
            {
                foreach (string k in r.Select(kv => kv.Key).Except(change).ToList()) r.Remove(k);
                r["state"] = "0";
                r["msg"] = lack.StartsWith("zuan") ? "钻石不足" : lack.StartsWith("ti") ? "体力不足" : "金币不足";
            }
            foreach (string f in change) r[f] = (lack != null ? Sum(a, f) : Sum(a, f) += int.Parse(r[f].ToString())).ToString();
        }

        /// <summary>回复字段记入的账号余额</summary>
        static ref int Sum(Account a, string f) => ref f.StartsWith("zuan") ? ref a.ZuanShi : ref f.StartsWith("ti") ? ref a.TiLi : ref f == "mingWang" ? ref a.MingWang : ref a.JinBi;

        /// <summary>玩家的一个物品或生物（登录数据 userWupin / mos，或仓库里原有的）的副本</summary>
        JsonObject Owned(string list, string id)
        {
            var all = (replies["xingLogin2"][list] as JsonArray).Concat(Entry(list == "mos" ? "monCK" : "wupinCK")["result"] as JsonArray ?? new JsonArray());
            return all.FirstOrDefault(x => x["id"].ToString() == id)?.DeepClone() as JsonObject;
        }

        /// <summary>生物 id 的数据加上回复中的改动（没有该生物时原样返回改动）；newSkId 加到技能里</summary>
        JsonNode Changed(Account a, JsonNode change, string id, string newSkId)
        {
            JsonObject mon = a != null && a.Mons.TryGetValue(id ?? "", out JsonObject m) ? (JsonObject)m.DeepClone() : Owned("mos", id);
            if (!(change is JsonObject c) || mon == null) return change;
            foreach (var kv in c) mon[kv.Key] = kv.Value?.DeepClone();
            if (newSkId != null) mon["Skills"] = mon["Skills"] + "|" + newSkId;
            if (a != null) a.Mons[id] = (JsonObject)mon.DeepClone();
            return mon;
        }

        /// <summary>按用户物品的物品 id（wupinId）取回复，没有时为整个条目；rCount 为使用数量</summary>
        JsonObject ByItem(string cookie, System.Collections.Specialized.NameValueCollection form, string name, string field)
        {
            string key;
            Account a = Session(cookie, out key);
            JsonObject r = Entry(name);
            JsonObject item = Owned("userWupin", Decrypt(form[field], key) ?? "");
            r = item != null && r[item["wupinId"].ToString()] is JsonObject v ? (JsonObject)v.DeepClone() : r;
            if (!r.ContainsKey("rCount")) return r;
            string ct = Decrypt(form["useCt"], key) ?? "1";
            int n = int.Parse(ct);
            if (n < 1) return Result("0", "使用数量必须大于0");
            r["rCount"] = ct;
            foreach (string f in new[] { "jinbi", "zuanshi", "tiLi" })
                if (r[f] != null) r[f] = (int.Parse(r[f].ToString()) * n).ToString("+0;-0");
            if (r["newMos"] is JsonObject) r["newMos"] = Changed(a, r["newMos"].DeepClone(), Decrypt(form["usMid"], key), r["newSkId"]?.ToString());
            return r;
        }

        /// <summary>生物操作：回复的 newMons / mos[0] 是对请求中那只生物（登录数据）的改动，userMid 回显；
        /// 绑定的技能记在账号上；刷新成长要先买到成长之水（2003），没有时 state 3</summary>
        JsonObject Creature(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            string id = Decrypt(form["userMid"] ?? form["usermid"] ?? form["mid"], key) ?? "";
            JsonObject r = Entry(name);
            int n;
            if (name == "reloadAtt")
            {
                if (!a.Bought.TryGetValue("2003", out n) || n < 1) return Result("3", "刷新成长需要【成长之水】");
                a.Bought["2003"] = n - 1;
            }
            if (name == "monSkBangDing") a.Bound[id] = int.Parse(Decrypt(form["index"], key) ?? "-1");
            if (name == "checkMonSkilIsBd") r["skIndex"] = (a.Bound.TryGetValue(id, out n) ? n : -1).ToString();
            if (r.ContainsKey("userMid")) r["userMid"] = id;
            JsonArray mos = r["mos"] as JsonArray;
            JsonObject mon = Changed(a, (mos != null ? mos[0] : r["newMons"])?.DeepClone(), id, null) as JsonObject;
            if (mon == null) return r;
            if (name == "fenPeiShuXing")
            {
                int sum = 0;
                foreach (string[] f in new[] { new[] { "li", "liliang" }, new[] { "min", "minjie" }, new[] { "mo", "moli" } })
                {
                    int.TryParse(Decrypt(form[f[0]], key), out n);
                    mon[f[1]] = (int.Parse(mon[f[1]].ToString()) + n).ToString();
                    sum += n;
                }
                mon["huiGen"] = Math.Max(0, int.Parse(mon["huiGen"].ToString()) - sum).ToString();
                a.Mons[id] = (JsonObject)mon.DeepClone();
            }
            if (mos != null) mos[0] = mon; else r["newMons"] = mon;
            return r;
        }

        /// <summary>仓库（本次登录）：第 1 页放物品或生物（最多 16 格，满时 state 2），页数花 页数×100 钻石解锁（最多 5 页）；
        /// 存入把背包里的物品或生物移进仓库，取出移回背包</summary>
        JsonObject Store(string cookie, System.Collections.Specialized.NameValueCollection form, string name)
        {
            string key;
            Account a = Session(cookie, out key);
            if (a == null) return Result("0", "请重新登录");
            bool wp = name == "wupinCK" || name == "wpCkSj" || (name.EndsWith("Things") && Decrypt(form["type"], key) == "wupin");
            int pages = wp ? a.WpPages : a.SwPages, n;
            JsonObject r = Entry(name);
            if (name.EndsWith("CkSj"))
            {
                if (pages >= 5) return Result("0", "仓库已全部解锁");
                if (a.ZuanShi < pages * 100) return Result("0", "钻石不足");
                a.ZuanShi -= pages * 100;
                if (wp) a.WpPages = ++pages; else a.SwPages = ++pages;
                r["zuanshi"] = a.ZuanShi.ToString();
                r["maxpage"] = pages.ToString();
                return r;
            }
            JsonArray rows = a.Store[wp ? 0 : 1];
            string sid = Decrypt(form["sid"], key) ?? "";
            int.TryParse(Decrypt(form["count"], key) ?? "1", out n);
            if (name == "storeThings")
            {
                JsonObject thing = Owned(wp ? "userWupin" : "mos", sid);
                if (thing == null) return Result("0", wp ? "该物品不存在" : "该生物不存在");
                if (rows.Count >= 16) return Result("2", "仓库已满");
                int held = a.Held.TryGetValue(sid, out int h) ? h : int.Parse(thing["count"]?.ToString() ?? "1");
                if (wp && n > held) return Result("0", "数量不足");
                a.Held[sid] = held - n;
                JsonObject row = rows.FirstOrDefault(x => wp && x["id"].ToString() == sid) as JsonObject;
                if (row == null)
                {
                    thing["ckid"] = (rows.Select(x => int.Parse(x["ckid"].ToString())).DefaultIfEmpty(500).Max() + 1).ToString();
                    thing["count"] = "0";
                    rows.Add(row = thing);
                }
                row["count"] = (int.Parse(row["count"].ToString()) + (wp ? n : 1)).ToString();
                r["needCount"] = n.ToString();
            }
            if (name == "getStoreThings")
            {
                JsonObject row = rows.FirstOrDefault(x => x["ckid"].ToString() == sid) as JsonObject;
                if (row == null) return Result("0", "该物品不存在");
                JsonObject back = (JsonObject)row.DeepClone();
                r["data"] = wp ? new JsonArray(back) : back;
                if (!wp || (n = Math.Min(n, int.Parse(row["count"].ToString()))) == int.Parse(row["count"].ToString())) rows.Remove(row);
                else row["count"] = (int.Parse(row["count"].ToString()) - n).ToString();
                if (wp)
                {
                    string uid = row["id"].ToString();
                    int held = a.Held.TryGetValue(uid, out int h) ? h : int.Parse(Owned("userWupin", uid)?["count"]?.ToString() ?? "0");
                    back["count"] = (a.Held[uid] = held + n).ToString();
                }
            }
            r["type"] = wp ? "wupin" : "monster";
            r["maxpage"] = pages.ToString();
            r["result"] = Decrypt(form["page"], key) == "1" ? rows.DeepClone() : new JsonArray();
            return r;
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
