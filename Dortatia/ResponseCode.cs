namespace Dortatia
{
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
        /// 客户端通信异常
        /// </summary>
        AppError = 2,

        /// <summary>
        /// 参数错误导致失败
        /// </summary>
        ArgumentError = 3,

        /// <summary>
        /// 服务器底层内部错误
        /// </summary>
        ServerError = 4,

        /// <summary>
        /// 当前账号不在服务器上不能提交操作
        /// </summary>
        OffLine = 5,

        /// <summary>
        /// 当前客户端被顶下线
        /// </summary>
        PushedOffLine = 6,

        /// <summary>
        /// 账号已存在
        /// </summary>
        ExistentAccount = 7,

        /// <summary>
        /// 账号不存在
        /// </summary>
        InexistentAccount = 8,

        /// <summary>
        /// 错误的账号密码
        /// </summary>
        ErrorAccountPwd = 9,

        ExistentWechatBind = 10,

        NeedWeChatBind = 11,

        /// <summary>
        /// 成功（Suc 的全称）
        /// </summary>
        Success = Suc,

        /// <summary>
        /// 未登录或登录已失效
        /// </summary>
        NoLogin = 12,

        /// <summary>
        /// 账号已被禁用
        /// </summary>
        Banned = 13
    }
}
