namespace RALVAZA.Base.Log
{
    using System;

    /// <summary>
    /// Lower numbers are more severe. An entry is written when DefaultLevel is at least its level.
    /// Example: DefaultLevel 20 keeps errors and warnings and drops operation and debug entries.
    /// The level constants are static, not readonly.
    /// </summary>
    public abstract class Logger
    {
        /// <summary>
        /// 日志级别常量：错误
        /// </summary>
        public static int LEVEL_ERROR = 10;	
		
        /// <summary>
        /// 日志级别常量：警告
        /// </summary>
        public static int LEVEL_WARNING = 20;
		
        /// <summary>
        /// 日志级别常量：操作
        /// </summary>
        public static int LEVEL_OPERATION = 30;
		
        /// <summary>
        /// 日志级别常量：调试
        /// </summary>
        public static int LEVEL_DEBUG = 40;
		
        /// <summary>
        /// 默认的日志级别
        /// </summary>
        public int DefaultLevel = LEVEL_DEBUG;
		
        /// <summary>
        /// 日志是否启用
        /// </summary>
        public bool LogSwitch = true;

        public Logger()
        {
        }

        /// <summary>
        /// 记录一条错误级别的日志
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="message">日志内容</param>
        public void LogError(string user, string message)
        {
            // Each public method prefixes the text with its level tag before handing it to Log.
            string msg = "[错误]：";
            msg += message;
            this.Log(user, msg, LEVEL_ERROR);
        }

        /// <summary>
        /// 记录一条错误级别的日志,包括异常信息
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="message">日志内容</param>
        public void LogError(string user, string message, Exceptions.Exception exception)
        {
            string msg = "[错误]：";
            msg += message;
            // The exception text follows the message with no separator.
            msg += exception.ToString();
            this.Log(user, msg, LEVEL_ERROR);
        }

        ///<summary>
        /// 记录一条警告级别的日志
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="message">日志内容</param>
        public void LogWarning(string user, string message)
        {
            string msg = "[警告]：";
            msg += message;
            this.Log(user, msg, LEVEL_WARNING);
        }

        ///<summary>
        /// 记录一条操作级别的日志
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="message">日志内容</param>
        public void LogOperation(string user, string message)
        {
            string msg = "[操作]：";
            msg += message;
            this.Log(user, msg, LEVEL_OPERATION);
        }

        ///<summary>
        /// 记录一条调试级别的日志
        /// </summary>
        /// <param name="user">用户</param>
        /// <param name="message">日志内容</param>
        public void LogDebug(string user, string message)
        {
            string msg = "[调试]：";
            msg += message;
            this.Log(user, msg, LEVEL_DEBUG);
        }


        ///<summary>
        /// 记录日志
        /// </summary>
        /// <param name="user">用户(如果是web应用,可以为web用户、主机名、ip等)</param>
        /// <param name="message">日志内容</param>
        /// <param name="logLevel">当前日志的级别</param>
        abstract public void Log(string user, string message, int logLevel);
    }
}
