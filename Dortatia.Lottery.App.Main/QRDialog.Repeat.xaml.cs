/*
 * Shows a QR image loaded from a purchase URL built from a product id and the current session's
 * user id. The parameterless constructor leaves the id at -1, so no image is set.
 */
using Dortatia.Lottery.App;
using ZalvaNex.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// QRDialog.xaml 的交互逻辑
    /// </summary>
    public partial class QRDialog : RGBWindow
    {
        /// <summary>
        /// -1 marks that no id was given.
        /// </summary>
        private int _pid = -1;

        public QRDialog()
        {
            InitializeComponent();
            this.Loaded += QRDialog_Loaded;
        }

        public QRDialog(int pid)
            : this()
        {
            _pid = pid;
        }

        void QRDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The URL is built on Loaded, so a session and basic info must be available by then.
            if (_pid != -1)
            {
                Image_QR.Source = new BitmapImage(CoreApp.CurApp.BasicInfo.GetBuyUrl(_pid, CoreApp.CurApp.CurSession.UID));
            }
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
