/*
 * Drives the offline import window through DialogDriver, which records closed windows and shown
 * messages. Each run first exports the task from the upper database. It then prepares the lower
 * database's login user and opens the window on the file. The tests check a normal import followed
 * by a forced one, and an unreadable file whose failure makes the window restore the local backup.
 */
using System.IO;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Lib
{
    /// <summary>离线导入窗口(003 FormDataUpdate)：普通与强制导入，导入失败时用备份恢复本地库</summary>
    [Collection("LoginUser")]
    public class FormDataUpdateTests : DialogDriver
    {
        readonly ExchangeSeed seed = new ExchangeSeed();
        public override void Dispose() { base.Dispose(); seed.Dispose(); }

        /// <summary>以下级单位的登录用户打开导入窗口，工作结束(EndTask)后按下关闭按钮</summary>
        void RunImport(EDataOperaType type, string file)
        {
            // Client is called only to fill the login user for organ 2 on the lower database;
            // Reset then drops its module so the window builds its own.
            ExchangeSeed.Client(seed.Lower, 2);
            ExchangeSeed.Reset();
            Run(new FormDataUpdate(type) { _LocalFileName = file });
        }

        [Fact]
        public void OfflineImportNormalThenForcedBringsTheTask()
        {
            string taskFile = Path.Combine(seed.Folder, "task.dat");
            ClientInfoExport(taskFile);
            RunImport(EDataOperaType.Task_Import_Offline_Normal, taskFile);
            // Exactly one window has closed after the first run.
            Assert.Single(Closed);
            Assert.Equal(2, seed.Lower.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));

            // The forced re-import is expected to add no messages and leave a single task, so
            // importing the same file twice does not duplicate it.
            int messages = Messages.Count;
            RunImport(EDataOperaType.Task_Import_Offline_Force, taskFile);
            Assert.Equal(2, Closed.Count);
            Assert.Equal(messages, Messages.Count);
            Assert.Equal(1L, System.Convert.ToInt64(seed.Lower.Scalar("select count(*) from tbTaskInfo")));
        }

        [Fact]
        public void FailedImportRestoresTheBackup()
        {
            string badFile = Path.Combine(seed.Folder, "bad.dat");
            // These bytes cannot be read as a package, so the import fails and the window falls
            // back to its backup.
            File.WriteAllBytes(badFile, new byte[] { 1, 2, 3, 4 });
            RunImport(EDataOperaType.Task_Import_Offline_Normal, badFile);
            Assert.Contains("数据库导入数据出现错误,\n现在将使用备份恢复数据库", Messages);
            Assert.Contains("恢复数据库备份成功", Messages);
            Assert.Equal("年度土地统计", seed.Upper.Scalar("select Title from tbTaskInfo where TaskInfoID = 100001"));
            // After the restore the lower database holds no task, while the upper one still does.
            Assert.Equal(0L, System.Convert.ToInt64(seed.Lower.Scalar("select count(*) from tbTaskInfo")));
        }

        void ClientInfoExport(string file)
        {
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo client = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo();
            client.OrgID = "2";
            client.UserID = "100001";
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage p = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage(client);
            p.DataType = 1;
            p.Tasks.Add(ExchangeSeed.TaskID.ToString(), 1);
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).ExportTask(p, file));
        }
    }
}
