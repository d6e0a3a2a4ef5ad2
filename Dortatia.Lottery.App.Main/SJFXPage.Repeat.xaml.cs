/*
 * Shows one of four analysis pages in a tab control, creating each page the first time its tab is
 * selected and keeping it for later selections. Both the Loaded event and a tab change go through
 * InitSelectPage. On later selections it refreshes a page only if that page is flagged as stale.
 * UpdateData flags every page created so far and refreshes only the visible one at once. The
 * others refresh when their tab is next selected.
 */
using Dortatia.Lottery.App.Core;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SJFXPage.xaml 的交互逻辑
    /// </summary>
    public partial class SJFXPage : UserControl, IPage
    {
        public SJFXPage()
        {
            InitializeComponent();
            // WPF can raise Loaded more than once, for example when the control is added to the
            // visual tree again, and InitSelectPage runs on each of these.
            this.Loaded += new RoutedEventHandler(SJFXPage_Loaded);
        }

        private void SJFXPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is set on the first load only, while InitSelectPage below runs on every
            // Loaded, outside this check.
            if (!_isLoaded)
            {
                _isLoaded = true;

            }
            InitSelectPage();
        }
        #region Data
        /// <summary>
        /// These cached pages stay null until their tab is first selected, so switching back to a
        /// tab reuses the same instance and its state.
        /// </summary>
        private YLFXPage _ylfxPage;
        private LRFXPage _lrfxPage;
        private ZBYLFXPage _zbylfxPage;
        private ZBLRFXPage _zblrfxPage;
        private bool _isLoaded;
        #endregion

        #region Inteface IPage
        public bool NeedUpdate { get; set; }
        /// <summary>
        /// Marks the page itself as updated, then pushes the stale flag down to the child pages so
        /// that work is deferred for hidden tabs.
        /// </summary>
        public void UpdateData()
        {
            this.NeedUpdate = false;
            // Every tab child is cast to IPage, so any page placed in a tab must implement IPage.
            foreach (RGBTabItem item in RGBTabControl_Main.Items)
            {
                if (item.Child != null)
                {
                    (item.Child as IPage).NeedUpdate = true;
                }
            }
            // Only the visible tab is refreshed now; the rest wait for InitSelectPage when the
            // user switches to them.
            if (RGBTabControl_Main.SelectedItem != null)
            {
                (RGBTabControl_Main.SelectedItem.Child as IPage).UpdateData();
            }

        }
        #endregion

        private void RGBTabControl_SelectedItemChanged(object sender, ValueChangedEventArgs e)
        {
            InitSelectPage();
        }


        private void InitSelectPage()
        {
            // No selection means there is nothing to create or refresh.
            RGBTabItem selectTabItem = RGBTabControl_Main.SelectedItem;
            if (selectTabItem == null)
            {
                return;
            }
            if (selectTabItem == RGBTabItem_YLFX)
            {
                // On first selection the page is created and attached without an UpdateData call;
                // on later selections UpdateData runs only when NeedUpdate was set, for example by
                // this page's UpdateData.
                if (_ylfxPage == null)
                {
                    _ylfxPage = new YLFXPage();
                    selectTabItem.Child = _ylfxPage;
                }
                else if (_ylfxPage.NeedUpdate)
                {
                    _ylfxPage.UpdateData();
                }
            }
            else if (selectTabItem == RGBTabItem_LRFX)
            {
                if (_lrfxPage == null)
                {
                    _lrfxPage = new LRFXPage();
                    selectTabItem.Child = _lrfxPage;
                }
                else if (_lrfxPage.NeedUpdate)
                {
                    _lrfxPage.UpdateData();
                }
            }
            else if (selectTabItem == RGBTabItem_ZBYLFX)
            {
                if (_zbylfxPage == null)
                {
                    _zbylfxPage = new ZBYLFXPage();
                    selectTabItem.Child = _zbylfxPage;
                }
                else if (_zbylfxPage.NeedUpdate)
                {
                    _zbylfxPage.UpdateData();
                }
            }
            else if (selectTabItem == RGBTabItem_ZBLRFX)
            {
                if (_zblrfxPage == null)
                {
                    _zblrfxPage = new ZBLRFXPage();
                    selectTabItem.Child = _zblrfxPage;
                }
                else if (_zblrfxPage.NeedUpdate)
                {
                    _zblrfxPage.UpdateData();
                }
            }
        }
    }
}
