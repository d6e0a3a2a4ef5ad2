/*
 * Dialog for choosing a plan's cycle count, either typed into the number editor or picked from
 * preset radio buttons. The editor value is the single result, read through SelectedData after the
 * dialog closes with true. Each preset's Checked handler writes its number into the editor, and
 * each editor change re-checks the button whose Tag matches, so the two stay in step. A value
 * without a preset, such as 35, leaves every button unchecked.
 */
using System.Windows;
using System.Windows.Controls;

using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    public partial class UpdatePlanCycleCountWindow : RGBWindow
    {
        public UpdatePlanCycleCountWindow()
        {
            InitializeComponent();
        }

        public UpdatePlanCycleCountWindow(int cycleCount)
            : this()
        {
            this.NumberEditor_Data.Value = cycleCount;
            SelectRadioButton(cycleCount.ToString());

            this.Loaded += UpdatePlanCycleCountWindow_Loaded;
        }

        void UpdatePlanCycleCountWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Done on Loaded, once the editor is in the visual tree, so typing immediately
            // replaces the shown value.
            this.NumberEditor_Data.Focus();
            this.NumberEditor_Data.SelectAll();
        }

        private void SelectRadioButton(string data)
        {
            foreach (RadioButton rb in this.Panel_RBT.Children)
            {
                // Compares text, so each Tag must hold the plain integer string that the editor
                // value prints as.
                rb.IsChecked = (rb.Tag.ToString() == data);
            }
        }

        public int SelectedData
        {
            get { return (int)this.NumberEditor_Data.Value; }
        }

        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void RadioButton_10_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 10;
        }

        private void RadioButton_20_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 20;
        }

        private void RadioButton_30_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 30;
        }

        private void RadioButton_40_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 40;
        }

        private void RadioButton_50_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 50;
        }

        private void RadioButton_100_Checked(object sender, RoutedEventArgs e)
        {
            this.NumberEditor_Data.Value = 100;
        }

        private void NumberEditor_Data_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            SelectRadioButton(e.NewValue.ToString());
        }
    }
}
