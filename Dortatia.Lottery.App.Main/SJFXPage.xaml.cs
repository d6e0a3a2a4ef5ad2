/*
 * Hosts four analysis views in tabs, creating each view the first time its tab is selected and
 * keeping it for reuse. UpdateData marks every created view stale and refreshes the selected one
 * at once. The others refresh when InitSelectPage, run on Loaded and on every tab change, finds
 * their NeedUpdate flag set.
 */
using ZalvaNex.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    public partial class SJFXPage : UserControl, IPage
    {
        /// <summary>
        /// Each view stays null until its tab is first shown, then is kept as that tab's Child.
        /// </summary>
        YLFXPage _ylfxPage = null;
        LRFXPage _lrfxPage = null;
        ZBYLFXPage _zbylfxPage = null;
        ZBLRFXPage _zblrfxPage = null;
        #region IPage 成员

        /// <summary>
        /// Cleared at the start of UpdateData; nothing in this class sets it to true.
        /// </summary>
        public bool NeedUpdate { get; set; }

        public void UpdateData()
        {
            this.NeedUpdate = false;
            // Tabs not yet shown have no Child and are skipped; their view is created on first
            // selection.
            foreach (RGBTabItem item in this.RGBTabControl_Main.Items)
            {
                if (item.Child != null)
                {
                    (item.Child as IPage).NeedUpdate = true;
                }
            }
            // Example: with the YLFX tab selected and the LRFX view already created, both are
            // flagged, YLFX is updated here, and LRFX is updated when next selected.
            if (this.RGBTabControl_Main.SelectedItem != null)
            {
                (this.RGBTabControl_Main.SelectedItem.Child as IPage).UpdateData();
            }
        }

        #endregion

        bool _isLoaded = false;
        public SJFXPage()
        {
            InitializeComponent();
            this.Loaded += SJFXPage_Loaded;
        }
        void SJFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoaded)
            {
                _isLoaded = true;
            }
            // Runs on every Loaded event, so returning to this page refreshes the visible tab if
            // it was flagged.
            this.InitSelectPage();
        }

        void InitSelectPage()
        {
            var tabItem = this.RGBTabControl_Main.SelectedItem;
            if (tabItem == null)
            {
                return;
            }
            // Tabs are matched by reference to the named items; any other item does nothing.
            if (tabItem == this.RGBTabItem_YLFX)
            {
                if (_ylfxPage == null)
                {
                    // A newly created view is not sent UpdateData here; only an existing view with
                    // NeedUpdate set is.
                    _ylfxPage = new YLFXPage();
                    tabItem.Child = _ylfxPage;
                }
                else
                {
                    if (_ylfxPage.NeedUpdate)
                    {
                        _ylfxPage.UpdateData();
                    }
                }
            }
            else if (tabItem == this.RGBTabItem_LRFX)
            {
                if (_lrfxPage == null)
                {
                    _lrfxPage = new LRFXPage();
                    tabItem.Child = _lrfxPage;
                }
                else
                {
                    if (_lrfxPage.NeedUpdate)
                    {
                        _lrfxPage.UpdateData();
                    }
                }
            }
            else if (tabItem == this.RGBTabItem_ZBYLFX)
            {
                if (_zbylfxPage == null)
                {
                    _zbylfxPage = new ZBYLFXPage();
                    tabItem.Child = _zbylfxPage;
                }
                else
                {
                    if (_zbylfxPage.NeedUpdate)
                    {
                        _zbylfxPage.UpdateData();
                    }
                }
            }
            else if (tabItem == this.RGBTabItem_ZBLRFX)
            {
                if (_zblrfxPage == null)
                {
                    _zblrfxPage = new ZBLRFXPage();
                    tabItem.Child = _zblrfxPage;
                }
                else
                {
                    if (_zblrfxPage.NeedUpdate)
                    {
                        _zblrfxPage.UpdateData();
                    }
                }
            }
        }

        private void RGBTabControl_SelectedItemChanged(object sender, ValueChangedEventArgs e)
        {
            this.InitSelectPage();
        }
    }
}
