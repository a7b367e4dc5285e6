using System;

namespace RALVAZA.Base.Log
{
	/// <summary>
	/// 事件类
	/// </summary>
	public class LogEventArgs : EventArgs
	{

		/// <summary>
		/// 消息
		/// </summary>
		public String Message; 

		/// <summary>
		///  等级
		/// </summary>
		public Int32  LogLevel;

		/// <summary>
		/// 登陆名
		/// </summary>
		public String user;
	}
}
