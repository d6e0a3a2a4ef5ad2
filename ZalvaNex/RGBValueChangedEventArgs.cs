/*
 * Event data carrying the new and old value of a change as untyped objects, both still settable
 * after construction.
 */
using System;

namespace ZalvaNex
{
    /// <summary>
    /// RGB值改变事件
    /// </summary>
    public class RGBValueChangedEventArgs : EventArgs
    {
        public RGBValueChangedEventArgs(object newValue, object oldValue)
        {
            NewValue = newValue;
            OldValue = oldValue;
        }
        /// <summary>
        /// 新值
        /// </summary>
        public object NewValue { get; set; }
        /// <summary>
        /// 旧值
        /// </summary>
        public object OldValue { get; set; }
    }
}
