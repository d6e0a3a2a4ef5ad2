/*
 * Builds a panel of toggle buttons from a map of integer keys to display text and reports which
 * keys are checked. Init must run first: it stores the map, creates one button per entry in
 * NumbersPanel, pre-checks keys found in the given list and fills _buttons, which
 * GetSelectedNumbers reads. In multi-select mode the buttons are ToggleButtons, and shortcut
 * buttons check all, none, the inverse, or the large, small, odd or even numbers. In single-select
 * mode RadioButtons in one panel make the choice exclusive. The large, small, odd and even
 * shortcuts read each button's text as an integer, so Init hides them unless every text parses to
 * its own key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using Dortatia;
using ZalvaNex.WinAPI;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// NumberSelector.xaml 的交互逻辑
    /// </summary>
    public partial class NumberSelector : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Keys to pre-check, read only while Init builds the buttons.
        /// </summary>
        private List<int> _sSelectNumbers;
        private Dictionary<int, string> _sDataDuring;
        private List<int> _selectNumbers;
        private Dictionary<int, System.Windows.Controls.Primitives.ToggleButton> _buttons;
        /// <summary>
        /// Smallest and largest key, used to find the midpoint for the large and small shortcuts.
        /// </summary>
        private int _maxDataValue;
        private int _minDataValue;
        private bool _isMultiple = true;

        public NumberSelector()
        {
            InitializeComponent();
        }


        public void Init(Dictionary<int, string> sDataDuring, List<int> sSelectNumbers, bool isMultiple = true)
        {
            _sDataDuring = sDataDuring;
            _sSelectNumbers = sSelectNumbers;
            _isMultiple = isMultiple;

            _selectNumbers = new List<int>();
            Visibility visibility = isMultiple ? Visibility.Visible : Visibility.Collapsed;
            StackPanel_SelectData.Visibility = visibility;
            if (_isMultiple)
            {
                Button_SelectDa.Visibility = visibility;
                Button_SelectXiao.Visibility = visibility;
                Button_SelectDan.Visibility = visibility;
                Button_SelectShuang.Visibility = visibility;

                foreach (var item in _sDataDuring)
                {
                    int tmp = 0;
                    // For example, a map entry {1: "01"} parses "01" as 1 and matches its key, but
                    // {1: "A"} fails to parse, so the four shortcuts are hidden.
                    if (!int.TryParse(item.Value, out tmp) || tmp != item.Key)
                    {
                        Button_SelectDa.Visibility = Visibility.Hidden;
                        Button_SelectXiao.Visibility = Visibility.Hidden;
                        Button_SelectDan.Visibility = Visibility.Hidden;
                        Button_SelectShuang.Visibility = Visibility.Hidden;
                        break;
                    }
                }
            }

            // Min and Max throw on an empty sequence, so Init needs at least one entry in the map.
            _minDataValue = _sDataDuring.Keys.Min();
            _maxDataValue = _sDataDuring.Keys.Max();

            NumbersPanel.Children.Clear();
            _buttons = new Dictionary<int, ToggleButton>(_sDataDuring.Count);
            foreach (KeyValuePair<int, string> item in _sDataDuring)
            {
                ToggleButton button = null;
                if (_isMultiple)
                {
                    button = new ToggleButton { Content = item.Value };
                }
                else
                {
                    // RadioButton derives from ToggleButton, so it fits the same dictionary, and
                    // RadioButtons sharing a parent with no GroupName uncheck each other.
                    button = new RadioButton { Content = item.Value };
                }
                if (_sSelectNumbers != null && _sSelectNumbers.Contains(item.Key))
                {
                    button.IsChecked = true;
                }
                button.Style = Application.Current.TryFindResource("ToggleButton_Select") as Style;
                NumbersPanel.Children.Add(button);
                _buttons.Add(item.Key, button);
            }
            // This replaces the visibility set above: the shortcut bar shows only in multi-select
            // mode with more than three numbers.
            StackPanel_SelectData.Visibility = _isMultiple && NumbersPanel.Children.Count > 3 ? Visibility.Visible : Visibility.Collapsed;
        }

        public List<int> GetSelectedNumbers()
        {
            if (_buttons == null)
            {
                return null;
            }
            // IsChecked is a nullable bool, so comparing with true treats an indeterminate null as
            // unchecked. Keys come back in ascending order, and null is returned before Init has
            // run.
            return _buttons.Where(x => x.Value.IsChecked == true).Select(y => y.Key).OrderBy(z => z).ToList();
        }

        private void Button_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            IEnumerator enumerator = NumbersPanel.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ToggleButton btn = enumerator.Current as ToggleButton;
                btn.IsChecked = true;
            }
        }

        private void Button_SelectNone_Click(object sender, RoutedEventArgs e)
        {
            IEnumerator enumerator = NumbersPanel.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ToggleButton btn = enumerator.Current as ToggleButton;
                btn.IsChecked = false;
            }
        }

        private void Button_SelectBack_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                // Flips each button's state, which inverts the whole current selection.
                item.IsChecked = !item.IsChecked.Value;
            }
        }

        private void Button_SelectDa_Click(object sender, RoutedEventArgs e)
        {
            // The midpoint is computed in float so an even-sized range lands between two keys: for
            // keys 1 to 11 it is 6.0, large checks 7 to 11 and small checks 1 to 5.
            float midValue = ((float)_maxDataValue + (float)_minDataValue) / 2.0f;
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int tmp = Convert.ToInt32(item.Content);
                // Each shortcut assigns every button, so it replaces the selection rather than
                // adding to it.
                item.IsChecked = tmp > midValue;
            }
        }

        private void Button_SelectXiao_Click(object sender, RoutedEventArgs e)
        {
            float midValue = ((float)_maxDataValue + (float)_minDataValue) / 2.0f;
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int tmp = Convert.ToInt32(item.Content);
                // A key equal to the midpoint, such as 6 for keys 1 to 11, is checked by neither
                // large nor small.
                item.IsChecked = tmp < midValue;
            }
        }

        private void Button_SelectDan_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int tmp = Convert.ToInt32(item.Content);
                // The parity test uses the parsed text, which Init has checked equals the key
                // whenever these buttons are visible.
                item.IsChecked = (tmp % 2) == 1;
            }
        }

        private void Button_SelectShuang_Click(object sender, RoutedEventArgs e)
        {
            foreach (ToggleButton item in NumbersPanel.Children)
            {
                int tmp = Convert.ToInt32(item.Content);
                item.IsChecked = (tmp % 2) == 0;
            }
        }
    }
}
