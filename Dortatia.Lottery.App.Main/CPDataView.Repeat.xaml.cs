/*
 * Shows one CPData record as its ID, creation time and a row of labels, one label per entry in
 * Data. The first NumFormat[0] entries of the current lottery service get one style and the rest
 * get a second style. Records with more than ten entries switch both styles to their smaller
 * variants.
 */
using System.Windows;
using System.Windows.Controls;
using Dortatia;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// CPDataView.xaml 的交互逻辑
    /// </summary>
    public partial class CPDataView : UserControl
    {
        private CPData _cpData;
        public CPDataView()
        {
            InitializeComponent();
        }

        public CPDataView(CPData cpData)
            : this()
        {
            _cpData = cpData;
            Run_DataID.Text = _cpData.ID;
            Run_DataCeateTime.Text = _cpData.CreateTime;
            string style_N = "Label_LotteryDataNumber";
            string style_S = "Label_LotteryDataNumber2";
            // Only counts above ten pick the _S style pair, so a record with exactly ten entries
            // keeps the default pair.
            if (_cpData.Data.Count > 10)
            {
                style_N = "Label_LotteryDataNumber_S";
                style_S = "Label_LotteryDataNumber_S2";
            }
            Style res = this.FindResource(style_N) as Style;
            Style res2 = this.FindResource(style_S) as Style;
            for (int i = 0; i < _cpData.Data.Count; i++)
            {
                Label label = new Label();
                if (i < CoreApp.CurApp.CurLotteryServiceInfo.NumFormat[0])
                {
                    label.Style = res;
                }
                else
                {
                    label.Style = res2;
                }
                label.Content = _cpData.Data[i];
                Panel_Data.Children.Add(label);
            }
        }

    }
}
