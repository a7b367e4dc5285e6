/*
 * Starts the updater's Windows Forms message loop on MainForm, passing it the first command-line
 * argument, or an empty string when there is none.
 */
using System;
using System.Windows.Forms;

namespace Update
{
    static class Program
    {
        /// <summary>
        /// 升级程序入口：args[0] 为主程序的进程ID，没有时为空串
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : ""));
        }
    }
}
