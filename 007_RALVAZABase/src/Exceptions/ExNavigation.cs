/*
 * Navigation exception that passes its code, user message and inner exception to the base
 * exception type, and supplies that type with a dictionary created with the key Navigation.
 */
using System;

namespace RALVAZA.Base.Exceptions
{
    /// <summary>
    /// 导航异常类
    /// </summary>
    [Serializable]
    public class ExNavigation : Exception
    {
        private static ExceptionDic Dic;

        /// <summary>
        /// 导航异常类
        /// </summary>
        /// <param name="code">异常代码(诊断)</param>
        /// <param name="message">异常消息(用户)</param>
        /// <param name="root">由该异常引发</param>
        public ExNavigation(string code, string message, Exception root)
            : base(code, message, root)
        {
            BusinessName = @"导航";
        }

        /// <summary>
        /// 获取导航异常数据字典
        /// </summary>
        /// <returns>异常数据字典</returns>
        protected override ExceptionDic GetDic()
        {
            // The field is static, so the dictionary is built once on first use and shared by
            // every ExNavigation instance.
            if (Dic == null)
            {
                Dic = new ExceptionDic("Navigation");
            }
            return Dic;
        }
    }
}
