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

            string Base1StyleStr = "Label_LotteryDataNumber";
            string Base2StyleStr = "Label_LotteryDataNumber2";

            if(_cpData.Data.Count > 10)
            {
                Base1StyleStr = "Label_LotteryDataNumber_S";
                Base2StyleStr = "Label_LotteryDataNumber_S2";
            }

            // FindResource throws when a style key is missing from the reachable resources.
            Style Base1Style = this.FindResource(Base1StyleStr) as Style;
            Style Base2Style = this.FindResource(Base2StyleStr) as Style;

            for (int i = 0; i < _cpData.Data.Count; i++)
            {
                Label label = new Label();

                if (i < CoreApp.CurApp.CurLotteryServiceInfo.NumFormat[0])
                {
                    label.Style = Base1Style;
                }
                else
                {
                    label.Style = Base2Style;
                }

                label.Content = _cpData.Data[i];

                this.Panel_Data.Children.Add(label);
            }
        }

    }
}
