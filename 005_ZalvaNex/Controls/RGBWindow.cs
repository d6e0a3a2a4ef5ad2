using System.Linq;
using System.Windows;

namespace ZalvaNex.Controls
{
    ///<summary>程序各窗口的基类</summary>
    public class RGBWindow : Window
    {
        ///<summary>以当前激活的窗口为所有者</summary>
        public void SetOwnerWithCurrentWindow()
        {
            if (Application.Current == null)
            {
                return;
            }
            Window owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != this);
            if (owner != null && owner.IsVisible)
            {
                this.Owner = owner;
            }
        }
    }
}
