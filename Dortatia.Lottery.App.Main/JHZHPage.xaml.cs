/*
 * The plan page. It asks the server for the plans the user has chosen, with the cycle count kept in
 * the session settings, and shows each one as a PlanOutlineView. Asking for a plan's detail shows
 * it in a PlanDetailView beside the list; asking for a plan search opens FSearchWindow, whose
 * optimized plan is then shown as the detail. The buttons open the plan choice, the cycle count
 * and the plan share windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    public partial class JHZHPage : UserControl, IPage
    {
        const string SettingElementName = "JHZHPage";

        bool _isLoaded = false;
        List<LotteryPlanDetail> _plans = new List<LotteryPlanDetail>();

        public JHZHPage()
        {
            InitializeComponent();
            this.Loaded += JHZHPage_Loaded;
        }

        void JHZHPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded) return;
            _isLoaded = true;
            this.UpdateData();
        }

        public bool NeedUpdate { get; set; }

        public void UpdateData()
        {
            this.NeedUpdate = false;
            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetPlanDatas(false, this.CycleCount, new PostRequestCallBackInfo(this.ResponseServer));
        }

        ///<summary>计划周期次数；未设置时为 null，由服务器决定</summary>
        int? CycleCount
        {
            get
            {
                string value = CoreApp.CurApp.CurSession.Settings.GetValue("CycleCount", SettingElementName);
                return String.IsNullOrWhiteSpace(value) ? (int?)null : Convert.ToInt32(value);
            }
            set { CoreApp.CurApp.CurSession.Settings.SetValue("CycleCount", value, SettingElementName); }
        }

        void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success)
            {
                // With no plans on screen the refresh part offers a retry.
                if (_plans.Count == 0)
                {
                    RefreshPart.LoadRefreshPart(this.Grid_Root, this.UpdateData);
                }
                return;
            }
            _plans = result.Data.Data == null ? new List<LotteryPlanDetail>() : result.Data.Data.Select(ToPlanDetail).ToList();
            this.Panel_Plans.Children.Clear();
            foreach (LotteryPlanDetail plan in _plans.Where(x => x.PlanDatas.Count > 0))
            {
                PlanOutlineView view = new PlanOutlineView(plan) { Margin = new Thickness(4) };
                view.RequestPlanDetail += PlanView_RequestPlanDetail;
                view.RequestPlanFSearch += PlanView_RequestPlanFSearch;
                this.Panel_Plans.Children.Add(view);
            }
            this.ShowDetail(_plans.FirstOrDefault(x => x.PlanDatas.Count > 0));
        }

        static LotteryPlanDetail ToPlanDetail(JToken item)
        {
            return new LotteryPlanDetail()
            {
                PlanName = item.GetValue("PlanName"),
                DSType = item.GetIntValue("DSType", 0).Value,
                PlanCycle = item.GetIntValue("PlanCycle", 0).Value,
                DMSMCount = item.GetIntValue("DMSMCount", 0).Value,
                RightRate = item.GetValue("RightRate"),
                MaxAlwaysRight = item.GetIntValue("MaxAlwaysRight", 0).Value,
                MaxAlwaysWrong = item.GetIntValue("MaxAlwaysWrong", 0).Value,
                CurrentROrW = item.GetIntValue("CurrentROrW", 0).Value,
                RightTimes = item.GetIntListValue("RightTimes") ?? new List<int>(),
                ShowResultCount = item.GetIntValue("ShowResultCount", 0).Value,
                PlanDatas = (item["PlanDatas"] ?? new JArray()).Select(d => new LotteryPlanData()
                {
                    PlanRegion = d.GetValue("PlanRegion"),
                    GuessData = d.GetValue("GuessData"),
                    EndTermIndex = d.GetValue("EndTermIndex"),
                    EndTerm = d.GetValue("EndTerm"),
                    EndData = d.GetValue("EndData"),
                    GuessResultString = d.GetValue("GuessResultString")
                }).ToList()
            };
        }

        void ShowDetail(LotteryPlanDetail plan)
        {
            this.Grid_Detail.Children.Clear();
            if (plan == null) return;
            PlanDetailView view = new PlanDetailView(plan);
            view.RequestPlanFSearch += PlanView_RequestPlanFSearch;
            this.Grid_Detail.Children.Add(view);
        }

        void PlanView_RequestPlanDetail(object sender, ParamEventArgs e)
        {
            this.ShowDetail(_plans.FirstOrDefault(x => x.PlanName == (string)e.Param[0]));
        }

        void PlanView_RequestPlanFSearch(object sender, ParamEventArgs e)
        {
            string planName = (string)e.Param[0];
            LotteryPlanDetail plan = _plans.FirstOrDefault(x => x.PlanName == planName);
            FSearchWindow win = new FSearchWindow(planName, plan == null ? 0 : plan.PlanDatas.Count);
            win.Owner = this.FindOwnerWindow();
            if (win.ShowDialog() == true && win.NewPCData != null)
            {
                this.ShowDetail(ToPlanDetail(win.NewPCData));
            }
        }

        private void Button_SelectPlan_Click(object sender, RoutedEventArgs e)
        {
            SelectPlanWindow win = new SelectPlanWindow(_plans.Select(x => x.PlanName).ToList());
            win.Owner = this.FindOwnerWindow();
            if (win.ShowDialog() == true)
            {
                this.UpdateData();
            }
        }

        private void Button_CycleCount_Click(object sender, RoutedEventArgs e)
        {
            UpdatePlanCycleCountWindow win = new UpdatePlanCycleCountWindow(this.CycleCount ?? _plans.Select(x => x.ShowResultCount).FirstOrDefault());
            win.Owner = this.FindOwnerWindow();
            if (win.ShowDialog() == true)
            {
                this.CycleCount = win.SelectedData;
                this.UpdateData();
            }
        }

        private void Button_SharePlan_Click(object sender, RoutedEventArgs e)
        {
            PlanShareWindow win = new PlanShareWindow();
            win.Owner = this.FindOwnerWindow();
            win.ShowDialog();
        }
    }
}
