/*
 * Drives the task definition window (node 101) through its toolbar buttons and checks both the
 * tree and the tbTaskClass rows. Group names come from an input dialog that the OnDialog hook
 * fills with m_Name, so Press sets m_Name before it clicks. The second test runs the new-task
 * wizard, checks the task, form, unit and version rows it writes, and then shows that a group
 * holding a task cannot be deleted.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>任务定义(导航 101)：任务分组的增、改名、删(同组内不重名，有任务的不删)，新建任务向导</summary>
    public class TaskManageTests : ScreenTest
    {
        /// <summary>
        /// Text the dialog hook enters at the next name prompt; Press sets it, and delete calls
        /// pass null.
        /// </summary>
        string m_Name;

        public TaskManageTests()
        {
            // 分组名输入框：填入 m_Name 并确定
            OnDialog = f =>
            {
                // Any form without a text box or an accept button gets false; the name prompt is
                // filled, accepted, and gets true.
                TextBox txt = f.Controls.OfType<TextBox>().FirstOrDefault();
                if (txt == null || f.AcceptButton == null) return false;
                txt.Text = m_Name;
                ((Button)f.AcceptButton).PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Reads the window's private tvClass field through Field instead of searching the
        /// controls.
        /// </summary>
        TreeView Tree(TaskManage win) { return Field<TreeView>(win, "tvClass"); }

        void Press(TaskManage win, string button, string name)
        {
            m_Name = name;
            Field<ToolStripButton>(win, button).PerformClick();
            // DoEvents lets queued window messages run before the caller looks at the tree or at
            // Messages.
            Application.DoEvents();
        }

        [Fact]
        public void GroupNameIsUniqueInItsGroupOnAddAndRenameAndAnEmptyGroupIsDeleted()
        {
            TaskManage win = Open<TaskManage>("101");
            // The window opens with 统计任务 selected, and a group added beneath it gets ClassDeep 2.
            Assert.Equal("统计任务", Tree(win).SelectedNode.Text);
            Press(win, "tsbtnAddGroup", "年报任务");
            Assert.Equal(2L, Convert.ToInt64(Seed.Scalar("select ClassDeep from tbTaskClass where ClassName = '年报任务'")));
            Assert.Equal("年报任务", Tree(win).SelectedNode.Text);   // 新分组成为所选
            // Selecting the top node again makes the second add happen under the same parent,
            // where the name already exists.
            Tree(win).SelectedNode = Tree(win).Nodes[0];
            Press(win, "tsbtnAddGroup", "年报任务");   // 同一分组下重名
            Assert.Contains("该分组已经存在，请换别的分组名称！", Messages);
            // The rejected add leaves exactly one row named 年报任务.
            Assert.Equal(1L, Convert.ToInt64(Seed.Scalar("select count(*) from tbTaskClass where ClassName = '年报任务'")));
            // 同级的另一分组改成“年报任务”被拒，改成新名称可以
            Press(win, "tsbtnAddGroup", "季报任务");
            Messages.Clear();
            Press(win, "tsbtnEditGroup", "年报任务");
            Assert.Equal(new[] { "该分组已经存在，请换别的分组名称！" }, Messages.ToArray());
            Press(win, "tsbtnEditGroup", "月报任务");
            // After the accepted rename, the top node's children are 年报任务 and then 月报任务.
            Assert.Equal(new[] { "年报任务", "月报任务" }, Tree(win).Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

            // Nodes.Find matches node keys, so each group node is keyed by its TaskClassID as
            // text.
            Tree(win).SelectedNode = Tree(win).Nodes.Find(Seed.Scalar("select TaskClassID from tbTaskClass where ClassName = '年报任务'").ToString(), true)[0];
            Shot("TaskManage");
            // Deleting the empty group removes both its row and its node, which leaves 月报任务 as the
            // only group at depth 2.
            Press(win, "tsbtnDeleteGroup", null);
            Assert.Equal("月报任务", Seed.Scalar("select ClassName from tbTaskClass where ClassDeep = 2"));
            Assert.Equal("月报任务", Assert.Single(Tree(win).Nodes[0].Nodes.Cast<TreeNode>()).Text);
        }

        [Fact]
        public void WizardPublishesATaskAndAGroupWithTasksIsNotDeleted()
        {
            TaskManage win = Open<TaskManage>("101");
            // AddTask disposes the definition window and opens the wizard as the single MDI child
            // of that type.
            Click(win, "AddTask");
            TaskGuidForm wizard = Main.MdiChildren.OfType<TaskGuidForm>().Single();
            Assert.True(win.IsDisposed);
            Field<TextBox>(wizard, "txtTitle").Text = "2026年土地调查";
            CheckedListBox forms = Field<CheckedListBox>(wizard, "clbForms"), organs = Field<CheckedListBox>(wizard, "clbOrgans");
            Assert.Equal("土地调查表", forms.Items[0].ToString());
            // The organ list offers three units, and all of them are checked so the task is issued
            // to each one.
            Assert.Equal(new[] { "国土资源部", "示例省国土资源厅", "示例市国土资源局" }, organs.Items.Cast<object>().Select(o => o.ToString()).ToArray());
            forms.SetItemChecked(0, true);
            for (int i = 0; i < organs.Items.Count; i++) organs.SetItemChecked(i, true);
            Shot("TaskGuidForm");
            Field<Button>(wizard, "btnOK").PerformClick();
            Assert.Empty(Messages);

            using (var db = Seed.Open())
            {
                var task = db.ExecuteDataset("select * from tbTaskInfo").Tables[0].Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("2026年土地调查", task["Title"]);
                // Values are converted to long so the comparison does not depend on the provider's
                // integer type: class 1, status 2, managing organ 1.
                Assert.Equal(new object[] { 1L, 2L, 1L }, new[] { task["TaskClassID"], task["TaskStatusNum"], task["ManageOrganID"] }.Select(Convert.ToInt64).Cast<object>().ToArray());
                Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar("select TaskFormID from tbTaskFormInfo where TaskInfoID = " + task["TaskInfoID"])));
                // There is one unit row for each chosen organ (DeclareOrganID 1, 2 and 3), each
                // with AcceptOrganID 1, status 2, and NextAcceptOrganID equal to its own
                // DeclareOrganID.
                var organRows = db.ExecuteDataset("select * from tbTaskOrganInfo where AcceptOrganID = 1 and AcceptStatusNum = 2 and NextAcceptOrganID = DeclareOrganID order by DeclareOrganID").Tables[0];
                Assert.Equal(new[] { "1", "2", "3" }, organRows.Rows.Cast<System.Data.DataRow>().Select(r => r["DeclareOrganID"].ToString()).ToArray());
                // The new task's tbVersion entry starts at version 1.
                Assert.Equal(1L, Convert.ToInt64(db.ExecuteScalar("select VerNumber from tbVersion where TableName = 'TBTASKINFO' and PKValue = " + task["TaskInfoID"])));
                // 每个申报单位一张任务报表，填报数据按 TaskFormStorePKID 存放
                Assert.Equal(3L, Convert.ToInt64(db.ExecuteScalar("select count(distinct O.TaskFormStorePKID) from tbTaskOrganFormInfo O inner join tbTaskOrganInfo U on O.TaskOrganID = U.TaskOrganID"
                    + " inner join tbTaskFormInfo F on O.TaskFormInfoID = F.TaskFormInfoID where F.TaskInfoID = " + task["TaskInfoID"] + " and U.TaskInfoID = F.TaskInfoID")));
            }

            // The wizard disposed the earlier window, so a new one is opened; the task now sits in
            // the only group, so deletion is refused and tbTaskClass keeps its single row.
            win = Open<TaskManage>("101");
            Press(win, "tsbtnDeleteGroup", null);
            Assert.Contains("该分组不为空，请先删除子节点！", Messages);
            Assert.Equal(1L, Convert.ToInt64(Seed.Scalar("select count(*) from tbTaskClass")));
        }
    }
}
