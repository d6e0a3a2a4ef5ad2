/*
 * Shows one combined condition set as a card: its name, its combination type as text, and one
 * SSDataView per condition in Panel_Data. Updade fills all of this from an SSDataComb and runs
 * again whenever the edit window reports a changed set. Editing first reads back which buttons are
 * checked in each SSDataView through the visual tree and stores those positions in the matching
 * SSDataList entry. Only then does it open SSCombWindow on that comb. Deleting removes the card
 * from its WrapPanel and deletes the stored entry by the displayed name.
 */
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using System.Windows.Media;
using System.Windows.Media.Animation;




namespace Dortatia.Lottery.App.UC
{
    /// <summary>
    /// SSCombDataView.xaml 的交互逻辑
    /// </summary>
    public partial class SSCombDataView : UserControl
    {
        /// <summary>
        /// The comb shown by the card; Updade replaces it, and the edit button updates its entries
        /// in place.
        /// </summary>
        public SSDataComb _ssDataComb = null;

        public SSCombDataView() : base()
        {
            InitializeComponent();
        }

        public SSCombDataView(SSDataComb comb) : this()
        {
            Updade(comb);
        }

        /// <summary>
        /// 点击 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_k_Click(object sender, RoutedEventArgs e)
        {
            if (_ssDataComb != null)
            {
                _ssDataComb.IsHave = true;
  
                List<int> selectitem = new List<int>();
                int _index = 0;
                // Views are matched to SSDataList by position, so the i-th view found updates the
                // i-th entry; one more view than the list holds makes the indexer throw.
                foreach (SSDataView t in this.GetChildObjects<SSDataView>(Panel_Data))
                {
                        selectitem = new List<int>();
                        if (t != null)
                        {
                            WrapPanel Panel_SSData = this.GetChildObjects<WrapPanel>(t).FirstOrDefault();
                            if (Panel_SSData != null)
                            {
                                int index = 0;
                                // index counts every toggle button in the view, checked or not, so
                                // it is the button's position. The stored values are these
                                // zero-based positions, not the shown numbers: ticking the third
                                // and fifth buttons stores 2 and 4.
                                foreach (ToggleButton item in this.GetChildObjects<ToggleButton>(Panel_SSData))
                                {
                                    if (item != null && item.Content != null)
                                    {
                                        if (item.IsChecked != null && item.IsChecked == true)
                                        {
                                            selectitem.Add(index);
                                        }
                                    }
                                    index++;
                                }
                            }
                        }
                        _ssDataComb.SSDataList[_index].IsShowDelete = true;
                        _ssDataComb.SSDataList[_index].SelectedNumber = selectitem;
                        _index++;
                }


                SSCombWindow combWindow = new SSCombWindow(_ssDataComb);
                // A new window and a new subscription are made on each click, and the window's
                // result rebuilds this card.
                combWindow.OnAddCombMent += _SSCombWindow_OnAddCombMent;
                combWindow.Show();


            }
        }
        private void _SSCombWindow_OnAddCombMent(object sender, SSCombEventArgs e)
        {
            // A null set leaves the card unchanged.
            if (e.SS != null)
            {
                Updade(e.SS);
            }

        }


        /// <summary>
        /// 点击删除
        /// </summary>
        private void Button_d_Click(object sender, RoutedEventArgs e)
        {
            Select_UserControl.Visibility = Visibility.Collapsed;
            // The visual parent is used, and the card is removed from it only when that parent is
            // a WrapPanel; the stored entry is deleted by name in either case.
            var parents = VisualTreeHelper.GetParent(Select_UserControl);
            if (parents is WrapPanel)
            {
                (parents as WrapPanel).Children.Remove(Select_UserControl);

            }
            JsonHelper.DeleteByName(Select_UserControl.TextBlock_SSCombName.Text);
        }

        private void Button_Delete_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving restores the XAML colours: red outline and red text on white.
            var brushText = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            var brushWhite = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            Button_Delete.BorderBrush = brushText;
            Button_d.Foreground = brushText;
            Button_Delete.Background = brushWhite;
        }


        private void Button_Delete_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var brushText = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            var brushWhite = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            // Hovering inverts the delete button to white text on a red fill.
            Button_Delete.Background = brushText;
            Button_d.Foreground = brushWhite;
        }

        private void Button_Tip_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var brushText = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
            Button_Tip.BorderBrush = brushText;
            Button_k.Foreground = brushText;
        }

        private void Button_Tip_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the XAML grey border and black text.
            var brushText = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
            var brushBlack = new SolidColorBrush(Color.FromArgb(255,0,0,0));
            Button_Tip.BorderBrush = brushText;
            Button_k.Foreground = brushBlack;
        }



        private void Updade(SSDataComb comb)
        {
            _ssDataComb = new SSDataComb();
            Panel_Data.Children.Clear();
            _ssDataComb = comb;
            this.TextBlock_SSCombName.Text = comb.CombName;
            // Type codes map to labels: 1 means all hold at once, 2 at least one holds, 4 only one
            // holds and 3 not all hold at once; any other code reads as none selected.
            this.TextBlock_Type.Text = comb.CombType == 1 ? "同时成立" : comb.CombType == 2 ? "至少成立一个" : comb.CombType == 4 ? "只成立一个" : comb.CombType == 3 ? "不同时成立" : "没有选择";
            foreach (var SSData in comb.SSDataList)
            {

                SSDataView t = new SSDataView(SSData );
                // The negative left margin pulls each view one pixel left so neighbouring borders
                // overlap.
                t.Margin = new Thickness(-1, 0, 0, 1);
                Panel_Data.Children.Add(t);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first and returns every descendant of type T in visual
        /// order, including matches nested inside other matches; obj itself is not checked.
        /// Elements that are not yet in the visual tree report no children, so nothing is found
        /// under them.
        /// </summary>
        public List<T> GetChildObjects<T>(DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child));
            }
            return childList;
        }

        private void Select_UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var brushText = new SolidColorBrush(Color.FromArgb(255, 184, 184, 184));
            // Hovering darkens the card border, and leaving restores the XAML colour.
            Select_UserControl.BorderBrush = brushText;
        }

        private void Select_UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var brushWhite = new SolidColorBrush(Color.FromArgb(255, 222, 222, 222));
            Select_UserControl.BorderBrush = brushWhite;
        }
    }
}
