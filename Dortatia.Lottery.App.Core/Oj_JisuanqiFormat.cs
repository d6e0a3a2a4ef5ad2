/*
 * Exposes calculator settings kept by a SettingManager under the Oj_JisuanqiFormat node, each as a
 * property backed by a nullable cache field. A getter reads the settings only on first access,
 * taking a default when nothing is stored, and returns the cached value after that. A setter
 * writes through to the settings only when the value differs from the cache. The cache belongs to
 * each instance, so after the first read, changes made elsewhere in the settings are not seen
 * here.
 */
namespace Dortatia.Lottery.App
{
    public class Oj_JisuanqiFormat
    {
        /// <summary>
        /// Every key below is read and written under this one node.
        /// </summary>
        private const string SETTING_NODE_NAME = "Oj_JisuanqiFormat";
        private SettingManager _settings;
        public Oj_JisuanqiFormat(SettingManager sm)
        {
            this._settings = sm;
        }

        /// <summary>
        /// Null means not yet loaded; once assigned it never goes back to null.
        /// </summary>
        private int? _jihuaqishu;
        public int Jihuaqishu
        {
            get
            {
                if (!_jihuaqishu.HasValue)
                    _jihuaqishu = _settings.GetIntValue("Jihuaqishu", 10, SETTING_NODE_NAME);
                return _jihuaqishu.Value;
            }
            set
            {
                // A null cache never equals an int, so the first assignment always writes, even
                // when it matches the stored setting.
                if (_jihuaqishu == value)
                    return;
                _jihuaqishu = value;
                _settings.SetValue("Jihuaqishu", value, SETTING_NODE_NAME);
            }
        }

        private int? _jihuazhushu;
        public int Jihuazhushu
        {
            get
            {
                if (!_jihuazhushu.HasValue)
                    _jihuazhushu = _settings.GetIntValue("Jihuazhushu", 1, SETTING_NODE_NAME);
                return _jihuazhushu.Value;
            }
            set
            {
                if (_jihuazhushu == value)
                    return;
                _jihuazhushu = value;
                _settings.SetValue("Jihuazhushu", value, SETTING_NODE_NAME);
            }
        }

        private float? _danzhuchengben;
        public float Danzhuchengben
        {
            get
            {
                if (!_danzhuchengben.HasValue)
                    _danzhuchengben = _settings.GetFloatValue("Danzhuchengben", 2, SETTING_NODE_NAME);
                return _danzhuchengben.Value;
            }
            set
            {
                // Float comparison is exact, so a value that differs only by rounding still causes
                // a write.
                if (_danzhuchengben == value)
                    return;
                _danzhuchengben = value;
                _settings.SetValue("Danzhuchengben", value, SETTING_NODE_NAME);
            }
        }

        private float? _danzhujiangjin;
        public float Danzhujiangjin
        {
            get
            {
                if (!_danzhujiangjin.HasValue)
                    _danzhujiangjin = _settings.GetFloatValue("Danzhujiangjin", 0, SETTING_NODE_NAME);
                return _danzhujiangjin.Value;
            }
            set
            {
                if (_danzhujiangjin == value)
                    return;
                _danzhujiangjin = value;
                _settings.SetValue("Danzhujiangjin", value, SETTING_NODE_NAME);
            }
        }

        private bool? _is_gudinglirun;
        public bool Is_gudinglirun
        {
            get
            {
                if (!_is_gudinglirun.HasValue)
                    _is_gudinglirun = _settings.GetBoolValue("Is_gudinglirun", true, SETTING_NODE_NAME);
                return _is_gudinglirun.Value;
            }
            set
            {
                if (_is_gudinglirun == value)
                    return;
                _is_gudinglirun = value;
                _settings.SetValue("Is_gudinglirun", value, SETTING_NODE_NAME);
            }
        }

        private int? _gudinglirun;
        public int Gudinglirun
        {
            get
            {
                if (!_gudinglirun.HasValue)
                    _gudinglirun = _settings.GetIntValue("Gudinglirun", 0, SETTING_NODE_NAME);
                return _gudinglirun.Value;
            }
            set
            {
                if (_gudinglirun == value)
                    return;
                _gudinglirun = value;
                _settings.SetValue("Gudinglirun", value, SETTING_NODE_NAME);
            }
        }

        private bool? _is_huibaolv;
        public bool Is_huibaolv
        {
            get
            {
                if (!_is_huibaolv.HasValue)
                    _is_huibaolv = _settings.GetBoolValue("Is_huibaolv", false, SETTING_NODE_NAME);
                return _is_huibaolv.Value;
            }
            set
            {
                if (_is_huibaolv == value)
                    return;
                _is_huibaolv = value;
                _settings.SetValue("Is_huibaolv", value, SETTING_NODE_NAME);
            }
        }

        private int? _huibaolv;
        public int Huibaolv
        {
            get
            {
                if (!_huibaolv.HasValue)
                    _huibaolv = _settings.GetIntValue("Huibaolv", 0, SETTING_NODE_NAME);
                return _huibaolv.Value;
            }
            set
            {
                if (_huibaolv == value)
                    return;
                _huibaolv = value;
                _settings.SetValue("Huibaolv", value, SETTING_NODE_NAME);
            }
        }

    }
}
