/*
 * Loads the filter conditions for one play type from the server and shows each one as a view of
 * toggle buttons in Panel_Data. It then sends the ticked numbers back to get the matching number
 * sets. Loading runs Loaded → UpdateData → GetTypes (a saved or server-supplied play type) →
 * UpdateData(type) → ResponseServer → ShowView, and later reloads skip the play type lookup
 * because _isLoaded is set. Button_Go_Click builds a request string and a compact saved form of
 * the same choice. ShowView parses that saved form to re-tick the buttons on the next load, and
 * ResponseServer_Result opens the returned sets in SSDataDialog.
 */
namespace Dortatia.Lottery.App
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;

    using Newtonsoft.Json.Linq;

    using Lottery.App.UC;
    using ZalvaNex.Controls;
    using Dortatia;

    /// <summary>
    /// SSZHPage.xaml 的交互逻辑
    /// </summary>
    public partial class SSZHPage : UserControl, IPage
    {
        /// <summary>
        /// Settings element under which the per-user, per-play-type selections are saved and read
        /// back.
        /// </summary>
        const string SettingElementName = "SSZHPage";

        /// <summary>
        /// Result handed to SSDataDialog; ResponseServer_Result points it at _requestData, so it
        /// carries the Type and JsonStr of the last request.
        /// </summary>
        private SSResultData _ssResultData;

        private string _playType;
        /// <summary>
        /// Conditions from the last successful InitFilter response; null or empty means nothing is
        /// shown yet, which decides whether a failed request offers the refresh part.
        /// </summary>
        private List<SSData> _ssDataCollection;
        /// <summary>
        /// Set by the first UpdateData call, so later calls skip the play type lookup and Loaded
        /// events after the first do nothing.
        /// </summary>
        private bool _isLoaded;

        /// <summary>
        /// Request built by Button_Go_Click and replaced on every click.
        /// </summary>
        private SSResultData _requestData = new SSResultData();
        /// <summary>
        /// Saved selections parsed by ShowView and matched to conditions by Name.
        /// </summary>
        private List<SSData> _savedSelections = new List<SSData>();

        public SSZHPage()
        {
            this.InitializeComponent();
            this.Loaded += SSZHPage_Loaded;
        }

        void SSZHPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the page is re-added to the tree; the flag keeps that
            // from reloading each time.
            if (_isLoaded) return;
            UpdateData();
        }

        #region IPage 成员

        public bool NeedUpdate { get; set; }

        /// <summary>
        /// Returns without change on failure; otherwise the first entry becomes the play type,
        /// which is shown in the button and used to load the conditions.
        /// </summary>
        private void Types_ResponseServer(ResponseResult result)
        {
            if (result.Code == -1
                || result.Data.Code != ResponseCode.Success)
                return;

            if (result.Data.Data[0] != null)
                _playType = result.Data.Data[0].ToString();
            TextBlock_CycleCoun.Text = _playType;

            UpdateData(_playType);
        }

        /// <summary>
        /// Turns the InitFilter response into SSData items. A transport failure (Code -1) offers a
        /// retry through the refresh part only when nothing is shown yet; a server-side failure
        /// just stops the indicator.
        /// </summary>
        void ResponseServer(ResponseResult result)
        {
            if (result.Code == -1)
            {
                if (_ssDataCollection == null || _ssDataCollection.Count == 0)
                {
                    RefreshPart.LoadRefreshPart(Grid_Root, UpdateData);
                }
                ProgressIndicatorMain.IsIndicating = false;
                return;
            }

            if (result.Data.Code != ResponseCode.Success)
            {
                ProgressIndicatorMain.IsIndicating = false;
                return;
            }

            if (result.Data.Data != null)
            {
                _ssDataCollection = new List<SSData>();
                // UserState carries the play type the request was made for, as passed by
                // UpdateData(string).
                this._playType = (string)result.UserState;
                foreach (JToken item in result.Data.Data)
                {
                    SSData ssData     = new SSData();
                    ssData.Name       = JsonExtensions.GetValue(item, "Name", null);
                    ssData.Tip        = JsonExtensions.GetValue(item, "Tip", null);
                    ssData.Data       = item.GetStringListValue("Data", '"');
                    ssData.DataList   = new Dictionary<string, string>();
                    // Entries of the form key:value also go into DataList, e.g. "a:1" gives key
                    // "a" and value "1". Anything after a second colon is dropped, entries without
                    // a colon are left out, and a repeated key makes Dictionary.Add throw.
                    foreach (var entry in ssData.Data)
                    {
                        if (entry.Contains(":"))
                        {
                            var arr = entry.Split(':');
                            ssData.DataList.Add(arr[0], arr[1]);
                        }
                    }
                    _ssDataCollection.Add(ssData);
                }

                this.ShowView();
                return;
            }
        }

        /// <summary>
        /// Opens the play type picker modally, centred on screen, when the new window has no owner.
        /// </summary>
        void Button_ChangePlan_Click(object sender, RoutedEventArgs e)
        {

            SSTypeSelectWindow view = new SSTypeSelectWindow(this._playType);
            view.TypeSelectCompleted += view_TypeSelectCompleted;
            if(view.Owner==null)
            {
                view.WindowStartupLocation=WindowStartupLocation.CenterScreen;
                view.ShowDialog();
            }
        }

        /// <summary>
        /// An empty type from the picker leaves the current type and conditions in place; otherwise
        /// the page reloads its conditions for the new type.
        /// </summary>
        void view_TypeSelectCompleted(object sender, TPEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Type))
            {
                _playType = e.Type;
                TextBlock_CycleCoun.Text = _playType;
                UpdateData();
            }
        }

        /// <summary>
        /// Builds two strings from every ticked condition view. sb is the request, an array in
        /// which each condition becomes "在(Name,n,n…)". sb2 is the saved form: conditions joined by
        /// '&amp;', each as Name:,n,n, with a trailing ':' when a ticked button's text passed
        /// IsHaveHanZi. For A with 1 and 3 ticked, and B with text buttons at index 0 and 2 ticked,
        /// sb = ["在(A,1,3)","在(B,0,2)"] and sb2 = A:,1,3&amp;B:,0,2:.
        /// </summary>
        private void Button_Go_Click(object sender, RoutedEventArgs e)
        {

            _requestData = new SSResultData();

            List<StringBuilder> conditions = new List<StringBuilder>();

            _requestData.Type = _playType;

            StringBuilder sb = new StringBuilder();

            StringBuilder sb2 = new StringBuilder();

            sb.Append("[\"");
            int panelCount = 0;

            // Only SSDataView items found anywhere in the visual tree of Panel_Data are read, and
            // a view counts only when its CheckBox_Key is ticked.
            foreach (var item in GetChildObjects<SSDataView>(Panel_Data))
            {

                bool isHanZhi = false;
                if (item.CheckBox_Key.IsChecked == true)
                {

                    if (panelCount == 0)
                    {
                        sb.Append("在(" + item.TextBlock_SSName.Text);
                        sb2.Append(item.TextBlock_SSName.Text).Append(":");
                    }
                    else
                    {
                        sb.Append(",\"");
                        sb.Append("在(" + item.TextBlock_SSName.Text);
                        sb2.Append("&");
                        sb2.Append(item.TextBlock_SSName.Text).Append(":");
                    }
                    // index is the button's position among all children, ticked or not, so it
                    // stays stable for ShowView to restore.
                    int index = 0;
                    foreach (ToggleButton button in item.Panel_Data.Children)
                    {
                        if (button.IsChecked == true)
                        {
                            sb.Append(",");
                            sb2.Append(",");
                            // Buttons whose text passes IsHaveHanZi send their position and the
                            // others send their text. ShowView parses every saved value with
                            // Convert.ToInt32, so such text must be an integer.
                            if (IsHaveHanZi(button.Content.ToString()))
                            {
                                isHanZhi = true;
                                sb.Append(index.ToString());
                                sb2.Append(index.ToString());
                            }
                            else
                            {
                                sb.Append(button.Content.ToString());
                                sb2.Append(button.Content.ToString());
                            }
                        }
                        index++;
                    }
                    // The extra ':' makes the saved part split into three pieces, which ShowView
                    // reads as IsHaveCheckedHanZi.
                    if (isHanZhi) sb2.Append(":");

                    sb.Append(")\"");

                    conditions.Add(sb);
                    panelCount++;
                }

            }
            sb.Append("]");

            // With nothing ticked, the request and the save are both skipped.
            if (panelCount == 0)
            {
                MessageToolTip.Show("请先选择数据", 2000);

                return;
            }
            _requestData.JsonStr = sb.ToString();

            // Saved under lottery name + nickname + play type, so each user keeps a separate
            // choice per play type; ShowView reads the same key.
            CoreApp.CurApp.CurSession.Settings.SetValue(CoreApp.CurApp.CurLotteryServiceInfo.CPName + CoreApp.CurApp.CurSession.NickName + _playType, sb2.ToString(), SettingElementName);

            ProgressIndicatorMain.IsIndicating = true;

            CoreApp.CurApp.RequestServer_FilterData(_requestData.Type, _requestData.JsonStr, new PostRequestCallBackInfo(ResponseServer_Result));
        }

        /// <summary>
        /// Shows the server's message when the filter fails. Otherwise it copies each returned
        /// entry as a string into the result and opens it in a modal dialog owned by the current
        /// window.
        /// </summary>
        void ResponseServer_Result(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            // A transport failure carries no response data, so it ends here.
            if (result.Code == -1)
            {
                return;
            }

            if (result.Data.Code != ResponseCode.Success)
            {
                RGBMessageBox.Show(result.Data.Message, "信息提示");
                return;
            }

            if (result.Data.Data != null)
            {
                _ssResultData = new SSResultData();

                if (_requestData != null)
                    _ssResultData = _requestData;
                _ssResultData.Data = new List<string>();

                if (result.Data.Data != null && result.Data.Data.Count() != 0)
                {
                    foreach (var item in result.Data.Data)
                    {
                        _ssResultData.Data.Add(item.ToString());
                    }
                    // lengh is the length of the first entry without spaces, e.g. "01 02 03" gives
                    // 6; an empty list gives 0.
                    _ssResultData.lengh = result.Data.Data[0].ToString().Replace(" ", "").Length;
                }
                else
                {
                    _ssResultData.lengh = 0;
                }
                ProgressIndicatorMain.IsIndicating = false;
                var ssDataDialog = new SSDataDialog(_ssResultData);
                ssDataDialog.SetOwnerWithCurrentWindow();
                ssDataDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Reloads the conditions, which rebuilds the panel from the saved selections and drops
        /// unsaved ticks.
        /// </summary>
        private void Button_Exit_Click(object sender, RoutedEventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// Unticks every number button and condition check box without touching the saved
        /// selections; each child of a view's Panel_Data is cast to ToggleButton.
        /// </summary>
        private void Button_ClearPlan_Click(object sender, RoutedEventArgs e)
        {

            foreach (var item in GetChildObjects<SSDataView>(Panel_Data))
            {
                foreach (var button in item.Panel_Data.Children)
                {

                    ((ToggleButton)button).IsChecked = false;
                }
                item.CheckBox_Key.IsChecked = false;
            }
        }

        /// <summary>
        /// 包括任选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_AddPlan_Click(object sender, RoutedEventArgs e)
        {
            SSCombWindow scwindow = new SSCombWindow()
            {
                Owner = this.FindOwnerWindow()
            };
            scwindow.OnAddCombMent += _SSCombWindow_OnAddCombMent;
            scwindow.ShowDialog();

        }

        /// <summary>
        /// Adds a view for the new combination only when its IsHave flag is false.
        /// </summary>
        void _SSCombWindow_OnAddCombMent(object sender, SSCombEventArgs e)
        {
            if (!e.SS.IsHave)
            {
                SSCombDataView combView = new SSCombDataView(e.SS);
                Panel_Data.Children.Add(combView);
            }
        }

        /// <summary>
        /// True when any char of butn lies between 0x4E00 and 0x9FBB inclusive, and the loop keeps
        /// scanning after a match; an empty string gives false.
        /// </summary>
        private bool IsHaveHanZi(string butn)
        {
            bool isHaveHanZhi = false;
            char[] chars = butn.ToCharArray();

            for (int charIndex = 0; charIndex < chars.Length; charIndex++)
            {
                if (chars[charIndex] >= 0x4e00 && chars[charIndex] <= 0x9fbb)
                {
                    isHaveHanZhi = true;
                }
            }
            return isHaveHanZhi;
        }

        #endregion


        /// <summary>
        /// Entry point for loads and reloads: it turns the indicator on and clears NeedUpdate. On
        /// the first call it resolves the play type through GetTypes, and later calls reload the
        /// current type directly.
        /// </summary>
        public void UpdateData()
        {
            this.ProgressIndicatorMain.IsIndicating = true;
            NeedUpdate = false;

            if (_isLoaded)
            {
                UpdateData(this._playType);
            }
            else
            {
                GetTypes();
                _isLoaded = true;
            }
        }

        /// <summary>
        /// 数据加载计划
        /// </summary>
        private void ShowView()
        {
            // Rebuilds Panel_Data from _ssDataCollection, then adds the saved combination views.
            // Saved text such as A:,1,3&B:,0,2: gives A → [1,3] and B → [0,2], with
            // IsHaveCheckedHanZi set on B because it splits into three pieces; empty pieces from
            // the leading commas are skipped. Any exception, such as a non-integer saved value,
            // stops the build where it is and only turns the indicator off.
            try
            {
                this.Panel_Data.Children.Clear();

                if (_ssDataCollection == null || _ssDataCollection.Count == 0)
                {
                    ProgressIndicatorMain.IsIndicating = false;
                    return;
                }

                _savedSelections = new List<SSData>();
                string savedSelection = CoreApp.CurApp.CurSession.Settings.GetValue(CoreApp.CurApp.CurLotteryServiceInfo.CPName + CoreApp.CurApp.CurSession.NickName + _playType, SettingElementName);
                if (!string.IsNullOrEmpty(savedSelection))
                {
                    var savedParts = savedSelection.Split('&');
                    foreach (var item in savedParts)
                    {
                        var nameAndNumbers = item.Split(':');
                        SSData ssData = new SSData();
                        if (nameAndNumbers.Count() == 3)
                        {
                            ssData.IsHaveCheckedHanZi = true;
                        }

                        ssData.Name = nameAndNumbers[0];
                        ssData.SelectedNumber = new List<int>();
                        var numbers = nameAndNumbers[1].Split(',');
                        foreach (var number in numbers)
                        {
                            if (!string.IsNullOrEmpty(number))
                            {
                                ssData.SelectedNumber.Add(Convert.ToInt32(number));
                            }
                        }
                        _savedSelections.Add(ssData);
                    }
                }
                foreach (var item in _ssDataCollection)
                {
                    var ssItem = _savedSelections.Find(x => x.Name == item.Name);
                    // A saved entry replaces the server's selection only when it holds at least
                    // one number.
                    if (ssItem != null && ssItem.SelectedNumber != null && ssItem.SelectedNumber.Count > 0)
                    {
                        item.SelectedNumber = ssItem.SelectedNumber;
                        item.IsHaveCheckedHanZi = ssItem.IsHaveCheckedHanZi;
                    }

                    var view = new SSDataView(item);
                    item.IsShowDelete = false;
                    this.Panel_Data.Children.Add(view);
                }

                // Each non-empty text from JsonHelper.ReadTexts is turned into an SSDataComb and
                // shown after the server conditions.
                var savedCombs = JsonHelper.ReadTexts();

                if (savedCombs != null)
                {
                    SSDataComb combType = new SSDataComb();
                    foreach (string combJson in savedCombs)
                    {
                        if (string.IsNullOrEmpty(combJson))
                            continue;
                        SSCombDataView combView = new SSCombDataView(JsonHelper.JsonToObject(combJson, combType) as SSDataComb);
                        Panel_Data.Children.Add(combView);
                    }
                }

                ScrollViewer_Data.ScrollToLeftEnd();

                ProgressIndicatorMain.IsIndicating = false;
            }
            catch
            {
                ProgressIndicatorMain.IsIndicating = false;
            }
        }

        /// <summary>
        /// Uses the play type saved under the SSTypeSelectWindow element for this lottery and user.
        /// Only when none is saved does it ask the server, whose reply arrives in
        /// Types_ResponseServer.
        /// </summary>
        private void GetTypes()
        {
            string savedPlayType = CoreApp.CurApp.CurSession.Settings.GetValue(CoreApp.CurApp.CurLotteryServiceInfo.CPName + CoreApp.CurApp.CurSession.NickName + "Playtype", "SSTypeSelectWindow");
            if (string.IsNullOrEmpty(savedPlayType))
            {
                CoreApp.CurApp.RequestServer_GetPlayTypes(new PostRequestCallBackInfo(Types_ResponseServer));
            }
            else
            {
                _playType = savedPlayType;
                UpdateData(this._playType);
                TextBlock_CycleCoun.Text = _playType;
            }
        }

        /// <summary>
        /// 更新玩法
        /// </summary>
        private void UpdateData(string playType)
        {
            // The play type travels as user state so ResponseServer knows which type the
            // conditions belong to.
            CoreApp.CurApp.RequestServer_InitFilter(playType, new PostRequestCallBackInfo(ResponseServer, playType));
        }

        /// <summary>
        /// Depth-first walk of the visual tree below obj that returns every T in
        /// parent-before-child order, including a T found inside another T. obj itself is never
        /// included, and elements not yet in the visual tree yield nothing.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child));
            }
            return childList;
        }

        /// <summary>
        /// Hover turns the label and arrow white; MouseLeave restores the other colour.
        /// </summary>
        private void Button_QHGS_MouseEnter(object sender, MouseEventArgs e)
        {
            SolidColorBrush scb = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.TextBlock_CycleCount.Foreground = scb;
            ShapeArrow_go.Foreground = scb;
        }

        private void Button_QHGS_MouseLeave(object sender, MouseEventArgs e)
        {
            SolidColorBrush scb = new SolidColorBrush(Color.FromArgb(255, 225, 71, 97));
            this.TextBlock_CycleCount.Foreground = scb;
            ShapeArrow_go.Foreground = scb;
        }

    }

}
