// Stand-in for the lottery data service, which cannot be had here. It is not the real service:
// it answers every action that CoreApp (Dortatia.Lottery.App.Core) posts, with JSON shaped as the parsers in Dortatia.Lottery.App.Core and Dortatia.Lottery.App.Main
// read it, computed from its own draws (one new draw every DrawSeconds) and its own accounts.
// Orders stay unpaid: nothing here marks an order paid. It also answers the update check (GET
// /update) and shows the shared plans of a user (GET /share/UID) as a plain page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Dortatia;
using Newtonsoft.Json.Linq;

namespace LotteryServer
{
    public class StubServer
    {
        class Account { public string Name, Password, AuthTypeName; public int UID, AuthType; public bool Banned, Expired; }
        class Session { public Account Account; public int SID; public string Token, TokenCode; }
        class UserData { public List<string> Plans = new List<string>(), Shared = new List<string>(); public string VCode, TeamName, ContactType, Contact; public int Orders; }
        class Norm { public string Name; public int From, Span = 3, Max; public Func<int[], int> Value; }

        static readonly string[] Positions = { "万位", "千位", "百位", "十位", "个位" };
        static readonly DateTime Epoch = new DateTime(2026, 1, 1);
        static readonly Norm[] Norms =
        {
            new Norm { Name = "前三和值", From = 0, Max = 27, Value = d => d.Sum() },
            new Norm { Name = "后三和值", From = 2, Max = 27, Value = d => d.Sum() },
            new Norm { Name = "前三跨度", From = 0, Max = 9, Value = d => d.Max() - d.Min() },
            new Norm { Name = "后三跨度", From = 2, Max = 9, Value = d => d.Max() - d.Min() },
        };
        static readonly Dictionary<string, int> PlayTypes = new Dictionary<string, int> { { "前三直选", 0 }, { "后三直选", 2 } };
        static readonly JArray Prices = JArray.Parse("[{ID:1,AuthType:1,AuthTitle:'月卡',Price:30,SourcePrice:50,PurchaseType:'月'},{ID:2,AuthType:1,AuthTitle:'季卡',Price:80,SourcePrice:150,PurchaseType:'季'},{ID:3,AuthType:2,AuthTitle:'高级月卡',Price:60,SourcePrice:100,PurchaseType:'月'}]");
        static readonly string[] PayTypeTitles = { null, "微信", "支付宝", "转账" };

        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        readonly Dictionary<string, string> _lastToken = new Dictionary<string, string>();
        readonly Dictionary<string, UserData> _users = new Dictionary<string, UserData>();
        readonly object _lock = new object();

        public StubServer(int port, bool needLogin, string trialName, string trialPwd, int drawSeconds = 60)
        {
            BaseUrl = "http://127.0.0.1:" + port + "/";
            NeedLogin = needLogin;
            DrawSeconds = drawSeconds;
            // The trial signs in with Config.xml's TryUserPwd as it is; the login window sends the
            // SHA-256 of what the user types.
            AddAccount(trialName, trialPwd, 1000, 0, "试用");
            var typed = Cryptography.EncryptSHA256("123456");
            AddAccount("test", typed, 1001, -1, "未购买");
            AddAccount("banned", typed, 1002, -1, "未购买").Banned = true;
            AddAccount("expired", typed, 1003, 0, "试用").Expired = true;
            _listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; private set; }
        public bool NeedLogin { get; set; }
        public int DrawSeconds { get; private set; }
        ///<summary>The newest version the update check names; null names the version the client runs.</summary>
        public string NewestVersion { get; set; }

        Account AddAccount(string name, string pwd, int uid, int authType, string authTypeName)
        {
            return _accounts[name] = new Account { Name = name, Password = pwd, UID = uid, AuthType = authType, AuthTypeName = authTypeName };
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await _listener.GetContextAsync(); }
                    catch { return; }
                    _ = Task.Run(() => Serve(ctx));
                }
            });
        }

        public void Stop()
        {
            _listener.Stop();
        }

        void Serve(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split('=', 2))
                .Select(x => new KeyValuePair<string, string>(WebUtility.UrlDecode(x[0]), WebUtility.UrlDecode(x.Length > 1 ? x[1] : "")))
                .ToList();
            string path = ctx.Request.Url.AbsolutePath, text;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            lock (_lock)
            {
                if (path == "/update")
                {
                    string version = NewestVersion ?? ctx.Request.QueryString["ver"];
                    text = new JObject { { "version", version }, { "url", BaseUrl + "download/" + version } }.ToString();
                }
                else if (path.StartsWith("/share/"))
                {
                    ctx.Response.ContentType = "text/html; charset=utf-8";
                    text = SharePage(path.Substring("/share/".Length), ctx.Request.QueryString["vcode"]);
                }
                else
                {
                    try { text = Handle(form).ToString(); }
                    catch (Exception ex) { text = Reply(ResponseCode.ServerError, null, ex.Message).ToString(); }
                }
            }
            var bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        ///<summary>MsgType 0 shows the message as a tooltip; the others open MesDialog of that type.</summary>
        static JObject Reply(ResponseCode code, JToken data, string msg = null, int msgType = 0)
        {
            // No data leaves "Data" out, so the client reads it as null rather than a JSON null value.
            var answer = new JObject { { "Code", code.ToString() }, { "Msg", msg }, { "MsgType", msgType } };
            if (data != null) answer["Data"] = data;
            return answer;
        }

        JObject Handle(List<KeyValuePair<string, string>> form)
        {
            var f = new Dictionary<string, string>();
            foreach (var p in form) f[p.Key] = p.Value;
            string action = Get(f, "Action");
            switch (action)
            {
                case "NeedLogin": return Reply(ResponseCode.Success, new JObject { { "NeedLogin", NeedLogin } });
                case "Login": return Login(f);
                case "GetServiceList":
                    return Reply(ResponseCode.Success, new JArray(new JObject { { "Name", "数字彩" }, { "CPNames", new JArray(new JObject { { "SID", 1 }, { "CPName", "五星彩" }, { "NumFormat", "5" } }) } }));
            }

            // Every other action belongs to a session and carries its token and sign.
            Session session;
            if (!_sessions.TryGetValue(Get(f, "Token") ?? "", out session) || _lastToken[session.Account.Name] != session.Token)
                return Reply(ResponseCode.NoLogin, null, "登录已失效，请重新登录");
            if (session.Account.Banned)
                return Reply(ResponseCode.Banned, null, "账号已被禁用");
            var signed = string.Join("&", form.Where(x => x.Key != "Sign").Select(x => x.Key + "=" + x.Value)) + session.TokenCode;
            if (Cryptography.EncryptSHA256(signed) != Get(f, "Sign"))
                return Reply(ResponseCode.ArgumentError, null, "签名错误");
            var user = _users[session.Account.Name];
            return Service(action, f, session, user);
        }

        static string Get(Dictionary<string, string> f, string key)
        {
            string v;
            return f.TryGetValue(key, out v) ? v : null;
        }

        JObject Login(Dictionary<string, string> f)
        {
            string name = Get(f, "Account");
            Account account;
            if (string.IsNullOrWhiteSpace(name) || !_accounts.TryGetValue(name, out account))
                return Reply(ResponseCode.InexistentAccount, null, "账号不存在");
            if (Get(f, "SID") != "1")
                return Reply(ResponseCode.ArgumentError, null, "彩种不存在");
            var sign = Cryptography.EncryptSHA256(Get(f, "SID") + name + Get(f, "AppType") + Get(f, "AppCode") + Get(f, "AppStore") + Get(f, "AppVersion") + account.Password);
            if (sign != Get(f, "Sign"))
                return Reply(ResponseCode.ErrorAccountPwd, null, "账号或密码错误");
            if (account.Banned)
                return Reply(ResponseCode.Banned, null, "账号已被禁用");

            var session = new Session { Account = account, SID = 1, Token = Guid.NewGuid().ToString("N") };
            session.TokenCode = Cryptography.EncryptSHA256(session.Token + account.Password);
            _sessions[session.Token] = session;
            _lastToken[name] = session.Token;
            if (!_users.ContainsKey(name)) _users[name] = new UserData();
            var data = new JObject
            {
                { "UID", account.UID }, { "NickName", account.Name }, { "LastLoginIP", "127.0.0.1" },
                { "LastLoginTime", Time(DateTime.Now) }, { "SiteUrl", BaseUrl + "service/" }, { "Token", session.Token },
                { "AuthType", account.AuthType }, { "AuthTypeName", account.AuthTypeName },
                { "AuthExpiration", account.AuthType == 0 ? Time(DateTime.Now.Date.AddDays(account.Expired ? -1 : 1)) : null },
                { "PayType", "1,2,3" }, { "QQUrl", BaseUrl + "qq" }, { "OfficialUrl", BaseUrl }
            };
            // An account that has bought nothing gets the buy prompt, one whose trial has run out the renew prompt.
            if (account.AuthType < 0)
                return Reply(ResponseCode.Success, data, "您还没有购买软件，购买后即可使用全部功能", 2);
            if (account.Expired)
                return Reply(ResponseCode.Success, data, "您的试用已到期，请续费升级", 5);
            return Reply(ResponseCode.Success, data);
        }

        static string Time(DateTime t)
        {
            return t.ToString("yyyy-MM-dd HH:mm:ss");
        }

        #region 开奖数据

        int CurrentPeriod { get { return (int)((DateTime.Now - Epoch).TotalSeconds / DrawSeconds); } }

        static int[] Draw(int period)
        {
            var r = new Random(period);
            return Enumerable.Range(0, 5).Select(x => r.Next(10)).ToArray();
        }

        DateTime OpenTime(int period)
        {
            return Epoch.AddSeconds((double)period * DrawSeconds);
        }

        List<int> KeyNumbers(Dictionary<string, string> f)
        {
            var s = Get(f, "KeyNumbers");
            return string.IsNullOrEmpty(s) ? new List<int> { 0 } : s.Split(',').Select(int.Parse).ToList();
        }

        ///<summary>A norm by name; a plan's name stands for the digit at its position.</summary>
        static Norm FindNorm(string name)
        {
            if (AllPlans().Contains(name))
                return new Norm { Name = name, From = Array.IndexOf(Positions, name.Substring(0, 2)), Span = 1, Max = 9, Value = d => d[0] };
            return Norms.FirstOrDefault(x => x.Name == name);
        }

        static int NormValue(Norm norm, int[] draw)
        {
            return norm.Value(draw.Skip(norm.From).Take(norm.Span).ToArray());
        }

        // Draws since each value last came up, largest first.
        JToken Omission(int values, Func<int[], int, bool> hit)
        {
            int cur = CurrentPeriod;
            return string.Join(",", Enumerable.Range(0, values)
                .Select(v => new { v, n = Enumerable.Range(0, 1000).FirstOrDefault(i => hit(Draw(cur - i), v), 1000) })
                .OrderByDescending(x => x.n).Select(x => x.v + ":" + x.n));
        }

        // How often each value came up in the last count draws, most first.
        JToken Frequency(int values, int count, Func<int[], int, bool> hit)
        {
            int cur = CurrentPeriod;
            return string.Join(",", Enumerable.Range(0, values)
                .Select(v => new { v, n = Enumerable.Range(0, count).Count(i => hit(Draw(cur - i), v)) })
                .OrderByDescending(x => x.n).Select(x => x.v + ":" + x.n));
        }

        #endregion

        JObject Service(string action, Dictionary<string, string> f, Session session, UserData user)
        {
            int cur = CurrentPeriod;
            switch (action)
            {
                case "Clock":
                    return Reply(ResponseCode.Success, new JObject { { "NewLottery", new JObject {
                        { "CurrentPeriod", cur }, { "LotteryResult", string.Join(",", Draw(cur)) }, { "CurrentOpenTime", Time(OpenTime(cur)) },
                        { "NextPeriod", cur + 1 }, { "NextPeriodTimePoint", Time(OpenTime(cur + 1)) } } } });
                case "GetCPDatas":
                {
                    int page = int.Parse(Get(f, "Page") ?? "1");
                    return Reply(ResponseCode.Success, new JArray(Enumerable.Range((page - 1) * 20, 20).Select(i => cur - i)
                        .Select(p => new JObject { { "ID", p.ToString() }, { "Data", string.Join(",", Draw(p)) }, { "CreateTime", Time(OpenTime(p)) } })));
                }
                case "GetKeyNumbers": return Reply(ResponseCode.Success, new JObject { { "KeyNumbers", string.Join(",", Positions) } });
                case "GetLengReOpt": return Reply(ResponseCode.Success, new JObject { { "AllDataCount", "30,50,100" } });
                case "GetYiLouData":
                case "GetLengReData":
                {
                    var keys = KeyNumbers(f);
                    Func<int[], int, bool> hit = (d, v) => keys.Any(k => d[k] == v);
                    int count = int.Parse(Get(f, "DataCount") ?? "30");
                    return Reply(ResponseCode.Success, new JObject
                    {
                        { "KeyNumbers", string.Join(",", keys) }, { "KeyNumberNames", string.Join(",", keys.Select(k => Positions[k])) }, { "DataCount", count },
                        { "AnalysisData", action == "GetYiLouData" ? Omission(10, hit) : Frequency(10, count, hit) }
                    });
                }
                case "GetAllNormNames":
                    return NamesReply("Norms", "NormList", Norms.Select(x => x.Name).ToList());
                case "GetNormYiLouData":
                case "GetNormLengReData":
                {
                    var norm = FindNorm(Get(f, "Norm") ?? Norms[0].Name);
                    if (norm == null) return Reply(ResponseCode.ArgumentError, null, "指标不存在");
                    Func<int[], int, bool> hit = (d, v) => NormValue(norm, d) == v;
                    int count = int.Parse(Get(f, "DataCount") ?? "30");
                    return Reply(ResponseCode.Success, new JObject
                    {
                        { "Norm", norm.Name }, { "DataCount", count },
                        { "AnalysisData", action == "GetNormYiLouData" ? Omission(norm.Max + 1, hit) : Frequency(norm.Max + 1, count, hit) }
                    });
                }
                case "GetPlayTypes": return Reply(ResponseCode.Success, new JArray(PlayTypes.Keys));
                case "InitFilter":
                {
                    int from;
                    if (!PlayTypes.TryGetValue(Get(f, "PlayTypeName") ?? "", out from)) return Reply(ResponseCode.ArgumentError, null, "玩法不存在");
                    return Reply(ResponseCode.Success, new JArray(Norms.Where(x => x.From == from).Select(x => new JObject
                        { { "Name", x.Name }, { "Tip", x.Name + "的取值" }, { "Data", string.Join("\"", Enumerable.Range(0, x.Max + 1).Select(v => v + ":" + v)) } })));
                }
                case "GetNormInfo":
                {
                    var norm = FindNorm(Get(f, "NormName") ?? "");
                    if (norm == null) return Reply(ResponseCode.ArgumentError, null, "指标不存在");
                    return Reply(ResponseCode.Success, new JObject { { "Name", norm.Name }, { "Tip", norm.Name + "的取值" }, { "Data", new JArray(Enumerable.Range(0, norm.Max + 1).Select(v => v + ":" + v)) } });
                }
                case "FilterData": return FilterData(f);
                case "GetAllPlanNames2":
                    return NamesReply("Plans", "PlanList", AllPlans());
                case "UpdatePlanList":
                {
                    var plans = (Get(f, "PlanList") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                    if (plans.Count == 0 || plans.Except(AllPlans()).Any()) return Reply(ResponseCode.ArgumentError, null, "计划不存在");
                    user.Plans = plans;
                    return Reply(ResponseCode.Success, null);
                }
                case "GetPlanDetails2":
                {
                    int show = int.Parse(Get(f, "CycleCount") ?? "10");
                    var plans = user.Plans.Count > 0 ? user.Plans : AllPlans().Take(2).ToList();
                    return Reply(ResponseCode.Success, new JArray(plans.Select(p => Plan(p, 3, DefaultCount(p), Enumerable.Range(0, 10).ToList(), 0, show))));
                }
                case "GetPlanInfo":
                {
                    var name = Get(f, "PlanName");
                    if (!AllPlans().Contains(name)) return Reply(ResponseCode.ArgumentError, null, "计划不存在");
                    return Reply(ResponseCode.Success, new JObject
                    {
                        { "MaxDMSMCount", 9 }, { "MinDMSMCount", 1 }, { "DefaultDSCount", DefaultCount(name) }, { "DefaultCycle", 3 }, { "CanScreen", true },
                        { "DataDuring", string.Join(",", Enumerable.Range(0, 10).Select(v => v + ":" + v)) }, { "NowDataDuring", string.Join(",", Enumerable.Range(0, 10)) }
                    });
                }
                case "OptimizePlan": return OptimizePlan(f);
                case "GetPlanShareInfo":
                    return Reply(ResponseCode.Success, new JObject { { "ShareUrl", BaseUrl + "share/" + session.Account.UID }, { "VCode", user.VCode }, { "TeamName", user.TeamName }, { "ContactType", user.ContactType }, { "Contact", user.Contact } });
                case "UpdatePlanShareVCode":
                    user.VCode = Get(f, "VCode") ?? new Random().Next(100000, 1000000).ToString();
                    return Reply(ResponseCode.Success, user.VCode);
                case "UpdatePlanShareTeamName":
                    if (Get(f, "TeamName") == null) return Reply(ResponseCode.ArgumentError, null, "团队名称不能为空");
                    user.TeamName = Get(f, "TeamName");
                    return Reply(ResponseCode.Success, user.TeamName);
                case "UpdatePlanShareContact":
                    if (Get(f, "Contact") == null) return Reply(ResponseCode.ArgumentError, null, "联系方式不能为空");
                    // The client shows and reads back the contact as "type contact".
                    user.ContactType = Get(f, "ContactType");
                    user.Contact = user.ContactType + " " + Get(f, "Contact");
                    return Reply(ResponseCode.Success, user.Contact);
                case "ShareLotteryPlan":
                    if (user.Plans.Count == 0) return Reply(ResponseCode.Fail, null, "请先选择计划");
                    user.Shared = user.Plans.ToList();
                    return Reply(ResponseCode.Success, new JObject { { "ShareUrl", BaseUrl + "share/" + session.Account.UID } });
                case "GetServicePrice":
                    return Reply(ResponseCode.Success, new JObject { { "PriceList", Prices }, { "DesceList", JArray.Parse("[{AuthType:1,AuthTypeName:'普通版',Desc:'全部计划与分析'},{AuthType:2,AuthTypeName:'高级版',Desc:'另含计划优化与筛选'}]") } });
                case "GetServicePriceByPid":
                {
                    var price = Prices.FirstOrDefault(x => (string)x["ID"] == Get(f, "PID"));
                    if (price == null) return Reply(ResponseCode.ArgumentError, new JObject { { "message", "价格不存在" } });
                    return Reply(ResponseCode.Success, new JObject { { "PriceList", new JArray(Enumerable.Range(1, 3).Select(t => new JObject
                        { { "PayType", t }, { "PayTypeTitle", PayTypeTitles[t] }, { "PayTypeDisPrice", price["Price"] }, { "PayTypeDesc", PayTypeTitles[t] + "支付" } })) } });
                }
                case "SubmitOrder":
                {
                    var price = Prices.FirstOrDefault(x => (string)x["ID"] == Get(f, "PID"));
                    int payType;
                    if (price == null || !int.TryParse(Get(f, "PayType"), out payType) || payType < 1 || payType > 3)
                        return Reply(ResponseCode.ArgumentError, new JObject { { "message", "订单参数错误" } });
                    // The order is only recorded; it stays unpaid.
                    var orderId = session.Account.UID + "-" + (++user.Orders);
                    return Reply(ResponseCode.Success, new JObject { { "OrderID", orderId }, { "PayParamUrl", BaseUrl + "pay/" + orderId } });
                }
            }
            return Reply(ResponseCode.ArgumentError, null, "未知的请求：" + action);
        }

        static JObject NamesReply(string listKey, string itemsKey, List<string> names)
        {
            // Version 1 is the only version; the list is sent whenever it is asked.
            var groups = names.GroupBy(x => x.Substring(2, 1)).Select(g => new JObject { { "Group", g.Key }, { itemsKey, new JArray(g) } });
            return Reply(ResponseCode.Success, new JObject { { "Ver", 1 }, { listKey, new JArray(groups) } });
        }

        JObject FilterData(Dictionary<string, string> f)
        {
            int from;
            if (!PlayTypes.TryGetValue(Get(f, "PlayTypeName") ?? "", out from)) return Reply(ResponseCode.ArgumentError, null, "玩法不存在");
            // Each condition reads 在(指标,值,值...): the norm's value must be one of the values. The
            // norm must lie within the play type's three positions.
            var conditions = new List<Tuple<Norm, HashSet<int>>>();
            foreach (var exp in JArray.Parse(Get(f, "FilterExp") ?? "[]").Select(x => x.ToString()))
            {
                var parts = exp.Trim().TrimEnd(')').Split('(', 2);
                var args = parts.Length == 2 && parts[0] == "在" ? parts[1].Split(',') : new string[0];
                var norm = args.Length > 0 ? FindNorm(args[0]) : null;
                if (norm == null || norm.From < from || norm.From + norm.Span > from + 3) return Reply(ResponseCode.ArgumentError, null, "条件错误：" + exp);
                conditions.Add(Tuple.Create(norm, new HashSet<int>(args.Skip(1).Select(int.Parse))));
            }
            var result = Enumerable.Range(0, 1000).Select(n => new[] { n / 100, n / 10 % 10, n % 10 })
                .Where(d => conditions.All(c => c.Item2.Contains(c.Item1.Value(d.Skip(c.Item1.From - from).ToArray()))))
                .Select(d => string.Join(" ", d));
            return Reply(ResponseCode.Success, new JArray(result));
        }

        #region 计划

        ///<summary>The page that ShareUrl opens: the plans the user shared, after the VCode if one is set.</summary>
        string SharePage(string uid, string vcode)
        {
            var account = _accounts.Values.FirstOrDefault(x => x.UID.ToString() == uid);
            UserData user;
            if (account == null || !_users.TryGetValue(account.Name, out user) || user.Shared.Count == 0)
                return "<html><body><p>该用户没有分享计划</p></body></html>";
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>在线计划</title></head><body><h1>" + WebUtility.HtmlEncode(user.TeamName ?? account.Name) + "</h1>");
            if (!string.IsNullOrEmpty(user.VCode) && vcode != user.VCode)
                return html + "<form>计划访问密码：<input name=\"vcode\"><button>查看</button></form></body></html>";
            foreach (var name in user.Shared)
            {
                var plan = Plan(name, 3, DefaultCount(name), Enumerable.Range(0, 10).ToList(), 0);
                html.Append("<h2>" + name + " 正确率 " + plan["RightRate"] + "</h2><table border=\"1\"><tr><th>期数</th><th>计划</th><th>结果</th></tr>");
                foreach (var d in plan["PlanDatas"])
                    html.Append("<tr><td>" + d["PlanRegion"] + "</td><td>" + d["GuessData"] + "</td><td>" + d["GuessResultString"] + "</td></tr>");
                html.Append("</table>");
            }
            if (user.Contact != null) html.Append("<p>联系方式：" + WebUtility.HtmlEncode(user.Contact) + "</p>");
            return html + "</body></html>";
        }

        static List<string> AllPlans()
        {
            return Positions.Select(p => p + "定5码").Concat(Positions.Select(p => p + "杀1码")).ToList();
        }

        static int DefaultCount(string plan)
        {
            return plan.Contains("定") ? 5 : 1;
        }

        JObject OptimizePlan(Dictionary<string, string> f)
        {
            var name = Get(f, "PlanName");
            if (!AllPlans().Contains(name)) return Reply(ResponseCode.ArgumentError, null, "计划不存在");
            int cycle = int.Parse(Get(f, "PlanCycle")), count = int.Parse(Get(f, "DMSMCount"));
            var during = (Get(f, "DataDuring") ?? "0,1,2,3,4,5,6,7,8,9").Split(',').Select(int.Parse).ToList();
            if (count > during.Count) return Reply(ResponseCode.ArgumentError, null, "定杀个数不能大于数据筛选的个数");
            Func<string, float, bool> within = (key, v) =>
            {
                var r = Get(f, key).Split(':').Select(float.Parse).ToArray();
                return v >= r[0] && v <= r[1];
            };
            // Tries other picks of the same plan until one meets every range.
            for (int salt = 1; salt <= 200; salt++)
            {
                var plan = Plan(name, cycle, count, during, salt);
                if (within("Accuracy", (float)plan["Rate"]) && within("CurrentLianDui", Math.Max(0, (int)plan["CurrentROrW"]))
                    && within("MaxLianDui", (int)plan["MaxAlwaysRight"]) && within("MaxLianCuo", (int)plan["MaxAlwaysWrong"]))
                    return Reply(ResponseCode.Success, plan);
            }
            return Reply(ResponseCode.Fail, null, "没有找到符合条件的计划");
        }

        // A plan guesses the digit of one position for a run of cycle draws: 定 plans name count digits
        // that should come up, 杀 plans name count digits that should not. It is right in the first
        // draw of the run where that holds.
        ///<summary>A plan's record with its newest <paramref name="show"/> finished cycles, newest first after the running one.</summary>
        JObject Plan(string name, int cycle, int count, List<int> candidates, int salt, int show = 10)
        {
            int pos = Array.IndexOf(Positions, name.Substring(0, 2));
            bool ding = name.Contains("定");
            int next = CurrentPeriod + 1;
            int regions = Math.Max(30, show);
            var datas = new JArray();
            var rightTimes = new int[cycle];
            int rights = 0, done = 0, streak = 0, maxRight = 0, maxWrong = 0;
            for (int k = regions; k >= 0; k--)
            {
                int start = next - k * cycle;
                var r = new Random(start * 31 + pos * 7 + salt);
                var guess = candidates.OrderBy(x => r.Next()).Take(count).OrderBy(x => x).ToList();
                string resultText = null;
                int hitPeriod = 0;
                for (int i = 0; i < cycle && start + i < next; i++)
                {
                    if (guess.Contains(Draw(start + i)[pos]) == ding) { hitPeriod = start + i; resultText = "对" + (i + 1) + "期"; rightTimes[i]++; break; }
                }
                if (resultText == null)
                    resultText = start + cycle - 1 < next ? "错" : "等开";
                if (resultText != "等开")
                {
                    done++;
                    bool right = resultText != "错";
                    if (right) rights++;
                    streak = right ? Math.Max(streak, 0) + 1 : Math.Min(streak, 0) - 1;
                    maxRight = Math.Max(maxRight, streak);
                    maxWrong = Math.Max(maxWrong, -streak);
                }
                if (k <= show)
                {
                    int end = hitPeriod > 0 ? hitPeriod : Math.Min(start + cycle - 1, next - 1);
                    datas.Insert(0, new JObject
                    {
                        { "PlanRegion", start + "-" + (start + cycle - 1) }, { "GuessData", string.Join(",", guess) },
                        { "EndTermIndex", hitPeriod > 0 ? (hitPeriod - start + 1).ToString() : null }, { "EndTerm", end.ToString() },
                        { "EndData", end >= start ? string.Join(",", Draw(end)) : null }, { "GuessResultString", resultText }
                    });
                }
            }
            float rate = done == 0 ? 0 : (float)rights / done;
            return new JObject
            {
                { "PlanName", name }, { "DSType", ding ? 0 : 1 }, { "PlanCycle", cycle }, { "DMSMCount", count }, { "Rate", rate },
                { "RightRate", Math.Round(rate * 100) + "%" }, { "MaxAlwaysRight", maxRight }, { "MaxAlwaysWrong", maxWrong }, { "CurrentROrW", streak },
                { "RightTimes", string.Join(",", rightTimes) }, { "ShowResultCount", show }, { "PlanDatas", datas }
            };
        }

        #endregion
    }
}
