/*
 * Shows one betting plan as a card: its name, kill or pick type, cycle section, current end term,
 * guessed value, accuracy and a strip of recent hit or miss marks. LoadData splits a
 * LotteryPlanDetail into these properties, and each property setter writes straight into the named
 * XAML elements. Most text properties have no field of their own and read back from their
 * elements. User actions leave the control only through the RequestPlanDetail and
 * RequestPlanFSearch events, and both carry the plan name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;

using Dortatia;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 投注计划大纲视图
    /// </summary>
    public partial class PlanOutlineView : UserControl
    {
        public PlanOutlineView()
        {
            InitializeComponent();
        }

        public PlanOutlineView(Lottery.App.Core.LotteryPlanDetail data)
            : this()
        {
            LoadData(data);
        }

        /// <summary>
        /// Assumes data is not null and PlanDatas has at least one entry, since First throws on an
        /// empty sequence.
        /// </summary>
        public void LoadData(Lottery.App.Core.LotteryPlanDetail data)
        {
            Plan_Name = data.PlanName;
            Plan_DSType = data.DSType;
            Plan_GuessPercent = data.RightRate;

            // The first PlanDatas entry holds the current term. Its section, end index and guess
            // fill the header fields.
            var detail = data.PlanDatas.First();
            Plan_PlanSection = detail.PlanRegion;
            Plan_EndIndex = detail.EndTermIndex;
            Plan_GuessValue = detail.GuessData;

            // The remaining entries feed the result strip, capped at ShowResultCount and mapped to
            // "1" when GuessResult is above zero. For example, with five entries and
            // ShowResultCount 3, entries two to four are shown.
            Plan_GuessResultList = data.PlanDatas.Skip(1).Take(data.ShowResultCount).Select(x => { return x.GuessResult > 0 ? "1" : "0"; }).ToList();
        }

        /// <summary>方案名称</summary>
        public string Plan_Name
        {
            get { return TextBlock_PlanName.Text; }
            set { TextBlock_PlanName.Text = value; }
        }

        /// <summary>计划周期设置：10期，22期，进，跳，转</summary>
        public string Plan_PlanSection
        {
            get { return TextBlock_PlanSection.Text; }
            set 
            { 
                TextBlock_PlanSection.Text = value;
                TextBlock_PlanSection.ToolTip = "当前计划周期：" + value; 
            }
        }

        /// <summary>
        /// Kept in a field because the UI holds the number only as text in Run_EndIndex.
        /// </summary>
        int _plan_EndIndex;
        /// <summary>当前结束期数</summary>
        public int Plan_EndIndex
        {
            get { return _plan_EndIndex; }
            set 
            {
                _plan_EndIndex = value;

                Run_EndIndex.Text = value.ToString();
                Run_EndIndex.ToolTip = "当前是计划周期内的第 " + value + " 期";
            }
        }

        /// <summary>预测值</summary>
        public string Plan_GuessValue
        {
            get { return TextBox_GuessValue.Text; }
            set 
            { 
                TextBox_GuessValue.Text = value;
                TextBox_GuessValue.ToolTip = "当前预测值： " + value;
            }
        }

        List<string> _plan_GuessResultList;
        /// <summary>预测结果</summary>
        public List<string> Plan_GuessResultList
        {
            get { return _plan_GuessResultList; }
            set 
            { 
                _plan_GuessResultList = value;
                // Clears the old marks first, so assigning a new list replaces the strip instead
                // of appending to it.
                Panel_GuessResultList.Children.Clear();
                foreach (var t in value)
                {
                    Rectangle rt = new Rectangle();
                    // Only the exact string "0" counts as a miss. Any other value gets the right
                    // style.
                    if (t == "0")
                    {
                        rt.Style = FindResource("Rectangle_WrongStyle") as Style; 
                    }
                    else
                    {
                        rt.Style = FindResource("Rectangle_RightStyle") as Style;
                    }
                    Panel_GuessResultList.Children.Add(rt);
                }
            }
        }      

        /// <summary>预测正确率</summary>
        public string Plan_GuessPercent
        {
            get { return TextBlock_GuessPercent.Text; }
            set 
            { 
                TextBlock_GuessPercent.Text = value;
                TextBlock_GuessPercent.ToolTip = "计划当前正确率： " + value;
            }
        }

        /// <summary>
        /// Starts at 1, but no brush or text is applied until the setter first runs.
        /// </summary>
        int _plan_DSType = 1;
        /// <summary>定杀类型：0-定，1-杀</summary>
        public int Plan_DSType
        {
            get { return _plan_DSType; }
            set 
            { 
                _plan_DSType = value ;

                var brush = default(Brush);

                // Only 0 selects the pick look. Every other value falls through to the kill look.
                if (value == 0)
                {
                    brush = FindResource("Brush_DM") as Brush;
                    Run_DSType.Text = "定";
                }
                else
                {
                    brush = FindResource("Brush_SM") as Brush;
                    Run_DSType.Text = "杀";  
                }

                // One brush colours all four elements, so the border, labels and name background
                // always match the type.
                Border_DSType.BorderBrush = brush;
                TextBlock_DSType.Foreground = brush;
                TextBlock_PlanName.Foreground = brush;
                Border_PlanName.Background = brush;
            }
        }

        /// <summary>请求计划详细</summary>
        public event EventHandler<ParamEventArgs> RequestPlanDetail;

        /// <summary>鼠标进入控件时处理</summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Entering and leaving run paired storyboards from the control's resources.
            BeginStoryboard(FindResource("Storyboard_ShowCommandPanel_Begin") as Storyboard);
        }

        /// <summary>鼠标离开控件时处理</summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            BeginStoryboard(FindResource("Storyboard_ShowCommandPanel_End") as Storyboard);
        }

        /// <summary>鼠标双击控件处理</summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Only a left-button double-click opens the detail.
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var originalElement = e.OriginalSource as DependencyObject;

            if (originalElement == null)
            {
                return;
            }

            // Skips clicks that land inside a TextBox, so double-clicking to select text in the
            // guess box does not open the detail.
            if (originalElement.FindFirstParentByType(typeof(TextBox)) != null)
            {
                return;
            }

            // Reuses the button handler with null arguments. That handler does not read them.
            Button_PlanDetail_Click(null, null);
        }

        /// <summary>复制数据按钮点击处理</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_CopyData_Click(object sender, RoutedEventArgs e)
        {
            // Selects all the text before Copy, so the whole guess goes to the clipboard, not only
            // the user's current selection.
            TextBox_GuessValue.SelectAll();
            TextBox_GuessValue.Copy();

            MessageToolTip.Show("预测数据复制成功", 2000, null);
        }

        /// <summary>请求方案抓取事件</summary>
        public event EventHandler<ParamEventArgs> RequestPlanFSearch;

        /// <summary>点击进行方案抓取处理</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageButton_FSearch_Click(object sender, RoutedEventArgs e)
        {
            // Copies the delegate to a local first, so it cannot become null between the check and
            // the call.
            var handle = RequestPlanFSearch;

            if (handle != null)
            {
                handle(this, new ParamEventArgs(Plan_Name));
            }
        }

        /// <summary>查看方案详细</summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PlanDetail_Click(object sender, RoutedEventArgs e)
        {
            var handle = RequestPlanDetail;

            if (handle != null)
            {
                handle(this, new ParamEventArgs(Plan_Name));
            }
        }
    }
}
