using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 服务端的响应
    /// </summary>
    public class ResponseResult
    {
        /// <summary>
        /// 服务端请求失败的响应结果
        /// </summary>
        /// <param name="error">错误原因</param>
        public ResponseResult(string error, object userState)
        {
            // Code -1 marks a failed request, and Data stays null on this path.
            Code = -1;
            Error = error;
            UserState = userState; 
        }

        /// <summary>
        /// 服务端请求成功的响应结果
        /// </summary>
        /// <param name="data">数据结构</param>
        public ResponseResult(ResponseData data, object userState)
        {
            // Code 0 only says a response came back; the server's own status is in Data.Code.
            Code = 0;
            Error = null;
            Data = data;
            UserState = userState;
        }

        /// <summary>
        /// 真实状态编码
        /// <para>0表示请求成功；小于0表示程序错误或服务端请求失败</para>
        /// </summary>
        public int Code { get; set; }
        /// <summary>
        /// 错误原因
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// 服务端响应主数据
        /// </summary>
        public ResponseData Data { get; set; }
        /// <summary>
        /// 用户传入的异步状态数据
        /// </summary>
        public object UserState { get; set; }
    }

    /// <summary>
    /// 服务端响应数据
    /// </summary>
    public class ResponseData
    {
        /// <summary>
        /// Parameterless constructor for callers that fill the properties one at a time.
        /// </summary>
        public ResponseData() { }

        /// <param name="code">状态编码</param>
        /// <param name="message">额外文本</param>
        /// <param name="messageType">额外文本类型标识</param>
        /// <param name="data">具体返回数据，JObject类型</param>
        public ResponseData(ResponseCode code, string message, int messageType, JToken data)
        {
            Code = code;
            Message = message;
            MessageType = messageType;
            Data = data;
        }

        /// <summary>
        /// 状态编码
        /// </summary>
        public ResponseCode Code { get; set; }
        /// <summary>
        /// 额外文本
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 额外文本类型标识
        /// </summary>
        public int MessageType { get; set; }
        /// <summary>
        /// 具体返回的JSON数据
        /// </summary>
        public JToken Data { get; set; }
    }

}
