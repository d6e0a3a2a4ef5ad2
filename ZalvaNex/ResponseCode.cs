namespace ZalvaNex
{
    /// <summary>
    /// Suc is 0, so default(ResponseCode) or an unset field reads as success. Values are numbered
    /// explicitly, and code that stores or compares them as integers relies on these numbers.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        Suc = 0,
        /// <summary>
        /// 失败
        /// </summary>
        Fail = 1,
        /// <summary>
        /// 应用程序错误
        /// </summary>
        AppError = 2,
        /// <summary>
        /// 参数错误
        /// </summary>
        ArgumentError = 3,
        /// <summary>
        /// 服务器错误
        /// </summary>
        ServerError = 4,
        /// <summary>
        /// 因离线而退出
        /// </summary>
        OffLine = 5,
        /// <summary>
        /// 账户已经被挤下线
        /// </summary>
        PushedOffLine = 6,
        /// <summary>
        /// 账户已经存在
        /// </summary>
        ExistentAccount = 7,
        /// <summary>
        /// 账户不存在
        /// </summary>
        InexistentAccount = 8,
        /// <summary>
        /// 账户密码不正确
        /// </summary>
        ErrorAccountPwd = 9,
        /// <summary>
        /// 已存在的微信账户绑定
        /// </summary>
        ExistentWechatBind = 10,
        /// <summary>
        /// 需要先进行微信账户绑定
        /// </summary>
        NeedWeChatBind = 11
    }
}
