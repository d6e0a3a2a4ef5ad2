/*
 * Turns one payment option from server JSON into a PayTypesInfo and picks an image path by payment
 * type. PayParseFromJson is the only code here that fills the object; SourcePrice is not read from
 * the JSON and keeps its default.
 */
using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    public class PayTypesInfo
    {
        /// <summary>
        /// 价格对象唯一标识
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 支付类型
        /// </summary>
        public int PayTypes { get; set; }
        /// <summary>
        /// 支付显示标题
        /// </summary>
        public string PayType { get; set; }
        /// <summary>
        /// 支付描述
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public float Price { get; set; }
        public string ImageSource { get;  set; }

        /// <summary>
        /// 原价格
        /// </summary>
        public float SourcePrice { get; set; }

        public static PayTypesInfo PayParseFromJson(JToken jData,int pid)
        {
            var data=new PayTypesInfo();
            // A pid of -1 means no ID is given, and ID then keeps its default of 0.
            if (pid != -1)
            {
                data.ID = pid;
            }

            data.PayTypes = jData.GetIntValue("PayType").Value;
            data.PayType = jData.GetValue("PayTypeTitle", null);
            // Price comes from the PayTypeDisPrice field; like PayType, it is read through .Value,
            // so the key must be present.
            data.Price = jData.GetFloatValue("PayTypeDisPrice").Value;
            data.Desc = jData.GetValue("PayTypeDesc", null);

            
            // Types 1 and 2 get their own images, while 3 and every other value share one. The
            // paths use the WPF pack URI form /assembly;component/path.
            if (data.PayTypes == 1) data.ImageSource = "/Dortatia.Lottery.App.Main;component/Resources/Images/pay_wei.png";
            else if (data.PayTypes == 2) data.ImageSource = "/Dortatia.Lottery.App.Main;component/Resources/Images/pay_zhi.png";
            else if (data.PayTypes == 3) data.ImageSource = "/Dortatia.Lottery.App.Main;component/Resources/Images/pay_zz.png";
            else data.ImageSource = "/Dortatia.Lottery.App.Main;component/Resources/Images/pay_zz.png";

            return data;
        }
    }
}
