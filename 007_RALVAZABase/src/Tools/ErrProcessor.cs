/*
 * Appends a formatted exception report to Err.Log in the application's startup folder, creating
 * the file when it is absent, and can rethrow the exception afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RALVAZA.Base.Tools
{
    public class  ErrProcessor
    {
        /// <summary>
        /// The paths depend on System.Windows.Forms.Application.StartupPath, so they resolve to the
        /// executable's folder when the class is first used.
        /// </summary>
        public static string LogFile = System.Windows.Forms.Application.StartupPath + "\\Err.Log";
         public static string TmpLogFile = System.Windows.Forms.Application.StartupPath + "\\Debug.Log";

        public static void WriteLog(Exception ex, string customMsg,bool bThrow)
        {
            // Any failure while opening or writing the log is swallowed, so logging never replaces
            // the exception being reported.
            try
            {
                StreamWriter w;
                if (File.Exists(ErrProcessor.LogFile))
                    w = File.AppendText(ErrProcessor.LogFile);
                else
                    w = File.CreateText(ErrProcessor.LogFile);

                w.WriteLine("**********************************************************************");
                w.WriteLine("异常发生的时间 ---\r\n\t{0}", DateTime.Now.ToString());
                w.WriteLine("用户异常注释 ---\r\n\t{0}", customMsg);
                w.WriteLine("异常消息 ---\r\n\t{0}", ex.Message);
                w.WriteLine("异常来源名称 ---\r\n\t{0}", ex.Source);
                w.WriteLine("引发异常的方法 ---\r\n\t{0}", ex.TargetSite);
                w.WriteLine("堆栈的内容 ---\r\n{0}", ex.StackTrace);
                w.WriteLine("**********************************************************************");

                w.Close();
            }
            catch   { }
            // The rethrow sits outside the try, so it happens even when the log could not be
            // written.
            if (bThrow)
                throw ex;
        }

        public static void WriteLog(string ProcessName, string Msg)
        {

        }
        public static void WriteLog( string Msg)
        {
        }
        
    }
}
