/*
 * Drives one settings dialog in four analysis modes. Each Load_ method stores the caller's current
 * choice, makes only the needed parts visible (count values, number positions, rules) and then
 * calls LoadData. LoadData fills the visible parts either from lists cached on
 * CoreApp.CurApp.CurLotteryServiceInfo or through server requests, whose callbacks write fetched
 * lists back into that shared cache. A shared counter of outstanding requests decides when the
 * progress indicator goes off. Once ShowDialog returns true, GetKeyNumbers, GetDataCount and
 * GetNormName read the user's choices back from the generated buttons.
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
        /// Guards the Load_ methods so they run once. The panels are appended to and never cleared,
        /// so repeating a load would double every option.
        /// </summary>
        private bool _isPartLoaded = false;//设置界面是否已经加载
        /// <summary>
        /// Outstanding server requests. Each reply decrements it, and the indicator turns off only
        /// at zero. Example: with a count request and a position request pending, the first reply
        /// leaves 1 and the indicator keeps running.
        /// </summary>
        private int _requestCount = 0;//远程请求计数器
        /// <summary>
        /// Count value that starts checked. When null, no count button starts checked.
        /// </summary>
        private int? _curDataCount = null;
        /// <summary>
        /// Indexes into the number position list. Null marks a mode without number positions, which
        /// also disables the selection check in Button_Ok_Click.
        /// </summary>
        private List<int> _curKeyNumbers;//选择的号码位置
        private string _curNormName;//选择的规则名称
        /// <summary>
        /// Collects the rule buttons from every group so GetNormName can search them directly. It
        /// is null until InitPart_Norm has run.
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

            // LoadData reads these visibilities to decide which lists to fetch, so they must be
            // set first.
            Part_Norm.Visibility = System.Windows.Visibility.Collapsed;
            Part_DataCount.Visibility = System.Windows.Visibility.Collapsed;
            Part_NumberPosition.Visibility = System.Windows.Visibility.Visible;

            // Height follows the visible parts, and the user cannot resize the window.
            SizeToContent = System.Windows.SizeToContent.Height;
            ResizeMode = System.Windows.ResizeMode.NoResize;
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
            // Without a curDataCount, no count is preselected, and GetDataCount throws unless the
            // user picks one.
            _curDataCount = curDataCount;

            Part_Norm.Visibility = System.Windows.Visibility.Collapsed;
            Part_DataCount.Visibility = System.Windows.Visibility.Visible;
            Part_NumberPosition.Visibility = System.Windows.Visibility.Visible;

            SizeToContent = System.Windows.SizeToContent.Height;
            ResizeMode = System.Windows.ResizeMode.NoResize;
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

            // _curKeyNumbers is left null, so number positions are neither loaded nor validated in
            // this mode.
            _curNormName = curNormName;

            Part_NumberPosition.Visibility = System.Windows.Visibility.Collapsed;
            Part_DataCount.Visibility = System.Windows.Visibility.Collapsed;
            Part_Norm.Visibility = System.Windows.Visibility.Visible;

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

            // The window size is not touched here, so the declared 500 by 400 size stays and gives
            // the scrolling rule list room.
            Part_NumberPosition.Visibility = System.Windows.Visibility.Collapsed;
            Part_DataCount.Visibility = System.Windows.Visibility.Visible;
            Part_Norm.Visibility = System.Windows.Visibility.Visible;

            LoadData();
        }
        #region 加载数据
        private void LoadData()
        {
            // A cached count list is used directly. Without one, the request counter is raised and
            // the reply builds the buttons.
            if (Part_DataCount.Visibility == System.Windows.Visibility.Visible)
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
            // Positions are loaded only when the caller passed a selection list, because
            // InitPart_NumberPosition reads _curKeyNumbers.
            if (_curKeyNumbers != null)
                if (Part_NumberPosition.Visibility == System.Windows.Visibility.Visible)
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
            // The rule names are requested even when cached. The cached Ver, or null with an empty
            // cache, travels with the request, and a reply without data leaves the cached names in
            // use.
            if (Part_Norm.Visibility == System.Windows.Visibility.Visible)
            {
                _requestCount++;
                ProgressIndicatorMain.IsIndicating = true;
                //向远程请求 组号条件名 数据
                float? oldver = CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames == null ? null : (float?)CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames.GetFloatValue("Ver").Value;
                CoreApp.CurApp.RequestServer_GetAllNormNames(oldver, new PostRequestCallBackInfo(ResponseServer_GetAllNormNames));
            }
        }

        /// <summary>
        /// 远程返回 连尾 数据重组
        /// </summary>
        /// <param name="result"></param>
        private void ResponseServer_GetLengReOpt(ResponseResult result)
        {
            // Decrementing before the error checks ensures that a failed reply still counts as
            // finished.
            _requestCount--;
            if (_requestCount == 0)
                ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            // Only an empty cache is filled, so the first reply's list is kept and the buttons
            // always come from the cache.
            if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount == null)
                CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount = result.Data.Data.GetIntListValue("AllDataCount");
            InitPart_DataCount(CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount);
        }
        private void InitPart_DataCount(List<int> allDataCount)
        {
            // Radio buttons without a GroupName inside one panel form a single exclusive group.
            // Example: values 2, 3, 4 with _curDataCount 3 check only the middle button.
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
            // The counter begins at -1 so that the first label gets index 0. Labels A, B, C with
            // _curKeyNumbers {1} start only B checked. GetKeyNumbers reads indexes back in the
            // same child order.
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
            // Without new data, the cached rule names are shown.
            if (result.Data.Data != null)
                CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames = result.Data.Data;
            //显示到界面上
            InitPart_Norm(CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames["Norms"]);
        }
        private void InitPart_Norm(JToken normData)
        {
            _normButtons = new List<RadioButton>();
            // Every group adds a caption and a WrapPanel of its NormList names. Because all
            // buttons share one GroupName, only one rule can be checked across all panels.
            foreach (JToken item in normData)
            {
                //title
                TextBlock tb = new TextBlock();
                tb.Text = item.GetValue("Group");
                //items
                WrapPanel pl = new WrapPanel();
                pl.Margin = new Thickness(10, 20, 10, 20);
                foreach (JToken item2 in item["NormList"])
                {
                    RadioButton bt = new RadioButton();
                    bt.GroupName = "NormGroup";
                    bt.Content = item2.ToString();
                    // Only an exact text match with _curNormName is preselected; with no match, no
                    // rule starts checked.
                    if (this._curNormName == item2.ToString())
                    {               //添加默认项值
                        bt.IsChecked = true;
                    }
                    pl.Children.Add(bt);
                    _normButtons.Add(bt);
                }
                Panel_Norm.Children.Add(tb);
                Panel_Norm.Children.Add(pl);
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
            // Collects the position indexes of checked toggles in child order, so checked second
            // and fourth buttons give [1, 3]. A child that is not a ToggleButton would make the
            // foreach cast throw.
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
            // Throws InvalidOperationException from First when no rule is checked, and requires
            // _normButtons to have been built.
            return _normButtons.First(x => x.IsChecked == true).Content.ToString(); ;
        }
        /// <summary>
        /// 返回选择的预测值
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            // The count buttons are RadioButtons, a ToggleButton subtype, and carry the int placed
            // by InitPart_DataCount.
            foreach (ToggleButton item in Panel_DataCount.Children)
            {
                if (item.IsChecked == true)
                {
                    return Convert.ToInt32(item.Content);
                }
            }

            // Thrown when no count button is checked.
            throw new Exception("数据选择异常");
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            //验证输入
            if (_curKeyNumbers != null)
            {//仅预测需要此验证
                // A position must be chosen whenever the dialog shows positions. Count and rule
                // choices are not checked here, so callers must handle the exceptions from
                // GetDataCount and GetNormName.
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


            // Closing through DialogResult makes ShowDialog return true. This only works on a
            // dialog opened with ShowDialog.
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the dialog with a false result from ShowDialog.
            DialogResult = false;
        }
    }
}
