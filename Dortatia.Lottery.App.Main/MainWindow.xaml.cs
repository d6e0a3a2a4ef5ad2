/*
 * Runs the main window and keeps it in step with the current draw. On first load it fills the
 * title, nav label and account menu from CoreApp.CurApp's session, sends two server requests whose
 * callbacks store results on the current service info, draws the latest draw and selects the first
 * nav page. After that, every ClockEvent goes to UpdateData, which redraws the numbers and
 * countdown through LoadLotteryRunInfo and then refreshes the visible page and the _oj_qf panel
 * only when their NeedUpdate flag is set. Pages are created the first time they are selected, kept
 * in Panel_Content and switched by visibility. The ClockEvent subscription is removed when the
 * window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;
using Newtonsoft.Json.Linq;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : RGBWindow,IPage
    {
        /// <summary>
        /// Part of IPage; the window's own parameterless UpdateData clears it, and nothing in this
        /// class sets it back to true.
        /// </summary>
        public bool NeedUpdate { get;  set; }

        /// <summary>
        /// Non-null only while a draw is under way and the wait animation is running, so the
        /// animation is never started twice; a new draw result stops it and clears the field.
        /// </summary>
        Storyboard _storyboard_WaitNewLottery = null;

        /// <summary>
        /// The page last passed to ShowPage. UpdateCurrentPageData refreshes only this page, so a
        /// hidden page keeps its NeedUpdate flag until it is shown again.
        /// </summary>
        IPage _currentPage = null;
        JHZHPage _jhzhPage = null;
        SJFXPage _sjfxPage = null;
        SSZHPage _sszhPage = null;
        LSKJPage _lskjPage = null;
        /// <summary>
        /// Created once, on the first JHZH selection, and placed in Grid_QunFa; it is refreshed
        /// together with whichever page is current.
        /// </summary>
        OJ_QF _oj_qf = null;
        BTGJPage _btgjPage = null;

        public MainWindow()
        {
            InitializeComponent();
            this.Loaded += MainWindow_Loaded; 
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // TextBlock_LotteryName is filled further down, so a non-empty name means setup has
            // already run; returning here stops ClockEvent from being subscribed twice and the
            // requests from being sent again if Loaded fires again.
            if (!string.IsNullOrWhiteSpace(TextBlock_LotteryName.Text))
                return;

            CheckUpdateWindow.CheckUpdate();

            CoreApp.CurApp.ClockEvent +=CurApp_ClockEvent;
            base.Title = CoreApp.CurApp.BasicInfo.AppName + "   " + CoreApp.CurApp.CurLotteryServiceInfo.CPName + "   " + CoreApp.CurApp.CurSession.NickName;
            if (CoreApp.CurApp.DisableSound)
            {
                MenuItem_Sound.Icon = IconImage("mute.png");
            }
            // Trial mode applies when login is not required and the session account equals the
            // configured trial user name: upgrade and password change are hidden and the logout
            // item gets another header.
            if (!CoreApp.CurApp.NeedLogin && CoreApp.CurApp.CurSession.Account == CoreApp.CurApp.BasicInfo.TryUserName)
            {
                //试用帐号不能升级权限
                this.MenuItem_UpdateAuth.Visibility = Visibility.Collapsed;
                //试用帐号不能修改密码
                this.MenuItem_ChangePwd.Visibility = Visibility.Collapsed;
                this.MenuItem_Logout.Header = "立即登录";
            }

           
            TextBlock_LotteryName.Text = CoreApp.CurApp.CurLotteryServiceInfo.CPName + " " + CoreApp.CurApp.CurSession.AuthTypeName;
            this.MenuItem_User.Header = CoreApp.CurApp.CurSession.NickName;
            this.MenuItem_User.ToolTip = "用户帐号：" + CoreApp.CurApp.CurSession.Account;

            // A negative AuthType turns the upgrade item into a purchase item. The click handler
            // sends only AuthType > 0 to the update dialog; everything else, including 0, goes to
            // the buy dialog.
            if (CoreApp.CurApp.CurSession.AuthType < 0)  //软件未购买
            {
                MenuItem_UpdateAuth.Icon = IconImage("Buy.png");
                MenuItem_UpdateAuth.Header = "购买软件";
            }
            

            //note:获取所有连挂遗漏的属性
            CoreApp.CurApp.RequestServer_GetAllNormNames(null, new PostRequestCallBackInfo(ResponseServer_GetAllNormNames));
            // Both requests finish through the callbacks at the end of this class, which write to
            // CurLotteryServiceInfo; UpdateData below runs without waiting for them.
            CoreApp.CurApp.RequestServer_GetLengReOpt(new PostRequestCallBackInfo(ResponseServer_GetLengReOpt));
          
          
          
            // Runs before any page exists, so _currentPage is still null and only the draw area
            // and _oj_qf, if present, are touched here.
            UpdateData();

            //在加载数据后，默认选中经典综合
            this.RadioButton_JHZH.IsChecked = true;

            // Shows a message that MesDialog held back while the login or loading window was in
            // front; now that the main window is up, the frontmost-window check no longer defers
            // it.
            CoreApp.CurApp.DispatcherInvoke(()=> 
                {
                    MesDialog.ShowMes(); 
                });
        }

        void CurApp_ClockEvent(object sender, ClockEventArgs e)
        {
            // A non-null NewLotteryRunInfo means a new draw has arrived, so every created page and
            // _oj_qf are flagged for reloading; a tick without one only updates the countdown.
            if (e.NewLotteryRunInfo != null)
            {
                //有新的开奖数据，将页面设为需要更新
                foreach (var item in Panel_Content.Children)
                {
                    (item as IPage).NeedUpdate = true;
                }

                _oj_qf.NeedUpdate = true;
            }

            UpdateData(e.NewLotteryRunInfo, e.RemainingTime); 
        }
     

        
        /// <summary>
        /// Updates the draw panel. With a result, it sets the numbers, the period texts and the
        /// drawing state. With a remaining time, it fills six digit labels as HH MM SS. With no
        /// remaining time, it shows the draw as in progress.
        /// </summary>
        private void LoadLotteryRunInfo(LotteryRunInfo lr, TimeSpan? remainingTime)
        {
            if (lr != null)
            {
                // Labels are reused while the count of numbers stays the same; an empty panel or a
                // different count rebuilds them. Results with more than 10 numbers use the _S
                // styles.
                if (this.WrapPanel_LotteryData.Children.Count == 0 || this.WrapPanel_LotteryData.Children.Count != lr.LotteryResult.Count)
                {
                    this.WrapPanel_LotteryData.Children.Clear();
                    string colStyleName = "Label_LotteryDataNumber", redColStyleName = "Label_LotteryDataNumber2";
                    if (lr.LotteryResult.Count > 10)
                    {
                        colStyleName = "Label_LotteryDataNumber_S";
                        redColStyleName = "Label_LotteryDataNumber_S2";
                    }
                    var colStyle = this.FindResource(colStyleName) as Style;
                    var redColStyle = this.FindResource(redColStyleName) as Style;

                    for (int i = 0; i < lr.LotteryResult.Count; i++)
                    {
                        Label col = new Label();
                        // Indices below NumFormat[0] take the first style and the rest the second.
                        // For example, with NumFormat[0] = 5 and 7 numbers, labels 5 and 6 use
                        // redColStyle.
                        if (i < CoreApp.CurApp.CurLotteryServiceInfo.NumFormat[0])
                        {
                            col.Style = colStyle;
                        }
                        else
                        {
                            col.Style = redColStyle;
                        }
                        this.WrapPanel_LotteryData.Children.Add(col);
                    }
                }

                for (int x = 0; x < lr.LotteryResult.Count; x++)
                {
                    (this.WrapPanel_LotteryData.Children[x] as Label).Content = lr.LotteryResult[x];
                }

                TextBlock_CurDataTerm.Text = lr.CurrentPeriod + " 期开奖";
                TextBlock_CurDataTime.Text = lr.CurrentOpenTime.ToString("HH : mm : ss");
                this.Run_NextDataTerm.Text = lr.NextPeriod.ToString();
                this.Run_NextDataTermDesc.Text = " 期开奖倒计时";
                // A new result ends the drawing state, so a running wait animation is stopped and
                // released.
                if (_storyboard_WaitNewLottery != null)
                {
                    _storyboard_WaitNewLottery.Stop(this);
                    _storyboard_WaitNewLottery = null;
                }
            }
            if (remainingTime != null)
            {
                // Hours come from TotalHours, so days are folded into the hours: 1 day 2 h 5 min 9
                // s shows 26 05 09.
                var str = ((int)Math.Floor(remainingTime.Value.TotalHours)).ToString("D2");
                Label_NewLotteryOpenTime1.Content = str[0].ToString();
                Label_NewLotteryOpenTime2.Content = str[1].ToString();
                str = remainingTime.Value.Minutes.ToString("D2");
                Label_NewLotteryOpenTime3.Content = str[0].ToString();
                Label_NewLotteryOpenTime4.Content = str[1].ToString();
                str = remainingTime.Value.Seconds.ToString("D2");
                Label_NewLotteryOpenTime5.Content = str[0].ToString();
                Label_NewLotteryOpenTime6.Content = str[1].ToString();
            }
            else
            {
                // A null remaining time means the draw is under way. The storyboard starts once,
                // and all six digits stay at 0 until a time arrives.
                if (_storyboard_WaitNewLottery == null)
                {
                    _storyboard_WaitNewLottery = this.FindResource("Storyboard_WaitNewLottery") as Storyboard;
                    _storyboard_WaitNewLottery.Begin(this, true);
                }

                this.Run_NextDataTermDesc.Text = " 期正在开奖...";
                Label_NewLotteryOpenTime1.Content = "0";
                Label_NewLotteryOpenTime2.Content = "0";
                Label_NewLotteryOpenTime3.Content = "0";
                Label_NewLotteryOpenTime4.Content = "0";
                Label_NewLotteryOpenTime5.Content = "0";
                Label_NewLotteryOpenTime6.Content = "0";
            }
        }

        /// <summary>
        /// Pages are only hidden or shown, never removed, so each keeps its state and its
        /// NeedUpdate flag; showing a page also refreshes it if it is flagged.
        /// </summary>
        private void ShowPage(UIElement page)
        {  
            foreach (UIElement item in Panel_Content.Children)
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

            _currentPage = page as IPage;
            UpdateCurrentPageData();
        }

        /// <summary>
        /// The IPage entry point. It clears the window's flag and redraws from the session's
        /// current run info, using the remaining time from GetNextPeriodTime.
        /// </summary>
        public void UpdateData()
        {    
            this.NeedUpdate = false;

            //刷新界面最新时间的数据
            UpdateData(CoreApp.CurApp.CurSession.CurrentLotteryRunInfo, CoreApp.CurApp.CurSession.CurrentLotteryRunInfo.GetNextPeriodTime());

        }

        public void UpdateData(LotteryRunInfo lr, TimeSpan? remainingTime)
        {
            LoadLotteryRunInfo(lr, remainingTime);

            UpdateCurrentPageData();
        }

        /// <summary>
        /// The current page and _oj_qf reload only when their NeedUpdate is set, so clock ticks
        /// without a new draw leave their data alone.
        /// </summary>
        private void UpdateCurrentPageData()
        {
            if (_currentPage != null && _currentPage.NeedUpdate)
            {
                 _currentPage.UpdateData();
            }
            if (_oj_qf != null && _oj_qf.NeedUpdate)
            {
                //加载群发数据
                _oj_qf.UpdateData();
            }
        }



        /// <summary>
        /// Each nav handler follows the same pattern: create the page on its first check, add it to
        /// Panel_Content, then ShowPage. This one also creates _oj_qf after ShowPage.
        /// </summary>
        private void RadioButton_JHZH_Checked(object sender, RoutedEventArgs e)
        {
            if (_jhzhPage == null)
            {
                _jhzhPage = new JHZHPage();
                Panel_Content.Children.Add(_jhzhPage);
            }

            ShowPage(_jhzhPage);

            //必须在页面的数据加载后，才加载群发数据，否则无法成功加载一星趋势图
            if (_oj_qf == null)
            {
                _oj_qf = new OJ_QF();
                Grid_QunFa.Children.Add(_oj_qf);
            }
        }

        private void RadioButton_SJFX_Checked(object sender, RoutedEventArgs e)
        {
            if (_sjfxPage == null)
            {
                _sjfxPage = new SJFXPage();
                Panel_Content.Children.Add(_sjfxPage);
            }

            ShowPage(_sjfxPage);
        }

        private void RadioButton_SSZH_Checked(object sender, RoutedEventArgs e)
        {
            if (_sszhPage == null)
            {
                _sszhPage = new SSZHPage();
                Panel_Content.Children.Add(_sszhPage);
            }

            ShowPage(_sszhPage);
        }

        private void RadioButton_LSKJ_Checked(object sender, RoutedEventArgs e)
        {
            if (_lskjPage == null)
            {
                _lskjPage = new LSKJPage();
                Panel_Content.Children.Add(_lskjPage);
            }

            ShowPage(_lskjPage);
        }

        private void RadioButton_BTGJ_Checked(object sender, RoutedEventArgs e)
        {
            if (_btgjPage == null)
            {
                _btgjPage = new BTGJPage();
                Panel_Content.Children.Add(_btgjPage);
            }

            ShowPage(_btgjPage);
        }


        private void ImageButton_ChangingOver_Click(object sender, RoutedEventArgs e)
        {
            // LoginAgain runs only when ShowServiceSelectPage returns true; otherwise the current
            // session stays as it is.
            if (CoreApp.CurApp.ShowServiceSelectPage())
            {
                //用户点击了切换时间，从当前登录到切换时间登录
               CoreApp.CurApp.LoginAgain();
            }
        }

        /// <summary>
        /// One handler serves every submenu item: Click bubbles from the child item up to
        /// MenuItem_User, and e.OriginalSource identifies which item was clicked.
        /// </summary>
        private void MenuItem_User_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == MenuItem_Logout)
            {
                CoreApp.CurApp.Logout();
            }
            else if (e.OriginalSource == MenuItem_ContactUs)
            {
                AppServices.OpenUri(new Uri(CoreApp.CurApp.CurSession.QQUrl,UriKind.Absolute));
            }
            else if (e.OriginalSource == MenuItem_AuthInfo)
            {
                var session = CoreApp.CurApp.CurSession;
                // A null AuthExpiration is shown as having no expiry date; otherwise the date is
                // formatted down to the second.
                if (session.AuthExpiration == null)
                {
                    RGBMessageBox.Show("授权类型：" + session.AuthTypeName + "    到期时间：无", "授权信息");
                }
                else
                {
                    RGBMessageBox.Show("授权类型：" + session.AuthTypeName + "    到期时间：" + session.AuthExpiration.Value.ToString("yyyy-MM-dd HH:mm:ss"), "授权信息");
                }
            }
            else if (e.OriginalSource == MenuItem_About)
            {
                AppServices.OpenUri(CoreApp.CurApp.BasicInfo.AboutUrl);
            }
            else if (e.OriginalSource == MenuItem_ChangePwd)
            {
                AppServices.OpenUri(CoreApp.CurApp.BasicInfo.ChangePwdUrl);
            }
            else if (e.OriginalSource == MenuItem_UpdateAuth)
            {
                //自动跳转支付页面
                if (CoreApp.CurApp.CurSession.AuthType > 0)
                {
                    BuyDialog.ShowUpdateDialog();
                }
                else
                {
                    BuyDialog.ShowBuyDialog();
                }
            }
            else if (MenuItem_Update == e.OriginalSource)
            { 
                //检查软件更新
                new CheckUpdateWindow().ShowDialog();
            }
        }

        /// <summary>A menu icon from the images of Resources/Images.</summary>
        static Image IconImage(string name)
        {
            return new Image { Source = new BitmapImage(new Uri("pack://application:,,,/Dortatia.Lottery.App.Main;component/Resources/Images/" + name)) };
        }

        private void MenuItem_Sound_Click(object sender, RoutedEventArgs e)
        {
            // Flips the shared DisableSound setting and keeps the icon in step with it, matching
            // the icon chosen on load.
            CoreApp.CurApp.DisableSound = !CoreApp.CurApp.DisableSound;
            if (CoreApp.CurApp.DisableSound)
            {
                MenuItem_Sound.Icon = IconImage("mute.png");
            }
            else
            {
                MenuItem_Sound.Icon = IconImage("sound.png");
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribing stops later clock ticks from calling into this closed window.
            CoreApp.CurApp.ClockEvent -= CurApp_ClockEvent;
            base.OnClosed(e);
        }

        #region 响应服务器
        /// <summary>
        /// A result Code of -1 or a data code other than 成功 leaves the service info unchanged; the
        /// names are stored only when the data is non-null.
        /// </summary>
        private void ResponseServer_GetAllNormNames(ResponseResult result)
        {
            if (result.Code == -1)
                return;

            if (result.Data.Code != ResponseCode.Success)
                return;

            if (result.Data.Data != null)
                CoreApp.CurApp.CurLotteryServiceInfo.AllNormNames = result.Data.Data;
        }

        private void ResponseServer_GetLengReOpt(ResponseResult result)
        {
            if (result.Code == -1)
                return;
            if (result.Data.Code != ResponseCode.Success)
                return;

            // LengReAllDataCount is set only while it is null, so later responses are ignored once
            // it holds a value; the "AllDataCount" field is read as a list split on ','.
            if (CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount == null)
            {
                //note:获取连挂遗漏期数
                CoreApp.CurApp.CurLotteryServiceInfo.LengReAllDataCount = result.Data.Data.GetIntListValue("AllDataCount", ',');
            }
        }
        #endregion

       
    }


}
