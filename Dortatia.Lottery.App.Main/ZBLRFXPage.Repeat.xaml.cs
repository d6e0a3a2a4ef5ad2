/*
 * Charts how often each number occurred ("出现…次") for the norm held in Norm over a count of recent
 * periods, together with each number's share of the total. Norm, DataCount and SortType are cached
 * from the session settings under "ZBLRFXPage", and private setters persist them. On the first
 * Loaded event UpdateData sends Norm and DataCount to the server. ResponseServer stores the norm
 * and count that the server returns, parses the "key:value" pairs into _datas and calls ShowView.
 * ShowView draws a 2D column chart for more than 20 entries and a 3D pie otherwise. The sort
 * button re-renders the cached data, and the settings dialog changes the norm or count and fetches
 * again.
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
    /// 指标冷热分析
    /// </summary>
    public partial class ZBLRFXPage : UserControl, IPage
    {
        private const string SettingElementName = "ZBLRFXPage";

        private List<KeyValueData<string, int>> _datas;
        private string _norm;
        private int? _dataCount;
        private int? _sortType;
        public ZBLRFXPage()
        {
            InitializeComponent();
            this.Button_Sort.Content = this.SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            this.NeedUpdate = true;
            this.Loaded += ZBLRFXPage_Loaded;
        }

        //Loaded时调用更新以实现自动更新
        void ZBLRFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.NeedUpdate)
            {
                this.UpdateData();
            }
        }

        public string Norm
        {
            get
            {
                if (this._norm == null)
                {
                    // If settings yield null, the cache stays null and settings are read again on
                    // every access.
                    this._norm = CoreApp.CurApp.CurSession.Settings.GetValue("Norm", SettingElementName);
                }
                return this._norm;
            }
            private set
            {
                if (this._norm == value)
                {
                    return;
                }
                this._norm = value;
                // A null norm removes the stored key instead of saving it.
                if (this._norm != null)
                {
                    CoreApp.CurApp.CurSession.Settings.SetValue("Norm", this._norm,SettingElementName);
                }
                else
                {
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("Norm",SettingElementName);
                }
            }
        }
        public int? DataCount
        {
            get
            {
                if (!this._dataCount.HasValue)
                {
                    // -1 is passed as the default for a missing key and is mapped to null, so
                    // DataCount stays null until a count is stored or received; a stored -1 cannot
                    // be told apart from no value.
                    int value = CoreApp.CurApp.CurSession.Settings.GetIntValue("DataCount", -1, SettingElementName);
                    if (value != -1)
                    {
                        this._dataCount = value;
                    }
                }
                return this._dataCount;
            }
            private set
            {
                // Lifted equality treats null == null as true, so clearing a count that is already
                // empty writes nothing.
                if (this._dataCount == value)
                {
                    return;
                }
                this._dataCount = value;
                if (this._dataCount != null)
                {
                    CoreApp.CurApp.CurSession.Settings.SetValue("DataCount", this._dataCount.Value, SettingElementName);
                }
                else
                {
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("DataCount", SettingElementName);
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
                // While _sortType is still null this test is false, so the first assignment always
                // persists the value.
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
            // Norm and DataCount may still be null on the first run; they are sent as they are,
            // and ResponseServer then stores the values the server reports.
            CoreApp.CurApp.RequestServer_GetNormLengReData(this.Norm,this.DataCount,new PostRequestCallBackInfo(ResponseServer, null));
        }
        private void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            this.Grid_Chart.Visibility = Visibility.Collapsed;
            if (result.Code == -1)
            {
                // A failed request shows a refresh part that calls UpdateData again, and the chart
                // stays collapsed.
                RefreshPart.LoadRefreshPart(this.Grid_Root, UpdateData);
                return;
            }
            //处理数据
            //成功读取的数据
            if (result.Data.Code == ResponseCode.Success)
            {
                string norm = result.Data.Data.GetValue("Norm");
                // The server's norm replaces the persisted one, so the title and the settings
                // dialog show what the server actually used.
                if (this.Norm != norm)
                {
                    this.Norm = norm; 
                }
                // The server's count overwrites the stored one; after this, Button_Setting_Click
                // no longer returns early.
                this.DataCount = result.Data.Data.GetIntValue("DataCount").Value;
                //更新标题栏
                this.TextBlock_Title.Text = this.Norm + "近" + this.DataCount + "期数据-冷热分析";
                this.Button_Setting.ToolTip = this.TextBlock_Title.Text;
                //读取数据
                List<KeyValueData<string, int>> datas = new List<KeyValueData<string, int>>();
                foreach (string item_ in result.Data.Data.GetStringListValue("AnalysisData", ','))
                {
                    // Each entry has the form "key:value", e.g. "07:5" gives Key "07" and Value 5.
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
            StringBuilder result = new StringBuilder("\n号码冷热详情：");
             List<KeyValueData<string, int>> resultOrder = this._datas;
            // Mode 1 sorts keys as integers, and a non-numeric key makes the List constructor
            // throw, which falls back to string order; mode 0 keeps the order received.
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
            if (resultOrder.Count > 20)
            {
                this.Chart_Main.View3D = false;
                this.Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Column;
                int sum = resultOrder.Sum(x => x.Value);
                foreach (var item in resultOrder)
                {
                    Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                    dp.YValue = item.Value;
                    dp.AxisXLabel = item.Key.ToString();
                    // The share is value/sum formatted with "p", e.g. 5 out of 40 is 0.125 and is
                    // shown as 12.50 % in the current culture's format; if the sum is 0, the float
                    // division gives NaN.
                    dp.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value/(float)sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(dp);
                    result.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }
            else
            {
                this.Chart_Main.View3D = true;
                this.Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Pie;
                int sum = resultOrder.Sum(x => x.Value);
                foreach (var item in resultOrder)
                {
                    Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                    dp.YValue = item.Value;
                    dp.AxisXLabel = item.Key.ToString();
                    // The pie label repeats the share inside the slice, e.g. "07:5 (12.50 %)".
                    dp.LabelText = item.Key + ":" + item.Value + " (" + ((float)item.Value / (float)sum).ToString("p") + ")";
                    dp.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value/(float)sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(dp);
                    result.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }
            //输出文字
            StringBuilder str = new StringBuilder();
            str.Append("号码从热到冷排序：");
            // These keys come from _datas in the order received, not from resultOrder, so this
            // line does not follow SortType.
            str.Append(this._datas.Select(x => x.Key).ToSplitString(" "));
            this.TextEditor_Result.Text = str.ToString() + result.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // DataCount has no value until a count is stored or a response succeeds; returning
            // here means the dialog always receives a count and the comparison below can read
            // DataCount.Value.
            if (!this.DataCount.HasValue)
            {
                return;
            }
            //加载设置界面
            SJFXSettingWindow settingWindow = new SJFXSettingWindow();
            settingWindow.Title = "指标冷热分析设置";
            settingWindow.Owner = this.FindOwnerWindow();
            settingWindow.LoadPart_Norm(this.Norm, this.DataCount);
            if (settingWindow.ShowDialog() == true)
            {
                string normName = settingWindow.GetNormName();
                int dataCount = settingWindow.GetDataCount();
                // A change to either value triggers a new request; both setters persist their
                // values before UpdateData reads them.
                if (this.Norm != normName || dataCount != this.DataCount.Value)
                {
                    this.DataCount = dataCount;
                    this.Norm = normName;
                    this.UpdateData();
                }
            }
        }
        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than 0 switches to 0. Only the cached data is re-rendered, and the
            // setter persists the mode.
            this.SortType = this.SortType == 0 ? 1 : 0;
            this.Button_Sort.Content = this.SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            this.ShowView();
        }
        private void RefreshPart_Main_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A manual retry goes through the same request path as the Loaded event.
            UpdateData();
        }
        #endregion
    }
}
