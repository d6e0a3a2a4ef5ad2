/*
 * Shows the licence purchase window in two steps. On load it fetches the price list from the
 * server and builds one ServicePriceGroupVew per licence type. Picking a price asks the server for
 * that price's payment options, which are filtered and ordered by the session's PayTypes before a
 * PaymentOptionview is shown. Picking a payment method either submits an order and opens the
 * returned payment URL (type 3) or opens a QRDialog; the user is then asked whether payment
 * finished, and Yes closes the window and calls LoginAgain. CurrentPriceInfo carries the chosen
 * price from the first step into the second.
 */
using Dortatia;
using Dortatia.Lottery.App.UC;
using ZalvaNex.Controls;
using ZalvaNex.WinAPI;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace Dortatia.Lottery.App
{
    /// <summary>
    /// BuyDialog.xaml 的交互逻辑
    /// </summary>
    public partial class BuyDialog
    {
        /// <summary>
        /// Buy and renew entry points build the same window; only the title prefix differs,
        /// followed by the current service's CPName.
        /// </summary>
        public static void ShowBuyDialog()
        {
            BuyDialog dlg = new BuyDialog();
            dlg.SetOwnerWithCurrentWindow();
            dlg.Title = "购买授权：" + CoreApp.CurApp.CurLotteryServiceInfo.CPName;
            dlg.ShowDialog();
        }

        public static void ShowUpdateDialog()
        {
            BuyDialog dlg = new BuyDialog();
            dlg.SetOwnerWithCurrentWindow();
            dlg.Title = "续费升级：" + CoreApp.CurApp.CurLotteryServiceInfo.CPName;
            dlg.ShowDialog();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BuyDialog()
        {
            InitializeComponent();
            this.Loaded += BuyDialog_Loaded;
        }

        private void BuyDialog_Loaded(object sender, RoutedEventArgs e)
        {            
            LoadServicePriceInfo();
        }


        /// <summary>
        /// Hides the price list and starts the busy indicator before the request, and
        /// ResponseServer undoes both. It is also passed as the retry action of the refresh part,
        /// so a failed load can be repeated.
        /// </summary>
        private void LoadServicePriceInfo()
        {
            this.ScrollViewer_ServicePrices.Visibility = Visibility.Collapsed;
            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetServicePrice(new PostRequestCallBackInfo(ResponseServer));
            
        }

        private void ResponseServer(ResponseResult result)
        {

            this.ProgressIndicatorMain.IsIndicating = false;
            // Code -1 is treated as a request failure: a refresh part that reruns
            // LoadServicePriceInfo is loaded into Grid_Root. Any other non-success Data.Code
            // leaves the list hidden and shows no message.
            if (result.Code == -1)
            {
                RefreshPart.LoadRefreshPart(this.Grid_Root, LoadServicePriceInfo);
                return;
            }
            if (result.Data.Code == Dortatia.ResponseCode.Success)
            {
                // Clearing first keeps a retried load from appending a second set of groups.
                this.Panel_ServicePrices.Children.Clear();

                List<ServicePriceInfo> allPrices = new List<ServicePriceInfo>();
                foreach(var pTok in result.Data.Data["PriceList"])
                {
                    allPrices.Add(ServicePriceInfo.ParseFromJson(pTok));
                }


                // Each DesceList entry becomes one group holding only the prices with its
                // AuthType. For example, AuthType 2 gets every PriceList item whose AuthType is 2,
                // and a type with no prices still gets an empty group.
                foreach (var authTok in result.Data.Data["DesceList"])
                {                    
                    int authType = authTok.GetIntValue("AuthType").Value;
                    string authTitle = authTok.GetValue("AuthTypeName");
                    string desc = authTok.GetValue("Desc");
                    var group = new ServicePriceGroupVew();
                    group.Margin = new Thickness(5);
                    group.OnSelectServicePrice += View_OnSelectServicePrice;
                    group.LoadData(allPrices.Where(x=>x.AuthType == authType), desc, authTitle);
                    this.Panel_ServicePrices.Children.Add(group);
                }

                this.ScrollViewer_ServicePrices.Visibility = Visibility.Visible;

            }
        }

        private void PriceResponseServer(ResponseResult result)
        {
            // Switches from the price list to the payment panel before the result is checked. On
            // Code -1 the retry action reloads the price list rather than the payment options.
            this.Panel_ServicePrices.Visibility = Visibility.Collapsed;
            this.Panel_PayTypes.Visibility = Visibility.Visible;

            this.Panel_PayTypes.Children.Clear();
            this.ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1)
            {
                RefreshPart.LoadRefreshPart(this.Grid_Root, LoadServicePriceInfo);
                return;
            }

            if (result.Data.Code == Dortatia.ResponseCode.Success)
            {
                PaymentOptionview paymentOption = new PaymentOptionview();
                paymentOption.Margin = new Thickness(5);
                paymentOption.OnSelectPayMent += View_OnSelectPayMent;
                List<PayTypesInfo> list = new List<PayTypesInfo>();
                // Each option is parsed with the selected price's ID and kept only if its PayTypes
                // value appears in the session's PayTypes.
                foreach (var option in result.Data.Data["PriceList"])
                {
                   PayTypesInfo payInfo = PayTypesInfo.PayParseFromJson(option,CurrentPriceInfo.ID);
                   if (IsPayTypeAllowed(payInfo.PayTypes))
                   {
                       list.Add(payInfo);
                   }
                }
                list = OrderListByPayTypes(list);
                paymentOption.LoadData(CurrentPriceInfo, list);
                this.Panel_PayTypes.Children.Add(paymentOption);
            }
            
        }


        public ServicePriceInfo CurrentPriceInfo = new ServicePriceInfo();

        /// <summary>
        /// 选中服务时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_OnSelectServicePrice(object sender, SPEventArgs e)
        {
            this.ProgressIndicatorMain.IsIndicating = true;
            //请支付参数
            CoreApp.CurApp.RequestServer_GetServicePriceByPid(e.SP.ID, new PostRequestCallBackInfo(PriceResponseServer));
            // PriceResponseServer reads CurrentPriceInfo when building the payment view, so this
            // holds the price picked here for the second step.
            CurrentPriceInfo = e.SP;
        }


        /// <summary>
        /// Handles the order submitted for pay type 3: on success the PayParamUrl from the response
        /// is opened with AppServices.OpenUri, otherwise the server's message is shown.
        /// </summary>
        private void ResponseServer_zhuanzhang(ResponseResult result)
        {
            if(result!= null)
            {
                if (result.Data.Code == Dortatia.ResponseCode.Success)
                {
                    //支付
                    AppServices.OpenUri(new System.Uri(result.Data.Data["PayParamUrl"].ToString()));
                }
                else
                {
                    MessageToolTip.Show(result.Data.Data["message"].ToString());
                }
            }
        }

        /// <summary>
        /// 选择资付方式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void View_OnSelectPayMent(object sender, STEventArgs e)
        {
            //请求支付
            if (e.ST.PayTypes == 3)
            {
                // Pay type 3 goes through an order submission whose response supplies a URL. Every
                // other type is paid through the modal QRDialog, given the option's ID, type and
                // price.
                CoreApp.CurApp.RequestServer_SubmitOrder(e.ST.ID, e.ST.PayTypes, new PostRequestCallBackInfo(ResponseServer_zhuanzhang));
            }
            else
            {
                var dlg = new QRDialog(e.ST.ID, e.ST.PayTypes, e.ST.Price);
                dlg.SetOwnerWithCurrentWindow();
                dlg.ShowDialog();
            }
            //如果在支付窗口点击了“取消购买”按钮关闭支付窗口，则该窗口继续显示
            var result = RGBMessageBox.Show("是否已完成支付？", "确认提示", RGBMesType.Question, RGBMesButtons.YesNo);
            
            // The confirmation is asked after either branch. Only Yes closes this window and calls
            // LoginAgain; any other answer leaves the payment options on screen.
            if (result == RGBMesResult.Yes_OK)
            {
                this.Close();
                CoreApp.CurApp.LoginAgain();
            }
        }

        /// <summary>
        /// Back button handler: shows the price groups again and hides the payment panel without
        /// reloading either.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Panel_ServicePrices.Visibility = Visibility.Visible;
            this.Panel_PayTypes.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 筛选某支付方式是否存在
        /// </summary>
        /// <param name="keys">支付方式</param>
        /// <returns></returns>
        private bool IsPayTypeAllowed(int payType)
        {
            // Linear scan of the session's PayTypes that returns true if any entry equals payType and
            // false for an empty list. The scan does not stop at the first match.
            bool found = false;
            CoreApp.CurApp.CurSession.PayTypes.ForEach(x =>
            {
                if (x == payType)
                {
                    found = true;
                }

            });
            return found;
        }
        /// <summary>
        /// 按指定顺序排序
        /// </summary>
        /// <param name="PayTypes">支付方式</param>
        /// <returns></returns>
        private List<PayTypesInfo> OrderListByPayTypes(List<PayTypesInfo> PayTypes)
        {
            // The output follows the session's PayTypes order, not the server's, and drops options
            // whose type is not listed there. Example: session [2, 1] with options of types 1, 2,
            // 2 gives the last type-2 option followed by the type-1 option. A null or empty input
            // returns an empty list.
            List<PayTypesInfo> result = new List<PayTypesInfo>();
            if (PayTypes != null && PayTypes.Count > 0)
            {
                foreach (int key in CoreApp.CurApp.CurSession.PayTypes)
                {
                    var reSult = PayTypes.FindLast(x => x.PayTypes == key);
                    if (reSult != null)
                    {
                        result.Add(reSult);
                    }

                }
            }
            return result;
        }
    }
}
