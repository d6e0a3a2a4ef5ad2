/*
 * Shows and edits the settings of an online plan share: its URL, access password, team name and
 * contact. When the window loads it asks the server for the current share info and fills four
 * read-only editors. The URL editor's extend button copies the URL; each of the other three
 * prompts for a new value, sends it to the server, and writes the reply text back into that
 * editor. Publishing asks the server for a share URL, and both the publish button's label and the
 * open button's visibility then follow whether a URL is present. Every request turns the progress
 * indicator on, and its callback turns it off.
 */
using Newtonsoft.Json;
using ZalvaNex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// PlanShareWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PlanShareWindow : RGBWindow
    {
        public PlanShareWindow()
        {
            InitializeComponent();
            // The request starts from Loaded rather than from the constructor, so it is sent only
            // once the window is being shown.
            this.Loaded += PlanShareWindow_Loaded;
        }

        void PlanShareWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        void LoadData()
        {
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetPlanShareInfo(new PostRequestCallBackInfo(ResponseServer));
        }

        /// <summary>
        /// Callback for the share-info request. The indicator is cleared before the error check, so
        /// it stops even on failure. A Code of -1 or a non-NoError data code leaves every field as
        /// it was. Each field is written only when its key yields a non-null value, so a missing
        /// key keeps the editor's current text.
        /// </summary>
        void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            string strUrl = result.Data.Data.GetValue("ShareUrl", null);
            if (strUrl != null)
            {
                this.ButtonEditor_JHWZ.Text = strUrl;
            }
            string strVCode = result.Data.Data.GetValue("VCode", null);
            if (strVCode != null)
            {
                this.ButtonEditor_JHMM.Text = strVCode;
            }
            string strTeamName = result.Data.Data.GetValue("TeamName", null);
            if (strTeamName != null)
            {
                this.ButtonEditor_TDMC.Text = strTeamName;
            }
            string strContact = result.Data.Data.GetValue("Contact", null);
            if (strContact != null)
            {
                this.ButtonEditor_LXFS.Text = strContact;
            }
            // An empty or whitespace URL means nothing is published yet: the button says publish
            // and the open button collapses. Otherwise the button says update and open becomes
            // visible.
            this.Button_PulishPlan.Content = string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text) ? "发布在线计划" : "更新在线计划"; ;
            this.Button_OpenPlan.Visibility = string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void ButtonEditor_JHWZ_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            // The editor is read-only, so selecting all and copying is how the whole URL reaches
            // the clipboard without changing the text.
            this.ButtonEditor_JHWZ.SelectAll();
            this.ButtonEditor_JHWZ.Copy();
            CoreApp.CurApp.ShowMessage("在线计划网址复制成功", "");
        }

        /// <summary>
        /// Shared callback for the password, team name and contact updates. UserState carries the
        /// editor passed to PostRequestCallBackInfo, so this one handler writes to whichever field
        /// was edited. The text shown is the server's returned data as a string, not the value the
        /// user typed.
        /// </summary>
        void ResponseServer_UpdatePlanInfo(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            TextBox txtBox = result.UserState as TextBox;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            txtBox.Text = result.Data.Data.ToString();           
        }

        private void ButtonEditor_JHMM_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            string strVal = AskTextWindow.Show("输入计划访问密码", "", this.ButtonEditor_JHMM.Text, null, this);
            // A null result or an unchanged value sends no request.
            if (strVal == null || strVal == this.ButtonEditor_JHMM.Text)
            {
                return;
            }
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanShareVCode(strVal, new PostRequestCallBackInfo(ResponseServer_UpdatePlanInfo, this.ButtonEditor_JHMM));
        }

        private void ButtonEditor_TDMC_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            string strVal = AskTextWindow.Show("输入团队名称", "", this.ButtonEditor_TDMC.Text, null, this);
            if (strVal == null || strVal == this.ButtonEditor_TDMC.Text)
            {
                return;
            }
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanShareTeamName(strVal, new PostRequestCallBackInfo(ResponseServer_UpdatePlanInfo, this.ButtonEditor_TDMC));
        }

        private void ButtonEditor_LXFS_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            // The contact is stored as "type contact" and split at the first space. For example,
            // "QQ 12345" gives type "QQ" and contact "12345", and "a b c" gives "a" and "b c".
            // Empty text, or text with no space, opens the dialog without preset values.
            SetWebPlanContactWindow w = null;
            if (string.IsNullOrWhiteSpace(this.ButtonEditor_LXFS.Text))
            {
                w = new SetWebPlanContactWindow();
            }
            else
            {
                int index = this.ButtonEditor_LXFS.Text.IndexOf(' ');
                if (index == -1)
                {
                    w = new SetWebPlanContactWindow();
                }
                else
                {
                    string strContactType = this.ButtonEditor_LXFS.Text.Substring(0, index);
                    string strContact = this.ButtonEditor_LXFS.Text.Substring(index + 1);
                    w = new SetWebPlanContactWindow(strContactType, strContact);
                }
            }
            w.Owner = this;
            // Only a true dialog result sends the dialog's ContactType and Contact to the server.
            if (w.ShowDialog() == true)
            {
                ProgressIndicatorMain.IsIndicating = true;
                CoreApp.CurApp.RequestServer_UpdatePlanShareContact(w.ContactType,w.Contact, new PostRequestCallBackInfo(ResponseServer_UpdatePlanInfo, this.ButtonEditor_LXFS));
            }
        }

        /// <summary>
        /// Unlike the load callback, this writes ShareUrl even when the key is absent. A reply
        /// without it therefore clears the URL and returns the buttons to the publish state.
        /// </summary>
        void ResponseServer_ShareLotteryPlan(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            ButtonEditor_JHWZ.Text = result.Data.Data.GetValue("ShareUrl", null);
            this.Button_PulishPlan.Content = string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text) ? "发布在线计划" : "更新在线计划"; ;
            this.Button_OpenPlan.Visibility = string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Button_PulishPlan_Click(object sender, RoutedEventArgs e)
        {
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_ShareLotteryPlan(new PostRequestCallBackInfo(ResponseServer_ShareLotteryPlan));
        }

        private void Button_OpenPlan_Click(object sender, RoutedEventArgs e)
        {
            // The Uri is built with UriKind.Absolute, so text that is not an absolute URI makes
            // the constructor throw.
            if (string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text))
            {
                return;
            }
            AppServices.OpenUri(new Uri(ButtonEditor_JHWZ.Text, UriKind.Absolute));
        }
    }
}
