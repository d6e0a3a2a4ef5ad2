/*
 * Lets the user assemble a named set of indicator conditions with a logic type, hand it to the
 * caller and write it as JSON. On Loaded the window requests the plan names, caches the reply on
 * CoreApp.CurApp.CurLotteryServiceInfo and shows it as a tree of groups. Choosing a leaf requests
 * that indicator's details, which arrive as a new SSDataView in Panel_Data. The editing
 * constructor first restores a saved SSDataComb into the same controls. Button_Ok_Click validates
 * the input, rebuilds the combination from the views' visual trees, raises OnAddCombMent, saves it
 * and closes.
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
        /// Flags that the Loaded handler has already run. Loaded can fire again when the window is
        /// reloaded, and a second pass would request the plans and add the tree groups again.
        /// </summary>
        List<ToggleButton> _buttons;
        List<ToggleButton> _selectedButtons;
        private string SelectName = null;//绑定名*
        /// <summary>
        /// Set true only by the editing constructor. It is copied into the saved combination and
        /// stops the Loaded handler from overriding the restored logic type.
        /// </summary>
        public bool IsHave = false;//标识是否是编辑状态
        /// <summary>
        /// Logic type written to CombType, following the radio captions: 1 all conditions, 2 one
        /// miss allowed, 3 any one, 4 exactly one. SelectType yields 0 for unknown names, and
        /// Button_Ok_Click refuses 5.
        /// </summary>
        public int SelectedType;//过滤类型
        private const string SettingElementName = "SSCombWindow";

        /// <summary>
        /// Raised from Button_Ok_Click with the built combination, before the combination is
        /// written and the window closes.
        /// </summary>
        public event EventHandler<SSCombEventArgs> OnAddCombMent;

        /// <summary>
        /// Cleared after the first group node is expanded, so later groups start collapsed.
        /// </summary>
        public bool IsFirst = true; //防止界面刷新

        /// <summary>
        /// Help text for number input: values separated by commas, with hyphen ranges for runs of
        /// consecutive numbers, as in 1,3-9,19.
        /// </summary>
        public static string tooltip = "如有多个数字，以逗号分隔，如下面的例子\r\n1,2,3,4\r\n如果数字较多并且它们是相连的，以横杠表示范围，如下面的例子\r\n1,3-9,19,21,24-35";

        public SSCombWindow()
        {
            InitializeComponent();
            // The server request is deferred to Loaded, so the editing constructor can set IsHave
            // before the handler checks it.
            this.Loaded += SSCombWindow_Loaded;
        }

        public SSCombWindow(SSDataComb comb)
            : this()
        {
            // Hides the empty-panel hints because the restored conditions fill the panel. IsHave
            // is set last, but it is still in place before Loaded runs.
            TextBlock_tip1.Visibility = System.Windows.Visibility.Collapsed;
            TextBlock_tip2.Visibility = System.Windows.Visibility.Collapsed;
            UpdateSelectedPlan(comb);
            IsHave = true;
        }


        void SSCombWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_buttons != null) return;
            //完成初始
            _buttons = new List<ToggleButton>();
            if (_selectedButtons == null)
            {
                _selectedButtons = new List<ToggleButton>();
            }

            //初始化规则组
            ProgressIndicatorMain.IsIndicating = true;
            // New combinations default to all conditions. Checking the button raises Checked,
            // which sets SelectedType to 1.
            if (IsHave == false)
            {
                RadioButton_And.IsChecked = true;
            }
            // Sends the cached plan list version, or null when nothing is cached. ResponseServer
            // replaces the cache and builds the tree from the reply.
            float? oldver = CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames == null ? null : (float?)CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames.GetFloatValue("Ver").Value;
            CoreApp.CurApp.RequestServer_GetAllPlanNames(oldver, new PostRequestCallBackInfo(ResponseServer));
        }

        private void ResponseServer(ResponseResult result)
        {
            // The indicator is turned off before the error checks, so a failed request does not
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
                    // Each Plans entry becomes a group node headed by its Group value, with one
                    // leaf per PlanList name. Leaves use the RGBTreeViewItem_newstyle style, and
                    // FindResource throws if that key cannot be resolved.
                    RGBTreeViewItem tr = new RGBTreeViewItem();
                    tr.Header = item.GetValue("Group");
                    if (IsFirst)
                    {
                        tr.IsExpanded = true;
                        IsFirst = false;
                    }
                    foreach (JToken item2 in item["PlanList"])
                    {
                        RGBTreeViewItem tr2 = new RGBTreeViewItem();
                        tr2.Header = item2.ToString();
                        tr2.Style = FindResource("RGBTreeViewItem_newstyle") as Style;
                        tr2.ToolTip = "点击此指标将添加到右边的组号条件列表中";
                        tr.Items.Add(tr2);
                    }
                    //添加
                    RGBTreeView_tree.Items.Add(tr);
                }
            }


        }

        private void ResponseServer_Add(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            //如果通讯错误则退出
            if (result.Code == -1) return;
            if (result.Data.Code != ResponseCode.Success) return;
            //缓存成功才处理
            SSData ss = new SSData();
            ss.Name = result.Data.Data.GetValue("Name");
            ss.IsShowDelete = true;
            ss.Tip = result.Data.Data.GetValue("Tip");//数据提示说明
            ss.DataList = new Dictionary<string, string>();
            // Each Data entry is a key:value string, so "3:12" becomes key 3 and value 12.
            // Anything after a second colon is dropped. An entry without a colon throws
            // IndexOutOfRangeException, and a repeated key throws ArgumentException from
            // Dictionary.Add.
            foreach (var item in result.Data.Data["Data"])
            {
                string[] re = item.ToString().Split(':');
                ss.DataList.Add(re[0].ToString(), re[1].ToString());
            }
            // Once any indicator is added, the hints are hidden. The new view is named after its
            // indicator.
            TextBlock_tip1.Visibility = System.Windows.Visibility.Collapsed;
            TextBlock_tip2.Visibility = System.Windows.Visibility.Collapsed;
            SSDataView sv = new SSDataView(ss);
            sv.Name = ss.Name;
            Panel_Data.Children.Add(sv);
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            #region 验证
            // The placeholder text counts as an empty name. It must match the text restored in
            // TextBox_Comb_LostKeyboardFocus and the initial text in the XAML.
            if (string.IsNullOrEmpty(TextBox_Comb.Text) || TextBox_Comb.Text == "这里输入组合条件名称")
            {
                RGBMessageBox.Show("请先输入组合名称!", "信息提示", RGBMesType.Information, RGBMesButtons.Ok);
                return;
            }
            if (SelectedType == 5)
            {
                RGBMessageBox.Show("请选择条件组合逻辑!", "信息提示", RGBMesType.Information, RGBMesButtons.Ok);
                return;
            }
            // At least one condition view must be present.
            if (Panel_Data.Children.Count == 0)
            {
                RGBMessageBox.Show("请在左边的可选条件列表中选择条件!", "信息提示", RGBMesType.Information, RGBMesButtons.Ok);
                return;
            }
            #endregion

            SSDataComb comb = new SSDataComb();
            comb.CombName = TextBox_Comb.Text;
            comb.CombType = SelectedType;
            comb.IsHave = IsHave;
            comb.SSDataList = new List<SSData>();
            // The combination is rebuilt from the views in Panel_Data rather than from stored
            // SSData, so numbers the user toggled in each view are captured.
            foreach (var item in GetChildObjects<SSDataView>(Panel_Data))
            {
                if (item == null)
                {
                    return;
                }
                SSData data = new SSData();
                if (item.Button_k.ToolTip != null)
                {
                    data.Tip = item.Button_k.ToolTip.ToString();//通过button获取tip值 是应为textblock是SSDataView控件的子元素
                }
                data.Name = item.TextBlock_SSName.Text;
                data.IsShowDelete = false;
                // IsShowTip is set only when the tip button is visible; otherwise it keeps the
                // SSData default.
                if (item.Button_Tip.Visibility == System.Windows.Visibility.Visible)
                {
                    data.IsShowTip = true;
                }
                data.DataList = new Dictionary<string, string>();
                data.SelectedNumber = new List<int>();
                // Every toggle with content becomes a DataList entry keyed by its own text, and
                // checked toggles are also parsed into SelectedNumber. Example: toggles 1, 5, 9
                // with 5 checked give DataList {1:1, 5:5, 9:9} and SelectedNumber [5]. Checked
                // content must be an integer string, or Convert.ToInt32 throws FormatException.
                // Two toggles with the same text throw in Dictionary.Add.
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
            // Subscribers receive the combination before it is written, so they get it even if the
            // write throws.
            if (OnAddCombMent != null)
            {
                OnAddCombMent(this, new SSCombEventArgs(comb));
            }

            // The combination is serialized to JSON and stored under its CombName before the
            // window closes.
            JsonHelper.WriteString(JsonHelper.ObjectToJson(comb), comb.CombName);

            //保存成功后，就关闭窗体。
            this.Close();
        }

        #region =========  以下是新添加的数据，用于处理点击右边指标数据，显示到主界面上  ==========

        private void RGBTreeView_tree_Selected(object sender, RoutedEventArgs e)
        {
            RGBTreeViewItem item = e.OriginalSource as RGBTreeViewItem;
            // Group nodes have children and are ignored. Only a leaf, which is an indicator name,
            // triggers a request, and ResponseServer_Add turns the reply into a new view.
            if (item == null || item.Items.Count > 0) return;

            SelectName = item.Header.ToString();
            CoreApp.CurApp.RequestServer_GetNormInfo(SelectName, new PostRequestCallBackInfo(ResponseServer_Add, SelectName));
        }

        private void TextBox_Comb_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Clears the box on keyboard focus only while it holds the placeholder, so a typed or
            // restored name stays, and switches the text to opaque black.
            if (TextBox_Comb.Text == "这里输入组合条件名称")
                TextBox_Comb.Text = string.Empty;
            SolidColorBrush bru = new SolidColorBrush(Color.FromArgb(255, 0x00, 0x00, 0x00));
            TextBox_Comb.Foreground = bru;
        }

        private void TextBox_Comb_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // An empty box gets the grey placeholder back, which Button_Ok_Click treats as no
            // name.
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
            // Every logic radio button shares this handler, and the sender's Name decides the
            // type.
            var rb = sender as RadioButton;
            SelectType(rb.Name);
        }
        private void SelectType(string type)
        {
            // Compares the name with the ButtonSelectedType member names. When this runs from
            // UpdateSelectedPlan, setting IsChecked raises Checked, which re-enters with the same
            // name. That button is already checked by then, so nothing further is raised.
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
                // Unknown names first set 0. Checking RadioButton_And then raises Checked, which
                // moves the value to 1, unless that button was already checked, in which case 0
                // remains.
                RadioButton_And.IsChecked = true;
            }
        }

        #region 获得控件子元素集合

        /// <summary>
        /// 获得控件子元素集合
        /// </summary> 
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            // Walks the visual tree depth first. Each child is tested and then searched itself, so
            // a match is listed before any matches nested inside it, in child order. Only elements
            // in the visual tree are found, so a control whose template has not been applied
            // contributes nothing.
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

            // CombType 3 maps to RadioButton_Or, and SelectType turns that back into 3. Any value
            // outside 1 to 4, such as 0, maps to RadioButton_And and so becomes 1.
            string SelectedTypeName = (comb.CombType == 1 ? "RadioButton_And" :
                                        comb.CombType == 2 ? "RadioButton_LostOne" :
                                        comb.CombType == 4 ? "RadioButton_One" :
                                        comb.CombType == 3 ? "RadioButton_Or" : "RadioButton_And");
            SelectType(SelectedTypeName);

            // Each saved SSData gets a new view. They keep IsShowDelete as saved, and
            // Button_Ok_Click always saves it as false.
            foreach (SSData data in comb.SSDataList)
            {
                SSDataView sv = new SSDataView(data);
                Panel_Data.Children.Add(sv);
            }
        }

        #endregion
    }
}
