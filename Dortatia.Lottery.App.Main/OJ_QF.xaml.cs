/*
 * The group-send panel beside the plan page. On each update it asks the server for the chosen
 * plans and writes them as a PlanQunFaData text laid out by the session's PlanQunFaFormatManager.
 * The text can be copied, exported to the chosen file, and sent to every group of the group list:
 * each group's chat window, found by its title, is brought forward and the text (or a picture of
 * it) is pasted and sent. With automatic sending on, new data is sent as soon as it arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Newtonsoft.Json.Linq;
using ZalvaNex.Controls;
using ZalvaNex.WinAPI;

namespace Dortatia.Lottery.App
{
    public partial class OJ_QF : UserControl, IPage
    {
        bool _sending = false;

        public OJ_QF()
        {
            InitializeComponent();
            this.CheckBox_AutoSend.IsChecked = Format.AutoQQSend;
            this.UpdateData();
        }

        PlanQunFaFormat Format
        {
            get { return CoreApp.CurApp.CurSession.PlanQunFaFormatManager; }
        }

        public bool NeedUpdate { get; set; }

        public void UpdateData()
        {
            this.NeedUpdate = false;
            this.ProgressIndicatorMain.IsIndicating = true;
            CoreApp.CurApp.RequestServer_GetPlanDatas(false, null, new PostRequestCallBackInfo(this.ResponseServer));
        }

        void ResponseServer(ResponseResult result)
        {
            this.ProgressIndicatorMain.IsIndicating = false;
            if (result.Code == -1 || result.Data.Code != ResponseCode.Success || result.Data.Data == null)
            {
                return;
            }
            string text = BuildData(result.Data.Data).ToString();
            foreach (KeyValueData<string, string> kw in Format.KeyWordMap.Where(x => !String.IsNullOrEmpty(x.Key)))
            {
                text = text.Replace(kw.Key, kw.Value ?? "");
            }
            bool changed = text != this.TextEditor_Data.Text;
            this.TextEditor_Data.Text = text;
            if (changed && Format.AutoExportPlan && !String.IsNullOrWhiteSpace(Format.ExportPlanPath))
            {
                File.WriteAllText(Format.ExportPlanPath, text);
            }
            if (changed && Format.AutoQQSend)
            {
                this.SendToQun();
            }
        }

        ///<summary>按群发格式排出计划：每个计划一行名称，其后是最近 DataCount 期的预测与结果</summary>
        PlanQunFaData BuildData(JToken plans)
        {
            PlanQunFaFormat format = this.Format;
            PlanQunFaData data = new PlanQunFaData();
            data.TopTip = format.TopTitle;
            LotteryRunInfo runInfo = CoreApp.CurApp.CurSession.CurrentLotteryRunInfo;
            if (format.TakeNewLotteryDataForHead && runInfo != null && runInfo.LotteryResult != null)
            {
                data.TopTip += "\r\n" + runInfo.CurrentPeriod + "期开奖：" + String.Join(",", runInfo.LotteryResult);
            }
            foreach (JToken plan in plans)
            {
                List<JToken> rows = (plan["PlanDatas"] ?? new JArray()).Take(format.DataCount).ToList();
                List<JToken> done = rows.Where(x => x.GetValue("GuessResultString") != "等开").ToList();
                if (format.RemoveAllError && done.Count > 0 && done.All(x => x.GetValue("GuessResultString") == "错"))
                {
                    continue;
                }
                data.MainDatas.Add(format.PlanNick + " " + plan.GetValue("PlanName"));
                foreach (JToken row in rows)
                {
                    string result = row.GetValue("GuessResultString");
                    if (format.RemoveError && result == "错")
                    {
                        continue;
                    }
                    string line = format.ShowClycleData ? row.GetValue("PlanRegion") + format.SplitString1 : "";
                    line += row.GetValue("GuessData");
                    if (result == "等开")
                    {
                        line += " " + format.WaitNick;
                    }
                    else
                    {
                        line += " " + (result == "错" ? format.ErrorNick : format.RightNick);
                        if (result != "错" && format.ShowRightIndex)
                        {
                            line += row.GetValue("EndTermIndex");
                        }
                        if (format.TakeNewLotteryData && row.GetValue("EndData") != null)
                        {
                            line += format.SplitString2 + row.GetValue("EndTerm") + format.SplitString1 + row.GetValue("EndData");
                        }
                    }
                    data.MainDatas.Add(line);
                }
            }
            data.BottomTip = format.BottomTip;
            if (format.MarkTime)
            {
                data.PublishTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
            return data;
        }

        ///<summary>把内容依次粘贴到每个群的聊天窗口并发送</summary>
        async void SendToQun()
        {
            PlanQunFaFormat format = this.Format;
            if (_sending || String.IsNullOrWhiteSpace(this.TextEditor_Data.Text))
            {
                return;
            }
            if (format.QunList.Count == 0)
            {
                MessageToolTip.Show("请先设置要发送的群", 2000);
                return;
            }
            _sending = true;
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(format.SendFirstDelay));
                foreach (string qun in format.QunList)
                {
                    IntPtr hwnd = User32.FindWindow(null, qun);
                    if (hwnd == IntPtr.Zero)
                    {
                        MessageToolTip.Show("没有找到群窗口：" + qun, 2000);
                        continue;
                    }
                    User32.SetForegroundWindow(hwnd);
                    if (format.PictureSend)
                    {
                        Clipboard.SetImage(this.RenderPicture());
                    }
                    else
                    {
                        Clipboard.SetText(this.TextEditor_Data.Text);
                    }
                    System.Windows.Forms.SendKeys.SendWait("^v");
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                    await Task.Delay(format.SendDelay);
                }
            }
            finally
            {
                _sending = false;
            }
        }

        ///<summary>按格式的字号、颜色与宽度把内容画成图片</summary>
        BitmapSource RenderPicture()
        {
            PlanQunFaFormat format = this.Format;
            TextBlock text = new TextBlock
            {
                Text = this.TextEditor_Data.Text,
                FontSize = format.FontSize,
                Foreground = new SolidColorBrush(StyleService.GetColorFromRGB(format.FontColor)),
                Background = Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                Width = format.PictureWidth
            };
            text.Measure(new Size(format.PictureWidth, double.PositiveInfinity));
            text.Arrange(new Rect(text.DesiredSize));
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(text.ActualWidth), (int)Math.Ceiling(text.ActualHeight), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(text);
            return bitmap;
        }

        private void Button_Qun_Click(object sender, RoutedEventArgs e)
        {
            new QunEditWindow() { Owner = this.FindOwnerWindow() }.ShowDialog();
        }

        private void Button_Format_Click(object sender, RoutedEventArgs e)
        {
            if (new QunFaFormatEditWindow() { Owner = this.FindOwnerWindow() }.ShowDialog() == true)
            {
                this.UpdateData();
            }
        }

        private void Button_KeyWord_Click(object sender, RoutedEventArgs e)
        {
            if (new KeyWordMapEditWindow() { Owner = this.FindOwnerWindow() }.ShowDialog() == true)
            {
                this.UpdateData();
            }
        }

        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.TextEditor_Data.Text);
            MessageToolTip.Show("群发内容复制成功", 2000);
        }

        private void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            this.SendToQun();
        }

        private void CheckBox_AutoSend_Click(object sender, RoutedEventArgs e)
        {
            Format.AutoQQSend = this.CheckBox_AutoSend.IsChecked == true;
        }
    }
}
