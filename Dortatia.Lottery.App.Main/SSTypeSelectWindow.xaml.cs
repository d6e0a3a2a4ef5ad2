/*
 * Lets the user pick one play type from a list fetched from the server. When the window loads, it
 * asks the server for the play types, and the callback fills a wrap panel with one radio button
 * per type, pre-checking the one passed to the constructor. OK raises TypeSelectCompleted with the
 * chosen text and saves it as the user's last play type; Cancel raises the same event with an
 * empty string. Callers learn the outcome only through that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using ZalvaNex.Controls;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SSTypeSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SSTypeSelectWindow : RGBWindow
    {
        /// <summary>
        /// Section name handed to the settings store when the last-used play type is saved.
        /// </summary>
        public static string SettingElementName = "SSTypeSelectWindow";

        /// <summary>
        /// Compared with each radio button's content, and a button whose text matches exactly, case
        /// included, starts out checked.
        /// </summary>
        private String _currentType;

        public event EventHandler<TPEventArgs> TypeSelectCompleted;  

        #region ctor

        public SSTypeSelectWindow()
        {
            InitializeComponent();
            Loaded += SSTypeSelectWindow_Loaded;
        }

        #endregion

        #region 构造时传递玩法类型

        public SSTypeSelectWindow(String currentType)
            : this()
        {
            this._currentType = currentType;
        }
        #endregion

        #region Fileds
        List<RadioButton> _buttons;
        #endregion

        #region Loaded
        /// <summary>
        /// Skips the server request when SelectedTypeInfo already holds entries; otherwise the
        /// progress indicator runs until ResponseServer is called.
        /// </summary>
        void SSTypeSelectWindow_Loaded(object sender, RoutedEventArgs e)
        {

            if (SelectedTypeInfo != null && SelectedTypeInfo.Count > 0)
            {
                return;
            }

            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetPlayTypes(new PostRequestCallBackInfo(
                ResponseServer));
        }
        #endregion

        #region SelectedTypeInfo
        public List<String> SelectedTypeInfo { get; private set; }
        #endregion

        #region private

        #region ResponseServer
        /// <summary>
        /// On a failed request (Code -1) or a non-OK reply, it returns before _buttons is created,
        /// so the panel stays empty and OK only shows the prompt to choose a type.
        /// </summary>
        void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success) return;

            _buttons = new List<RadioButton>();
            // The scroll height grows with the number of types: up to 4 gives 85, 5 to 8 gives
            // 125, and more gives 165. For example, 6 types give 125.
            if (result.Data.Data.Count() <= 4)
            {
                this.ScrollViewer_SSTypes.Height = 85;
            }
            else if(result.Data.Data.Count() > 4 && result.Data.Data.Count() <= 8)
            {
                this.ScrollViewer_SSTypes.Height = 125;
            }//panel高度设置根据results确定行数
            else
            {
                this.ScrollViewer_SSTypes.Height = 165;
            }
            foreach (var d in result.Data.Data)
            {
                RadioButton rb = new RadioButton();
                rb.Content = d.ToString();
                rb.Width = 75;
                rb.Height = 28;
                rb.Margin = new Thickness(8, 6, 8, 6);

                // The buttons get no GroupName and share one parent panel, so WPF keeps at most
                // one of them checked.
                if (_currentType == rb.Content.ToString())
                {
                    rb.IsChecked = true;
                }

                _buttons.Add(rb);
                Panel_SSTypes.Children.Add(rb);
            }
        }
        #endregion

        #region Button_Ok_Click
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            RadioButton checkedButton = _buttons == null ? null : _buttons.FirstOrDefault(x => x.IsChecked == true);
            if (checkedButton == null)
            {
                MessageToolTip.Show("请先选择玩法类型");
                return;
            }

            if (
                TypeSelectCompleted != null)
            {
                TypeSelectCompleted(this, new TPEventArgs(checkedButton.Content.ToString()));
            }

            // The key joins the current service's CPName, the session's NickName and "Playtype",
            // so each service and user keeps a separate last choice.
            CoreApp.CurApp.CurSession.Settings.SetValue(
            CoreApp.CurApp.CurLotteryServiceInfo.CPName + CoreApp.CurApp.CurSession.NickName + "Playtype",
            checkedButton.Content.ToString(),
            SettingElementName);    // 记录上次所用的玩法

            this.DialogResult = false;
        }
        #endregion

        #region Button_Cancel_Click
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedTypeInfo = null;

            if (
                TypeSelectCompleted != null)
            {
                // An empty type tells subscribers that the dialog was cancelled.
                TypeSelectCompleted(this, new TPEventArgs(""));
            }
            
            this.DialogResult = false;

        }
        #endregion

        #endregion

    }

    /// <summary>
    /// Carries the chosen play type text to TypeSelectCompleted handlers; an empty string marks a
    /// cancel.
    /// </summary>
    public class TPEventArgs : EventArgs
    {
        public TPEventArgs(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }
    }

}
