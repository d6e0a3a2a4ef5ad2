namespace Dortatia
{
    /// <summary>
    /// KeyValue键值数据对
    /// </summary>
    public struct KeyValueData<T, K>
    {
        /// <summary>
        /// 初始化一个KeyValue
        /// </summary>
        public KeyValueData(T key, K value)
            : this()
        {
            this.Key = key;
            this.Value = value;
        }
        /// <summary>
        /// 键值
        /// </summary>
        public T Key { get; private set; }
        /// <summary>
        /// 值
        /// </summary>
        public K Value { get; private set; }
    }
}
