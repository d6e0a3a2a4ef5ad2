/*
 * Edits one group entry inside a reorderable list. The control owns only the name text and the
 * visibility of its move buttons. Moving and deleting are left to the owner through the
 * OnAskMoveUp, OnAskMoveDown and OnAskDelete events, and the owner must keep IsFirstItem and
 * IsLastItem up to date after each reorder.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 群编辑视图
    /// </summary>
    public partial class QunEditView : UserControl
    {
        public QunEditView()
        {
            InitializeComponent();
        }


        public QunEditView(string qunName)
            :this()
        {
            // A null name leaves the editor's text as it is.
            if (qunName != null)
            {
                QunName = qunName;
            }          
        }

        /// <summary>群名称</summary>
        public string QunName
        {
            get { return TextEditor_QunName.Text; }
            set { TextEditor_QunName.Text = value; }
        }

        bool _isLastItem = false;
        /// <summary>是否是最后一项</summary>
        public bool IsLastItem
        {
            get { return _isLastItem; }
            set 
            { 
                _isLastItem = value;
                // Hidden rather than Collapsed keeps the button's layout space, so rows line up
                // whether or not they can move.
                Button_MoveDown.Visibility = value ? Visibility.Hidden : Visibility.Visible; 
            }
        }

        bool _isFirstItem = false;
        /// <summary>是否是第一项</summary>
        public bool IsFirstItem
        {
            get { return _isFirstItem; }
            set
            {
                _isFirstItem = value;
                Button_MoveUp.Visibility = value ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>请求删除</summary>
        public event EventHandler OnAskDelete;

        /// <summary>请求上移</summary>
        public event EventHandler OnAskMoveUp;

        /// <summary>请求下移</summary>
        public event EventHandler OnAskMoveDown;

        /// <summary>
        /// Lets the owner focus the name editor, for example right after a new entry has been
        /// added.
        /// </summary>
        public void FocusQunNameEdtor()
        {
            TextEditor_QunName.Focus();
        }

        private void Button_MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // Each button copies its delegate to a local before the null check and sends a new
            // EventArgs. The owner uses the sender to tell which entry asked.
            var handle = OnAskMoveUp;

            if (handle != null)
            {
                handle(this, new EventArgs());
            }
        }

        private void Button_MoveDown_Click(object sender, RoutedEventArgs e)
        {
            var handle = OnAskMoveDown;

            if (handle != null)
            {
                handle(this, new EventArgs());
            }
        }

        private void Button_Delete_Click(object sender, RoutedEventArgs e)
        {
            var handle = OnAskDelete;

            if (handle != null)
            {
                handle(this, new EventArgs());
            }
        }

    }
}
