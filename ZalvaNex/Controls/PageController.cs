using System;
using System.Windows;
using System.Windows.Controls;

namespace ZalvaNex.Controls
{
    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(int newPage, int oldPage)
        {
            NewPage = newPage;
            OldPage = oldPage;
        }

        public int NewPage { get; private set; }
        public int OldPage { get; private set; }
    }

    ///<summary>翻页控件：上一页、当前页、下一页；页码改变时引发 PageChanged</summary>
    public class PageController : UserControl
    {
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int), typeof(PageController),
            new PropertyMetadata(1, OnCurrentPageChanged));

        public event EventHandler<PageChangedEventArgs> PageChanged;

        readonly TextBlock _pageText = new TextBlock { Text = "第 1 页", Margin = new Thickness(8, 0, 8, 0), VerticalAlignment = VerticalAlignment.Center };

        public PageController()
        {
            Button previous = new Button { Content = "上一页", MinWidth = 60 };
            Button next = new Button { Content = "下一页", MinWidth = 60 };
            previous.Click += (s, e) => this.CurrentPage--;
            next.Click += (s, e) => this.CurrentPage++;
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(4) };
            panel.Children.Add(previous);
            panel.Children.Add(_pageText);
            panel.Children.Add(next);
            this.Content = panel;
        }

        public int CurrentPage
        {
            get { return (int)GetValue(CurrentPageProperty); }
            set { SetValue(CurrentPageProperty, value); }
        }

        static void OnCurrentPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PageController controller = (PageController)d;
            controller._pageText.Text = "第 " + e.NewValue + " 页";
            if (controller.PageChanged != null)
            {
                controller.PageChanged(controller, new PageChangedEventArgs((int)e.NewValue, (int)e.OldValue));
            }
        }
    }
}
