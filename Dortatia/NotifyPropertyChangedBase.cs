/*
 * Lets derived types raise INotifyPropertyChanged notifications by calling RaisePropertyChanged
 * with the changed property's name.
 */
using System.ComponentModel;


namespace Dortatia
{
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 调用通知
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Skips raising when no handler is attached, and always passes this instance as the
            // sender.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 属性值变化事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
