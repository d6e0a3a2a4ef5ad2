/*
 * Edits the list of group names held by PlanQunFaFormatManager. On load, each stored name becomes
 * a QunEditView row in Panel_Content. Rows can be added, deleted or moved, or the whole panel can
 * be replaced by names taken from the titles of visible top-level windows owned by running QQ and
 * WeChat processes. The panel's children are the working list: OK checks them and writes them back
 * in panel order, and Cancel leaves the stored list unchanged. QunInfo holds a single name and
 * raises change notification when it changes.
 */
using ZalvaNex.Controls;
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

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QunEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QunEditWindow : RGBWindow
    {
        public ObservableCollection<QunInfo> Data { get; private set; }

        /// <summary>
        /// 初始化QunEditWindow 的新实例。
        /// </summary>
        public QunEditWindow()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Stored names are added in their saved order, so the panel starts out matching the
            // list.
            foreach (var item in CoreApp.CurApp.CurSession.PlanQunFaFormatManager.QunList)
                AddQun(item);
        }

        /// <summary>
        /// A null name gives an empty row for manual entry; the empty tip is hidden because at
        /// least one row now exists.
        /// </summary>
        private void AddQun(string name=null)
        {
            var view = new QunEditView(name);
            view.OnAskDelete += View_OnAskDelete;
            view.OnAskMoveUp += View_OnAskMoveUp;
            view.OnAskMoveDown += View_OnAskMoveDown;
            Panel_Content.Children.Add(view);
            TextBlock_EmptyTip.Visibility = Visibility.Hidden;
        }

        private void View_OnAskMoveDown(object sender, EventArgs e)
        {
            var view = sender as UIElement;
            var index = Panel_Content.Children.IndexOf(view);
            // A sender that is not in the panel, or that is already the last row, is left where it
            // is.
            if (index == -1)
                return;
            if (index == Panel_Content.Children.Count - 1)
                return;
            // After the removal the following row shifts down into index, so inserting at index +
            // 1 places the view after it: A,B,C moving A gives B,C, then B,A,C.
            Panel_Content.Children.Remove(view);
            Panel_Content.Children.Insert(index + 1, view);
        }

        private void View_OnAskMoveUp(object sender, EventArgs e)
        {
            var view = sender as UIElement;
            var index = Panel_Content.Children.IndexOf(view);
            if (index == -1)
                return;
            // The first row cannot move up.
            if (index == 0)
                return;
            Panel_Content.Children.Remove(view);
            // Moving B in A,B,C: removal gives A,C, and inserting at 0 gives B,A,C.
            Panel_Content.Children.Insert(index - 1, view);
        }

        private void View_OnAskDelete(object sender, EventArgs e)
        {
            var view = sender as UIElement;
            Panel_Content.Children.Remove(view);
            // The tip reappears only once the last row is gone.
            TextBlock_EmptyTip.Visibility = Panel_Content.Children.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private void MenuItem_Add_Click(object sender, RoutedEventArgs e)
        {
            AddQun();
        }
        private void MenuItem_Scan_Click(object sender, RoutedEventArgs e)
        {
            // A scan discards every existing row, including names typed by hand.
            Panel_Content.Children.Clear();
            // Despite its name, this list collects the process ids of both QQ and WeChat.
            List<int> qqpidList = new List<int>();
            var processes = Process.GetProcessesByName("QQ");
            qqpidList.AddRange(processes.Select(x => x.Id));
            processes = Process.GetProcessesByName("WeChat");
            qqpidList.AddRange(processes.Select(x => x.Id));
            var foundQunNames = new List<string>();
            // The callback runs once for each top-level window; returning true continues the
            // enumeration, so every window is examined.
            ZalvaNex.WinAPI.User32.EnumWindows(new ZalvaNex.WinAPI.CallBack((/*窗体句柄*/hwnd, /*自定义参数*/param) =>/*lambda委托函数实例*/
            {
                // Returning true keeps EnumWindows going; owned or child windows and invisible
                // windows are skipped.
                if ((ZalvaNex.WinAPI.User32.GetParent(hwnd) != 0) || (ZalvaNex.WinAPI.User32.IsWindowVisible(hwnd) == 0))//不符合条件或不可见则返回true继续循环
                {
                    return true;
                }
                else
                {
                    // Titles longer than the buffer's capacity come back cut short.
                    var wintext = new StringBuilder(256);
                    ZalvaNex.WinAPI.User32.GetWindowText(hwnd, wintext, wintext.Capacity);
                    // A title already taken is skipped, so two windows with the same title add
                    // only one row.
                    if (foundQunNames.Contains(wintext.ToString()))//检查重复标题
                    {
                        return true;
                    }
                    else
                    {

                        uint pid;
                        ZalvaNex.WinAPI.User32.GetWindowThreadProcessId(hwnd, out pid);
                        // Only windows belonging to the collected chat processes count.
                        if (qqpidList.Contains((int)pid))
                        {
                            var qunname = wintext.ToString();
                            // Blank titles, the listed main and menu window titles, and titles
                            // ending in "个会话" are dropped; every other title is taken as a group
                            // name.
                            if (!string.IsNullOrWhiteSpace(qunname) && qunname != "QQ" && qunname != "ChatContactMenu" && qunname != "微信"&&!qunname.EndsWith("个会话"))
                            {
                                foundQunNames.Add(qunname);
                                AddQun(qunname);
                            }
                        }
                        return true;
                    }
                }
            }), 0);//enumerate all windows
            // If the scan finds nothing, the panel stays empty and the user is told.
            if (Panel_Content.Children.Count == 0)
            {
                TextBlock_EmptyTip.Visibility = Visibility.Visible;
                MessageToolTip.Show("没有检测到打开的QQ/微信群窗口");
            }
        }
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            var qList = new List<string>();
            // Each child is cast to QunEditView, which holds while rows come only from AddQun.
            foreach (QunEditView item in Panel_Content.Children)
            {
                // The first empty name stops the save and focuses that row, so nothing is written.
                if (string.IsNullOrEmpty(item.QunName))
                {
                    MessageToolTip.Show("群名称不能为空");
                    item.FocusQunNameEdtor();
                    return;
                }
                qList.Add(item.QunName);
            }
            // The whole stored list is replaced in panel order.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.QunList=new ReadOnlyCollection<string>(qList); 
            // Setting DialogResult closes a window that was opened with ShowDialog.
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
    /// <summary>
    /// Holds one group name and raises a change notification only when it changes.
    /// </summary>
    public class QunInfo : NotifyPropertyChangedBase
    {
        private string _name = "";
        /// <summary>
        /// 初始化QunInfo 的新实例。
        /// </summary>
        public QunInfo()
        {
        }

        public QunInfo(string name)
            :this()
        {
            this.Name = name;
        }

        /// <summary>
        /// 获取或设置群名称
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                // An unchanged value raises no notification.
                if (this._name == value)
                    return;
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }


        public override string ToString()
        {
            // Returns the name so that the object displays as its name in lists.
            return Name;
        }
    }



}
