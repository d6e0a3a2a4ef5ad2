/*
 * Shows a set of generated number groups as one block of text in a read-only rich text box and
 * lets the user copy that text to the clipboard. The constructor passes the result data to Loaded.
 * Loaded sets the title from the group count, lays the groups out in rows whose size depends on
 * lengh, and stores the finished text both in the paragraph and in the static resultstr. The copy
 * button then reads resultstr, which holds the string built by the most recent Loaded call.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ZalvaNex.Controls;
using System.Windows.Threading;

namespace Dortatia.Lottery.App
{
	/// <summary>
	/// SSDataDialog.xaml 的交互逻辑
	/// </summary>
	public partial class SSDataDialog : RGBWindow
	{
		/// <summary>
		/// Static, so every instance shares it, and a copy from any open dialog takes what the most
		/// recent dialog stored here. It is empty when there was no data.
		/// </summary>
		public static string resultstr;
		public SSDataDialog()
		{
			this.InitializeComponent();
		}
		public SSDataDialog( SSResultData ssResultData)
			: this()
		{
			this.ProgressIndicator.IsIndicating = true;
			Loaded(ssResultData);
			this.ProgressIndicator.IsIndicating = false;
		}
		/// <summary>
		/// Builds the text in one pass. Every group after the first is preceded by a run of spaces.
		/// When the running index is a multiple of the row size for this lengh, a line break
		/// follows those spaces, so each row ends with trailing spaces.
		/// </summary>
		void Loaded( SSResultData ssResultData)
		{
			if (ssResultData.Data == null || ssResultData.Data.Count == 0)
			{
				RGBCtrl_SSDataDialog.Title = "组号结果 - 没有符合条件的数据";
			}
			else
			{
				RGBCtrl_SSDataDialog.Title = "组号结果 - " + ssResultData.Data.Count + "组";
			}
			var brushRight = this.FindResource("Brush_Right");
			var brushWrong = this.FindResource("Brush_Wrong");
			var brushGuessValue = this.FindResource("Brush_GuessValue");
			var styleCurPlan = this.FindResource("Style_CurPlan");
			var styleCommonPlan = this.FindResource("Style_CommonPlan");
			// Both are cleared before anything else, so neither keeps text from an earlier call,
			// even when the method returns early below.
			this.Paragraph_Data.Inlines.Clear();
			resultstr = string.Empty;
			StringBuilder sb = new StringBuilder();
			int i = 0;
			// With no groups, the placeholder text block is shown and resultstr stays empty, which
			// makes the copy button report that there is no data.
			if (ssResultData.Data == null || ssResultData.Data.Count == 0)
			{
				this.TextBlock_Null.Visibility = Visibility.Visible;
				return;
			}
			foreach (var t in ssResultData.Data)
			{
				// i counts the groups already written. For example, with lengh 4, groups 0 to 6
				// fill the first row; at i = 7, 7 % 7 == 0, so ten spaces and a line break are
				// written and group 7 starts the second row.
				if (i != 0)
				{
					switch (ssResultData.lengh)
					{
						case 1:
							sb.Append(' ', 10);
							if ((i) % 10 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 2:
							sb.Append(' ', 10);
							if ((i) % 10 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 3:
							sb.Append(' ', 8);
							if ((i) % 10 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 4:
							sb.Append(' ', 10);
							if ((i) % 7 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 5:
							sb.Append(' ', 10);
							if ((i) % 7 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 6:
							sb.Append(' ', 10);
							if ((i) % 6 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 7:
							sb.Append(' ', 10);
							if ((i) % 6 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 8:
							sb.Append(' ', 10);
							if ((i) % 5 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 9:
							sb.Append(' ', 10);
							if ((i) % 5 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 10:
							sb.Append(' ', 11);
							if ((i) % 4 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 12:
							sb.Append(' ', 15);
							if ((i) % 3 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 14:
							sb.Append(' ', 10);
							if ((i) % 3 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 16:
							sb.Append(' ', 10);
							if ((i) % 3 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 18:
							sb.Append(' ', 10);
							if ((i) % 2 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						case 20:
							sb.Append(' ', 20);
							if ((i) % 2 == 0)
							{
								sb.Append("\r\n");
							}
							break;
						// Lengths with no case here, such as 11 or 13, get ten spaces between
						// groups but never a line break, so all their groups stay on one line.
						default:
							sb.Append(' ', 10);
							break;

					}



				}
				sb.Append(t);

				i++;



			}

			this.Paragraph_Data.Inlines.Add(sb.ToString());
			resultstr = sb.ToString();
		}
		/// <summary>
		/// Copies the shared resultstr rather than reading the rich text box, so the clipboard gets
		/// exactly the built text with its spaces and CR LF breaks.
		/// </summary>
		private void ImageButton_Copy_Click(object sender, RoutedEventArgs e)
		{
			if(!string.IsNullOrEmpty(resultstr))
			{
				Clipboard.SetText(resultstr.ToString());
				MessageToolTip.Show("全部数据复制成功！", 2000);
			}
			else
			{
				MessageToolTip.Show("没有符合条件的数据！");
			}
		}
		/// <summary>
		/// Collapses the OverflowGrid part of the toolbar's template, when the template has one, so
		/// the overflow arrow is not shown.
		/// </summary>
		private void ToolBar_Loaded(object sender, RoutedEventArgs e)
		{
			ToolBar toolBar = sender as ToolBar;
			var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
			if (overflowGrid != null)
			{
				overflowGrid.Visibility = Visibility.Collapsed;
			}
		}
	}
}
