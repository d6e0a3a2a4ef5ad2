/*
 * Renders a LotteryPlanDetail as formatted text in a rich text box and lets the user ask for a
 * search on the plan's name. LoadData rebuilds the paragraph with an icon and summary line, an
 * optional line of per-period hit counts, then one entry per PlanDatas item. Items with a negative
 * GuessResult are shown as in progress with an arrow and the current-plan style. The other items
 * get a history icon, the drawn result and a right or wrong colour. The plan name is kept in
 * Plan_Name so the search button can pass it in its ParamEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// PlanDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PlanDetailView : UserControl
    {

        /// <summary>
        /// Raised by the search button with the plan name as its parameter, and only when a handler
        /// is attached.
        /// </summary>
        public event EventHandler<ParamEventArgs> RequestPlanFSearch;

        public PlanDetailView()
        {
            InitializeComponent();
        }

        public PlanDetailView(LotteryPlanDetail data)
            : this()
        {
            LoadData(data);
        }


        /// <summary>
        /// Calling LoadData again replaces the earlier content, because the paragraph's inlines are
        /// cleared before anything is added.
        /// </summary>
        public void LoadData(LotteryPlanDetail data)
        {
            Plan_Name = data.PlanName;
            // FindResource throws when a key cannot be found, so all five resource keys must
            // resolve from this control.
            Brush Brush_Right = this.FindResource("Brush_Right") as Brush;
            Brush Brush_Wrong = this.FindResource("Brush_Wrong") as Brush;
            Brush Brush_GuessValue = this.FindResource("Brush_GuessValue") as Brush;
            //计划数据
            Style Style_PlanData = this.FindResource("Style_CurPlan") as Style;
            //历史数据
            Style Style_HisData = this.FindResource("Style_CommonPlan") as Style;
            Style style = null;
            Paragraph_Data.Inlines.Clear();
            Image img = null;
            img = new Image();
            img.Source = new BitmapImage(new Uri("pack://application:,,,/Dortatia.Lottery.App.Style;Component/Images/Remark.png", UriKind.RelativeOrAbsolute));
            img.Width = 16;
            img.Height = 16;
            Paragraph_Data.Inlines.Add(img);

            var run = new Run();
            // The record count is PlanDatas.Count minus one, so with five items the text says four
            // periods. DSType 0 selects "定" and any other value selects "杀".
            run.Text = string.Format(" {0} {1} {2} 码 {3} 期计划：记录 {4} 期，历史正确率 {5}，最大连对 {6} 期，最大连错 {7} 期，当前连对/错 {8} 期。", data.PlanName, data.DSType == 0 ? "定" : "杀", data.DMSMCount, data.PlanCycle, data.PlanDatas.Count - 1, data.RightRate, data.MaxAlwaysRight, data.MaxAlwaysWrong, data.CurrentROrW);
            run.Style = Style_PlanData;
            Paragraph_Data.Inlines.Add(run);
            Paragraph_Data.Inlines.Add(new LineBreak());
            // The hit-count line is added only when RightTimes has entries. Without this guard the
            // line would hold only an icon and "。".
            if (data.RightTimes != null && data.RightTimes.Count > 0)
            {
                Paragraph_Data.Inlines.Add(new LineBreak());
                img = new Image();
                img.Source = new BitmapImage(new Uri("pack://application:,,,/Dortatia.Lottery.App.Style;Component/Images/Remark.png", UriKind.RelativeOrAbsolute));
                img.Width = 16;
                img.Height = 16;
                Paragraph_Data.Inlines.Add(img);

                run = new Run();
                StringBuilder sb = new StringBuilder(" ");
                for (int i = 0; i < data.RightTimes.Count; i++)
                {
                    sb.Append("第").Append(i + 1).Append("期中 ").Append(data.RightTimes[i]).Append(" 次，");
                }
                // Removes the trailing "，" before the closing "。": for RightTimes [2, 0] the text
                // becomes " 第1期中 2 次，第2期中 0 次。".
                sb.Remove(sb.Length - 1, 1);
                sb.Append("。");

                run.Text = sb.ToString();
                run.Style = Style_PlanData;
                Paragraph_Data.Inlines.Add(run);
                Paragraph_Data.Inlines.Add(new LineBreak());
            }

            foreach (var item in data.PlanDatas)
            {
                Paragraph_Data.Inlines.Add(new LineBreak());
                Paragraph_Data.Inlines.Add(new LineBreak()); 
                // A negative GuessResult is rendered as still running. Zero or above is rendered
                // as a finished period with its drawn result.
                if (item.GuessResult < 0)
                {
                    style = Style_PlanData;
                    var shap = new ZalvaNex.Controls.ShapeArrow();
                    shap.Direction = ZalvaNex.Controls.ArrowDirection.Left;
                    Paragraph_Data.Inlines.Add(shap);
                }
                else
                {
                    style = Style_HisData;
                    img = new Image();
                    img.Source = new BitmapImage(new Uri("pack://application:,,,/Dortatia.Lottery.App.Style;Component/Images/history.png", UriKind.RelativeOrAbsolute));
                    img.Width = 16;
                    img.Height = 16;
                    Paragraph_Data.Inlines.Add(img);
                }
                run = new Run(" " + item.PlanRegion + "  ");
                run.Style = style;
                Paragraph_Data.Inlines.Add(run);

                run = new Run(data.DSType == 0 ? " 定 " : " 杀 ");
                run.Style = style;
                Paragraph_Data.Inlines.Add(run);

                run = new Run();
                run.Style = style;
                // A local Foreground overrides the style's, so the guessed numbers stand out from
                // the rest of the row.
                run.Foreground = Brush_GuessValue;
                run.Text = item.GuessData;
                Paragraph_Data.Inlines.Add(run);

                if (item.GuessResult < 0)
                {
                    run = new Run();
                    run.Style = style;
                    run.Text = "    " + item.EndTerm + "期（第" + item.EndTermIndex + "期）进行中 ... ";
                    Paragraph_Data.Inlines.Add(run);
                }
                else
                {
                    run = new Run();
                    run.Style = style;
                    run.Text = "    " + item.EndTerm + "期（第" + item.EndTermIndex + "期）开 " + item.EndData;
                    Paragraph_Data.Inlines.Add(run);

                    run = new Run();
                    run.Style = style;
                    // A positive result uses the right brush and zero uses the wrong brush, both
                    // looked up at the top of LoadData.
                    if (item.GuessResult > 0)
                    {
                        run.Foreground = Brush_Right;
                    }
                    else
                    {
                        run.Foreground = Brush_Wrong;
                    }
                    run.Text = "    " + item.GuessResultString;
                    Paragraph_Data.Inlines.Add(run);
                }
            }      
            // Scrolls back to the start so the newly built text is shown from its first line.
            RichTextBox_Main.ScrollToHome();
        }

 

        /// <summary>
        /// Set from the plan data on each load and read when the search button is clicked.
        /// </summary>
        public string Plan_Name { get; set; }

    

        private void ImageButton_FSearch_Click(object sender, RoutedEventArgs e)
        {
            if (RequestPlanFSearch != null)
            {
                RequestPlanFSearch(this, new ParamEventArgs(Plan_Name));
            }
        }

       
    }
}
