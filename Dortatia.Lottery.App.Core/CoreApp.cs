/*
 * Runs the client side of a lottery data service: a single app instance, its saved settings and
 * remembered logins, a login session, and form posts to two servers. StartNewApp shows the loading
 * page and, after two seconds, asks the idx URL whether login is needed; the reply picks auto
 * login, the login page, service selection or a trial login. A successful login builds a
 * CoreSession, stores the login and requests Clock, whose first reply opens the home page. A
 * one-second timer then raises ClockEvent and polls Clock again while the next period time is
 * unknown. Replies reach callers through the callback in PostRequestCallBackInfo, and NoLogin or
 * Banned codes force a logout.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Timers;
using System.Xml.Linq;

using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// Abstract base: a subclass supplies the pages, message boxes, sound, UI-thread dispatch and
    /// the exit and logout hooks, while this class keeps the request flow and the session state.
    /// </summary>
    public abstract class CoreApp
    {
        /// <summary>
        /// Set once by StartNewApp and never cleared. UserLoginFormList and SaveLoginFormHistory
        /// read settings through CurApp rather than this, so they assume this instance is the one
        /// that was started.
        /// </summary>
        public static CoreApp CurApp { get; private set; }

        /// <summary>
        /// Raised two ways: from ResponseServer_Clock with a new LotteryRunInfo when the period
        /// changes, and on each timer tick, through DispatcherInvoke, with a null info and only the
        /// remaining time.
        /// </summary>
        public event EventHandler<ClockEventArgs> ClockEvent;

        /// <summary>
        /// Created by StartClockTimer and closed and nulled by StopClockTimer, so at most one timer
        /// is live.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Counts timer ticks that had a session and a current period; it is never reset, including
        /// across sessions.
        /// </summary>
        private int _clockTimes;
        /// <summary>
        /// The default 10 is always replaced by the constructor's ClockInterval value. It must not
        /// be 0, because the tick handler takes a modulo by it.
        /// </summary>
        private int _clockInterval = 10;

        /// <summary>
        /// The config must have a ClockInterval child; if it is missing, Element returns null and
        /// reading Value throws before any folder or settings are set up.
        /// </summary>
        public CoreApp(XElement config)
        {
            this.BasicInfo = new AppBasicInfo(config);
            this._clockInterval = Convert.ToInt32(config.Element("ClockInterval").Value);

            // Builds a path under the user's Personal folder, such as
            // ...\<CompanyInnerName>\<AppCode>\, with a trailing backslash so file names can be
            // appended directly.
            var appSettingFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + this.BasicInfo.CompanyInnerName + @"\" + this.BasicInfo.AppCode + @"\";
            if (!Directory.Exists(appSettingFolder)) Directory.CreateDirectory(appSettingFolder);
            this.AppSettingFolder = appSettingFolder;
            // Points DevTools' default note folder at the same per-app folder.
            DevTools.DefaultNoteFolderPath = this.AppSettingFolder;

            // Settings must exist before any lazy property below is read, since those properties
            // load their values from it on first access.
            this.Settings = new SettingManager(this.AppSettingFolder + "Settings.st");
        }

        /// <summary>
        /// The session is stored before the timer starts, because the tick handler returns early
        /// while CurSession is null. StartClockTimer does nothing if a timer already runs.
        /// </summary>
        private void StartNewSession(CoreSession session)
        {
            this.CurSession = session;
            this.StartClockTimer();
        }

        #region 处理用户登录记录

        /// <summary>
        /// Cache for the remembered logins. It stays null until first read, then is changed in
        /// place and written back whole by SaveLoginFormHistory.
        /// </summary>
        private List<LoginFormInfo> _userLoginFormList = null;
        /// <summary>
        /// Loaded lazily from the LoginFormInfos setting, newest first, so index 0 is the last
        /// remembered login that auto login and LoginAgain use.
        /// </summary>
        public List<LoginFormInfo> UserLoginFormList
        {
            get
            {
                if (this._userLoginFormList == null)
                {
                    var forms = new List<LoginFormInfo>();
                    // Reads through CurApp.Settings, not this.Settings, so it depends on
                    // StartNewApp having run.
                    var formStr = CurApp.Settings.GetValue("LoginFormInfos");
                    if (!string.IsNullOrWhiteSpace(formStr))
                    {
                        // The setting holds base64 of the UTF-8 XML written by SaveLoginFormHistory.
                        var bytes = Convert.FromBase64String(formStr);
                        foreach (var x in XElement.Parse(Encoding.UTF8.GetString(bytes)).Elements("LoginFormInfo"))
                        {
                            var form = new LoginFormInfo();
                            form.LoadXml(x);
                            // A stored entry is dropped only when login is required and its
                            // account is the trial user name. NeedLogin is read at the first
                            // access only, so the filter is not applied again if NeedLogin changes
                            // later.
                            if (!this.NeedLogin || form.Account != this.BasicInfo.TryUserName)
                                forms.Add(form);
                        }
                        // Sorted by LoginTime, descending. If the stored text is not valid base64
                        // or XML, the throw happens before this assignment, so the cache stays
                        // null and the next access tries again.
                        this._userLoginFormList = forms.OrderByDescending(x => x.LoginTime).ToList();
                    }
                    else
                    {
                        this._userLoginFormList = new List<LoginFormInfo>();
                    }
                }
                return this._userLoginFormList;
            }
        }

        /// <summary>
        /// The reverse of the getter: the in-memory list, in its current order, goes under a
        /// LoginFormInfos root, then to UTF-8 and base64 under the same key.
        /// </summary>
        private void SaveLoginFormHistory()
        {
            var formEl = new XElement("LoginFormInfos");
            foreach (var form in this.UserLoginFormList)
            {
                formEl.Add(form.ToXml());
            }
            CurApp.Settings.SetValue("LoginFormInfos", Convert.ToBase64String(Encoding.UTF8.GetBytes(formEl.ToString())));
        }

        /// <summary>
        /// The trial account is never remembered. An earlier entry with the same account is removed
        /// so there is one per account, and the new one goes to index 0 before the list is saved.
        /// </summary>
        public void AddLoginFormHistory(LoginFormInfo newLgForm)
        {
            if (newLgForm.Account == this.BasicInfo.TryUserName)
                return;
            // FirstOrDefault finds only the first match, so only one older entry for the account
            // is removed.
            var sameLogBefore = this.UserLoginFormList.FirstOrDefault(x => x.Account == newLgForm.Account);
            if (sameLogBefore != null)
                this.UserLoginFormList.Remove(sameLogBefore);
            this.UserLoginFormList.Insert(0, newLgForm);
            this.SaveLoginFormHistory();
        }

        /// <summary>
        /// A blank account returns without saving. Any other account saves the list, even when no
        /// entry matched.
        /// </summary>
        public void DeleteLoginFormHistory(string account)
        {
            if (string.IsNullOrWhiteSpace(account))
                return;

            var sameLogBefore = this.UserLoginFormList.FirstOrDefault(x => x.Account == account);
            if (sameLogBefore != null)
                this.UserLoginFormList.Remove(sameLogBefore);
            this.SaveLoginFormHistory();
        }

        #endregion

        /// <summary>
        /// Built from the config in the constructor; it holds the URLs, the app identity and the
        /// trial credentials used by the requests below.
        /// </summary>
        public AppBasicInfo BasicInfo { get; private set; }

        /// <summary>
        /// Null while logged out. StartNewSession sets it and ReleaseCurSession clears it, and the
        /// session-style request builders read SID, Token and TokenCode from it.
        /// </summary>
        public CoreSession CurSession { get; protected set; }

        /// <summary>
        /// Posts to the fixed idx URL. It refuses a request locally only when there is no session
        /// and the data holds both SID and Token, as GetServiceBasicPostData builds. Login sends
        /// SID without Token, so it still goes out while logged out.
        /// </summary>
        public void PostIdxRequest(Dictionary<string, string> data, PostRequestCallBackInfo callBackInfo)
        {
            if (this.CurSession == null && data.ContainsKey("SID") && data.ContainsKey("Token"))
            {
                // The refusal calls back at once, on the caller's thread, with a failure result
                // that still carries the caller's UserState.
                callBackInfo.CallBack(new ResponseResult("你已退出登录", callBackInfo.UserState));
                return;
            }

            // Each request gets its own WebClient. The callBackInfo passed as the async user token
            // comes back to the completion handler as e.UserState.
            var httpClient = new WebClient();
            httpClient.UploadValuesCompleted += Client_UploadValuesCompleted;
            // Adds ValidateServerCertificate to the process-wide validation delegate on every
            // call. For a multicast delegate that returns a value, the caller receives the result
            // of the last delegate invoked.
            ServicePointManager.ServerCertificateValidationCallback = 
            ServicePointManager.ServerCertificateValidationCallback + ValidateServerCertificate;
            // The dictionary's keys are unique, so each becomes one form field; the fields are
            // posted as a URL-encoded form.
            var nvc = new NameValueCollection();
            foreach (var p in data)
                nvc[p.Key] = p.Value;
            httpClient.UploadValuesAsync(this.BasicInfo.IdxUrl, "POST", nvc, callBackInfo);
        }

        /// <summary>
        /// Refuses whenever there is no session, with the same local failure result. The target is
        /// the service URL held by the current session, not the idx URL.
        /// </summary>
        public void PostServiceRequest(Dictionary<string, string> data, PostRequestCallBackInfo callBackInfo)
        {
            if (this.CurSession == null)
            {
                callBackInfo.CallBack(new ResponseResult("你已退出登录", callBackInfo.UserState));
                return;
            }

            var httpClient = new WebClient();
            httpClient.UploadValuesCompleted += Client_UploadValuesCompleted;
            ServicePointManager.ServerCertificateValidationCallback =
            ServicePointManager.ServerCertificateValidationCallback + ValidateServerCertificate;
            var nvc = new NameValueCollection();
            foreach (var p in data)
                nvc[p.Key] = p.Value;
            httpClient.UploadValuesAsync(this.CurSession.ServiceUrl, "POST", nvc, callBackInfo);
        }

        //证书验证
        private static bool ValidateServerCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
        {
            // Accepts the certificate only when the platform reported no SSL policy errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Refused without a session like service requests, but posted to the idx URL. Its reply is
        /// read by Client_PayUploadValuesCompleted, and the certificate callback is left unchanged
        /// here.
        /// </summary>
        public void GetPricePostServiceRequest(Dictionary<string, string> data, PostRequestCallBackInfo callBackInfo)
        {
            if (this.CurSession == null)
            {
                callBackInfo.CallBack(new ResponseResult("你已退出登录", callBackInfo.UserState));
                return;
            }

            var httpClient = new WebClient();
            httpClient.UploadValuesCompleted += Client_PayUploadValuesCompleted;
            var nvc = new NameValueCollection();
            foreach (var p in data)
                nvc[p.Key] = p.Value;
            httpClient.UploadValuesAsync(this.BasicInfo.IdxUrl, "POST", nvc, callBackInfo);
        }

        /// <summary>
        /// Completion for GetPricePostServiceRequest. The reply is not read for Code, Msg or Data;
        /// any parsable JSON is reported as Success with no message, type 0 and its "result" member
        /// as data, and it never logs out.
        /// </summary>
        private void Client_PayUploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            var callBackInfo = e.UserState as PostRequestCallBackInfo;
            // Without a callBackInfo or a callback, there is no one to answer, so the failure is
            // only noted.
            if (callBackInfo == null)
            {
                DevTools.WriteNote("callBackInfo is null !");
                return;
            }
            var callBack = callBackInfo.CallBack;
            if (callBack == null)
            {
                DevTools.WriteNote("callBackInfo.CallBack is null !");
                return;
            }
            // Set just before the callback runs, so an exception thrown from inside the callback
            // does not lead the catch block to call it a second time.
            bool answered = false;
            try
            {
                
                if (e.Error != null)
                {
                    DevTools.WriteNote("(e.Error:网络错误 !");
                    // A transport error is shown to the user through ShowMessage before the caller
                    // gets the error text.
                    this.ShowMessage(e.Error.Message, "网络错误");
                    answered = true;
                    callBack(new ResponseResult(e.Error.Message, callBackInfo.UserState));
                    return;
                }
                var obj = JToken.Parse(Encoding.UTF8.GetString(e.Result));
                answered = true;
                callBack(new ResponseResult(new ResponseData(ResponseCode.Success, null, 0, obj["result"]), callBackInfo.UserState));
            }
            catch (Exception ex)
            {
                DevTools.WriteNote("服务端数据解析失败：" + ex.Message + "\r\n" + (e.Error == null ? Encoding.UTF8.GetString(e.Result) : e.Error.Message));
                // A reply that cannot be read still answers the caller, with a failure result.
                if (!answered)
                    callBack(new ResponseResult("服务端数据解析失败：" + ex.Message, callBackInfo.UserState));
            }
        }

        /// <summary>
        /// Completion for the idx and service posts. It expects JSON with Code, Msg, MsgType and
        /// Data, shows any server message, hands the caller a ResponseData, and logs out on NoLogin
        /// or Banned.
        /// </summary>
        private void Client_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            var callBackInfo = e.UserState as PostRequestCallBackInfo;
            if (callBackInfo == null)
            {
                DevTools.WriteNote("callBackInfo is null !");
                return;
            }
            var callBack = callBackInfo.CallBack;
            if (callBack == null)
            {
                DevTools.WriteNote("callBackInfo.CallBack is null !");
                return;
            }
            bool answered = false;
            try
            {

                if (e.Error != null)
                {
                    DevTools.WriteNote("(e.Error:网络错误 !");
                    this.ShowMessage(e.Error.Message, "网络错误");
                    answered = true;
                    callBack(new ResponseResult(e.Error.Message, callBackInfo.UserState));
                    return;
                }
                var obj = JToken.Parse(Encoding.UTF8.GetString(e.Result));
                // Enum.Parse takes the Code text as either a ResponseCode member name or its
                // number. Any other value throws and ends up in the catch as a failure result.
                ResponseCode respCode = (ResponseCode)Enum.Parse(typeof(ResponseCode), obj.GetValue("Code"));
                var msg = obj.GetValue("Msg");
                // A response with no MsgType reads as type 0.
                var msgType = obj.GetIntValue("MsgType", 0).Value;
                // A non-blank Msg is shown for every code, success included, and before the
                // caller's callback runs.
                if(!string.IsNullOrWhiteSpace(msg))
                {
                    this.ShowServerMessage(msg, msgType);
                }
                answered = true;
                callBack(new ResponseResult(new ResponseData(respCode, msg, msgType, obj["Data"]), callBackInfo.UserState));

                // Runs after the callback returns, so the caller sees the result first. If the
                // callback throws, control goes to the catch and this logout does not happen.
                if (respCode == ResponseCode.NoLogin || respCode == ResponseCode.Banned)
                    this.Logout();
            }
            catch (Exception ex)
            {
                // Parse failures are logged, and the caller's callback gets a failure result, so
                // any UI waiting on it goes on. A callback that threw itself is not called again.
                DevTools.WriteNote("服务端数据解析失败：" + ex.Message + "\r\n" + (e.Error == null ? Encoding.UTF8.GetString(e.Result) : e.Error.Message));
                if (!answered)
                    callBack(new ResponseResult("服务端数据解析失败：" + ex.Message, callBackInfo.UserState));
            }
        }

        /// <summary>
        /// The subclass runs the action on its UI thread. The delayed start, LoginAgain and the
        /// timer ticks all route UI work and requests through it.
        /// </summary>
        public abstract void DispatcherInvoke(Action method);

        /// <summary>
        /// Shows a non-blank server Msg; messageType is the reply's MsgType, or 0 when absent.
        /// </summary>
        public abstract void ShowServerMessage(string message, int messageType);

        public abstract void ShowMessage(string message, string title = "");

        #region APP控制

        /// <summary>
        /// Allowed once per process: a second call throws because CurApp is already set. It shows
        /// the loading page at once and asks NeedLogin after a 2000 ms delay.
        /// </summary>
        public static void StartNewApp(CoreApp app)
        {
            if (CurApp != null)
                throw new Exception("不能重复启动应用！");

            CurApp = app;
            CurApp.ShowLoadingPage();

            ActionHelper.DelayInvoke(2000, x =>
            {
                CurApp.DispatcherInvoke(() =>
                {
                    // Wrapped in DispatcherInvoke so the first request, and the pages chosen from
                    // its reply, start from the subclass's dispatcher.
                    CurApp.RequestServer_NeedLogin();
                });
            });
        }

        protected abstract void OnExitApp();

        /// <summary>
        /// The subclass hook runs first, then the timer stops. CurSession is left as it is.
        /// </summary>
        public void ExitApp()
        {
            this.OnExitApp();
            this.StopClockTimer();
        }

        protected abstract void OnLogout();

        /// <summary>
        /// Clears the session, which also stops the timer and runs OnLogout, then shows the login
        /// page. A NoLogin or Banned reply lands here.
        /// </summary>
        public void Logout()
        {
            this.ReleaseCurSession();
            this.ShowLoginPage();
        }

        public void LoginAgain()
        {
            // A trial session, which is never remembered, logs in again as the trial, as the start
            // does. Otherwise index 0 is the account of the last successful login.
            var lgf = this.CurSession != null && this.CurSession.Account == this.BasicInfo.TryUserName ? null : this.UserLoginFormList[0];
            this.ReleaseCurSession();
            //登录账号不记住密码不会自动登录，这种情况下，直接跳转登录页面
            if (lgf != null && !lgf.RemeberPassword)
                this.ShowLoginPage();
            else
            {
                // The one-second delay and the dispatch match the start-up path. The login uses
                // the current service's SID, not the SID saved in lgf.
                this.ShowLoadingPage();
                ActionHelper.DelayInvoke(1000, x =>
                {
                    this.DispatcherInvoke(() =>
                    {
                        if (lgf == null)
                            this.RequestServer_LoginUserTry();
                        else
                            this.RequestServer_Login(this.CurLotteryServiceInfo.SID, lgf.Account, lgf.Password, lgf.RemeberPassword, lgf.AutoLogin);
                    });
                });
            }
        }
        
        /// <summary>
        /// The order is timer stopped, session nulled, then OnLogout, so the subclass hook already
        /// sees CurSession as null.
        /// </summary>
        private void ReleaseCurSession()
        {
            this.StopClockTimer();
            this.CurSession = null;
            this.OnLogout();
        }

        public abstract void ShowLoadingPage();

        public abstract void ShowLoginPage();

        /// <summary>
        /// A true return means a service was chosen and the flow goes on; false makes the callers
        /// exit the app.
        /// </summary>
        public abstract bool ShowServiceSelectPage();

        public abstract void ShowHomePage();

        #endregion

        #region 常用网络请求

        /// <summary>
        /// Cache for the chosen service, loaded on first read and replaced by the setter.
        /// </summary>
        private LotteryServiceInfo _curLotteryServiceInfo = null;
        /// <summary>
        /// On first read, it tries the saved values [SID, CPName, NumFormat joined by "-"], then
        /// BasicInfo's default "sid,name,a-b-c". For example, "2,X,1-10-5" gives SID 2, CPName "X"
        /// and NumFormat [1,10,5]. With neither, it returns null and stays unloaded.
        /// </summary>
        public LotteryServiceInfo CurLotteryServiceInfo
        {
            get
            {
                if (this._curLotteryServiceInfo == null && this.Settings != null)
                {
                    var strs = this.Settings.GetValues("CurLotteryServiceInfo");
                    if(strs != null && strs.Count > 0)
                    {
                        // Expects at least three saved values; fewer make the indexing throw.
                        this._curLotteryServiceInfo = new LotteryServiceInfo(Convert.ToInt32(strs[0]), strs[1], strs[2].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList());
                    }
                    else if (!string.IsNullOrWhiteSpace(BasicInfo.DefaultLotteryServiceInfo))
                    {
                        var strs2 = BasicInfo.DefaultLotteryServiceInfo.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        this._curLotteryServiceInfo = new LotteryServiceInfo(Convert.ToInt32(strs2[0]), strs2[1], strs2[2].Split(new string[] { "-" }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList());
                    }
                }
                return this._curLotteryServiceInfo;
            }
            set
            {
                // Persists first, in the same three-part form the getter splits back, so [1,10,5]
                // is stored as "1-10-5". A null value throws here.
                this.Settings.SetValues("CurLotteryServiceInfo", new string[] { value.SID.ToString() , value.CPName, value.NumFormat.ToSplitString("-") });
                this._curLotteryServiceInfo = value;
            }
        }

        /// <summary>
        /// False until the NeedLogin reply sets it. It decides whether the trial account can be
        /// used and whether login failures exit the app or return to the login page.
        /// </summary>
        public bool NeedLogin { get; private set; }

        #region 播放声音相关

        private bool? _disableSound = null;
        public bool DisableSound
        {
            get
            {
                if(!this._disableSound.HasValue)
                {
                    // Loaded once from settings, defaulting to false. The nullable also lets a set
                    // before any get write through, since null differs from both values.
                    this._disableSound = this.Settings.GetBoolValue("DisableSound", false);
                }
                return this._disableSound.Value;
            }
            set
            {
                // Writes to settings only on change.
                if (this._disableSound != value)
                {
                    this._disableSound = value;
                    this.Settings.SetValue("DisableSound", value);
                }
            }
        }

        /// <summary>
        /// Called only when a Clock reply brings a new period and DisableSound is false.
        /// </summary>
        public abstract void PlayNewLotterySound();

        #endregion

        private Version _noMesVersion = null;
        public Version NoMesVersion
        {
            get
            {
                if(_noMesVersion == null)
                {
                    var str = Settings.GetValue("NoMesVersion");
                    if (str == null)
                        str = "1.0.0";
                    // A missing setting reads as 1.0.0. A stored value that Version.Parse cannot
                    // read throws here on every access, because nothing is cached.
                    _noMesVersion = Version.Parse(str);
                }
                return _noMesVersion;
            }
            set {
                // Version compares by value, so setting an equal version writes nothing.
                if (_noMesVersion != value)
                {
                    _noMesVersion = value;
                    Settings.SetValue("NoMesVersion", value.ToString());
                }
            }
        }

        public string AppSettingFolder { get; private set; }

        public SettingManager Settings { get; private set; }
        
        /// <summary>
        /// Idx calls carry only Action. The callers add SID, Account and Sign themselves, and never
        /// Token.
        /// </summary>
        public Dictionary<string, string> GetIdxBasicPostData(string actionName)
        {
            return new Dictionary<string, string>()
            {
               { "Action", actionName }
            };
        }

        /// <summary>
        /// Requires a live session; with CurSession null this throws. The SID and Token pair it
        /// adds is what PostIdxRequest checks for to refuse session-style calls after logout.
        /// </summary>
        public Dictionary<string, string> GetServiceBasicPostData(string actionName)
        {
            return new Dictionary<string, string>()
            {
               { "Action", actionName },
               { "SID", this.CurSession.SID.ToString() },
               { "Token", this.CurSession.Token }
            };
        }

        /// <summary>
        /// Must run after every field is added, since fields added later are not covered. The Sign
        /// is the SHA-256 of "k1=v1&amp;k2=v2..." in the dictionary's enumeration order, followed
        /// directly by the session's TokenCode. For example, {Action:Clock, SID:3, Token:t} hashes
        /// "Action=Clock&amp;SID=3&amp;Token=t" plus TokenCode. Data that already has a Sign is
        /// left alone.
        /// </summary>
        public void SignTokenCode(Dictionary<string, string> data)
        {
            if (!data.ContainsKey("Sign"))
            {
                var sb = new StringBuilder();
                foreach (var key in data.Keys)
                {
                    sb.Append("&");
                    sb.Append(key).Append("=").Append(data[key]);
                }
                // Drops the leading "&" before the first pair. An empty dictionary would make this
                // throw, but the builders always add Action.
                sb.Remove(0, 1);
                sb.Append(this.CurSession.TokenCode);
                data.Add("Sign", Cryptography.EncryptSHA256(sb.ToString()));
            }
        }

        /// <summary>
        /// The first request after start-up sends the app's identity, and its reply decides the
        /// whole login route.
        /// </summary>
        protected void RequestServer_NeedLogin()
        {
            var data = this.GetIdxBasicPostData("NeedLogin");
            data.Add("AppType", this.BasicInfo.AppType.ToString());
            data.Add("AppVersion", this.BasicInfo.AppVersion.ToString());
            data.Add("AppCode", this.BasicInfo.AppCode);
            data.Add("AppStore", this.BasicInfo.AppStore);
            this.PostIdxRequest(data, new PostRequestCallBackInfo(ResponseServer_NeedLogin));
        }

        /// <summary>
        /// A null result or a failed request exits the app. Otherwise it stores NeedLogin and picks
        /// the next step: auto login with the newest remembered entry, the login page, or, when
        /// nothing is remembered, service selection if needed followed by the login page or a trial
        /// login.
        /// </summary>
        private void ResponseServer_NeedLogin(ResponseResult result)
        {
            try
            {
                if (result == null)
                {
                    DevTools.WriteNote("---网络异常，result is null ! ---：");
                    ExitApp();
                    return;
                }

                // A Code of -1 is treated as a failed request, the same as a non-success server
                // code.
                if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
                    {
                    DevTools.WriteNote("---网络异常 --code:-：" + result.Code + "--data.code:---" + result.Data.Code + "--result.data:--"+ result.Data);
                    ExitApp();
                    return;
                }

                // A reply without a NeedLogin value makes .Value throw. The catch below only logs
                // it, and this method then shows no page.
                this.NeedLogin = result.Data.Data.GetBoolValue("NeedLogin").Value;

                //自动登录登录
                if (this.UserLoginFormList != null && this.UserLoginFormList.Count > 0)
                {
                    var lgf = this.UserLoginFormList[0];
                    if (lgf.AutoLogin)
                    {
                        // Auto login always passes true for both remember and auto flags, and uses
                        // the current service's SID.
                        this.RequestServer_Login(this.CurLotteryServiceInfo.SID, lgf.Account, lgf.Password, true, true);
                    }
                    else
                        this.ShowLoginPage();
                }
                else
                {
                    DevTools.WriteNote("---UserLoginFormList is null-初次登录--：");
                    if (this.NeedLogin)
                    {
                        if (this.CurLotteryServiceInfo == null)
                        {
                            if (this.ShowServiceSelectPage())
                            {
                                this.ShowLoginPage();
                            }
                            else
                                ExitApp();
                        }
                        else
                            this.ShowLoginPage();
                    }
                    else
                    {
                        if (this.CurLotteryServiceInfo == null)
                        {
                            if (this.ShowServiceSelectPage())
                            {
                                this.RequestServer_LoginUserTry();
                            }
                            else
                                ExitApp();
                        }
                        else
                            this.RequestServer_LoginUserTry();
                    }
                }
            }
            catch (Exception ex)
            {
                DevTools.WriteNote("是否需要登录失败：" + ex.Message + ex.ToString());
            }
        }

        /// <summary>
        /// With no service chosen, it exits instead. Otherwise it logs in with the trial
        /// credentials from BasicInfo; AddLoginFormHistory later skips them, so a trial login is
        /// never remembered.
        /// </summary>
        public void RequestServer_LoginUserTry()
        {
            if (this.CurLotteryServiceInfo == null)
            {
                ExitApp();
                return;
            }
            int sid = this.CurLotteryServiceInfo.SID;
            string pwd = this.BasicInfo.TryUserPwd;
            string account = this.BasicInfo.TryUserName;
            this.RequestServer_Login(sid, account, pwd, true, true);
        }

        /// <summary>
        /// The password is never posted. The Sign is the SHA-256 of sid, account, AppType, AppCode,
        /// AppStore, AppVersion and pwd joined with no separators; sid 3 and account "a" start the
        /// string "3a...", and pwd ends it. The LoginFormInfo rides along as UserState so the reply
        /// can build the session.
        /// </summary>
        public void RequestServer_Login(int sid, string account, string pwd, bool rememberPwd = true, bool autoLogin = true)
        {
            var data = this.GetIdxBasicPostData("Login");
            data.Add("SID", sid.ToString());
            data.Add("Account", account);
            data.Add("AppType", this.BasicInfo.AppType.ToString());
            data.Add("AppCode", this.BasicInfo.AppCode);
            data.Add("AppStore", this.BasicInfo.AppStore);
            data.Add("AppVersion", this.BasicInfo.AppVersion.ToString());
            var sign = Cryptography.EncryptSHA256(sid + account + this.BasicInfo.AppType.ToString() + this.BasicInfo.AppCode + this.BasicInfo.AppStore + this.BasicInfo.AppVersion.ToString() + pwd);
            data.Add("Sign", sign);
            this.PostIdxRequest(data, new PostRequestCallBackInfo(ResponseServer_Login, new LoginFormInfo(sid, account, pwd, rememberPwd, autoLogin)));
        }

        /// <summary>
        /// A failed request exits when login is not needed and otherwise shows the login page. A
        /// server refusal exits only for a trial login when login is not needed. On success it
        /// stores the token, starts the session, remembers the login and asks for Clock.
        /// </summary>
        private void ResponseServer_Login(ResponseResult result)
        {
            if (result.Code == -1)
            {
                if (!this.NeedLogin)
                {
                    this.ExitApp();
                    return;
                }
                    
                this.ShowLoginPage();
                return;
            }

            var info = result.UserState as LoginFormInfo;
            if (result.Data.Code != ResponseCode.Success)
            {
                if (!this.NeedLogin)
                {
                    if (info.Account == BasicInfo.TryUserName)
                    {
                        this.ExitApp();
                        return;
                    }
                }
                this.ShowLoginPage();
                return;
            }

            //登录成功
            info.Token = result.Data.Data.GetValue("Token");
            // The TokenCode is the SHA-256 of the token followed by the password, and it is kept
            // on the login record that is saved.
            info.TokenCode = Cryptography.EncryptSHA256(info.Token + info.Password);

            var session = new CoreSession(info.SID, info.Account, info.Password, result.Data.Data);
            // The session must exist before RequestServer_Clock, because GetServiceBasicPostData
            // reads CurSession.
            this.StartNewSession(session);
            this.AddLoginFormHistory(info);

            //获取时钟
            this.RequestServer_Clock();
        }

        /// <summary>
        /// An idx call without SID or Token, so it works before any login, for example during
        /// service selection.
        /// </summary>
        public void RequestServer_GetServiceList(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetIdxBasicPostData("GetServiceList");
            this.PostIdxRequest(data, callbackInfo);
        }

        /// <summary>
        /// Signed with the session's TokenCode and posted to the service URL. It runs once after
        /// login and then from the timer while the next period time is unknown.
        /// </summary>
        public void RequestServer_Clock()
        {
            var data = this.GetServiceBasicPostData("Clock");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, new PostRequestCallBackInfo(ResponseServer_Clock));
        }

        private void ResponseServer_Clock(ResponseResult result)
        {
            // A failed request after a period is already known is only logged, since the timer
            // polls again. A failure on the first Clock after login sends the user to the login
            // page.
            if (result.Code == -1)
            {
                if (this.CurSession.CurrentLotteryRunInfo != null)
                {
                    DevTools.WriteNote("Clock网络请求失败：" + result.Error);
                    return;
                }

                this.ShowLoginPage();
                return;
            }

            if (result.Data.Code != ResponseCode.Success)
                return;

            // Only a new period, or the first one, is acted on; a repeated period number does
            // nothing.
            var lotteryInfo = new LotteryRunInfo(result.Data.Data["NewLottery"] as JObject);
            if (this.CurSession.CurrentLotteryRunInfo == null ||
                this.CurSession.CurrentLotteryRunInfo.CurrentPeriod != lotteryInfo.CurrentPeriod)
            {
                // Raised before CurrentLotteryRunInfo is replaced, so handlers still see the
                // previous period in the session. Unlike the tick event, this runs on the reply's
                // thread without DispatcherInvoke.
                if (this.ClockEvent != null)
                    this.ClockEvent(this, new ClockEventArgs(lotteryInfo, lotteryInfo.GetNextPeriodTime()));
                if (!this.DisableSound)
                    this.PlayNewLotterySound();

                // The first period of a session opens the home page; later periods only update the
                // session.
                if (this.CurSession.CurrentLotteryRunInfo == null)
                {
                    //第一次进入，跳转到主页面
                    this.CurSession.CurrentLotteryRunInfo = lotteryInfo;
                    this.ShowHomePage();
                }
                else
                {
                    this.CurSession.CurrentLotteryRunInfo = lotteryInfo;
                }
            }
        }

        /// <summary>
        /// The System.Timers.Timer fires on a pool thread every 1000 ms, which is why the tick
        /// handler goes through DispatcherInvoke for events and requests.
        /// </summary>
        private void StartClockTimer()
        {
            if (this._timer == null)
            {
                this._timer = new Timer(1000);
                this._timer.Elapsed += _timer_Elapsed;
                this._timer.Start();
            }
        }

        private void StopClockTimer()
        {
            if (this._timer != null)
            {
                this._timer.Stop();
                // Close releases the timer, and nulling it lets the next StartClockTimer create a
                // fresh one.
                this._timer.Close();
                this._timer = null;
            }
        }

        /// <summary>
        /// Each tick sends the remaining time with a null info, so handlers can tell a tick from a
        /// new period.
        /// </summary>
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (this.CurSession == null) return;
            var curLotteryInfo = this.CurSession.CurrentLotteryRunInfo;
            if (curLotteryInfo == null) return;

            this._clockTimes++;
            var remainingTime = curLotteryInfo.GetNextPeriodTime();
            this.DispatcherInvoke(() =>
            {
                if (this.ClockEvent != null)
                    this.ClockEvent(this, new ClockEventArgs(null, remainingTime));
            });

            // While the remaining time is unknown, it polls Clock when the running tick count is a
            // multiple of _clockInterval. With interval 10, a count of 37 at that moment polls at
            // 40, 50 and so on, about every ten seconds.
            if (!remainingTime.HasValue)
            {
                if (this._clockTimes % this._clockInterval == 0)
                {
                    this.DispatcherInvoke(() =>
                    {
                        this.RequestServer_Clock();
                    });
                }
            }
        }

        public void RequestServer_GetCPDatas(int? page, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetCPDatas");
            // Page is sent only when given; the signature then covers it, because it is added
            // before signing.
            if (page != null)
                data.Add("Page", page.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetPlanDatas(bool autoOpt, int? cycleCount, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetPlanDetails2");
            // The bool is sent as "1" or "0". CycleCount is sent only when given.
            data.Add("AutoOpt", autoOpt ? "1" : "0");
            if (cycleCount != null)
                data.Add("CycleCount", cycleCount.Value.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetAllPlanNames(float? ver, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetAllPlanNames2");
            // Ver is sent only when given, as float.ToString under the current culture.
            if (ver != null)
                data.Add("Ver", ver.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_UpdatePlanList(List<string> selectPlans, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("UpdatePlanList");
            // A null list omits PlanList; an empty list still sends the field.
            if (selectPlans != null)
                data.Add("PlanList", selectPlans.ToSplitString(","));
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetPlanShareInfo(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetPlanShareInfo");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_UpdatePlanShareVCode(string vCode, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("UpdatePlanShareVCode");
            // The share-update calls leave out blank fields instead of sending empty values.
            if (!string.IsNullOrWhiteSpace(vCode))
                data.Add("VCode", vCode);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_UpdatePlanShareTeamName(string teamName, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("UpdatePlanShareTeamName");
            if (!string.IsNullOrWhiteSpace(teamName))
                data.Add("TeamName", teamName);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_UpdatePlanShareContact(string contactType, string contact, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("UpdatePlanShareContact");
            if (!string.IsNullOrWhiteSpace(contactType))
                data.Add("ContactType", contactType);
            if (!string.IsNullOrWhiteSpace(contact))
                data.Add("Contact", contact);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_ShareLotteryPlan(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("ShareLotteryPlan");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetKeyNumbers(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetKeyNumbers");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetLengReOpt(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetLengReOpt");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetYiLouData(List<int> keyNumbers, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetYiLouData");
            // KeyNumbers is sent only for a non-empty list, joined with commas.
            if (keyNumbers != null && keyNumbers.Count > 0)
                data.Add("KeyNumbers", keyNumbers.ToSplitString(","));
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetAllNormNames(float? ver, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetAllNormNames");
            if (ver != null)
                data.Add("Ver", ver.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetLengReData(List<int> keyNumbers, int? dataCount, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetLengReData");
            if (keyNumbers != null && keyNumbers.Count > 0)
                data.Add("KeyNumbers", keyNumbers.ToSplitString(","));
            // DataCount is sent only when given, like Ver and Page.
            if (dataCount != null)
                data.Add("DataCount", dataCount.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetNormYiLouData(string norm, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetNormYiLouData");
            if (!string.IsNullOrWhiteSpace(norm))
                data.Add("Norm", norm);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetNormLengReData(string norm, int? dataCount, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetNormLengReData");
            if (!string.IsNullOrWhiteSpace(norm))
                data.Add("Norm", norm);
            if (dataCount != null)
                data.Add("DataCount", dataCount.ToString());
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        public void RequestServer_GetPlanInfo(string planName, PostRequestCallBackInfo callbackInfo) {
            var data = this.GetServiceBasicPostData("GetPlanInfo");
            // PlanName is always added, with no check for blank values.
            data.Add("PlanName", planName);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        /// <summary>
        /// Every range is sent as its own ToString text. DataDuring is the only optional field and
        /// is joined with commas.
        /// </summary>
        public void RequestServer_OptimizePlan(string planName, int planCycle, int dmsmCount, DataRange accuracy, DataRange currentLianDui, DataRange maxLianDui, DataRange maxLianCuo, List<int> dataDuring, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("OptimizePlan");
            data.Add("PlanName", planName);
            data.Add("PlanCycle", planCycle.ToString());
            data.Add("DMSMCount", dmsmCount.ToString());
            data.Add("Accuracy", accuracy.ToString());
            data.Add("CurrentLianDui", currentLianDui.ToString());
            data.Add("MaxLianDui", maxLianDui.ToString());
            data.Add("MaxLianCuo", maxLianCuo.ToString());
            if (dataDuring != null)
                data.Add("DataDuring", dataDuring.ToSplitString(","));
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        /// <summary>
        /// 获取服务价格
        /// </summary>
        public void RequestServer_GetServicePrice(PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetServicePrice");
            this.SignTokenCode(data);
            // Price and order calls are built and signed like session requests but are posted to
            // the idx URL. PostIdxRequest therefore refuses them locally once the session is gone.
            this.PostIdxRequest(data, callbackInfo);
        }

        /// <summary>
        /// 根据ID获取服务价格
        /// </summary>
        public void RequestServer_GetServicePriceByPid(int pid, PostRequestCallBackInfo callbackInfo)
        {
            // Signed like a session request and posted to the idx URL, like GetServicePrice.
            var data = this.GetServiceBasicPostData("GetServicePriceByPid");
            data.Add("PID", pid.ToString());
            this.SignTokenCode(data);
            this.PostIdxRequest(data, callbackInfo);
        }

        /// <summary>
        /// 提交支付订单
        /// </summary>
        public void RequestServer_SubmitOrder(int pid, int paytype, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("SubmitOrder");
            data.Add("PID", pid.ToString());
            data.Add("PayType", paytype.ToString());
            // PayMode is always sent as "2" by this method.
            data.Add("PayMode", "2");
            this.SignTokenCode(data);
            this.PostIdxRequest(data, callbackInfo);
        }

        /// <summary>
        /// 获取玩法
        /// </summary>
        public void RequestServer_GetPlayTypes(PostRequestCallBackInfo callbackInfo)
        {
            // The filter calls are plain signed service requests, and their callers read the
            // replies through their own callbacks.
            var data = this.GetServiceBasicPostData("GetPlayTypes");
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        /// <summary>
        /// 初始化过滤器
        /// </summary>
        public void RequestServer_InitFilter(string playTypeName, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("InitFilter");
            // PlayTypeName is always added, even when null or blank.
            data.Add("PlayTypeName", playTypeName);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        /// <summary>
        /// 获取规则信息
        /// </summary>
        public void RequestServer_GetNormInfo(string normName, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("GetNormInfo");
            data.Add("NormName", normName);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }

        /// <summary>
        /// 执行规则
        /// </summary>
        public void RequestServer_FilterData(string playTypeName, string filterExp, PostRequestCallBackInfo callbackInfo)
        {
            var data = this.GetServiceBasicPostData("FilterData");
            data.Add("PlayTypeName", playTypeName);
            // The filter expression is sent as given and is covered by the Sign, because it is
            // added before SignTokenCode.
            data.Add("FilterExp", filterExp);
            this.SignTokenCode(data);
            this.PostServiceRequest(data, callbackInfo);
        }
        #endregion

    }
}
