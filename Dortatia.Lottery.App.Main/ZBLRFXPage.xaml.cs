/*
 * Shows how often each number of a selected norm appeared over a chosen number of recent draws, as
 * a chart plus a text summary. UpdateData first makes sure a norm and a draw count are set, taking
 * them from saved settings, the service's defaults or the settings dialog. It then turns on the
 * progress indicator and sends the request. ResponseServer parses the reply into _datas and calls
 * ShowView, which renders it in the current sort order. Norm, DataCount and SortType load lazily
 * from the session settings under this page's element name and write back on every change, so
 * choices carry over to the next session.
 */
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;
using Newtonsoft.Json.Linq;
using Dortatia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Dortatia.Lottery.App
{
    public partial class ZBLRFXPage : UserControl, IPage
    {
        #region 设置扩展存储
        /// <summary>
        /// Key of this page's settings section, so its "Norm", "DataCount" and "SortType" values
        /// are kept apart from the same keys stored by other pages.
        /// </summary>
        const string SettingElementName = "ZBLRFXPage";
        /// <summary>
        /// Parsed reply as (number, count) pairs in the order the server sent them; null until the
        /// first successful response, which makes ShowView return without drawing before that.
        /// </summary>
        List<KeyValueData<string, int>> _datas;
        string _norm;
        int? _dataCount;
        int? _sortType;

        public ZBLRFXPage()
        {
            InitializeComponent();
            // The label names the current sort mode, so it is set after InitializeComponent from
            // the persisted SortType.
            this.Button_Sort.Content = SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            // Starts true so the first Loaded event fetches data; UpdateData clears it, so later
            // Loaded events don't fetch again unless a caller sets it back.
            NeedUpdate = true;
            this.Loaded += ZBLRFXPage_Loaded;
        }

        void ZBLRFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NeedUpdate)
            {
                UpdateData();
            }
        }

        public string Norm
        {
            get
            {
                // Only a non-null result is cached, so while nothing is saved the settings are
                // read again on each access.
                if (_norm == null)
                {
                    _norm = CoreApp.CurApp.CurSession.Settings.GetValue("Norm", SettingElementName);
                }
                return _norm;
            }
            private set
            {
                if (_norm != value)
                {
                    _norm = value;
                    // Null removes the stored key, but an empty string is stored, and an empty
                    // norm still counts as unset in UpdateData, which then reopens the dialog.
                    if (_norm != null)
                    {
                        CoreApp.CurApp.CurSession.Settings.SetValue("Norm", _norm, SettingElementName);
                    }
                    else
                    {
                        CoreApp.CurApp.CurSession.Settings.RemoveValue("Norm", SettingElementName);
                    }
                }
            }
        }

        public int? DataCount
        {
            get
            {
                if (_dataCount == null)
                {
                    int savedValue = CoreApp.CurApp.CurSession.Settings.GetIntValue("DataCount", -1, SettingElementName);
                    // -1 is the "not saved" marker, so a stored -1 leaves DataCount null.
                    if (savedValue != -1)
                    {
                        _dataCount = savedValue;
                    }
                }
                return _dataCount;
            }
            private set
            {
                if (_dataCount != value)
                {
                    _dataCount = value;
                    if (_dataCount != null)
                    {
                        CoreApp.CurApp.CurSession.Settings.SetValue("DataCount", _dataCount.Value, SettingElementName);
                    }
                    else
                    {
                        CoreApp.CurApp.CurSession.Settings.RemoveValue("DataCount", SettingElementName);
                    }
                }
            }
        }

        /// <summary>
        /// 0 keeps the server's order and 1 sorts by number; it defaults to 0 and, unlike the other
        /// two settings, is never null once read.
        /// </summary>
        public int SortType
        {
            get
            {
                if (_sortType == null)
                {
                    _sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, SettingElementName);
                }
                return _sortType.Value;
            }
            private set
            {
                if (_sortType != value)
                {
                    _sortType = value;
                    CoreApp.CurApp.CurSession.Settings.SetValue("SortType", _sortType.Value, SettingElementName);
                }
            }
        }
        #endregion

        #region IPage Members

        public bool NeedUpdate { get; set; }

        public void UpdateData()
        {
            NeedUpdate = false;//立即更新
            //如果还未设置，要求弹出设置窗口
            if (string.IsNullOrWhiteSpace(Norm))
            {
                // Seeds the draw count with the first entry of LengReAllDataCount when none is
                // saved, so the dialog opens with a value.
                if (DataCount == null && CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount != null)
                {
                    DataCount = CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount[0];
                }

                // Stores a preselected norm through the Norm setter (so it is persisted) before
                // the dialog opens.
                GetDefaultSetting();

                SJFXSettingWindow win = new SJFXSettingWindow();
                win.Title = "指标冷热分析设置";
                win.Owner = this.FindOwnerWindow();
                win.Load_ZBLROptData(Norm, DataCount);
                if (true == win.ShowDialog())
                {
                    string name = win.GetNormName();
                    int dataCount = win.GetDataCount();

                    // Re-enters only when the dialog changed something; the new values are stored
                    // first, so the nested call finds a non-empty norm and goes straight to the
                    // request.
                    if (Norm != name || dataCount != DataCount)
                    {
                        DataCount = dataCount;
                        Norm = name;
                        UpdateData();
                    }
                }
                else
                {
                    // On cancel the draw count falls back to the service's first default, when it
                    // has one, and the norm becomes empty, so the next UpdateData opens the dialog
                    // again; no request is sent.
                    if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount != null)
                        DataCount = CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount[0];
                    Norm = string.Empty;
                    return;
                }
            }

            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetNormLengReData(
                Norm,
                DataCount,
                new PostRequestCallBackInfo(ResponseServer));
        }
        /// <summary>
        /// 设置默认的规则
        /// </summary>
        private string GetDefaultSetting()
        {
            // Returns the chosen name, or an empty string when AllNormNames is null or no NormList
            // has two entries; in that case Norm is left unchanged.
            string settingNorm = string.Empty;

            if (CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames != null)
            {
                foreach (JToken item in CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames["Norms"])
                {
                    int t = 1;
                    foreach (var normItem in item["NormList"])
                    {
                        // t counts from 1, so the second entry of the first list long enough is
                        // taken, e.g. NormList ["A","B","C"] yields "B".
                        if (t == 2)
                        {
                            Norm = normItem.ToString();
                            settingNorm = Norm;
                            return settingNorm;
                        }
                        t++;
                    }
                }
            }
            return settingNorm;
        }
        void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            // The chart becomes visible again only after parsing succeeds, so a failed or rejected
            // reply leaves it hidden.
            Grid_Chart.Visibility = Visibility.Collapsed;

            // Code -1 marks a failed request: a refresh overlay is placed on Grid_Root with
            // UpdateData as its retry action.
            if (result.Code == -1)
            {
                RefreshPart.LoadRefreshPart(Grid_Root, UpdateData);
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                return;
            }

            //加载数据
            string norm = result.Data.Data.GetValue("Norm", (string)null);
            if (Norm != norm)
            {
                Norm = norm;
            }

            DataCount = result.Data.Data.GetIntValue("DataCount", (int?)null).Value;
            // Example: norm "X" with 30 draws gives the title "X近30期数据-冷热分析", which also becomes
            // the button's tooltip.
            TextBlock_Title.Text = Norm + "近" + DataCount + "期数据-冷热分析";
            Button_Setting.ToolTip = TextBlock_Title.Text;

            List<KeyValueData<string, int>> listdata = new List<KeyValueData<string, int>>();
            // AnalysisData is a comma-separated list of "number:count" entries, e.g. "07:12,3:9"
            // becomes ("07", 12) and ("3", 9).
            foreach (string info in result.Data.Data.GetStringListValue("AnalysisData", ','))
            {
                string[] temp = info.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                KeyValueData<string, int> data = new KeyValueData<string, int>(temp[0], Convert.ToInt32(temp[1]));

                listdata.Add(data);
            }
            _datas = listdata;
            ShowView();

            Grid_Chart.Visibility = Visibility.Visible;
        }

        void ShowView()
        {
            if (_datas == null) //无数据时无效
            {
                return;
            }
            //更新视图
            this.Chart_Main_DataSeries.DataPoints.Clear();

            List<KeyValueData<string, int>> list = _datas;
            if (SortType == 1)
            {
                //尝试按大小排序
                try
                {
                    // ToList sits inside the try because OrderBy is deferred: a non-numeric key
                    // only throws when the sequence is enumerated, and the keys are then ordered
                    // as strings, e.g. "10" before "9".
                    list = _datas.OrderBy(x => Convert.ToInt32(x.Key)).ToList();
                }
                catch
                {
                    list = _datas.OrderBy(x => x.Key).ToList();
                }
            }

            StringBuilder sbAna = new StringBuilder("\n号码冷热详情：");
            // More than 20 numbers are drawn as a flat column chart; 20 or fewer as a 3D pie whose
            // slices also carry a "number:count (share)" label.
            if (list.Count > 20)
            {
                Chart_Main.View3D = false;
                Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Column;
                var sum = list.Sum(x => x.Value);
                foreach (var item in list)
                {
                    Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                    dp.YValue = item.Value;
                    dp.AxisXLabel = item.Key.ToString();
                    // The share is count divided by the total, e.g. 12 of 60 hits shows about 20
                    // %; if every count is zero, the float division gives NaN instead of throwing.
                    dp.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value / sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(dp);

                    sbAna.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }
            else
            {
                Chart_Main.View3D = true;
                Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Pie;
                var sum = list.Sum(x => x.Value);
                foreach (var item in list)
                {
                    Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                    dp.YValue = item.Value;
                    dp.AxisXLabel = item.Key.ToString();
                    dp.LabelText = item.Key + ":" + item.Value + " (" + ((float)item.Value / sum).ToString("p") + ")";
                    dp.ToolTipText = "号码 " + item.Key + " 出现 " + item.Value + "次，占比 " + ((float)item.Value / sum).ToString("p");
                    this.Chart_Main_DataSeries.DataPoints.Add(dp);

                    sbAna.Append(item.Key).Append(":").Append(item.Value).Append(" ");
                }
            }

            var sb = new StringBuilder();
            // The ranking line always lists keys in the server's order, whatever the sort mode;
            // the detail line appended after it follows the order on screen.
            sb.Append("号码从热到冷排序：").Append(_datas.Select(x => x.Key).ToSplitString(" "));
            TextEditor_Result.Text = sb.ToString()+sbAna.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // The dialog needs a draw count to preselect, so it is not opened until one has been
            // saved or seeded.
            if (DataCount == null)
            {
                return;
            }
            SJFXSettingWindow win = new SJFXSettingWindow();
            win.Title = "指标冷热分析设置";
            win.Owner = this.FindOwnerWindow();
            win.Load_ZBLROptData(Norm, DataCount);
            if (true == win.ShowDialog())
            {
                string name = win.GetNormName();
                int dataCount = win.GetDataCount();

                if (Norm != name || dataCount != DataCount)
                {
                    DataCount = dataCount;
                    Norm = name;
                    UpdateData();
                }
            }
        }

        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Flips between 0 and 1, persists the choice and re-renders the cached data without a
            // new request.
            SortType = SortType == 0 ? 1 : 0;
            Button_Sort.Content = SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UpdateData();
        }
        #endregion
    }
}
