/*
 * Works out a lotto betting plan. For each planned period it raises the multiplier until the
 * return covers the total cost so far with at least a fixed profit in yuan or a return-rate
 * percentage, then lists the periods in the Jisuanqi grid. Settings are read from the session's
 * JisuanqiFormatManager when the page loads and written back when the calculate button is clicked,
 * so that object holds the page's state between visits. Each grid row is an Oj_Jisuanqi, and the
 * two copy menu items turn rows into space-padded text on the clipboard.
 */
using Newtonsoft.Json;

using ZalvaNex.Controls;
using ZalvaNex.WinAPI;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// BTGJPage.xaml 的交互逻辑
    /// </summary>
    public partial class BTGJPage : UserControl,IPage
    {
        public BTGJPage()
        {
            InitializeComponent();

            // Settings are read in Loaded rather than here, so the editors show the session values
            // each time the page is put into the visual tree.
            this.Loaded += BTGJPage_Loaded;
        }

        public bool NeedUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// The page has no data to refresh, so updating only clears the flag.
        /// </summary>
        public void UpdateData()
        {
            NeedUpdate = false;
        }

        void BTGJPage_Loaded(object sender, RoutedEventArgs e)
        {
            TextEditor_PlanQishu.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Jihuaqishu.ToString();

            TextEditor_PlanZhushu.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Jihuazhushu.ToString();

            TextEditor_Danzhuchenben.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Danzhuchengben.ToString();

            // A prize of zero is shown as an empty box rather than "0", so the blank check in the
            // calculate handler asks the user for it.
            TextEditor_Danzhujiangjin.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Danzhujiangjin == 0
                ? "" : CoreApp.CurApp.CurSession.JisuanqiFormatManager.Danzhujiangjin.ToString();

            CheckBox_Gudinglirun.IsChecked = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Is_gudinglirun;

            TextEditor_LiRun.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Gudinglirun == 0
                   ? "" : CoreApp.CurApp.CurSession.JisuanqiFormatManager.Gudinglirun.ToString();

            CheckBox_Huibaolv.IsChecked = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Is_huibaolv;

            // The shared target editor shows the fixed profit or the return rate, depending on
            // which mode was saved, and this replaces the value set a few lines above.
            if (CheckBox_Gudinglirun.IsChecked == true)
            {
                TextEditor_LiRun.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Gudinglirun == 0
                    ? "" : CoreApp.CurApp.CurSession.JisuanqiFormatManager.Gudinglirun.ToString();
            }
            else 
            {
                TextEditor_LiRun.Text = CoreApp.CurApp.CurSession.JisuanqiFormatManager.Huibaolv == 0
                    ? "" : CoreApp.CurApp.CurSession.JisuanqiFormatManager.Huibaolv.ToString();
            }

            // With neither mode saved, fixed profit becomes the default. Setting IsChecked raises
            // the Checked handler, which sets the unit label to 元.
            if (CheckBox_Gudinglirun.IsChecked != true && CheckBox_Huibaolv.IsChecked != true)
            {
                this.CheckBox_Gudinglirun.IsChecked = true;
            }

        }
    
        private void Button_Jisuan_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextEditor_PlanQishu.Text)) 
            {
                MessageToolTip.Show("计划期数不能为空。");
                return;
            }

            if (string.IsNullOrWhiteSpace(TextEditor_PlanZhushu.Text))
            {
                MessageToolTip.Show("计划注数不能为空。");
                return;
            }

            if (string.IsNullOrWhiteSpace(TextEditor_Danzhuchenben.Text))
            {
                MessageToolTip.Show("单注成本不能为空。");
                return;
            }

            if (string.IsNullOrWhiteSpace(TextEditor_Danzhujiangjin.Text))
            {
                MessageToolTip.Show("单注奖金不能为空。");
                return;
            }

            //保存设置
            if (int.Parse(TextEditor_PlanQishu.Text) > 100)
            {
                TextEditor_PlanQishu.Text = "100";   //最多投资100期
            }
            // int.Parse and float.Parse throw on text that is not a number, so the editors must
            // hold numeric text here.
            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Jihuaqishu = int.Parse(TextEditor_PlanQishu.Text);

            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Jihuazhushu = int.Parse(TextEditor_PlanZhushu.Text);

            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Danzhuchengben = float.Parse(TextEditor_Danzhuchenben.Text);

            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Danzhujiangjin = float.Parse(TextEditor_Danzhujiangjin.Text);

            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Is_gudinglirun = CheckBox_Gudinglirun.IsChecked.Value;

            CoreApp.CurApp.CurSession.JisuanqiFormatManager.Is_huibaolv = CheckBox_Huibaolv.IsChecked.Value;

            if (CheckBox_Gudinglirun.IsChecked == true)
            {
                if (string.IsNullOrWhiteSpace(TextEditor_LiRun.Text))
                {
                    if (CheckBox_Gudinglirun.IsChecked == true)
                    {
                        MessageToolTip.Show("固定利润不能为空。");
                        return;
                    }
                }

                // Fixed-profit mode saves the target as a whole number, but the loop compares
                // profit against float.Parse of the same text.
                CoreApp.CurApp.CurSession.JisuanqiFormatManager.Gudinglirun = int.Parse(TextEditor_LiRun.Text);

                List<Oj_Jisuanqi> ji_jc = new List<Oj_Jisuanqi>();
                // The period counter starts at 1 and the multiplier starts at 1. The multiplier is
                // not reset after a period is accepted, so it never falls from one period to the
                // next.
                int curjihuaqishu = 1;
                double leijitouru = 0;
                int beishu = 1;

                while (true)
                {

                    // If one multiplier's cost for a period (tickets × cost) is at least the
                    // prize, raising the multiplier can never make a profit. The plan is rejected
                    // before any row is built, and the grid gets an empty list.
                    if ((int.Parse(TextEditor_PlanZhushu.Text) * float.Parse(TextEditor_Danzhuchenben.Text)) >= float.Parse(TextEditor_Danzhujiangjin.Text))
                    {
                        RGBMessageBox.Show("当前计划不适用于投资", "信息提示", RGBMesType.Ok, RGBMesButtons.Yes);
                        break;
                    }
                    if (int.Parse(TextEditor_PlanQishu.Text) < curjihuaqishu)
                    {
                        break;
                    }

                    Oj_Jisuanqi ji_c = new Oj_Jisuanqi();
                    ji_c.Jihuqishu = curjihuaqishu;
                    ji_c.Jihubeishu = beishu;
                    // A row is built for a trial multiplier and added to the running total before
                    // it is tested. If the test fails, the total is rolled back below.
                    ji_c.Dangqitouru = Math.Round(float.Parse(TextEditor_Danzhuchenben.Text) * int.Parse(TextEditor_PlanZhushu.Text) * beishu, 2);

                    leijitouru = ji_c.Dangqitouru + leijitouru;
                    ji_c.Leijitouru = Math.Round(leijitouru, 2);

                    ji_c.Shouyi = Math.Round(double.Parse(TextEditor_Danzhujiangjin.Text) * beishu, 2);
                    ji_c.Lirun = Math.Round(ji_c.Shouyi - ji_c.Leijitouru, 2);
                    ji_c.Huibaolv = string.Format("{0:F}", ((ji_c.Lirun / ji_c.Leijitouru) * 100));

                    //100万上限
                    if (leijitouru > 1000000)
                    {
                        RGBMessageBox.Show("当前计划不适用于投资", "信息提示", RGBMesType.Ok, RGBMesButtons.Yes);
                        break;
                    }

                    //收益必须要大于投入，并且利润要高于设置中的数值
                    if (ji_c.Leijitouru < ji_c.Shouyi && ji_c.Lirun >= float.Parse(TextEditor_LiRun.Text))
                    {
                        ji_jc.Add(ji_c);
                        curjihuaqishu++;
                    }
                    else
                    {
                        leijitouru -= ji_c.Dangqitouru;
                        ji_c.Leijitouru = leijitouru;
                        beishu++;
                    }
                }

                // Each calculation replaces the grid source with a new list.
                Jisuanqi.ItemsSource = ji_jc;

            }
            else
            {
                if (string.IsNullOrWhiteSpace(TextEditor_LiRun.Text))
                {
                    if (CheckBox_Huibaolv.IsChecked == true)
                    {
                        MessageToolTip.Show("回报率不能为空。");
                        return;
                    }
                }
                // Rate mode saves the target with int.Parse, so it is stored as a whole
                // percentage.
                CoreApp.CurApp.CurSession.JisuanqiFormatManager.Huibaolv = int.Parse(TextEditor_LiRun.Text);

                List<Oj_Jisuanqi> ji_jc = new List<Oj_Jisuanqi>();
                int curjihuaqishu = 1;
                double leijitouru = 0;
                int beishu = 1;

                while (true)
                {
                    if ((int.Parse(TextEditor_PlanZhushu.Text) * float.Parse(TextEditor_Danzhuchenben.Text)) >= float.Parse(TextEditor_Danzhujiangjin.Text))
                    {
                        RGBMessageBox.Show("当前计划不适用于投资", "信息提示", RGBMesType.Ok, RGBMesButtons.Yes);
                        break;
                    }
                    if (int.Parse(TextEditor_PlanQishu.Text) < curjihuaqishu)
                    {
                        break;
                    }
                    Oj_Jisuanqi ji_c = new Oj_Jisuanqi();
                    ji_c.Jihuqishu = curjihuaqishu;
                    ji_c.Jihubeishu = beishu;
                    ji_c.Dangqitouru = Math.Round(float.Parse(TextEditor_Danzhuchenben.Text) * int.Parse(TextEditor_PlanZhushu.Text) * beishu, 2);

                    leijitouru = ji_c.Dangqitouru + leijitouru;
                    ji_c.Leijitouru = Math.Round(leijitouru, 2);

                    ji_c.Shouyi = Math.Round(double.Parse(TextEditor_Danzhujiangjin.Text) * beishu, 2);
                    ji_c.Lirun = Math.Round(ji_c.Shouyi - ji_c.Leijitouru, 2);
                    ji_c.Huibaolv = string.Format("{0:F}", ((ji_c.Lirun / ji_c.Leijitouru) * 100));
                    //100万上限
                    if (leijitouru > 1000000)
                    {
                        RGBMessageBox.Show("当前计划不适用于投资", "信息提示", RGBMesType.Ok, RGBMesButtons.Yes);
                        break;
                    }
                    //收益必须要大于投入，并且回报率要高于设置中的数值
                    if (ji_c.Leijitouru < ji_c.Shouyi && (ji_c.Lirun / ji_c.Leijitouru) * 100 >= float.Parse(TextEditor_LiRun.Text))
                    {
                        ji_jc.Add(ji_c);
                        curjihuaqishu++;
                    }
                    else
                    {
                        leijitouru -= ji_c.Dangqitouru;
                        ji_c.Leijitouru = leijitouru;
                        beishu++;
                    }
                }
                Jisuanqi.ItemsSource = ji_jc;

            }

        }

        /// <summary>
        /// 显示复制菜单
        /// </summary>
        private void Jisuanqi_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContextMenu_Copy.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 复制全部
        /// </summary>
        private void MenuItem_CopyAll_Click(object sender, RoutedEventArgs e)
        {
            // This copies every row of the source list whatever is selected, so only an empty or
            // unset source is refused.
            if (Jisuanqi.Items == null || Jisuanqi.Items.SourceCollection == null || Jisuanqi.Items.Count == 0)
            {
                MessageToolTip.Show("当前没有数据可以复制！");
                return;
            }

            //拷贝时候的样子
            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                Jisuanqi.SelectAll();
            }));
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (Oj_Jisuanqi row in Jisuanqi.Items.SourceCollection)
            {
                // The columns are period, multiplier, this period's cost, total cost, return,
                // profit and rate. Each value except the last is padded with spaces to 12
                // characters, so period 3 becomes "3" followed by 11 spaces.
                string line = string.Concat(row.Jihuqishu, new string(' ', 12 - row.Jihuqishu.ToString().Length), 
                    row.Jihubeishu, new string(' ', 12 - row.Jihubeishu.ToString().Length),
                    row.Dangqitouru, new string(' ', 12 - row.Dangqitouru.ToString().Length),
                    row.Leijitouru, new string(' ', 12 - row.Leijitouru.ToString().Length),
                    row.Shouyi, new string(' ', 12 - row.Shouyi.ToString().Length),
                    row.Lirun, new string(' ', 12 - row.Lirun.ToString().Length),
                    row.Huibaolv);
                sb.Append(line);
                sb.Append("\r\n");
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// 复制选中
        /// </summary>
        private void MenuItem_CopySelect_Click(object sender, RoutedEventArgs e)
        {
            if (Jisuanqi.SelectedCells == null || Jisuanqi.SelectedCells.Count == 0) 
            {
                MessageToolTip.Show("当前没有数据！");
                return;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // index holds the period of the last copied cell. Zero means none yet, because periods
            // start at 1.
            int index = 0;

            foreach (var cell in Jisuanqi.SelectedCells) 
            {
                // The column's SortMemberPath is passed to GetValue as the name of the value to
                // copy.
                string valueName = cell.Column.SortMemberPath;

                Oj_Jisuanqi row = cell.Item as Oj_Jisuanqi;

                if (index == 0)
                {
                    index = row.Jihuqishu;
                }

                // A line break goes in whenever the period changes from the previous cell. Cells
                // from one row stay on one line only if they come one after another in
                // SelectedCells, and no break follows the last cell.
                if (index != row.Jihuqishu)
                {
                    sb.Append("\r\n");

                }

                index = row.Jihuqishu;

                string cellValue = row.GetValue(valueName);

                sb.Append(cellValue);
                // Each value is padded to 12 characters, the same width as in copy-all.
                sb.Append(new string(' ', 12 - cellValue.Length));
            }



            Clipboard.SetText(sb.ToString());
           
        }
        /// <summary>
        /// 固定利润
        /// </summary>
        private void CheckBox_Gudinglirun_Checked(object sender, RoutedEventArgs e)
        {
            // The unit beside the target editor is 元 while fixed profit is checked and %
            // otherwise.
            if (CheckBox_Gudinglirun.IsChecked == true)
            {
                TextBlock_ps.Text = "元";
            }
            else 
            {
                TextBlock_ps.Text = "%";
            }
        }
        /// <summary>
        /// 回报率
        /// </summary>
        private void CheckBox_Huibaolv_Checked(object sender, RoutedEventArgs e)
        {
            // Both mode buttons share this logic and read only the fixed-profit button, so the
            // label follows whichever state that button is in when the handler runs.
            if (CheckBox_Gudinglirun.IsChecked == true)
            {
                TextBlock_ps.Text = "元";
            }
            else
            {
                TextBlock_ps.Text = "%";
            }
        }
    }
}
