/*
 * A dialog that takes a contact of one of two kinds. The radio buttons' Checked handlers store the
 * kind in the text editor's Tag and change its hint, and the caller reads Contact and ContactType
 * after the dialog returns true.
 */
using ZalvaNex.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SetWebPlanContactWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetWebPlanContactWindow : RGBWindow
    {
        public SetWebPlanContactWindow()
        {
            InitializeComponent();
            // Checking a button fires its Checked handler, which sets the Tag that ContactType
            // reads.
            this.RadioButton_Wechat.IsChecked = true;
        }
        public SetWebPlanContactWindow(string contactType, string contact)
        {
            InitializeComponent();
            // Any type other than "QQ", null included, selects WeChat, so the "微信" value that
            // ContactType returns maps back to the same button.
            if (contactType == "QQ")
            {
                this.RadioButton_QQ.IsChecked = true;
            }
            else
            {
                this.RadioButton_Wechat.IsChecked = true;
            }
            this.TextEditor_Data.Text = contact;
        }
        private void SetWebPlanContactWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the text lets typing replace a preset contact.
            this.TextEditor_Data.Focus();
            this.TextEditor_Data.SelectAll();
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // Only a non-blank contact without a kind is refused; an empty contact is accepted.
            if (!string.IsNullOrWhiteSpace(this.Contact)
                && string.IsNullOrWhiteSpace(this.ContactType))
            {
                CoreApp.CurApp.ShowMessage("请选择联系方式");
                return;
            }
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        public string Contact
        {
            get
            {
                // Returned as typed, with no trimming.
                return this.TextEditor_Data.Text;
            }
        }
        public string ContactType
        {
            get
            {
                if (TextEditor_Data.Tag == null)
                {
                    return null;
                }
                return TextEditor_Data.Tag.ToString();
            }
        }

        private void RadioButton_Wechat_Checked(object sender, RoutedEventArgs e)
        {
            this.TextEditor_Data.Tag = "微信";
            this.TextEditor_Data.EmptyTip = "请输入微信号";
        }

        private void RadioButton_QQ_Checked(object sender, RoutedEventArgs e)
        {
            this.TextEditor_Data.Tag = "QQ";
            this.TextEditor_Data.EmptyTip = "请输入QQ号";
        }
    }
}
