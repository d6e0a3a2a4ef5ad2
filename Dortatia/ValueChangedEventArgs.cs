/*
 * Event arguments that carry a changed value and its previous value as untyped objects; both stay
 * settable after construction, so handlers can overwrite them.
 */
using System;

namespace Dortatia {
    public class ValueChangedEventArgs : EventArgs {

        public ValueChangedEventArgs(object newValue, object oldValue) {
            NewValue = newValue;
            OldValue = oldValue;
        }

        /// <summary>
        /// 变化后的值
        /// </summary>
        public object NewValue { get; set; }
        /// <summary>
        /// 变化前的值
        /// </summary>
        public object OldValue { get; set; }
    }
}
