/*
 * Edits the list of chat group names held in the session's PlanQunFaFormatManager.QunList. On
 * load, one QunEditView row is added for each stored name. Rows can be added blank, deleted, moved
 * up or down, or replaced by a scan of visible windows owned by QQ and WeChat processes. The order
 * of the panel's children is the list order. OK writes every name back in that order as a
 * read-only collection, and Cancel leaves the stored list untouched.
 */
using ZalvaNex.WinAPI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QunEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QunEditWindow : RGBWindow
    {
        public QunEditWindow()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(QunEditWindow_Loaded);
        }

        void QunEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var name in CoreApp.CurApp.CurSession.PlanQunFaFormatManager.QunList)
            {
                this.AddQun(name);
            }
        }

        /// <summary>
        /// A null name gives a blank row for manual entry. The three handlers find a row by its
        /// position in Panel_Content, and each new row hides the empty tip.
        /// </summary>
        void AddQun(string name = null)
        {
            var qunView = new QunEditView(name);
            qunView.OnAskDelete += new EventHandler(View_OnAskDelete);
            qunView.OnAskMoveUp += new EventHandler(View_OnAskMoveUp);
            qunView.OnAskMoveDown += new EventHandler(View_OnAskMoveDown);
            this.Panel_Content.Children.Add(qunView);
            this.TextBlock_EmptyTip.Visibility = System.Windows.Visibility.Hidden;
        }

        void View_OnAskMoveDown(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            int index = this.Panel_Content.Children.IndexOf(view);
            // Removing a row shifts the later rows left, so inserting at index+1 puts it just
            // after its old neighbour. For example, moving A in [A,B,C] gives [B,C] and then
            // [B,A,C]. The last row is ignored.
            if (index != -1 && index != this.Panel_Content.Children.Count - 1)
            {
                this.Panel_Content.Children.Remove(view);
                this.Panel_Content.Children.Insert(index + 1, view);
            }
        }

        void View_OnAskMoveUp(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            int index = this.Panel_Content.Children.IndexOf(view);
            // Moving C (index 2) in [A,B,C] gives [A,B] and then [A,C,B]. The first row is
            // ignored.
            if (index != -1 && index != 0)
            {
                this.Panel_Content.Children.Remove(view);
                this.Panel_Content.Children.Insert(index - 1, view);
            }
        }

        void View_OnAskDelete(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            this.Panel_Content.Children.Remove(view);
            // The empty tip shows only when the deletion leaves no rows.
            this.TextBlock_EmptyTip.Visibility = this.Panel_Content.Children.Count == 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        private void MenuItem_Add_Click(object sender, RoutedEventArgs e)
        {
            AddQun();
        }

        private void MenuItem_Scan_Click(object sender, RoutedEventArgs e)
        {
            // A scan replaces every existing row. Windows are matched by the ids of all processes
            // named QQ or WeChat.
            this.Panel_Content.Children.Clear();
            List<int> pidList = new List<int>();
            Process[] proList=Process.GetProcessesByName("QQ");
            pidList.AddRange(proList.Select(x => x.Id));
            proList = Process.GetProcessesByName("WeChat");
            pidList.AddRange(proList.Select(x => x.Id));

            List<string> qunNames = new List<string>();

            // EnumWindows calls this for each top-level window, and returning true continues the
            // enumeration. Windows that are invisible, or that have a parent or owner, are
            // skipped.
            User32.EnumWindows(delegate(IntPtr hwnd, int lParam)
            {
                if (User32.GetParent(hwnd) != IntPtr.Zero || User32.IsWindowVisible(hwnd) == 0)
                {
                    return true;
                }
                // Titles are read into a 256-character buffer, so longer titles are cut off. A
                // title already collected is skipped, so each group appears once.
                StringBuilder sb = new StringBuilder(256);
                User32.GetWindowText(hwnd, sb, sb.Capacity);
                if (qunNames.Contains(sb.ToString()))
                {
                    return true;
                }
                uint pid;
                User32.GetWindowThreadProcessId(hwnd, out pid);
                if (pidList.Contains((int)pid))
                {
                    string qunName = sb.ToString();
                    // Only windows of the listed processes count. Empty titles, the fixed titles
                    // named here, and titles with the given suffix are not taken as group names.
                    if (!string.IsNullOrWhiteSpace(qunName) && qunName != "QQ" && qunName !="ChatContactMenu" 
                        && qunName != "微信" && !qunName.EndsWith("个会话"))
                    {
                        qunNames.Add(qunName);
                        this.AddQun(qunName);
                    }
                }
                return true;
            }, 0);

            // A scan that finds nothing leaves the panel empty, shows the empty tip and reports it
            // in a tooltip.
            if (this.Panel_Content.Children.Count == 0)
            {
                this.TextBlock_EmptyTip.Visibility = System.Windows.Visibility.Visible;
                MessageToolTip.Show("没有检测到打开的QQ/微信群窗口");
            }
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            List<string> qunNames = new List<string>();
            // Each child is cast to QunEditView. The first empty name stops the save, shows a tip
            // and focuses that row, so nothing is written and the window stays open.
            foreach (QunEditView qunView in this.Panel_Content.Children)
            {
                if (string.IsNullOrEmpty(qunView.QunName))
                {
                    MessageToolTip.Show("群名称不能为空");
                    qunView.FocusQunNameEdtor();
                    return;
                }
                qunNames.Add(qunView.QunName);
            }

            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.QunList= new ReadOnlyCollection<string>(qunNames);            
            // Setting DialogResult closes the dialog and reports success to its caller.
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without writing any change to QunList.
            this.DialogResult = false;
        }
    }
}
