/*
 * Shows filtered result data for one play type and lets the user copy it. Construction stores the
 * type and filter expression, the first Loaded event starts a server request with the progress
 * indicator on, and UpdateData repeats that request. A right-button press on the panel copies
 * every text box's text to the clipboard and highlights the boxes. The release repaints them and
 * resets _copyText, so each press starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZalvaNex.Controls;
using Dortatia;
using Dortatia.Lottery.App;

namespace Dortatia.Lottery.App.UC
{
    public partial class SSResultDataView : UserControl
    {
        private SSResultData _ssResultData;
        /// <summary>
        /// Buffer for the whole-panel copy; it is filled on right-button down and replaced with an
        /// empty builder on right-button up.
        /// </summary>
        private StringBuilder _copyText = new StringBuilder();

        public SSResultDataView()
        {
            InitializeComponent();
            this.Loaded += SSResultDataView_Loaded;
        }

        private bool _isLoaded;

        void SSResultDataView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to a tree; the flag limits the
            // automatic request to the first load.
            if (_isLoaded)
            {
                return;
            }
            _isLoaded = true;

            UpdateData();
        }

        public bool NeedUpdate
        {
            get;
            set;
        }

        /// <summary>
        /// Public refresh: clears NeedUpdate and re-sends the request with the stored type and
        /// filter expression.
        /// </summary>
        public void UpdateData()
        {
            NeedUpdate = false;
            UpdateData(_playType, _filterExp);
        }

        private string _playType;
        private string _filterExp;
        private void UpdateData(string PlayType, string FilterExp)
        {

            // The indicator is switched on before the request is sent; the callback info carries
            // ResponseServer and the play type.
            ProgressIndicator.IsIndicating = true;

            CoreApp.CurApp.RequestServer_FilterData(PlayType, FilterExp,
                new PostRequestCallBackInfo(ResponseServer, PlayType));
        }

        /// <summary>
        /// The result data's Type becomes the play type and its JsonStr the filter expression; with
        /// the parameterless constructor both stay null.
        /// </summary>
        public SSResultDataView(SSResultData ssResultData)
            : this()
        {
            _ssResultData = ssResultData;
            _playType = _ssResultData.Type;
            _filterExp = _ssResultData.JsonStr;
        }

        void ResponseServer(ResponseResult result)
        {
        }
        private void La_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Highlights only when the event source is a StackPanel.
            StackPanel stackPanel = e.Source as StackPanel;
            if (stackPanel == null)
            {
                return;
            }
            foreach (TextBox textBox in GetChildObjects<TextBox>(stackPanel))
            {
                SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
                textBox.Background = Background;
            }
        }

        private void La_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            StackPanel stackPanel = e.Source as StackPanel;
            if (stackPanel == null)
            {
                return;
            }
            // A local builder keeps a row copy separate from _copyText; each text is prefixed with
            // a space, so boxes "12" and "34" give " 12 34".
            StringBuilder strs = new StringBuilder();
            foreach (TextBox textBox in GetChildObjects<TextBox>(stackPanel))
            {
                
                strs.Append(" ");
                strs.Append(textBox.Text);
                SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 173, 214, 255));
                textBox.Background = Background;
              
            }
            Clipboard.SetText(strs.ToString());
            ZalvaNex.Controls.MessageToolTip.Show("选中数据复制成功", 2000, null);
        }

       
        /// <summary> 
        /// 在指定范围中遍历查询指定类型的所有可视元素 
        /// </summary> 
        /// <typeparam name="T"></typeparam> 
        /// <param name="obj">所在的范围</param> 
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

        private void Panel_Data_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Copies only when the event source is the WrapPanel itself.
            WrapPanel grid = e.Source as WrapPanel;
            if (grid==null)
            {
                return;
            }

            int copyIndex = 0;
            foreach (TextBox textBox in GetChildObjects<TextBox>(grid))
            {
                // A newline goes before every fifth box, starting with the first, so seven boxes
                // "a" to "g" give "\n a b c d e\n f g".
                if (copyIndex % 5 == 0)
                {
                    _copyText.Append("\n");
                }
                _copyText.Append(" ");
                _copyText.Append(textBox.Text);
                SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 173, 214, 255));
                textBox.Background = Background;
                copyIndex++;
            }
            Clipboard.SetText(_copyText.ToString());
            ZalvaNex.Controls.MessageToolTip.Show("全部数据复制成功", 2000, null);
        }

        private void Panel_Data_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            WrapPanel grid = e.Source as WrapPanel;
            if (grid == null)
            {
                return;
            }
            foreach (TextBox textBox in GetChildObjects<TextBox>(grid))
            {
                SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 252, 92, 66));
                textBox.Background = Background;
            }
            // Resetting here keeps the next right-button press from appending to the text already
            // copied.
            _copyText = new StringBuilder();
        }
        }
}
