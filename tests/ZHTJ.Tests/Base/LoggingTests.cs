/*
 * Exercises file logging and error logging on disk. The first test clears the Log folder under the
 * base directory and shrinks the default file logger so that each record gets its own numbered
 * file and the file count wraps. It also checks level filtering, the Output event and that logger
 * names are matched with their case. The second test checks that ErrProcessor.WriteLog appends
 * every error, including one it then throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RALVAZA.Base.Log;
using RALVAZA.Base.Tools;
using Xunit;

namespace ZHTJ.Tests.Base
{
    public class LoggingTests
    {
        /// <summary>
        /// Opens with FileShare.ReadWrite so the read does not fail while another handle still has
        /// the log open for writing.
        /// </summary>
        static string Read(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(fs))
                return reader.ReadToEnd();
        }

        // 日志目录与文件名按 FileLogger 自己的写法拼出
        [Fact]
        public void FileLoggerWritesNumberedFilesAndWrapsAroundAtMaxFileCount()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"\Log";
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            FileLogger logger = (FileLogger)LoggerManager.GetInstance().GetLogger("file");
            Assert.Same(logger, LoggerManager.GetInstance().GetLogger());
            // A size limit of 10 is below any one record, so record 1 goes to 0.log, 2 to 1.log
            // and 3 to 2.log, and record 4 wraps to 0.log and replaces record 1, as the asserts
            // below check.
            logger.MaxFileSize = 10;
            logger.MaxFileCount = 3;
            List<string> heard = new List<string>();
            logger.Output += (s, e) => heard.Add(e.Message);

            for (int i = 1; i <= 4; i++) logger.LogOperation("admin", "第" + i + "条导入记录已完成");
            logger.DefaultLevel = Logger.LEVEL_WARNING;
            logger.LogDebug("admin", "不应写入的调试信息");

            string first = Read(dir + @"\" + "0.log");
            Assert.Contains("[admin][操作]：第4条导入记录已完成", first);
            Assert.DoesNotContain("第1条", first);
            Assert.Contains("第2条", Read(dir + @"\" + "1.log"));
            Assert.Contains("第3条", Read(dir + @"\" + "2.log"));
            Assert.DoesNotContain("调试", first);
            // Four, not five: the debug message dropped by the warning level raised no Output
            // event either.
            Assert.Equal(4, heard.Count);
            Assert.Equal("[操作]：第1条导入记录已完成\r\n", heard[0]);
            Assert.ThrowsAny<Exception>(() => LoggerManager.GetInstance().GetLogger("File"));
        }

        [Fact]
        public void ErrProcessorAppendsEachErrorToErrLog()
        {
            if (File.Exists(ErrProcessor.LogFile)) File.Delete(ErrProcessor.LogFile);
            try { throw new InvalidOperationException("本地数据压缩错误！"); }
            catch (Exception ex) { ErrProcessor.WriteLog(ex, "导入任务", false); }
            Assert.Throws<Exception>(() => ErrProcessor.WriteLog(new Exception("第二个错误"), "", true));
            string text = File.ReadAllText(ErrProcessor.LogFile);
            Assert.Contains("用户异常注释 ---\r\n\t导入任务", text);
            Assert.Contains("本地数据压缩错误！", text);
            Assert.Contains("ErrProcessorAppendsEachErrorToErrLog", text);
            Assert.Contains("第二个错误", text);
        }
    }
}
