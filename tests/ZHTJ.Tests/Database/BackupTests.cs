using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using RALVAZA.Base.Utility;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>OleDBBackupUtility：DDL 前备份、失败后还原，状态记在启动目录的 EVMETIX_Server.xml</summary>
    [Collection("LoginUser")]
    public class BackupTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        readonly string statusFile = Path.Combine(Application.StartupPath, "EVMETIX_Server.xml");
        readonly string backupDir = Path.Combine(Application.StartupPath, "DataBase");

        public BackupTests()
        {
            Directory.CreateDirectory(backupDir);
            File.WriteAllText(statusFile, "<root/>");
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
