using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib.Constant;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>OleDBBackupUtility：导入前备份、失败后还原(下次启动时补做)，状态记在启动目录的 EVMETIX_Server.xml</summary>
    [Collection("LoginUser")]
    public class BackupTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        readonly string statusFile = Path.Combine(Application.StartupPath, "EVMETIX_Server.xml");
        readonly string backupDir = Path.Combine(Application.StartupPath, "DataBase");
        readonly WinUser user = LoginUser.CreateInstance();

        public BackupTests()
        {
            // 启动目录里放应用端 exe 旁所带的：备份目录 DataBase 与状态文件
            string client = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(SeededDatabase.SqlFile())), "bin", new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')).Name);
            Assert.True(Directory.Exists(Path.Combine(client, "DataBase")));
            Directory.CreateDirectory(backupDir);
            File.Copy(Path.Combine(client, "EVMETIX_Server.xml"), statusFile, true);
            user.DbConnString = seed.ConnString;
            user.ServerIP = "127.0.0.1:1";   // 没有服务器在听
            user.ServerProxy = "";
        }

        public void Dispose()
        {
            File.Delete(statusFile);
            File.Delete(Path.Combine(backupDir, "TransDB.bak"));
            seed.Dispose();
        }

        string Status(string node)
        {
            var doc = new XmlDocument();
            doc.Load(statusFile);
            return doc.SelectSingleNode("/root/DBTransaction/" + node).InnerText;
        }

        [Fact]
        public void FailedChangeIsRestoredFromTheBackupAndTheStatusFileTellsIt()
        {
            OleDBBackupUtility.BeforeExecDB(seed.ConnString);
            Assert.True(File.Exists(Path.Combine(backupDir, "TransDB.bak")));
            Assert.Equal("False", Status("isSuccess"));
            Assert.Equal(seed.File, Status("LastUseDBName"));
            Assert.False(OleDBBackupUtility.LoginDBCheck(seed.ConnString));

            using (var db = seed.Open())
                db.ExecuteNonQuery("delete from Sys_BizNavigation");
            Assert.True(OleDBBackupUtility.Restore(seed.ConnString));
            Assert.Equal("True", Status("isSuccess"));
            Assert.True(OleDBBackupUtility.LoginDBCheck(seed.ConnString));
            using (var db = seed.Open())
                Assert.Equal(17, db.ExecuteScalar("select count(*) from Sys_BizNavigation"));
        }

        [Fact]
        public void FailedImportIsRestoredFromTheBackup()
        {
            ZHTJ.Tests.Lib.ExchangeSeed.Reset();
            string file = Path.Combine(seed.Folder, "任务.dat");
            File.WriteAllText(file, "不是数据包");
            string log = ZHTJ.Tests.Web.Dialogs.Run(EDataOperaType.LOCAL_Task_ImportUnForce, f => f._LocalFileName = file, null);
            Assert.Contains("恢复数据库备份成功", log);
            Assert.Equal("True", Status("isSuccess"));
        }

        [Fact]
        public void PendingRestoreIsDoneAtTheNextStart()
        {
            // 导入前做了备份，导入失败后没能恢复：状态文件记为未成功
            OleDBBackupUtility.BeforeExecDB(seed.ConnString);
            using (var db = seed.Open())
                db.ExecuteNonQuery("delete from Sys_BizNavigation");
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate { foreach (FormLogin f in Application.OpenForms.OfType<FormLogin>().ToArray()) f.Close(); };
                timer.Start();
                Assert.False(Program.Login(user));   // 登录窗体取消
            }
            Assert.Equal("True", Status("isSuccess"));
            using (var db = seed.Open())
                Assert.Equal(17, db.ExecuteScalar("select count(*) from Sys_BizNavigation"));
        }

        [Fact]
        public void SuccessfulChangeIsMarkedDoneAndKept()
        {
            OleDBBackupUtility.BeforeExecDB(seed.ConnString);
            using (var db = seed.Open())
                db.ExecuteNonQuery("delete from tbTaskClass");
            OleDBBackupUtility.AfterExecDB(seed.ConnString);
            Assert.Equal("True", Status("isSuccess"));
            Assert.NotEqual("", Status("EndTime"));
            using (var db = seed.Open())
                Assert.Equal(0, db.ExecuteScalar("select count(*) from tbTaskClass"));
        }
    }
}
