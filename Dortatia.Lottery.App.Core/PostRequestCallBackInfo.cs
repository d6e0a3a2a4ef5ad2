/*
 * Pairs a callback taking a ResponseResult with an optional caller-supplied state object; both are
 * set only in the constructor, because their setters are private.
 */
using System;

namespace Dortatia.Lottery.App
{
    public class PostRequestCallBackInfo
    {
        public PostRequestCallBackInfo(Action<ResponseResult> callBack, Object userState = null)
        {
            this.CallBack = callBack;
            this.UserState = userState;
        }
        private Object _userState;

        public Object UserState
        {
            get { return _userState; }
            private set { _userState = value; }
        }

        private Action<ResponseResult> _callBack;

        public Action<ResponseResult> CallBack
        {
            get { return _callBack; }
            private set { _callBack = value; }
        }
    }
}
