/*
 * Shows one condition's possible values as toggle buttons and lets the user tick some, either
 * directly or with the shortcut buttons. On confirm it raises OnAddResult with the ticked values
 * written as compact range text, plus the condition name. The SSData constructor turns the
 * condition's data list into a value-to-text dictionary and hands it to Init, which builds the
 * buttons and keeps them in _buttons keyed by value. The shortcut and confirm handlers walk
 * NumbersPanel's children and parse each button's text as a number, while GetSelectedNumbers reads
 * keys from _buttons. Init must run before any of these are used.
 */
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App.UC
{
    /// <summary>
    /// SSADDWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SSADDWindow : RGBWindow
    {
        /// <summary>
        /// Raised from the confirm button only when at least one value is ticked, carrying the
        /// range text and the condition name.
        /// </summary>
        public event EventHandler<ADDEventArgs> OnAddResult;
        /// <summary>
        /// Values to show as already ticked when the buttons are built; may be null, in which case
        /// nothing starts ticked.
        /// </summary>
        private List<int> _sSelectNumbers;
        /// <summary>
        /// Maps each value to the text shown on its button; for plain numbers the text equals the
        /// key.
        /// </summary>
        private Dictionary<int, string> _sDataDuring;

        private List<int> _selectNumbers;
        /// <summary>
        /// Value-to-button map built by Init; it is null until then, which makes GetSelectedNumbers
        /// return null.
        /// </summary>
        private Dictionary<int, ToggleButton> _buttons;
        /// <summary>
        /// Largest and smallest keys, whose midpoint splits values into big and small.
        /// </summary>
        private int _maxDataValue;
        private int _minDataValue;
        private bool _isMultiple = true;
        /// <summary>
        /// Condition name passed back in ADDEventArgs.
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// 构造方法
        /// </summary>
        public SSADDWindow()
        {
            InitializeComponent();
        }
        public SSADDWindow(SSData ssdata)
            : this()
        {
            // Keys of the data list are converted to int, so each must be numeric; a repeated key
            // makes Add throw.
            _sDataDuring = new Dictionary<int, string>();
            foreach (var item in ssdata.DataList)
            {
                _sDataDuring.Add(Convert.ToInt32(item.Key), item.Value);
            }
            this.name = ssdata.Name;
            this.Title = ssdata.Name + " 设置条件";
            // Multiple selection is always used here: the assignment sets the flag on ssdata to
            // true and passes that same value on.
            this.Init(_sDataDuring, ssdata.SelectedNumber, ssdata.isMultiple = true);
        }
        /// <summary>
        /// 初始化输入界面
        /// </summary>
        /// <param name="sDataDuring">数值范围</param>
        /// <param name="sSelectNumbers">选中的值</param>
        /// <param name="isMultiple">是否允许多选，默认true</param>
        public void Init(Dictionary<int, string> sDataDuring, List<int> sSelectNumbers, bool isMultiple = true)
        {
            _sDataDuring = sDataDuring;
            _sSelectNumbers = sSelectNumbers;

            _isMultiple = isMultiple;
            _selectNumbers = new List<int>();

            // In single-select mode the whole shortcut row starts collapsed.
            var vis = _isMultiple ? Visibility.Visible : Visibility.Collapsed;

            StackPanel_SelectData.Visibility = vis;
            if (_isMultiple)
            {
                Button_SelectDa.Visibility = vis;
                Button_SelectXiao.Visibility = vis;
                Button_SelectDan.Visibility = vis;
                Button_SelectShuang.Visibility = vis;

                //如果存在非数字的值，那么隐藏这些按钮
                foreach (var item in _sDataDuring)
                {
                    int v = 0;
                    // The big, small, odd and even shortcuts parse each button's text as an
                    // integer, so they stay only when every text parses to exactly its key; a
                    // value 3 shown as "03" keeps them, while any text that is not a number hides
                    // all four.
                    if (!int.TryParse(item.Value, out v) || v != item.Key)
                    {
                        Button_SelectDa.Visibility = Visibility.Collapsed;
                        Button_SelectXiao.Visibility = Visibility.Collapsed;

                        Button_SelectDan.Visibility = Visibility.Collapsed;
                        Button_SelectShuang.Visibility = Visibility.Collapsed;

                        break;
                    }
                }
            }
            // Min and Max throw on an empty dictionary, so at least one value is required.
            _minDataValue = _sDataDuring.Keys.Min();
            _maxDataValue = _sDataDuring.Keys.Max();

            NumbersPanel.Children.Clear();
            _buttons = new Dictionary<int, ToggleButton>(_sDataDuring.Count);
            foreach (var item in _sDataDuring)
            {
                ToggleButton tb = null;

                // RadioButton derives from ToggleButton, so both kinds fit the same map and the
                // ToggleButton casts in the handlers; radio buttons sharing one panel allow only
                // one to be checked.
                if (_isMultiple)
                    tb = new ToggleButton { Content = item.Value };
                else
                    tb = new RadioButton { Content = item.Value };

                if (_sSelectNumbers != null)
                {
                    if (_sSelectNumbers.Contains(item.Key))
                        tb.IsChecked = true;
                }
                var s = "ToggleButton_Select";
                // FindResource throws if the style key cannot be found from this window.
                Style style = this.FindResource(s) as Style;
                tb.Style = style;

                NumbersPanel.Children.Add(tb);
                _buttons.Add(item.Key, tb);
            }

            // This replaces the visibility set above: the shortcut row shows only in multi-select
            // mode with more than three values.
            StackPanel_SelectData.Visibility = (!_isMultiple || NumbersPanel.Children.Count <= 3) ? Visibility.Collapsed : Visibility.Visible;

        }
        /// <summary>
        /// 获取你选中的数值
        /// </summary>
        /// <returns></returns>
        public List<int> GetSelectedNumbers()
        {
            if (_buttons == null)
                return null;

            // Keys of checked buttons in ascending order; comparing with true also skips a null
            // state.
            return _buttons.Where(x => x.Value.IsChecked == true).Select(y => y.Key).OrderBy(z => z).ToList();
        }
        /// <summary>
        /// 把选定的数值组合成一个字符串ssCustom?解析格式
        /// </summary>
        /// <param name="intlist">选定的数值</param>
        /// <returns></returns>
        private string IntListTostring(List<int> intlist)
        {
            // Groups neighbouring values that differ by one into runs, building each run by
            // joining the numbers' text with commas. Every run is later written as its first
            // number, a dash and its last number, and lone values are written as they are, all
            // joined by commas. Example: 1,2,3,5,10,11 gives the items "1,2,3", "5" and "10,11",
            // and the text "1-3,5,10-11".
            string sstr = string.Empty;
            string tempstr = string.Empty;
            List<string> arrlist = new List<string>();
            if (intlist != null && intlist.Count > 0)
            {
                // A single value is returned as it is, with no range handling.
                if (intlist.Count == 1)
                {
                    return sstr = Convert.ToString(intlist[0]);
                }
                // Each step compares a value with the one before it, so runs are found only
                // between neighbours in list order.
                for (int i = 1; i < intlist.Count; i++)
                {
                    if (intlist[i] == intlist[i - 1] + 1)
                    {
                        if (string.IsNullOrEmpty(tempstr))
                        {
                            tempstr = Convert.ToString(intlist[i - 1]) + "," + Convert.ToString(intlist[i]);
                        }
                        else
                        {
                            tempstr = tempstr + "," + Convert.ToString(intlist[i]);
                        }
                    }
                    else
                    {
                        // A gap closes the open run, or, if no run is open, records the previous
                        // value alone; for 1,3 the step at i = 1 records "1".
                        if (!string.IsNullOrEmpty(tempstr))
                        {
                            arrlist.Add(tempstr);
                        }
                        else
                        {
                            arrlist.Add(Convert.ToString(intlist[i - 1]));
                        }
                        tempstr = string.Empty;
                    }
                }
                // The last value is still pending after the loop: it either ends the open run or
                // stands alone, so 1,3,4 ends as "1,3-4".
                if (!string.IsNullOrEmpty(tempstr))
                {
                    arrlist.Add(tempstr);
                }
                else
                {
                    arrlist.Add(Convert.ToString(intlist[intlist.Count - 1]));
                }
                sstr = string.Empty;
                foreach (var item in arrlist)
                {
                    if (item.Contains(","))
                    {
                        sstr = sstr + item.Substring(0, item.IndexOf(',')) + "-" + item.Substring(item.LastIndexOf(',') + 1) + ",";
                    }
                    else
                    {
                        sstr = sstr + item + ",";
                    }
                }
            }
            // Drops the trailing comma; an empty or null input yields an empty string.
            return sstr = sstr.Length > 0 ? sstr.Substring(0, (sstr.Length) - 1) : sstr;
        }

        #region 快捷选择

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {

            // Every child is a ToggleButton or RadioButton built by Init, so the cast holds.
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                item.IsChecked = true;
            }
        }

        /// <summary>
        /// 全清
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                item.IsChecked = false;
            }
        }

        /// <summary>
        /// 反选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                // Init's buttons start at false rather than null, so reading Value works while
                // they stay two-state.
                item.IsChecked = !(item.IsChecked.Value);
            }
        }

        /// <summary>
        /// 选大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectDa_Click(object sender, RoutedEventArgs e)//大
        {
            // Float division keeps the half. For keys 0 to 9 the midpoint is 4.5, so 5 to 9 are
            // big; for keys 0 to 8 it is 4, and 4 is then neither big nor small.
            var middle = (_maxDataValue + _minDataValue) / 2f;
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                // The value comes from the button text, which Init guarantees equals the key
                // whenever this shortcut is visible.
                int val = Convert.ToInt32(item.Content);
                item.IsChecked = (val > middle);
            }

        }
        /// <summary>
        /// 选小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectXiao_Click(object sender, RoutedEventArgs e)//小
        {
            // Same midpoint as the big shortcut, with values strictly below it counted as small;
            // for keys 1 to 10 that is 1 to 5.
            var middle = (_maxDataValue + _minDataValue) / 2f;
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int val = Convert.ToInt32(item.Content);
                item.IsChecked = (val < middle);
            }

        }
        /// <summary>
        /// 选单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectDan_Click(object sender, RoutedEventArgs e)//单
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int val = Convert.ToInt32(item.Content);
                // Buttons that fail the test are unchecked, so each shortcut replaces the
                // selection rather than adding to it.
                item.IsChecked = (val % 2 == 1);
            }
        }

        /// <summary>
        /// 选双
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SelectShuang_Click(object sender, RoutedEventArgs e)//双
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int val = Convert.ToInt32(item.Content);
                item.IsChecked = (val % 2 == 0);
            }
        }

        #endregion

        /// <summary>
        /// 确定，把结果返回过去
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {

            // Collects the keys of the ticked buttons in the dictionary's order, which is the panel
            // order; the range text therefore groups only values that are adjacent in that order.
            List<int> selectitem = new List<int>();
            foreach (var item in _buttons)
            {
                if (item.Value.IsChecked != null && item.Value.IsChecked == true)
                {
                    selectitem.Add(item.Key);
                }
            }
            var r = IntListTostring(selectitem);
            // Nothing is raised when nothing is ticked, and the window closes in both cases.
            if (!string.IsNullOrEmpty(r))
            {
                if (OnAddResult != null)
                    OnAddResult(this, new ADDEventArgs(r, name));
            }
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
    /// <summary>
    /// Carries the range text in ST and the condition name in Name from the dialog to its listener.
    /// </summary>
    public class ADDEventArgs : EventArgs
    {
        public ADDEventArgs(string st, string name)
        {
            this.ST = st;
            this.Name = name;
        }
        public string ST { private set; get; }
        public string Name { private set; get; }
    }
}
