/*
 * Shows a bar chart and a text summary of per-number values fetched from the server for a chosen
 * norm. UpdateData sends the request, and ResponseServer parses the reply into _datas, then calls
 * ShowView to draw it. Norm and SortType are read lazily from the session settings and written
 * back whenever they change, so they persist between sessions. The settings dialog and the sort
 * button change these values: a new norm triggers a new request, while a new sort order only
 * redraws the existing data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dortatia;
using ZalvaNex.Controls;
namespace Dortatia.Lottery.App
{
    public partial class ZBYLFXPage : UserControl, IPage
    {
        const string SettingElementName = "ZBYLFXPage";
        
        public ZBYLFXPage()
        {
            InitializeComponent();
            // Reading SortType loads the saved value, so the caption matches the persisted order.
            Button_Sort.Content = (SortType == 0 ? "按号码遗漏排序" : "按号码大小排序");
            NeedUpdate = true;            
            Loaded += ZBYLFXPage_Loaded; 
        }

        private void ZBYLFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NeedUpdate) { UpdateData(); }            
        }
 
        public string Norm
        {
            get
            {
                // A null result is not cached, so settings are read again on every access until a
                // value is found.
                if (_norm == null) { _norm = CoreApp.CurApp.CurSession.Settings.GetValue("Norm", SettingElementName); }
                return _norm;
            }
            private set
            {
                if (_norm == value) { return; }
                _norm = value;
                // Assigning null removes the stored key instead of saving an empty value.
                if (_norm != null) { CoreApp.CurApp.CurSession.Settings.SetValue("Norm", _norm, SettingElementName); }
                else { CoreApp.CurApp.CurSession.Settings.RemoveValue("Norm", SettingElementName); }
            }
        }string _norm;
        public int SortType
        {
            get
            {
                // The nullable backing field means settings are read only on first access; the
                // default is 0.
                if (_sortType == null) {_sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, SettingElementName); }
                    return _sortType.Value;
            }
            private set
            {
                if (_sortType == value) { return; }
                _sortType = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("SortType", _sortType.Value, SettingElementName);
            }
        }int? _sortType;
        List<KeyValueData<string, int>> _datas;
        public bool NeedUpdate { get; set; }
        public void UpdateData()
        {         
            // This is cleared before the request, so a later Loaded event does not send a second
            // request.
            NeedUpdate = false;
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetNormYiLouData(Norm, new PostRequestCallBackInfo(this.ResponseServer));
        }
        void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            Grid_Chart.Visibility = Visibility.Collapsed;
            // A -1 code installs a refresh part in Grid_Root with UpdateData as its retry action;
            // the chart stays hidden.
            if (result.Code == -1) {  RefreshPart.LoadRefreshPart(Grid_Root, new Action(UpdateData)); return; }
            if (result.Data.Code != ResponseCode.Success) { return; }
            string norm = result.Data.Data.GetValue("Norm", (string)null);
            // The norm the server answered with replaces and persists the local one.
            if (Norm != norm) { Norm = norm; }
            TextBlock_Title.Text = Norm + "-遗漏分析";
            Button_Setting.ToolTip = TextBlock_Title.Text;
            var datas = new List<KeyValueData<string, int>>();
            foreach (string item in result.Data.Data.GetStringListValue("AnalysisData", ','))
            {
                // An entry such as "07:12" becomes key "07" with value 12.
                string[] kv = item.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                KeyValueData<string, int> m = new KeyValueData<string, int>(kv[0], Convert.ToInt32(kv[1]));
                datas.Add(m);
            }
            _datas = datas;
            ShowView();
            Grid_Chart.Visibility = Visibility.Visible;         
        }
        void ShowView()
        {
            if (_datas == null) { return; }
            Chart_Main_DataSeries.DataPoints.Clear();
            var sb = new System.Text.StringBuilder("\n号码遗漏详情：");
            IEnumerable<KeyValueData<string, int>> sources = _datas;
            // SortType 1 orders by number; any other value keeps the server's order.
            if (SortType == 1)
            {
                // If any key is not an integer, Convert throws inside ToList, and the catch sorts
                // by string instead. For example, keys "10" and "2" sort as 2, 10 numerically but
                // as "10", "2" as text.
                try { sources = _datas.OrderBy(x => Convert.ToInt32(x.Key)).ToList(); }
                catch { sources = _datas.OrderBy(x => x.Key).ToList(); }
            } 
            foreach (var item in sources)
            {
                var dp = new Visifire.Charts.DataPoint();
                dp.YValue = item.Value;
                dp.AxisXLabel = item.Key;
                dp.ToolTipText = "号码 " + item.Key + " 遗漏 " + item.Value + "期";
                Chart_Main_DataSeries.DataPoints.Add(dp);
                sb.Append(item.Key).Append(":").Append(item.Value).Append(" ");
            } 
            var sb2 = new System.Text.StringBuilder();
            sb2.Append("平均遗漏值：");
            // With no entries this is 0/0, which gives NaN in double arithmetic.
            sb2.Append(Math.Round(((double)sources.Sum(x => x.Value) / (double)sources.Count())));
            sb2.Append("\n号码遗漏从大到小排序：").Append(_datas.Select(x => x.Key).ToSplitString(" "));
            TextEditor_Result.Text = sb2.ToString()+ sb.ToString();
        }
        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            var win = new SJFXSettingWindow();
            win.Title = "指标遗漏分析设置";
            win.Owner = this.FindOwnerWindow();
            win.LoadPart_Norm(Norm);
            // ShowDialog returns a nullable bool, and only an explicit true is acted on.
            if (win.ShowDialog() == true)
            {
                string normName = win.GetNormName();
                if (Norm != normName)
                {
                    Norm = normName;  UpdateData();
                }
            }
        }
        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // This toggles between 0 and 1; any other stored value becomes 0.
            SortType = SortType != 0 ? 0 : 1;
            Button_Sort.Content = (SortType == 0 ? "按号码遗漏排序" : "按号码大小排序");
            ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateData();
        }
    }
}
