/*
 * A modal dialog that edits the group-send format held in
 * CoreApp.CurApp.CurSession.PlanQunFaFormatManager. The constructor copies every setting into a
 * named control, and the OK handler copies each one back and closes the dialog; Cancel closes it
 * without writing anything, so edits only reach the manager through OK. The font colour is kept in
 * the colour Border's Tag as an "R,G,B" string, which both the colour picker and OK read. Turning
 * on auto export forces a file path to be chosen, and the checkbox is cleared again if none is.
 */
using ZalvaNex.Controls;
using ZalvaNex.WinAPI;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Dortatia.Lottery.App;
using Newtonsoft.Json;
using Dortatia;

namespace Dortatia.Lottery.App
{
    public partial class QunFaFormatEditWindow : RGBWindow
    {
        const string SETTING_NODE_NAME = "QunFaFormatEditWindow";

        /// <summary>
        /// InitializeComponent has to run first, because it creates the named controls that the
        /// following lines fill from the manager.
        /// </summary>
        public QunFaFormatEditWindow()
        {
            this.InitializeComponent();
            this.TextEditor_PlanNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick;
            this.TextEditor_TopTitle.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle;
            this.TextEditor_BottomTip.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.BottomTip;
            // The number editors are given double values here, and OK casts them back to int.
            NumberEditor_DataCount.Value = (double)CoreApp.CurApp.CurSession.PlanQunFaFormatManager.DataCount;
            CheckBox_ShowLotteryDataForHead.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryDataForHead;
            CheckBox_ShowLotteryData.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryData;
            CheckBox_ShowClycleIndex.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowRightIndex;
            CheckBox_ShowClycleData.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowClycleData;
            CheckBox_RemoveError.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveError;
            CheckBox_RemoveAllError.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveAllError;
            CheckBox_MarkTime.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.MarkTime;
            this.TextEditor_RightNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RightNick;
            this.TextEditor_ErrorNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ErrorNick;
            this.TextEditor_WaitNick.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.WaitNick;
            this.TextEditor_SplitChar1.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString1;
            this.TextEditor_SplitChar2.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString2;
            NumberEditor_SendDelay.Value = (double)CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendDelay;
            NumberEditor_SendFirstDelay.Value = (double)CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendFirstDelay;
            CheckBox_PictureSend.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend;
            NumberEditor_FontSize.Value = (double)CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize;
            NumberEditor_PictureWidth.Value = (double)CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth;
            // The Tag keeps the colour as an "R,G,B" string, and the background brush is built
            // from that same string, so the swatch and the stored value match.
            this.BorderEdit_FontColor.Tag = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor;
            this.BorderEdit_FontColor.Background = new SolidColorBrush(StyleService.GetColorFromRGB(CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor));
            CheckBox_ExportPlan.IsChecked = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan;
            this.TextEditor_ExportPlanPath.Text = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath;
            // The Checked handler is attached only after IsChecked has been loaded, so a stored
            // AutoExportPlan of true does not open the path prompt while the window is being
            // built.
            this.CheckBox_ExportPlan.Checked += CheckBox_ExportPlan_Checked;
        }

        /// <summary>
        /// Copies each control value back into the manager in the same field order as the
        /// constructor, then closes the dialog. The manager is written field by field, so the
        /// window has no separate copy of the settings to keep in sync.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick = this.TextEditor_PlanNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle = this.TextEditor_TopTitle.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.BottomTip = this.TextEditor_BottomTip.Text;
            // The int casts drop any fractional part, so an editor showing 2.7 stores 2.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.DataCount = (int)NumberEditor_DataCount.Value;
            // IsChecked is a nullable bool, and .Value throws if a checkbox is in the
            // indeterminate (null) state, so every checkbox here must hold true or false.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryDataForHead = CheckBox_ShowLotteryDataForHead.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TakeNewLotteryData = CheckBox_ShowLotteryData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowRightIndex = CheckBox_ShowClycleIndex.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ShowClycleData = CheckBox_ShowClycleData.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveError = CheckBox_RemoveError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RemoveAllError = CheckBox_RemoveAllError.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.MarkTime = CheckBox_MarkTime.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.RightNick = this.TextEditor_RightNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ErrorNick = this.TextEditor_ErrorNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.WaitNick = this.TextEditor_WaitNick.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString1 = this.TextEditor_SplitChar1.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SplitString2 = this.TextEditor_SplitChar2.Text;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendDelay = (int)NumberEditor_SendDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.SendFirstDelay = (int)NumberEditor_SendFirstDelay.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureSend = CheckBox_PictureSend.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontSize = (int)NumberEditor_FontSize.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PictureWidth = (int)NumberEditor_PictureWidth.Value;
            // Stores the colour exactly as the Tag holds it, either as loaded or as last written
            // by the colour picker.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.FontColor = this.BorderEdit_FontColor.Tag.ToString();
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.AutoExportPlan = CheckBox_ExportPlan.IsChecked.Value;
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.ExportPlanPath = this.TextEditor_ExportPlanPath.Text;
            // Setting DialogResult on a window opened with ShowDialog closes it and hands true
            // back to the caller.
            base.DialogResult = true;
        }

        /// <summary>
        /// Seeds a Windows Forms colour dialog from the Tag and, on OK, writes the chosen colour
        /// back as "R,G,B" and repaints the swatch. If the dialog is cancelled, the Tag and the
        /// swatch stay as they were.
        /// </summary>
        private void BorderEdit_FontColor_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
            // RemoveEmptyEntries drops empty pieces, so "255,,0,0" still yields three parts. Fewer
            // than three parts makes the indexing below throw.
            string[] c = this.BorderEdit_FontColor.Tag.ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // For example "255,128,0" gives R=255, G=128, B=0. Convert.ToByte throws on text that
            // is not a number or on values above 255.
            cd.Color = System.Drawing.Color.FromArgb(Convert.ToByte(c[0]), Convert.ToByte(c[1]), Convert.ToByte(c[2]));
            if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.BorderEdit_FontColor.Tag = new StringBuilder().Append(cd.Color.R).Append(",").Append(cd.Color.G).Append(",").Append(cd.Color.B).ToString();
                this.BorderEdit_FontColor.Background = new SolidColorBrush(StyleService.GetColorFromRGB(this.BorderEdit_FontColor.Tag.ToString()));
            }

        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only OK writes to the manager, so a false result leaves every setting unchanged.
            base.DialogResult = false;
        }

        /// <summary>
        /// Only copies the chosen file name into the path box; the file is not opened or written
        /// here. If the dialog is cancelled, the existing text is kept.
        /// </summary>
        private void button_SelectPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Title = "选择计划数据自动导出的路径";
            dialog.Filter = "文本文档(*.txt)|*.txt";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.TextEditor_ExportPlanPath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// When auto export is switched on with a blank path, this opens the path picker by calling
        /// its click handler directly; that handler ignores its arguments, so passing nulls is
        /// enough.
        /// </summary>
        private void CheckBox_ExportPlan_Checked(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.TextEditor_ExportPlanPath.Text))
            {
                button_SelectPath_Click(null, null);
            }
            // The path is checked again because the picker may have been cancelled. Clearing the
            // checkbox then raises Unchecked, not Checked, so this handler does not run again, and
            // auto export cannot stay on with an empty path.
            if (string.IsNullOrWhiteSpace(this.TextEditor_ExportPlanPath.Text))
            {
                CheckBox_ExportPlan.IsChecked = false;
            }
        }

    }
}
