/*
 * Shows the game services returned by the server as radio buttons, one group per service entry,
 * and records the user's pick as the application's current service. Loading the window sends the
 * list request, and the response handler builds the buttons and preselects the current service. Ok
 * stores the checked service and Cancel clears it. Both then notify the constructor callback and
 * the SelectCompleted event before closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Shapes;
using ZalvaNex.Controls;
using Newtonsoft.Json.Linq;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// ServiceSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceSelectWindow : RGBWindow
    {
        #region 变量
        /// <summary>
        /// Receives true after Ok and false after Cancel; stays null with the parameterless
        /// constructor.
        /// </summary>
        private Action<Boolean> _selectCompletedCallBack = null;
        /// <summary>
        /// Null until a successful server response has been handled; Ok and LoadCurServiceInfo
        /// treat null as nothing to select.
        /// </summary>
        private List<RadioButton> _buttons = null;
        #endregion

        #region 构造函数及初始化
        public ServiceSelectWindow()
        {
            this.InitializeComponent();
            this.Loaded += this.ServiceSelectPage_Loaded;
        }
        public ServiceSelectWindow(Action<Boolean> selectCompletedCallBack):
            this()
        {
            _selectCompletedCallBack = selectCompletedCallBack;
        }
        #endregion

        #region 页面加载
        private void ServiceSelectPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Once Ok has stored a service, a later Loaded event sends no new request.
            if (SelectedServiceInfo != null)
            {
                return;
            }
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetServiceList(new PostRequestCallBackInfo(this.ResponseServer));
        }
        #endregion

        #region 选择的服务信息
        /// <summary>
        /// Set by Ok and cleared by Cancel, so a null value after SelectCompleted means the dialog
        /// was cancelled.
        /// </summary>
        public LotteryServiceInfo SelectedServiceInfo { get; private set; }
        #endregion

        #region 事件
        public event EventHandler SelectCompleted = null;
        #endregion

        #region 响应服务器
        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;

            // A transport failure (Code -1) or a non-success server code leaves the panel empty
            // and _buttons null.
            if (result.Code == -1
                || result.Data.Code != Dortatia.ResponseCode.Success)
            {
                return;
            }

            _buttons = new List<RadioButton>();

            foreach (JToken service in result.Data.Data)
            {
                WrapPanel panel = new WrapPanel();
                panel.Margin = new Thickness(10, 20, 10, 20);

                // Each entry in the group's CPNames array becomes one radio button whose content
                // is the parsed service.
                foreach (JToken lottery in service["CPNames"])
                {
                    // NumFormat is split on '+', ',' and '|' with empty pieces dropped, so "1,2|3"
                    // gives [1, 2, 3]; any non-numeric piece makes Convert.ToInt32 throw.
                    LotteryServiceInfo serverInfo = new LotteryServiceInfo(
                        lottery.GetIntValue("SID").Value,
                        lottery.GetValue("CPName"),
                        lottery.GetValue("NumFormat").Split(new char[] { '+', ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList());

                    RadioButton button = new RadioButton();
                    button.Content = serverInfo;
                    button.MinWidth = 80;
                    button.Margin = new Thickness(5);
                    // All buttons share one GroupName, so only one service can be checked across
                    // every group panel.
                    button.GroupName = "LotteryServices";
                    panel.Children.Add(button);
                    _buttons.Add(button);
                }
                this.Panel_LotteryService.Children.Add(panel);

                Rectangle rectangle = new Rectangle();
                rectangle.Margin = new Thickness(10, 0, 10, 0);
                GlobalResourceService.BindGlobalResource(rectangle, Rectangle.StyleProperty, "Rectangle_LinearShadow");
                this.Panel_LotteryService.Children.Add(rectangle);
            }

            // Drops the separator after the last group so separators sit only between groups; with
            // three groups, six children become five.
            if (this.Panel_LotteryService.Children.Count != 0)
            {
                this.Panel_LotteryService.Children.RemoveAt(this.Panel_LotteryService.Children.Count - 1);
            }

            this.LoadCurServiceInfo();

        }
        #endregion

        #region 加载当前服务信息
        /// <summary>
        /// Checks the first button whose text equals the current service's text; does nothing
        /// before the buttons exist, without a current service, or when no text matches.
        /// </summary>
        public void LoadCurServiceInfo()
        {
            if (_buttons == null)
            {
                return;
            }
            if (CoreApp.CurApp.CurLotteryServiceInfo == null)
            {
                return;
            }
            var target = _buttons.FirstOrDefault(x => x.Content.ToString() == CoreApp.CurApp.CurLotteryServiceInfo.ToString());
            if (target != null)
            {
                target.IsChecked = true;
            }
        }
        #endregion

        #region 确定
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // With no response handled yet, _buttons is null and the user gets the prompt below.
            RadioButton checkedButton = _buttons == null ? null : _buttons.FirstOrDefault(x => x.IsChecked == true);
            if (checkedButton == null)
            {
                MessageToolTip.Show("请先选择彩种服务", 2000);
                return;
            }
            SelectedServiceInfo = checkedButton.Content as LotteryServiceInfo;
            // The global current service is updated before the callback and event run, so they
            // already see the new choice.
            CoreApp.CurApp.CurLotteryServiceInfo = SelectedServiceInfo;

            if (_selectCompletedCallBack != null)
            {
                _selectCompletedCallBack(true);
            }
            if (SelectCompleted != null)
            {
                SelectCompleted(this, new EventArgs());
            }
            // Setting DialogResult closes the window; WPF throws if it was not opened with
            // ShowDialog.
            this.DialogResult = true;
        }
        #endregion

        #region 取消
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            SelectedServiceInfo = null;

            if (_selectCompletedCallBack != null)
            {
                _selectCompletedCallBack(false);
            }
            if (SelectCompleted != null)
            {
                SelectCompleted(this, new EventArgs());
            }
            this.DialogResult = false;
        }
        #endregion
    }
}
