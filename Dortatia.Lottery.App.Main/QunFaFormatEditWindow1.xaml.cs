/*
 * Copies every setting of the session's PlanQunFaFormatManager into the dialog's controls when the
 * window is built, lets the user edit them, and writes all of them back only when OK is pressed,
 * so Cancel leaves the manager untouched. The font colour is carried between the colour picker,
 * the preview border and the saved setting as an "R,G,B" string held in the border's Tag. The
 * picture-settings panel is shown or hidden to follow the picture-send check box. Turning on
 * auto-export asks for a file path when none is set, and turns itself back off if no path is
 * chosen.
 */
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QunFaFormatEditWindow1.xaml 的交互逻辑
    /// </summary>
    public partial class QunFaFormatEditWindow1 : RGBWindow
    {
        const string SETTING_NODE_NAME = "QunFaFormatEditWindow";
        public QunFaFormatEditWindow1()
        {
            this.InitializeComponent();
            // The saved picture-send value decides, as it is loaded into the check box below; Is_Pic
            // applies the same rule whenever the check box is clicked.
            if (CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend)
            {
                Pic_Setting.Visibility = Visibility.Visible;
            }
            else {
                Pic_Setting.Visibility = Visibility.Collapsed;
            }
            // The two radio buttons share one group and together store a single boolean: false
            // selects rbB and true selects rbA, and Button_Ok_Click maps it back the same way.
            if (CoreApp.CurApp.CurSession.PlanQunFaFormatManager.Qunfaneirong == false)
            {
                rbA.IsChecked = false; rbB.IsChecked = true;
            }
            else {
                rbA.IsChecked = true; rbB.IsChecked = false;
            }
            TextEditor_PlanNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick;
            TextEditor_TopTitle.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle;
            TextEditor_BottomTip.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.BottomTip;
            NumberEditor_DataCount.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.DataCount;
            CheckBox_ShowLotteryDataForHead.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryDataForHead;
            CheckBox_ShowLotteryData.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryData;
            CheckBox_ShowClycleIndex.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowRightIndex;
            CheckBox_ShowClycleData.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowClycleData;
            CheckBox_RemoveError.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveError;
            CheckBox_RemoveAllError.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveAllError;
            CheckBox_MarkTime.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.MarkTime;
            TextEditor_RightNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RightNick;
            TextEditor_ErrorNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ErrorNick;
            TextEditor_WaitNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.WaitNick;
            TextEditor_SplitChar1.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString1;
            TextEditor_SplitChar2.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString2;
            NumberEditor_SendDelay.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendDelay;
            NumberEditor_SendFirstDelay.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendFirstDelay;
            CheckBox_kaijiangshijian.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.KjShijian;
            CheckBox_PictureSend.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend;
            NumberEditor_FontSize.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize;
            NumberEditor_PictureWidth.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth;
            // The Tag keeps the colour as text such as "255,0,0"; the colour picker parses it and
            // Button_Ok_Click saves it unchanged as FontColor.
            BorderEdit_FontColor.Tag = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor;
            BorderEdit_FontColor.Background = new SolidColorBrush(ZalvaNex.Controls.StyleService.GetColorFromRGB(CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor));
            CheckBox_ExportPlan.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan;
            TextEditor_ExportPlanPath.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath;
            // Attached only after IsChecked has been restored, so loading a stored true value does
            // not raise this handler and open the path dialog.
            CheckBox_ExportPlan.Checked += CheckBox_ExportPlan_Checked;

            rbA.Checked += radio_Checked;
            rbB.Checked += radio_Checked;
        }

        
        private void radio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb == null)
                return;
        }


        /// <summary>
        /// Copies every control back into the shared manager, then sets DialogResult, which closes
        /// the dialog with a true result.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than true, including null, is stored as false.
            if (rbA.IsChecked == true)
                CoreApp.CurApp.CurSession.PlanQunFaFormatManager.Qunfaneirong = true;
            else
                CoreApp.CurApp.CurSession.PlanQunFaFormatManager.Qunfaneirong = false;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick = TextEditor_PlanNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle = TextEditor_TopTitle.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.BottomTip = TextEditor_BottomTip.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.DataCount = (int)NumberEditor_DataCount.Value;
            // IsChecked.Value throws if IsChecked is null; these check boxes are not three-state,
            // so a click leaves them only true or false.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryDataForHead = CheckBox_ShowLotteryDataForHead.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryData = CheckBox_ShowLotteryData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowRightIndex = CheckBox_ShowClycleIndex.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowClycleData = CheckBox_ShowClycleData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveError = CheckBox_RemoveError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveAllError = CheckBox_RemoveAllError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.MarkTime = this.CheckBox_MarkTime.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RightNick = TextEditor_RightNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ErrorNick = TextEditor_ErrorNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.WaitNick = TextEditor_WaitNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString1 = TextEditor_SplitChar1.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString2 = TextEditor_SplitChar2.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendDelay = (int)NumberEditor_SendDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendFirstDelay = (int)NumberEditor_SendFirstDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.KjShijian = CheckBox_kaijiangshijian.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend = CheckBox_PictureSend.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize = (int)NumberEditor_FontSize.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth= (int)NumberEditor_PictureWidth.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor = BorderEdit_FontColor.Tag.ToString();
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan = CheckBox_ExportPlan.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath = TextEditor_ExportPlanPath.Text;

            this.DialogResult = true;
        }
        /// <summary>
        /// Opens a Windows Forms colour picker that starts on the current colour and updates the
        /// preview only if the user confirms.
        /// </summary>
        private void BorderEdit_FontColor_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Forms.ColorDialog colorPanel = new System.Windows.Forms.ColorDialog();
            // For the Tag "0,128,255" the split gives "0", "128" and "255", which become the red,
            // green and blue bytes. RemoveEmptyEntries drops blanks from doubled commas, and
            // Convert.ToByte throws on a part above 255 or one that is not a number.
            string[] rgb = BorderEdit_FontColor.Tag.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            colorPanel.Color = System.Drawing.Color.FromArgb(Convert.ToByte(rgb[0]), Convert.ToByte(rgb[1]), Convert.ToByte(rgb[2]));
            if (colorPanel.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Written back in the same "R,G,B" form, for example "12,34,56", so the parse
                // above and the saved FontColor keep one format.
                BorderEdit_FontColor.Tag = colorPanel.Color.R + "," + colorPanel.Color.G + "," + colorPanel.Color.B;
                BorderEdit_FontColor.Background = new SolidColorBrush(ZalvaNex.Controls.StyleService.GetColorFromRGB(BorderEdit_FontColor.Tag.ToString()));
            }
        }
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Only picks a file name, limited to .txt by the filter, and puts it in the path box;
        /// nothing is written here. Cancelling leaves the box unchanged.
        /// </summary>
        private void button_SelectPath_Click(object sender, RoutedEventArgs e)
        {
            var diag = new System.Windows.Forms.SaveFileDialog();
            diag.Title = "选择计划数据自动导出的路径";
            diag.Filter = "文本文档(*.txt)|*.txt";
            if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.TextEditor_ExportPlanPath.Text = diag.FileName;
            }
        }

        /// <summary>
        /// Runs each time the export box becomes checked. With no path set it opens the save
        /// dialog, and if the path is still blank afterwards, meaning the user cancelled, it
        /// unchecks the box again.
        /// </summary>
        private void CheckBox_ExportPlan_Checked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.TextEditor_ExportPlanPath.Text))
            {
                this.button_SelectPath_Click(null,null);
            }
            if (string.IsNullOrWhiteSpace(this.TextEditor_ExportPlanPath.Text))
            {
                // Setting false raises Unchecked rather than Checked, so this handler is not
                // entered again.
                this.CheckBox_ExportPlan.IsChecked = false;
            }
        }

        /// <summary>
        /// Wired to the check box's Click event in XAML; Click fires after the toggle, so IsChecked
        /// already holds the new state.
        /// </summary>
        private void Is_Pic(object sender, RoutedEventArgs e) {

            if (CheckBox_PictureSend.IsChecked.Value)
            {
                Pic_Setting.Visibility = Visibility.Visible;
            }
            else {
                Pic_Setting.Visibility = Visibility.Collapsed;
            }
        }


    }
}
