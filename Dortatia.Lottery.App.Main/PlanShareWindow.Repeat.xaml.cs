/*
 * Loads the plan-sharing settings from the server when the window is shown and fills four editors
 * with them: share URL, access password, team name and contact. The password, team name and
 * contact are changed through dialogs, and each change is sent to the server on its own request.
 * Publishing or updating the online plan, and opening its URL, work from the share URL editor.
 * Every request turns ProgressIndicatorMain on, and its callback turns it off before checking the
 * result. The publish button's label and the open button's visibility both depend only on whether
 * the URL editor's text is blank.
 */
using Dortatia.Lottery.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalvaNex;
using ZalvaNex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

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
            // Loading is deferred to Loaded, so the request starts only after the window and its
            // named controls exist.
            this.Loaded += PlanShareWindow_Loaded;
        }

        void PlanShareWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadData();
        }

        private void LoadData()
        {
            ProgressIndicatorMain.IsIndicating = true;
            // The reply arrives in ResponseServer, which fills the editors and sets the button
            // state.
            CoreApp.CurApp.RequestServer_GetPlanShareInfo(new PostRequestCallBackInfo(ResponseServer));
        }

        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            // The indicator is cleared before this check so a failed call does not leave it
            // spinning; on failure every editor keeps its previous text.
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
                return;
            // Each editor is overwritten only when its value is non-null, so a missing key leaves
            // whatever text was already there.
            string shareUrl = result.Data.Data.GetValue("ShareUrl");
            if (shareUrl != null)
                ButtonEditor_JHWZ.Text = shareUrl;
            string vcode = result.Data.Data.GetValue("VCode");
            if (vcode != null)
                ButtonEditor_JHMM.Text = vcode;
            string teamName = result.Data.Data.GetValue("TeamName");
            if (teamName != null)
                ButtonEditor_TDMC.Text = teamName;
            string contact = result.Data.Data.GetValue("Contact");
            if (contact != null)
                ButtonEditor_LXFS.Text = contact;
            // The state is judged from the editor text rather than from shareUrl, so a URL already
            // shown still counts as shared when the reply lacks one.
            if (string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text))
            {
                //未分享计划
                Button_PulishPlan.Content = "发布在线计划";
                Button_OpenPlan.Visibility = Visibility.Collapsed;
            }
            else
            {
                //已分享
                Button_PulishPlan.Content = "更新在线计划"; 
                Button_OpenPlan.Visibility = Visibility.Visible;
            }
        }

        private void ButtonEditor_JHWZ_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            // Selecting everything first makes the copy take the whole URL, not just part of it.
            ButtonEditor_JHWZ.SelectAll();
            ButtonEditor_JHWZ.Copy();
            CoreApp.CurApp.ShowMessage("在线计划网址复制成功");
        }
        /// <summary>
        /// One callback serves all three setting updates; the editor passed as UserState receives
        /// the server's returned data as text, so it shows what the server stored.
        /// </summary>
        private void ResponseServer_UpdatePlanInfo(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            var target = result.UserState as ButtonEditor;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
                return;
            target.Text =  result.Data.Data.ToString();
        }
        private void ButtonEditor_JHMM_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            var result = AskTextWindow.Show("输入计划访问密码", "", ButtonEditor_JHMM.Text, null, this);
            // Null means the dialog was cancelled; an unchanged value sends no request.
            if (result == null || result == ButtonEditor_JHMM.Text)
                return;
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanShareVCode(result, new PostRequestCallBackInfo(ResponseServer_UpdatePlanInfo,ButtonEditor_JHMM));

        }

        private void ButtonEditor_TDMC_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            var result = AskTextWindow.Show("输入团队名称", "", ButtonEditor_TDMC.Text, null, this);
            if (result == null || result == ButtonEditor_TDMC.Text)
                return;
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanShareTeamName(result, new PostRequestCallBackInfo(ResponseServer_UpdatePlanInfo, ButtonEditor_TDMC));
        }

        private void ButtonEditor_LXFS_ExtendButtonClick(object sender, RoutedEventArgs e)
        {
            SetWebPlanContactWindow window = null;
            // Contact text is stored as a type and a value split at the first space, so "Phone 123
            // 456" gives type "Phone" and value "123 456".
            if (string.IsNullOrWhiteSpace(ButtonEditor_LXFS.Text))
            {
                //未设置联系方式
                window = new SetWebPlanContactWindow();
            }
            else//已设置
            {
                int index = ButtonEditor_LXFS.Text.IndexOf(' ');
                // Text without a space cannot be split and opens the dialog empty, as if no
                // contact were set.
                if (index == -1)//格式有问题
                    window = new SetWebPlanContactWindow();
                else
                {
                    string type = ButtonEditor_LXFS.Text.Substring(0, index);
                    string Value = ButtonEditor_LXFS.Text.Substring(index + 1);
                    window = new SetWebPlanContactWindow(type, Value);
                }
            }
            // Setting Owner ties the modal dialog to this window.
            window.Owner = this;
            var result = window.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true submits the contact.
            if(result==true)
            {
                //提交至服务器
                 ProgressIndicatorMain.IsIndicating = true;
                 CoreApp.CurApp.RequestServer_UpdatePlanShareContact(window.ContactType,window.Contact,new PostRequestCallBackInfo( ResponseServer_UpdatePlanInfo, ButtonEditor_LXFS));
            }
        }

        /// <summary>
        /// Unlike ResponseServer, this assigns ShareUrl even when it is missing, so a blank value
        /// returns the window to the unpublished state.
        /// </summary>
        private void ResponseServer_ShareLotteryPlan(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
                return;
            ButtonEditor_JHWZ.Text = result.Data.Data.GetValue("ShareUrl");
            if (string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text))
            {
                //未分享计划
                Button_PulishPlan.Content = "发布在线计划";
                Button_OpenPlan.Visibility = Visibility.Collapsed;
            }
            else
            {
                //已分享
                Button_PulishPlan.Content = "更新在线计划";
                Button_OpenPlan.Visibility = Visibility.Visible;
            }
           
        }

        private void Button_PulishPlan_Click(object sender, RoutedEventArgs e)
        {
            ProgressIndicatorMain.IsIndicating = true;
            // Publishing and updating send the same request; only the label differs.
            CoreApp.CurApp.RequestServer_ShareLotteryPlan(new PostRequestCallBackInfo(ResponseServer_ShareLotteryPlan));
        }

        private void Button_OpenPlan_Click(object sender, RoutedEventArgs e)
        {
            // With no URL there is nothing to open.
            if (string.IsNullOrWhiteSpace(ButtonEditor_JHWZ.Text))
                return;
            // Text that is not a valid absolute URI makes this constructor throw.
            Uri url = new Uri(ButtonEditor_JHWZ.Text, UriKind.Absolute);
            AppServices.OpenUri(url);
        }

    }
}
