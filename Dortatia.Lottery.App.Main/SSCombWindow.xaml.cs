/*
 * Builds a named combination of indicator conditions with a logic type, then passes it to
 * subscribers and saves it as JSON. When the window loads, it fetches plan names, caches the reply
 * on CoreApp.CurApp.CurLotteryServiceInfo and lists it as a tree of groups. Selecting a leaf
 * fetches that indicator's details, which appear as a new SSDataView in Panel_Data. For editing,
 * the constructor overload first loads an existing SSDataComb into the same controls.
 * Button_Ok_Click checks the input, reads the combination back from the views' visual trees,
 * raises OnAddCombMent, writes it and closes the window.
 */
using Dortatia.Lottery.App.UC;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SSCombWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SSCombWindow : RGBWindow
    {
        /// <summary>
        /// Marks that the Loaded handler has already initialised the window. A repeated Loaded
        /// would otherwise add the plan groups to the tree a second time.
        /// </summary>
        List<ToggleButton> _buttons;
        List<ToggleButton> _selectedButtons;
        private string _selectName = null;//绑定名*

        /// <summary>
        /// Only the editing constructor sets this. It is saved with the combination and keeps the
        /// Loaded handler from overwriting the restored logic type.
        /// </summary>
        public bool IsHave = false;//标识是否是编辑状态
        /// <summary>
        /// Logic type saved as CombType, matching the radio captions: 1 all conditions, 2 one miss
        /// allowed, 3 any one, 4 exactly one. Unknown names produce 0, and Button_Ok_Click rejects
        /// 5.
        /// </summary>
        public int SelectedType;//过滤类型
        private const string SettingElementName = "SSCombWindow";

        /// <summary>
        /// Fired by Button_Ok_Click with the finished combination, before it is written and the
        /// window closes.
        /// </summary>
        public event EventHandler<SSCombEventArgs> OnAddCombMent;

        /// <summary>
        /// Only the first group node starts expanded; the flag is cleared right after.
        /// </summary>
        public bool IsFirst = true; //防止界面刷新

        /// <summary>
        /// Input help: comma-separated numbers, with a hyphen for a run of consecutive ones, as in
        /// 1,3-9,19.
        /// </summary>
        public static string tooltip = "如有多个数字，以逗号分隔，如下面的例子\r\n1,2,3,4\r\n如果数字较多并且它们是相连的，以横杠表示范围，如下面的例子\r\n1,3-9,19,21,24-35";

        public SSCombWindow()
        {
            InitializeComponent();
            // Loading waits for Loaded, so the editing constructor has set IsHave by the time the
            // handler reads it.
            this.Loaded += SSCombWindow_Loaded;
        }

        public SSCombWindow(SSDataComb comb)
            : this()
        {
            // The restored conditions fill the panel, so the hints are hidden. IsHave is assigned
            // afterwards, yet still before Loaded fires.
            TextBlock_tip1.Visibility = Visibility.Collapsed;
            TextBlock_tip2.Visibility = Visibility.Collapsed;
            UpdateSelectedPlan(comb);
            IsHave = true;
        }

        private void SSCombWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_buttons != null)
                return;
            //完成初始
            _buttons = new List<ToggleButton>();
            if (_selectedButtons == null)
                _selectedButtons = new List<ToggleButton>();


            //初始化规则组
            ProgressIndicatorMain.IsIndicating = true;

            // A new combination starts as all conditions. Checking the button fires Checked, which
            // sets SelectedType to 1.
            if (IsHave == false)
            {
                RadioButton_And.IsChecked = true;
            }

            //向远程请求 组号条件名 数据
            float? oldver = CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames == null ? null : (float?)CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames.GetFloatValue("Ver").Value;
            // The request carries the cached plan list version, or null without a cache.
            // ResponseServer caches the reply and fills the tree.
            CoreApp.CurApp.RequestServer_GetAllPlanNames(oldver, new PostRequestCallBackInfo(ResponseServer));
            
        }

        private void ResponseServer(ResponseResult result)
        {
            // Switching the indicator off before the error checks means a failed request does not
            // leave it running.
            ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;

            // A reply with data replaces the cached plan names; without data the cached version is
            // current. The tree is built from the cache either way.
            if (result.Data.Data != null)
            {
                //缓存结果记录
                CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames = result.Data.Data;
            }
            if (CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames != null)
            {
                //缓存成功才处理
                foreach (var item in CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames["Plans"])
                {
                    // A group node per Plans entry, titled by Group, holds one leaf per PlanList
                    // name. Leaves take the RGBTreeViewItem_newstyle style, and FindResource
                    // throws when that key is missing.
                    RGBTreeViewItem groupItem = new RGBTreeViewItem();
                    groupItem.Header = item.GetValue("Group");
                    if (IsFirst)
                    {
                        groupItem.IsExpanded = true;
                        IsFirst = false;
                    }
                    foreach (var plan in item["PlanList"])
                    {
                        RGBTreeViewItem planItem = new RGBTreeViewItem();
                        planItem.Header = plan.ToString();
                        planItem.Style = FindResource("RGBTreeViewItem_newstyle") as Style;
                        planItem.ToolTip = "点击此指标将添加到右边的组号条件列表中";
                        groupItem.Items.Add(planItem);
                    }
                    //添加
                    RGBTreeView_tree.Items.Add(groupItem);
                }
                //END
            }
        }

        private void ResponseServer_Add(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            //缓存成功才处理

            SSData ssData = new SSData();
            ssData.Name = result.Data.Data.GetValue("Name");
            ssData.IsShowDelete = true;
            ssData.Tip = result.Data.Data.GetValue("Tip");//数据提示说明
            ssData.DataList = new Dictionary<string, string>();
            // Data entries are key:value strings: "7:20" gives key 7 and value 20, and text after
            // a second colon is discarded. An entry without a colon throws
            // IndexOutOfRangeException, and a duplicate key makes Dictionary.Add throw
            // ArgumentException.
            foreach (var item in result.Data.Data["Data"])
            {
                string[] re = item.ToString().Split(':');
                ssData.DataList.Add(re[0], re[1]);
            }

            // Adding the first indicator hides the hints, and each view takes its indicator's
            // name.
            TextBlock_tip1.Visibility = Visibility.Collapsed;
            TextBlock_tip2.Visibility = Visibility.Collapsed;

            SSDataView view = new SSDataView(ssData);
            view.Name = ssData.Name;
            Panel_Data.Children.Add(view);
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            #region 验证

            // The placeholder counts as no name. It has to equal the text set in
            // TextBox_Comb_LostKeyboardFocus and in the XAML.
            if (string.IsNullOrEmpty(TextBox_Comb.Text) || TextBox_Comb.Text == "这里输入组合条件名称")
            {
                ZalvaNex.Controls.RGBMessageBox.Show("请先输入组合名称!", "信息提示", ZalvaNex.Controls.RGBMesType.Information, ZalvaNex.Controls.RGBMesButtons.Ok);
                return;
            }
            if (SelectedType == 5)
            {
                ZalvaNex.Controls.RGBMessageBox.Show("请选择条件组合逻辑!", "信息提示", ZalvaNex.Controls.RGBMesType.Information, ZalvaNex.Controls.RGBMesButtons.Ok);
                return;
            }

            // Saving needs at least one condition view.
            if (Panel_Data.Children.Count == 0)
            {
                ZalvaNex.Controls.RGBMessageBox.Show("请在左边的可选条件列表中选择条件!", "信息提示", ZalvaNex.Controls.RGBMesType.Information, ZalvaNex.Controls.RGBMesButtons.Ok);
                return;
            }

            #endregion



            // The combination is read back from the views in Panel_Data, so numbers toggled inside
            // each view end up in the result.
            SSDataComb comb = new SSDataComb();
            comb.CombName = TextBox_Comb.Text;
            comb.CombType = SelectedType;
            comb.IsHave = IsHave;
            comb.SSDataList = new List<SSData>();
            foreach (var item in GetChildObjects<SSDataView>(Panel_Data))
            {
                if (item == null)
                {
                    return;
                }
                SSData data = new SSData();
                if (item.Button_k.ToolTip != null)
                {
                    data.Tip = item.Button_k.ToolTip.ToString();// 绑定到个数居ssdataview的tip属性
                }
                data.Name = item.TextBlock_SSName.Text;
                data.IsShowDelete = false;
                // IsShowTip turns true only for a visible tip button; otherwise the SSData default
                // stays.
                if (item.Button_Tip.Visibility == Visibility.Visible)
                {
                    data.IsShowTip = true;
                }
                data.DataList = new Dictionary<string, string>();
                data.SelectedNumber = new List<int>();
                // Each toggle with content adds a DataList entry whose key and value are its text,
                // and checked ones are parsed into SelectedNumber. Example: toggles 2, 4, 6 with 2
                // and 6 checked give SelectedNumber [2, 6]. Checked content must parse as an
                // integer, or Convert.ToInt32 throws FormatException. A repeated toggle text
                // throws in Dictionary.Add.
                foreach (ToggleButton bt in GetChildObjects<ToggleButton>(item))
                {
                    if (bt.Content != null)
                    {
                        data.DataList.Add(bt.Content.ToString(), bt.Content.ToString());
                        if (bt.IsChecked.HasValue && bt.IsChecked == true)
                        {
                            data.SelectedNumber.Add(Convert.ToInt32(bt.Content.ToString()));
                        }
                    }
                }
                comb.SSDataList.Add(data);
            }
            // The event runs before the write, so subscribers get the combination even if writing
            // throws.
            if (OnAddCombMent != null)
            {
                this.OnAddCombMent(this, new SSCombEventArgs(comb));
            }

            // The JSON form of the combination is stored under CombName, after which the window
            // closes.
            JsonHelper.WriteString(JsonHelper.ObjectToJson(comb),comb.CombName);

            //保存成功后，就关闭窗体。
            this.Close();
        }

        #region =========  以下是新添加的数据，用于处理点击右边指标数据，显示到主界面上  ==========

        private void RGBTreeView_tree_Selected(object sender, RoutedEventArgs e)
        {
            RGBTreeViewItem item = e.OriginalSource as RGBTreeViewItem;
            // Group nodes have child items and are skipped. A leaf names an indicator, whose
            // details ResponseServer_Add adds as a view.
            if (item == null || item.Items.Count > 0) return;

            _selectName = item.Header.ToString();
            CoreApp.CurApp.RequestServer_GetNormInfo(_selectName, new PostRequestCallBackInfo(ResponseServer_Add, _selectName));
        }

        private void TextBox_Comb_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus empties the box only while it holds the placeholder, so a name already
            // typed or restored stays; the text switches to black.
            if (TextBox_Comb.Text == "这里输入组合条件名称")
                TextBox_Comb.Text = string.Empty;
            SolidColorBrush bru = new SolidColorBrush(Color.FromArgb(255, 0x00, 0x00, 0x00));
            TextBox_Comb.Foreground = bru;
        }

        private void TextBox_Comb_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // An empty box on leaving focus gets the grey placeholder back, which Button_Ok_Click
            // rejects as a name.
            if (string.IsNullOrEmpty(TextBox_Comb.Text))
            {
                SolidColorBrush bru = new SolidColorBrush(Color.FromArgb(255, 0xb5, 0xb5, 0xb5));
                TextBox_Comb.Foreground = bru;
                TextBox_Comb.Text = "这里输入组合条件名称";
            }
        }


        #endregion

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // All logic radio buttons route here, and the sender's Name picks the type.
            var rb = sender as RadioButton;
            SelectType(rb.Name);
        }

        private void SelectType(string type)
        {
            // Matches the name against ButtonSelectedType member names. Called from
            // UpdateSelectedPlan, setting IsChecked fires Checked, which calls back with the same
            // name; that button is already checked by then, so the chain stops.
            if (type == ButtonSelectedType.RadioButton_And.ToString())
            {
                SelectedType = 1;
                RadioButton_And.IsChecked = true;
            }
            else if (type == ButtonSelectedType.RadioButton_LostOne.ToString())
            {
                SelectedType = 2;
                RadioButton_LostOne.IsChecked = true;
            }
            else if (type == ButtonSelectedType.RadioButton_Or.ToString())
            {
                SelectedType = 3;
                RadioButton_Or.IsChecked = true;
            }
            else if (type == ButtonSelectedType.RadioButton_One.ToString())
            {
                SelectedType = 4;
                RadioButton_One.IsChecked = true;
            }
            else
            {
                //默认选择
                SelectedType = 0;
                // For an unknown name SelectedType is first 0. Checking RadioButton_And then fires
                // Checked, which sets 1, unless that button was already checked, in which case 0
                // stays.
                RadioButton_And.IsChecked = true;
            }
        }

        #region 获得控件子元素集合

        /// <summary>
        /// 获得控件子元素集合
        /// </summary> 
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            // Depth-first search of the visual tree. Each child is tested and then searched, so an
            // outer match precedes its inner matches, in child order. Controls without an applied
            // template have no visual children and yield nothing.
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
        #endregion


        #region  新增代码以下

        private void UpdateSelectedPlan(SSDataComb comb)
        {
            TextBox_Comb.Text = comb.CombName;
            SolidColorBrush bru = new SolidColorBrush(Color.FromArgb(255, 0x00, 0x00, 0x00));
            TextBox_Comb.Foreground = bru;

            // Example: CombType 2 gives RadioButton_LostOne, and SelectType restores 2. A value
            // outside 1 to 4, such as 9, gives RadioButton_And and so becomes 1.
            string SelectedTypeName = (comb.CombType == 1 ? "RadioButton_And" :
                                        comb.CombType == 2 ? "RadioButton_LostOne" :
                                        comb.CombType == 4 ? "RadioButton_One" :
                                        comb.CombType == 3 ? "RadioButton_Or" : "RadioButton_And");
            SelectType(SelectedTypeName);

            // Each saved SSData is shown in a fresh view, with IsShowDelete as stored, which
            // Button_Ok_Click always writes as false.
            foreach (SSData data in comb.SSDataList)
            {
                SSDataView view = new SSDataView(data);
                Panel_Data.Children.Add(view);
            }
        }

        #endregion
    }
}
