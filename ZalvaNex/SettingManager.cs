/*
 * Keeps one file's settings as a JSON tree that is parsed on first access, read and changed
 * through key-plus-path calls, and written back as the text from ToString. Every path walk goes
 * through GetModel, which creates missing objects along the way, so even reads add empty objects
 * that a later save writes out. Each setter changes the tree and, when AutoSave is on, queues a
 * background write through Save. All members lock on the instance itself, so the queued write
 * waits until the setter has left its lock. The lock is reentrant, so nested calls under it don't
 * block.
 */
using Dortatia;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZalvaNex
{
    /// <summary>
    /// 配置帮助类
    /// </summary>
    public class SettingManager
    {
        /// <summary>
        /// 创建应用配置
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <param name="autoSave">自动保存</param>
        public SettingManager(string path, bool autoSave = true)
        {
            this.Path = path;
            this.AutoSave = autoSave;
        }
        /// <summary>
        /// 获取路径
        /// </summary>
        public string Path { get; private set; }
        /// <summary>
        /// 自动保存
        /// </summary>
        public bool AutoSave { get; private set; }
        /// <summary>
        /// Root of the settings tree, null until the first GetModel call loads it; it holds
        /// whatever JSON the file held, so it need not be an object.
        /// </summary>
        private JToken _model;

        /// <summary>
        /// Walks from the root through path one key at a time and returns the token it reaches. A
        /// missing key gets a new empty JObject stored in its place. For example, path
        /// ("ui","window") on {} turns the tree into {"ui":{"window":{}}} and returns the inner
        /// object. With no path passed, the params array is empty rather than null, so the loop
        /// simply returns the root.
        /// </summary>
        private JToken GetModel(params string[] path)
        {
            lock (this)
            {
                if (_model == null)
                {
                    this.InitSettingModel();
                }
                JToken jModel = this._model;
                if (path == null)
                {
                    return jModel;
                }
                foreach (string key in path)
                {
                    // Indexing a key under a plain value, e.g. "ui": 5, throws in Json.NET, so
                    // every step of a path must land on an object.
                    JToken token = jModel[key];
                    if (token == null)
                    {
                        token = new JObject();
                        jModel[key] = token;
                    }
                    jModel = token;
                }
                return jModel;
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">某个对象的路径序列</param>
        /// <returns></returns>
        public string GetValue(string key, params string[] path)
        {
            lock (this)
            {
                // Hands null to the JToken extension as its default; the path objects are created
                // even when the key is missing.
                return this.GetModel(path).GetValue(key, null);
            }
        }

        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public T GetValue<T>(string key, T defaultValue, params string[] path)
        {
            // Only a null string falls back to defaultValue; text that fails to parse, such as
            // "abc" with an int default, makes Convert throw FormatException to the caller.
            string stringResult = GetValue(key, path);
            if (stringResult == null)
            {
                return defaultValue;
            }
            object objResult = null;
            // The conversion is chosen from the runtime type of defaultValue, not from T; a null
            // default or a string returns the raw string, and any other convertible type (long,
            // decimal, DateTime...) goes through Convert.ChangeType. Convert uses the current
            // culture, so "1.5" may fail where the decimal separator is a comma.
            if (defaultValue is int)
            {
                objResult = Convert.ToInt32(stringResult);
            }
            else if (defaultValue is double)
            {
                objResult = Convert.ToDouble(stringResult);
            }
            else if (defaultValue is float)
            {
                objResult = Convert.ToSingle(stringResult);
            }
            else if (defaultValue is bool)
            {
                objResult = Convert.ToBoolean(stringResult);
            }
            else if (defaultValue is IConvertible && !(defaultValue is string))
            {
                objResult = Convert.ChangeType(stringResult, defaultValue.GetType());
            }
            else
            {
                objResult = stringResult;
            }
            return (T)objResult;
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public string GetStringValue(string key, string defaultValue, params string[] path)
        {
            lock (this)
            {
                // Unlike GetValue, the fallback is passed to the extension itself rather than
                // applied afterward.
                return this.GetModel(path).GetValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<string> GetStringValues(string key, params string[] path)
        {
            lock (this)
            {
                // A missing key, or a value that is not an array, returns null rather than an
                // empty list; an empty JSON array gives an empty list.
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                return jarray.Select(x => x.ToString()).ToList();
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public bool GetBoolValue(string key, bool defaultValue, params string[] path)
        {
            lock (this)
            {
                return (bool)this.GetModel(path).GetBoolValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<bool> GetBoolValues(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                // The explicit JToken cast throws on any element it can't convert, so one bad
                // element fails the whole call rather than being skipped.
                return jarray.Select(x => (bool)x).ToList();
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public int GetIntValue(string key, int defaultValue, params string[] path)
        {
            lock (this)
            {
                return (int)this.GetModel(path).GetIntValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<int> GetIntValues(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                return jarray.Select(x => (int)x).ToList();
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public float GetFloatValue(string key, float defaultValue, params string[] path)
        {
            lock (this)
            {
                return (float)this.GetModel(path).GetFloatValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<float> GetFloatValues(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                return jarray.Select(x => (float)x).ToList();
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public double GetDoubleValue(string key, double defaultValue, params string[] path)
        {
            lock (this)
            {
                return (double)this.GetModel(path).GetDoubleValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<double> GetDoubleValues(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                return jarray.Select(x => (double)x).ToList();
            }
        }
        /// <summary>
        /// 获取某个配置
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="defaultValue">默认值</param>
        /// <param name="path">配置的路径</param>
        /// <returns></returns>
        public DateTime GetDateTimeValue(string key, DateTime defaultValue, params string[] path)
        {
            lock (this)
            {
                return (DateTime)this.GetModel(path).GetDateTimeValue(key, defaultValue);
            }
        }
        /// <summary>
        /// 获取某个配置的列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="path">配置的路径</param>
        /// <returns>配置列表</returns>
        public List<DateTime> GetDateTimeValues(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path)[key];
                JArray jarray = jtoken as JArray;
                if (jarray == null)
                {
                    return null;
                }
                return jarray.Select(x => (DateTime)x).ToList();
            }
        }
        /// <summary>
        /// 设置某个配置项的值
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="value">配置值</param>
        /// <param name="path">配置的路径</param>
        public void SetValue(string key, object value, params string[] path)
        {
            lock (this)
            {
                // Walking the path first builds any missing nesting, so a value can be set under a
                // path that did not exist yet.
                JToken jtoken = GetModel(path);
                if (value != null)
                {
                    // JToken.FromObject serializes the value, so a class or collection is stored
                    // as a nested JSON object or array, and any earlier value under key is
                    // replaced.
                    jtoken[key] = JToken.FromObject(value);
                }
                else
                {
                    // A null value deletes the key: jtoken[key] is the value token, its Parent is
                    // the JProperty, and removing that drops the key from the object instead of
                    // storing JSON null.
                    if (jtoken[key] != null)
                    {
                        jtoken[key].Parent.Remove();
                    }
                }
                // The save is queued even when nothing changed; with AutoSave off, changes stay in
                // memory until Save is called.
                if (this.AutoSave)
                {
                    this.Save();
                }
            }
        }
        /// <summary>
        /// 设置某个配置列表
        /// </summary>
        /// <param name="key">字段</param>
        /// <param name="values">配置列表</param>
        /// <param name="path">配置路径</param>
        public void SetValues(string key, IEnumerable values, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path);
                if (values != null)
                {
                    // The old value is replaced by a fresh array, so new items never merge with
                    // earlier ones and an empty sequence stores [].
                    var jarray = new JArray();
                    foreach (var item in values)
                    {
                        jarray.Add(item);
                    }
                    jtoken[key] = jarray;
                }
                else
                {
                    if (jtoken[key] != null)
                    {
                        jtoken[key].Parent.Remove();
                    }
                }
                if (this.AutoSave)
                {
                    this.Save();
                }
            }
        }
        /// <summary>
        /// 移除某个为某个配置字段
        /// </summary>
        /// <param name="key">字段值</param>
        /// <param name="path">路径</param>
        public void RemoveValue(string key, params string[] path)
        {
            lock (this)
            {
                JToken jtoken = GetModel(path);
                if (jtoken[key] != null)
                {
                    jtoken[key].Parent.Remove();
                }
                // A save is queued even when the key was not present.
                if (this.AutoSave)
                {
                    this.Save();
                }
            }
        }

        /// <summary>
        /// Creates the folder part of a backslash-separated path, e.g. "C:\cfg\app.json" leads to
        /// "C:\cfg\". A path with no backslash, including one that uses only forward slashes,
        /// creates nothing. A path ending in a backslash is taken whole as the folder.
        /// </summary>
        private void CreateFolder(string path)
        {
            int index = path.LastIndexOf("\\");
            if (index == -1)
            {
                return;
            }
            if (index != path.Length - 1)
            {
                path = path.Substring(0, index + 1);
            }
            if (Directory.Exists(path))
            {
                return;
            }
            Directory.CreateDirectory(path);
        }


        /// <summary>
        /// A missing file gives an empty object, and no file appears until a save. Text that fails
        /// to read or parse gets the file deleted and replaced by an empty object, so the old
        /// contents are lost at the next save.
        /// </summary>
        private void InitSettingModel()
        {
            if (File.Exists(this.Path))
            {
                try
                {
                    this._model = JToken.Parse(File.ReadAllText(this.Path));
                }
                catch
                {
                    File.Delete(this.Path);
                    this._model = new JObject();
                }
            }
            else
            {
                this._model = new JObject();
            }
        }

        /// <summary>
        /// Task.Run runs InnerSave on a thread-pool thread and returns at once. Nothing waits on
        /// the write, so the file may not be written yet when Save returns.
        /// </summary>
        public void Save()
        {
            Task.Run(InnerSave);
        }

        /// <summary>
        /// Runs on a thread-pool thread, and the instance lock keeps setters from changing the tree
        /// while it is turned into text. Each write takes the whole tree as it stands once it holds
        /// the lock. So the last write to run holds every change made before it got the lock.
        /// </summary>
        private void InnerSave()
        {
            lock (this)
            {
                // The folder must exist before the file is written into it.
                this.CreateFolder(this.Path);
                FileSystem.SaveSafeFileForString(this.ToString(), this.Path, null);
            }
        }
        /// <summary>
        /// 变为Json字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // GetModel with no path returns the root and loads the file first if needed;
            // JToken.ToString gives indented JSON.
            return this.GetModel().ToString();
        }
    }
}
