/*
 * Builds the logged-in user's session from the server's login JSON. Identity, token, authorization
 * and site addresses are copied onto properties, a client-side token code is derived, and a
 * per-server, per-user settings folder is opened. The one SettingManager made here is handed to
 * both format managers, so all three read and write the same Settings.st file.
 * CurrentLotteryRunInfo is the only property construction leaves unset, for callers to assign.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Dortatia.Lottery.App
{
    public class CoreSession
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sid">服务端身份标识</param>
        /// <param name="account">用户账号名</param>
        /// <param name="password">用户密码</param>
        /// <param name="loginData">登录返回的数据</param>
        public CoreSession(int sid, string account, string password, JToken loginData)
        {
            SID = sid;
            Account = account;
            Password = password;
            // UID and AuthType are taken through .Value, so the login data must carry both or
            // construction fails.
            UID = loginData.GetIntValue("UID").Value;
            NickName = loginData.GetValue("NickName", null);
            LastLoginIP = loginData.GetValue("LastLoginIP", null);
            LastLoginTime = loginData.GetDateTimeValue("LastLoginTime");
            // new Uri throws if SiteUrl or OfficialUrl is null or not an absolute URI, which
            // aborts the whole session; QQUrl stays a plain string and is not checked.
            ServiceUrl = new Uri(loginData.GetValue("SiteUrl", null));
            Token = loginData.GetValue("Token", null);
            // Must come after the Token assignment and uses the password argument as given; if
            // Token is null, the concatenation is just the password.
            TokenCode = Cryptography.EncryptSHA256(Token + password);
            AuthType = loginData.GetIntValue("AuthType").Value;
            AuthTypeName = loginData.GetValue("AuthTypeName", null);
            AuthExpiration = loginData.GetDateTimeValue("AuthExpiration");
            PayTypes = loginData.GetIntListValue("PayType", ',');
            QQUrl = loginData.GetValue("QQUrl", null);
            OfficialUrl = new Uri(loginData.GetValue("OfficialUrl", null), UriKind.Absolute);

            // Depends on UID already being set above. The path adds SID and then UID, each
            // followed by a backslash: SID 3 and UID 1001 give AppSettingFolder + 3\1001\. It sits
            // inside the per-lottery folder that LotteryServiceInfo builds for the same SID.
            SessionSettingFolder = CoreApp.CurApp.AppSettingFolder + sid + @"\" + UID + @"\";
            Settings = new SettingManager(SessionSettingFolder + "Settings.st");
            // Both managers receive this session's Settings, so Settings must be created first.
            PlanQunFaFormatManager = new PlanQunFaFormat(Settings);
            JisuanqiFormatManager =new Oj_JisuanqiFormat(Settings);
        }
        /// <summary>
        /// 服务端身份标识
        /// </summary>
        public int SID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UID { get; set; }
        /// <summary>
        /// 用户账号
        /// </summary>
        public string Account { get; set; }
        /// <summary>
        /// 用户昵称
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 用户密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 最后登录的IP
        /// </summary>
        public string LastLoginIP { get; set; }
        /// <summary>
        /// 最后登录的时间
        /// </summary>
        public DateTime? LastLoginTime { get; set; }
        /// <summary>
        /// 站点地址
        /// </summary>
        public Uri ServiceUrl { get; set; }
        /// <summary>
        /// 登录令牌
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// 并非服务端返回，为客户端模拟验证机制而构造的验证令牌码
        ///     验证令牌码的构造方式是：对SSN.WEBAPI.Data.APIFacade.Core.Token与Password的组合字符串
        ///     进行Cryptography.EncryptSHA256加密运算，静后的结果字符串
        /// </summary>
        public string TokenCode { get; set; }
        /// <summary>
        /// 验证方式
        /// </summary>
        public int AuthType { get; set; }
        /// <summary>
        /// 验证方式名称
        /// </summary>
        public string AuthTypeName { get; set; }
        /// <summary>
        /// 验证过期时间
        /// </summary>
        public DateTime? AuthExpiration { get; set; }
        /// <summary>
        /// 支持支付方式
        /// </summary>
        public List<int> PayTypes { get; set; }
        /// <summary>
        /// QQ群链接地址
        /// </summary>
        public string QQUrl { get; set; }
        /// <summary>
        /// 官方网址地址
        /// </summary>
        public Uri OfficialUrl { get; set; }
        /// <summary>
        /// 获取该服务的设置管理器
        /// </summary>
        public SettingManager Settings { get; private set; }
        public string SessionSettingFolder { get; private set; }

        public PlanQunFaFormat PlanQunFaFormatManager { get; private set; }
        public Oj_JisuanqiFormat JisuanqiFormatManager { get; private set; }

        /// <summary>
        /// 运行时的彩票服务信息
        /// </summary>
        public LotteryRunInfo CurrentLotteryRunInfo { get; set; }
    }
}
