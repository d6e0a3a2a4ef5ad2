/*
 * Fetches per-number occurrence counts for the selected key numbers over the last DataCount draws,
 * then shows them as a chart plus a text summary. The key numbers, draw count and sort mode are
 * lazily read from, and written back to, the session settings under one element name. The first
 * Loaded event calls UpdateData. Its callback, ResponseServer, parses the reply into _datas and
 * calls ShowView. The sort button redraws from the cached _datas without a request, while the
 * settings dialog and the refresh click request data again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZalvaNex.Controls;
namespace Dortatia.Lottery.App
{
    /// <summary>
    /// LRFXPage.xaml 的交互逻辑
    /// </summary>
    public partial class LRFXPage : UserControl,IPage
    {
        /// <summary>
        /// Element name under which all three persisted values of this page are stored in the
        /// session settings.
        /// </summary>
        private const string SettingElementName = "LRFXPage";
        /// <summary>
        /// Parsed key/count pairs in the order the server sent them; ShowView reads it and never
        /// reorders it in place.
        /// </summary>
        private List<KeyValueData<string,int>> _datas;

        private List<int> _keyNumbers;
        public List<int> KeyNumbers
        {
           get
            {
                // A null result from settings is not cached, so settings are read again on the
                // next get.
                if (_keyNumbers == null)
                {
                    _keyNumbers = CoreApp.CurApp.CurSession.Settings.GetIntValues("KeyNumbers", SettingElementName);
                }
                return _keyNumbers;
            }
           private set
           {
               _keyNumbers = value;
               // Assigning null deletes the stored entry instead of writing an empty list.
               if (_keyNumbers != null)
               {
                   CoreApp.CurApp.CurSession.Settings.SetValues("KeyNumbers", _keyNumbers, SettingElementName);
               }
               else
               {
                   CoreApp.CurApp.CurSession.Settings.RemoveValue("KeyNumbers", SettingElementName);
               } 
           }
        }

        private int? _dataCount;
        public int? DataCount
        {
            get
            {
                // -1 marks an absent setting; the field then stays null and settings are read
                // again on every get until a value exists.
                if(!_dataCount.HasValue)
                {
                    int data = CoreApp.CurApp.CurSession.Settings.GetIntValue("DataCount", -1, SettingElementName);
                    if(data != -1)
                    {
                        _dataCount = data;
                    }
                }
                return _dataCount;
            }
            private set
            {
                // Skips the settings write when the value is unchanged.
                if (_dataCount == value)
                    return;
                _dataCount = value;
                if (_dataCount.HasValue)
                {
                    CoreApp.CurApp.CurSession.Settings.SetValue("DataCount", _dataCount.Value, SettingElementName);
                }
                else
                {
                    CoreApp.CurApp.CurSession.Settings.RemoveValue("DataCount", SettingElementName);
                }
            }
        }

        private int? _sortType;

        public int SortType
         {
            get
            {
                if (!_sortType.HasValue)
                {
                    // Defaults to 0, which keeps server order; 1 makes ShowView sort by key.
                    _sortType = CoreApp.CurApp.CurSession.Settings.GetIntValue("SortType", 0, SettingElementName);
                }
                return _sortType.Value;
            }
            private set 
            {
                if (_sortType == value)
                    return;
                _sortType = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("SortType",_sortType.Value, SettingElementName);
            }
        }

        public bool NeedUpdate
        {
            set;
            get;
        }

        public LRFXPage()
        {
            InitializeComponent();
            // Caption is picked from the persisted sort mode with the same mapping
            // Button_Sort_Click uses.
            Button_Sort.Content = SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            // Makes the first Loaded event fetch data; later Loaded events fetch only if
            // NeedUpdate is set true again.
            NeedUpdate = true;
            this.Loaded+=new RoutedEventHandler(LRFXPage_Loaded); 
        }

        void LRFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NeedUpdate)
            {
                UpdateData();
            }
        }

        public void UpdateData()
        {
            // Cleared before the request so that another Loaded event does not send a second
            // request.
            NeedUpdate = false;
            ProgressIndicatorMain.IsIndicating = true;
            // KeyNumbers and DataCount may still be null on first run; the reply supplies the
            // values that are then stored.
            CoreApp.CurApp.RequestServer_GetLengReData(KeyNumbers, DataCount, new PostRequestCallBackInfo(ResponseServer));
        }

        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            Grid_Chart.Visibility = Visibility.Hidden;
            // -1 means the request itself failed: a refresh panel is shown with UpdateData as its
            // retry and the chart stays hidden.
            if (result.Code == -1)
            {
                RefreshPart.LoadRefreshPart(Grid_Root, UpdateData);
                return;
            }
            // Any other non-success code leaves the chart hidden with no message.
            if (result.Data.Code != ResponseCode.验证通过)
                return;
            List<int> keyNumbers = result.Data.Data.GetIntListValue("KeyNumbers");
            // Lists are compared as comma-joined strings so settings are rewritten only when the
            // server's key numbers differ from the local ones.
            if (KeyNumbers == null || KeyNumbers.ToSplitString(",") != keyNumbers.ToSplitString(","))
            {
                KeyNumbers = keyNumbers;
            }
            // The server value always replaces the local count; .Value throws if the reply has no
            // DataCount.
            DataCount = result.Data.Data.GetIntValue("DataCount").Value;
            TextBlock_Title.Text=result.Data.Data.GetValue("KeyNumberNames", null)+"近"+DataCount.ToString()+"期数据-冷热分析";
            Button_Setting.ToolTip = TextBlock_Title.Text;
            List<KeyValueData<string, int>> nDatas = new List<KeyValueData<string, int>>();
            var datas = result.Data.Data.GetStringListValue("AnalysisData", ',');
            foreach (var data in datas)
            {
                // Each entry has the form key:count, e.g. "07:12" becomes key "07" with count 12.
                string[] dataStringArray = data.Split(new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
                var keyValue = new KeyValueData<string,int>(dataStringArray[0], Convert.ToInt32(dataStringArray[1]));
                nDatas.Add(keyValue);
            }
            _datas = nDatas;
            ShowView();
            Grid_Chart.Visibility = Visibility.Visible;
        }

        private void ShowView()
        {
            if (_datas == null)
                return;
            
            Chart_Main_DataSeries.DataPoints.Clear();
            List<KeyValueData<string, int>> nDatas=_datas;
            // Sort mode 1 orders keys numerically; if any key is not an integer, Convert throws
            // inside ToList and the code falls back to string order. Example: keys "3","12" give
            // 3,12 numerically but "12","3" as strings.
            if(SortType==1)
            {
                try
                {
                    nDatas = nDatas.OrderBy(x => Convert.ToInt32(x.Key)).ToList();
                }
                catch
                {
                    nDatas = nDatas.OrderBy(x => x.Key).ToList();
                }
            }
            StringBuilder datastring = new StringBuilder("\n号码冷热详情：");
            // More than 20 entries are drawn as flat columns; 20 or fewer as a 3D pie whose slices
            // also carry text labels.
            if(nDatas.Count>20)
            {
                Chart_Main.View3D = false;
                Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Column;
                var sum=nDatas.Sum(x=>x.Value);
                foreach (var data in nDatas)
                {
                    Visifire.Charts.DataPoint dataPoint = new Visifire.Charts.DataPoint();
                    dataPoint.YValue = data.Value;
                    dataPoint.AxisXLabel = data.Key.ToString();
                    // Share is count over the total of all counts, e.g. 5 of 40 gives 12.5%
                    // formatted with "p".
                    dataPoint.ToolTipText = "号码 " + data.Key + " 出现 " + data.Value + "次，占比 " + ((float)data.Value / (float)sum).ToString("p");
                    Chart_Main_DataSeries.DataPoints.Add(dataPoint);
                    datastring.Append(data.Key).Append(":").Append(data.Value).Append(" ");
                }
            }
            else
            {
                Chart_Main.View3D = true;
                Chart_Main_DataSeries.RenderAs = Visifire.Charts.RenderAs.Pie;
                var sum = nDatas.Sum(x => x.Value);
                foreach (var data in nDatas)
                {
                    Visifire.Charts.DataPoint dataPoint = new Visifire.Charts.DataPoint();
                    dataPoint.YValue = data.Value;
                    dataPoint.AxisXLabel = data.Key.ToString();
                    dataPoint.LabelText = data.Key + ":" + data.Value + " (" + ((float)data.Value / (float)sum).ToString("p") + ")";
                    dataPoint.ToolTipText = "号码 " + data.Key + " 出现 " + data.Value + "次，占比 " + ((float)data.Value / (float)sum).ToString("p");
                    Chart_Main_DataSeries.DataPoints.Add(dataPoint);
                    datastring.Append(data.Key).Append(":").Append(data.Value).Append(" ");
                }
            }
            StringBuilder _sb = new StringBuilder();
            // Built from _datas, not nDatas, so this line keeps server order whatever the sort
            // mode.
            _sb.Append("号码从热到冷排序：").Append(_datas.Select(x=>x.Key).ToSplitString(" "));
            TextEditor_Result.Text = _sb.ToString() + datastring.ToString();
        }

        private void Button_Setting_Click(object sender, RoutedEventArgs e)
        {
            // Settings stay closed until a DataCount is known from settings or a reply.
            if (!DataCount.HasValue)
                return;
            SJFXSettingWindow window = new SJFXSettingWindow();
            window.Title = "冷热分析设置";
            window.Owner = this.FindOwnerWindow();
            window.LoadPart_NumberPosition(KeyNumbers, DataCount);
            var result = window.ShowDialog();
            if(result==true)
            {
                List<int> nKeyNumbers = window.GetKeyNumbers();
                int nDataCount = window.GetDataCount();
                // A new request is made only if the key numbers or the count actually changed.
                if (KeyNumbers.ToSplitString(",") != nKeyNumbers.ToSplitString(",") || nDataCount != DataCount.Value)
                {
                    DataCount = nDataCount;
                    KeyNumbers = nKeyNumbers;
                    UpdateData();
                }
            }
        }

        private void Button_Sort_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between 0 and 1, persists it, and redraws from cached data without
            // contacting the server.
            SortType = SortType == 0 ? 1 : 0;
            Button_Sort.Content = SortType == 0 ? "按号码冷热排序" : "按号码大小排序";
            ShowView();
        }

        private void RefreshPart_Main_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Manual retry that sends the same request again with the current settings.
            UpdateData();
        }
    }
}
