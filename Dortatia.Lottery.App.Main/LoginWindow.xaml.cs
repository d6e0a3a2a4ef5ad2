/*
 * Runs the login form. The account box lists saved login entries from
 * CoreApp.CurApp.UserLoginFormList, and choosing one refills the remember and auto-login boxes.
 * When that entry's password was remembered, a fixed placeholder goes into the password box while
 * the stored value waits in _sha256Pwd. Any typing in the password box clears that stored value,
 * so StartLogin hashes whatever the user typed instead. StartLogin validates the inputs, switches
 * the window to its busy look and hands the request to RequestServer_Login. The busy look is
 * undone by Loaded, by OnClosed or by a caller invoking ChangedBusyState(false).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Dortatia;
using ZalvaNex.Controls;
using ZalvaNex.Controls.DataModel;

namespace Dortatia.Lottery.App
{
    public partial class LoginWindow : RGBWindow
    {
        /// <summary>
        /// Shown in the password box in place of a remembered password; its text is never sent,
        /// because StartLogin uses _sha256Pwd whenever that is not blank.
        /// </summary>
        const string _pwdPlace = "11111111";

        LoginFormInfo _currentFormInfo = new LoginFormInfo();
        /// <summary>
        /// Value sent as the password; empty means the password box holds typed text that
        /// StartLogin must hash first.
        /// </summary>
        string _sha256Pwd = "";

        public LoginWindow()
        {
            this.InitializeComponent();
            this.HyperlinkButton_Reg.NavigateUri = CoreApp.CurApp.BasicInfo.RegUrl;
            this.HyperlinkButton_ResetPwd.NavigateUri = CoreApp.CurApp.BasicInfo.ResetPwdUrl;

            this.LoadCuServiceInfo();
            this.LoadLoginHistoryInfo();

            this.NameField.SelectionChanged += NameField_SelectionChanged;
            this.PasswordField.PasswordChanged += PasswordField_PasswordChanged;
            this.Loaded += LoginPage_Loaded;
        }

        void LoginPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(()=> {
                this.NameField.Focus();
                this.ChangedBusyState(false);
            }));
        }

        private ObservableCollection<IListItemModel> _formInfoList;
        ///<summary>装载用户登录历史记录</summary>
        void LoadLoginHistoryInfo()
        {
            this._formInfoList = new ObservableCollection<IListItemModel>();
            foreach (LoginFormInfo form in CoreApp.CurApp.UserLoginFormList)
            {
                ListItemModel item = new ListItemModel()
                {
                    Header = form,
                    Command = new ActionCommand(this.DeleteUserLoginInfo, null),
                    CanExecuteCommand = true
                };
                this._formInfoList.Add(item);
            }

            NameField.ItemsSource = this._formInfoList;
            if (this._formInfoList.Count != 0)
            {
                // The constructor subscribes SelectionChanged only after this method runs, so
                // selecting the first entry here does not trigger the handler, and its work is
                // repeated below.
                NameField.SelectedIndex = 0;
                this._currentFormInfo = this.GetSelectedLoginFormInfo().Clone();

                this.RemeberPwdField.IsChecked = this._currentFormInfo.RemeberPassword;
                this.AutoLoginField.IsChecked = this._currentFormInfo.AutoLogin;
                if (this._currentFormInfo.RemeberPassword)
                {
                    this._sha256Pwd = this._currentFormInfo.Password ?? "";
                    // A remembered entry with a null password gets an empty box and an empty
                    // stored value, so the user must type one.
                    this.PasswordField.Password = this._currentFormInfo.Password == null ? "" : _pwdPlace;
                }
                else
                {
                    this._sha256Pwd = "";
                    this.PasswordField.Password = "";
                }
            }
        }

        private LoginFormInfo GetSelectedLoginFormInfo()
        {
            if (this.NameField.SelectedItem == null)
            {
                return null;
            }
            IListItemModel item = this.NameField.SelectedItem as IListItemModel;
            return item.Header as LoginFormInfo;
        }

        void NameField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached while the password box is set in code; otherwise PasswordChanged would
            // clear the _sha256Pwd just loaded.
            PasswordField.PasswordChanged -= PasswordField_PasswordChanged;
            if (this.NameField.SelectedItem!=null)
            {
                this._currentFormInfo = this.GetSelectedLoginFormInfo().Clone();
                if (this._currentFormInfo.RemeberPassword)
                {
                    this._sha256Pwd = this._currentFormInfo.Password ?? "";
                    this.PasswordField.Password = this._currentFormInfo.Password == null ? "" : _pwdPlace;
                }
                else
                {
                    this._sha256Pwd = "";
                    this.PasswordField.Password = "";
                }
            }
            else
            {
                // No list entry is selected, for example when the user typed a new account. The
                // form starts blank with that text and no stored password.
                this._currentFormInfo = new LoginFormInfo();
                this._currentFormInfo.Account = NameField.Text;
                this._sha256Pwd = "";
                this.PasswordField.Password = "";
            }
            this.RemeberPwdField.IsChecked = this._currentFormInfo.RemeberPassword;
            this.AutoLoginField.IsChecked = this._currentFormInfo.AutoLogin;

            PasswordField.PasswordChanged += PasswordField_PasswordChanged;
        }

        /// <summary>
        /// Bound as each history row's command. p is expected to be the row itself and anything
        /// else is ignored. The history in CoreApp is deleted only when the row was actually
        /// removed from the list.
        /// </summary>
        void DeleteUserLoginInfo(object p)
        {
            IListItemModel item = p as IListItemModel;
            if (item == null)
            {
                return;
            }
            if (this._formInfoList.Remove(item))
            {
                CoreApp.CurApp.DeleteLoginFormHistory((item.Header as LoginFormInfo).Account);
            }
        }

        void PasswordField_PasswordChanged(object sender, RoutedEventArgs e)
        {
            this._sha256Pwd = "";
        }

        private void NameField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.PasswordField.Focus();
            }
        }

        private void ButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            this.StartLogin();
        }

        private void PasswordField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.StartLogin();
            }
        }

        bool StartLogin()
        {
            // A blank or whitespace-only account or password is rejected with a tip, and focus
            // moves to that field; false means no request was sent.
            if (String.IsNullOrWhiteSpace(this.NameField.Text))
            {
                MessageToolTip.Show("请输入登录账号", 2000);
                this.NameField.Focus();
                return false;
            }
            string pwd = PasswordField.Password;
            if (String.IsNullOrWhiteSpace(pwd))
            {
                MessageToolTip.Show("请输入登录密码", 2000);
                this.PasswordField.Focus();
                return false;
            }
            // Hashes only when there is no stored value, meaning the user typed the password; a
            // remembered value is sent as is.
            if (String.IsNullOrWhiteSpace(this._sha256Pwd))
            {
                this._sha256Pwd = Cryptography.EncryptSHA256(pwd);
            }

            // 账号密码校验完成
            this.ChangedBusyState(true);
            // Sent with the current service SID; the login button stays disabled until something
            // calls ChangedBusyState(false).
            CoreApp.CurApp.RequestServer_Login(CoreApp.CurApp.CurLotteryServiceInfo.SID, NameField.Text, this._sha256Pwd, this.RemeberPwdField.IsChecked.Value, this.AutoLoginField.IsChecked.Value);
            return true;
        }

        public void ChangedBusyState(bool busy,string remark="登录中...")
        {
            // Each branch stops the other storyboard before starting its own. Begin with
            // isControllable true is what lets the later Stop(this) on that same storyboard take
            // effect.
            if (busy)
            {
                this.ButtonLogin.Content = remark;
                this.ButtonLogin.IsEnabled = false;

                (this.Resources["Storyboard_Normal"] as Storyboard).Stop(this);
                (this.Resources["Storyboard_Login"] as Storyboard).Begin(this, true);
            }
            else
            {
                this.ButtonLogin.Content = "登 录";
                this.ButtonLogin.IsEnabled = true;

                (this.Resources["Storyboard_Login"] as Storyboard).Stop(this);
                (this.Resources["Storyboard_Normal"] as Storyboard).Begin(this, true);
            }
        }

        private void AutoLoginField_Checked(object sender, RoutedEventArgs e)
        {
            // This handler and RemeberPwdField_Unchecked together keep auto-login from being on
            // without remember-password: checking auto-login checks remember, and unchecking
            // remember unchecks auto-login.
            this.RemeberPwdField.IsChecked = true;
        }

        private void RemeberPwdField_Unchecked(object sender, RoutedEventArgs e)
        {
            this.AutoLoginField.IsChecked = false;
        }

        private void ImageButton_ChangingOver_Click(object sender, RoutedEventArgs e)
        {
            // The header is refreshed only when the service selection dialog returns true.
            if (CoreApp.CurApp.ShowServiceSelectPage())
            {
                LoadCuServiceInfo();
            }
        }

        public void LoadCuServiceInfo()
        {
            if (CoreApp.CurApp.CurLotteryServiceInfo != null)
            {
                // The header shows the brand alone until a lottery service is chosen.
                this.TextBlock_LotteryName.Text = CoreApp.CurApp.BasicInfo.AppBrand + " - " + CoreApp.CurApp.CurLotteryServiceInfo.CPName;
            }
            else
            {
                this.TextBlock_LotteryName.Text = CoreApp.CurApp.BasicInfo.AppBrand;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Resets the button and stops the login storyboard if the window closes while busy.
            this.ChangedBusyState(false);
            base.OnClosed(e);
        }

    }
}
