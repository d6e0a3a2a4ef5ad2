/*
 * Event data holding whatever arguments the raiser passes, as an array.
 */
using System;

namespace ZalvaNex 
{
    public class RGBEventArgs : EventArgs
    {
        public RGBEventArgs(params object[] param)
        {
            this.Param = param;
        }
        public object[] Param { get; private set;}
    }
}
