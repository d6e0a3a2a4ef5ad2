/*
 * Holds the options for formatting and sending plan messages, each kept under its own key in one
 * node of the SettingManager passed to the constructor. Each property reads its key on first
 * access, caches the result in a private field and returns that field from then on, so changes
 * made directly in the settings store afterwards are not seen by this instance. Setters write to
 * the store at once, and skip the write only when the field already equals the new value. String
 * properties and both collections fall back to built-in defaults when the store returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace Dortatia.Lottery.App
{
    public class PlanQunFaFormat
    {
        /// <summary>
        /// Node name passed with every read and write here, so all keys of this class live in one
        /// section of the settings store.
        /// </summary>
        private const string SETTING_NODE_NAME = "PlanQunFaFormat";
        /// <summary>
        /// Shared by every property: getters read from it once, and setters write to it on each
        /// change.
        /// </summary>
        private SettingManager _settings;
        
        /// <summary>
        /// Only stores the settings manager; nothing is read until a property is first used.
        /// </summary>
        public PlanQunFaFormat(SettingManager sm)
        {
            _settings = sm;
        }

        /// <summary>
        /// Null means not yet loaded. Bool and int fields become non-null on the first read or
        /// write and never return to null, so the store is read at most once per instance for this
        /// key.
        /// </summary>
        private bool? _autoQQSend;
        public bool AutoQQSend
	    {
            get
            {
                if (!_autoQQSend.HasValue)
                {
                    _autoQQSend = _settings.GetBoolValue("AutoQQSend", false, SETTING_NODE_NAME);
                }
                return _autoQQSend.Value;
            }
            set
            {
                // Before the first read the field is null, so comparing it with value gives false
                // and the setter writes even when the store already holds the same value. After
                // that, assigning the current value again does nothing.
                if (_autoQQSend == value)
                    return;
                _autoQQSend = value;
                _settings.SetValue("AutoQQSend", value, SETTING_NODE_NAME);
            }
        }

        private bool? _onlySendCPData;
        public bool OnlySendCPData
        {
            get
            {
                if (!_onlySendCPData.HasValue)
                {
                    _onlySendCPData = _settings.GetBoolValue("OnlySendCPData", false, SETTING_NODE_NAME);
                }
                return _onlySendCPData.Value;
            }
            set
            {
                if (_onlySendCPData == value)
                    return;
                _onlySendCPData = value;
                _settings.SetValue("OnlySendCPData", value, SETTING_NODE_NAME);
            }
        }

        private int? _planPublishType;
        public int PlanPublishType
        {
            get
            {
                if (!_planPublishType.HasValue)
                {
                    // 0 is the default passed to GetIntValue for a missing entry; the setter takes
                    // any int, with no range check.
                    _planPublishType = _settings.GetIntValue("PlanPublishType", 0, SETTING_NODE_NAME);
                }
                return _planPublishType.Value;
            }
            set
            {
                if (_planPublishType == value)
                    return;
                _planPublishType = value;
                _settings.SetValue("PlanPublishType", value, SETTING_NODE_NAME);
            }
        }

        private bool? _qunfaneirong;
        public bool Qunfaneirong
        {
            get
            {
                if (!_qunfaneirong.HasValue)
                {
                    _qunfaneirong = _settings.GetBoolValue("Qunfaneirong", false, SETTING_NODE_NAME);
                }
                return _qunfaneirong.Value;
            }
            set
            {
                if (_qunfaneirong == value)
                    return;
                _qunfaneirong = value;
                _settings.SetValue("Qunfaneirong", value, SETTING_NODE_NAME);
            }
        }

        private bool? _kjShijian;
        public bool KjShijian
        {
            get
            {
                if (!_kjShijian.HasValue)
                {
                    _kjShijian = _settings.GetBoolValue("KjShijian", false, SETTING_NODE_NAME);
                }
                return _kjShijian.Value;
            }
            set
            {
                if (_kjShijian == value)
                    return;
                _kjShijian = value;
                _settings.SetValue("KjShijian", value, SETTING_NODE_NAME);
            }
        }

        /// <summary>
        /// Null means not loaded. Unlike the bool and int fields, this one can become null again,
        /// because the setter accepts null.
        /// </summary>
        private string _planNick;
        public string PlanNick
        {
            get
            {
                // The first check loads from the store; the second, below, replaces a missing
                // entry with the application's brand.
                if (_planNick == null)
                {
                    _planNick = _settings.GetValue("PlanNick", SETTING_NODE_NAME);
                }
                // A stored empty string is not null, so it is kept and the brand fallback is not
                // used; only a missing entry reaches it.
                if (_planNick == null)
                {
                    // The fallback is cached in the field but not saved, so the key stays absent
                    // from the store until the setter runs, and later reads keep returning the
                    // cached brand.
                    _planNick = CoreApp.CurApp.BasicInfo.AppBrand;
                }
                return _planNick;
            }
            set
            {
                if (_planNick == value)
                    return;
                // Assigning null empties the field, so the next read queries the store again and,
                // if that still yields null, falls back to the brand.
                _planNick = value;
                _settings.SetValue("PlanNick", value, SETTING_NODE_NAME);
            }
        }

        private string _topTitle;
        public string TopTitle
        {
            get
            {
                if (_topTitle == null)
                {
                    _topTitle = _settings.GetValue("TopTitle", SETTING_NODE_NAME);
                }
                if (_topTitle == null)
                {
                    // The fallback is the current lottery service's CPName at the moment of the
                    // first read. A later change of service does not update it, because the field
                    // is then non-null.
                    _topTitle = CoreApp.CurApp.CurLotteryServiceInfo.CPName;
                }
                return _topTitle;
            }
            set
            {
                if (_topTitle == value)
                    return;
                _topTitle = value;
                _settings.SetValue("TopTitle", value, SETTING_NODE_NAME);
            }
        }

        private string _bottomTip;
        public string BottomTip
        {
            get 
            {
                if (_bottomTip == null)
                {
                    _bottomTip = _settings.GetValue("BottomTip", SETTING_NODE_NAME);
                }
                if (_bottomTip == null)
                {
                    // Fixed default tip text, used only when the store has no entry; a stored
                    // empty string is returned as is.
                    _bottomTip = "善意提醒：小心参考，理性投资";
                }
                return _bottomTip;
            }
            set
            {
                if (_bottomTip == value)
                    return;
                _bottomTip = value;
                _settings.SetValue("BottomTip", value, SETTING_NODE_NAME);
            }
        }

        private int? _dataCount;
        public int DataCount
        {
            get
            {
                if (!_dataCount.HasValue)
                {
                    // 5 is the default for a missing entry; the setter stores zero or negative
                    // values unchanged.
                    _dataCount = _settings.GetIntValue("DataCount", 5, SETTING_NODE_NAME);
                }
                return _dataCount.Value;
            }
            set 
            {
                if (_dataCount == value)
                    return;
                _dataCount = value;
                _settings.SetValue("DataCount", value, SETTING_NODE_NAME);
            }
        }

        private bool? _takeNewLotteryDataForHead;
        public bool TakeNewLotteryDataForHead
        { 
            get
            {
                if (!_takeNewLotteryDataForHead.HasValue)
                {
                    _takeNewLotteryDataForHead = _settings.GetBoolValue("TakeNewLotteryDataForHead", false, SETTING_NODE_NAME);
                }
                return _takeNewLotteryDataForHead.Value;
            }
            set
            {
                if (_takeNewLotteryDataForHead == value)
                    return;
                _takeNewLotteryDataForHead = value;
                _settings.SetValue("TakeNewLotteryDataForHead", value, SETTING_NODE_NAME);
            }
        }

        private bool? _takeNewLotteryData;
        public bool TakeNewLotteryData
        {
            get
            {
                if (!_takeNewLotteryData.HasValue)
                {
                    // Defaults to true, unlike TakeNewLotteryDataForHead, which defaults to false.
                    _takeNewLotteryData = _settings.GetBoolValue("TakeNewLotteryData", true, SETTING_NODE_NAME);
                }
                return _takeNewLotteryData.Value;
            }
            set
            {
                if (_takeNewLotteryData == value)
                    return;
                _takeNewLotteryData = value;
                _settings.SetValue("TakeNewLotteryData", value, SETTING_NODE_NAME);
            }
        }

        private bool? _showRightIndex;
        public bool ShowRightIndex
        {
            get
            {
                if (!_showRightIndex.HasValue)
                {
                    _showRightIndex = _settings.GetBoolValue("ShowRightIndex", true, SETTING_NODE_NAME);
                }
                return _showRightIndex.Value;
            }
            set
            {
                if (_showRightIndex == value)
                    return;
                _showRightIndex = value;
                _settings.SetValue("ShowRightIndex", value, SETTING_NODE_NAME);
            }
        }

        private bool? _showClycleData;
        public bool ShowClycleData
        {
            get
            {
                if (!_showClycleData.HasValue)
                {
                    _showClycleData = _settings.GetBoolValue("ShowClycleData", false, SETTING_NODE_NAME);
                }
                return _showClycleData.Value;
            }
            set
            {
                if (_showClycleData == value)
                    return;
                _showClycleData = value;
                _settings.SetValue("ShowClycleData", value, SETTING_NODE_NAME);
            }
        }

        private bool? _removeError;
        public bool RemoveError
        {
            get
            {
                if (!_removeError.HasValue)
                {
                    // RemoveError defaults to true and RemoveAllError to false. They are stored
                    // under separate keys, and nothing here ties one to the other.
                    _removeError = _settings.GetBoolValue("RemoveError", true, SETTING_NODE_NAME);
                }
                return _removeError.Value;
            }
            set
            {
                if (_removeError == value)
                    return;
                _removeError = value;
                _settings.SetValue("RemoveError", value, SETTING_NODE_NAME);
            }
        }

        private bool? _removeAllError;
        public bool RemoveAllError
        {
            get
            {
                if (!_removeAllError.HasValue)
                {
                    _removeAllError = _settings.GetBoolValue("RemoveAllError", false, SETTING_NODE_NAME);
                }
                return _removeAllError.Value;
            }
            set
            {
                if (_removeAllError == value)
                    return;
                _removeAllError = value;
                _settings.SetValue("RemoveAllError", value, SETTING_NODE_NAME);
            }
        }

        /// <summary>
        /// RightNick, ErrorNick and WaitNick use the same load order as PlanNick, but fall back to
        /// fixed marker texts instead of an application value.
        /// </summary>
        private string _rightNick;
        public string RightNick
        {
            get
            {
                if (_rightNick == null)
                {
                    _rightNick = _settings.GetValue("RightNick", SETTING_NODE_NAME);
                }
                if (_rightNick == null)
                {
                    _rightNick = "✔";
                }
                return _rightNick;
            }
            set
            {
                if (_rightNick == value)
                    return;
                _rightNick = value;
                _settings.SetValue("RightNick", value, SETTING_NODE_NAME);
            }
        }

        private string _errorNick;
        public string ErrorNick
        {
            get
            {
                if (_errorNick == null)
                {
                    _errorNick = _settings.GetValue("ErrorNick", SETTING_NODE_NAME);
                }
                if (_errorNick == null)
                {
                    _errorNick = "✖";
                }
                return _errorNick;
            }
            set
            {
                if (_errorNick == value)
                    return;
                _errorNick = value;
                _settings.SetValue("ErrorNick", value, SETTING_NODE_NAME);
            }
        }

        private string _waitNick;
        public string WaitNick
        {
            get
            {
                if (_waitNick == null)
                {
                    _waitNick = _settings.GetValue("WaitNick", SETTING_NODE_NAME);
                }
                if (_waitNick == null)
                {
                    _waitNick = "等开";
                }
                return _waitNick;
            }
            set
            {
                if (_waitNick == value)
                    return;
                _waitNick = value;
                _settings.SetValue("WaitNick", value, SETTING_NODE_NAME);
            }
        }

        private string _splitString1;
        public string SplitString1
        {
            get
            {
                if (_splitString1 == null)
                {
                    _splitString1 = _settings.GetValue("SplitString1", SETTING_NODE_NAME);
                }
                if (_splitString1 == null)
                {
                    // Default first separator for a missing entry; the setter stores any string,
                    // including an empty one.
                    _splitString1 = "=";
                }
                return _splitString1;
            }
            set
            {
                if (_splitString1 == value)
                    return;
                _splitString1 = value;
                _settings.SetValue("SplitString1", value, SETTING_NODE_NAME);
            }
        }

        private string _splitString2;
        public string SplitString2
        {
            get
            {
                if (_splitString2 == null)
                {
                    _splitString2 = _settings.GetValue("SplitString2", SETTING_NODE_NAME);
                }
                if (_splitString2 == null)
                {
                    _splitString2 = "-";
                }
                return _splitString2;
            }
            set
            {
                if (_splitString2 == value)
                    return;
                _splitString2 = value;
                _settings.SetValue("SplitString2", value, SETTING_NODE_NAME);
            }
        }

        private int? _sendDelay;
        public int SendDelay
        {
            get
            {
                if (!_sendDelay.HasValue)
                {
                    // 200 is used when the store has no entry; the setter accepts any int, with no
                    // bounds applied.
                    _sendDelay = _settings.GetIntValue("SendDelay", 200, SETTING_NODE_NAME);
                }
                return _sendDelay.Value;
            }
            set
            {
                if (_sendDelay == value)
                    return;
                _sendDelay = value;
                _settings.SetValue("SendDelay", value, SETTING_NODE_NAME);
            }
        }


        private int? _sendFirstDelay;
        public int SendFirstDelay
        {
            get
            {
                if (!_sendFirstDelay.HasValue)
                {
                    // Defaults to 1 and is kept under its own key, independent of SendDelay.
                    _sendFirstDelay = _settings.GetIntValue("SendFirstDelay", 1, SETTING_NODE_NAME);
                }
                return _sendFirstDelay.Value;
            }
            set
            {
                if (_sendFirstDelay == value)
                    return;
                _sendFirstDelay = value;
                _settings.SetValue("SendFirstDelay", value, SETTING_NODE_NAME);
            }
        }

        private bool? _pictureSend;
        public bool PictureSend
        {
            get
            {
                if (!_pictureSend.HasValue)
                {
                    _pictureSend = _settings.GetBoolValue("PictureSend", false, SETTING_NODE_NAME);
                }
                return _pictureSend.Value;
            }
            set
            {
                if (_pictureSend == value)
                    return;
                _pictureSend = value;
                _settings.SetValue("PictureSend", value, SETTING_NODE_NAME);
            }
        }

        private int? _pictureWidth;
        public int PictureWidth
        {
            get
            {
                if (!_pictureWidth.HasValue)
                {
                    // 350 here and 9 for FontSize apply only to missing entries; stored values are
                    // returned unchanged.
                    _pictureWidth = _settings.GetIntValue("PictureWidth", 350, SETTING_NODE_NAME);
                }
                return _pictureWidth.Value;
            }
            set
            {
                if (_pictureWidth == value)
                    return;
                _pictureWidth = value;
                _settings.SetValue("PictureWidth", value, SETTING_NODE_NAME);
            }
        }

        private int? _fontSize;
        public int FontSize
        {
            get
            {
                if (!_fontSize.HasValue)
                {
                    _fontSize = _settings.GetIntValue("FontSize", 9, SETTING_NODE_NAME);
                }
                return _fontSize.Value;
            }
            set
            {
                if (_fontSize == value)
                    return;
                _fontSize = value;
                _settings.SetValue("FontSize", value, SETTING_NODE_NAME);
            }
        }

        private string _fontColor;
        public string FontColor
        {
            get
            {
                if (_fontColor == null)
                {
                    _fontColor = _settings.GetValue("FontColor", SETTING_NODE_NAME);
                }
                if (_fontColor == null)
                {
                    // The colour is kept as one text value and is not parsed here, so any string
                    // given to the setter is stored as is.
                    _fontColor = "255,0,0";
                }
                return _fontColor;
            }
            set
            {
                if (_fontColor == value)
                    return;
                _fontColor = value;
                _settings.SetValue("FontColor", value, SETTING_NODE_NAME);
            }
        }

        private bool? _autoExportPlan;
        public bool AutoExportPlan
        {
            get
            {
                if (!_autoExportPlan.HasValue)
                {
                    _autoExportPlan = _settings.GetBoolValue("AutoExportPlan", false, SETTING_NODE_NAME);
                }
                return _autoExportPlan.Value;
            }
            set
            {
                if (_autoExportPlan == value)
                    return;
                _autoExportPlan = value;
                _settings.SetValue("AutoExportPlan", value, SETTING_NODE_NAME);
            }
        }

        private bool? _markTime;
        public bool MarkTime
        {
            get
            {
                if (!_markTime.HasValue)
                {
                    // Defaults to true, unlike AutoExportPlan, which defaults to false.
                    _markTime = _settings.GetBoolValue("MarkTime", true, SETTING_NODE_NAME);
                }
                return _markTime.Value;
            }
            set
            {
                if (_markTime == value)
                    return;
                _markTime = value;
                _settings.SetValue("MarkTime", value, SETTING_NODE_NAME);
            }
        }

        private string _exportPlanPath;
        public string ExportPlanPath
        { 
            get
            {
                if (_exportPlanPath == null)
                {
                    _exportPlanPath = _settings.GetValue("ExportPlanPath", SETTING_NODE_NAME);
                }
                if (_exportPlanPath == null)
                {
                    // An empty string rather than null, so callers always get a non-null path even
                    // when none is configured.
                    _exportPlanPath = "";
                }
                return _exportPlanPath;
            }
            set
            {
                // Same write-through rule as the other setters; the path is not checked in any way
                // before it is stored.
                if (_exportPlanPath == value) return;
                _exportPlanPath = value;
                _settings.SetValue("ExportPlanPath", value, SETTING_NODE_NAME);
            }
        }

        /// <summary>
        /// Null means not loaded; once loaded, it holds a read-only wrapper over the parsed pairs.
        /// </summary>
        private ReadOnlyCollection<KeyValueData<String, String>> _keyWordMap;
        public ReadOnlyCollection<KeyValueData<String, String>> KeyWordMap
        {
            get
            {
                if (_keyWordMap == null)
                {
                    // Each stored entry is the text of a JSON array, and its first two elements
                    // become Key and Value. For example, the entry ["a","b"] gives Key a and Value
                    // b; any further elements are ignored.
                    var list = _settings.GetValues("KeyWordMap", SETTING_NODE_NAME);

                    if (list != null)
                    {
                        // Parsing runs before the assignment. A malformed entry, or one with fewer
                        // than two elements, therefore throws out of the getter and leaves the
                        // field null, and the next read tries again.
                        _keyWordMap = new ReadOnlyCollection<KeyValueData<string, string>>(
                            list.Select(x => JArray.Parse(x)).Select(x => new KeyValueData<string, string>(x[0].ToString(), x[1].ToString())).ToList()
                        );
                    }
                    else
                    {
                        // A missing key gives an empty collection, which is cached like a loaded
                        // one, so the store is not read again.
                        _keyWordMap = new ReadOnlyCollection<KeyValueData<string, string>>(new List<KeyValueData<string, string>>());
                    }
                }
                return _keyWordMap;
            }
            set
            {
                // Reference comparison: assigning a new collection holding the same pairs still
                // rewrites the store.
                if (_keyWordMap == value)
                    return;
                // Each pair is written back as the text of a two-element JSON array, the same
                // shape the getter parses, so string keys and values read back unchanged.
                _keyWordMap = value;
                // An empty or null map removes the key instead of storing an empty list. The field
                // keeps the assigned value, which may be null, so a null assignment makes the next
                // read return null rather than reload.
                if (_keyWordMap != null && _keyWordMap.Count > 0)
                    _settings.SetValues("KeyWordMap",
                        _keyWordMap.Select(x => new JArray(x.Key, x.Value).ToString()), SETTING_NODE_NAME);
                else
                    _settings.RemoveValue("KeyWordMap", SETTING_NODE_NAME);
            }
        }

        /// <summary>
        /// Null means not loaded; otherwise, a read-only wrapper over the stored entries.
        /// </summary>
        private ReadOnlyCollection<String> _qunList;
        public ReadOnlyCollection<String> QunList
        {
            get
            {
                if (_qunList == null)
                {
                    // Entries are used as plain strings, without the JSON parsing KeyWordMap
                    // applies.
                    var list = _settings.GetValues("QunList", SETTING_NODE_NAME);
                    if(list == null)
                    {
                        list = new List<string>();
                    }
                    // A missing key gives an empty wrapper, which is cached, so later reads do not
                    // query the store.
                    _qunList = new ReadOnlyCollection<string>(list);
                }
                return _qunList;
            }
            set
            {
                // Reference comparison as in KeyWordMap. Unlike KeyWordMap, a null or empty value
                // is passed to SetValues rather than removing the key.
                if (_qunList == value)
                    return;
                _qunList = value;
                _settings.SetValues("QunList", _qunList, SETTING_NODE_NAME);
            }
        }
    }
}
