/*
 * Puts a clickable refresh placeholder into a panel. A left click removes the placeholder and then
 * runs the caller's reload action.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 刷新部分视图
    /// </summary>
    public partial class RefreshPart : UserControl
    {
        public RefreshPart()
        {
            InitializeComponent();
        }

        /// <summary>动态加载刷新部分视图</summary>
        /// <param name="container"></param>
        /// <param name="refreshCallback">点击刷新后的回调处理</param>
        public static void LoadRefreshPart(Panel container, Action refreshCallback)
        {
            // Each call adds its own new instance. Calling it twice leaves two placeholders in the
            // panel.
            var refreshPart = new RefreshPart();

            container.Children.Add(refreshPart);

            refreshPart.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(
                (s, e) => 
                {
                    // The placeholder is removed before the callback runs, so the callback can add
                    // a fresh placeholder if the reload fails again.
                    container.Children.Remove(refreshPart);

                    if (refreshCallback != null)
                    {
                        refreshCallback();
                    }
                }
            );            
        }
    }
}
