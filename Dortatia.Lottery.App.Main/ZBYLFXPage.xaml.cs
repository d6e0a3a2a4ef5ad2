/*
 * Shows how many draws each number of the selected norm has been missing, as a column chart plus a
 * text summary with the average. UpdateData makes sure a norm is set, through the settings dialog
 * if needed, then sends the request. ResponseServer parses the reply into _datas and calls
 * ShowView, which renders it in the persisted sort order. Norm and SortType are read lazily from
 * the session settings under this page's element name and written back on change. The request
 * carries only the norm, so there is no draw count here.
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
    public partial class ZBYLFXPage : UserControl, IPage
    {
        #region 设置扩展存储
        /// <summary>
        /// Key of this page's settings section, keeping its values apart from the hot/cold page's
        /// identically named keys.
        /// </summary>
        const string SettingElementName = "ZBYLFXPage";
        /// <summary>
        /// (number, missing count) pairs in the order the server sent them; null until the first
        /// successful reply.
        /// </summary>
        List<KeyValueData<string, int>> _datas;
        string _norm;
        int? _sortType;


        public ZBYLFXPage()
        {
            InitializeComponent();
            this.Button_Sort.Content = SortType == 0 ? "按号码遗漏排序" : "按号码大小排序";
            // Starts true so the first Loaded event fetches; UpdateData clears it.
            NeedUpdate = true;
            this.Loaded += ZBYLFXPage_Loaded;
        }

        void ZBYLFXPage_Loaded(object sender, RoutedEventArgs e)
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
                // Only a non-null result is cached; an empty string is cached but still treated as
                // unset by UpdateData.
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

        public int SortType
        {
            get
            {
                if (_sortType == null)
                {
                    // 0 keeps the server's order, 1 sorts by number; defaults to 0.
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
                // Stores a preselected norm through the Norm setter before the dialog opens: the
                // second entry of the first NormList that has at least two entries.
                GetDefaultSetting();

                SJFXSettingWindow win = new SJFXSettingWindow();
                win.Title = "指标遗漏分析设置";
                win.Owner = this.FindOwnerWindow();
                win.Load_ZBYLOptData(Norm);

                // No re-entry here: whatever the dialog returns, execution continues to the
                // request below with the resulting norm.
                if (true == win.ShowDialog())
                {
                    string name = win.GetNormName();
                    if (Norm != name)
                    {
                        Norm = name;
                    }
                }
                else
                {
                    // On cancel the empty norm is stored, so the next UpdateData shows the dialog
                    // again.
                    Norm = string.Empty;
                }
            }

            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetNormYiLouData(
                Norm,
                new PostRequestCallBackInfo(ResponseServer));
        }

        void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            // Hidden until parsing succeeds; code -1 places a refresh overlay that calls
            // UpdateData to retry.
            Grid_Chart.Visibility = Visibility.Collapsed;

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
                // The server's norm replaces the local one and is persisted.
                Norm = norm;
            }
            TextBlock_Title.Text = Norm + "-遗漏分析";
            Button_Setting.ToolTip = TextBlock_Title.Text;

            List<KeyValueData<string, int>> listdata = new List<KeyValueData<string, int>>();
            // Entries look like "5:14", meaning number 5 has been missing for 14 draws.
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
            StringBuilder sbAna = new StringBuilder("\n号码遗漏详情：");

            List<KeyValueData<string, int>> list = _datas;
            if (SortType == 1)
            {
                //尝试按大小排序
                try
                {
                    // ToList stays inside the try because the deferred sort only throws on
                    // enumeration; non-numeric keys then fall back to string order.
                    list = _datas.OrderBy(x => Convert.ToInt32(x.Key)).ToList();
                }
                catch
                {
                    list = _datas.OrderBy(x => x.Key).ToList();
                }
            }

            // Always a column chart, whatever the number of entries.
            foreach (var item in list)
            {
                Visifire.Charts.DataPoint dp = new Visifire.Charts.DataPoint();
                dp.YValue = item.Value;
                dp.AxisXLabel = item.Key;
                dp.ToolTipText = "号码 " + item.Key + " 遗漏 " + item.Value + "期";
                this.Chart_Main_DataSeries.DataPoints.Add(dp);

                sbAna.Append(item.Key).Append(":").Append(item.Value).Append(" ");
            }

            var sb = new StringBuilder();
            sb.Append("平均遗漏值：");
            // Sum over count, rounded with Math.Round's default to-even rule: missing values 3, 4,
            // 5, 13 give 25 / 4 = 6.25 → 6, and 12.5 would give 12; an empty list gives 0 / 0 =
            // NaN, shown as text.
            sb.Append(Math.Round((double)list.Sum(x => x.Value) / (double)list.Count));

            sb.Append("\n号码遗漏从大到小排序：");
            // Keys in the server's order, whatever sort mode is on screen.
            sb.Append(_datas.Select(x => x.Key).ToSplitString(" "));
            TextEditor_Result.Text = sb.ToString()+sbAna.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // Opens without any precondition and fetches again only when the chosen name differs
            // from the current one.
            SJFXSettingWindow win = new SJFXSettingWindow();
            win.Title = "指标遗漏分析设置";
            win.Owner = this.FindOwnerWindow();
            win.Load_ZBYLOptData(Norm);
            if (true == win.ShowDialog())
            {
                string name = win.GetNormName();
                if (Norm != name)
                {
                    Norm = name;
                    UpdateData();
                }
            }
        }

        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Flips and persists the mode, then re-renders the cached data without a request.
            SortType = SortType == 0 ? 1 : 0;
            Button_Sort.Content = SortType == 0 ? "按号码遗漏排序" : "按号码大小排序";
            ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// 设置默认的规则
        /// </summary>
        private string GetDefaultSetting()
        {
            string settingNorm = string.Empty;

            if (CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames != null)
            {
                foreach (JToken item in CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames["Norms"])
                {
                    int t = 1;
                    foreach (var normItem in item["NormList"])
                    {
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
        #endregion
    }
}
