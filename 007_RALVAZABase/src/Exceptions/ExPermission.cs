using System;
using RALVAZA.Base.Log;
using RALVAZA.Base.Constant;


namespace RALVAZA.Base.Exceptions
{
	/// <summary>
	/// ExPermission [自定义权限异常]:
    /// 处理权限异常业务.
	/// </summary>
	[Serializable()]
	public class ExPermission : Exception
	{
		/// <summary>
		/// One dictionary is shared by every ExPermission instance.
		/// </summary>
		private static ExceptionDic Dic;
		/// <summary>
		/// 构造函数.
		/// </summary>
		/// <param name="code">异常代号</param>
		/// <param name="message">异常信息</param>
		/// <param name="root">原异常</param>
		public ExPermission(string code, string message, Exception root) : base(code, message, root)
		{
			BusinessName = "权限";
		}
		protected override ExceptionDic GetDic()
		{
			// It is built on the first GetDic call for the "Permission" category.
			if (Dic == null)
			{
				Dic = new ExceptionDic("Permission");
			}
			return Dic;
		}
	}
}
