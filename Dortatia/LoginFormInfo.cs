/*
 * Holds one saved login and converts it to and from a single XML element whose attributes mirror
 * the properties. ToXml and LoadXml are meant to round-trip, and Clone makes a field-by-field
 * copy.
 */
using System;
using System.Xml.Linq;


namespace Dortatia
{
    /// <summary>
    /// 登录表单数据
    /// </summary>
    public class LoginFormInfo
    {
        public LoginFormInfo(int sid, string account, string password, bool remebrPassword = true, bool autoLogin = true)
        {
            SID = sid;
            Account = account;
            Password = password;
            RemeberPassword = remebrPassword;
            AutoLogin = autoLogin;
            // Only this constructor sets LoginTime; the parameterless one leaves it at
            // DateTime.MinValue.
            LoginTime = DateTime.Now;
        }
        public LoginFormInfo()
        {
            RemeberPassword = true;
            AutoLogin = true;
        }
        public int SID { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public string TokenCode { get; set; }
        public bool RemeberPassword { get; set; }
        public bool AutoLogin { get; set; }
        public DateTime LoginTime { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// 转为XML格式
        /// </summary>
        public XElement ToXml()
        {
            // Null strings are written as empty attributes, so after a round trip they load as
            // empty strings, not null. LoginTime is stored to whole seconds, so fractional seconds
            // are lost on reload.
            return new XElement("LoginFormInfo",
                new XAttribute("SID", SID),
                new XAttribute("Account", Account == null ? "" : Account),
                new XAttribute("Password", Password == null ? "" : Password),
                    new XAttribute("Token", Token == null ? "" : Token),
                    new XAttribute("TokenCode", TokenCode == null ? "" : TokenCode),
                new XAttribute("RemeberPassword", RemeberPassword),
                new XAttribute("AutoLogin", AutoLogin),
                new XAttribute("LoginTime", LoginTime.ToString("yyyy-MM-dd HH:mm:ss")),
                new XAttribute("Remark", Remark == null ? "" : Remark)
                );
        }
        /// <summary>
        /// 加载XML
        /// </summary>
        public void LoadXml(XElement xml)
        {
            // Every attribute must be present, since .Value on a missing one throws
            // NullReferenceException. Malformed numbers, booleans or dates throw FormatException.
            SID = Convert.ToInt32(xml.Attribute("SID").Value);
            Account = xml.Attribute("Account").Value;
            Password = xml.Attribute("Password").Value;
            Token = xml.Attribute("Token").Value;
            TokenCode = xml.Attribute("TokenCode").Value;
            // XAttribute writes bools as "true" or "false", which Convert.ToBoolean reads
            // regardless of case.
            RemeberPassword = Convert.ToBoolean(xml.Attribute("RemeberPassword").Value);
            AutoLogin = Convert.ToBoolean(xml.Attribute("AutoLogin").Value);
            LoginTime = Convert.ToDateTime(xml.Attribute("LoginTime").Value);
            Remark = xml.Attribute("Remark").Value;
        }
        /// <summary>
        /// 深度拷贝
        /// </summary>
        public LoginFormInfo Clone()
        {
            // Copies every property. Strings are immutable, so later changes to one object do not
            // show in the other.
            return new LoginFormInfo()
            {
                SID = SID,
                Account = Account,
                Password = Password,
                Token = Token,
                TokenCode = TokenCode,
                RemeberPassword = RemeberPassword,
                AutoLogin = AutoLogin,
                LoginTime = LoginTime,
                Remark = Remark
            };
        }
        public override string ToString()
        {
            // Returns null when Account was never set.
            return Account;
        }
    }
}
