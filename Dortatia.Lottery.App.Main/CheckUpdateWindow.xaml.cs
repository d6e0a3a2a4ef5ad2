/*
 * Checks a JSON endpoint at CheckUpdateUrl for the latest version and url, and shows this window
 * to offer the download. CheckUpdate runs the check in the background and opens the window
 * preloaded only when the reported version is newer than the running one and differs from
 * NoMesVersion. Opening the window without
 * those values makes Loaded fetch them itself. Choosing not-again stores the offered version in
 * NoMesVersion, so only that exact version is skipped later.
 */
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// CheckUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CheckUpdateWindow : RGBWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckUpdateWindow()
        {
            InitializeComponent();
            this.SetOwnerWithCurrentWindow();
            this.Loaded += CheckUpdateWindow_Loaded;            
        }

        public static void CheckUpdate()
        {
            WebClient client = new WebClient();
            client.DownloadStringCompleted += Client_DownloadStringCompleted;
            client.DownloadStringAsync(CoreApp.CurApp.BasicInfo.CheckUpdateUrl);

        }
        /// <summary>
        /// A failed, cancelled or blank download ends silently. Only a version newer than the
        /// running one, and other than the stored NoMesVersion, opens the window.
        /// </summary>
        private static void Client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && !string.IsNullOrWhiteSpace(e.Result))
            {
                JToken tok = JToken.Parse(e.Result);
                Version newVersion = System.Version.Parse(tok.GetValue("version"));
                if(newVersion <= CoreApp.CurApp.BasicInfo.AppVersion || newVersion == CoreApp.CurApp.NoMesVersion)
                {
                    return;
                }
                var wnd = new CheckUpdateWindow()
                {
                    _newVersion = newVersion,
                    _downloadUrl = tok.GetValue("url"),
                };
                wnd.SetOwnerWithCurrentWindow();
                wnd.ShowDialog();
            }
        }


        private void CheckUpdateWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.Run_CurVersion.Text = "当前版本：" + CoreApp.CurApp.BasicInfo.AppVersion.ToString();
            // When both values are present, the window came from CheckUpdate, so the update and
            // not-again buttons are shown at once. Otherwise the current version is shown while
            // the same endpoint is queried.
            if(_newVersion!= null && !string.IsNullOrWhiteSpace(_downloadUrl))
            {
                this.Run_NewVersion.Text = "最新版本：" + _newVersion;
                this.Button_OK.Content = "立即更新";
                this.Button_Cancel.Visibility = Visibility.Visible;
                this.Button_NoMes.Visibility = Visibility.Visible;
            }
            else
            {
                //获得新版本信息
                this.ProgressIndicatorMain.IsIndicating = true;
                WebClient client = new WebClient();
                client.DownloadStringCompleted += Client_DownloadStringCompleted2;
                client.DownloadStringAsync(CoreApp.CurApp.BasicInfo.CheckUpdateUrl);
            }
            
        }

        /// <summary>
        /// Fills in the fetched version and url but reveals only Cancel, so not-again is offered
        /// only from CheckUpdate. The busy indicator stops whether or not the download succeeded.
        /// </summary>
        private void Client_DownloadStringCompleted2(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && !string.IsNullOrWhiteSpace(e.Result))
            {
                JToken tok = JToken.Parse(e.Result);
                this._newVersion = System.Version.Parse(tok.GetValue("version"));
                _downloadUrl = tok.GetValue("url");
                this.Run_NewVersion.Text = "最新版本：" + _newVersion;
                this.Button_OK.Content = "立即更新";
                this.Button_Cancel.Visibility = Visibility.Visible;
            }
            this.ProgressIndicatorMain.IsIndicating = false;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            // With no url, OK just closes the window; setting DialogResult on a window shown with
            // ShowDialog closes it.
            if (!string.IsNullOrWhiteSpace(_downloadUrl))
            {
                AppServices.OpenUri(new System.Uri(_downloadUrl));
            }
            this.DialogResult = true;
        }



        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Button_NoMes_Click(object sender, RoutedEventArgs e)
        {
            CoreApp.CurApp.NoMesVersion = this._newVersion;
            this.DialogResult = false;
        }


        /// <summary>
        /// Set by the object initializer in Client_DownloadStringCompleted or by
        /// Client_DownloadStringCompleted2, and null until then.
        /// </summary>
        private Version _newVersion;
        private string _downloadUrl;
    }
}
