/*
 * Checks a JSON document from the server for a newer app version, along two paths. The static
 * CheckUpdate fetches it in the background and opens this window with _newVersion and _downloadUrl
 * already set, but only for a version above the running one that is not muted. A window created
 * directly fetches the document itself in Loaded and shows whatever version it reports. The
 * buttons then open the download link, dismiss the window, or mute that version through
 * CoreApp.CurApp.NoMesVersion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using Dortatia;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// CheckUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateWindow : RGBWindow
    {
        /// <summary>
        /// Both stay null until set by CheckUpdate's initializer or by the manual fetch; Button_OK
        /// opens a link only when _downloadUrl has text.
        /// </summary>
        Version _newVersion;
        string _downloadUrl;

        public CheckUpdateWindow()
        {
            InitializeComponent();

            this.SetOwnerWithCurrentWindow();
            this.Loaded += CheckUpdateWindow_Loaded;
        }

        #region 静态方法

        /// <summary>
        /// 检测程序是否有更新
        /// </summary>
        public static void CheckUpdate()
        {
            var client = new WebClient();
            client.DownloadStringCompleted += Client_DownloadStringCompleted;
            client.DownloadStringAsync(CoreApp.CurApp.BasicInfo.CheckUpdateUrl);
        }

        static void Client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // Errors, cancellation and blank responses end the background check silently, with no
            // window.
            if (e.Error == null && !e.Cancelled && !String.IsNullOrWhiteSpace(e.Result))
            {
                JToken jtk = JToken.Parse(e.Result);
                Version newVersion = Version.Parse(jtk.GetValue("version"));
                // Version compares by value, so a version muted with 不再提示 is never offered again,
                // and neither is the running version or an older one.
                if (newVersion <= CoreApp.CurApp.BasicInfo.AppVersion || newVersion == CoreApp.CurApp.NoMesVersion)
                {
                    return;
                }

                string downloadUrl = jtk.GetValue("url");
                // The initializer runs after the constructor has hooked Loaded, so the fields are
                // in place when Loaded fires during ShowDialog.
                var dialog = new CheckUpdateWindow() { _newVersion = newVersion, _downloadUrl = downloadUrl };
                dialog.SetOwnerWithCurrentWindow();
                dialog.ShowDialog();
            }
        }

        #endregion

        #region Window 事件

        void CheckUpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Run_CurVersion.Text = "当前版本：" + CoreApp.CurApp.BasicInfo.AppVersion.ToString();

            // Prefilled fields mean the background check already found a newer version, so no
            // second request is made and the mute button is offered.
            if ((_newVersion != null) && !String.IsNullOrWhiteSpace(_downloadUrl))
            {
                Run_NewVersion.Text = "最新版本：" + _newVersion;
                Button_OK.Content = "立即更新";
                Button_Cancel.Visibility = System.Windows.Visibility.Visible;
                Button_NoMes.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            ProgressIndicatorMain.IsIndicating = true;

            var client = new WebClient();
            client.DownloadStringCompleted += Client_DownloadStringCompleted2;
            client.DownloadStringAsync(CoreApp.CurApp.BasicInfo.CheckUpdateUrl);
        }

        void Client_DownloadStringCompleted2(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && !String.IsNullOrWhiteSpace(e.Result))
            {
                JToken jtk = JToken.Parse(e.Result);
                _newVersion = Version.Parse(jtk.GetValue("version"));
                _downloadUrl = jtk.GetValue("url");

                // This path does no comparison against AppVersion or NoMesVersion and leaves
                // Button_NoMes as the markup sets it.
                Run_NewVersion.Text = "最新版本：" + _newVersion;
                Button_OK.Content = "立即更新";
                Button_Cancel.Visibility = System.Windows.Visibility.Visible;
            }

            // The indicator stops whether or not the fetch succeeded.
            ProgressIndicatorMain.IsIndicating = false;
        }

        #endregion

        #region 按钮

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(_downloadUrl))
            {
                AppServices.OpenUri(new Uri(_downloadUrl));
            }

            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Button_NoMes_Click(object sender, RoutedEventArgs e)
        {
            // Stored so later background checks skip this version.
            CoreApp.CurApp.NoMesVersion = _newVersion;
            DialogResult = false;
        }

        #endregion
    }
}
