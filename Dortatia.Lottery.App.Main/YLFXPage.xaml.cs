/*
 * Displays an omission analysis: it asks the server how many draws each chosen number has gone
 * unseen, plots the counts and writes a text summary with the average. UpdateData starts the
 * request, and ResponseServer parses the reply into _datas. ShowView renders _datas in server
 * order or number order. The chosen numbers and the sort order are cached in fields and persisted
 * in session settings under this page's element name. A request with code -1 swaps in a
 * RefreshPart that retries on click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using ZalvaNex.Controls;
using Visifire.Charts;


namespace Dortatia.Lottery.App
{
    public partial class YLFXPage : UserControl, IPage
    {
        private const string SettingElementName = "YLFXPage";

        public YLFXPage()
        {
            InitializeComponent();

            this.Button_Sort.Content = (this.SortType == 0) ? "按号码遗漏排序" : "按号码大小排序";
            // The first Loaded event fetches data. Later Loaded events refetch only if NeedUpdate
            // is set back to true.
            this.NeedUpdate = true;
            this.Loaded += YLFXPage_Loaded;
        }

        private void YLFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.NeedUpdate) this.UpdateData();
        }

        /// <summary>
        /// Pairs of number label and omission count, in the order the server sent them. This stays
        /// null until the first good reply.
        /// </summary>
        private List<KeyValueData<string, int>> _datas;

        private List<int> _keyNumbers;
        public List<int> KeyNumbers
        {
            get
            {
                // Read from settings on first access. A null result is read again on the next
                // access.
                if (this._keyNumbers == null)
                {
                    this._keyNumbers = CoreApp.CurApp.CurSession.Settings.GetIntValues("KeyNumbers", SettingElementName);
                }

                return this._keyNumbers;
            }
            private set
            {
                this._keyNumbers = value;

                // Assigning null removes the stored entry instead of saving an empty list.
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

        private int? _sortType;
        public int SortType
        {
            get
            {
                if (this._sortType == null)
                {
                    this._sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, SettingElementName);
                }

                return this._sortType.Value;
            }
            private set
            {
                if (this._sortType == value) return;

                this._sortType = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("SortType", this._sortType.Value, SettingElementName);
            }
        }

        public bool NeedUpdate { get; set; }

        public void UpdateData()
        {
            // Cleared before the request, so a Loaded event during the wait does not start a
            // second request.
            this.NeedUpdate = false;
            this.ProgressIndicatorMain.IsIndicating = true;

            CoreApp.CurApp.RequestServer_GetYiLouData(this.KeyNumbers, new PostRequestCallBackInfo(ResponseServer, null));
        }

        private void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            this.Grid_Chart.Visibility = Visibility.Collapsed;

            // Code -1 means the request failed. The chart stays hidden, and clicking the
            // placeholder calls UpdateData again.
            if (result.Code == -1)
            {
                // 刷新
                RefreshPart.LoadRefreshPart(this.Grid_Root, this.UpdateData);
                return;
            }

            if (result.Data.Code != ResponseCode.Success) return;

            List<int> keyNumbers = result.Data.Data.GetIntListValue("KeyNumbers");
            // The server's list replaces the local one when the two differ as comma-joined text,
            // so the saved setting follows the reply.
            if (this.KeyNumbers == null || this.KeyNumbers.ToSplitString(",") != keyNumbers.ToSplitString(","))
            {
                this.KeyNumbers = keyNumbers;
            }

            this.TextBlock_Title.Text = result.Data.Data.GetValue("KeyNumberNames") + "-遗漏分析";
            this.Button_Setting.ToolTip = this.TextBlock_Title.Text;

            List<KeyValueData<string, int>> datas = new List<KeyValueData<string, int>>();
            foreach (var item in result.Data.Data.GetStringListValue("AnalysisData"))
            {
                // Each item is "number:count". For "07:12" the key is "07" and the value is 12.
                var arr = item.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

                KeyValueData<string, int> kvData = new KeyValueData<string, int>(arr[0], Convert.ToInt32(arr[1]));
                datas.Add(kvData);
            }
            this._datas = datas;

            this.ShowView();
            this.Grid_Chart.Visibility = Visibility.Visible;
        }

        private void ShowView()
        {
            if (this._datas == null) return;

            this.Chart_Main_DataSeries.DataPoints.Clear();

            StringBuilder sb = new StringBuilder("\n号码遗漏详情：");
            List<KeyValueData<string, int>> datas = this._datas;
            // Sort type 1 orders by numeric key. If any key is not an integer, ToList runs the
            // conversion inside the try, it throws, and the keys are sorted as strings instead.
            // Sort type 0 keeps the server order.
            if (this.SortType == 1)
            {
                try
                {
                    datas = this._datas.OrderBy(x => Convert.ToInt32(x.Key)).ToList();
                }
                catch
                {
                    datas = this._datas.OrderBy(x => x.Key).ToList();
                }
            }

            foreach (var kvData in datas)
            {
                DataPoint dp = new DataPoint();
                dp.YValue = kvData.Value;
                dp.AxisXLabel = kvData.Key.ToString();
                dp.ToolTipText = "号码 " + kvData.Key + " 遗漏 " + kvData.Value + "期";
                this.Chart_Main_DataSeries.DataPoints.Add(dp);

                sb.Append(kvData.Key).Append(":").Append(kvData.Value).Append(" ");
            }

            StringBuilder sb1 = new StringBuilder();
            sb1.Append("平均遗漏值：");
            // Rounds the mean to the nearest whole number. For counts 3, 4 and 6 the mean is 13/3
            // ≈ 4.33, shown as 4.
            sb1.Append(Math.Round((double)datas.Sum(x => x.Value) / datas.Count));
            // Uses _datas, not the sorted copy, so this line keeps the server order whichever sort
            // is chosen.
            sb1.Append("\n号码遗漏从大到小排序：").Append(this._datas.Select(x => x.Key).ToSplitString(" "));

            this.TextEditor_Result.Text = sb1.ToString() + sb.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            SJFXSettingWindow setting = new SJFXSettingWindow();
            setting.Title = "遗漏分析设置";
            setting.Owner = this.FindOwnerWindow();
            setting.Load_YLFXOptData(this.KeyNumbers);

            if (setting.ShowDialog() == true)
            {
                var myKeyNumbers = setting.GetKeyNumbers();
                if (this.KeyNumbers.ToSplitString(",") != myKeyNumbers.ToSplitString(","))
                {
                    this.KeyNumbers = myKeyNumbers;
                    UpdateData();
                }
            }
        }

        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Re-renders from the cached _datas without a new request.
            this.SortType = (this.SortType == 0) ? 1 : 0;
            this.Button_Sort.Content = (this.SortType == 0) ? "按号码遗漏排序" : "按号码大小排序";

            ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateData();
        }
    }
}
