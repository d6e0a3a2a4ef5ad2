/*
 * Configures one settings dialog for four analysis modes. Each Load_ method records the caller's
 * current choice, shows only the parts that mode needs (count values, number positions, rules) and
 * calls LoadData. LoadData fills those parts from lists cached on
 * CoreApp.CurApp.CurLotteryServiceInfo or sends server requests, and the reply callbacks store
 * what they fetch in that shared cache so later dialogs can skip the request. A request counter
 * keeps the progress indicator on until every pending reply is back. After ShowDialog returns
 * true, the caller reads the choices through GetKeyNumbers, GetDataCount and GetNormName, which
 * derive them from the buttons built here.
 */
using Dortatia.Lottery.App;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SJFXSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SJFXSettingWindow : RGBWindow
    {
        #region 成员
        /// <summary>
        /// Makes the Load_ methods one-shot. The Init methods append buttons without clearing the
        /// panels, so a second load would duplicate every option.
        /// </summary>
        private bool _isPartLoaded = false;//设置界面是否已经加载
        /// <summary>
        /// Counts server requests still awaiting a reply. Each callback decrements it, and only the
        /// reply that brings it to zero hides the progress indicator. Example: two requests are
        /// sent and the first reply leaves 1, so the indicator stays on.
        /// </summary>
        private int _requestCount = 0;//远程请求计数器
        /// <summary>
        /// Count value to pre-check. Null leaves every count button unchecked.
        /// </summary>
        private int? _curDataCount = null;
        /// <summary>
        /// Holds indexes into the number position list, not labels. Null means the dialog has no
        /// number position part, and the check in Button_Ok_Click is then skipped.
        /// </summary>
        private List<int> _curKeyNumbers;//选择的号码位置
        private string _curNormName;//选择的规则名称
        /// <summary>
        /// Every rule button across all groups, kept so GetNormName can find the checked one
        /// without walking the panels. It is assigned only once the rule list has been built.
        /// </summary>
        private List<RadioButton> _normButtons;
        #endregion

        public SJFXSettingWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 设置界面初始化 —— 预测分析专用
        /// </summary>
        /// <param name="curKeyNumbers"></param>
        public void Load_YLFXOptData(List<int> curKeyNumbers)
        {
            if (_isPartLoaded) return;
            _isPartLoaded = true;

            _curKeyNumbers = curKeyNumbers;

            // Visibility must be set before LoadData, because LoadData decides what to fetch from
            // which parts are visible.
            Part_Norm.Visibility = Visibility.Collapsed;
            Part_DataCount.Visibility = Visibility.Collapsed;
            Part_NumberPosition.Visibility = Visibility.Visible;

            // The window then takes its height from the visible parts and cannot be resized.
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            //END

            LoadData();
        }
        /// <summary>
        /// 设置界面初始化 —— 连尾预测专用
        /// </summary>
        /// <param name="curKeyNumbers"></param>
        public void Load_LROptData(List<int> curKeyNumbers, int? curDataCount = null)
        {
            if (_isPartLoaded) return;
            _isPartLoaded = true;

            _curKeyNumbers = curKeyNumbers;
            // A null curDataCount leaves no count checked, and GetDataCount throws until the user
            // picks one.
            _curDataCount = curDataCount;

            Part_Norm.Visibility = Visibility.Collapsed;
            Part_DataCount.Visibility = Visibility.Visible;
            Part_NumberPosition.Visibility = Visibility.Visible;

            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            //END

            LoadData();
        }
        /// <summary>
        /// 设置界面初始化 （组号预测专用）
        /// </summary>
        /// <param name="curNormName">选中的规则</param>
        public void Load_ZBYLOptData(string curNormName)
        {
            if (_isPartLoaded) return;
            _isPartLoaded = true;

            // _curKeyNumbers stays null in this mode, so LoadData skips number positions and
            // Button_Ok_Click skips its selection check.
            _curNormName = curNormName;

            Part_NumberPosition.Visibility = Visibility.Collapsed;
            Part_DataCount.Visibility = Visibility.Collapsed;
            Part_Norm.Visibility = Visibility.Visible;

            LoadData();
        }
        /// <summary>
        /// 设置界面初始化 （组号预测专用）
        /// </summary>
        /// <param name="curNormName">当前选中的规则</param>
        /// <param name="curDataCount">当前选中的预测值</param>
        public void Load_ZBLROptData(string curNormName, int? curDataCount = null)
        {
            if (_isPartLoaded) return;
            _isPartLoaded = true;

            _curNormName = curNormName;
            _curDataCount = curDataCount;

            // Size settings are left untouched here, so the window keeps its declared 500 by 400
            // size, which leaves room for the scrolling rule list.
            Part_NumberPosition.Visibility = Visibility.Collapsed;
            Part_DataCount.Visibility = Visibility.Visible;
            Part_Norm.Visibility = Visibility.Visible;

            LoadData();
        }
        #region 加载数据
        private void LoadData()
        {
            // Count values come from the cache when it is present. Otherwise one request is
            // counted and sent, and its reply builds the buttons.
            if (Part_DataCount.Visibility == Visibility.Visible)
                if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount != null)
                {
                    //优先使用缓存数据
                    InitPart_DataCount(CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount);
                }
                else
                {
                    _requestCount++;
                    ProgressIndicatorMain.IsIndicating = true;
                    //向远程请求 连尾 数据
                    CoreApp.CurApp.RequestServer_GetLengReOpt(new PostRequestCallBackInfo(ResponseServer_GetLengReOpt));
                }
            // Number positions load only when the caller supplied a selection list, because
            // InitPart_NumberPosition reads _curKeyNumbers.
            if (_curKeyNumbers != null)
                if (Part_NumberPosition.Visibility == Visibility.Visible)
                    if (CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions != null)
                    {
                        //优先使用缓存数据
                        InitPart_NumberPosition(CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions);
                    }
                    else
                    {
                        _requestCount++;
                        ProgressIndicatorMain.IsIndicating = true;
                        //向远程请求 号码位置 数据
                        CoreApp.CurApp.RequestServer_GetKeyNumbers(new PostRequestCallBackInfo(ResponseServer_GetKeyNumbers));
                    }
            // The rule list is requested even when it is cached. The cached Ver value, or null
            // when nothing is cached, is sent along, and the reply falls back to the cached names
            // when it carries no data.
            if (Part_Norm.Visibility == Visibility.Visible)
            {
                _requestCount++;
                ProgressIndicatorMain.IsIndicating = true;
                //向远程请求 组号条件名 数据
                float? oldver = CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames == null ? null : (float?)(CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames).GetFloatValue("Ver").Value;
                CoreApp.CurApp.RequestServer_GetAllNormNames(oldver, new PostRequestCallBackInfo(ResponseServer_GetAllNormNames));
            }
        }

        /// <summary>
        /// 远程返回 连尾 数据重组
        /// </summary>
        /// <param name="result"></param>
        private void ResponseServer_GetLengReOpt(ResponseResult result)
        {
            // The counter drops before the error checks, so a failed request still lets the
            // indicator turn off.
            _requestCount--;
            if (_requestCount == 0)
                ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            // The cache is filled only while it is empty, so the first reply wins and the buttons
            // are always built from the cached list.
            if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount == null)
                CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount = result.Data.Data.GetIntListValue("AllDataCount");
            InitPart_DataCount(CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount);
        }
        private void InitPart_DataCount(List<int> allDataCount)
        {
            // Radio buttons without a GroupName that share one parent panel exclude each other, so
            // at most one count can be checked. Example: values 3, 4, 5 with _curDataCount 4 check
            // only the second button.
            foreach (int item in allDataCount)
            {
                RadioButton bt = new RadioButton();
                bt.Content = item;//只有唯一值

                if (_curDataCount == item)
                {
                    bt.IsChecked = true;
                }

                Panel_DataCount.Children.Add(bt);
            }
        }
        private void ResponseServer_GetKeyNumbers(ResponseResult result)
        {
            _requestCount--;
            if (_requestCount == 0)
                ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            if (CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions == null)
                CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions = result.Data.Data.GetStringListValue("KeyNumbers");
            InitPart_NumberPosition(CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions);
        }

        private void InitPart_NumberPosition(List<string> positions)
        {
            // i starts at -1 so that the first increment makes it 0, giving each button the index
            // of its label in positions. With three labels and _curKeyNumbers {0, 2}, the first
            // and third buttons start checked. GetKeyNumbers relies on this same child order.
            int i = -1;
            foreach (string item in positions)
            {
                i++;

                ToggleButton bt = new ToggleButton();
                bt.Content = item;//只有唯一值

                if (this._curKeyNumbers.Contains(i))
                {
                    bt.IsChecked = true;
                }

                Panel_NumberPosition.Children.Add(bt);
            }
        }

        private void ResponseServer_GetAllNormNames(ResponseResult result)
        {
            _requestCount--;
            if (_requestCount == 0)
                ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            // A reply without data keeps the cached rule names, and those are what gets displayed.
            if (result.Data.Data != null)
                CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames = result.Data.Data;
            //显示到界面上
            InitPart_Norm(CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames["Norms"]);
        }

        private void InitPart_Norm(JToken normData)
        {
            _normButtons = new List<RadioButton>();
            // Each entry becomes a Group caption followed by a WrapPanel of its NormList names.
            // The shared GroupName makes the buttons mutually exclusive across all groups, even
            // though they sit in different panels.
            foreach (JToken item in normData)
            {
                //title
                TextBlock tb = new TextBlock();
                tb.Text = item.GetValue("Group");
                //items
                WrapPanel panel = new WrapPanel();
                panel.Margin = new Thickness(10, 20, 10, 20);
                foreach (JToken item2 in item["NormList"])
                {
                    RadioButton bt = new RadioButton();
                    bt.GroupName = "NormGroup";
                    bt.Content = item2.ToString();
                    // The current rule is pre-checked by exact text match. If no name matches,
                    // nothing is checked.
                    if (this._curNormName == item2.ToString())
                    {               //添加默认项值
                        bt.IsChecked = true;
                    }
                    panel.Children.Add(bt);
                    _normButtons.Add(bt);
                }
                Panel_Norm.Children.Add(tb);
                Panel_Norm.Children.Add(panel);
            }
        }
        #endregion

        /// <summary>
        /// 返回选择的号码位置
        /// </summary>
        /// <returns></returns>
        public List<int> GetKeyNumbers()
        {
            List<int> results = new List<int>();

            int i = -1;
            // Returns the child indexes of checked toggles in panel order: checked first and third
            // buttons yield [0, 2]. Every child must be a ToggleButton, or the cast in foreach
            // throws.
            foreach (ToggleButton item in Panel_NumberPosition.Children)
            {
                i++;

                if (item.IsChecked == true)
                {
                    results.Add(i);
                }
            }

            return results;
        }
        /// <summary>
        /// 返回选择的规则名
        /// </summary>
        /// <returns></returns>
        public string GetNormName()
        {
            // First throws InvalidOperationException when no rule is checked, and _normButtons
            // stays null until the rule list has been built.
            return _normButtons.First(x => x.IsChecked == true).Content.ToString(); ;
        }
        /// <summary>
        /// 返回选择的预测值
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            // The count buttons are RadioButtons, which derive from ToggleButton, so the cast
            // holds. Their Content is the int set by InitPart_DataCount.
            foreach (ToggleButton item in Panel_DataCount.Children)
            {
                if (item.IsChecked == true)
                {
                    return Convert.ToInt32(item.Content);
                }
            }

            // Reached when no count is checked, for example when _curDataCount matched no value
            // and the user picked nothing.
            throw new Exception("数据选择异常");
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            //验证输入
            if (_curKeyNumbers != null)
            {//仅预测需要此验证
                // At least one position must be checked whenever positions are part of the dialog.
                // Count and rule choices are not validated here, so callers reading them must
                // expect the exceptions from GetDataCount and GetNormName.
                bool isSelected = false;
                foreach (ToggleButton item in Panel_NumberPosition.Children)
                {
                    if (item.IsChecked == true)
                    {
                        isSelected = true;
                        break;
                    }
                }
                if (!isSelected)
                {
                    CoreApp.CurApp.ShowMessage("请选择至少一个号码位置。", "提示");
                    return;
                }
            }


            // Setting DialogResult closes the dialog and makes ShowDialog return true. It is only
            // allowed on a window opened with ShowDialog.
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog so that ShowDialog returns false.
            DialogResult = false;
        }
    }
}
