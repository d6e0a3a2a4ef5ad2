/*
 * Builds a grid of number toggles from a key-to-label dictionary and reports which keys are
 * checked. Init must run first. It stores the data and creates one ToggleButton per entry in
 * NumbersPanel, or a RadioButton in single-choice mode. It records each button in _buttons by key
 * and works out the key range used by the big/small shortcuts. The shortcut handlers then set
 * IsChecked directly on the panel's children, reading each button's label back as a number, and
 * GetSelectedNumbers collects the checked keys from _buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// NumberSelector.xaml 的交互逻辑
    /// </summary>
    public partial class NumberSelector : UserControl
    {

        #region 数据成员

        /// <summary>
        /// 已选列表
        /// </summary>
        private List<int> _sSelectNumbers;
        /// <summary>
        /// 开奖数据
        /// </summary>
        private Dictionary<int, string> _sDataDuring;

        /// <summary>
        /// 选中项
        /// </summary>
        private List<int> _selectNumbers;
        /// <summary>
        /// 当前关联的数字按钮
        /// </summary>
        private Dictionary<int, ToggleButton> _buttons;
        /// <summary>
        /// 最大值
        /// </summary>
        private int _maxDataValue; 
        /// <summary>
        /// 最小值
        /// </summary>
        private int _minDataValue; 

        /// <summary>
        /// 是否为多选
        /// </summary>
        private bool _isMultiple = true;

        #endregion

        #region 构造函数

        public NumberSelector()
        {
            InitializeComponent();
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// Rebuilds the selector from scratch. sDataDuring needs at least one entry, since Min and
        /// Max throw on an empty key set; sSelectNumbers may be null, meaning nothing is
        /// preselected.
        /// </summary>
        public void Init(Dictionary<int, string> sDataDuring, List<int> sSelectNumbers, bool isMultiple = true)
        {
            this._sDataDuring = sDataDuring;
            this._sSelectNumbers = sSelectNumbers;
            this._isMultiple = isMultiple;

            _selectNumbers = new List<int>();

            var visible = _isMultiple ? Visibility.Visible : Visibility.Collapsed;
            StackPanel_SelectData.Visibility = visible;
            // The odd, even, big and small shortcuts parse each button's label as a number, so
            // they stay visible only when every label parses to an int equal to its key; for
            // example a label "A" on key 10 hides all four.
            if (_isMultiple)
            {
                Button_SelectDa.Visibility = visible;
                Button_SelectXiao.Visibility = visible;
                Button_SelectDan.Visibility = visible;
                Button_SelectShuang.Visibility = visible;
                foreach (var sData in _sDataDuring)
                {
                    var n = 0;
                    var success = int.TryParse(sData.Value, out n);
                    if (!success || n != sData.Key)
                    {
                        Button_SelectDa.Visibility = Visibility.Collapsed;
                        Button_SelectXiao.Visibility = Visibility.Collapsed;
                        Button_SelectDan.Visibility = Visibility.Collapsed;
                        Button_SelectShuang.Visibility = Visibility.Collapsed;
                        break;
                    }
                }
            }

            // The range comes from the keys, while the shortcuts read the labels; the check above
            // makes the two agree whenever those shortcuts are shown.
            this._minDataValue = this._sDataDuring.Keys.Min();
            this._maxDataValue = this._sDataDuring.Keys.Max();

            NumbersPanel.Children.Clear();
            // Keeps the key for each button, so GetSelectedNumbers returns keys rather than
            // labels.
            _buttons = new Dictionary<int, ToggleButton>(_sDataDuring.Count);
            foreach (var sData in _sDataDuring)
            {
                ToggleButton toggleButton = null;
                if (_isMultiple)
                {
                    toggleButton = new ToggleButton { Content = sData.Value };
                }
                else
                {
                    // RadioButtons created without a GroupName share NumbersPanel as parent, so
                    // WPF lets only one of them be checked at a time.
                    toggleButton = new RadioButton { Content = sData.Value };
                }
                if (_sSelectNumbers != null)
                {
                    if (_sSelectNumbers.Contains(sData.Key))
                    {
                        toggleButton.IsChecked = true;
                    }
                }
                // TryFindResource returns null when the style is missing, which leaves the default
                // look instead of throwing.
                toggleButton.Style = Application.Current.TryFindResource("ToggleButton_Select") as Style;
                NumbersPanel.Children.Add(toggleButton);
                _buttons.Add(sData.Key, toggleButton);
            }
            // Final visibility of the shortcut row: shown only in multi-select mode with more than
            // three numbers, replacing the value set at the start of Init.
            StackPanel_SelectData.Visibility = _isMultiple && NumbersPanel.Children.Count > 3 ? 
                Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 获取选定的列表
        /// </summary>
        /// <returns></returns>
        public List<int> GetSelectedNumbers()
        {
            // Null until Init has run.
            if (_buttons == null)
            {
                return null;
            }
            // Only buttons whose IsChecked is exactly true count, and keys come back in ascending
            // order whatever the dictionary order was.
            return
                _buttons.Where(x => x.Value.IsChecked == true).Select(y => y.Key).OrderBy(z => z).ToList();
        }

        #endregion

        #region 事件响应

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                button.IsChecked = true;
            }
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                button.IsChecked = false;
            }
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                button.IsChecked = !button.IsChecked.Value;
            }
        }

        private void Button_SelectDa_Click(object sender, RoutedEventArgs e)
        {
            // Midpoint of the key range, kept as a float. Keys 1 to 11 give 6.0, so big checks 7
            // to 11 and leaves the middle 6 unchecked; keys 0 to 9 give 4.5, so big checks 5 to 9.
            var defValue = (_maxDataValue + _minDataValue) / 2.0f;
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                var value = Convert.ToInt32(button.Content);
                button.IsChecked = value > defValue;
            }

        }

        private void Button_SelectXiao_Click(object sender, RoutedEventArgs e)
        {
            // Same midpoint as big, but values strictly below it are checked, so with keys 1 to 11
            // the small shortcut checks 1 to 5.
            var defValue = (_maxDataValue + _minDataValue) / 2.0f;
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                var value = Convert.ToInt32(button.Content);
                button.IsChecked = value < defValue;
            }
        }

        private void Button_SelectDan_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                var value = Convert.ToInt32(button.Content);
                // Odd values are checked and all others unchecked, so this replaces the current
                // selection rather than adding to it.
                button.IsChecked = value % 2 == 1;
            }
        }

        private void Button_SelectShuang_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton button in NumbersPanel.Children)
            {
                var value = Convert.ToInt32(button.Content);
                button.IsChecked = value % 2 == 0;
            }
        }



        #endregion



    }
}
