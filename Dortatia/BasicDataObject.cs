namespace Dortatia
{
    /// <summary>
    /// 表示一个数据对象基类
    /// </summary>
    /// <typeparam name="T">对象模型</typeparam>
    public class BasicDataObject<T> where T : new()
    {
        /// <summary>
        /// 数据对象源模型
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 返回对象的字符串
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            return Data == null ? string.Empty : Data.ToString();
        }
    }
}
