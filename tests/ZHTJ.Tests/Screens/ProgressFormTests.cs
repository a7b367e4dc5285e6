/*
 * Runs a real task export on a worker thread while a ProgressForm, subscribed to the engine's
 * three update events, is shown on the test thread. The test thread pumps messages until the
 * worker ends. It then checks the form's label, bar and close button, and that the output file
 * exists.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>进度窗体跟着数据交换引擎(在后台线程导出任务)的事件走，收到结束消息 EndTask 后满格并露出关闭按钮</summary>
    public class ProgressFormTests : ScreenTest
    {
        [Fact]
        public void FollowsTheEngineFromAWorkerThreadAndClosesOnItsEndMessage()
        {
            AddTask(601, "2026年土地调查");
            string file = Path.Combine(Seed.Folder, "任务.dat");
            ProgressForm progress = new ProgressForm();
            progress.Show();
            var db = Seed.Open();
            DataUpdateModule dum = DataUpdateModule.CreateWinClient(db, 4, new DeskClient(), User);
            dum.BeforUpdate += progress.OnUpdate;
            dum.OnUpdate += progress.OnUpdate;
            dum.AfterUpdate += progress.OnUpdate;
            DataPackage dp = new DataPackage(new ClientInfo { UserID = User.UserID.ToString(), OrgID = "1" });
            dp.AcceptOrgs.Add(1);
            dp.Tasks.Add("601", 1);
            dp.DataType = 1;
            // EndTask is sent by the test itself after ExportTask returns, from the worker thread,
            // just like the engine's events.
            Thread worker = new Thread(() => { dum.ExportTask(dp, file); progress.OnUpdate(this, new MsgArg("EndTask")); });
            worker.Start();
            // Pumping messages lets updates marshalled from the worker reach the form; the sleep
            // avoids a busy loop.
            while (worker.IsAlive) { Application.DoEvents(); Thread.Sleep(20); }
            // Detaching the handlers means nothing later calls into this form once it is closed.
            dum.BeforUpdate = dum.OnUpdate = dum.AfterUpdate = null;
            db.Dispose();

            ProgressBar bar = Field<ProgressBar>(progress, "ProgressBar1");
            Button close = Field<Button>(progress, "btnClose");
            Assert.Equal("当前进度:导出完毕", Field<Label>(progress, "lblwarn").Text);
            Assert.Equal(bar.Maximum, bar.Value);
            Assert.True(close.Visible);
            Assert.True(File.Exists(file));
            Shot("ProgressForm");
            // Close is expected both to set DialogResult OK and to dispose the form, as the two
            // asserts check.
            close.PerformClick();
            Assert.Equal(DialogResult.OK, progress.DialogResult);
            Assert.True(progress.IsDisposed);
        }
    }
}
