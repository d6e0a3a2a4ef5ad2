/*
 * Lets the user edit the keyword replacement list as an ordered stack of KeyWordMapView rows. The
 * rows are built from the session's PlanQunFaFormatManager.KeyWordMap when the window loads. Each
 * row raises delete and move requests, and this window handles them by rearranging Panel_Content.
 * OK reads the rows back in panel order into a new read-only KeyWordMap. Cancel leaves the stored
 * map as it was, and so does any failed check, because the map is written only after every row
 * passes validation.
 */
using Dortatia;
using ZalvaNex.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 替换关键词列表编辑窗口
    /// </summary>
    public partial class KeyWordMapEditWindow : RGBWindow
    {
        public KeyWordMapEditWindow()
        {
            this.InitializeComponent();
            this.Loaded += KeyWordMapEditWindow_Loaded;
        }

        void KeyWordMapEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (KeyValueData<string, string> kw in CoreApp.CurApp.CurSession.PlanQunFaFormatManager.KeyWordMap)
            {
                KeyWordMapView view = new KeyWordMapView(kw.Key, kw.Value);
                view.OnAskDelete += View_OnAskDelete;
                view.OnAskMoveUp += View_OnAskMoveUp;
                view.OnAskMoveDown += View_OnAskMoveDown;
                this.Panel_Content.Children.Add(view);
            }
            // Hidden rather than Collapsed, so the tip keeps its layout space either way; it shows
            // only when the stored map had no entries.
            this.TextBlock_EmptyTip.Visibility = this.Panel_Content.Children.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private void View_OnAskMoveDown(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            int index = this.Panel_Content.Children.IndexOf(view);
            // The last row cannot move down. Removing the row first shifts later rows up, so index
            // + 1 is the slot just after the row that followed. With three rows, moving index 1
            // leaves two, then inserts at 2, making it last.
            if (index != -1 && index != this.Panel_Content.Children.Count - 1)
            {
                this.Panel_Content.Children.Remove(view);
                this.Panel_Content.Children.Insert(index + 1, view);
            }
        }

        private void View_OnAskMoveUp(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            int index = this.Panel_Content.Children.IndexOf(view);
            // The first row cannot move up; a sender not found in the panel gives -1 and is
            // ignored by both move handlers.
            if (index != -1 && index != 0)
            {
                this.Panel_Content.Children.Remove(view);
                this.Panel_Content.Children.Insert(index - 1, view);
            }
        }

        private void View_OnAskDelete(object sender, EventArgs e)
        {
            UIElement view = sender as UIElement;
            this.Panel_Content.Children.Remove(view);
            this.TextBlock_EmptyTip.Visibility = this.Panel_Content.Children.Count == 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private void MenuItem_Add_Click(object sender, RoutedEventArgs e)
        {
            KeyWordMapView view = new KeyWordMapView();
            view.OnAskDelete += View_OnAskDelete;
            view.OnAskMoveUp += View_OnAskMoveUp;
            view.OnAskMoveDown += View_OnAskMoveDown;
            this.Panel_Content.Children.Add(view);
            // A new row starts with empty fields, which OK rejects until both are filled.
            this.TextBlock_EmptyTip.Visibility = Visibility.Hidden;
        }

        private void Button_OK_Click(object sender, RoutedEventArgs e)
        {
            List<KeyValueData<string, string>> list = new List<KeyValueData<string, string>>();
            foreach (KeyWordMapView view in this.Panel_Content.Children)
            {
                // Rows are checked in panel order and the first empty field stops the save with
                // nothing written to KeyWordMap; duplicate keywords are not checked.
                if (String.IsNullOrEmpty(view.KeyWord))
                {
                    MessageToolTip.Show("关键字不能为空", 2000);
                    view.FocusKeyWordEdtor();
                    return;
                }
                if (String.IsNullOrEmpty(view.ReplaceWord))
                {
                    MessageToolTip.Show("替换内容不能为空", 2000);
                    view.FocusReplaceWordEdtor();
                    return;
                }
                list.Add(new KeyValueData<string, string>(view.KeyWord, view.ReplaceWord));
            }
            // Panel order becomes the stored order of the pairs; an empty panel stores an empty
            // collection.
            CoreApp.CurApp.CurSession.PlanQunFaFormatManager.KeyWordMap=new System.Collections.ObjectModel.ReadOnlyCollection<KeyValueData<string, string>>(list);
            this.DialogResult = true;
        }

        private void Button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
