/*
 * Starts the web services executable under mono on a free loopback port, passing each setting as a
 * quoted argument. The constructor returns only after the first output line shows a listening
 * address. Dispose kills the process and waits up to ten seconds for it to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ZHTJ.Tests.Web
{
    /// <summary>在空闲的 127.0.0.1 端口上启动替身服务器（stubs/WebServices 的 WebServices.exe），用完停下</summary>
    public sealed class WebServer : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the port is fixed before it goes
        /// into both the Port= argument and ServerIP.
        /// </summary>
        public readonly int Port = FreePort();
        private Process process;

        /// <summary>客户端设置里的服务器地址形式</summary>
        public string ServerIP { get { return "http://127.0.0.1:" + Port + "/"; } }

        public WebServer(params string[] settings)
        {
            string exe = Exe();
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" Port=" + Port);
            foreach (string s in settings) psi.Arguments += " \"" + s + "\"";
            psi.WorkingDirectory = Path.GetDirectoryName(exe);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            process = Process.Start(psi);
            // 监听开始后第一行输出服务器地址
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("http://")) throw new InvalidOperationException("服务器未启动: " + line);
        }

        public void Dispose()
        {
            if (process == null) return;
            // Kill throws InvalidOperationException for a process that has already exited, and
            // that case is ignored.
            try { process.Kill(); process.WaitForExit(10000); } catch (InvalidOperationException) { }
            process.Dispose();
            // Clearing the field makes a second Dispose return at once.
            process = null;
        }

        private static int FreePort()
        {
            // Binding port 0 lets the system pick a free port; the listener is stopped right away
            // so the server process can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>与测试同一配置（bin/Debug 或 bin/Release）构建出的 WebServices.exe</summary>
        private static string Exe()
        {
            // Worked: with BaseDirectory ".../bin/Debug/", trimming the slash gives
            // ".../bin/Debug", whose file name is "Debug", so the path ends in
            // stubs/WebServices/bin/Debug/WebServices.exe.
            return Path.Combine(DialogDriver.Root, "stubs", "WebServices", "bin", Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')), "WebServices.exe");
        }
    }
}
