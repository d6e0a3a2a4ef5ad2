/*
 * Collects search limits for a named plan and asks the server to optimise it, returning the
 * server's reply in NewPCData with DialogResult true. Eight range limits are kept between sessions
 * as one comma-separated string in the session settings. The constructor splits that string into
 * the editors, and OnClosing writes the editors back in the same order. On Loaded the window
 * requests plan info, which sets the DMSMCount bounds and, when allowed, the data-screen choices;
 * OK validates the selection and sends the optimise request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dortatia;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// FSearchWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FSearchWindow : RGBWindow
    {
        /// <summary>
        /// Element name under which FSearchSetting is stored in the session settings.
        /// </summary>
        const string SettingElementName = "FSearchWindow";
        
        string _planName;
        int _dataCount;
        /// <summary>
        /// Null means not yet read. The getter turns a missing setting into an empty string, so the
        /// settings are read at most once per window.
        /// </summary>
        string _fSearchSetting = null;

        public FSearchWindow()
        {
            InitializeComponent();
        }

        public FSearchWindow(string planName, int dataCount)
            : this()
        {
            _planName = planName;
            _dataCount = dataCount;
            Title = _planName + " 搜索公式";

            // Bounds are set before any values, so the defaults in the else branch pick up the new
            // maxima. With dataCount 50, the three maxima top out at 50 and CurRight may range
            // from -50 to 50.
            NumberEditor_MaxRight_Max.MaxValue = _dataCount;
            NumberEditor_MaxWrong_Max.MaxValue = _dataCount;
            NumberEditor_CurRight_Max.MaxValue = _dataCount;

            NumberEditor_CurRight_Min.MinValue = -_dataCount;

            // A string such as 10,90,0,5,0,5,-3,3 yields eight values in the order OnClosing
            // writes them. An empty or differently sized list resets every editor to its own
            // bounds, and Convert.ToInt32 throws FormatException on a piece that is not an
            // integer.
            List<int> settings = FSearchSetting.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList();
            if (settings.Count == 8)
            {
                NumberEditor_RightRate_Min.Value = settings[0];
                NumberEditor_RightRate_Max.Value = settings[1];
                NumberEditor_MaxRight_Min.Value = settings[2];
                NumberEditor_MaxRight_Max.Value = settings[3];
                NumberEditor_MaxWrong_Min.Value = settings[4];
                NumberEditor_MaxWrong_Max.Value = settings[5];
                NumberEditor_CurRight_Min.Value = settings[6];
                NumberEditor_CurRight_Max.Value = settings[7];
            }
            else
            {
                NumberEditor_RightRate_Min.Value = NumberEditor_RightRate_Min.MinValue;
                NumberEditor_RightRate_Max.Value = NumberEditor_RightRate_Max.MaxValue;
                NumberEditor_MaxRight_Min.Value = NumberEditor_MaxRight_Min.MinValue;
                NumberEditor_MaxRight_Max.Value = NumberEditor_MaxRight_Max.MaxValue;
                NumberEditor_MaxWrong_Min.Value = NumberEditor_MaxWrong_Min.MinValue;
                NumberEditor_MaxWrong_Max.Value = NumberEditor_MaxWrong_Max.MaxValue;
                NumberEditor_CurRight_Min.Value = NumberEditor_CurRight_Min.MinValue;
                NumberEditor_CurRight_Max.Value = NumberEditor_CurRight_Max.MaxValue;
            }

            this.Loaded += FSearchWindow_Loaded;
        }

        public string FSearchSetting
        {
            get
            {
                if (_fSearchSetting == null)
                {
                   _fSearchSetting = CoreApp.CurApp.CurSession.Settings.GetValue("FSearchSetting", SettingElementName);
                   if (_fSearchSetting == null)
                   {
                       _fSearchSetting = "";
                   }
                }
                return _fSearchSetting;
            }
            private set
            {
                // Unchanged values skip the settings write.
                if (_fSearchSetting == value)
                {
                    return;
                }

                _fSearchSetting = value;
                CoreApp.CurApp.CurSession.Settings.SetValue("FSearchSetting", _fSearchSetting, SettingElementName);
            }
        }

        /// <summary>
        /// Set only from a successful optimise response, just before DialogResult closes the
        /// window.
        /// </summary>
        public JToken NewPCData { get; private set; }

        #region Window 事件

        void FSearchWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadUpdate();
        }

        void LoadUpdate()
        {
            // A window built with the parameterless constructor has no plan, so nothing is
            // requested.
            if (String.IsNullOrWhiteSpace(_planName))
            {
                return;
            }

            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetPlanInfo(_planName, new PostRequestCallBackInfo(ResponseServer));
        }

        void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;

            // Unlike the optimise response, both a -1 code and a non-zero server code offer the
            // retry part, passing LoadUpdate to rerun.
            if (result.Code == -1 || result.Data.Code != 0)
            {
                RefreshPart.LoadRefreshPart(Grid_Root, LoadUpdate);
                return;
            }

            int midmiScount = result.Data.Data.GetIntValue("MaxDMSMCount").Value;
            int minMiScount = result.Data.Data.GetIntValue("MinDMSMCount").Value;
            // DMSMCount is bounded by MinDMSMCount and MaxDMSMCount before the server default is
            // applied.
            NumberEditor_DMSMCount.MaxValue = midmiScount;
            NumberEditor_DMSMCount.MinValue = minMiScount;
            NumberEditor_DMSMCount.Value = result.Data.Data.GetIntValue("DefaultDSCount").Value;
            NumberEditor_PlanCycle.Value = result.Data.Data.GetIntValue("DefaultCycle").Value;

            bool canScreen = result.Data.Data.GetBoolValue("CanScreen").Value;
            GroupTitle_DataScreen.Visibility = canScreen ? Visibility.Visible : Visibility.Collapsed;
            if (canScreen)
            {
                List<string> dataDurings = result.Data.Data.GetStringListValue("DataDuring");
                Dictionary<int, string> dicDataDuring = new Dictionary<int, string>(dataDurings.Count);
                foreach (string dataDuring in dataDurings)
                {
                    // Each entry reads as key:label, so 3:A becomes key 3 with label A. Text after
                    // a second colon is dropped, and Dictionary.Add throws ArgumentException on a
                    // repeated key.
                    string[] split = dataDuring.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    dicDataDuring.Add(Convert.ToInt32(split[0]), split[1]);
                }

                List<int> keys = result.Data.Data.GetIntListValue("NowDataDuring");
                // With no current selection from the server, every data range starts selected.
                if ((keys == null) || (keys.Count == 0))
                {
                    keys = dicDataDuring.Keys.ToList();
                }

                NumberSelector_DataScreen.Init(dicDataDuring, keys, true);
            }

            // The main grid appears only after a successful plan-info response.
            Grid_Main.Visibility = Visibility.Visible;
        }

        #endregion

        #region 按钮

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            RequestServer_OptimizePlan();
        }

        void RequestServer_OptimizePlan()
        {
            List<int> dataDurings = NumberSelector_DataScreen.GetSelectedNumbers();
            // A null selection skips both checks and is sent on as null.
            if (dataDurings != null)
            {
                // An empty selection is refused, and so is a DMSMCount above the selection size,
                // for example 5 with only 4 ranges selected.
                if (dataDurings.Count == 0)
                {
                    CoreApp.CurApp.ShowMessage("数据范围不能为空", "");
                    return;
                }
                else if (NumberEditor_DMSMCount.Value > dataDurings.Count)
                {
                    CoreApp.CurApp.ShowMessage("定杀个数不能大于数据筛选的个数：" + dataDurings.Count, "");
                    return;
                }
            }

            ProgressIndicatorMain.IsIndicating = true;
            // The right-rate editors hold percentages and are sent as fractions, so 80 becomes
            // 0.8. The current, maximum-right and maximum-wrong ranges go as raw editor values.
            CoreApp.CurApp.RequestServer_OptimizePlan(_planName
                , (int)NumberEditor_PlanCycle.Value
                , (int)NumberEditor_DMSMCount.Value
                , new DataRange((float)NumberEditor_RightRate_Min.Value / 100.0F, (float)NumberEditor_RightRate_Max.Value / 100.0F)
                , new DataRange((float)(NumberEditor_CurRight_Min.Value), (float)(NumberEditor_CurRight_Max.Value))
                , new DataRange((float)(NumberEditor_MaxRight_Min.Value), (float)(NumberEditor_MaxRight_Max.Value))
                , new DataRange((float)(NumberEditor_MaxWrong_Min.Value), (float)(NumberEditor_MaxWrong_Max.Value))
                , dataDurings
                , new PostRequestCallBackInfo(ResponseServer_OptimizePlan));
        }

        void ResponseServer_OptimizePlan(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;

            if (result.Code == -1 || result.Data.Code != 0)
            {
                // On failure the window stays open with its inputs, and OK can be pressed again.
                return;
            }

            NewPCData = result.Data.Data;

            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Base runs first, so a Closing handler that cancels the close also stops the save.
            base.OnClosing(e);
            if (!e.Cancel)
            {
                List<int> settings = new List<int>();
                settings.Add((int)NumberEditor_RightRate_Min.Value);
                settings.Add((int)NumberEditor_RightRate_Max.Value);
                settings.Add((int)NumberEditor_MaxRight_Min.Value);
                settings.Add((int)NumberEditor_MaxRight_Max.Value);
                settings.Add((int)NumberEditor_MaxWrong_Min.Value);
                settings.Add((int)NumberEditor_MaxWrong_Max.Value);
                settings.Add((int)NumberEditor_CurRight_Min.Value);
                settings.Add((int)NumberEditor_CurRight_Max.Value);

                // Written on every close, whether by OK or Cancel, in the index order the
                // constructor reads back.
                FSearchSetting = settings.ToSplitString(",");
            }
        }

        #endregion
    }
}
