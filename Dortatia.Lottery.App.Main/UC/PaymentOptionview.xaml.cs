/*
 * Shows a service's authorization title and price, with one button per payment type, and raises
 * OnSelectPayMent with the chosen type when a button is clicked. LoadData builds the view, and
 * each button keeps its PayTypesInfo as Content for Bt_Click to read back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace Dortatia.Lottery.App.UC
{
	/// <summary>
	/// PaymentOptionview.xaml 的交互逻辑
	/// </summary>
	public partial class PaymentOptionview : UserControl
	{
		public event EventHandler<STEventArgs> OnSelectPayMent;
		public PaymentOptionview()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// 依据方案数量，支付类型，加载界面信息
        /// </summary>
        public void LoadData(ServicePriceInfo sps, List<PayTypesInfo> payTypes)
        {
            string titlee = "";
            if (sps != null)
            {
                if (sps.AuthTitle != null)
                {
                    // The title joins TopTitle, PlanNick and AuthTitle without separators, and
                    // stays empty when AuthTitle is null.
                    titlee = CoreApp.CurApp.CurSession.PlanQunFaFormatManager.TopTitle + CoreApp.CurApp.CurSession.PlanQunFaFormatManager.PlanNick + sps.AuthTitle;
                }
            }
            // The price goes through its string form to a float with two decimals, e.g. 9.5 shows
            // as "  ￥9.50"; with no service price the price line stays as it is.
            if (sps != null)
                Run_Price.Text = "  ￥" + float.Parse(sps.Price + "").ToString("F2");
            Run_PayDesc.Text = titlee;
            foreach (var item in payTypes)
            {
                Button bt = new Button();
                bt.Content = item;
                bt.Click += Bt_Click;
                Panel_Pay.Children.Add(bt);
            }
        }

        private void Bt_Click(object sender, RoutedEventArgs e)
        {
            // Content holds the PayTypesInfo set in LoadData; subscribers receive it as
            // STEventArgs.ST.
            PayTypesInfo str = (sender as Button).Content as PayTypesInfo;
            if (OnSelectPayMent != null)
            {
                OnSelectPayMent(this, new STEventArgs(str));
            }
        }
	}

    /// <summary>
    /// Carries the selected payment type; ST is set once in the constructor and is read-only
    /// afterwards.
    /// </summary>
    public class STEventArgs : EventArgs
    {
        public STEventArgs(PayTypesInfo st)
        {
            this.ST = st;
        }
        public PayTypesInfo ST
        {
            get;
            private set;
        }
    }
}
