namespace Dortatia.Lottery.App
{
    /// <summary>
    /// Calculator result row; GetValue looks up a property by its exact name.
    /// </summary>
    public class Oj_Jisuanqi
    {
        /// <summary>
        /// 计划起数
        /// </summary>
        public int Jihuqishu { get; set; }
        /// <summary>
        /// 计划倍数
        /// </summary>
        public int Jihubeishu { get; set; }
        /// <summary>
        /// 当前投入
        /// </summary>
        public double Dangqitouru { get; set; }
        /// <summary>
        /// 累计投入
        /// </summary>
        public double Leijitouru { get; set; }
        /// <summary>
        /// 收益
        /// </summary>
        public double Shouyi { get; set; }
        /// <summary>
        /// 利润%
        /// </summary>

        public double Lirun { get; set; }
        /// <summary>
        /// 回报率
        /// </summary>
        public string Huibaolv { get; set; }
        /// <summary>
        /// 根据Key--&gt;Value
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetValue(string key)
        {
            // An unknown key returns an empty string.
            string value = string.Empty;
            if (key == "Jihuqishu")
                value = Jihuqishu.ToString();
            if (key == "Jihubeishu")
                value = Jihubeishu.ToString();
            if (key == "Dangqitouru")
                value = Dangqitouru.ToString();
            if (key == "Leijitouru")
                value = Leijitouru.ToString();
            if (key == "Shouyi")
                value = Shouyi.ToString();
            if (key == "Lirun")
                value = Lirun.ToString();
            // A return rate that was never set reads as an empty string.
            if (key == "Huibaolv")
                value = Huibaolv ?? string.Empty;
            return value;
        }
    }
}
