/*
 * Builds one digit-position row. The constructor turns each value of the supplied data into a
 * styled toggle button in Panel_Data, pre-checks the ones named in SelectedNumber, and shows or
 * hides the add row, tip button and delete button from flags on that data. _selectedButtons tracks
 * the buttons counted as picked, and the Checked and Unchecked handlers keep it in step with
 * CheckBox_Key, so the box is ticked while picks remain. The quick buttons map their caption to a
 * selection state, and SelectChanges rewrites every toggle in panel order. The delete button takes
 * the whole row out of its WrapPanel parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using ZalvaNex.Controls;
using Dortatia;

namespace Dortatia.Lottery.App.UC
{
    public partial class SSDataView : UserControl
    {
        /// <summary>
        /// Row definition passed to the second constructor; the parameterless constructor leaves it
        /// null, so the tip handlers that read it need a row built from data.
        /// </summary>
        private SSData _ssData;
        /// <summary>
        /// Buttons counted as picked: NumberButton_Checked adds by distinct caption text, NumberButton_Unchecked
        /// removes, and SelectChanges reads its count to set CheckBox_Key.
        /// </summary>
        public List<ToggleButton> _selectedButtons = new List<ToggleButton>();
        public SSDataView()
        {
            InitializeComponent();
        }
        public SSDataView(SSData ssData)
            : this()
        {
            _ssData = ssData;
            // Add-mode rows show only the name in StackPanel_Add, with the quick-button row and
            // the data panel collapsed; the name is still written to TextBlock_SSName below.
            if (ssData.isShowAddOne)
            {
                StackPanel_Normal.Visibility = Visibility.Collapsed;
                StackPanel_Add.Visibility = Visibility.Visible;
                TextBlock_SSAddName.Text = _ssData.Name;
                Panel_Data.Visibility = Visibility.Collapsed;
            }
            TextBlock_SSName.Text = _ssData.Name;
            // The tip button appears only when there is tip text to show.
            if (string.IsNullOrEmpty(ssData.Tip))
            {
                Button_Tip.Visibility = Visibility.Collapsed;
            }
            else
            {
                Button_Tip.Visibility = Visibility.Visible;
            }

            if (_ssData.IsShowDelete)
            {
                Button_Delete.Visibility = Visibility.Visible;
            }
            else
            {
                Button_Delete.Visibility = Visibility.Collapsed;
            }

            // One toggle button per value, added in the dictionary's value order, which fixes the
            // index used by position-based pre-selection and by the big/small split in
            // SelectChanges.
            foreach (var str in _ssData.DataList.Values)
            {
                //判断是否是汉字UI界面 是的话便隐藏第一个按钮
                char[] chars = str.ToCharArray();
                // Each character overwrites the visibility of Button_da and of the odd and even
                // buttons, which read captions as numbers, so the last character of the last value
                // decides it; for example, values "1" and "2" leave them visible.
                for (int j = 0; j < chars.Length; j++)
                {
                    if (chars[j] >= 0x4e00 && chars[j] <= 0x9fbb)
                    {
                        Button_da.Visibility = Visibility.Collapsed;
                        Button_ji.Visibility = Button_ou.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Button_da.Visibility = Visibility.Visible;
                        Button_ji.Visibility = Button_ou.Visibility = Visibility.Visible;
                    }
                }

                string tbt = "ToggleButton_Select";
                // FindResource searches this control's resources, then upward and into application
                // resources; the control has no parent yet inside the constructor, so the style
                // must be reachable without one or FindResource throws.
                Style style = this.FindResource(tbt) as Style;
                ToggleButton button = new ToggleButton();
                button.Style = style;
                button.Content = str;
                // The handlers are attached before IsChecked is set below, so pre-checking already
                // runs NumberButton_Checked and ticks CheckBox_Key.
                button.Checked += NumberButton_Checked;
                button.Unchecked += NumberButton_Unchecked;
                if (_ssData.SelectedNumber!=null && _ssData.SelectedNumber.Count>0)
                {
                    // For Han-character values every button goes into the list here, and checking
                    // is done later by position, because such captions cannot be compared as
                    // numbers.
                    if (ssData.IsHaveCheckedHanZi)
                    {
                        _selectedButtons.Add(button);
                    }
                    else
                    {
                        // Numeric mode matches by value, and each caption is parsed with
                        // Convert.ToInt32, so captions must be integer text here; for example,
                        // SelectedNumber {3} checks the button captioned "3". Checking runs
                        // NumberButton_Checked, which already lists the button, so it is listed once.
                        foreach (int number in _ssData.SelectedNumber)
                        {
                            if (number == Convert.ToInt32(button.Content))
                            {
                                button.IsChecked = true;
                                if (!_selectedButtons.Contains(button))
                                    _selectedButtons.Add(button);
                            }
                        }
                    }
                }
                Panel_Data.Children.Add(button);
            }

            // Position-based pre-selection runs after all buttons exist: index counts buttons in
            // panel order, so SelectedNumber {0, 2} checks the first and third buttons.
            if (ssData.IsHaveCheckedHanZi)
            {
                int index = 0;
                // Before loading, the WrapPanel's visual children are exactly the buttons just
                // added, in insertion order.
                foreach (ToggleButton toggleButton in this.GetChildObjects<ToggleButton>(Panel_Data))
                {
                    if (_ssData.SelectedNumber != null && _ssData.SelectedNumber.Count > 0)
                    {
                        foreach (int number in _ssData.SelectedNumber)
                        {
                            if (number == index)
                            {
                                toggleButton.IsChecked = true;
                           }
                        }
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// After the unchecked button is removed, CheckBox_Key stays ticked only if some button
        /// left in the list is still checked; for example, a list {A checked, B} leaves it ticked
        /// after B is unchecked.
        /// </summary>
        private void NumberButton_Unchecked(object sender, RoutedEventArgs e)
        {
            _selectedButtons.Remove((sender as ToggleButton));
            bool isSelectChange = true;
            foreach (ToggleButton button in _selectedButtons)
            {
                if (button.IsChecked == true)
                {
                    isSelectChange = false;
                }
            }
            if (isSelectChange)
            {
               
                CheckBox_Key.IsChecked = false;
            }
            else
            {
              
                CheckBox_Key.IsChecked = true;
            }
        }

        /// <summary>
        /// A button is added only when no listed button has the same caption text, so re-checking a
        /// button does not add it twice; CheckBox_Key is ticked on every check.
        /// </summary>
        private void NumberButton_Checked(object sender, RoutedEventArgs e)
        {
            bool isSelectChange = true;
            ToggleButton button = sender as ToggleButton;
            if (_selectedButtons == null)
            {
                _selectedButtons = new List<ToggleButton>();
            }
            foreach (ToggleButton btn in _selectedButtons)
            {
                if (btn.Content.ToString()==button.Content.ToString())
                {

                    isSelectChange = false;
                }
            }
            if (isSelectChange)
            {
                
                _selectedButtons.Add(button);
            }
           
            CheckBox_Key.IsChecked = true;
        }
        /// <summary>
        /// The button's caption alone selects the state, so a caption changed in the XAML without a
        /// matching case here makes that button do nothing.
        /// </summary>
        private void Select_Change(object sender, RoutedEventArgs e)
        {
            if (_selectedButtons == null)
            {
                _selectedButtons = new List<ToggleButton>();
            }
            string str = (sender as Button).Content.ToString();
            switch (str)
            {
                case "大":
                    SelectChanges(SSSelectState.Big);
                    break;
                case "小":
                    SelectChanges(SSSelectState.MinOr);
                    break;
                case "奇":
                    SelectChanges(SSSelectState.OddNumber);
                    break;
                case "偶":
                    SelectChanges(SSSelectState.EvenNumber);
                    break;
                case "全":
                    SelectChanges(SSSelectState.All);
                    break;
                case "反":
                    SelectChanges(SSSelectState.OtherSelect);
                    break;
                case "清":
                    SelectChanges(SSSelectState.None);
                    break;
            }
        }
        private void Button_Message_tolTip(object sender, RoutedEventArgs e)
        {
            ZalvaNex.Controls.MessageToolTip.Show(_ssData.Tip, 2000, null);
        }

        /// <summary>
        /// The border hover paints Button_Tip's border and Button_k's text with one brush, so the
        /// two stacked buttons react as one; MouseLeave restores both.
        /// </summary>
        private void Button_Tip_MouseEnter(object sender, MouseEventArgs e)
        {
          
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            Button_Tip.BorderBrush = Background;
            Button_k.Foreground = Background;
        }

        private void Button_Tip_MouseLeave(object sender, MouseEventArgs e)
        {
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            SolidColorBrush Background1 = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
            Button_Tip.BorderBrush = Background;
            Button_k.Foreground = Background1;
        }

        /// <summary>
        /// Tooltips are assigned from the current tip text on each hover, for both stacked buttons,
        /// so a changed Tip shows on the next hover.
        /// </summary>
        private void Button_k_MouseEnter(object sender, MouseEventArgs e)
        {
            Button_k.ToolTip = _ssData.Tip;
            Button_Tip.ToolTip= _ssData.Tip;
        }

        /// <summary>
        /// Collapsing first hides the row even when its parent is not a WrapPanel and it cannot be
        /// removed.
        /// </summary>
        private void Button_d_Click(object sender, RoutedEventArgs e)
        {
            Select_UserControl.Visibility = Visibility.Collapsed;


            DependencyObject parent = VisualTreeHelper.GetParent(Select_UserControl);
            if (parent is WrapPanel)
            {
                WrapPanel wPanel = (parent as WrapPanel);
                wPanel.Children.Remove(Select_UserControl);
               
                // When at most two children remain in the WrapPanel, every TextBlock found
                // anywhere in its visual subtree is made visible, including the name texts inside
                // the remaining rows.
                if (wPanel.Children.Count<=2)
                {
                    foreach (TextBlock tblBlock in GetChildObjects<TextBlock>(wPanel))
                    {
                        tblBlock.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the delete button restores its resting look: the fill is reset, and the border
        /// and the × text are painted with the accent brush.
        /// </summary>
        private void Button_Delete_MouseLeave(object sender, MouseEventArgs e)
        {
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            SolidColorBrush Background1 = new SolidColorBrush(Color.FromArgb(255, 255,255,255));
            Button_Delete.BorderBrush = Background;
            Button_d.Foreground = Background;
            Button_Delete.Background = Background1;
        }

        /// <summary>
        /// Hover inverts that look: Button_Delete is filled with the accent brush, and the × text
        /// takes the light brush.
        /// </summary>
        private void Button_Delete_MouseEnter(object sender, MouseEventArgs e)
        {
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            SolidColorBrush Background1 = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            Button_Delete.Background = Background;
            Button_d.Foreground = Background1;
        }
        /// <summary>
        /// 根据事件改变界面数值
        /// </summary>
        /// <param name="type"></param>
        private void SelectChanges(SSSelectState type)
        {
            // With no buttons there is nothing to change.
            int count = Panel_Data.Children.Count;
            if (count == 0)
            {
                return;
            }
            int index = 0;
            // Split point for big and small; for example, 10 buttons give cenIndex 5.
            int cenIndex = count / 2;
            // Clearing unchecks every button, which runs NumberButton_Unchecked and removes each checked
            // button from _selectedButtons; the key box is then cleared directly.
            if (type == SSSelectState.None)
            {
                foreach (ToggleButton toggleButton in Panel_Data.Children)
                {

                    toggleButton.IsChecked = false;
                }
                CheckBox_Key.IsChecked = false;
                return;
            }
            foreach (ToggleButton toggleButton in Panel_Data.Children)
            {
                // Big with an even count checks indices from cenIndex up, so 10 buttons check 5 to
                // 9. With an odd count the middle one is skipped, so 11 buttons (cenIndex 5) check
                // 6 to 10.
                if (type == SSSelectState.Big)
                {
                    if (count % 2 == 0)
                    {
                        if (index >= cenIndex)
                        {
                            toggleButton.IsChecked = true;
                        }
                        else
                        {
                            toggleButton.IsChecked = false;
                        }

                    }
                    else
                    {
                        if (index > cenIndex)
                        {
                            toggleButton.IsChecked = true;
                        }
                        else
                        {
                            toggleButton.IsChecked = false;
                        }
                    }
                }
                else if (type == SSSelectState.MinOr)
                {
                    // Small checks the indices below cenIndex for both parities, so 10 buttons and
                    // 11 buttons both check 0 to 4; with an odd count the middle button is left
                    // unchecked by both big and small.
                    if (count % 2 == 0)
                    {
                        if (index < cenIndex)
                        {
                            toggleButton.IsChecked = true;
                        }
                        else
                        {
                            toggleButton.IsChecked = false;
                        }
                    }
                    else
                    {
                        if (index < cenIndex)
                        {
                            toggleButton.IsChecked = true;
                        }
                        else
                        {
                            toggleButton.IsChecked = false;
                        }
                    }

                }
                else if (type == SSSelectState.OddNumber)
                {
                    // Odd and even read the caption as an integer, so these states need numeric
                    // captions; for example, caption "7" is checked by odd and cleared by even.
                    if (Convert.ToInt32(toggleButton.Content) % 2 == 0)
                    {
                        toggleButton.IsChecked = false;
                    }
                    else if (Convert.ToInt32(toggleButton.Content) % 2 != 0)
                    {

                        toggleButton.IsChecked = true;
                    }
                }
                else if (type == SSSelectState.EvenNumber)
                {
                    if (Convert.ToInt32(toggleButton.Content) % 2 == 0)
                    {
                        toggleButton.IsChecked = true;
                    }
                    else if (Convert.ToInt32(toggleButton.Content) % 2 != 0)
                    {

                        toggleButton.IsChecked = false;
                    }
                }
                else if (type == SSSelectState.All)
                {
                    toggleButton.IsChecked = true;
                }
                else if (type == SSSelectState.OtherSelect)
                {
                    // Inverse flips each button, and the resulting Checked and Unchecked events
                    // update _selectedButtons.
                    if (toggleButton.IsChecked == true)
                    {
                        toggleButton.IsChecked = false;
                    }
                    else
                    {
                        toggleButton.IsChecked = true;
                    }

                }
                else
                {
                    toggleButton.IsChecked = false;
                }

                // This runs after each button's change, so the last pass leaves CheckBox_Key
                // ticked exactly when the list, as updated by those events, is non-empty.
                if (_selectedButtons == null || _selectedButtons.Count == 0)
                {
                    CheckBox_Key.IsChecked = false;
                }
                else
                {
                    CheckBox_Key.IsChecked = true;
                }

                index++;
            }

        }
    

        /// <summary> 
        /// 在指定范围中遍历查询指定类型的所有可视元素 
        /// </summary> 
        /// <typeparam name="T"></typeparam> 
        /// <param name="obj">所在的范围</param> 
        public  List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            // Depth-first, pre-order walk of the visual tree below obj: a match is listed before
            // its own descendants, and the search continues inside matches. obj itself is never
            // included, and a leaf returns an empty list.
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
        /// Hovering the row darkens its border; MouseLeave returns it to the lighter resting shade.
        /// </summary>
        private void Select_UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 184, 184, 184));
            Select_UserControl.BorderBrush = Background;
        }

        private void Select_UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255,222,222,222));
            Select_UserControl.BorderBrush = Background;
        }

  
    }
}
