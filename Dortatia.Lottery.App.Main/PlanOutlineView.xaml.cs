/*
 * Shows a compact card for one plan: name, current period section, type label, current guess, a
 * row of recent right/wrong marks and the hit rate. LoadData takes the first entry of PlanDatas as
 * the current guess and the next ShowResultCount entries as history. It pushes each value through
 * a property whose setter writes straight into the named XAML elements and their tooltips.
 * Hovering fades a command panel in and out. Its buttons, or a left double-click outside the guess
 * box, raise RequestPlanDetail or RequestPlanFSearch with the plan name, or copy the guess to the
 * clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// PlanOutlineView.xaml 的交互逻辑
    /// </summary>
    public partial class PlanOutlineView : UserControl
    {

        #region 成员字段

        /// <summary>
        /// Backing fields for the properties that are not read back from a control. The default 1
        /// sits only in the field; type colors and the label are applied only when Plan_DSType is
        /// set.
        /// </summary>
        private int _plan_DSType = 1;        
        private string _plan_EndIndex;
        private List<string> _plan_GuessResultList;


        #endregion

        #region 构造函数

        public PlanOutlineView()
        {
            InitializeComponent();
        }

        public PlanOutlineView(LotteryPlanDetail data)
            : this()
        {
            LoadData(data);
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// PlanDatas must hold at least one entry, since First throws on an empty sequence.
        /// </summary>
        public void LoadData(LotteryPlanDetail data)
        {
            this.Plan_Name = data.PlanName;
            this.Plan_DSType = data.DSType;
            this.Plan_GuessPercent = data.RightRate;
            
            var firstPlanData = data.PlanDatas.First();
            this.Plan_PlanSection = firstPlanData.PlanRegion;
            this.Plan_EndIndex = firstPlanData.EndTermIndex;
            this.Plan_GuessValue = firstPlanData.GuessData;
            // Skips the current entry and maps up to ShowResultCount earlier ones to "1" for a
            // positive GuessResult and "0" otherwise; results 1, 0, 1 after the skip with
            // ShowResultCount 2 give "1", "0". Asking for more than remain just yields fewer
            // marks.
            this.Plan_GuessResultList =
                data.PlanDatas.Skip(1).Take(data.ShowResultCount).Select(x => x.GuessResult > 0 ? "1" : "0").ToList();
        }

        #endregion

        #region 公开属性

        /// <summary>
        /// Reads and writes the TextBlock text directly, so the name the events send is whatever is
        /// displayed.
        /// </summary>
        public string Plan_Name
        {
            get { return this.TextBlock_PlanName.Text; }
            set { this.TextBlock_PlanName.Text = value; }
        }

        public string Plan_PlanSection
        {
            get { return TextBlock_PlanSection.Text; }
            set { TextBlock_PlanSection.Text = value; TextBlock_PlanSection.ToolTip = "当前计划周期：" + value; }
        }

        public string Plan_EndIndex
        {
            get { return _plan_EndIndex; }
            set 
            { 
                _plan_EndIndex = value;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // The trailing space separates the index from the type label in the adjacent
                    // Run of the same TextBlock; a blank value clears both text and tooltip.
                    Run_EndIndex.Text = value.ToString() + " ";
                    Run_EndIndex.ToolTip = "当前是计划周期内的第 " + value + " 期";
                }
                else
                {
                    Run_EndIndex.Text = "";
                    Run_EndIndex.ToolTip = null;
                }
            }
        }
    
        public string Plan_GuessValue
        {
            get { return TextBox_GuessValue.Text; }
            set { TextBox_GuessValue.Text = value; TextBox_GuessValue.ToolTip = "当前预测值： " + value; }
        }

        public List<string> Plan_GuessResultList
        {
            get
            {
                return _plan_GuessResultList;
            }
            set
            {
                // Rebuilds the marks from scratch, and value must not be null since the loop
                // enumerates it. Only "0" gets the wrong style; any other string gets the right
                // style.
                _plan_GuessResultList = value;
                Panel_GuessResultList.Children.Clear();
                foreach (var data in value)
                {
                    var rectangle = new Rectangle();
                    if (data == "0")
                    {
                        rectangle.Style = FindResource("Rectangle_WrongStyle") as Style;
                    }
                    else
                    {
                        rectangle.Style = FindResource("Rectangle_RightStyle") as Style;
                    }
                    Panel_GuessResultList.Children.Add(rectangle);
                }
            }
        }

        public string Plan_GuessPercent
        {
            get { return this.TextBlock_GuessPercent.Text; }
            set { TextBlock_GuessPercent.Text = value; TextBlock_GuessPercent.ToolTip = "计划当前正确率： " + value; }
        }

        public int Plan_DSType
        {
            get { return _plan_DSType; }
            set 
            { 
                _plan_DSType = value;
                Brush brush = null;
                // Type 0 uses the Brush_DM brush and any other value uses Brush_SM; the same brush
                // then colors the type border, the type text, the name text and the name
                // background.
                if (value == 0)
                {
                    brush = this.FindResource("Brush_DM") as Brush;
                    Run_DSType.Text = "定";
                }
                else
                {
                    brush = this.FindResource("Brush_SM") as Brush;
                    Run_DSType.Text = "杀";
                }
                Border_DSType.BorderBrush = brush;
                TextBlock_DSType.Foreground = brush;
                TextBlock_PlanName.Foreground = brush;
                Border_PlanName.Background = brush;
            }
        }

        #endregion

        #region 重写方法

        /// <summary>
        /// Fades the command panel to full opacity; OnMouseLeave fades it back to zero, so the
        /// buttons stay hidden until hover.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.BeginStoryboard(this.FindResource("Storyboard_ShowCommandPanel_Begin") as Storyboard);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.BeginStoryboard(this.FindResource("Storyboard_ShowCommandPanel_End") as Storyboard);
        }

        /// <summary>
        /// Only a left double-click opens the detail. A double-click whose original source has a
        /// TextBox ancestor, found through FindFirstParentByType, such as one in the guess box, is
        /// left to that box.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            var depObj = e.OriginalSource as DependencyObject;
            if (depObj == null)
            {
                return;
            }
            var textBox = depObj.FindFirstParentByType(typeof(TextBox));
            if (textBox != null)
            {
                return;
            }
            // The handler ignores its arguments, so passing nulls is enough to raise
            // RequestPlanDetail.
            this.Button_PlanDetail_Click(null,null);
        }

        #endregion

        #region 事件定义

        /// <summary>
        /// 请求计划详细信息
        /// </summary>
        public event EventHandler<ParamEventArgs> RequestPlanDetail;
        /// <summary>
        /// 按计划跳号查询
        /// </summary>
        public event EventHandler<ParamEventArgs> RequestPlanFSearch;

        #endregion


        #region 事件响应

        private void Button_CopyData_Click(object sender, RoutedEventArgs e)
        {
            // Selecting all first makes Copy take the whole guess value rather than any partial
            // selection the user made.
            this.TextBox_GuessValue.SelectAll();
            this.TextBox_GuessValue.Copy();
            MessageToolTip.Show("预测数据复制成功", 2000, null);
        }

        private void ImageButton_FSearch_Click(object sender, RoutedEventArgs e)
        {
            if (RequestPlanFSearch != null)
            {
                RequestPlanFSearch(this, new ParamEventArgs(new object[] { this.Plan_Name }));
            }
        }

        private void Button_PlanDetail_Click(object sender, RoutedEventArgs e)
        {
            if (RequestPlanDetail != null)
            {
                // The plan name is the only item in the argument array, the same shape the search
                // event uses.
                RequestPlanDetail(this, new ParamEventArgs(new object[] {this.Plan_Name}));
            }

        }

        #endregion


    }
}
