/*
 * Settings dialog that works in one of two modes, number positions or norm, with an optional
 * data-count section. The caller calls one LoadPart method before showing it; later LoadPart calls
 * are ignored. LoadData fills each visible section from values cached on
 * CoreApp.CurApp.CurLotteryServiceInfo, or requests them from the server and stores the reply in
 * that cache. _requestCount tracks requests still in flight, so the progress indicator stops only
 * after the last callback. After the dialog returns true, the caller reads the choices with
 * GetKeyNumbers, GetNormName or GetDataCount.
 */
using Dortatia.Lottery.App.Core;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SJFXSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SJFXSettingWindow : RGBWindow
    {
        /// <summary>
        /// Makes the window single-use: only the first LoadPart call sets the mode and starts
        /// loading.
        /// </summary>
        private bool _isPartLoaded;
        /// <summary>
        /// Counts requests still in flight; it goes up before each request and down at the start of
        /// each callback, including failed ones.
        /// </summary>
        private int _requestCount;
        /// <summary>
        /// Null hides the data-count section; otherwise it is the count to preselect.
        /// </summary>
        private int? _curDataCount;
        /// <summary>
        /// A non-null value selects number-position mode and holds the zero-based position indices
        /// to preselect.
        /// </summary>
        private List<int> _curKeyNumbers;
        /// <summary>
        /// Norm mode applies only when _curKeyNumbers is null; this holds the norm name to
        /// preselect.
        /// </summary>
        private string _curNormName;
        /// <summary>
        /// Holds every norm radio button across all groups, so GetNormName can search them without
        /// walking the panel tree.
        /// </summary>
        private List<RadioButton> _normButtons;

        public SJFXSettingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike norm mode, this mode also fits the window height to its content and turns off
        /// resizing.
        /// </summary>
        public void LoadPart_NumberPosition(List<int> curKeyNumbers, int? curDataCount = null)
        {
            if (_isPartLoaded)
            {
                return;
            }
            _isPartLoaded = true;
            _curKeyNumbers = curKeyNumbers;
            _curDataCount = curDataCount;
            Part_Norm.Visibility = Visibility.Collapsed;
            // For example, a curDataCount of 30 shows the section, and 30 is checked if the server
            // list contains it.
            Part_DataCount.Visibility = _curDataCount == null ? Visibility.Collapsed : Visibility.Visible;
            Part_NumberPosition.Visibility = Visibility.Visible;
            this.SizeToContent = SizeToContent.Height;
            this.ResizeMode = ResizeMode.NoResize;
            LoadData();
        }
        public void LoadPart_Norm(string curNormName, int? curDataCount = null)
        {
            if (_isPartLoaded)
            {
                return;
            }
            _isPartLoaded = true;
            _curNormName = curNormName;
            _curDataCount = curDataCount;
            Part_NumberPosition.Visibility = Visibility.Collapsed;
            Part_DataCount.Visibility = _curDataCount == null ? Visibility.Collapsed : Visibility.Visible;
            Part_Norm.Visibility = Visibility.Visible;
            LoadData();
        }


        private void LoadData()
        {
            // The data-count section loads on its own, apart from the mode branch, so two requests
            // can run at once: with both lists uncached, _requestCount reaches 2 and the indicator
            // stops after the second reply.
            if (_curDataCount != null)
            {
                if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount != null)
                {
                    InitPart_DataCount(CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount);
                }
                else
                {
                    _requestCount++;
                    ProgressIndicatorMain.IsIndicating = true;
                    CoreApp.CurApp.RequestServer_GetLengReOpt(new PostRequestCallBackInfo(ResponseServer_GetLengReOpt));

                }
            }
            if (_curKeyNumbers != null)
            {
                if (CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions != null)
                {
                    InitPart_NumberPosition(CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions);
                }
                else
                {
                    _requestCount++;
                    ProgressIndicatorMain.IsIndicating = true;
                    CoreApp.CurApp.RequestServer_GetKeyNumbers(new PostRequestCallBackInfo(ResponseServer_GetKeyNumbers));
                }
            }
            else if (_curNormName != null)
            {
                _requestCount++;
                ProgressIndicatorMain.IsIndicating = true;
                float? oldVer = null; ;
                if (CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames != null)
                {
                    oldVer = CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames.GetFloatValue("Ver").Value;
                }
                CoreApp.CurApp.RequestServer_GetAllNormNames(oldVer, new PostRequestCallBackInfo(ResponseServer_GetAllNormNames));
            }
        }

        private void ResponseServer_GetLengReOpt(ResponseResult result)
        {
            // The count goes down before the result is checked, so a failed request still lets the
            // indicator stop.
            _requestCount--;
            if (_requestCount == 0)
            {
                ProgressIndicatorMain.IsIndicating = false;
            }
            // Either failure check leaves the section empty; the user gets no message.
            if (result.Code == -1)
            {
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            // A value already in the cache is kept, and the section is always built from the
            // cache, not straight from this reply.
            if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount == null)
            {
                CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount = result.Data.Data.GetIntListValue("AllDataCount");
            }
            InitPart_DataCount(CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount);
        }
        /// <summary>
        /// The buttons have no GroupName, and WPF makes RadioButtons that share a parent mutually
        /// exclusive, so only one count can be checked.
        /// </summary>
        private void InitPart_DataCount(List<int> allDataCount)
        {
            foreach (var item in allDataCount)
            {
                RadioButton btn = new RadioButton();
                btn.Content = item;
                if (_curDataCount == item)
                {
                    btn.IsChecked = true;
                }
                Panel_DataCount.Children.Add(btn);
            }
        }

        private void ResponseServer_GetKeyNumbers(ResponseResult result)
        {
            _requestCount--;
            if (_requestCount == 0)
            {
                ProgressIndicatorMain.IsIndicating = false;
            }
            if (result.Code == -1)
            {
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                return;
            }
            // As with data counts, a cached list wins, and the panel is built from the cache.
            if (CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions == null)
            {
                CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions = result.Data.Data.GetStringListValue("KeyNumbers");
            }
            InitPart_NumberPosition(CoreApp.CurApp.CurLotteryServiceInfo.NumberPositions);
        }

        /// <summary>
        /// The list index is the position number, and ToggleButtons allow several to be checked.
        /// For example, with three positions and _curKeyNumbers {0, 2}, the first and third buttons
        /// start checked.
        /// </summary>
        private void InitPart_NumberPosition(List<string> positions)
        {
            int index = -1;
            foreach (var item in positions)
            {
                index++;
                ToggleButton btn = new ToggleButton();
                btn.Content = item;
                if (_curKeyNumbers.Contains(index))
                {
                    btn.IsChecked = true;
                }
                Panel_NumberPosition.Children.Add(btn);
            }
        }

        private void ResponseServer_GetAllNormNames(ResponseResult result)
        {
            _requestCount--;
            if (_requestCount == 0)
            {
                ProgressIndicatorMain.IsIndicating = false;
            }
            if (result.Code == -1)
            {
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                return;
            }

            // The cache is replaced only when the reply carries data; otherwise the list cached
            // earlier is used to build the panel.
            if (result.Data.Data != null)
            {
                CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames = result.Data.Data;
            }
            InitPart_Norm(CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames["Norms"]);

        }
        /// <summary>
        /// Each entry adds a group caption and then a WrapPanel of its norms. The shared GroupName
        /// "NormGroup" makes the choice exclusive across all groups, not just within one panel.
        /// </summary>
        private void InitPart_Norm(JToken normData)
        {
            _normButtons = new List<RadioButton>();
            foreach (var item in normData)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = item.GetValue("Group");
                WrapPanel wrapPanel = new WrapPanel();
                wrapPanel.Margin = new Thickness(10, 20, 10, 20);
                foreach (var normName in item["NormList"])
                {
                    RadioButton btn = new RadioButton();
                    btn.GroupName = "NormGroup";
                    btn.Content = normName.ToString();
                    if (this._curNormName == normName.ToString())
                    {
                        btn.IsChecked = true;
                    }
                    wrapPanel.Children.Add(btn);
                    _normButtons.Add(btn);
                }
                Panel_Norm.Children.Add(textBlock);
                Panel_Norm.Children.Add(wrapPanel);
            }

        }

        /// <summary>
        /// Returns the indices of the checked buttons in panel order. These match the position
        /// indices only while the panel holds just the buttons added by InitPart_NumberPosition. An
        /// empty list means none are checked.
        /// </summary>
        public List<int> GetKeyNumbers()
        {
            List<int> keyNumbers = new List<int>();
            int index = -1;
            foreach (ToggleButton child in Panel_NumberPosition.Children)
            {
                index++;
                if (child.IsChecked == true)
                {
                    keyNumbers.Add(index);
                }
            }
            return keyNumbers;
        }
        /// <summary>
        /// Needs a norm panel that has been built and a checked button: First throws when nothing
        /// is checked.
        /// </summary>
        public string GetNormName()
        {
            var btn = _normButtons.First(x => x.IsChecked == true);
            return btn.Content.ToString();
        }
        /// <summary>
        /// RadioButton derives from ToggleButton, so this cast works on the data-count buttons.
        /// Returns the first checked count and throws if none is checked.
        /// </summary>
        public int GetDataCount()
        {
            foreach (ToggleButton btn in Panel_DataCount.Children)
            {
                if (btn.IsChecked == true)
                {
                    return Convert.ToInt32(btn.Content);
                }
            }
            throw new Exception("数据选择异常");
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // Only number-position mode is checked here: OK needs at least one position, and the
            // dialog stays open otherwise.
            if (_curKeyNumbers != null)
            {
                bool isChecked = false;
                foreach (ToggleButton child in Panel_NumberPosition.Children)
                {
                    if (child.IsChecked == true)
                    {
                        isChecked = true;
                        break;
                    }
                }
                if (!isChecked)
                {
                    CoreApp.CurApp.ShowMessage("请选择至少一个号码位置。", "提示");
                    return;
                }
            }
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
