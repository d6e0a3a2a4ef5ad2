/*
 * Shows a modal message whose look and OK action depend on an integer type up to 5. It can also
 * hold back a message raised while the login or loading window is in front. ShowMes(mes, type)
 * either opens the dialog at once or, when such a window is last opened and a session exists,
 * stores the message in static fields; the parameterless ShowMes replays it later and clears the
 * store. The Loaded handler sets up the dialog from the type, and Button_OK_Click runs the
 * matching action before closing.
 */
using ZalvaNex.Controls;
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// MesDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MesDialog : RGBWindow
    {
        /// <summary>
        /// Single slot for a held-back message; a later one overwrites an earlier one.
        /// </summary>
        private static string delayMes;
        private static int delayMesType;

        /// <summary>
        /// Set through the object initializer in ShowMes before ShowDialog, so they are in place
        /// when Loaded fires.
        /// </summary>
        string _mes;
        int _mesType;

        public MesDialog()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(MesDialog_Loaded);
        }

        private void MesDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Types 1 and below are plain notices with only OK; types 2 to 5 keep the Cancel
            // button.
            if (_mesType <= 1)
            {
                this.Image_Mes.Visibility = Visibility.Visible;
                this.TextBlock_Mes.Text = _mes;
                this.Button_Cancel.Visibility = Visibility.Collapsed;
            }
            else if (_mesType == 2)
            {
                this.Title = "软件购买提示";
                this.Image_Buy.Visibility = Visibility.Visible;
                this.TextBlock_Mes.Text = _mes;
                this.Button_OK.Content = "购买软件";
            }
            else if (_mesType == 3)
            {
                this.Image_Mes.Visibility = Visibility.Visible;
                this.TextBlock_Mes.Text = _mes;
                this.Button_OK.Content = "联系客服";
            }
            else if (_mesType == 4)
            {
                this.Image_Mes.Visibility = Visibility.Visible;
                // Type 4 text has the form "message##url": the first part is shown here and OK
                // opens the second. Empty parts are dropped, so "##url" would show the URL as the
                // message.
                this.TextBlock_Mes.Text = _mes.Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries)[0];
                this.Button_OK.Content = "了解详情";
            }
            else if (_mesType == 5)
            {
                this.Title = "软件续费升级";
                this.Image_UpdateAuth.Visibility = Visibility.Visible;
                this.TextBlock_Mes.Text = _mes;
                this.Button_OK.Content = "续费升级";
            }
        }

        /// <summary>
        /// 显示信息Dialog
        /// </summary>
        public static void ShowMes(string mes, int mesType)
        {
            // Types above 5 are ignored and nothing is shown.
            if (mesType > 5)
            {
                return;
            }

            // The most recently opened application window is taken as the current one.
            Window curWin = Application.Current.Windows[Application.Current.Windows.Count - 1];

            if (curWin is LoginWindow || curWin is LoadingWindow)
            {
                // Holding back needs a session; with none, the message shows at once over the
                // login or loading window.
                if (CoreApp.CurApp.CurSession != null)
                {
                    delayMes = mes;
                    delayMesType = mesType;
                    return;
                }
            }

            MesDialog dialog = new MesDialog() { _mes = mes, _mesType = mesType };
            dialog.SetOwnerWithCurrentWindow();
            dialog.ShowDialog();
        }
        /// <summary>
        /// 显示延迟的信息Dialog
        /// </summary>
        public static void ShowMes()
        {
            if (string.IsNullOrWhiteSpace(MesDialog.delayMes))
            {
                return;
            }

            // The slot is cleared before showing, so the message is replayed once, and ShowMes can
            // store it again if a login or loading window is still last.
            string delayMes = MesDialog.delayMes;
            int delayMesType = MesDialog.delayMesType;

            MesDialog.delayMes = null;
            MesDialog.delayMesType = 0;
            MesDialog.ShowMes(delayMes, delayMesType);
        }

        #region Event
        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            if (_mesType == 2)
            {
                BuyDialog.ShowBuyDialog();
            }
            else if (_mesType == 3)
            {
                AppServices.OpenUri(new Uri(CoreApp.CurApp.CurSession.QQUrl));
            }
            else if (_mesType == 4)
            {
                AppServices.OpenUri(new Uri(_mes.Split(new string[] { "##" }, StringSplitOptions.RemoveEmptyEntries)[1]));
            }
            else if (_mesType == 5)
            {
                BuyDialog.ShowUpdateDialog();
            }
            // Every type closes with true after its action; types 1 and below just close.
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes with false and takes no action.
            this.DialogResult = false;
        }
        #endregion
    }
}
