/*
 * Holds one record's ID, list of values and creation time, and prints them space-separated with
 * the values joined by commas.
 */
using System.Collections.Generic;

namespace Dortatia.Lottery.App
{
    public class CPData
    {
        public string ID { get; set; }
        public List<string> Data { get; set; }
        public string CreateTime { get; set; }
        public override string ToString()
        {
            return this.ID + " " + this.Data.ToSplitString(",") + " " + this.CreateTime;
        }
    }
}
