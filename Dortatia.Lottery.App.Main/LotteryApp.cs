/*
 * Connects the WPF front end to CoreApp. Messages are queued onto the application's dispatcher.
 * The loading, login and main windows are swapped so that showing one closes and forgets the other
 * two. Each of these windows is created on first show and reused until closed here, and OnExitApp
 * closes all three. The service picker is instead a new modal dialog each time.
 */
using System;
using System.Media;
using System.Xml.Linq;
using System.Windows;
using ZalvaNex.Controls;
using Dortatia;

namespace Dortatia.Lottery.App
{
    ///<summary>彩通应用程序</summary>
    public class LotteryApp : CoreApp
    {
        LoadingWindow _loadingWindow;
        LoginWindow _loginWindow;
        MainWindow _mainWindow;

        public LotteryApp(XElement config)
            : base(config)
        { }

        ///<summary>调度执行方法</summary>
        public override void DispatcherInvoke(Action method)
        {
            // With no current WPF application the action is dropped silently. BeginInvoke queues
            // it without waiting, so callers on worker threads return at once.
            Application app = Application.Current;
            if (app != null)
            {
                app.Dispatcher.BeginInvoke(method);
            }
        }

        ///<summary>显示消息提示</summary>
        public override void ShowMessage(string message, string title = "")
        {
            if (!String.IsNullOrWhiteSpace(title))
            {
                // A non-blank title is prefixed to the message with a full-width colon.
                this.DispatcherInvoke(new Action(() => MessageToolTip.Show(title + "：" + message, 2000)));
            }
            else
            {
                this.DispatcherInvoke(new Action(() => MessageToolTip.Show(message, 2000)));
            }
        }
        public override void ShowServerMessage(string message, int messageType)
        {
            // Type 0 gets the brief tooltip; every other value, negatives included, goes to
            // MesDialog with the type passed through.
            if (messageType == 0)
            {
                this.DispatcherInvoke(new Action(() => MessageToolTip.Show(message, 2000)));
            }
            else
            {
                this.DispatcherInvoke(new Action(() => MesDialog.ShowMes(message, messageType)));
            }
        }

        protected override void OnExitApp()
        {
            if (_mainWindow != null)
            {
                _mainWindow.Close();
            }
            if (_loadingWindow != null)
            {
                _loadingWindow.Close();
            }
            if (_loginWindow != null)
            {
                _loginWindow.Close();
            }
            _mainWindow = null;
            _loadingWindow = null;
            _loginWindow = null;
        }

        public override void ShowLoadingPage()
        {
            if (_loadingWindow == null)
            {
                _loadingWindow = new LoadingWindow();
            }
            if (_mainWindow != null)
            {
                _mainWindow.Close();
                _mainWindow = null;
            }
            if (_loginWindow != null)
            {
                _loginWindow.Close();
                _loginWindow = null;
            }
            _loadingWindow.Show();
        }

        public override void ShowLoginPage()
        {
            if (_loginWindow == null)
            {
                _loginWindow = new LoginWindow();
            }
            if (_mainWindow != null)
            {
                _mainWindow.Close();
                _mainWindow = null;
            }
            if (_loadingWindow != null)
            {
                _loadingWindow.Close();
                _loadingWindow = null;
            }
            // A reused login window may still show the busy state from an earlier attempt, so it
            // is reset before being shown.
            _loginWindow.ChangedBusyState(false);

            _loginWindow.Show();
        }

        public override bool ShowServiceSelectPage()
        {
            ServiceSelectWindow win = new ServiceSelectWindow();
            win.SetOwnerWithCurrentWindow();
            // With no owner window found, the dialog is centred on the screen instead.
            if (win.Owner == null)
            {
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            // ShowDialog's nullable result is unwrapped; LoginWindow refreshes its header only
            // when this returns true.
            return win.ShowDialog().Value;
        }

        public override void ShowHomePage()
        {
            if (_mainWindow == null)
            {
                _mainWindow = new MainWindow();
            }
            if (_loadingWindow != null)
            {
                _loadingWindow.Close();
                _loadingWindow = null;
            }
            if (_loginWindow != null)
            {
                _loginWindow.Close();
                _loginWindow = null;
            }
            _mainWindow.Show();
        }

        protected override void OnLogout()
        { }

        public override void PlayNewLotterySound()
        {
            if (!this.DisableSound)
            {
                // The sound file path is built from the application base directory; nothing plays
                // when DisableSound is set.
                using (SoundPlayer player = new SoundPlayer(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Resources\\Sounds\\NewNumbers.wav"))
                {
                    player.Play();
                }
            }
        }
    }
}
