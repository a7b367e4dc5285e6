/*
 * Runs the updater end to end against a local python3 http.server. Each test gets its own
 * temporary root holding an app folder and a server folder. The app folder has the test output's
 * top-level files, version.xml, and two emitted executables; the server folder is a copy of the
 * update server files. Tests replace server files as needed, start the server (which writes
 * update.xml with its port), run the driver in a child mono process, and read back its result
 * files, exit code, and the client database. Dispose stops the server and deletes the root.
 */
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
        /// <summary>
        /// The main program's file name; here it is emitted as a stub that calls
        /// UpdaterDriver.Client.
        /// </summary>
        const string ClientExe = "国土资源信息化建设情况统计网络直报系统应用端.exe";
        /// <summary>
        /// A new GUID for each test instance keeps tests from sharing folders.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "zhtj-upd-" + Guid.NewGuid().ToString("N"));
        readonly string app, srv, repo = DialogDriver.Root;
        /// <summary>
        /// server is the running http.server, or null when stopped; exitCode holds the last
        /// driver's exit code.
        /// </summary>
        Process server;
        int exitCode;

        public UpdaterTests()
        {
            app = Path.Combine(root, "app");
            srv = Path.Combine(root, "server");
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            Copy(Path.Combine(repo, "002_Update", "UpdateServer"), srv, SearchOption.AllDirectories);
            // TopDirectoryOnly copies the output's files but none of its subfolders.
            Copy(bin, app, SearchOption.TopDirectoryOnly);
            File.Copy(Path.Combine(repo, "002_Update", "version.xml"), Path.Combine(app, "version.xml"), true);
            // Both executables are written into app, so a process started from them has app as its
            // StartupPath.
            EmitExe("driver.exe", "Main");
            EmitExe(ClientExe, "Client");
        }

        static void Copy(string from, string to, SearchOption opt)
        {
            foreach (string f in Directory.GetFiles(from, "*", opt))
            {
                // Swaps the source root for the target root; for example, from "/x/bin/" and file
                // "/x/bin/a.dll" give to + "/a.dll", because TrimEnd removes the trailing slash
                // before the length is taken.
                string t = to + f.Substring(from.TrimEnd('/').Length);
                Directory.CreateDirectory(Path.GetDirectoryName(t));
                File.Copy(f, t, true);
            }
        }

        /// <summary>在程序目录中生成一个只调用 UpdaterDriver.method(args) 的 exe</summary>
        void EmitExe(string file, string method)
        {
            // The app folder is given as the save directory, so Save writes the file there.
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(Path.GetFileNameWithoutExtension(file)), AssemblyBuilderAccess.Save, app);
            TypeBuilder tb = ab.DefineDynamicModule("m", file).DefineType("P", TypeAttributes.Public);
            MethodBuilder mb = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
            ILGenerator il = mb.GetILGenerator();
            // The body passes its string[] argument straight to the chosen public static
            // UpdaterDriver method and returns.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(UpdaterDriver).GetMethod(method));
            il.Emit(OpCodes.Ret);
            tb.CreateType();
            // Setting the entry point lets mono run the saved file as an executable.
            ab.SetEntryPoint(mb);
            ab.Save(file);
        }

        public void Dispose()
        {
            StopServer();
            // Removes everything the test created, including result files and the database.
            Directory.Delete(root, true);
        }

        /// <summary>在空闲端口上启动 python3 http.server，update.xml 指向它</summary>
        void StartServer()
        {
            // Port 0 makes the system choose a free port, which is released again so that
            // http.server can bind it.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // update.xml is rewritten on every start so that the updater targets this port.
            File.WriteAllText(Path.Combine(app, "update.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><ServerIP>http://127.0.0.1:" + port + "/</ServerIP></root>");
            // Output and error are redirected and read asynchronously so that the server's writes
            // never fill a pipe.
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 " + port) { WorkingDirectory = srv, UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            server.BeginErrorReadLine();
            server.BeginOutputReadLine();
            // Tries to connect up to 100 times, 100 ms apart (about 10 s), and returns on the
            // first success.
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
            // The process is killed only if it is still running, then waited for; setting null
            // makes a second call do nothing.
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            server.Dispose();
            server = null;
        }

        /// <summary>子进程运行 driver.exe，返回 result-name.txt 的内容</summary>
        string Run(string pid, string job)
        {
            // The driver's console output is appended to driver.log in app, and pid and job are
            // its two arguments.
            ProcessStartInfo psi = new ProcessStartInfo("sh", "-c \"mono driver.exe " + pid + " " + job + " >>driver.log 2>&1\"") { WorkingDirectory = app, UseShellExecute = false };
            // MONO_IOMAP=all tells Mono to ignore differences in path case and separators.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                // Waits up to 120 s, then kills the child and fails the test.
                if (!p.WaitForExit(120000)) { p.Kill(); throw new TimeoutException("updater driver"); }
                exitCode = p.ExitCode;
            }
            // Returns result-check; the other result files are read through Result.
            return Result("check");
        }

        string Result(string name)
        {
            string f = Path.Combine(app, "result-" + name + ".txt");
            // Returns null when the driver did not write that file.
            return File.Exists(f) ? File.ReadAllText(f) : null;
        }

        /// <summary>客户端数据库 epdmdb.mdb：由应用端的建库脚本经 Jet 替身建出</summary>
        void CreateClientDatabase()
        {
            // Built from the same SQL file the seeded test database uses.
            JetStandIn.DatabaseFile.Create(Path.Combine(app, "epdmdb.mdb"), ZHTJ.Tests.Database.SeededDatabase.SqlFile());
        }

        object Scalar(string sql)
        {
            // Each call opens its own connection to the app's database file.
            using (JetStandIn.OleDbConnection conn = new JetStandIn.OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(app, "epdmdb.mdb")))
            using (JetStandIn.OleDbCommand cmd = new JetStandIn.OleDbCommand(sql, conn))
            {
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>服务器上换一份 version.xml，另放几个文件（名称, 内容）</summary>
        void ServerFiles(string files, params string[] nameText)
        {
            // Replaces the server's version.xml with the given File elements, then writes the name
            // and content pairs, so nameText must have an even length.
            File.WriteAllText(Path.Combine(srv, "version.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><root ID=\"0\">" + files + "</root>");
            for (int i = 0; i < nameText.Length; i += 2) File.WriteAllText(Path.Combine(srv, nameText[i]), nameText[i + 1]);
        }

        [Fact]
        public void InstallCopiesTheFilesRunsAndRecordsTheScriptAndStartsTheClientAgain()
        {
            CreateClientDatabase();
            StartServer();
            // 运行中的主程序：升级程序由它的进程ID找到它，问过“确认”后关掉它再复制，装完重新启动主程序，退出码 0
            ProcessStartInfo psi = new ProcessStartInfo("mono", ClientExe + " running") { WorkingDirectory = app, UseShellExecute = false };
            Process client = Process.Start(psi);
            try
            {
                // The stub's pid goes to the updater; the stub must have exited within 10 s.
                Run(client.Id.ToString(), "run");
                Assert.True(client.WaitForExit(10000));
            }
            finally
            {
                // Makes sure no stub process outlives the test.
                if (!client.HasExited) client.Kill();
                client.Dispose();
            }
            Assert.Equal(0, exitCode);
            // The installed files match the server's: the help file goes into its subfolder, the
            // script is kept, and version.xml is replaced.
            Assert.Equal(File.ReadAllText(Path.Combine(srv, "Help", "ReadMe.txt")), File.ReadAllText(Path.Combine(app, "Help", "ReadMe.txt")));
            Assert.True(File.Exists(Path.Combine(app, "001.sql.txt")));
            Assert.Equal(File.ReadAllText(Path.Combine(srv, "version.xml")), File.ReadAllText(Path.Combine(app, "version.xml")));
            Assert.Contains("执行数据库脚本文件：001.sql.txt 更新数据库成功！", Result("log"));
            // The script's effect is checked through the row count in tbVersionNote.
            Assert.Equal(2L, Convert.ToInt64(Scalar("select count(*) from tbVersionNote")));
            // 记录的是整个脚本，不只是最后一个 GO 之后的部分
            Assert.Equal(File.ReadAllText(Path.Combine(srv, "001.sql.txt")), Scalar("select SqlText from tbDataBaseManage where SqlFileName='001.sql.txt'"));
            Assert.Equal("现在要安装更新后的系统吗？如果要安装，系统将自动关闭？\n====\n更新完成！", Result("boxes"));
            // Polls for the restarted client's marker file for up to about 10 s.
            for (int i = 0; i < 100 && Result("client") == null; i++) Thread.Sleep(100);
            Assert.Equal("started", Result("client"));
            // 装过之后再检查：没有要更新的
            Assert.Equal("没有更新的版本下载", Run("-", "check"));
        }

        [Fact]
        public void AFailingScriptIsRolledBackNotRecordedNotCopiedAndListedAgain()
        {
            CreateClientDatabase();
            // The second batch, after GO, fails, so the table created by the first batch must be
            // rolled back as well.
            ServerFiles("<File Name=\"002.sql.txt\" Ver=\"1.0\" Path=\"\">坏脚本</File>",
                "002.sql.txt", "create table tbVersionNote (NoteID int)\r\nGO\r\ninsert into tbNoSuchTable values (1)\r\n");
            StartServer();
            Run("-", "install");
            Assert.Contains("执行数据库脚本文件：002.sql.txt 更新数据库失败！", Result("log"));
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from tbDataBaseManage")));
            // Table existence is read from sqlite_master in the database file.
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from sqlite_master where name='tbVersionNote'")));
            Assert.False(File.Exists(Path.Combine(app, "002.sql.txt")));
            // Nothing was recorded or copied, so the next check lists the script again.
            Assert.Contains("1、002.sql.txt 需要更新", Run("-", "check"));
        }

        [Fact]
        public void ScriptsRunInTheOrderOfTheirNumbers()
        {
            CreateClientDatabase();
            // As text, "10" sorts before "9"; 9 creates the table that 10 inserts into, so NoteID
            // 10 can only be read if 9 ran first.
            ServerFiles("<File Name=\"10.sql.txt\" Ver=\"1.0\" Path=\"\">二</File><File Name=\"9.sql.txt\" Ver=\"1.0\" Path=\"\">一</File>",
                "10.sql.txt", "insert into tbVersionNote (NoteID) values (10)", "9.sql.txt", "create table tbVersionNote (NoteID int)");
            StartServer();
            Run("-", "install");
            Assert.Contains("执行数据库脚本文件：10.sql.txt 更新数据库成功！", Result("log"));
            Assert.Equal(10L, Convert.ToInt64(Scalar("select NoteID from tbVersionNote")));
        }

        [Fact]
        public void AFileOutsideTheProgramFolderIsRefused()
        {
            // The server does have outside.txt, so only the path check keeps it out of root.
            ServerFiles("<File Name=\"../outside.txt\" Ver=\"1.0\" Path=\"\">越界</File>", "outside.txt", "x");
            StartServer();
            Run("-", "install");
            Assert.StartsWith("安装更新失败！\r\n原因：文件：../outside.txt 的路径不在程序目录内！", Result("boxes"));
            // root is the parent of app, which is where ../outside.txt would have landed.
            Assert.False(File.Exists(Path.Combine(root, "outside.txt")));
        }

        [Fact]
        public void CheckListsOnlyTheFilesWhoseVersionIsNewer()
        {
            StartServer();
            string text = Run("-", "check");
            Assert.StartsWith("需要更新的文件列表：", text);
            Assert.Contains("1、ReadMe.txt 需要更新", text);
            Assert.Contains("2、001.sql.txt 需要更新", text);
            // The updater itself does not appear in the list.
            Assert.DoesNotContain("update.exe", text);
            // An empty boxes file means a plain check showed no message box.
            Assert.Equal("", Result("boxes"));
        }

        [Fact]
        public void CheckWithTheServerDownSaysTheDownloadFailed()
        {
            StartServer();
            // Starting and then stopping leaves update.xml pointing at a closed port; the check
            // text stays empty and the failure appears in a message box.
            StopServer();
            Assert.Equal("", Run("-", "check"));
            Assert.StartsWith("下载远程服务器上的版本文件：version.xml 失败！", Result("boxes"));
        }
    }
}
