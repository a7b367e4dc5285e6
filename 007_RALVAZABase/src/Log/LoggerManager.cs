/*
 * Keeps named loggers in a hashtable seeded with a console logger and a file logger, and returns
 * them by name from one lazily created shared instance; a call without a name gets the file
 * logger.
 */
using System;
using RALVAZA.Base.Exceptions;

namespace RALVAZA.Base.Log
{
	public class LoggerManager
	{
		private static LoggerManager instance;
		System.Collections.Hashtable Loggers = new System.Collections.Hashtable();
		private string DefaultLogger;
		
		public LoggerManager() 
		{
			Init();
		}
		/// <summary>
		/// 用于初始化这个实例
		/// </summary>
		private void Init()
		{
			Loggers.Add("console", new ConsoleLogger());
			Loggers.Add("file", new FileLogger());
			DefaultLogger = "file";
		}
		/// <summary>
		/// 获取一个实例，此类使用单态
		/// </summary>
		/// <returns>实例</returns>
		public static LoggerManager GetInstance()
		{
			if (instance == null)
			{
				instance = new LoggerManager();
			}
			return instance;
		}

		/// <summary>
		/// 返回默认的日志记录器
		/// </summary>
		public Logger GetLogger() 
		{
			return GetLogger(DefaultLogger);
		}
		
		/// <summary>
		/// 返回指定名字的日志记录器
		/// </summary>
		/// <param name="loggerName">日志器名(console,file)</param>
		/// <returns>日志器对象</returns>
		public Logger GetLogger(string loggerName) 
		{
			System.Collections.IDictionaryEnumerator ide = Loggers.GetEnumerator();
			// Scans the entries and compares keys with string Equals, so the lookup is
			// case-sensitive; an unknown name reaches the ExLog throw, which carries the name.
			while (ide.MoveNext()) 
				if (ide.Key.Equals(loggerName)) 
					return (Logger)ide.Value;
			throw new RALVAZA.Base.Exceptions.ExLog("0000", loggerName, null);			
		}
	}
}
