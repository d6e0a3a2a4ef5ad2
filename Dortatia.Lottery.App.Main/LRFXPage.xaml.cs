/*
 * Charts how often each number came up over a recent run of draws, ranked hot to cold. The numbers
 * to analyse, the draw count and the sort choice are read lazily from session settings under the
 * "LRFXPage" element and written back whenever their setters change them. UpdateData sends the
 * current numbers and count to the server, and ResponseServer takes the server's values as the new
 * settings. It then parses the "key:count" pairs into _datas and calls ShowView. ShowView and the
 * sort button only re-render _datas, while the settings dialog saves new values and triggers
 * another server request.
 */
using Dortatia;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Visifire.Charts;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// LRFXPage.xaml 的交互逻辑
    /// </summary>
    public partial class LRFXPage : UserControl, IPage
    {
        private const String SettingElementName = "LRFXPage";
        /// <summary>
        /// Pairs of number label and draw count, kept in the order the server sent them; ShowView
        /// treats that order as hot to cold.
        /// </summary>
        private List<KeyValueData<String, Int32>> _datas;
        private List<Int32> _keyNumbers;
        /// <summary>
        /// Null means no count is known yet, so the server chooses one on the first request.
        /// </summary>
        private Int32? _dataCount;
        private Int32? _sortType;

        public LRFXPage()
        {
            this.InitializeComponent();
            // Reading SortType here loads the saved choice, so the button label matches it before
            // any data arrives.
            this.Button_Sort.Content = this.SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            this.NeedUpdate = true;
            this.Loaded += this.LRFXPage_Loaded;
        }

        private void LRFXPage_Loaded(Object sender, RoutedEventArgs e)
        {
            if (this.NeedUpdate)
            {
                this.UpdateData();
            }
        }

        public List<Int32> KeyNumbers
        {
            get
            {
                // Cached after the first read, so later reads do not return to the settings store;
                // the result may still be null when nothing is saved.
                if (this._keyNumbers == null) 
                    this._keyNumbers = CoreApp.CurApp.CurSession.Settings.GetIntValues("KeyNumbers", new[] {SettingElementName});
                return this._keyNumbers;
            }
            private set
            {
                this._keyNumbers = value;
                if (this._keyNumbers != null)
                    CoreApp.CurApp.CurSession.Settings.SetValues("KeyNumbers", this._keyNumbers, new[] { SettingElementName });
                else
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("KeyNumbers",new[] { SettingElementName });
            }
        }

        public Int32? DataCount
        {
            get
            {
                // The stored value -1 stands for "not set", so a saved count of -1 reads back as
                // null.
                if (!this._dataCount.HasValue)
                {
                    Int32 value = CoreApp.CurApp.CurSession.Settings.GetIntValue("DataCount", -1, new[] { SettingElementName });
                    if (value != -1) this._dataCount = value;
                }
                return this._dataCount;
            }
            private set
            {
                // Skips the settings write when the value does not change, for example when a
                // response repeats the current count.
                if (this._dataCount == value)
                {
                    return;
                }
                this._dataCount = value;

                if (this._dataCount != null)
                    CoreApp.CurApp.CurSession.Settings.SetValue("DataCount", this._dataCount.Value, new[] { SettingElementName });
                else
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("DataCount", new[] { SettingElementName });
            }
        }

        public Int32 SortType
        {
            get
            {
                if (!this._sortType.HasValue)
                {
                    // Defaults to 0, which keeps the server's hot-to-cold order; 1 sorts by
                    // number.
                    this._sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, new[] { SettingElementName });
                }
                return this._sortType.Value;
            }
            private set
            {
                if (this._sortType == value) return;

                this._sortType = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("SortType", this._sortType.Value, new[] { SettingElementName });
            }
        }

        #region IPage Members

        public Boolean NeedUpdate { get; set; }
        
        public void UpdateData()
        {
            this.NeedUpdate = false;
            this.ProgressIndicatorMain.IsIndicating = true;
            // A null DataCount or KeyNumbers lets the server pick defaults, and the reply reports
            // what it used.
            CoreApp.CurApp.RequestServer_GetLengReData(this.KeyNumbers, this.DataCount, new PostRequestCallBackInfo(this.ResponseServer, null));
        }
        
        #endregion

        private void ResponseServer(ResponseResult result)
        { 
             this.ProgressIndicatorMain.IsIndicating = false;
            // The chart stays collapsed on every early return, so no stale chart shows over the
            // refresh part or after an error.
            this.Grid_Chart.Visibility = Visibility.Collapsed;
            if (result.Code == -1)
            {
                // Code -1 puts a refresh part over the whole page, and that part calls UpdateData
                // again.
                RefreshPart.LoadRefreshPart(this.Grid_Root, this.UpdateData);
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            
            List<Int32> koys = result.Data.Data.GetIntListValue("KeyNumbers", ',');
            // Comparing the comma-joined lists means the setter, and its settings write, runs only
            // when the server's numbers differ from the saved ones.
            if (this.KeyNumbers == null || this.KeyNumbers.ToSplitString(",") != koys.ToSplitString(","))
            {
                this.KeyNumbers = koys;
            }
            // The response must contain DataCount, because calling Value on a null Int32? throws.
            this.DataCount = result.Data.Data.GetIntValue("DataCount", (Int32?)null).Value;
            this.TextBlock_Title.Text = result.Data.Data.GetValue("KeyNumberNames", null) + "近" + this.DataCount + "期数据-冷热分析";
            this.Button_Setting.ToolTip = this.TextBlock_Title.Text;

            List<KeyValueData<String, Int32>> datas = new List<KeyValueData<String, Int32>>();
            foreach(String analysisItem in result.Data.Data.GetStringListValue("AnalysisData", ','))
            {
                // Each item looks like "07:15", which becomes key "07" with count 15.
                String[] nameValue = analysisItem.Split(new Char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                KeyValueData<String, Int32> data = new KeyValueData<String, Int32>(nameValue[0], Convert.ToInt32(nameValue[1]));
                datas.Add(data);
            }
            this._datas = datas;
            this.ShowView();

            this.Grid_Chart.Visibility = Visibility.Visible;
        }

        private void ShowView()
        {
            if (this._datas == null) return;
            this.Chart_Main_DataSeries.DataPoints.Clear();
            List<KeyValueData<String, Int32>> datas = this._datas;
            if (this.SortType == 1)
            {
                try
                {
                    // ToList forces the ordering inside the try. If any key is not an integer, the
                    // catch falls back to ordering the keys as strings, so "10" comes before "9".
                    datas = this._datas.OrderBy(x => Convert.ToInt32(x.Key)).ToList();
                }
                catch
                {
                    datas = this._datas.OrderBy(x => x.Key).ToList();
                }
            }

            StringBuilder allNumbers = new StringBuilder("\n号码冷热详情：");
            // More than 20 numbers are drawn as a flat column chart, because pie slices that small
            // would not be readable.
            if (datas.Count > 20)
            {
                this.Chart_Main.View3D = false;
                this.Chart_Main_DataSeries.RenderAs = RenderAs.Column;

                Int32 sum = datas.Sum(x => x.Value);
                foreach (KeyValueData<String, Int32> item in datas)
                {
                    DataPoint point = new DataPoint();
                    point.YValue = item.Value;
                    point.AxisXLabel = item.Key.ToString();
                    // The share is the count over the total, so 15 of 300 shows as about 5%; if
                    // every count is 0, the float division gives NaN instead of throwing.
                    point.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value / (float)sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(point);
                    allNumbers.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }
            else
            {
                //20个以内号码以饼图显示
                this.Chart_Main.View3D = true;
                this.Chart_Main_DataSeries.RenderAs = RenderAs.Pie;

                Int32 sum = datas.Sum(x => x.Value);
                foreach (KeyValueData<String, Int32> item in datas)
                {
                    DataPoint point = new DataPoint();
                    point.YValue = item.Value;
                    point.AxisXLabel = item.Key.ToString();
                    point.LabelText = item.Key + ":" + item.Value + " (" + ((float)item.Value / (float)sum).ToString("p") + ")";
                    point.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value / (float)sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(point);

                    allNumbers.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }

            StringBuilder lengres = new StringBuilder();
            lengres.Append("号码从热到冷排序：");
            // This uses _datas rather than datas, so the hot-to-cold line keeps the server's order
            // whichever sort is chosen.
            lengres.Append(this._datas.Select(x => x.Key).ToSplitString(" "));
            this.TextEditor_Result.Text = lengres.ToString() + allNumbers.ToString();
        }

        private void Button_Setting_Click(Object sender, RoutedEventArgs e)
        {
            // With no known count, nothing has loaded yet, so there are no settings to edit.
            if (!this.DataCount.HasValue) return;

            SJFXSettingWindow window =new SJFXSettingWindow();
            window.Title = "冷热分析设置";
            window.Owner = this.FindOwnerWindow();
            window.Load_LROptData(this.KeyNumbers,this.DataCount);
            Boolean? result = window.ShowDialog();
            if (result == true)
            {
                List<Int32> statNumbers = window.GetKeyNumbers();
                Int32 inputDataCount = window.GetDataCount();
                // The page reloads only when the numbers or the count actually change; the setters
                // then persist both values before the new request.
                if (this.KeyNumbers.ToSplitString(",") != statNumbers.ToSplitString(",") 
                    || inputDataCount != this.DataCount.Value)
                {
                    this.DataCount = inputDataCount;
                    this.KeyNumbers = statNumbers;
                    this.UpdateData();
                }
            }
        }

        private void Button_Sort_Click(Object sender, RoutedEventArgs e)
        {
            // Toggles between 0 and 1 and saves the result, then re-renders the cached data
            // without contacting the server.
            this.SortType = this.SortType == 0 ? 1 : 0;
            this.Button_Sort.Content = this.SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            this.ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
        {
            // Reloads using the current settings.
            this.UpdateData();
        }
    }
}
