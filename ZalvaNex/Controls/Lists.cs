using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Dortatia;

namespace ZalvaNex.Controls
{
    public class RGBTabControl : TabControl
    {
        public new RGBTabItem SelectedItem
        {
            get { return base.SelectedItem as RGBTabItem; }
        }

        ///<summary>选中的标签页改变</summary>
        public event EventHandler<ValueChangedEventArgs> SelectedItemChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (e.OriginalSource == this && SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new ValueChangedEventArgs(e.AddedItems.Count > 0 ? e.AddedItems[0] : null, e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null));
            }
        }
    }

    public class RGBTabItem : TabItem
    {
        ///<summary>标签页的内容元素</summary>
        public UIElement Child
        {
            get { return this.Content as UIElement; }
            set { this.Content = value; }
        }
    }

    public class RGBTreeView : TreeView
    {
    }

    public class RGBTreeViewItem : TreeViewItem
    {
    }

    public class RGBDataGrid : DataGrid
    {
    }

    ///<summary>下拉框；IListItemModel 项显示其 Header，并带执行其 Command 的按钮</summary>
    public class RGBComboBox : ComboBox
    {
        public RGBComboBox()
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetValue(ContentControl.ContentProperty, "×");
            button.SetBinding(Button.CommandProperty, new Binding("Command"));
            button.SetBinding(Button.CommandParameterProperty, new Binding());
            button.SetBinding(UIElement.VisibilityProperty, new Binding("CanExecuteCommand") { Converter = new BooleanToVisibilityConverter() });
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Header"));
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(button);
            panel.AppendChild(text);
            this.ItemTemplate = new DataTemplate { VisualTree = panel };
        }
    }
}
