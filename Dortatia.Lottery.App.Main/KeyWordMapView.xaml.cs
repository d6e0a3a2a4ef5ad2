/*
 * Edits one keyword-to-replacement pair in two text editors and asks its parent, through events,
 * to delete it or move it up or down. The view keeps no copy of the text: KeyWord and ReplaceWord
 * read and write the editors directly. The parent sets IsFirstItem and IsLastItem to hide the move
 * buttons that have no effect at the ends of the list.
 */
namespace Dortatia.Lottery.App
{

    using System;
    using System.Windows;
    using System.Windows.Controls;

    using ZalvaNex.Controls;

    public partial class KeyWordMapView : UserControl
    {

        bool _isLastItem;
        bool _isFirstItem;

        public KeyWordMapView()
        {
            this.InitializeComponent();
        }

        public KeyWordMapView(string keyWord, string replaceWord)
            : this()
        {
            this.KeyWord = keyWord;
            this.ReplaceWord = replaceWord;
        }

        public event EventHandler OnAskDelete;
        public event EventHandler OnAskMoveUp;
        public event EventHandler OnAskMoveDown;

        public string KeyWord
        {
            get { return this.TextEditor_KeyWord.Text; }
            set { this.TextEditor_KeyWord.Text = value; }
        }

        public string ReplaceWord
        {
            get { return this.TextEditor_ReplaceWord.Text; }
            set { this.TextEditor_ReplaceWord.Text = value; }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the button's space, so rows stay aligned whether or
        /// not they can move.
        /// </summary>
        public bool IsLastItem
        {
            get { return _isLastItem; }
            set
            {
                _isLastItem = value;
                this.Button_MoveDown.Visibility = value ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set
            {
                _isFirstItem = value;
                this.Button_MoveUp.Visibility = value ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public void FocusKeyWordEdtor()
        {
            TextEditor_KeyWord.Focus();
        }

        public void FocusReplaceWordEdtor()
        {
            TextEditor_ReplaceWord.Focus();
        }

        /// <summary>
        /// Each button only raises its event, with this view as sender. With no subscriber a click
        /// does nothing, and the actual reorder or removal is left to the handler.
        /// </summary>
        private void Button_MoveUp_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAskMoveUp != null)
            {
                this.OnAskMoveUp(this, new EventArgs());
            }
        }

        private void Button_MoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAskMoveDown != null)
            {
                this.OnAskMoveDown(this, new EventArgs());
            }
        }

        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAskDelete != null)
            {
                this.OnAskDelete(this, new EventArgs());
            }
        }
    }
}
