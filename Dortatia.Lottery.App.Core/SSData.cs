/*
 * Holds the state of one input box for a form: its name, tip, entered lines, optional selections
 * and flags for which buttons and hints to show. Every member is an auto-property with no logic or
 * checks, so the values are only what callers assign.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using System.IO.IsolatedStorage;


namespace Dortatia.Lottery.App
{
    public class SSData
    {
        /// <summary>
        /// 输入框名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 输入框提示
        /// </summary>
        public string Tip
        {
            get;
            set;
        }

        /// <summary>
        /// 输入框内容
        /// </summary>
        public List<string> Data
        {
            // Stays null until assigned; nothing here creates the list.
            get;
            set;
        }

        /// <summary>
        /// 玩法列表（备用）
        /// </summary>
        public List<int> SelectedNumber
        {
            // Like Data and DataList, this is null until assigned; the bool flags below default to
            // false.
            get;
            set;
        }

        /// <summary>
        /// 玩法列表（备用）
        /// </summary>
        public Dictionary<string, string> DataList
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示删除按钮
        /// </summary>
        public bool IsShowDelete
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示Tip信息
        /// </summary>
        public bool IsShowTip
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是多行输入框
        /// </summary>
        public bool isMultiple
        {
            get;
            set;
        }

        /// <summary>
        /// 是否显示增加挂机
        /// </summary>
        public bool isShowAddOne
        {
            get;
            set;
        }

        /// <summary>
        /// 增长计数
        /// </summary>
        public string ADDStr
        {
            // Kept as text, so any numeric use must parse it.
            get;
            set;
        }

        /// <summary>
        /// 挂机Tip
        /// </summary>
        public string ADDTip
        {
            get;
            set;
        }

        /// <summary>
        /// 合法性禁止提交（如果该输入框有保留汉字，那么提交按钮禁止使用）
        /// </summary>
        public bool IsHaveCheckedHanZi
        {
            // Only a stored flag; this class does not inspect Data for Chinese characters.
            get;
            set;
        }

 
    }
}
