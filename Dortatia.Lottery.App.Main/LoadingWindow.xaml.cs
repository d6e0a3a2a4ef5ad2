/*
 * Window shown while loading; it only builds its XAML content, and closing defers entirely to the
 * base window.
 */
using ZalvaNex.Controls;
using System;

namespace Dortatia.Lottery.App
{
    public partial class LoadingWindow : RGBWindow
    {
        public LoadingWindow()
        {
            this.InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
