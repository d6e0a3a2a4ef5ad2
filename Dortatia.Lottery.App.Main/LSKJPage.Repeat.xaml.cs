/*
 * Loads one page of draw records from the server and adds one CPDataView per record to a panel.
 * Each request carries its page number as user state. _page changes only when a reply with data
 * arrives. On any failure the page controller is set back to _page.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace Dortatia.Lottery.App
{
    /// <summary>
    /// LSKJPage.xaml 的交互逻辑
    /// </summary>
    public partial class LSKJPage : UserControl, IPage
    {
        private List<CPData> _cpDataCollection;
        /// <summary>
        /// Last page whose data was shown; also the page reloaded by the public UpdateData.
        /// </summary>
        private int _page = 1;
        private bool _isLoaded = false;
        public LSKJPage()
        {
            InitializeComponent();
            this.Loaded+=new RoutedEventHandler(LSKJPage_Loaded);
        }

        void LSKJPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first Loaded event fetches, so the page is not reloaded when it is shown
            // again.
            if (_isLoaded)
                return;
            _isLoaded = true;
            UpdateData();
        }

        public bool NeedUpdate
        {
            set;
            get;
        }

        public void UpdateData()
        {
            NeedUpdate = false;
            UpdateData(_page);
        }

        private void UpdateData(int page)
        {
            ProgressIndicatorMain.IsIndicating = true;
            // The requested page goes along as user state so ResponseServer can commit it only on
            // success.
            CoreApp.CurApp.RequestServer_GetCPDatas(page, new PostRequestCallBackInfo(ResponseServer, page));
        }

        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1)
            {
                // The refresh panel replaces the view only when nothing is shown yet; otherwise
                // the old page stays and the controller is set back to it.
                if (_cpDataCollection == null || _cpDataCollection.Count == 0)
                {
                    RefreshPart.LoadRefreshPart(Grid_Root, UpdateData);
                }
                else
                {
                    PageController_Main.CurrentPage = _page;
                }
                return;
            }
            if (result.Data.Code != ResponseCode.验证通过)
            {
                PageController_Main.CurrentPage = _page;
                return;
            }
            if (result.Data.Data != null)
            {
                _cpDataCollection = new List<CPData>();
                // _page is updated only here, once the reply holds data.
                _page = (int)result.UserState;
                foreach (var data in result.Data.Data)
                {
                    var cpData = new CPData();
                    cpData.ID = data.GetValue("ID", null);
                    cpData.Data = data.GetStringListValue("Data", ',');
                    cpData.CreateTime = data.GetValue("CreateTime", null);
                    _cpDataCollection.Add(cpData);
                }
                ShowView();

            }
            else
            {
                // A reply with no data is handled like a failure and rolls the controller back.
                PageController_Main.CurrentPage = _page;
            }
        }

        private void ShowView()
        {
            Panel_Data.Children.Clear();
            if (_cpDataCollection == null || _cpDataCollection.Count == 0)
                return;
            foreach (var data in _cpDataCollection)
            {
                var view = new CPDataView(data);
                Panel_Data.Children.Add(view);
            }
            // Each new page starts scrolled to the top.
            ScrollViewer_Data.ScrollToHome();
        }

        private void PageController_Main_PageChanged(object sender, ZalvaNex.Controls.PageChangedEventArgs e)
        {
            // Ignores the echo from rolling the controller back to _page and any page below 1;
            // there is no upper bound check here.
            if (e.NewPage == _page)
                return;
            if (e.NewPage < 1)
                return;
            UpdateData(e.NewPage);
        }
    }
}
