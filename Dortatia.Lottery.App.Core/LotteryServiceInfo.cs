/*
 * Describes one lottery service by SID and keeps its play-name lists in a per-SID Settings.st
 * file. AllPlanNames and AllNormNames follow one pattern: the getter parses the stored JSON string
 * on first use and caches it, and the setter caches the new token and writes its text back, or
 * removes the key when given null. NumberPositions and LengReAllDataCount are plain in-memory
 * values and are not persisted.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Dortatia.Lottery.App
{
    public class LotteryServiceInfo
    {
        public LotteryServiceInfo(int sid, string cpName, List<int> numFormat)
        {
            SID = sid;
            CPName = cpName;
            NumFormat = numFormat;

            // One folder per SID; CoreSession puts each user's folder beneath it, so lottery-wide
            // and per-user settings live in separate Settings.st files.
            LotterySettingFolder = CoreApp.CurApp.AppSettingFolder + SID.ToString() + @"\";
            Settings = new SettingManager(LotterySettingFolder + "Settings.st");
        }

        /// <summary>
        /// Caches for the two JSON properties; null means not yet loaded or nothing stored.
        /// </summary>
        private JToken _allPlanNames;
        private JToken _allNormNames;

        public SettingManager Settings { get; private set; }

        /// <summary>
        /// 彩票服务器ID
        /// </summary>
        public int SID { get; private set; }
        /// <summary>
        /// 彩票简称
        /// </summary>
        public string CPName { get; private set; }
        /// <summary>
        /// 号码格式标识
        /// </summary>
        public List<int> NumFormat { get; private set; }

        public override string ToString()
        {
            // Returns only CPName, so string conversion shows the short name.
            return CPName;
        }

        public string LotterySettingFolder { get; private set; }

        /// <summary>
        /// 获取该彩种的所有玩法名称
        /// </summary>
        public JToken AllPlanNames
        {
            get
            {
                // While nothing is stored, the field stays null and every access reads Settings
                // again; a malformed stored string makes JToken.Parse throw.
                if (_allPlanNames == null)
                {
                    string jStr = Settings.GetValue("AllPlanNames");
                    if (!string.IsNullOrWhiteSpace(jStr))//由于本地的设置文件只支持string存储，此处应先转换一下
                    {
                        _allPlanNames = JToken.Parse(jStr);
                    }
                }
                return _allPlanNames;
            }
            set
            {
                // Equality is tested on the serialized text, so a token with the same content
                // skips the file write; setting null over a field that is already null still calls
                // RemoveValue.
                if (_allPlanNames != null && value != null && _allPlanNames.ToString() == value.ToString())//若是相同的值，则不再写入文件
                {
                    return;
                }

                _allPlanNames = value;
                if (_allPlanNames != null)//由于本地的设置文件只支持string存储，此处应先转换一下
                {
                    Settings.SetValue("AllPlanNames", _allPlanNames.ToString());
                }
                else
                {
                    Settings.RemoveValue("AllPlanNames");
                }
            }
        }
        /// <summary>
        /// 所有的普通方式玩法名称
        /// </summary>
        public JToken AllNormNames
        {
            get
            {
                if (_allNormNames == null)
                {
                    string jStr = Settings.GetValue("AllNormNames");
                    if (!string.IsNullOrWhiteSpace(jStr))//由于本地的设置文件只支持string存储，此处应先转换一下
                    {
                        _allNormNames = JToken.Parse(jStr);
                    }
                }
                return _allNormNames;
            }
            set
            {
                // Same rules as AllPlanNames, under the AllNormNames key.
                if (_allNormNames != null && value != null && _allNormNames.ToString() == value.ToString())//若是相同的值，则不再写入文件
                {
                    return;
                }

                _allNormNames = value;
                if (_allNormNames != null)//由于本地的设置文件只支持string存储，此处应先转换一下
                {
                    Settings.SetValue("AllNormNames", _allNormNames.ToString());
                }
                else
                {
                    Settings.RemoveValue("AllNormNames");
                }
            }
        }

        /// <summary>
        /// 该彩种的各号码含义描述
        /// </summary>
        public List<string> NumberPositions { get; set; }

        /// <summary>
        /// 该彩种中的“号码振幅”最大支持的开奖数据记录个数
        /// </summary>
        public List<int> LengReAllDataCount { get; set; }
    }
}
