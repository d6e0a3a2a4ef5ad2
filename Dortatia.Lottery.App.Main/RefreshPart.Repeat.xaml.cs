/*
 * Shows a refresh placeholder inside a panel. A left-click removes it and then runs the callback,
 * so the caller can retry a failed load.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
	public partial class RefreshPart : UserControl
	{
		public RefreshPart()
		{
			this.InitializeComponent();
		}

		public static void LoadRefreshPart(Panel container, Action refreshCallback)
		{
			RefreshPart rp = new RefreshPart();
			container.Children.Add(rp);
			rp.MouseLeftButtonUp += delegate
			{
				container.Children.Remove(rp);

				if (refreshCallback != null) refreshCallback();
			};
		}
	}
}
