/*
 * Reads the app's identity, brand, company and service addresses from one XML configuration
 * element in the constructor, and exposes them as read-only properties. Every element except
 * DefaultLotteryServiceInfo must be present, because a missing one yields null and reading its
 * Value throws. RegUrl and CheckUpdateUrl are format templates filled with the app code, type and
 * version assigned earlier in the same constructor, so that order of assignments is needed. The
 * BuyUrl template is kept as a raw string and turned into a Uri on each GetBuyUrl call.
 */
using System;
using System.Net.NetworkInformation;
using System.Xml.Linq;

namespace Dortatia.Lottery.App
{
    public class AppBasicInfo
    {
        public AppBasicInfo(XElement config)
        {
            // DefaultLotteryServiceInfo is the only optional element; when it is absent the
            // property stays null.
            if (config.Element("DefaultLotteryServiceInfo") != null)
            {
                this.DefaultLotteryServiceInfo = config.Element("DefaultLotteryServiceInfo").Value;
            }
            this.AppName = config.Element("AppName").Value;
            this.AppCode = config.Element("AppCode").Value;
            this.AppType = Convert.ToInt32(config.Element("AppType").Value);
            this.AppVersion = Version.Parse(config.Element("AppVersion").Value);
            this.AppStore = config.Element("AppStore").Value;
            this.CompanyName = config.Element("CompanyName").Value;
            this.CompanyInnerName = config.Element("CompanyInnerName").Value;
            this.AppBrand = config.Element("AppBrand").Value;
            this.AppBrandCode = config.Element("AppBrandCode").Value;
            this.IdxUrl = new Uri(config.Element("IdxUrl").Value);
            // Placeholders {0} to {3} receive AppCode, AppType, AppVersion and AppStore, so those
            // must already be set; for example a template ending in ?code={0}&type={1} with
            // AppCode "x" and AppType 2 gives ?code=x&type=2.
            this.RegUrl = new Uri(string.Format(config.Element("RegUrl").Value, this.AppCode, this.AppType, this.AppVersion, this.AppStore));
            this.ResetPwdUrl = new Uri(config.Element("ResetPwdUrl").Value);
            this.ChangePwdUrl = new Uri(config.Element("ChangePwdUrl").Value);
            // The BuyUrl element is stored as a format string for GetBuyUrl, while the BuyUrl
            // property is built from the PayUrl element.
            _buyUrl = config.Element("BuyUrl").Value;
            this.BuyUrl = new Uri(config.Element("PayUrl").Value);
            this.AboutUrl = new Uri(config.Element("AboutUrl").Value);
            // This template gets only three values: AppCode as {0}, AppType as {1} and AppVersion
            // as {2}.
            this.CheckUpdateUrl = new Uri(string.Format(config.Element("CheckUpdateUrl").Value, this.AppCode, this.AppType, this.AppVersion));
            this.TryUserName = config.Element("TryUserName").Value;
            this.TryUserPwd = config.Element("TryUserPwd").Value;
        }
        public string DefaultLotteryServiceInfo
        {
            get;
            private set;
        }
        public string CompanyName
        {
            get;
            private set;
        }
        public string CompanyInnerName
        {
            get;
            private set;
        }
        public string AppBrand
        {
            get;
            private set;
        }
        public string AppBrandCode
        {
            get;
            private set;
        }
        public string AppName
        {
            get;
            private set;
        }
        public Uri RegUrl
        {
            get;
            private set;
        }
        public Uri ResetPwdUrl
        {
            get;
            private set;
        }
        public Uri ChangePwdUrl
        {
            get;
            private set;
        }
        public Uri CheckUpdateUrl
        {
            get;
            private set;
        }
        public Uri BuyUrl
        {
            get;
            private set;
        }

        private string _buyUrl;

        /// <summary>
        /// Fills {0} of the stored template with sid and {1} with uid; for sid 5 and uid 12 a
        /// template ending in ?s={0}&amp;u={1} gives ?s=5&amp;u=12.
        /// </summary>
        public Uri GetBuyUrl(int sid, int uid, int paytype)
        {
            return new Uri(string.Format(_buyUrl,sid.ToString(),uid.ToString()));
        }

        public Uri AboutUrl
        {
            get;
            private set;
        }
        public string AppCode
        {
            get;
            private set;
        }
        public int AppType
        {
            get;
            private set;
        }
        public string AppStore
        {
            get;
            private set;
        }
        public Version AppVersion
        {
            get;
            private set;
        }
        public Uri IdxUrl
        {
            get;
            private set;
        }
        public string TryUserName
        {
            get;
            private set;
        }
        public string TryUserPwd
        {
            get;
            private set;
        }
    }
}
