/*
 * Fetches the plan groups from the server on the first Loaded event and shows each group as a
 * heading above a row of toggle buttons, with the selected plans repeated as buttons in a separate
 * strip at the top. _buttons holds the list buttons and _selectedButtons holds the strip buttons,
 * matched to each other only by their content text. Checking a list button adds a strip button,
 * and unchecking it removes that button. Checking a strip button unchecks the matching list
 * button, which in turn removes the strip button. OK sends the selected names to the server and
 * closes the dialog only after a successful reply.
 */
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dortatia.Lottery.App
{
    public partial class SelectPlanWindow : RGBWindow
    {
        /// <summary>
        /// Stays null until the first Loaded event, where it also serves as the flag that the
        /// server request has already been made.
        /// </summary>
        List<ToggleButton> _buttons = null;
        List<ToggleButton> _selectedButtons = null;

        public SelectPlanWindow()
        {
            this.InitializeComponent();

            this.Loaded += SelectPlanWindow_Loaded;
        }


        /// <summary>
        /// Builds the strip for the given names before Loaded runs, so the list buttons created
        /// later can start checked. A null list leaves _selectedButtons null, and Loaded then
        /// creates it empty.
        /// </summary>
        public SelectPlanWindow(List<string> selectedPlan) :
            this()
        {
            if(selectedPlan == null)
            {
                return;
            }

            _selectedButtons = new List<ToggleButton>(selectedPlan.Count);

            foreach (var planName in selectedPlan)
            {
                this.AddSelectedPlan(planName);
            }
        }


        void SelectPlanWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Later Loaded events return here, so the groups are requested and built only once.
            if (_buttons != null)
                return;

            _buttons = new List<ToggleButton>();

            if(_selectedButtons == null)
            {
                _selectedButtons = new List<ToggleButton>();
            }

            
            this.ProgressIndicatorMain.IsIndicating = true;


            // Sends the "Ver" of the cached plan list, or null when nothing is cached yet.
            float? verNum=null;
            if (CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames != null)
            {
                verNum = CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames.GetFloatValue("Ver").Value;
            }

            CoreApp.CurApp.RequestServer_GetAllPlanNames(verNum, new PostRequestCallBackInfo(ResponseServer, null));
        }


        private void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            // On either failure the indicator is turned off and the list stays empty.
            if (result.Code == -1)
            {
                return;
            }

            if (result.Data.Code != Dortatia.ResponseCode.Success)
            {
                return;
            }
            

            // When the reply carries no data, the cached list is kept and displayed.
            if (result.Data.Data != null)
            {
                CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames = result.Data.Data;
            }

            // Expects a "Plans" array whose entries each carry a "Group" name and a "PlanList" of
            // plan names.
            foreach (var plan in CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames["Plans"])
            {
                TextBlock pkgNameTB = new TextBlock();
                pkgNameTB.Text = plan.GetValue("Group");

                WrapPanel vp = new WrapPanel();
                vp.Margin = new Thickness(10, 20, 10, 20);

                foreach (var lotteryItem in plan["PlanList"])
                {
                    ToggleButton tb = new ToggleButton();
                    tb.Content = lotteryItem.ToString();

                    // IsChecked is set before the Checked handler is attached, so a preselected
                    // plan does not add a second strip button.
                    if(_selectedButtons.FirstOrDefault(x=>x.Content.ToString() == lotteryItem.ToString()) != null)
                    {
                        tb.IsChecked = true;
                    }

                    tb.Checked += new RoutedEventHandler(Tbt_Checked);
                    tb.Unchecked += new RoutedEventHandler(Tbt_Unchecked);

                    vp.Children.Add(tb);

                    _buttons.Add(tb);
                }

                Panel_PlanList.Children.Add(pkgNameTB);
                Panel_PlanList.Children.Add(vp);
            }
        }


        /// <summary>
        /// Finds the strip button by name, detaches its handler, and removes it from both the list
        /// and the panel; an unmatched name does nothing.
        /// </summary>
        void Tbt_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;
            var planName = tb.Content.ToString();
            var selectedTB = _selectedButtons.FirstOrDefault(x => x.Content.ToString() == planName);
            if (selectedTB == null)
                return;

            selectedTB.Checked -= new RoutedEventHandler(Stbt_Checked);

            _selectedButtons.Remove(selectedTB);

            this.Panel_SelectedPlans.Children.Remove(selectedTB);

            this.CheckSelectedPlansEmptyState();
        }


        void Tbt_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tb = sender as ToggleButton;

            this.AddSelectedPlan(tb.Content.ToString());
        }


        private void AddSelectedPlan(string name)
        {
            ToggleButton selectedTB = new ToggleButton();
            selectedTB.Content = name;
            selectedTB.Checked += new RoutedEventHandler(Stbt_Checked);

            _selectedButtons.Add(selectedTB);
            this.Panel_SelectedPlans.Children.Add(selectedTB);

            this.CheckSelectedPlansEmptyState();
        }


        /// <summary>
        /// Turns a click on a strip button into unchecking its list button, which removes the strip
        /// button through Tbt_Unchecked. If no list button has that name, the strip button stays
        /// and only shows as checked.
        /// </summary>
        void Stbt_Checked(object sender, RoutedEventArgs e)
        {
            var tb = sender as ToggleButton;
            var planName = tb.Content.ToString();

            var unSelectedTB = _buttons.FirstOrDefault(x => x.Content.ToString() == planName);
            if (unSelectedTB != null)
            {
                unSelectedTB.IsChecked = false;
            }
        }


        /// <summary>
        /// The tip shares a grid cell with the strip, so it is shown only while no strip buttons
        /// remain.
        /// </summary>
        private void CheckSelectedPlansEmptyState()
        {
            if (this.Panel_SelectedPlans.Children.Count == 0)
            {
                this.TextBlock_EmptyTip.Visibility = Visibility.Visible;
            }
            else
            {
                this.TextBlock_EmptyTip.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Requires at least one selection and sends the names in strip order while the indicator
        /// runs.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            if(_selectedButtons == null || _selectedButtons.Count == 0)
            {
                CoreApp.CurApp.ShowMessage("请选择至少一个计划。", "提示");
                return;
            }


            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanList(_selectedButtons.Select(x => x.Content.ToString()).ToList(), new PostRequestCallBackInfo(ResponseServer_UpdatePlanList, null));
            
        }

        void ResponseServer_UpdatePlanList(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            // On failure the dialog stays open, so the user can press OK again.
            if (result.Code == -1 || result.Data.Code != Dortatia.ResponseCode.Success)
            {
                return;
            }

            this.DialogResult = true;
        }
        

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


    }
}
