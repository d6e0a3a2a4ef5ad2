/*
 * Renders one plan's full record as flowing text in a read-only RichTextBox. LoadData clears
 * Paragraph_Data and then appends, in order, a summary line, an optional line of per-period hit
 * counts, and one block for each entry of PlanDatas, built from icons, styled Runs and line
 * breaks. Entries with a negative GuessResult are drawn as still running, with an arrow and the
 * current-plan style. The rest are drawn as history, with the drawn result and a right or wrong
 * mark. The plan name kept from the last load is what the search button sends through
 * RequestPlanFSearch.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// PlanDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PlanDetailView : UserControl
    {

        #region 构造函数

        public PlanDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor first, since LoadData writes into the named elements
        /// that InitializeComponent creates.
        /// </summary>
        public PlanDetailView(LotteryPlanDetail data)
            : this()
        {
            LoadData(data);
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// Can be called again on the same view: the paragraph is cleared, so content is replaced,
        /// not appended. FindResource throws if any of the five keys is missing.
        /// </summary>
        public void LoadData(LotteryPlanDetail data)
        {
            this.Plan_Name = data.PlanName;

            var rightBrush = FindResource("Brush_Right") as Brush;
            var wrongBrush = FindResource("Brush_Wrong") as Brush;
            var guessBrush = FindResource("Brush_GuessValue") as Brush;
            var curStyle = FindResource("Style_CurPlan") as Style;
            var commonStyle = FindResource("Style_CommonPlan") as Style;
            Style style = null;
            Paragraph_Data.Inlines.Clear();
            var image = new System.Windows.Controls.Image();
            image.Source = new BitmapImage(new Uri(@"pack://application:,,,/Dortatia.Lottery.App.Main;component/Resources/Images/Remark.png", UriKind.RelativeOrAbsolute));
            image.Width = 16;
            image.Height = 16;
            Paragraph_Data.Inlines.Add(image);
            var run = new Run();
            // In the summary line, DSType 0 shows the first label and any other value the second,
            // and the recorded count leaves out one entry of PlanDatas, so five entries report
            // four.
            run.Text = string.Format(" {0} {1} {2} 码 {3} 期计划：记录 {4} 期，历史正确率 {5}，" + 
                "最大连对 {6} 期，最大连错 {7} 期，当前连对/错 {8} 期。",                
                data.PlanName, data.DSType == 0 ? "定" : "杀", data.DMSMCount,
               data.PlanCycle, data.PlanDatas.Count - 1, data.RightRate,
               data.MaxAlwaysRight, data.MaxAlwaysWrong, data.CurrentROrW
                );
            run.Style = curStyle;
            Paragraph_Data.Inlines.Add(run);
            Paragraph_Data.Inlines.Add(new LineBreak());
            if (data.RightTimes != null && data.RightTimes.Count > 0)
            {
                Paragraph_Data.Inlines.Add(new LineBreak());
                image = new System.Windows.Controls.Image();
                image.Source = new BitmapImage(new Uri(@"pack://application:,,,/Dortatia.Lottery.App.Main;component/Resources/Images/Remark.png", UriKind.RelativeOrAbsolute));
                image.Width = 16;
                image.Height = 16;
                Paragraph_Data.Inlines.Add(image);
                run = new Run();
                StringBuilder sbrt = new StringBuilder(" ");
                // Builds one clause per period; for example RightTimes [3, 1] gives " 第1期中 3
                // 次，第2期中 1 次，" before the trim below.
                for (int i = 0; i < data.RightTimes.Count; i++)
                {
                    sbrt.Append("第").Append(i+1).Append("期中 ").Append(data.RightTimes[i]).Append(" 次，");
                }
                // Drops the trailing comma left by the last clause and ends with a full stop,
                // giving " 第1期中 3 次，第2期中 1 次。" for the example above.
                sbrt.Remove(sbrt.Length - 1, 1);
                sbrt.Append("。");
                run.Text = sbrt.ToString();
                run.Style = curStyle;
                Paragraph_Data.Inlines.Add(run);
                Paragraph_Data.Inlines.Add(new LineBreak());                
            }
            foreach (var planData in data.PlanDatas)
            {
                // Two breaks leave a blank line between entries.
                Paragraph_Data.Inlines.Add(new LineBreak());
                Paragraph_Data.Inlines.Add(new LineBreak());
                // A negative GuessResult marks an entry whose outcome is not known yet; the style
                // chosen here is reused by all later Runs of the same entry.
                if (planData.GuessResult < 0)
                {
                    style = curStyle;
                    var arrow = new ZalvaNex.Controls.ShapeArrow();
                    arrow.Direction = ZalvaNex.Controls.ArrowDirection.Right;
                    Paragraph_Data.Inlines.Add(arrow);
                }
                else
                {
                    style = commonStyle;
                    image = new System.Windows.Controls.Image();
                    image.Source = new BitmapImage(new Uri(@"pack://application:,,,/Dortatia.Lottery.App.Main;component/Resources/Images/history.png", UriKind.RelativeOrAbsolute));
                    image.Width = 16;
                    image.Height = 16;
                    Paragraph_Data.Inlines.Add(image);
                }
                run = new Run(" " + planData.PlanRegion + "  ");
                run.Style = style;
                Paragraph_Data.Inlines.Add(run);

                // When an end index is present it appears inside the parentheses before the type
                // label; otherwise only the label is shown.
                if (!string.IsNullOrWhiteSpace(planData.EndTermIndex))
                {
                    run = new Run("（" + planData.EndTermIndex + (data.DSType == 0 ? " 定）" : " 杀）"));
                }
                else
                {
                    run = new Run(data.DSType == 0 ? "（定）" : "（杀）");
                }
                run.Style = style;
                Paragraph_Data.Inlines.Add(run);

                run = new Run();
                run.Style = style;
                // Set as a local value after Style, so the guess value keeps the guess brush over
                // anything the style sets.
                run.Foreground = guessBrush;
                run.Text = planData.GuessData;
                Paragraph_Data.Inlines.Add(run);

                // Running entries show the term in progress; finished ones show the drawn data and
                // then the result text.
                if (planData.GuessResult < 0)
                {
                    run = new Run();
                    run.Style = style;
                    if (!string.IsNullOrWhiteSpace(planData.EndTerm))
                    {
                        run.Text = "    " + planData.EndTerm + "期进行中 ... ";
                    }
                    else
                    {
                        run.Text = "    进行中 ... ";
                    }
                    Paragraph_Data.Inlines.Add(run);
                }
                else
                {
                    run = new Run();
                    run.Style = style;
                    if (!string.IsNullOrWhiteSpace(planData.EndTerm))
                        run.Text = "    " + planData.EndTerm + "期开 " + planData.EndData;
                    else
                        run.Text = "    开 " + planData.EndData;
                    Paragraph_Data.Inlines.Add(run);


                    run = new Run();
                    run.Style = style;
                    // A GuessResult above zero counts as right; any other value reaching here is
                    // not negative and is shown in the wrong brush.
                    if (planData.GuessResult > 0)
                    {
                        run.Foreground = rightBrush;
                    }
                    else
                    {
                        run.Foreground = wrongBrush;
                    }
                    run.Text = "    " + planData.GuessResultString;
                    Paragraph_Data.Inlines.Add(run);
                }
            }
            // Returns the view to the top after the rebuild.
            RichTextBox_Main.ScrollToHome();
        }

        #endregion

        #region 事件定义

        public event EventHandler<ParamEventArgs> RequestPlanFSearch;

        #endregion

        #region 公开属性

        /// <summary>
        /// Plain auto property set by LoadData; unlike the outline view, it is not tied to any
        /// element.
        /// </summary>
        public string Plan_Name { get; set; }

        #endregion

        #region 事件响应

        /// <summary>
        /// Sends the plan name as the only item of the argument array; nothing happens when no
        /// handler is attached.
        /// </summary>
        private void ImageButton_FSearch_Click(object sender, RoutedEventArgs e)
        {
            if (RequestPlanFSearch != null)
            {
                RequestPlanFSearch(this, new ParamEventArgs(new object[] { this.Plan_Name }));
            }
        }

        #endregion

    }
}
