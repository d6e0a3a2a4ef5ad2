using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;


namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 带计算用结果参数
    /// </summary>
    public class SSResultData
    {

        /// <summary>
        /// 错误提示
        /// </summary>
        public string Msg
        {
            get;
            set;
        }

        /// <summary>
        /// 获取的结果集
        /// </summary>
        public List<string> Data
        {
            get;
            set;
        }

        /// <summary>
        /// 返回方式
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// JSON对象
        /// </summary>
        public string JsonStr
        {
            get;
            set;
        }

        /// <summary>
        /// 数据所占的格子长度
        /// </summary>
        public int lengh
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示
        /// </summary>
        public string Show
        {
            get;
            set;
        }
    }
}
