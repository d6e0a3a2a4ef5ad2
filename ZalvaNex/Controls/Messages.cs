using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZalvaNex.Controls
{
    public enum RGBMesType
    {
        Information,
        Ok,
        Success,
        Question,
        Error
    }

    public enum RGBMesButtons
    {
        Ok,
        Yes,
        YesNo
    }

    ///<summary>按下的按钮；“是”与“确定”同为 Yes_OK</summary>
    public enum RGBMesResult
    {
        None,
        Yes_OK,
        No,
        Yes = Yes_OK
    }

    ///<summary>消息框：显示消息与所要的按钮，返回按下的按钮</summary>
    public static class RGBMessageBox
    {
        public static RGBMesResult Show(string message, string title, RGBMesType type = RGBMesType.Information, RGBMesButtons buttons = RGBMesButtons.Ok)
        {
            RGBMesResult result = RGBMesResult.None;
            RGBWindow window = new RGBWindow
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                MinWidth = 260,
                MaxWidth = 520
            };
            window.SetOwnerWithCurrentWindow();
            StackPanel buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Action<string, RGBMesResult> addButton = (text, value) =>
            {
                Button button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(5, 0, 0, 0) };
                button.Click += (s, e) => { result = value; window.Close(); };
                buttonPanel.Children.Add(button);
            };
            switch (buttons)
            {
                case RGBMesButtons.Yes: addButton("是", RGBMesResult.Yes); break;
                case RGBMesButtons.YesNo: addButton("是", RGBMesResult.Yes); addButton("否", RGBMesResult.No); break;
                default: addButton("确定", RGBMesResult.Yes_OK); break;
            }
            TextBlock text = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 16) };
            text.Foreground = type == RGBMesType.Error ? Brushes.Red : type == RGBMesType.Success || type == RGBMesType.Ok ? Brushes.Green : Brushes.Black;
            StackPanel panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(text);
            panel.Children.Add(buttonPanel);
            window.Content = panel;
            window.ShowDialog();
            return result;
        }
    }

    ///<summary>短暂显示的提示，经过给定的毫秒数后关闭</summary>
    public static class MessageToolTip
    {
        ///<summary>在 owner（缺省为当前窗口）中央显示 message</summary>
        public static void Show(string message, int milliseconds = 2000, UIElement owner = null)
        {
            Popup popup = new Popup
            {
                Child = new Border
                {
                    Background = Brushes.LightYellow,
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(12, 6, 12, 6),
                    Child = new TextBlock { Text = message }
                },
                Placement = PlacementMode.Center,
                AllowsTransparency = true
            };
            popup.PlacementTarget = owner;
            if (owner == null && Application.Current != null)
            {
                popup.PlacementTarget = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;
            }
            popup.IsOpen = true;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            timer.Tick += (s, e) => { timer.Stop(); popup.IsOpen = false; };
            timer.Start();
        }
    }

    public static class StyleService
    {
        ///<summary>由 "R,G,B" 文本得到颜色</summary>
        public static Color GetColorFromRGB(string rgb)
        {
            byte[] c = rgb.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => byte.Parse(v.Trim())).ToArray();
            return Color.FromRgb(c[0], c[1], c[2]);
        }
    }
}
