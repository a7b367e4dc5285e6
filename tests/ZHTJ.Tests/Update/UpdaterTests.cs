using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using Xunit;

namespace ZHTJ.Tests.Update
{
    /// <summary>
    /// 升级程序（002）：从本机 python3 http.server 检查、下载并安装更新。
    /// 每个测试建一个程序目录（测试输出的副本 + update.xml + version.xml），由子进程驱动 MainForm
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        const string ClientExe = "国土资源信息化建设情况统计网络直报系统应用端.exe";
        readonly string root = Path.Combine(Path.GetTempPath(), "zhtj-upd-" + Guid.NewGuid().ToString("N"));
        readonly string app, srv;
        Process server;

        public UpdaterTests()
        {
            app = Path.Combine(root, "app");
            srv = Path.Combine(root, "server");
            string bin = AppDomain.CurrentDomain.BaseDirectory, repo = bin;
            while (!Directory.Exists(Path.Combine(repo, "002_Update", "UpdateServer"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            Copy(Path.Combine(repo, "002_Update", "UpdateServer"), srv, SearchOption.AllDirectories);
            Copy(bin, app, SearchOption.TopDirectoryOnly);
            File.Copy(Path.Combine(repo, "002_Update", "version.xml"), Path.Combine(app, "version.xml"), true);
            EmitExe("driver.exe", "Main");
            EmitExe(ClientExe, "Client");
        }

        static void Copy(string from, string to, SearchOption opt)
        {
            foreach (string f in Directory.GetFiles(from, "*", opt))
            {
                string t = to + f.Substring(from.TrimEnd('/').Length);
                Directory.CreateDirectory(Path.GetDirectoryName(t));
                File.Copy(f, t, true);
            }
        }

        /// <summary>在程序目录中生成一个只调用 UpdaterDriver.method(args) 的 exe</summary>
        void EmitExe(string file, string method)
        {
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Path.GetFileNameWithoutExtension(file)), AssemblyBuilderAccess.Save, app);
            TypeBuilder tb = ab.DefineDynamicModule("m", file).DefineType("P", TypeAttributes.Public);
            MethodBuilder mb = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
            ILGenerator il = mb.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(UpdaterDriver).GetMethod(method));
            il.Emit(OpCodes.Ret);
            tb.CreateType();
            ab.SetEntryPoint(mb);
            ab.Save(file);
        }

        public void Dispose()
        {
            StopServer();
            Directory.Delete(root, true);
        }

        /// <summary>在空闲端口上启动 python3 http.server，update.xml 指向它</summary>
        void StartServer()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            File.WriteAllText(Path.Combine(app, "update.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><ServerIP>http://127.0.0.1:" + port + "/</ServerIP></root>");
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port) { WorkingDirectory = srv, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("http.server did not start");
        }

        void StopServer()
        {
            if (server == null) return;
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            server.Dispose();
            server = null;
        }

        /// <summary>子进程运行 driver.exe，返回 result-name.txt 的内容</summary>
        string Run(string pid, string job)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "driver.exe " + pid + " " + job) { WorkingDirectory = app, UseShellExecute = false };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("updater driver"); }
            }
            return Result("check");
        }

        string Result(string name)
        {
            string f = Path.Combine(app, "result-" + name + ".txt");
            return File.Exists(f) ? File.ReadAllText(f) : null;
        }

        [Fact]
        public void CheckListsOnlyTheFilesWhoseVersionIsNewer()
        {
            StartServer();
            string text = Run("-", "check");
            Assert.StartsWith("需要更新的文件列表：", text);
            Assert.Contains("1、ReadMe.txt 需要更新", text);
            Assert.Contains("2、001.sql.txt 需要更新", text);
            Assert.DoesNotContain("update.exe", text);
            Assert.Equal("", Result("boxes"));
        }

        [Fact]
        public void CheckWithTheServerDownSaysTheDownloadFailed()
        {
            StartServer();
            StopServer();
            Assert.Equal("", Run("-", "check"));
            Assert.StartsWith("下载远程服务器上的版本文件：version.xml 失败！", Result("boxes"));
        }
    }
}
