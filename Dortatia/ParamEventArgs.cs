/*
 * Event arguments that carry any number of untyped values, in the order the sender passed them.
 */
using System;

namespace Dortatia {
    public class ParamEventArgs : EventArgs {

        public ParamEventArgs(params object[] param) {
            Param = param;
        }

        /// <summary>
        /// 消息参数
        /// </summary>
        public object[] Param { get; private set; }
    }
}
