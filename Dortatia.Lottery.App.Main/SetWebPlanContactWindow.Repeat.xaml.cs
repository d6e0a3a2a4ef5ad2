/*
 * Dialog for editing one contact: radio buttons choose WeChat or QQ, and a text editor holds the
 * ID. The Checked handlers write the chosen type into the editor's Tag, and ContactType reads it
 * back from there. The two-argument constructor checks QQ only for the exact text "QQ"; any other
 * type, including null, checks WeChat.
 */
using ZalvaNex.Controls;
using System.Windows;
using System.Windows.Controls;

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
            RadioButton_Wechat.IsChecked = true;
        }
        public SetWebPlanContactWindow(string contactType, string contact)
        {
            InitializeComponent();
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


        #region Event
        /// <summary>
        /// Focusing and selecting all means typing replaces the existing contact at once.
        /// </summary>
        private void SetWebPlanContactWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.TextEditor_Data.Focus();
            this.TextEditor_Data.SelectAll();
        }
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // An empty contact is allowed; OK is refused only when text was entered but no type is
            // set in Tag.
            if (!string.IsNullOrWhiteSpace(this.Contact) && string.IsNullOrWhiteSpace(this.ContactType))
            {
                CoreApp.CurApp.ShowMessage("请选择联系方式", "");
                return;
            }
            this.DialogResult = true;
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void RadioButton_Wechat_Checked(object sender, RoutedEventArgs e)
        {
            // The Tag holds the contact type string returned by ContactType, and EmptyTip changes
            // the editor's hint to fit.
            TextEditor_Data.Tag = "微信";
            TextEditor_Data.EmptyTip = "请输入微信号";
        }
        private void RadioButton_QQ_Checked(object sender, RoutedEventArgs e)
        {
            TextEditor_Data.Tag = "QQ";
            TextEditor_Data.EmptyTip = "请输入QQ号";
        }
        #endregion

        public string Contact
        {
            get { return TextEditor_Data.Text; }
        }
        public string ContactType
        {
            get
            {
                // Tag is null only if no Checked handler has run yet.
                if (TextEditor_Data.Tag == null)
                {
                    return null;
                }
                return TextEditor_Data.Tag.ToString();
            }
        }
    }
}
