/*
 * A dialog for choosing plans. It lists all plans by group as toggle buttons and mirrors each
 * checked plan as a removable button in a separate "selected" panel. Plan names come from the
 * server on first load, and a cached copy on CoreApp is sent with its "Ver" value and reused when
 * the server returns no data. The two button lists are kept in step by matching on button text:
 * checking a plan button adds a selected button, and checking a selected button unchecks the plan
 * button, which in turn removes the selected one. OK sends the selected names to the server and
 * closes only when the server reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// SelectPlanWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectPlanWindow : RGBWindow
    {
        /// <summary>
        /// Every plan toggle built from the server list, used to find a plan by name when a
        /// selected button is clicked.
        /// </summary>
        private List<ToggleButton> _buttons;

        /// <summary>
        /// The buttons shown in the selected panel, in the order they were added. Their text is
        /// what OK sends.
        /// </summary>
        private List<ToggleButton> _selectedButtons;

        public SelectPlanWindow()
        {
            this.InitializeComponent();
            this.Loaded += SelectPlanWindow_Loaded;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the panels exist before the preset names
        /// are added as selected buttons. A null list leaves _selectedButtons unset for Loaded to
        /// create.
        /// </summary>
        public SelectPlanWindow(List<String> selectedPlan)
            : this()
        {
            if (selectedPlan == null)
            {
                return;
            }
            _selectedButtons = new List<ToggleButton>(selectedPlan.Count);
            foreach (var item in selectedPlan)
            {
                AddSelectedPlan(item);
            }
        }

        /// <summary>
        /// Because _buttons is created only here, the guard makes a second Loaded event return
        /// without requesting or building the list again.
        /// </summary>
        private void SelectPlanWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_buttons != null)
            {
                return;
            }
            _buttons = new List<ToggleButton>();
            if (_selectedButtons == null)
            {
                _selectedButtons = new List<ToggleButton>();
            }
            ProgressIndicatorMain.IsIndicating = true;
            Single? ver = null;
            if (CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames != null)
            {
                // Sends the version of the cached plan list, if there is one; with no cache, null
                // is sent.
                ver = CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames.GetFloatValue("Ver");
            }
            CoreApp.CurApp.RequestServer_GetAllPlanNames(ver, new PostRequestCallBackInfo(ResponseServer));
        }

        /// <summary>
        /// Builds a heading and a wrap panel of plan toggles for each group in the "Plans" array,
        /// using the cached list whenever the response carries no data.
        /// </summary>
        private void ResponseServer(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            // A result Code of -1, or a non-success response code, ends handling with the list
            // left empty.
            if (result.Code == -1)
            {
                return;
            }
            if (result.Data.Code != Dortatia.ResponseCode.Success)
            {
                return;
            }
            if (result.Data.Data != null)
            {
                CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames = result.Data.Data;
            }
            foreach (var item in CoreApp.CurApp.CurLotteryServiceInfo.AllPlanNames["Plans"])
            {
                TextBlock gText = new TextBlock();
                gText.Text = item.GetValue("Group");
                WrapPanel plansPanel = new WrapPanel();
                plansPanel.Margin = new Thickness(10, 20, 10, 20);
                foreach (var lotteryItem in item["PlanList"])
                {
                    ToggleButton tbt = new ToggleButton();
                    tbt.Content = lotteryItem.ToString();
                    // A plan that was preset as selected starts checked. This is set before the
                    // Checked handler is attached, so no second selected button is added for it.
                    if (_selectedButtons.FirstOrDefault(x => x.Content.ToString() == lotteryItem.ToString()) != null)
                    {
                        tbt.IsChecked = true;
                    }
                    tbt.Checked += Tbt_Checked;
                    tbt.Unchecked += Tbt_Unchecked;
                    plansPanel.Children.Add(tbt);
                    _buttons.Add(tbt);
                }
                this.Panel_PlanList.Children.Add(gText);
                this.Panel_PlanList.Children.Add(plansPanel);
            }
        }

        /// <summary>
        /// When a plan toggle is unchecked, finds the first selected button with the same name,
        /// detaches it, removes it from the list and panel, and updates the empty hint.
        /// </summary>
        private void Tbt_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton tbt = sender as ToggleButton;
            string planName = tbt.Content.ToString();
            ToggleButton stbt = _selectedButtons.FirstOrDefault(x => x.Content.ToString() == planName);
            if (stbt == null)
            {
                return;
            }
            stbt.Checked -= Stbt_Checked;
            _selectedButtons.Remove(stbt);
            this.Panel_SelectedPlans.Children.Remove(stbt);
            CheckSelectedPlansEmptyState();
        }

        private void Tbt_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tbt = sender as ToggleButton;
            AddSelectedPlan(tbt.Content.ToString());
        }

        /// <summary>
        /// Creates the selected-panel button for a plan name. Its Checked event is the user's way
        /// to remove that plan.
        /// </summary>
        private void AddSelectedPlan(String name)
        {
            ToggleButton tbt = new ToggleButton();
            tbt.Content = name;
            tbt.Checked += Stbt_Checked;
            _selectedButtons.Add(tbt);
            this.Panel_SelectedPlans.Children.Add(tbt);
            CheckSelectedPlansEmptyState();
        }

        /// <summary>
        /// Unchecking the matching plan toggle fires Tbt_Unchecked, which removes this button. If
        /// no plan toggle has that name, this button simply stays in the panel in its checked
        /// state.
        /// </summary>
        private void Stbt_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton stbt = sender as ToggleButton;
            string planName = stbt.Content.ToString();
            ToggleButton tbt = _buttons.FirstOrDefault(x => x.Content.ToString() == planName);
            if (tbt != null)
            {
                tbt.IsChecked = false;
            }
        }

        /// <summary>
        /// Shows the empty hint only while the selected panel has no children.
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
        /// Requires at least one selection, then posts the selected names in the order they were
        /// selected. The window stays open until the response arrives.
        /// </summary>
        private void Button_Ok_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedButtons == null || _selectedButtons.Count == 0)
            {
                CoreApp.CurApp.ShowMessage("请选择至少一个计划。", "提示");
                return;
            }
            ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_UpdatePlanList(_selectedButtons.Select(x => x.Content.ToString()).ToList(), new PostRequestCallBackInfo(ResponseServer_UpdatePlanList));
        }

        /// <summary>
        /// On failure the dialog stays open so the user can retry or cancel, and success closes it
        /// with DialogResult true.
        /// </summary>
        private void ResponseServer_UpdatePlanList(ResponseResult result)
        {
            ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != Dortatia.ResponseCode.Success)
            {
                return;
            }
            DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
