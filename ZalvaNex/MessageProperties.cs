/*
 * Carries a message's type and description along with a set of named extra values. All the values
 * sit in one dictionary that every access locks. Reading a missing name gives null, and storing
 * null removes the name, so no stored value is ever null.
 */
using System.Collections.Generic;

namespace ZalvaNex
{
    public class MessageProperties
    {
        /// <summary>
        /// Also serves as the lock object for every read, write and clear, so several threads can
        /// share one instance.
        /// </summary>
        private Dictionary<string, object> _propertyDic = new Dictionary<string, object>();

        public MessageProperties(
            MessageType mesType = MessageType.Common,
            string description = "")
        {
            this.MesType = mesType;
            this.Description = description;
        }

        public MessageType MesType { get; set; }

        public string Description { get; set; }

        public object this[string propertyName]
        {
            get
            {
                lock (_propertyDic)
                {
                    if (_propertyDic.ContainsKey(propertyName))
                    {
                        return _propertyDic[propertyName];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            set
            {
                // Null deletes an existing entry and is ignored for a new name, so setting null on
                // an absent name does nothing.
                lock (_propertyDic)
                {
                    if (_propertyDic.ContainsKey(propertyName))
                    {
                        if (value != null)
                        {
                            _propertyDic[propertyName] = value;
                        }
                        else
                        {
                            _propertyDic.Remove(propertyName);
                        }
                    }
                    else if (value != null)
                    {
                        _propertyDic.Add(propertyName, value);
                    }
                }
            }
        }
        /// <summary>
        /// 清理掉所有已设置的属性
        /// </summary>
        public void ClearProperties()
        {
            lock (_propertyDic)
            {
                _propertyDic.Clear();
            }
        }
    }
}
