namespace Dortatia
{
    public enum DataState
    {
        /// <summary>
        /// 无效
        /// </summary>
        Invalid,

        /// <summary>
        /// 有效
        /// </summary>
        Valid
    }
}
