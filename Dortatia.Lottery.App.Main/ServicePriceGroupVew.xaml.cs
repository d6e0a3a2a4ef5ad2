/*
 * Lists the prices of one authorisation type as a row of buttons with divider lines between them.
 * When a button is clicked, the control raises OnSelectServicePrice with that button's
 * ServicePriceInfo, which SPEventArgs carries to the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 服务价格组视图
    /// </summary>
    public partial class ServicePriceGroupVew : UserControl
    {
        public ServicePriceGroupVew()
        {
            InitializeComponent();
        }


        public void LoadData(IEnumerable<ServicePriceInfo> sps, string desc, string authTypeName)
        {
            Run_AuthTypeName.Text = authTypeName;

            // Keeps only the text after the first full-width colon. For example, "A：B" shows "B",
            // and a description with no colon is shown whole.
            int pos = desc.IndexOf("：");

            if (pos != -1)
            {
                Run_AuthTypeDesc.Text = desc.Substring(pos + 1);
            }
            else
            {
                Run_AuthTypeDesc.Text = desc;
            }

            int index = 0;
            // Count enumerates sps separately from the loop below.
            int count = sps.Count();

            foreach (var sp in sps)
            {
                Button bt = new Button();
                // The price object itself is the button content, so the click handler can get it
                // back from the sender.
                bt.Content = sp;
                bt.Click += Bt_Click;

                Panel_Price.Children.Add(bt);

                // Adds a divider only between buttons. Three prices give three buttons and two
                // lines.
                if (index < count - 1)
                {
                    Line line = new Line();
                    Panel_Price.Children.Add(line);
                }                

                index++;
            }
        }

        void Bt_Click(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;

            ServicePriceInfo sp = bt.Content as ServicePriceInfo;

            if (OnSelectServicePrice != null)
            {
                OnSelectServicePrice(this, new SPEventArgs(sp));
            }
        }

        /// <summary>选择了服务价格</summary>
        public event EventHandler<SPEventArgs> OnSelectServicePrice;
    }

    /// <summary>服务价格事件参数</summary>
    public class SPEventArgs : EventArgs
    {
        public SPEventArgs(ServicePriceInfo sp)
        {
            SP = sp;
        }

        public ServicePriceInfo SP { get; private set; }
    }
}
