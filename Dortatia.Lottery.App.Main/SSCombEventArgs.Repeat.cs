/*
 * Passes the combination built by the dialog to OnAddCombMent handlers. SS is assigned only in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    public class SSCombEventArgs : EventArgs
    {
        public SSCombEventArgs(SSDataComb ss)
        {
            this.SS = ss;
        }

        public SSDataComb SS
        {
            get;
            private set;
        }
    }
}
