/*
 * Edits one named group as a row. The name lives in the text editor, and the move-up, move-down
 * and delete buttons do nothing themselves: they raise events so a hosting list can reorder or
 * remove the row. The host sets IsFirstItem and IsLastItem to hide the move buttons that would run
 * off either end.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dortatia.Lottery.App
{
	public partial class QunEditView : UserControl
	{
		public QunEditView()
		{
			this.InitializeComponent();
		}
		
		public QunEditView(string qunName) : this()
		{
			// A null name leaves whatever the editor already shows.
			if (qunName != null) QunName = qunName;
		}

		public event EventHandler OnAskDelete;
		public event EventHandler OnAskMoveUp;
		public event EventHandler OnAskMoveDown;

		public string QunName
		{
			get { return this.TextEditor_QunName.Text; }
			set { this.TextEditor_QunName.Text = value; }
		}

		private bool _isLastItem;
		public bool IsLastItem
		{
			get { return this._isLastItem; }
			set
			{
				this._isLastItem = value;
				// Hidden rather than Collapsed keeps the button's layout space, so the row layout
				// does not shift when an end button disappears.
				this.Button_MoveDown.Visibility = value ? Visibility.Hidden : Visibility.Visible;
			}
		}

		private bool _isFirstItem;
		public bool IsFirstItem
		{
			get { return this._isFirstItem; }
			set
			{
				this._isFirstItem = value;
				this.Button_MoveUp.Visibility = value ? Visibility.Hidden : Visibility.Visible;
			}
		}

		public void FocusQunNameEdtor()
		{
			this.TextEditor_QunName.Focus();
		}

		void Button_MoveUp_Click(object sender, RoutedEventArgs e)
		{
			if (OnAskMoveUp != null) OnAskMoveUp(this, new EventArgs());
		}

		void Button_MoveDown_Click(object sender, RoutedEventArgs e)
		{
			if (OnAskMoveDown != null) OnAskMoveDown(this, new EventArgs());
		}

		void Button_Delete_Click(object sender, RoutedEventArgs e)
		{
			if (OnAskDelete != null) OnAskDelete(this, new EventArgs());
		}


	}
}
