/*
 * Holds one purchasable authorization price. ParseFromJson builds it from server JSON, and
 * ToString shows it as title and price.
 */
using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    public class ServicePriceInfo
    {
        /// <summary>
        /// 价格对象唯一标识
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 授权类型
        /// </summary>
        public int AuthType { get; set; }
        /// <summary>
        /// 授权显示标题
        /// </summary>
        public string AuthTitle { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        public float Price { get; set; }
        /// <summary>
        /// 原始价格（未打折价）
        /// </summary>
        public float SourcePrice { get; set; }
        /// <summary>
        /// 购买方式
        /// </summary>
        public string PurchaseType { get; set; }

        public override string ToString()
        {
            // For example, AuthTitle "A" and Price 30 give "A：30"; the float is formatted with the
            // current culture's number format.
            return AuthTitle + "：" + Price;
        }

        /// <summary>
        /// 从JSON原始对象进行反序列化的静态构造函数
        /// </summary>
        /// <param name="jData">JSON原始对象</param>
        /// <returns>返回新ServicePriceInfo实例</returns>
        public static ServicePriceInfo ParseFromJson(JToken jData)
        {
            var data = new ServicePriceInfo();
            // ID, AuthType, Price and SourcePrice are read through .Value, so each key must be
            // present; unlike in PayTypesInfo, SourcePrice is filled from the JSON.
            data.ID = jData.GetIntValue("ID").Value;
            data.AuthType = jData.GetIntValue("AuthType").Value;
            data.AuthTitle = jData.GetValue("AuthTitle", null);
            data.Price = jData.GetFloatValue("Price").Value;
            data.SourcePrice = jData.GetFloatValue("SourcePrice").Value;
            data.PurchaseType = jData.GetValue("PurchaseType", null);
            return data;
        }
    }
}
