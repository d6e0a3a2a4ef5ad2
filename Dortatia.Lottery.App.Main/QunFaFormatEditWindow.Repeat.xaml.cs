/*
 * An edit dialog for the group-send format settings held by the current session's
 * PlanQunFaFormatManager. The constructor copies every setting into its control, and OK writes
 * each control back and closes with DialogResult true; Cancel closes with false and writes
 * nothing, so the manager changes only on OK. The font colour travels as an "R,G,B" string kept in
 * the colour border's Tag, with the border's background brush showing that colour. The export
 * checkbox's Checked handler makes sure an export path exists before the option can stay on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QunFaFormatEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QunFaFormatEditWindow : RGBWindow
    {
        private const String SETTING_NODE_NAME = "QunFaFormatEditWindow";

        /// <summary>
        /// Fills each control from the session's format manager, then hooks the export checkbox's
        /// Checked event last.
        /// </summary>
        public QunFaFormatEditWindow()
        {
            InitializeComponent();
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
            CheckBox_PictureSend.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend;
            NumberEditor_FontSize.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize;
            NumberEditor_PictureWidth.Value = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth;
            // Tag keeps the raw "R,G,B" text so that OK and the colour picker can read it back;
            // the brush below is only its on-screen form.
            BorderEdit_FontColor.Tag = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor;
            BorderEdit_FontColor.Background = new System.Windows.Media.SolidColorBrush(
                StyleService.GetColorFromRGB(CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor));
            CheckBox_ExportPlan.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan;
            TextEditor_ExportPlanPath.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath;
            // This is subscribed only after IsChecked has been set from the saved value, so
            // opening the window with auto-export already on does not pop up the save-file dialog.
            CheckBox_ExportPlan.Checked += new RoutedEventHandler(CheckBox_ExportPlan_Checked);
        }

        /// <summary>
        /// Copies every control back into the manager in one pass. Nothing is validated here, and
        /// setting DialogResult closes the window.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick = TextEditor_PlanNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle = TextEditor_TopTitle.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.BottomTip = TextEditor_BottomTip.Text;
            // The number editors' values are cast to int, which drops any fraction, so 2.7 is
            // stored as 2; the same holds for the delays, font size and picture width below.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.DataCount = (int)NumberEditor_DataCount.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryDataForHead = CheckBox_ShowLotteryDataForHead.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryData = CheckBox_ShowLotteryData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowRightIndex = CheckBox_ShowClycleIndex.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowClycleData = CheckBox_ShowClycleData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveError = CheckBox_RemoveError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveAllError = CheckBox_RemoveAllError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.MarkTime = CheckBox_MarkTime.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RightNick = TextEditor_RightNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ErrorNick = TextEditor_ErrorNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.WaitNick = TextEditor_WaitNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString1 = TextEditor_SplitChar1.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString2 = TextEditor_SplitChar2.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendDelay = (int)NumberEditor_SendDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendFirstDelay = (int)NumberEditor_SendFirstDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend = CheckBox_PictureSend.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize = (int)NumberEditor_FontSize.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth = (int)NumberEditor_PictureWidth.Value;
            // Stores whatever "R,G,B" string the colour picker last left in Tag, or the value
            // loaded at start if the picker was never used.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor = BorderEdit_FontColor.Tag.ToString();
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan = CheckBox_ExportPlan.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath = TextEditor_ExportPlanPath.Text;
            DialogResult = true;
        }

        /// <summary>
        /// Opens the Windows Forms colour picker seeded with the current colour and, on OK, stores
        /// the chosen colour back into Tag and the background.
        /// </summary>
        private void BorderEdit_FontColor_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
            // Splitting drops empty entries, so "255,0,128" and "255,,0,128" both give the three
            // parts "255", "0" and "128".
            String[] sc = BorderEdit_FontColor.Tag.ToString().Split(
                new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Each part must parse as a byte: a value such as "300" or a non-number makes
            // Convert.ToByte throw, and fewer than three parts makes the indexing throw. The
            // picker works without alpha.
            dialog.Color = System.Drawing.Color.FromArgb(Convert.ToByte(sc[0]), Convert.ToByte(sc[1]), Convert.ToByte(sc[2]));
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Rewrites Tag in the same comma-separated form with no spaces, for example
                // "255,0,128", so the next click and OK can parse it again.
                BorderEdit_FontColor.Tag = dialog.Color.R + "," + dialog.Color.G + "," + dialog.Color.B;
                BorderEdit_FontColor.Background = new System.Windows.Media.SolidColorBrush(
                    StyleService.GetColorFromRGB(BorderEdit_FontColor.Tag.ToString()));
            }
        }

        /// <summary>
        /// Closes without touching the manager, so edits made in the controls are discarded.
        /// </summary>
        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Lets the user pick the .txt path that plan data is exported to. Only the path text is
        /// set here, and no file is created.
        /// </summary>
        private void button_SelectPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Title = "选择计划数据自动导出的路径";
            dialog.Filter = "文本文档(*.txt)|*.txt";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextEditor_ExportPlanPath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Turning auto-export on needs a path. If the path box is blank, the save dialog is shown,
        /// and if it is still blank afterwards (the dialog was cancelled), the checkbox is turned
        /// back off.
        /// </summary>
        private void CheckBox_ExportPlan_Checked(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(TextEditor_ExportPlanPath.Text))
            {
                // Null sender and arguments are passed because the click handler uses neither.
                this.button_SelectPath_Click(null, null);
            }
            if (String.IsNullOrWhiteSpace(TextEditor_ExportPlanPath.Text))
            {
                CheckBox_ExportPlan.IsChecked = false;
            }
        }
    }
}
