/*
 * Drives the form-entry screen end to end. The constructor seeds a task with two field rules: rule
 * 2 refuses a save and rule 3 only warns, as the second test checks. It also installs an OnDialog
 * handler. Fill double-clicks one unit's row, and the handler fills and saves the AddFormRecord
 * form that opens, while any FieldRelationCheck popup is captured into m_Checked. Records and
 * Status then read the seeded database for the row count, the computed total and the unit's accept
 * status.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient.Module.TaskManage;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>
    /// 在需要我填报的任务(导航 37)里双击示例省的任务行填报表单记录：自动计算字段(种子里的合计面积)，
    /// 错误规则拒绝保存，警告规则只提示；保存后单位待上报，再次双击修改同一条记录
    /// </summary>
    public class AddFormRecordTests : ScreenTest
    {
        /// <summary>
        /// m_Checked is the joined text of the last FieldRelationCheck popup, and Fill resets it to
        /// null, so null means no rule fired. m_Shown is AreaA as the form opened, before it is
        /// overwritten.
        /// </summary>
        string m_Checked, m_Shown;
        /// <summary>
        /// AreaA then AreaB for the next form to open; Fill sets them before the double-click.
        /// </summary>
        string[] m_Values;
        /// <summary>
        /// The timer ticks every 100 ms while the modal form stays up; without this, each tick
        /// would type and save again.
        /// </summary>
        Form m_Handled;

        public AddFormRecordTests()
        {
            AddTask(901, "2026年土地调查");
            // The Message texts here are what the second test looks for in m_Checked.
            Seed.Exec("insert into tbFormFieldRelation (RelationNum, RelationName, Message, Expression, RelationTypeNum, TaskFormID, TaskInfoID, IsAutoCalculate) values " +
                "(2, '耕地上限', '耕地面积超过1000', 'CUR.TBLANDSURVEY.AREAA<=1000', 2, 1, 901, 0), " +
                "(3, '林地偏大', '林地面积偏大', 'CUR.TBLANDSURVEY.AREAB<=100', 1, 1, 901, 0)");
            // Answering No ends entry after one save, so each Fill saves at most one record.
            Answer = DialogResult.No;   // “保存成功，是否继续录入下一条记录？”
            // 填报窗体：记下打开时的耕地面积，填入数值后保存，仍开着(保存被拒)时关掉；在消息循环里做，保存时的对话框才能应答
            OnDialog = f =>
            {
                if (f is FieldRelationCheck)
                {
                    // All rich text boxes are joined so that Contains finds a rule message in any
                    // of them.
                    m_Checked = string.Join("\n", f.Controls.OfType<RichTextBox>().Select(r => r.Text));
                    f.DialogResult = DialogResult.OK;
                    return true;
                }
                if (!(f is AddFormRecord)) return false;
                // Only the first tick for a given form posts the work; later ticks just claim the
                // form.
                if (f != m_Handled)
                {
                    m_Handled = f;
                    // BeginInvoke lets this tick return; the callback then runs inside the form's
                    // modal loop, where later ticks can answer the dialogs that saving raises.
                    f.BeginInvoke((Action)delegate
                    {
                        // The second Fill expects "10" here, proving the saved record was
                        // reopened.
                        m_Shown = f.Controls.Find("AreaA", true)[0].Text;
                        f.Controls.Find("AreaA", true)[0].Text = m_Values[0];
                        f.Controls.Find("AreaB", true)[0].Text = m_Values[1];
                        Shot("AddFormRecord");
                        Call(f, "btnSave_Click", f, EventArgs.Empty);
                        // A refused save leaves the form visible; Cancel closes it so Fill can
                        // return.
                        if (f.Visible) f.DialogResult = DialogResult.Cancel;
                    });
                }
                // Claiming an already-handled form keeps the driver from logging it as Unexpected
                // and cancelling it.
                return true;
            };
        }

        /// <summary>在任务列表里双击示例省(单位 9012)的行，在打开的表单里填入耕地、林地面积并保存</summary>
        void Fill(TaskImport win, string areaA, string areaB)
        {
            m_Values = new[] { areaA, areaB };
            m_Checked = null;
            Control list = win.Controls.Find("devgrcTaskList", true)[0];
            DataGridView grid = list.Controls.OfType<DataGridView>().First();
            // Rows are matched on the bound TaskOrganID; 9012 is task 901 times 10 plus unit 2, as
            // AddTask builds it. Single throws if the row is missing or duplicated.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => ((DataRowView)r.DataBoundItem)["TaskOrganID"].ToString() == "9012").Cells[0];
            Call(list, "OnDoubleClick", EventArgs.Empty);
            Application.DoEvents();
        }

        /// <summary>
        /// FieldFKID is the TaskFormStorePKID that AddTask sets to the same 9012 key.
        /// </summary>
        long Records() { return Convert.ToInt64(Seed.Scalar("select count(*) from tbLandSurvey where FieldFKID = 9012")); }

        long Status() { return Convert.ToInt64(Seed.Scalar("select AcceptStatusNum from tbTaskOrganInfo where TaskOrganID = 9012")); }

        [Fact]
        public void RecordIsCalculatedSavedAndReopenedForEditingAndTheUnitWaitsToReport()
        {
            TaskImport win = Open<TaskImport>("37");
            // 10 + 5 gives AreaTotal 15, and neither rule fires, so m_Checked stays null.
            Fill(win, "10", "5");
            Assert.True(Records() == 1, string.Join(";", Messages.Concat(Unexpected)));
            Assert.Equal(15.0, Convert.ToDouble(Seed.Scalar("select AreaTotal from tbLandSurvey where FieldFKID = 9012")));
            Assert.Null(m_Checked);
            Assert.Equal(4, Status());   // 已发布 → 待上报

            // Same record reopened: the count stays 1 and the total becomes 20 + 5 = 25.
            Fill(win, "20", "5");
            Assert.Equal("10", m_Shown);
            Assert.Equal(1, Records());
            Assert.Equal(25.0, Convert.ToDouble(Seed.Scalar("select AreaTotal from tbLandSurvey where FieldFKID = 9012")));
            Assert.Contains("保存成功!", Messages);
        }

        [Fact]
        public void ErrorRuleRefusesTheRecordAndWarningRuleOnlyWarns()
        {
            Seed.Exec("update tbTaskOrganInfo set AcceptStatusNum = 5 where TaskOrganID = 9012");   // 已退回
            TaskImport win = Open<TaskImport>("37");
            // 2000 breaks the AreaA <= 1000 error rule, so nothing is saved and the status stays
            // 5.
            Fill(win, "2000", "5");
            Assert.Equal(0, Records());
            Assert.Contains("耕地面积超过1000", m_Checked);
            Assert.Equal(5, Status());

            // 200 breaks only the AreaB <= 100 warning rule, so the record is saved with a
            // warning.
            Fill(win, "10", "200");
            Assert.True(Records() == 1, string.Join(";", Messages.Concat(Unexpected)));
            Assert.Contains("林地面积偏大", m_Checked);
            Assert.Equal(6, Status());   // 已退回 → 重新上报
        }
    }
}
