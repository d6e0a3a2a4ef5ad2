using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZalvaNex.Controls
{
    public static class AppServices
    {
        ///<summary>用系统默认程序（浏览器）打开地址</summary>
        public static void OpenUri(Uri uri)
        {
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }
    }

    public static class GlobalResourceService
    {
        ///<summary>把元素的属性绑定到程序资源 key，资源改变时随之改变</summary>
        public static void BindGlobalResource(FrameworkElement element, DependencyProperty property, object key)
        {
            element.SetResourceReference(property, key);
        }
    }

    public static class VisualTreeExtensions
    {
        ///<summary>元素所在的窗口</summary>
        public static Window FindOwnerWindow(this DependencyObject element)
        {
            return Window.GetWindow(element);
        }

        ///<summary>自身或向上第一个属于 type 的元素；没有时返回 null</summary>
        public static DependencyObject FindFirstParentByType(this DependencyObject element, Type type)
        {
            while (element != null && !type.IsInstanceOfType(element))
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            return element;
        }
    }

    ///<summary>询问一行文字的对话框</summary>
    public static class AskTextWindow
    {
        ///<summary>返回输入的文字；取消时返回 null。validate 不为 null 时，只有它接受的文字才能确定</summary>
        public static string Show(string title, string tip, string defaultText, Func<string, bool> validate, DependencyObject owner)
        {
            RGBWindow window = new RGBWindow { Title = title, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.Owner = owner == null ? null : Window.GetWindow(owner);
            TextEditor editor = new TextEditor { Text = defaultText ?? "", EmptyTip = tip, Width = 260, Margin = new Thickness(0, 0, 0, 12) };
            Button ok = new Button { Content = "确定", MinWidth = 75, IsDefault = true, Margin = new Thickness(5, 0, 0, 0) };
            Button cancel = new Button { Content = "取消", MinWidth = 75, IsCancel = true, Margin = new Thickness(5, 0, 0, 0) };
            ok.Click += (s, e) =>
            {
                if (validate == null || validate(editor.Text))
                {
                    window.DialogResult = true;
                }
            };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(editor);
            panel.Children.Add(buttons);
            window.Content = panel;
            window.Loaded += (s, e) => { editor.Focus(); editor.SelectAll(); };
            return window.ShowDialog() == true ? editor.Text : null;
        }
    }
}
