/*
 * Base class that gives subclasses one call to raise PropertyChanged for a named property.
 */
using System.ComponentModel;

namespace ZalvaNex
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary> 发送属性值改变通知 </summary>
        /// <param name="propertyName">值改变属性的名称</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The event is null while nobody subscribes, so the check avoids a call on null.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
