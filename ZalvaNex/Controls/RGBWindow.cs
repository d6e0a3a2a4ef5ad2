using System.Linq;
using System.Windows;

namespace ZalvaNex.Controls
{
    ///<summary>程序各窗口的基类</summary>
    public class RGBWindow : Window
    {
        ///<summary>以当前激活的窗口为所有者；没有可用的窗口时返回 false</summary>
        public bool SetOwnerWithCurrentWindow()
        {
            if (Application.Current == null)
            {
                return false;
            }
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != this);
            if (owner == null || !owner.IsVisible)
            {
                return false;
            }
            this.Owner = owner;
            return true;
        }
    }
}
