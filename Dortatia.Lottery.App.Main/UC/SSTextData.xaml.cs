/*
 * Holds one predicted value in a text box and selects its whole text when the box takes focus, so
 * typing replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortatia.Lottery.App.UC
{
    public partial class SSTextData :UserControl
    {
        public SSTextData()
        {
            InitializeComponent();
        }

        public SSTextData(string value)
            : this()
        {
            Plan_GuessValue = value;
        }

        public string Plan_GuessValue
        {
            get
            {
                return TextBox_GuessValue.Text;
            }
            set
            {
                TextBox_GuessValue.Text = value;
                // The tooltip is refreshed on every assignment, so it shows the value last set
                // through this property.
                TextBox_GuessValue.ToolTip = "当前预测值： " + value;
            }
        }
        /// <summary>
        /// While unfocused, a click only focuses the box and is marked handled, so it does not
        /// place the caret and undo the select-all.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.Focus();
            e.Handled = true;
        }

        private void TextBox_GuessValue_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.SelectAll();
            e.Handled = true;
            // Unhooked once focused so later clicks edit normally; LostFocus hooks it back.
            textBox.PreviewMouseDown -= OnPreviewMouseDown;
        }

        private void TextBox_GuessValue_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.PreviewMouseDown += OnPreviewMouseDown;
        }
    }
}
