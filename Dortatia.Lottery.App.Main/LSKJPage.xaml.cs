/*
 * Shows one page of past draw results at a time, taken from the server. Each request sends the
 * page number it wants as user state. The response handler adopts that page only when data comes
 * back, so _page always names the page on screen. After a failure, the page controller is set back
 * to that page. Each result row becomes a CPDataView in a scrolling panel.
 */
using Dortatia;
using Newtonsoft.Json.Linq;
using System;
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
        /// Loaded is raised again whenever the control re-enters the visual tree, so this flag
        /// keeps the first load from being repeated.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// The page currently shown, which is also the one the public UpdateData reloads.
        /// </summary>
        private Int32 _page = 1;

        public LSKJPage()
        {
            this.InitializeComponent();
            this.Loaded += LSKJPage_Loaded;
        }

        private void LSKJPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded) return;
            _isLoaded = true;
            this.UpdateData();
        }

        #region 页面切换行为

        public Boolean NeedUpdate { get; set; }
        
        public void UpdateData()
        {
            this.NeedUpdate = false;
            UpdateData(_page);
        }

        private void UpdateData(Int32 page)
        {
            this.ProgressIndicatorMain.IsIndicating = true;           
            // The requested page travels as user state, so ResponseServer knows which page the
            // data belongs to.
            CoreApp.CurApp.RequestServer_GetCPDatas(page, new PostRequestCallBackInfo(this.ResponseServer, page));
        }

        private void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1)
            {
                // A connection failure with nothing on screen shows the refresh part. With rows
                // already shown, those rows stay and only the page controller is reset.
                if (this._cpDataCollection == null || this._cpDataCollection.Count == 0)
                {
                    RefreshPart.LoadRefreshPart(this.Grid_Root, this.UpdateData);
                    return;
                }
                this.PageController_Main.CurrentPage = this._page;
                return;
            }
            if (result.Data.Code != ResponseCode.Success)
            {
                this.PageController_Main.CurrentPage = this._page;
                return;
            }
            if (result.Data.Data != null)
            {
                this._cpDataCollection = new List<CPData>();
                // _page changes only here, after data for the requested page has arrived.
                this._page = (Int32)result.UserState;
                foreach (JToken item in result.Data.Data)
                {
                    CPData cpdata = new CPData();
                    cpdata.ID = item.GetValue("ID", null);
                    cpdata.Data = item.GetStringListValue("Data",',');
                    cpdata.CreateTime = item.GetValue("CreateTime", null);
                    this._cpDataCollection.Add(cpdata);
                }
                this.ShowView();
            }
            else
            {
                this.PageController_Main.CurrentPage = this._page;
            }
        }

        #endregion

        private void ShowView()
        {
            this.Panel_Data.Children.Clear();
            if (this._cpDataCollection == null || this._cpDataCollection.Count == 0) return;
            foreach (CPData cpdata in _cpDataCollection)
            {
                CPDataView cpv = new CPDataView(cpdata);
                this.Panel_Data.Children.Add(cpv);
            }
            // A new page starts scrolled to its first row.
            this.ScrollViewer_Data.ScrollToHome();
        }

        private void PageController_Main_PageChanged(Object sender, ZalvaNex.Controls.PageChangedEventArgs e)
        {
            // Requests are skipped for the page already shown, and a page number below 1 puts the
            // pager back on page 1.
            if (e.NewPage == this._page)
            {
                return;
            }
            if (e.NewPage < 1)
            {
                this.PageController_Main.CurrentPage = 1;
                return;
            }
            this.UpdateData(e.NewPage);
        }
    }
}
