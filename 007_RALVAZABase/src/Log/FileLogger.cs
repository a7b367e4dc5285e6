/*
 * Writes log lines to numbered files in a Log folder under the application base directory, moving
 * to the next number once the current file passes MaxFileSize and wrapping after MaxFileCount
 * files. Log sets the folder up lazily on first use, resuming the most recently written file. It
 * then filters by level, writes one timestamped line and raises Output with the same message. Log
 * is synchronized on the instance, so the shared writer and counters change one call at a time.
 */
namespace RALVAZA.Base.Log
{
    using System;
    using System.IO;
    using System.Runtime.CompilerServices;
    public class FileLogger : Logger
    {
        #region private variables
        public long MaxFileSize = 1024 * 1024;
        public int MaxFileCount = 100;
        public StreamWriter LogFile = null;
        public int FileCount = -1;
        private int FileLength = -1;
        private string LogDir = "";
        #endregion

        public event LoggerOutputEventHandler Output;

        private StreamWriter GetStreamWriter()
        {
            // With the defaults, once 99.log passes 1 MiB, FileCount becomes (99+1)%100 = 0, and
            // 0.log is overwritten because the writer opens with append false.
            if (FileLength > MaxFileSize)
            {
                LogFile.Flush();
                LogFile.Close();
                FileCount = (FileCount + 1) % MaxFileCount;
                LogFile = new StreamWriter(LogDir +@"\"+ FileCount + ".log", false);
                FileLength = 0;
            }
            return LogFile;
        }

        private void Init()
        {
            //use the bindir in the logdir as prefix
            LogDir = System.AppDomain.CurrentDomain.BaseDirectory + @"\Log";
            if (!System.IO.Directory.Exists(LogDir))
            {
                System.IO.Directory.CreateDirectory(LogDir);
            }

            DateTime lastModifiedTime = DateTime.MinValue;
            string lastLogFileName = null;
            foreach (System.IO.FileInfo info in new System.IO.DirectoryInfo(LogDir).GetFiles())
            {
                if (lastModifiedTime.CompareTo(info.LastWriteTime) < 0)
                {
                    lastModifiedTime = info.LastWriteTime;
                    lastLogFileName = info.Name;
                }
            }
            if (lastLogFileName != null)
            {
                System.IO.FileStream fs = System.IO.File.OpenRead(LogDir + @"\" + lastLogFileName);
                FileLength = (int)fs.Length;
                fs.Close();
                LogFile = new StreamWriter(LogDir +@"\"+ lastLogFileName, true);
                // Numbering resumes from the newest file's name up to its first dot, so a newest
                // file not named like 7.log makes the parsing throw.
                FileCount = int.Parse(lastLogFileName.Substring(0, lastLogFileName.IndexOf(".")));
            }
            else
            {
                LogFile = new StreamWriter(LogDir +@"\0.log");
                FileCount = 0;
                FileLength = 0;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void Log(string user, string message, int logLevel)
        {
            if (LogFile == null)
            {
                Init();
            }
            //only if the logger is open and the level is allowed
            if (LogSwitch && DefaultLevel >= logLevel)
            {
                StreamWriter LogFile = GetStreamWriter();
                LogFile.Write(System.DateTime.Now+"：");
                LogFile.Write("[" + user + "]");
                LogFile.Write(message + "\r\n");
                LogFile.Flush();
                // Counts only the message's characters, not the timestamp, the user or the line
                // break, and characters rather than bytes, so a file grows somewhat past
                // MaxFileSize before it is rotated.
                FileLength += message.Length;
                LogEventArgs args = new LogEventArgs();
                args.Message = message + "\r\n";
                args.LogLevel = logLevel;
                args.user = user;
                
                if (Output != null)
                {
                    Output(this, args);
                }
            }
        }
    }
}
