/*
 * Dialog that fetches the lottery service list on load and shows it as radio buttons grouped by
 * server entry, with a styled separator between groups. It preselects the app's current service.
 * OK stores the choice both in SelectedServiceInfo and as the app-wide current service. OK and
 * Cancel both notify the optional constructor callback with true or false, then raise
 * SelectCompleted, then close with DialogResult.
 */
using Dortatia.Lottery.App.Core;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// ServiceSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceSelectWindow : RGBWindow
    {
        public ServiceSelectWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ServiceSelectPage_Loaded);
        }
        public ServiceSelectWindow(Action<bool> selectCompletedCallBack)
            : this()
        {
            // Reports the outcome: true from OK, false from Cancel.
            _selectCompletedCallBack = selectCompletedCallBack;
        }

        private void ServiceSelectPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Once a service is selected, a later Loaded does not fetch the list again or add
            // duplicate buttons.
            if (this.SelectedServiceInfo != null)
            {
                return;
            }
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetServiceList(new PostRequestCallBackInfo(ResponseServer));
        }

        #region Data
        private Action<bool> _selectCompletedCallBack;
        /// <summary>
        /// Stays null until a successful reply, which is why Button_Ok_Click and LoadCurServiceInfo
        /// check it first.
        /// </summary>
        private List<RadioButton> _buttons;
        #endregion

        #region Event
        public event EventHandler SelectCompleted;
        #endregion

        public LotteryServiceInfo SelectedServiceInfo { get; private set; }
        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            // On failure the panel stays empty and _buttons stays null, so OK then only shows the
            // prompt to choose a service.
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            _buttons = new List<RadioButton>();
            // Each top-level item is one group whose CPNames array becomes one WrapPanel of
            // services.
            foreach (JToken obj in result.Data.Data)
            {
                WrapPanel wrapPanel = new WrapPanel();
                wrapPanel.Margin = new Thickness(10, 20, 10, 20);
                foreach (var lotteryService in obj["CPNames"])
                {
                    // NumFormat is split on '+', ',' and '|' with empty parts dropped, and each
                    // part is converted to an int, so "5,5+2" gives [5, 5, 2]; a non-numeric part
                    // makes Convert.ToInt32 throw.
                    LotteryServiceInfo serviceInfo = new LotteryServiceInfo(lotteryService.GetIntValue("SID").Value, lotteryService.GetValue("CPName"), lotteryService.GetValue("NumFormat").Split(new char[] { '+', ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList());
                    RadioButton radioButton = new RadioButton();
                    // The Content is the LotteryServiceInfo object itself, so Button_Ok_Click can
                    // cast it back, and WPF shows it using its ToString.
                    radioButton.Content = serviceInfo;
                    radioButton.MinWidth = 80;
                    radioButton.Margin = new Thickness(5);
                    // One GroupName over all the WrapPanels keeps only a single service checked
                    // across groups.
                    radioButton.GroupName = "LotteryServices";
                    wrapPanel.Children.Add(radioButton);
                    _buttons.Add(radioButton);
                }
                this.Panel_LotteryService.Children.Add(wrapPanel);
                Rectangle rectangle = new Rectangle();
                rectangle.Margin = new Thickness(10, 0, 10, 0);
                GlobalResourceService.BindGlobalResource(rectangle, Rectangle.StyleProperty, "Rectangle_LinearShadow");
                this.Panel_LotteryService.Children.Add(rectangle);
            }
            // A separator follows every group, so the last one is removed; for example, three
            // groups give six children, leaving five.
            if (this.Panel_LotteryService.Children.Count > 0)
                this.Panel_LotteryService.Children.RemoveAt(this.Panel_LotteryService.Children.Count - 1);

            LoadCurServiceInfo();
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = _buttons == null ? null : _buttons.FirstOrDefault(x => x.IsChecked == true);
            if (radioButton == null)
            {
                MessageToolTip.Show("请先选择彩种服务");
                return;
            }
            this.SelectedServiceInfo = (radioButton.Content as LotteryServiceInfo);
            // The app-wide service is set before the callback and event run, so their handlers
            // already see the new choice.
            CoreApp.CurApp.CurLotteryServiceInfo = this.SelectedServiceInfo;
            if (_selectCompletedCallBack != null)
            {
                _selectCompletedCallBack(true);
            }
            if (SelectCompleted != null)
            {
                SelectCompleted(this, new EventArgs());
            }
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.SelectedServiceInfo = null;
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

        /// <summary>
        /// Matches by ToString because the buttons hold new objects built from the reply, not the
        /// instance the app holds as current; does nothing before the list has loaded.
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
            RadioButton radioButton = _buttons.FirstOrDefault(x => x.Content.ToString() == CoreApp.CurApp.CurLotteryServiceInfo.ToString());
            if (radioButton != null)
            {
                radioButton.IsChecked = true;
            }
        }
    }
}
