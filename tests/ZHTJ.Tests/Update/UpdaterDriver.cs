/*
 * Runs in a child process as the updater's front end for the tests. It either calls the updater's
 * own entry point and presses install once log text appears, or builds MainForm directly and calls
 * its check and optional download methods. DialogDriver answers every message box with Yes and
 * keeps its text; that text and the log text are written as result files for the parent test to
 * read. Client stands in for the main program.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ZHTJ.Tests.Update
{
    /// <summary>
    /// 在子进程中驱动升级程序的 MainForm（Mono 的 Application.StartupPath 取自进程的命令行，
    /// 只有子进程才能让它指向测试的程序目录）。结果写到程序目录下的 result-*.txt。
    /// args[0]：主程序进程ID（"-" 表示没有）；args[1]：check、install 或 run(经升级程序入口按“安装”)
    /// </summary>
    public static class UpdaterDriver
    {
        public static void Main(string[] args)
        {
            string dir = Application.StartupPath;
            // 升级程序弹出的消息框答“是”，记下其内容
            DialogDriver dialogs = new DialogDriver { Answer = DialogResult.Yes };
            if (args[1] == "run")
            {
                // 如用户所为：升级程序的入口带主程序进程ID启动，列出更新后按“安装”；进程的退出码即升级程序的
                System.Windows.Forms.Timer install = new System.Windows.Forms.Timer { Interval = 200 };
                // The timer polls every 200 ms until the first open form shows log text, then
                // stops so that install is pressed only once; the log is saved as that form
                // closes.
                install.Tick += delegate
                {
                    Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
                    if (main == null || Text(main) == "") return;
                    install.Stop();
                    main.FormClosing += delegate { Write(dir, "result-log.txt", Text(main)); };
                    ((Button)main.Controls.Find("button1", true)[0]).PerformClick();
                };
                install.Start();
                // Main is private and static, so it is found with NonPublic and Static binding and
                // given an array holding only the process ID.
                Type.GetType("Update.Program, update").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { args[0] } });
            }
            else
            {
                // "-" becomes an empty string for the constructor.
                Form form = (Form)Activator.CreateInstance(Type.GetType("Update.MainForm, update"), args[0] == "-" ? "" : args[0]);
                DialogDriver.Call(form, "InitDataShow");
                Write(dir, "result-check.txt", Text(form));
                // result-check keeps the text after the check, and result-log the text after the
                // download when install was requested.
                if (args[1] == "install") DialogDriver.Call(form, "DownLoadFileForServer");
                Write(dir, "result-log.txt", Text(form));
            }
            dialogs.Dispose();
            Write(dir, "result-boxes.txt", string.Join("\n====\n", dialogs.Messages.ToArray()));
            // Check and install exit with 0; run does not call Exit, so the process exit code is
            // the updater's own.
            if (args[1] != "run") Environment.Exit(0);
        }

        /// <summary>代替主程序：被启动时留下标记文件；带参数时是运行中的主程序，一直运行到被关掉</summary>
        public static void Client(string[] args)
        {
            // With any argument the process sleeps forever and writes nothing, playing the running
            // main program; the marker is written only when it is started without arguments.
            if (args.Length > 0) Thread.Sleep(Timeout.Infinite);
            Write(Application.StartupPath, "result-client.txt", "started");
        }

        static string Text(Form form) { return DialogDriver.Field<RichTextBox>(form, "richTextBox1").Text; }

        static void Write(string dir, string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text, Encoding.UTF8);
        }
    }
}
