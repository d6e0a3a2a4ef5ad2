using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZalvaNex.Controls
{
    ///<summary>图片按钮</summary>
    public class ImageButton : Button
    {
        public ImageButton()
        {
            this.MinWidth = 24;
            this.MinHeight = 20;
        }

        ///<summary>A button given no image or text shows its ToolTip text instead.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (this.Content == null)
                this.Content = this.ToolTip as string;
        }
    }

    ///<summary>超链接按钮，单击时用默认浏览器打开 NavigateUri</summary>
    public class HyperlinkButton : Button
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton));

        public HyperlinkButton()
        {
            this.Foreground = Brushes.Blue;
            this.Background = Brushes.Transparent;
            this.BorderThickness = new Thickness(0);
            this.Cursor = Cursors.Hand;
        }

        public Uri NavigateUri
        {
            get { return (Uri)GetValue(NavigateUriProperty); }
            set { SetValue(NavigateUriProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (this.NavigateUri != null)
            {
                AppServices.OpenUri(this.NavigateUri);
            }
        }
    }

    ///<summary>分组标题，内容放在标题之下</summary>
    public class GroupTitle : HeaderedContentControl
    {
    }
}
