/*
 * Static string helpers for form input: the Is methods test a string by attempting a parse and
 * catching any exception, ConventDateValue reformats date text for display, and GetCodeLength
 * counts bytes in GB2312.
 */
using System;

namespace RALVAZA.Windows.Controller
{
	/// <summary>
	/// FormUtility 
	/// </summary>
	public class FormUtility
	{
		#region "判断数据类型"
		/// <summary>
		/// Parsing follows the current culture; null, empty or out-of-range text makes Parse throw,
		/// and the catch turns that into false.
		/// </summary>
		public static bool IsInt (string str)
		{
			try
			{
				int.Parse(str);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public static bool IsDouble (string str)
		{
			try
			{
				double.Parse(str);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public static bool IsDatetime (string str)
		{
			try
			{
				DateTime.Parse(str);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public static bool IsBoolean (string str)
		{
			try
			{
				bool.Parse(str);
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		#endregion 

		#region "转换时间日期类型"
		public static string ConventDateValue(string temp)
		{	
			//是否显示时间，默认不显示时间 
			return ConventDateValue(temp, false);
		}
		/// <summary>
		/// Zero seconds drop the :ss part and midnight drops the clock entirely; unparseable
		/// non-empty text, or null, throws from DateTime.Parse.
		/// </summary>
		public static string ConventDateValue(string temp, bool bolIsShowTime)
		{	
			//将日期-时间字符串转换成normal或短日期字符串
			if(temp != "")
			{
				System.DateTime dtTemp = System.DateTime.Parse(temp);

				if(bolIsShowTime)
				{
					temp = dtTemp.ToString("yyyy-MM-dd HH:mm:ss");
					if(dtTemp.ToString("ss") == "00")
						temp = dtTemp.ToString("yyyy-MM-dd HH:mm");
					if(dtTemp.ToString("HH:mm:ss") == "00:00:00")
						temp = dtTemp.ToString("yyyy-MM-dd");
				}
				else
				{
					temp = dtTemp.ToString("yyyy-MM-dd");
				}
				
				// DateTime.MinValue prints as year 0001, so it counts as no date and comes back
				// empty.
				if(temp == "0001-01-01" || temp == "0001-01-01 00:00" || temp == "0001-01-01 00:00:00")
				{	
					temp = "";}
			}
			
			return temp;
		}
		#endregion
		#region "计算编码长度" 
		public static int GetCodeLength(string sString)
		{
			if(sString!="")
			{
				byte[] b = 
					System.Text.Encoding.GetEncoding( "gb2312" ).GetBytes(sString);
				// Under GB2312 a Chinese character takes two bytes and ASCII one, so "a中" yields
				// 3.
				return b.Length;
			}
			else
			{
				return 0;
			}
		}
		#endregion

	}
}
