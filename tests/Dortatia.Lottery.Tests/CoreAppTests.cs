using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Dortatia.Lottery.App;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dortatia.Lottery.Tests
{
    /// <summary>CoreApp with its UI members only recording what the program would show.</summary>
    public class TestApp : CoreApp
    {
        public TestApp(XElement config) : base(config) { }

        public BlockingCollection<string> Pages = new BlockingCollection<string>();
        public ConcurrentQueue<string> ServerMessages = new ConcurrentQueue<string>();

        public override void DispatcherInvoke(Action method) { method(); }
        public override void ShowServerMessage(string message, int messageType) { ServerMessages.Enqueue(message); }
        public override void ShowMessage(string message, string title = "") { }
        protected override void OnExitApp() { Pages.Add("Exit"); }
        protected override void OnLogout() { }
        public override void ShowLoadingPage() { Pages.Add("Loading"); }
        public override void ShowLoginPage() { Pages.Add("Login"); }
        public override void ShowHomePage() { Pages.Add("Home"); }
        public override void PlayNewLotterySound() { }

        public override bool ShowServiceSelectPage()
        {
            // The service select window sets the chosen service and closes with true.
            this.CurLotteryServiceInfo = new LotteryServiceInfo(1, "五星彩", new List<int> { 5 });
            return true;
        }

        public string WaitPage()
        {
            string page;
            Assert.True(Pages.TryTake(out page, 15000), "no page was shown");
            return page;
        }
    }

    /// <summary>Starts the stand-in service and the app once, as App (Dortatia.Lottery.App) joins its two Config.xml files.</summary>
    public class AppFixture : IDisposable
    {
        public AppFixture()
        {
            var home = Path.Combine(Path.GetTempPath(), "lottery-tests-" + Guid.NewGuid().ToString("N")) + "/";
            // The settings live under the Documents folder, which must exist to be found.
            Directory.CreateDirectory(home + "Documents");
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", home + "Documents");

            var config1 = XElement.Load(Path.Combine(AppContext.BaseDirectory, "App", "Config.xml"));
            var config2 = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Main", "Config.xml"));
            var config = new XElement("Config");
            config.Add(config1.Elements());
            foreach (var e in config2.Elements())
                if (config1.Element(e.Name) == null) config.Add(e);

            Server = new LotteryServer.StubServer(new Uri(config.Element("IdxUrl").Value).Port, true, config.Element("TryUserName").Value, config.Element("TryUserPwd").Value);
            Server.Start();
            App = new TestApp(config);
            CoreApp.StartNewApp(App);
            StartPages = new[] { App.WaitPage(), App.WaitPage() };
        }

        public LotteryServer.StubServer Server { get; private set; }
        public TestApp App { get; private set; }
        public string[] StartPages { get; private set; }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class CoreAppTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _fixture;
        readonly TestApp _app;

        public CoreAppTests(AppFixture fixture)
        {
            _fixture = fixture;
            _app = fixture.App;
        }

        static ResponseResult Call(Action<PostRequestCallBackInfo> request)
        {
            var done = new TaskCompletionSource<ResponseResult>();
            request(new PostRequestCallBackInfo(r => done.TrySetResult(r)));
            Assert.True(done.Task.Wait(15000), "no answer");
            return done.Task.Result;
        }

        static JToken Data(ResponseResult result)
        {
            Assert.Equal(0, result.Code);
            Assert.Equal(ResponseCode.Success, result.Data.Code);
            return result.Data.Data;
        }

        /// <summary>Logs in as LoginWindow.StartLogin does, with the SHA-256 of the typed password.</summary>
        string Login(string account, string pwd)
        {
            while (_app.Pages.TryTake(out _)) { }
            _app.RequestServer_Login(1, account, Cryptography.EncryptSHA256(pwd));
            return _app.WaitPage();
        }

        void LoginTest()
        {
            Assert.Equal("Home", Login("test", "123456"));
        }

        [Fact]
        public void StartAsksWhetherLoginIsNeededAndShowsTheLoginPage()
        {
            Assert.Equal(new[] { "Loading", "Login" }, _fixture.StartPages);
            Assert.True(_app.NeedLogin);
        }

        [Fact]
        public void LoginRefusesEmptyUnknownAndWrongPasswordAndBannedAccounts()
        {
            Assert.Equal("Login", Login("", "123456"));
            Assert.Equal("Login", Login("nobody", "123456"));
            Assert.Equal("Login", Login("test", "wrong"));
            Assert.Contains("账号或密码错误", _app.ServerMessages);
            Assert.Equal("Login", Login("banned", "123456"));
            Assert.Null(_app.CurSession);
        }

        [Fact]
        public void LoginOpensTheHomePageWithTheDrawAndRemembersTheAccount()
        {
            LoginTest();
            Assert.Equal(-1, _app.CurSession.AuthType);
            Assert.Equal(5, _app.CurSession.CurrentLotteryRunInfo.LotteryResult.Count);
            Assert.NotNull(_app.CurSession.CurrentLotteryRunInfo.GetNextPeriodTime());
            Assert.Equal("test", _app.UserLoginFormList[0].Account);
        }

        [Fact]
        public void TrialAccountGetsInAsATrialAndIsNotRemembered()
        {
            while (_app.Pages.TryTake(out _)) { }
            _app.RequestServer_LoginUserTry();
            Assert.Equal("Home", _app.WaitPage());
            Assert.Equal(0, _app.CurSession.AuthType);
            Assert.NotNull(_app.CurSession.AuthExpiration);
            Assert.DoesNotContain(_app.UserLoginFormList, x => x.Account == "trial");

            // Switching service from a trial session logs in again as the trial.
            _app.LoginAgain();
            Assert.Equal("Loading", _app.WaitPage());
            Assert.Equal("Home", _app.WaitPage());
            Assert.Equal("trial", _app.CurSession.Account);
        }

        [Fact]
        public void ALoginElsewhereEndsTheSessionWithNoLogin()
        {
            LoginTest();
            var info = _app.BasicInfo;
            var sign = Cryptography.EncryptSHA256("1test" + info.AppType + info.AppCode + info.AppStore + info.AppVersion + Cryptography.EncryptSHA256("123456"));
            var form = new Dictionary<string, string> { { "Action", "Login" }, { "SID", "1" }, { "Account", "test" }, { "AppType", info.AppType.ToString() }, { "AppCode", info.AppCode }, { "AppStore", info.AppStore }, { "AppVersion", info.AppVersion.ToString() }, { "Sign", sign } };
            new HttpClient().PostAsync(info.IdxUrl, new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();

            var result = Call(cb => _app.RequestServer_GetKeyNumbers(cb));
            Assert.Equal(ResponseCode.NoLogin, result.Data.Code);
            Assert.Equal("Login", _app.WaitPage());
            Assert.Null(_app.CurSession);
        }

        [Fact]
        public void AReplyThatCannotBeReadAnswersTheCallerWithAFailure()
        {
            LoginTest();
            var serviceUrl = _app.CurSession.ServiceUrl;
            // The update check answers JSON without the Code that every action's reply carries.
            _app.CurSession.ServiceUrl = _app.BasicInfo.CheckUpdateUrl;
            try { Assert.Equal(-1, Call(cb => _app.RequestServer_GetKeyNumbers(cb)).Code); }
            finally { _app.CurSession.ServiceUrl = serviceUrl; }
        }

        [Fact]
        public void ServiceListNamesTheLotteries()
        {
            var services = Data(Call(cb => _app.RequestServer_GetServiceList(cb)));
            Assert.Equal("五星彩", services[0]["CPNames"][0].GetValue("CPName"));
        }

        [Fact]
        public void DrawHistoryPagesBackFromTheCurrentDraw()
        {
            LoginTest();
            var page2 = Data(Call(cb => _app.RequestServer_GetCPDatas(2, cb)));
            Assert.Equal(20, page2.Count());
            Assert.Equal((_app.CurSession.CurrentLotteryRunInfo.CurrentPeriod - 20).ToString(), page2[0].GetValue("ID"));
            Assert.Equal(5, page2[0].GetStringListValue("Data").Count);
        }

        [Fact]
        public void PlansAreChosenListedAndOptimized()
        {
            LoginTest();
            var names = Data(Call(cb => _app.RequestServer_GetAllPlanNames(null, cb)));
            // The list is sent again when the cached version is asked for.
            Assert.NotNull(Data(Call(cb => _app.RequestServer_GetAllPlanNames(names.GetFloatValue("Ver"), cb))));
            var plan = names["Plans"][0]["PlanList"][0].ToString();
            Data(Call(cb => _app.RequestServer_UpdatePlanList(new List<string> { plan }, cb)));
            Assert.Equal(ResponseCode.ArgumentError, Call(cb => _app.RequestServer_UpdatePlanList(new List<string> { "无此计划" }, cb)).Data.Code);

            var details = Data(Call(cb => _app.RequestServer_GetPlanDatas(false, 3, cb)));
            Assert.Equal(plan, details.Single().GetValue("PlanName"));
            var datas = details[0]["PlanDatas"];
            // The running cycle comes first, then the asked number of finished ones.
            Assert.Equal("等开", datas.First().GetValue("GuessResultString"));
            Assert.Equal(4, datas.Count());
            foreach (var d in datas)
                new LotteryPlanData().GuessResultString = d.GetValue("GuessResultString");

            var info = Data(Call(cb => _app.RequestServer_GetPlanInfo(plan, cb)));
            var all = new DataRange(0, 100);
            var optimized = Data(Call(cb => _app.RequestServer_OptimizePlan(plan, 2, 3, new DataRange(0, 1), all, all, all, info.GetIntListValue("NowDataDuring"), cb)));
            Assert.Equal(2, optimized.GetIntValue("PlanCycle"));
            var none = Call(cb => _app.RequestServer_OptimizePlan(plan, 2, 3, new DataRange(2, 3), all, all, all, null, cb));
            Assert.Equal(ResponseCode.Fail, none.Data.Code);
        }

        [Fact]
        public void ShareInfoIsUpdatedAndThePlanShared()
        {
            LoginTest();
            Assert.Equal("1234", Data(Call(cb => _app.RequestServer_UpdatePlanShareVCode("1234", cb))).ToString());
            Data(Call(cb => _app.RequestServer_UpdatePlanShareTeamName("队", cb)));
            Assert.Equal(ResponseCode.ArgumentError, Call(cb => _app.RequestServer_UpdatePlanShareContact("QQ", null, cb)).Data.Code);
            // PlanShareWindow shows the contact as "type contact" and splits it so when it is edited again.
            Assert.Equal("QQ 12345", Data(Call(cb => _app.RequestServer_UpdatePlanShareContact("QQ", "12345", cb))).ToString());
            var info = Data(Call(cb => _app.RequestServer_GetPlanShareInfo(cb)));
            Assert.Equal("1234", info.GetValue("VCode"));
            Assert.Equal("队", info.GetValue("TeamName"));
            Assert.Equal("QQ 12345", info.GetValue("Contact"));
            Data(Call(cb => _app.RequestServer_UpdatePlanList(new List<string> { "万位定5码" }, cb)));
            var url = Data(Call(cb => _app.RequestServer_ShareLotteryPlan(cb))).GetValue("ShareUrl");
            Assert.Equal(info.GetValue("ShareUrl"), url);
            // The shared page asks for the access password before it lists the plans.
            var http = new HttpClient();
            Assert.DoesNotContain("万位定5码", http.GetStringAsync(url).Result);
            Assert.Contains("万位定5码", http.GetStringAsync(url + "?vcode=1234").Result);
        }

        [Fact]
        public void UpdateCheckNamesTheRunningVersionUntilANewerOneIsOffered()
        {
            var http = new HttpClient();
            // CheckUpdateWindow opens only for a version other than NoMesVersion.
            var answer = JToken.Parse(http.GetStringAsync(_app.BasicInfo.CheckUpdateUrl).Result);
            Assert.Equal(_app.NoMesVersion, Version.Parse(answer.GetValue("version")));
            _fixture.Server.NewestVersion = "9.1.0";
            try { answer = JToken.Parse(http.GetStringAsync(_app.BasicInfo.CheckUpdateUrl).Result); }
            finally { _fixture.Server.NewestVersion = null; }
            Assert.Equal(new Version(9, 1, 0), Version.Parse(answer.GetValue("version")));
            Assert.NotNull(answer.GetValue("url"));
        }

        [Fact]
        public void AnalysisCountsOmissionAndFrequencyFromTheDraws()
        {
            LoginTest();
            Assert.Equal(5, Data(Call(cb => _app.RequestServer_GetKeyNumbers(cb))).GetStringListValue("KeyNumbers").Count);
            var counts = Data(Call(cb => _app.RequestServer_GetLengReOpt(cb))).GetIntListValue("AllDataCount");
            var yilou = Data(Call(cb => _app.RequestServer_GetYiLouData(new List<int> { 0 }, cb)));
            Assert.Equal(10, yilou.GetStringListValue("AnalysisData").Count);
            Assert.Contains(":0", yilou.GetStringListValue("AnalysisData").Last());

            var lengre = Data(Call(cb => _app.RequestServer_GetLengReData(new List<int> { 0 }, counts[0], cb)));
            Assert.Equal(counts[0], lengre.GetStringListValue("AnalysisData").Sum(x => int.Parse(x.Split(':')[1])));

            var norm = Data(Call(cb => _app.RequestServer_GetAllNormNames(null, cb)))["Norms"][0]["NormList"][0].ToString();
            Assert.Equal(28, Data(Call(cb => _app.RequestServer_GetNormYiLouData(norm, cb))).GetStringListValue("AnalysisData").Count);
            var normLengRe = Data(Call(cb => _app.RequestServer_GetNormLengReData(norm, 50, cb)));
            Assert.Equal(50, normLengRe.GetStringListValue("AnalysisData").Sum(x => int.Parse(x.Split(':')[1])));
        }

        [Fact]
        public void FilterKeepsTheNumbersThatMeetEveryCondition()
        {
            LoginTest();
            var playType = Data(Call(cb => _app.RequestServer_GetPlayTypes(cb)))[0].ToString();
            var norms = Data(Call(cb => _app.RequestServer_InitFilter(playType, cb)));
            var sum = norms[0].GetValue("Name");
            Assert.Equal(28, norms[0].GetStringListValue("Data", '"').Count);
            Assert.Equal(sum, Data(Call(cb => _app.RequestServer_GetNormInfo(sum, cb))).GetValue("Name"));

            var result = Data(Call(cb => _app.RequestServer_FilterData(playType, "[\"在(" + sum + ",1)\"]", cb)));
            Assert.Equal(new[] { "0 0 1", "0 1 0", "1 0 0" }, result.Select(x => x.ToString()));
            Assert.Equal(ResponseCode.ArgumentError, Call(cb => _app.RequestServer_FilterData(playType, "[\"在(无此指标,1)\"]", cb)).Data.Code);

            // SSCombWindow lists plan names as conditions: a position's plan stands for its digit.
            Assert.Equal(10, Data(Call(cb => _app.RequestServer_GetNormInfo("千位定5码", cb)))["Data"].Count());
            var byDigit = Data(Call(cb => _app.RequestServer_FilterData(playType, "[\"在(千位定5码,7)\",\"在(" + sum + ",7)\"]", cb)));
            Assert.Equal(new[] { "0 7 0" }, byDigit.Select(x => x.ToString()));
            Assert.Equal(ResponseCode.ArgumentError, Call(cb => _app.RequestServer_FilterData(playType, "[\"在(个位定5码,1)\"]", cb)).Data.Code);
        }

        [Fact]
        public void PricesAndOrdersLeaveTheAccountUnpaid()
        {
            LoginTest();
            var prices = Data(Call(cb => _app.RequestServer_GetServicePrice(cb)));
            var price = ServicePriceInfo.ParseFromJson(prices["PriceList"][0]);
            var payTypes = Data(Call(cb => _app.RequestServer_GetServicePriceByPid(price.ID, cb)))["PriceList"];
            var pay = PayTypesInfo.PayParseFromJson(payTypes[0], price.ID);
            Assert.Equal(price.Price, pay.Price);

            var order = Data(Call(cb => _app.RequestServer_SubmitOrder(price.ID, pay.PayTypes, cb)));
            Assert.NotNull(order.GetValue("PayParamUrl"));
            Assert.Equal(ResponseCode.ArgumentError, Call(cb => _app.RequestServer_SubmitOrder(99, 1, cb)).Data.Code);
            LoginTest();
            Assert.True(_app.CurSession.AuthType < 0);
        }
    }
}
