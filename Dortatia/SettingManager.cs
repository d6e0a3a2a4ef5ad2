/*
 * Keeps a JSON settings tree in memory, loads it lazily from the file at Path on first access, and
 * addresses values by a key under an optional chain of nested object names. Every getter and
 * setter walks that chain through GetModel, which creates missing levels as empty objects, so even
 * a read can add empty sections that a later save writes out. Setters change the tree and, when
 * AutoSave is on, call Save, which writes the whole tree on a thread-pool task. All access to the
 * tree takes lock(this), and because Monitor locks are reentrant, public methods can call GetModel
 * and Save while they already hold it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Threading.Tasks;

namespace Dortatia 
{
    /// <summary>
    /// 设置管理器
    /// </summary>
    public class SettingManager
    {
        /// <summary>
        /// Only stores the path and the flag; the file is not read until the first get, set or
        /// ToString.
        /// </summary>
        public SettingManager(string path,bool autoSave = true)
        {
            this.Path = path;
            this.AutoSave = autoSave;
        }

        /// <summary>
        /// 配置文件所在位置
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// When true, SetValue, SetValues and RemoveValue each end with a Save call; when false,
        /// changes stay in memory until Save is called.
        /// </summary>
        public bool AutoSave{ get; private set; }

        /// <summary>
        /// Root of the settings tree: null until InitSettingModel first runs, then never replaced,
        /// and read or changed only under lock(this).
        /// </summary>
        private JToken _model;

        /// <summary>
        /// Returns the token at the end of the given chain of names, starting from the root. For
        /// example, path ("ui", "window") on an empty tree adds {"ui":{"window":{}}} and returns
        /// the inner empty object. Called with no names, the params array is empty and the root
        /// comes back; an explicit null returns the root through the early exit.
        /// </summary>
        private JToken GetModel(params string[] path)
        {
            lock (this)
            {
                // Lazy load: the first caller, already inside the lock, reads the file once.
                if (this._model == null)
                {
                    InitSettingModel();
                }

                var jModel = _model;
                if (path == null)
                    return jModel;


                // Each missing segment is created and attached before descending, so later writes
                // land inside the tree and not on a detached object.
                foreach (var p in path)
                {
                    var token = jModel[p];
                    if (token == null)
                    {
                        token = new JObject();
                        jModel[p] = token;
                    }
                    jModel = token;
                }
                return jModel;
            }
        }

        #region Get

        /// <summary>
        /// 获取字符串值
        /// </summary>
        public string GetValue(string key, params string[] path)
        {
            lock (this)
            {
                return GetModel(path).GetValue(key, null);
            }
        }

        /// <summary>
        /// 获取字符串数组值
        /// </summary>
        public List<string> GetValues(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                // A missing key, or a value that isn't a JSON array, gives null rather than an
                // empty list; an empty array gives an empty list.
                var jArray = jModel[key] as JArray;
                if (jArray == null)
                {
                    return null;
                }
                // Each element is turned into text with ToString, so nested objects or arrays come
                // back as JSON text.
                return (from x in jArray
                        select x.ToString()).ToList();
            }
        }

        /// <summary>
        /// 获取布尔值
        /// </summary>
        public bool GetBoolValue(string key, bool defaultValue,params string[] path)
        {
            lock (this)
            {
                return GetModel(path).GetBoolValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取布尔数组值
        /// </summary>
        public List<bool> GetBoolValues(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                var jArray = jModel[key] as JArray;
                if (jArray == null)
                {
                    return null;
                }
                // The explicit cast throws for an element it cannot convert, such as an object or
                // a null, so one bad element fails the whole call.
                return (from x in jArray
                        select (bool)x).ToList();
            }
        }

        /// <summary>
        /// 获取整型值
        /// </summary>
        public int GetIntValue(string key, int defaultValue, params string[] path)
        {
            lock (this)
            {
                return GetModel(path).GetIntValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取整型数组值
        /// </summary>
        public List<int> GetIntValues(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                var jArray = jModel[key] as JArray;
                if (jArray == null)
                {
                    return null;
                }
                // Same conversion rule as the bool list: one element that can't be cast to int
                // throws.
                return (from x in jArray
                        select (int)x).ToList();
            }
        }

        /// <summary>
        /// 获取浮点型值
        /// </summary>
        public float GetFloatValue(string key, float defaultValue, params string[] path)
        {
            lock (this)
            {
                return GetModel(path).GetFloatValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取浮点型数组值
        /// </summary>
        public List<float> GetFloatValues(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                var jArray = jModel[key] as JArray;
                if (jArray == null)
                {
                    return null;
                }
                // Same conversion rule: one element that can't be cast to float throws.
                return (from x in jArray
                        select (float)x).ToList();
            }
        }

        /// <summary>
        /// 获取日期值值
        /// </summary>
        public DateTime GetDateTimeValue(string key, DateTime defaultValue, params string[] path)
        {
            lock (this)
            {
                return GetModel(path).GetDateTimeValue(key, defaultValue).Value;
            }
        }

        /// <summary>
        /// 获取日期数组值
        /// </summary>
        public List<DateTime> GetDateTimeValues(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                var jArray = jModel[key] as JArray;
                if (jArray == null)
                {
                    return null;
                }
                // Same conversion rule: one element that can't be cast to DateTime throws.
                return (from x in jArray
                        select (DateTime)x).ToList();
            }
        }

        #endregion

        #region Set

        /// <summary>
        /// 设置普通值
        /// </summary>
        public void SetValue(string key, object value, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                // A null value deletes the key instead of storing a JSON null. The indexer returns
                // the value token, whose Parent is the JProperty, and removing that property drops
                // the key from the object. A missing key is left alone.
                if (value == null)
                {
                    if (jModel[key] != null)
                        jModel[key].Parent.Remove();
                }
                else
                {
                    // Serialises the value with default settings and replaces any previous value
                    // under the key.
                    jModel[key] = JToken.FromObject(value);
                }
                // Only schedules the write, so the file may not be updated yet when the method
                // returns.
                if (AutoSave)
                    Save();
            }
        }

        /// <summary>
        /// 设置数组值
        /// </summary>
        public void SetValues(string key, System.Collections.IEnumerable values, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                if (values == null)
                {
                    if (jModel[key] != null)
                        jModel[key].Parent.Remove();
                }
                else
                {
                    // Builds a fresh array, so the new items replace any old list instead of being
                    // appended to it.
                    var jArray = new JArray();
                    foreach (object value in values)
                    {
                        jArray.Add(value);
                    }
                    jModel[key] = jArray;
                }
                if (AutoSave)
                    Save();
            }
        }

        /// <summary>
        /// 移除某个值
        /// </summary>
        /// <param name="key">标识名</param>
        public void RemoveValue(string key, params string[] path)
        {
            lock (this)
            {
                var jModel = GetModel(path);
                // Removing the JProperty rather than the value token drops the key; a missing key
                // skips straight to the save.
                if (jModel[key] != null)
                    jModel[key].Parent.Remove();
                if (AutoSave)
                    Save();
            }
        }

        #endregion

        /// <summary>
        /// 创建目录（此函数会自动截取最后一个"\"前的部分作为目录）
        /// </summary>
        /// <param name="path">目录路径</param>
        private void CreateFolder(string path)
        {
            // Only a backslash marks a folder. For "C:\cfg\app.json" the index points at the last
            // '\' and the path is cut to "C:\cfg\"; a path with no backslash, such as "app.json",
            // creates nothing.
            var index = path.LastIndexOf("\\");
            if (index == -1)
                return;
            // A path that already ends in '\' is used as the folder unchanged.
            if (index != path.Length - 1)
            {
                path = path.Substring(0, index + 1);
            }
            if (Directory.Exists(path) == false)
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// 初始化用户设置的模型
        /// </summary>
        private void InitSettingModel()
        {
            // A missing file starts an empty object tree; nothing is written to disk until a save.
            if (File.Exists(Path) == false)
            {
                this._model = new JObject();
                return;
            }
            try
            {
                this._model = JToken.Parse(File.ReadAllText(Path));

            }
            catch
            {
                // A file that can't be read or parsed is deleted and replaced with an empty tree,
                // so its old settings are lost and the next save writes a new file.
                File.Delete(Path);
                this._model = new JObject();
            }

        }

        /// <summary>
        /// 保存到磁盘
        /// </summary>
        public void Save()
        {
            // Fire-and-forget: the write runs on the thread pool, the task isn't awaited, and any
            // exception it throws never reaches the caller.
            Task.Run(InnerSave);
        }

        private void InnerSave()
        {
            // Waits for the lock, so a write started from a setter begins only after that setter
            // releases it, and it serialises the tree as it stands at that moment.
            lock (this)
            {
                CreateFolder(Path);
                // The whole tree is written each time, never just the changed key.
                FileSystem.SaveSafeFileForString(this.ToString(), Path, null);
            }
        }
        public override string ToString()
        {
            // The empty params array gives the root. JToken.ToString writes indented JSON, and
            // this call also triggers the lazy load.
            return GetModel().ToString();
        }
    }
}
