/*
 * Shows one drawn-number row: its ID and creation time, then each number as a Label in Panel_Data.
 * The first NumFormat[0] numbers of the current lottery get the first style and the rest get the
 * second, e.g. NumFormat[0] = 5 with 7 numbers gives five and two. Rows of more than 10 numbers
 * use the _S style pair instead.
 */
namespace Dortatia.Lottery.App
{
    using System.Windows;
    using System.Windows.Controls;

    using Dortatia;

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

            this.Run_DataID.Text = _cpData.ID;
            this.Run_DataCeateTime.Text = _cpData.CreateTime;

            string styleKey = "Label_LotteryDataNumber";
            string secondStyleKey = "Label_LotteryDataNumber2";

            if(_cpData.Data.Count > 10)
            {
                styleKey = "Label_LotteryDataNumber_S";
                secondStyleKey = "Label_LotteryDataNumber_S2";
            }

            // FindResource throws when a style key is missing from the reachable resources.
            Style style = this.FindResource(styleKey) as Style;
            Style secondStyle = this.FindResource(secondStyleKey) as Style;

            for (int i = 0; i < _cpData.Data.Count; i++)
            {
                Label label = new Label();

                if (i < CoreApp.CurApp.CurLotteryServiceInfo.NumFormat[0])
                {
                    label.Style = style;
                }
                else
                {
                    label.Style = secondStyle;
                }

                label.Content = _cpData.Data[i];

                this.Panel_Data.Children.Add(label);
            }
        }

    }
}
