namespace ZalvaNex
{
    /// <summary>
    /// Common is 0, so default(MessageType) and a new MessageProperties both read as a common
    /// message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 一般消息
        /// </summary>
        Common = 0,
        /// <summary>
        /// 成功消息
        /// </summary>
        Ok = 1,
        /// <summary>
        /// 错误消息
        /// </summary>
        Error = 2,
        /// <summary>
        /// 警告消息
        /// </summary>
        Warn = 3,
        /// <summary>
        /// 核查消息
        /// </summary>
        Question = 4 
    }
}
