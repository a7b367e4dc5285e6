/*
 * Sends log messages through an Output event rather than writing to the console itself, so output
 * appears only once a handler subscribes.
 */
namespace RALVAZA.Base.Log
{
	/// <summary>
    /// 输出日志信息到控制台的Logger
	/// </summary>
	public class ConsoleLogger : Logger
	{
		public ConsoleLogger()
		{
			DefaultLevel = Logger.LEVEL_DEBUG;
		}
		public override void Log(string user, string message, int logLevel) {
			if (LogSwitch)
			{
				// Only levels numerically at or below DefaultLevel pass.
				if (DefaultLevel >= logLevel)
				{
					LogEventArgs e = new LogEventArgs();
					e.Message = message+"\r\n";
					e.LogLevel = logLevel;
					e.user = user;
					if (Output != null)
						Output(this, e);
				}
			}
		}
		public event LoggerOutputEventHandler Output;
	}
}
