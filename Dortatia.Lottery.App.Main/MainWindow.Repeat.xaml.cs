/*
 * Drives the main lottery window. On first load it fills the title, menus and lottery name from
 * the current app session. After that it keeps a strip of draw numbers and an
 * hours/minutes/seconds countdown current from the app's clock event. Content pages are created
 * the first time their radio button is checked, added once to Panel_Content and switched by
 * visibility. A tick carrying new run info marks every hosted page stale; UpdateCurrentPageData
 * then refreshes the visible page plus the JHZH page, and other hidden pages refresh when they are
 * next shown.
 */
using ZalvaNex.Controls;
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : RGBWindow, IPage
    {
        /// <summary>
        /// Running "waiting for draw" animation; non-null means it was started and not yet stopped,
        /// which keeps LoadLotteryRunInfo from restarting it on every tick.
        /// </summary>
        Storyboard _storyboard_WaitNewLottery;

        /// <summary>
        /// Page currently visible in Panel_Content; set by ShowPage and null until the first page
        /// is shown.
        /// </summary>
        IPage _currentPage;
        /// <summary>
        /// Created on the first check of its radio button and kept for the window's lifetime;
        /// unlike the other pages, it is also refreshed while hidden.
        /// </summary>
        JHZHPage _jhzhPage;
        SJFXPage _sjfxPage;
        LSKJPage _lskjPage;

        /// <summary>
        /// Part of IPage; the window clears it in UpdateData() but does not read it itself.
        /// </summary>
        public bool NeedUpdate
        {
            get;
            set;
        }

        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The lottery name is filled further down, so a non-empty value means this setup
            // already ran; returning here stops a repeated Loaded from subscribing the clock
            // handler twice.
            if (!string.IsNullOrWhiteSpace(this.TextBlock_LotteryName.Text))
            {
                return;
            }

            CheckUpdateWindow.CheckUpdate();

            CoreApp.CurApp.ClockEvent += new EventHandler<ClockEventArgs>(CurApp_ClockEvent);

            this.Title = CoreApp.CurApp.BasicInfo.AppName + "   " + CoreApp.CurApp.CurLotteryServiceInfo.CPName + "   " + CoreApp.CurApp.CurSession.NickName;
            if (CoreApp.CurApp.DisableSound)
            {
                this.MenuItem_Sound.Icon = "/Dortatia.Lottery.App.Style;Component/Images/mute.png";
            }
            // A trial session (no login required and the account equals the trial user name) hides
            // the authorization and password items and turns Logout into a login entry.
            if (!CoreApp.CurApp.NeedLogin && CoreApp.CurApp.CurSession.Account == CoreApp.CurApp.BasicInfo.TryUserName)
            {
                this.MenuItem_UpdateAuth.Visibility = Visibility.Collapsed;
                this.MenuItem_ChangePwd.Visibility = Visibility.Collapsed;
                this.MenuItem_Logout.Header = "立即登录";
            }
            this.TextBlock_LotteryName.Text = CoreApp.CurApp.CurLotteryServiceInfo.CPName + " " + CoreApp.CurApp.CurSession.AuthTypeName;
            this.MenuItem_User.Header = CoreApp.CurApp.CurSession.NickName;
            this.MenuItem_User.ToolTip = "用户帐号：" + CoreApp.CurApp.CurSession.Account;
            // A negative auth type offers purchase instead of upgrade; MenuItem_User_Click makes
            // the same split, treating only positive types as upgradable.
            if (CoreApp.CurApp.CurSession.AuthType < 0)
            {
                this.MenuItem_UpdateAuth.Icon = "/Dortatia.Lottery.App.Style;Component/Images/Buy.png";
                this.MenuItem_UpdateAuth.Header = "购买软件";
            }

            // The header and countdown are filled before any page exists; checking the radio
            // button then fires RadioButton_JHZH_Checked, which creates and shows the first page.
            UpdateData();
            this.RadioButton_JHZH.IsChecked = true;

            // Shows any message MesDialog held back while the login or loading window was on top,
            // run through the app's DispatcherInvoke.
            CoreApp.CurApp.DispatcherInvoke(() =>
            {
                MesDialog.ShowMes();
            });
        }

        private void CurApp_ClockEvent(object sender, ClockEventArgs e)
        {
            // New run info means a new draw result arrived, so every hosted page is flagged stale;
            // the cast expects each child of Panel_Content to implement IPage.
            if (e.NewLotteryRunInfo != null)
            {
                foreach (var child in this.Panel_Content.Children)
                {
                    ((child as UIElement) as IPage).NeedUpdate = true;
                }
            }

            // Runs on every tick, with or without new info, so the countdown keeps moving.
            UpdateData(e.NewLotteryRunInfo, e.RemainingTime);
        }

        /// <summary>
        /// Updates the result strip and the countdown. A null lr updates only the countdown; a null
        /// remainingTime means the draw is in progress.
        /// </summary>
        void LoadLotteryRunInfo(LotteryRunInfo lr, TimeSpan? remainingTime)
        {
            if (lr != null)
            {
                // Labels are rebuilt only when the count of numbers changes, for example from 5 to
                // 20; otherwise the existing labels are reused and only their content changes.
                if (this.WrapPanel_LotteryData.Children.Count == 0 || this.WrapPanel_LotteryData.Children.Count != lr.LotteryResult.Count)
                {
                    this.WrapPanel_LotteryData.Children.Clear();

                    string styleKey1 = "Label_LotteryDataNumber";
                    string styleKey2 = "Label_LotteryDataNumber2";
                    // More than ten numbers switch both styles to the _S pair.
                    if (lr.LotteryResult.Count > 10)
                    {
                        styleKey1 = "Label_LotteryDataNumber_S";
                        styleKey2 = "Label_LotteryDataNumber_S2";
                    }

                    Style style1 = this.FindResource(styleKey1) as Style;
                    Style style2 = this.FindResource(styleKey2) as Style;

                    for (int i = 0; i < lr.LotteryResult.Count; i++)
                    {
                        Label label = new Label();
                        // The first NumFormat[0] numbers get the first style and the rest the
                        // second; with NumFormat[0] = 5 and seven results, labels 0-4 use style1
                        // and labels 5-6 use style2.
                        if (i < CoreApp.CurApp.CurLotteryServiceInfo.NumFormat[0])
                        {
                            label.Style = style1;
                        }
                        else
                        {
                            label.Style = style2;
                        }
                        this.WrapPanel_LotteryData.Children.Add(label);
                    }
                }

                for (int i = 0; i < lr.LotteryResult.Count; i++)
                {
                    (this.WrapPanel_LotteryData.Children[i] as Label).Content = lr.LotteryResult[i];
                }

                this.TextBlock_CurDataTerm.Text = lr.CurrentPeriod.ToString() + " 期开奖";
                this.TextBlock_CurDataTime.Text = lr.CurrentOpenTime.ToString("HH : mm : ss");

                this.Run_NextDataTerm.Text = lr.NextPeriod.ToString();
                this.Run_NextDataTermDesc.Text = " 期开奖倒计时";

                // Fresh results end the waiting animation; clearing the field lets the next
                // in-progress phase start it again.
                if (this._storyboard_WaitNewLottery != null)
                {
                    this._storyboard_WaitNewLottery.Stop(this);
                    this._storyboard_WaitNewLottery = null;
                }
            }

            if (remainingTime != null)
            {
                string txtTime;

                // Hours come from TotalHours floored, not Hours, so whole days are folded into the
                // hours digits; 1 day 2 h 5 min 9 s shows as 26 : 05 : 09.
                txtTime = ((int)Math.Floor(remainingTime.Value.TotalHours)).ToString("D2");
                this.Label_NewLotteryOpenTime1.Content = txtTime[0].ToString();
                this.Label_NewLotteryOpenTime2.Content = txtTime[1].ToString();

                txtTime = remainingTime.Value.Minutes.ToString("D2");
                this.Label_NewLotteryOpenTime3.Content = txtTime[0].ToString();
                this.Label_NewLotteryOpenTime4.Content = txtTime[1].ToString();

                txtTime = remainingTime.Value.Seconds.ToString("D2");
                this.Label_NewLotteryOpenTime5.Content = txtTime[0].ToString();
                this.Label_NewLotteryOpenTime6.Content = txtTime[1].ToString();
            }
            else
            {
                // Started once per waiting phase; Begin with true makes it controllable, which the
                // Stop(this) call above relies on.
                if (this._storyboard_WaitNewLottery == null)
                {
                    this._storyboard_WaitNewLottery = this.FindResource("Storyboard_WaitNewLottery") as Storyboard;
                    this._storyboard_WaitNewLottery.Begin(this, true);
                }
                this.Run_NextDataTermDesc.Text = " 期正在开奖...";

                // While the draw is in progress the countdown reads all zeros.
                this.Label_NewLotteryOpenTime1.Content = "0";
                this.Label_NewLotteryOpenTime2.Content = "0";

                this.Label_NewLotteryOpenTime3.Content = "0";
                this.Label_NewLotteryOpenTime4.Content = "0";

                this.Label_NewLotteryOpenTime5.Content = "0";
                this.Label_NewLotteryOpenTime6.Content = "0";
            }
        }

        /// <summary>
        /// Exactly one child stays visible; the others are collapsed but kept in the panel, so
        /// their state and NeedUpdate flags survive.
        /// </summary>
        void ShowPage(UIElement page)
        {
            foreach (UIElement item in this.Panel_Content.Children)
            {
                if (item != page)
                {
                    item.Visibility = Visibility.Collapsed;
                }
                else
                {
                    item.Visibility = Visibility.Visible;
                }
            }

            this._currentPage = page as IPage;

            // Refreshes the newly shown page if a tick flagged it while it was hidden.
            UpdateCurrentPageData();
        }

        /// <summary>
        /// Full refresh from the session's stored run info, with the countdown taken from
        /// GetNextPeriodTime.
        /// </summary>
        public void UpdateData()
        {
            NeedUpdate = false;
            UpdateData(CoreApp.CurApp.CurSession.CurrentLotteryRunInfo, CoreApp.CurApp.CurSession.CurrentLotteryRunInfo.GetNextPeriodTime());
        }
        /// <summary>
        /// Entry point for clock ticks: loads the header first, then refreshes pages.
        /// </summary>
        public void UpdateData(LotteryRunInfo lr, TimeSpan? remainingTime)
        {
            LoadLotteryRunInfo(lr, remainingTime);

            UpdateCurrentPageData();
        }

        /// <summary>
        /// 更新当前页面数据
        /// </summary>
        void UpdateCurrentPageData()
        {
            // The JHZH page is refreshed even when hidden; other hidden pages wait until ShowPage
            // makes them current.
            if (this._currentPage != null && this._currentPage.NeedUpdate)
            {
                this._currentPage.UpdateData();
            }
            if (this._jhzhPage != null && this._jhzhPage != this._currentPage && this._jhzhPage.NeedUpdate)
            {
                this._jhzhPage.UpdateData();
            }
        }

        #region Event and etc.

        private void RadioButton_JHZH_Checked(object sender, RoutedEventArgs e)
        {
            // Each page is created and added to the panel only once; later checks only switch
            // visibility.
            if (this._jhzhPage == null)
            {
                this._jhzhPage = new JHZHPage();
                this.Panel_Content.Children.Add(this._jhzhPage);
            }
            ShowPage(this._jhzhPage);
        }

        private void RadioButton_SJFX_Checked(object sender, RoutedEventArgs e)
        {
            if (this._sjfxPage == null)
            {
                this._sjfxPage = new SJFXPage();
                this.Panel_Content.Children.Add(this._sjfxPage);
            }
            ShowPage(this._sjfxPage);
        }

        private void RadioButton_LSKJ_Checked(object sender, RoutedEventArgs e)
        {
            if (this._lskjPage == null)
            {
                this._lskjPage = new LSKJPage();
                this.Panel_Content.Children.Add(this._lskjPage);
            }
            ShowPage(this._lskjPage);
        }

        private void ImageButton_ChangingOver_Click(object sender, RoutedEventArgs e)
        {
            // A re-login starts only when the selection page reports a service was chosen.
            if (CoreApp.CurApp.ShowServiceSelectPage())
            {
                CoreApp.CurApp.LoginAgain();
            }
        }

        private void MenuItem_User_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves the whole user menu: the clicked item arrives as OriginalSource
            // and is compared against each named item.
            if (e.OriginalSource == this.MenuItem_Logout)
            {
                CoreApp.CurApp.Logout();
            }
            else if (e.OriginalSource == this.MenuItem_ContactUs)
            {
                AppServices.OpenUri(new Uri(CoreApp.CurApp.CurSession.QQUrl, UriKind.Absolute));
            }
            else if (e.OriginalSource == this.MenuItem_AuthInfo)
            {
                var session = CoreApp.CurApp.CurSession;
                // Without an expiration, 无 is shown in place of a date.
                if (session.AuthExpiration == null)
                {
                    RGBMessageBox.Show("授权类型：" + session.AuthTypeName + "    到期时间：无", "授权信息", RGBMesType.Success);
                }
                else
                {
                    RGBMessageBox.Show("授权类型：" + session.AuthTypeName + "    到期时间：" + session.AuthExpiration.Value.ToString("yyyy-MM-dd HH:mm:ss"), "授权信息", RGBMesType.Success);
                }
            }
            else if (e.OriginalSource == this.MenuItem_About)
            {
                AppServices.OpenUri(CoreApp.CurApp.BasicInfo.AboutUrl);
            }
            else if (e.OriginalSource == this.MenuItem_ChangePwd)
            {
                AppServices.OpenUri(CoreApp.CurApp.BasicInfo.ChangePwdUrl);
            }
            else if (e.OriginalSource == this.MenuItem_UpdateAuth)
            {
                // Positive auth types open the update dialog; zero or negative open the buy
                // dialog.
                if (CoreApp.CurApp.CurSession.AuthType > 0)
                {
                    BuyDialog.ShowUpdateDialog();
                }
                else
                {
                    BuyDialog.ShowBuyDialog();
                }
            }
            else if (e.OriginalSource == this.MenuItem_Update)
            {
                new CheckUpdateWindow().ShowDialog();
            }
        }

        private void MenuItem_Sound_Click(object sender, RoutedEventArgs e)
        {
            CoreApp.CurApp.DisableSound = !CoreApp.CurApp.DisableSound;
            // The icon follows the new flag, matching the choice made in MainWindow_Loaded.
            if (CoreApp.CurApp.DisableSound)
            {
                this.MenuItem_Sound.Icon = "/Dortatia.Lottery.App.Style;Component/Images/mute.png";
            }
            else
            {
                this.MenuItem_Sound.Icon = "/Dortatia.Lottery.App.Style;Component/Images/sound.png";
            }
        }
#endregion

        protected override void OnClosed(EventArgs e)
        {
            // A new delegate for the same method and target equals the one added in
            // MainWindow_Loaded, so this removes that subscription and the app's clock stops
            // calling into the closed window.
            CoreApp.CurApp.ClockEvent -= new EventHandler<ClockEventArgs>(CurApp_ClockEvent);
            base.OnClosed(e);
        }
    }
}
