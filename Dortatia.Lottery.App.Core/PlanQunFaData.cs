/*
 * Builds a multi-line text block from an optional top tip, the main lines, and an optional bottom
 * tip and publish time, ending every line with CRLF.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dortatia.Lottery.App
{
    public class PlanQunFaData
    {
        public PlanQunFaData()
        {
            // MainDatas starts empty and has a private setter, so callers fill the list but cannot
            // replace it.
            this.MainDatas = new List<string>();
        }
        public List<string> MainDatas { get; private set; }
        public string TopTip { get; set; }
        public string BottomTip { get; set; }
        public string PublishTime { get; set; }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Null or whitespace-only tips and publish time are skipped entirely, while every main
            // line is written even when it is empty.
            if (!string.IsNullOrWhiteSpace(this.TopTip))
                sb.Append(this.TopTip).Append("\r\n");
            foreach (var md in this.MainDatas)
            {
                sb.Append(md).Append("\r\n");
            }
            if (!string.IsNullOrWhiteSpace(this.BottomTip))
                sb.Append(this.BottomTip).Append("\r\n");
            if (!string.IsNullOrWhiteSpace(this.PublishTime))
                sb.Append(this.PublishTime).Append("\r\n");
            return sb.ToString();
        }
    }
}
