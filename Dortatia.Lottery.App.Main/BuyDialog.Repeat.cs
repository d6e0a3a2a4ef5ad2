/*
 * Shows a modal purchase or renewal dialog for the current lottery service. Once the window loads,
 * it asks the server for prices and builds one group view per description entry, holding that
 * entry's prices. Picking a price opens a payment QR dialog, and a Yes to the payment question
 * closes this dialog and has the app log in again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;
using Dortatia;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// BuyDialog.xaml 的交互逻辑
    /// </summary>
    public partial class BuyDialog : RGBWindow
    {
        #region 静态方法

        /// <summary>
        /// 显示购买服务窗口
        /// </summary>
        public static void ShowBuyDialog()
        {
            BuyDialog dialog = new BuyDialog();
            dialog.SetOwnerWithCurrentWindow();
            // ShowBuyDialog and ShowUpdateDialog build the same dialog and differ only in the
            // title prefix.
            dialog.Title = "购买授权：" + CoreApp.CurApp.CurLotteryServiceInfo.CPName;
            dialog.ShowDialog();
        }

        /// <summary>
        /// 显示续费升级服务窗口
        /// </summary>
        public static void ShowUpdateDialog()
        {
            BuyDialog dialog = new BuyDialog();
            dialog.SetOwnerWithCurrentWindow();
            dialog.Title = "续费升级：" + CoreApp.CurApp.CurLotteryServiceInfo.CPName;
            dialog.ShowDialog();
        }

        #endregion

        public BuyDialog()
        {
            InitializeComponent();
            // The price request waits for Loaded, so it starts once the window is being shown
            // rather than during construction.
            this.Loaded += BuyDialog_Loaded;
        }

        void BuyDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LoadServicePriceInfo();
        }

        void LoadServicePriceInfo()
        {
            ScrollViewer_ServicePrices.Visibility = System.Windows.Visibility.Hidden;
            ProgressIndicatorMain.IsIndicating = true;

            CoreApp.CurApp.RequestServer_GetServicePrice(new PostRequestCallBackInfo(ResponseServer));
        }

        void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;

            if (result.Code == -1)
            {
                // A Code of -1 hands Grid_Root and LoadServicePriceInfo to RefreshPart, so a retry
                // reruns the whole request.
                RefreshPart.LoadRefreshPart(Grid_Root, LoadServicePriceInfo);
                return;
            }

            if (result.Data.Code != 0)
            {
                // A non-zero server code returns with the indicator off and the price list still
                // hidden.
                return;
            }

            // Cleared first so a retried load does not stack groups on top of earlier ones.
            Panel_ServicePrices.Children.Clear();

            List<ServicePriceInfo> prices = new List<ServicePriceInfo>();
            foreach (JToken token in result.Data.Data["PriceList"])
            {
                prices.Add(ServicePriceInfo.ParseFromJson(token));
            }

            foreach (JToken token in result.Data.Data["DesceList"])
            {
                int authType = token.GetIntValue("AuthType").Value;
                string authTypeName = token.GetValue("AuthTypeName");
                string desc = token.GetValue("Desc");
                ServicePriceGroupVew view = new ServicePriceGroupVew();
                view.Margin = new Thickness(5.0D);
                view.OnSelectServicePrice += View_OnSelectServicePrice;
                // Each group gets only the prices whose AuthType equals its entry's. For example,
                // PriceList types 1, 1, 2 with DesceList types 1 and 2 give groups of two prices
                // and one price. A price whose type has no description entry is never shown.
                view.LoadData(prices.Where(x => x.AuthType == authType), desc, authTypeName);
                Panel_ServicePrices.Children.Add(view);
            }

            ScrollViewer_ServicePrices.Visibility = System.Windows.Visibility.Visible;
        }

        void View_OnSelectServicePrice(object sender, SPEventArgs e)
        {
            RGBWindow dialog = new QRDialog(e.SP.ID);
            dialog.SetOwnerWithCurrentWindow();
            dialog.ShowDialog();

            // The question is asked after the QR dialog closes; on Yes this window is closed
            // before LoginAgain runs.
            if (RGBMessageBox.Show("是否已完成支付？", "确认提示", RGBMesType.Question, RGBMesButtons.YesNo) == RGBMesResult.Yes)
            {
                this.Close();
                CoreApp.CurApp.LoginAgain();
            }
        }
    }
}
