/*
 * Groups a list of SSData input boxes under one name, with a numeric group type and a plan-type
 * string; it holds data only.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;


namespace Dortatia.Lottery.App
{
    public  class SSDataComb
    {
        /// <summary>
        /// 组合列表
        /// </summary>
        public List<SSData> SSDataList
        {
            get;
            set;
        }

        /// <summary>
        /// 组名
        /// </summary>
        public string CombName
        {
            get;
            set;
        }

        /// <summary>
        /// 组类别0限制1Tab
        /// </summary>
        public int CombType 
        {
            // Only 0 and 1 are described; any int is accepted and nothing here checks it.
            get;
            set;
        }

        public bool IsHave
        {
            get;
            set;
        }

        /// <summary>
        /// 玩法的玩法类型定义
        /// </summary>
        public string PlanType
        {
            get;
            set;
        }
    }
}
