/*
 * Exception for the log module. All instances share one dictionary named "Log", which is created
 * on the first GetDic call.
 */
using System;

namespace RALVAZA.Base.Exceptions
{
    /// <summary>
    /// 日志异常
    /// </summary>
    [Serializable]
    public class ExLog : RALVAZA.Base.Exceptions.Exception
    {
        private static ExceptionDic Dic;

        public ExLog(string code, string message, RALVAZA.Base.Exceptions.Exception root)
            : base(code, message, root)
        {
            // Runs after the base constructor's dictionary lookup, so this value replaces whatever
            // BusinessName held at that point.
            this.BusinessName = "日志";
            
        }

     

        protected override ExceptionDic GetDic()
        {
            
            if (Dic == null) { 
                  Dic = new ExceptionDic("Log");
            }
            return Dic;
        }
    }
}
