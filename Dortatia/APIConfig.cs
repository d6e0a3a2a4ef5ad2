/*
 * Groups the server address and the app credentials used to connect to an API.
 */
using System;


namespace Dortatia
{
    /// <summary>
    /// API连接参数
    /// </summary>
    public class APIConfig
    {
        public Uri ServerUrl { get; set; }
        public string AppID { get; set; }
        public string AppSecret { get; set; }
    }
}
