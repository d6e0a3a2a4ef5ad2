/*
 * Dialog for choosing a plan's cycle count, either by typing a number or by picking a preset radio
 * button. Presets and the number editor keep each other in sync: checking a preset writes its
 * number into the editor, and each editor change re-checks the preset whose Tag matches. The
 * caller reads SelectedData after the dialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 修改计划周期次数窗口
    /// </summary>
    public partial class UpdatePlanCycleCountWindow : RGBWindow
    {
        public UpdatePlanCycleCountWindow()
        {
            InitializeComponent();
        }

        public UpdatePlanCycleCountWindow(int cycleCount)
            : this()
        {
            NumberEditor_Data.Value = cycleCount;
            // Checks the matching preset for the starting count. If no preset matches, every radio
            // button is left unchecked.
            SelectRadioButton(cycleCount.ToString());

            // Focus is set on Loaded because the editor cannot take focus before the window is
            // shown.
            Loaded += UpdatePlanCycleCountWindow_Loaded;
        }

        void UpdatePlanCycleCountWindow_Loaded(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Focus();
            NumberEditor_Data.SelectAll();
        }

        private void SelectRadioButton(string data)
        {
            // Every child of Panel_RBT is cast to RadioButton, and its Tag is compared as a string
            // with the value.
            foreach (RadioButton rb in Panel_RBT.Children)
            {
                // Checks the matching preset and clears the rest. Typing 25 unchecks all of them,
                // and typing 30 checks the 30 preset.
                rb.IsChecked = rb.Tag.ToString() == data;
            }
        }

        public int SelectedData
        {
            // Truncates the editor value to an int.
            get { return (int)NumberEditor_Data.Value; }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog and returns this value to
            // the caller.
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #region RadioButton的选择自动填充编辑框


        private void RadioButton_10_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 10;
        }

        private void RadioButton_20_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 20;
        }

        private void RadioButton_30_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 30;
        }

        private void RadioButton_40_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 40;
        }

        private void RadioButton_50_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 50;
        }

        private void RadioButton_100_Checked(object sender, RoutedEventArgs e)
        {
            NumberEditor_Data.Value = 100;
        }

        private void NumberEditor_Data_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Re-checking the preset that set this value changes nothing, so the two handlers do
            // not loop.
            SelectRadioButton(e.NewValue.ToString());
        }

        #endregion

   
    }
}
