using System.IO;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using RALVAZA.Windows.Controller;
using Xunit;
using ZHTJ.Tests.Client;

namespace ZHTJ.Tests.Lib
{
    /// <summary>离线导入窗口(003 FormDataUpdate)：普通与强制导入，导入失败时用备份恢复本地库</summary>
    [Collection("LoginUser")]
    public class FormDataUpdateTests : System.IDisposable
    {
        readonly ExchangeSeed seed = new ExchangeSeed();
        public void Dispose() { seed.Dispose(); }

        /// <summary>以下级单位的登录用户打开导入窗口，等它发出 EndTask 后按下关闭按钮</summary>
        DialogDriver RunImport(EDataOperaType type, string file)
        {
            ExchangeSeed.Client(seed.Lower, 2);
            ExchangeSeed.Reset();
            DialogDriver driver = new DialogDriver();
            using (FormDataUpdate form = new FormDataUpdate(type))
            {
                form._LocalFileName = file;
                form.ShowDialog();
            }
            driver.Dispose();
            return driver;
        }

        [Fact]
        public void OfflineImportNormalThenForcedBringsTheTask()
        {
            string taskFile = Path.Combine(seed.Folder, "task.dat");
            ClientInfoExport(taskFile);
            DialogDriver normal = RunImport(EDataOperaType.Task_Import_Offline_Normal, taskFile);
            Assert.Single(normal.ClosedProgress);
            Assert.Equal(2, ExchangeSeed.Scalar(seed.Lower, "select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));

            DialogDriver forced = RunImport(EDataOperaType.Task_Import_Offline_Force, taskFile);
            Assert.Single(forced.ClosedProgress);
            Assert.Empty(forced.Messages);
            Assert.Equal(1L, System.Convert.ToInt64(ExchangeSeed.Scalar(seed.Lower, "select count(*) from tbTaskInfo")));
        }

        [Fact]
        public void FailedImportRestoresTheBackup()
        {
            string badFile = Path.Combine(seed.Folder, "bad.dat");
            File.WriteAllBytes(badFile, new byte[] { 1, 2, 3, 4 });
            DialogDriver driver = RunImport(EDataOperaType.Task_Import_Offline_Normal, badFile);
            Assert.Contains("数据库导入数据出现错误,\n现在将使用备份恢复数据库", driver.Messages);
            Assert.Contains("恢复数据库备份成功", driver.Messages);
            Assert.Equal("年度土地统计", ExchangeSeed.Scalar(seed.Upper, "select Title from tbTaskInfo where TaskInfoID = 100001"));
            Assert.Equal(0L, System.Convert.ToInt64(ExchangeSeed.Scalar(seed.Lower, "select count(*) from tbTaskInfo")));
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
