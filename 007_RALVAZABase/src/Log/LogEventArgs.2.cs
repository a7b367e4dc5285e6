using System;

namespace RALVAZA.Base.Log
{
	public delegate void LoggerOutputEventHandler(object sender, LogEventArgs e);
	/// <summary>
	/// ConsoleLogger fills all three public fields before raising Output.
	/// </summary>
	public class LogEventArgs:EventArgs
	{
		public LogEventArgs()
		{
		}

		/// <summary>
		/// 用户
		/// </summary>
		public string user;
		/// <summary>
		/// 日志级别
		/// </summary>
		public int LogLevel;
		/// <summary>
		/// 日志信息
		/// </summary>
		public string Message;
	
	}
}
