/*
 * Shows a modal message whose type picks the icon, title, OK text and OK action. ShowMes(mes,
 * type) ignores types above 5. When the frontmost window is the login or loading window and a
 * session exists, it stores the message in static fields instead of showing it. The parameterless
 * ShowMes, called by the main window once it has loaded, takes and clears that stored message and
 * shows it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// MesDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MesDialog : RGBWindow
    {
        /// <summary>
        /// A single pending slot shared by all instances; a later deferred message replaces an
        /// earlier one.
        /// </summary>
        static string delayMes;
        static int delayMesType;

        /// <summary>
        /// Set by ShowMes before ShowDialog, then read when Loaded fires and when OK is clicked.
        /// </summary>
        string _mes;
        int _mesType;

        public MesDialog()
        {
            InitializeComponent();
            this.Loaded += MesDialog_Loaded;
        }

        void MesDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Types 1 and below show a plain notice with only an OK button; types 2 to 5 keep
            // Cancel and give OK its own action.
            if (_mesType <= 1)
            {
                Image_Mes.Visibility = Visibility.Visible;
                TextBlock_Mes.Text = _mes;
                Button_Cancel.Visibility = Visibility.Collapsed;
            }
            else if (_mesType == 2)
            {
                this.Title = "软件购买提示";
                Image_Buy.Visibility = Visibility.Visible;
                TextBlock_Mes.Text = _mes;
                Button_OK.Content = "购买软件";
            }
            else if (_mesType == 3)
            {
                Image_Mes.Visibility = Visibility.Visible;
                TextBlock_Mes.Text = _mes;
                Button_OK.Content = "联系客服";
            }
            else if (_mesType == 4)
            {
                Image_Mes.Visibility = Visibility.Visible;
                // Type 4 text has the form "text##target": part 0 is shown here and part 1 is
                // opened as a Uri when OK is clicked.
                TextBlock_Mes.Text = _mes.Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries)[0];
                Button_OK.Content = "了解详情";
            }
            else if (_mesType == 5)
            {
                this.Title = "软件续费升级";
                Image_UpdateAuth.Visibility = Visibility.Visible;
                TextBlock_Mes.Text = _mes;
                Button_OK.Content = "续费升级";
            }
        }

        public static void ShowMes(string mes, int mesType)
        {
            if (mesType > 5)
                return;

            // The last entry in Application.Current.Windows is taken as the current window.
            var curWindow = Application.Current.Windows[Application.Current.Windows.Count-1];
            if (curWindow is LoginWindow || curWindow is LoadingWindow)
            {
                // Without a session, the message is shown at once, even over the login or loading
                // window.
                if (CoreApp.CurApp.CurSession != null)
                {
                    delayMes = mes;
                    delayMesType = mesType;
                    return;
                }
            }

            var mesDialog = new MesDialog();

            mesDialog._mes = mes;
            mesDialog._mesType = mesType;

            if (!mesDialog.SetOwnerWithCurrentWindow())
            {
                // If no owner can be set, the dialog falls back to the centre of the screen.
                mesDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            mesDialog.ShowDialog();
      
        }

        public static void ShowMes()
        {
            if (string.IsNullOrWhiteSpace(delayMes))
                return;

            var msg = delayMes;
            var msgType = delayMesType;
            // The slot is cleared before showing, so a message is shown at most once; a new
            // deferral during the call can fill the slot again.
            delayMes = null;
            delayMesType = 0;

            ShowMes(msg, msgType);
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (_mesType == 2)
                BuyDialog.ShowBuyDialog();
            else if (_mesType == 3)
                AppServices.OpenUri(new Uri(CoreApp.CurApp.CurSession.QQUrl));
            else if (_mesType == 4)
                AppServices.OpenUri(new Uri(_mes.Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries)[1]));
            else if (_mesType == 5)
                BuyDialog.ShowUpdateDialog();

            // Setting DialogResult closes the dialog after any OK action; Cancel closes it with
            // false.
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
