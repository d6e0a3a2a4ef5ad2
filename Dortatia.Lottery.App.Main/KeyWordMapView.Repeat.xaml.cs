/*
 * Edits one keyword and replacement pair as a row in a list whose owner handles reordering and
 * removal. The control never moves or deletes itself. Its three buttons only raise OnAskMoveUp,
 * OnAskMoveDown or OnAskDelete with the control as sender. IsFirstItem and IsLastItem hide the
 * move button that would have nowhere to go at either end of the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// KeyWordMapView.xaml 的交互逻辑
    /// </summary>
    public partial class KeyWordMapView : UserControl
    {
        private bool _isLastItem;
        private bool _isFirstItem;

        public KeyWordMapView()
        {
            InitializeComponent();
        }

        public KeyWordMapView(string keyWord, string replaceWord)
            : this()
        {
            KeyWord = keyWord;
            ReplaceWord = replaceWord;
        }

        // 摘要:
        //     删除项
        public event EventHandler OnAskDelete;
        // 摘要:
        //     向上移动项
        public event EventHandler OnAskMoveUp;
        // 摘要:
        //     向下移动项
        public event EventHandler OnAskMoveDown;


        /// <summary>
        /// KeyWord and ReplaceWord keep no field of their own and read and write the editor text
        /// directly, so the value is whatever the user has typed.
        /// </summary>
        public string KeyWord
        {
            get { return TextEditor_KeyWord.Text; }             
            set { TextEditor_KeyWord.Text = value; }           
        }

        public string ReplaceWord
        {
            get { return TextEditor_ReplaceWord.Text; }            
            set { TextEditor_ReplaceWord.Text = value; }
        }

        public bool IsLastItem
        {
            get { return _isLastItem; }
            // Hidden rather than Collapsed keeps the button's layout space, so rows line up
            // whether or not the move button shows.
            set { _isLastItem = value; Button_MoveDown.Visibility = value ? Visibility.Hidden : Visibility.Visible; }
        }

        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set { _isFirstItem = value; Button_MoveUp.Visibility = value ? Visibility.Hidden : Visibility.Visible; }
        }

        public void FocusKeyWordEdtor()
        {
            TextEditor_KeyWord.Focus();                
        }

        public void FocusReplaceWordEdtor()
        {
            TextEditor_ReplaceWord.Focus();

        }

        private void Button_MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // The null check skips the raise when no handler is attached, and the same pattern
            // guards the other two buttons.
            if (OnAskMoveUp != null)
            {
                OnAskMoveUp(this, new EventArgs());
            }
        }

        private void Button_MoveDown_Click(object sender, RoutedEventArgs e)
        {
            if (OnAskMoveDown != null)
            {
                OnAskMoveDown(this, new EventArgs());
            }
        }

        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (OnAskDelete != null)
            {
                OnAskDelete(this, new EventArgs());
            }
        }
    }
}
