namespace ZalvaNex {
    /// <summary>
    /// 数据有效性:无效0,有效1
    /// </summary>
    public enum DataState {
        /// <summary>
        /// Invalid is 0, so default(DataState) reads as invalid.
        /// </summary>
        Invalid = 0,
        Valid = 1
    }
}
