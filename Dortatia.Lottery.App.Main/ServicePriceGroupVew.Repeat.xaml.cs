/*
 * Lists the service prices of one authorization type as buttons. Each button carries its
 * ServicePriceInfo as content, and a click raises OnSelectServicePrice with that price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Dortatia.Lottery.App
{
	public partial class ServicePriceGroupVew : UserControl
	{
		public ServicePriceGroupVew()
		{
			this.InitializeComponent();
		}

		public void LoadData(IEnumerable<ServicePriceInfo> sps, string desc, string authTypeName)
		{
			this.Run_AuthTypeName.Text = authTypeName;

			// Keeps only the text after the first full-width colon, so a desc of "A：B" shows "B".
			// A desc without that colon is shown whole.
			int index = desc.IndexOf("：");
			if (index != -1) this.Run_AuthTypeDesc.Text = desc.Substring(index + 1);
			else this.Run_AuthTypeDesc.Text = desc;

			int curIndex = 0;
			int totalCount = sps.Count();

			foreach (ServicePriceInfo sp in sps)
			{
				Button bt = new Button();
				bt.Content = sp;
				bt.Click += new RoutedEventHandler(bt_Click);
				this.Panel_Price.Children.Add(bt);

				// Separator lines go between buttons only, so three prices give two lines.
				if (curIndex < totalCount - 1)
				{
					Line line = new Line();
					this.Panel_Price.Children.Add(line);
				}

				curIndex++;
			}
		}

		public event EventHandler<SPEventArgs> OnSelectServicePrice;
		void bt_Click(object sender, RoutedEventArgs e)
		{
			ServicePriceInfo sp = (sender as Button).Content as ServicePriceInfo;

			if (OnSelectServicePrice != null) OnSelectServicePrice(this, new SPEventArgs(sp));
		}
	}

	public class SPEventArgs : EventArgs
	{
		public SPEventArgs(ServicePriceInfo sp)
		{
			this.SP = sp;
		}

		public ServicePriceInfo SP { get; private set; }
	}
}
