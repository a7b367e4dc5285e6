/*
 * Moves data between an upper database (organ 1) and a lower one (organ 2) through .dat files. It
 * covers task export and import, task data sent back up, a local-info file driving the upper
 * export, a server answer built by WebImport, and system tables that only a newer version
 * overwrites. Each step builds a fresh module through ExchangeSeed.Client, which resets the
 * process-wide module. The LoginUser collection makes xUnit run these tests one at a time with the
 * other classes that share it. Every export and import is expected to return 0.
 */
using System.IO;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using Xunit;

namespace ZHTJ.Tests.Lib
{
    /// <summary>数据交换引擎：.dat 文件的导出与导入、本地信息、版本表、服务端应答</summary>
    [Collection("LoginUser")]
    public class DataUpdateTests : System.IDisposable
    {
        readonly ExchangeSeed seed = new ExchangeSeed();
        public void Dispose() { seed.Dispose(); }

        /// <summary>
        /// Builds a package from user 100001 for organ orgID that names the seeded task with value
        /// 1; dataType picks the package kind, 1 for tasks and 4 for task data in these tests.
        /// </summary>
        static DataPackage Request(int dataType, string orgID)
        {
            ClientInfo client = new ClientInfo();
            client.OrgID = orgID;
            client.UserID = "100001";
            DataPackage p = new DataPackage(client);
            p.DataType = dataType;
            p.Tasks.Add(ExchangeSeed.TaskID.ToString(), 1);
            return p;
        }

        [Fact]
        public void TaskThenTaskDataTravelByDatFileAndStatusesMove()
        {
            string taskFile = Path.Combine(seed.Folder, "task.dat"), dataFile = Path.Combine(seed.Folder, "data.dat");
            // The upper side writes the task package for organ 2, and the lower side reads it; the
            // false argument is the non-forced import.
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).ExportTask(Request(1, "2"), taskFile));
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).Import(taskFile, false));

            // 任务、报表定义、版本与数据表结构到达下级；本单位的任务单元由下级接收(已发布)
            Assert.Equal("年度土地统计", seed.Lower.Scalar("select Title from tbTaskInfo where TaskInfoID = 100001"));
            Assert.Equal(1, seed.Lower.Scalar("select VerNumber from tbVersion where TableName = 'TBTASKINFO' and PKValue = 100001"));
            Assert.Equal("土地调查表", seed.Lower.Scalar("select FORM_NAME from Sys_FormDef where FORM_ID = 1"));
            // Status 2 with AcceptOrganID 2 shows the lower unit received the task as its own.
            Assert.Equal(2, seed.Lower.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));
            Assert.Equal(2, seed.Lower.Scalar("select AcceptOrganID from tbTaskOrganInfo where TaskOrganID = 100001"));

            // 下级填报并提交上报(待上报，下一接收单位为部)，导出任务数据：状态 4 改为 7
            seed.Lower.Exec("INSERT INTO tbLandSurvey VALUES (200001, 300001, 12.5, 7.5, 20, '已核实')",
                "INSERT INTO tbTaskOrganFormInfo VALUES (1, 100001, 100001, 300001)",
                "UPDATE tbTaskOrganInfo SET AcceptStatusNum = 4, NextAcceptOrganID = 1 WHERE TaskOrganID = 100001");
            // The request is built for organ 2 and sent by the lower side's module.
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).ExportTaskData(Request(4, "2"), dataFile));
            Assert.Equal(7, seed.Lower.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));

            // 部导入：数据行到达，已上报的单元由部接收为已发布
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).Import(dataFile, false));
            Assert.Equal("已核实", seed.Upper.Scalar("select Memo from tbLandSurvey where FieldFKID = 300001"));
            // The value comes back as a double, so the expected value must be 20.0; Assert.Equal
            // on boxed values would not match an int 20.
            Assert.Equal(20.0, seed.Upper.Scalar("select AreaTotal from tbLandSurvey where FieldFKID = 300001"));
            Assert.Equal(300001, seed.Upper.Scalar("select TaskFormStorePKID from tbTaskOrganFormInfo where TaskOrganID = 100001"));
            Assert.Equal(2, seed.Upper.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));
            // The upper side now owns the accepted unit as organ 1, with status 2 as on the lower
            // side earlier.
            Assert.Equal(1, seed.Upper.Scalar("select AcceptOrganID from tbTaskOrganInfo where TaskOrganID = 100001"));
        }
        [Fact]
        public void LocalInfoFileDrivesTheUpperExportOfTasksTheLowerLacks()
        {
            string infoFile = Path.Combine(seed.Folder, "info.dat"), taskFile = Path.Combine(seed.Folder, "task.dat");
            // The lower side's local info replaces a hand-built request, so the upper export sends
            // whatever tasks that file shows the lower lacks.
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).ExportLocInfo(infoFile));
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).ExportTask(infoFile, taskFile));
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).Import(taskFile, false));
            Assert.Equal("年度土地统计", seed.Lower.Scalar("select Title from tbTaskInfo where TaskInfoID = 100001"));
        }

        [Fact]
        public void ServerAnswersAClientPackageWithTheTasksForItsOrgan()
        {
            string infoFile = Path.Combine(seed.Folder, "info.dat"), answerFile = Path.Combine(seed.Folder, "answer.dat");
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).ExportLocInfo(infoFile));
            // Drops the module left by Client so the web client built next is a separate instance
            // for the server user.
            ExchangeSeed.Reset();
            RALVAZA.Base.User server = new RALVAZA.Base.User();
            server.OrganID = 1;
            server.UserName = "国土WebService";
            byte[] answer;
            // WebImport takes the raw bytes of the lower's info file and returns the answer as
            // bytes, saved as a .dat for the lower to import.
            Assert.Equal(0, DataUpdateModule.CreateWebClient(seed.Upper.Open(), server).WebImport(File.ReadAllBytes(infoFile), out answer));
            File.WriteAllBytes(answerFile, answer);
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).Import(answerFile, false));
            Assert.Equal(2, seed.Lower.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 100001"));
        }

        [Fact]
        public void VersionedSystemTableIsReplacedOnlyByANewerVersion()
        {
            string file = Path.Combine(seed.Folder, "data.dat");
            // The upper name changes without a version bump, so the first exchange leaves the
            // lower's old name in place.
            seed.Upper.Exec("UPDATE Sys_OrganClass SET ClassName = '示例省自然资源厅' WHERE OrganClassID = 2");
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).ExportTaskData(Request(4, "2"), file));
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).Import(file, false));
            Assert.Equal("示例省国土资源厅", seed.Lower.Scalar("select ClassName from Sys_OrganClass where OrganClassID = 2"));

            // With version 2 the next import replaces the row and copies the version number to the
            // lower's tbVersion.
            seed.Upper.Exec("UPDATE tbVersion SET VerNumber = 2 WHERE TableName = 'SYS_ORGANCLASS'");
            Assert.Equal(0, ExchangeSeed.Client(seed.Upper, 1).ExportTaskData(Request(4, "2"), file));
            Assert.Equal(0, ExchangeSeed.Client(seed.Lower, 2).Import(file, false));
            Assert.Equal("示例省自然资源厅", seed.Lower.Scalar("select ClassName from Sys_OrganClass where OrganClassID = 2"));
            Assert.Equal(2, seed.Lower.Scalar("select VerNumber from tbVersion where TableName = 'SYS_ORGANCLASS'"));
        }
    }
}
