/*
 * Shows, for a set of key numbers, how many periods each number has been missing ("遗漏"), as a
 * chart and as text. The key numbers and the sort mode are read lazily from the session settings
 * under "YLFXPage", and private setters write them back. On the first Loaded event UpdateData
 * sends the key numbers to the server. ResponseServer parses the returned "key:value" pairs into
 * _datas and calls ShowView, which fills the chart series and the text summary. The sort button
 * re-renders the cached _datas, while a changed number list from the settings dialog starts a new
 * server request.
 */
using Dortatia;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// YLFXPage.xaml 的交互逻辑
    /// </summary>
    public partial class YLFXPage : UserControl, IPage
    {
        private const string SettingElementName = "YLFXPage";
        private List<KeyValueData<string, int>> _datas;
        private List<int> _keyNumbers;
        private int? _sortType;
        public YLFXPage()
        {
            InitializeComponent();
            // Reading SortType here loads the stored mode from settings; this label mapping must
            // match the one in Button_Sort_Click.
            this.Button_Sort.Content = this.SortType == 0 ? "按号码遗漏排序" : "按号码大小排序";
            // Starts true so the first Loaded event fetches data; UpdateData clears it, so later
            // Loaded events, such as when the control is added back to the visual tree, do not
            // fetch again.
            this.NeedUpdate = true;
            this.Loaded += YLFXPage_Loaded;
        }

        //Loaded时调用更新以实现自动更新
        void YLFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.NeedUpdate)
            {
                this.UpdateData();
            }
        }

        public List<int> KeyNumbers
        {
            get
            {
                if (this._keyNumbers == null)
                {
                    // If settings yield null, the cache stays null and settings are queried again
                    // on the next read.
                    this._keyNumbers = CoreApp.CurApp.CurSession.Settings.GetIntValues("KeyNumbers", SettingElementName);
                }
                return this._keyNumbers;
            }
            private set
            {
                this._keyNumbers = value;
                // A null list removes the stored key instead of saving it.
                if (this._keyNumbers != null)
                {
                    CoreApp.CurApp.CurSession.Settings.SetValues("KeyNumbers", this._keyNumbers, SettingElementName);
                }
                else
                {
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("KeyNumbers", SettingElementName);
                }
            }
        }

        public int SortType
        {
            get
            {
                if (!this._sortType.HasValue)
                {
                    this._sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, SettingElementName);
                }
                return this._sortType.Value;
            }
            private set
            {
                // This compares an int? with an int: while _sortType is still null the test is
                // false, so the first assignment always writes to settings.
                if (this._sortType == value)
                {
                    return;
                }
                this._sortType = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("SortType", this._sortType.Value, SettingElementName);
            }
        }

        #region IPage 成员
        public bool NeedUpdate { get; set; }
        public void UpdateData() 
        {
            //准备
            this.NeedUpdate = false;
            this.ProgressIndicatorMain.IsIndicating = true;
            // ResponseServer receives the result of this request and switches the progress
            // indicator off again.
            CoreApp.CurApp.RequestServer_GetYiLouData(this.KeyNumbers, new PostRequestCallBackInfo(ResponseServer, null));
        }
        private void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            this.Grid_Chart.Visibility = Visibility.Collapsed;
            // Code -1 replaces the view with a refresh part that calls UpdateData again; any other
            // non-success code leaves the chart collapsed with nothing else shown.
            if (result.Code == -1)
            {
                RefreshPart.LoadRefreshPart(this.Grid_Root, UpdateData);
                return;
            }
            //处理数据
            //成功读取的数据
            if (result.Data.Code == ResponseCode.Success)
            {
                List<int> curKeyNumbers = result.Data.Data.GetIntListValue("KeyNumbers", ',');
                // The lists are compared as comma-joined strings, so the same numbers in another
                // order count as a change; the setter then persists the server's list.
                if (this.KeyNumbers == null || this.KeyNumbers.ToSplitString(",") != curKeyNumbers.ToSplitString(","))
                {
                    this.KeyNumbers = curKeyNumbers;
                }
                //更新标题栏
                this.TextBlock_Title.Text = result.Data.Data.GetValue("KeyNumberNames") + "-遗漏分析";
                this.Button_Setting.ToolTip = this.TextBlock_Title.Text;
                //读取数据
                List<KeyValueData<string, int>> datas = new List<KeyValueData<string, int>>();
                foreach (string item_ in result.Data.Data.GetStringListValue("AnalysisData", ','))
                {
                    // Each entry has the form "key:value", e.g. "07:12" gives Key "07" and Value
                    // 12.
                    string[] item = item_.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    KeyValueData<string, int> data = new KeyValueData<string, int>(item[0], Convert.ToInt32(item[1]));
                    datas.Add(data);
                }
                this._datas = datas;
                //显示
                this.ShowView();
                //显示图表
                this.Grid_Chart.Visibility = Visibility.Visible;
            }
        }
        private void ShowView()
        {
            if (this._datas == null)
            {
                return;
            }
            //清理原有显示
            this.Chart_Main_DataSeries.DataPoints.Clear();
            //排序数据
            StringBuilder result = new StringBuilder("\n号码遗漏详情：");
            List<KeyValueData<string, int>> resultOrder = this._datas;
            // Mode 1 orders by the key as an integer, e.g. "10","9","2" becomes 2, 9, 10. The
            // query runs inside the List constructor, so a non-numeric key throws there, and the
            // catch falls back to string order ("10","2","9"). Mode 0 keeps the order received.
            if (this.SortType == 1)
            {
                try
                {
                    resultOrder = new List<KeyValueData<string, int>>(from x in this._datas orderby Convert.ToInt32(x.Key) select x);
                }
                catch
                {
                    resultOrder = new List<KeyValueData<string, int>>(from x in this._datas orderby x.Key select x);
                }
            }
            //添加数据
            foreach (var item in resultOrder)
            {
                Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                dp.YValue = item.Value;
                dp.AxisXLabel = item.Key.ToString();
                dp.ToolTipText = "号码 " + item.Key + " 遗漏 " + item.Value + "期";
                this.Chart_Main_DataSeries.DataPoints.Add(dp);
                // The detail text follows the same order as the chart points.
                result.Append(item.Key).Append(":").Append(item.Value).Append(" ");
            }
            //输出文字
            StringBuilder str = new StringBuilder();
            str.Append("平均遗漏值：");
            // Math.Round rounds halves to even by default: values 3 and 4 average 3.5 and print 4,
            // while values 2 and 3 average 2.5 and print 2. With no entries the division is
            // 0.0/0.0 and NaN is printed.
            str.Append(Math.Round((double)resultOrder.Sum(x => x.Value) / (double)resultOrder.Count));
            // This list is built from _datas in the order received, not from resultOrder, so it
            // does not change with SortType.
            str.Append("\n号码遗漏从大到小排序：").Append(this._datas.Select(x => x.Key).ToSplitString(" "));
            this.TextEditor_Result.Text = str.ToString() + result.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            //加载设置界面
            SJFXSettingWindow settingWindow = new SJFXSettingWindow();
            settingWindow.Title = "遗漏分析设置";
            settingWindow.Owner = this.FindOwnerWindow();
            settingWindow.LoadPart_NumberPosition(this.KeyNumbers);
            // Only a confirmed dialog whose number list differs saves the list and requests new
            // data; an unchanged list keeps the current view.
            if (settingWindow.ShowDialog() == true)
            {
                List<int> numbers = settingWindow.GetKeyNumbers();
                if (this.KeyNumbers.ToSplitString(",") != numbers.ToSplitString(","))
                {
                    this.KeyNumbers = numbers;
                    this.UpdateData();
                }
            }
        }
        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than 0 switches to 0. Only the cached data is re-rendered, with no
            // server request, and the setter persists the new mode.
            this.SortType = this.SortType == 0 ? 1 : 0;
            this.Button_Sort.Content = this.SortType == 0 ? "按号码遗漏排序" : "按号码大小排序";
            this.ShowView();
        }
        private void RefreshPart_Main_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UpdateData();
        }
        #endregion
    }
}
