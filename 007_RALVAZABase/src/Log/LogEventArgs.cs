using System;

namespace RALVAZA.Base.Log
{
	public delegate void LoggerOutputEventHandler(object sender, LogEventArgs e);
	/// <summary>
	/// 事件类
	/// ConsoleLogger fills all three public fields before raising Output.
	/// </summary>
	public class LogEventArgs:EventArgs
	{
		public LogEventArgs()
		{
		}

		/// <summary>
		/// 登陆名
		/// 用户
		/// </summary>
		public string user;
		/// <summary>
		///  等级
		/// 日志级别
		/// </summary>
		public int LogLevel;
		/// <summary>
		/// 消息
		/// 日志信息
		/// </summary>
		public string Message;
	}
}
