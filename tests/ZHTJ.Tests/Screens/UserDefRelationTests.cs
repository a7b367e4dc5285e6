/*
 * Drives the user-defined check-rule editor UserDefRelation against the seeded database. The
 * constructor adds task 801 and installs an OnDialog handler that fills the expression builder
 * CheckConditionForm from m_Name and m_Expression and presses OK. Each Add call therefore only
 * sets those two fields, brings the button's tab page forward and clicks. Depending on the button,
 * rules land in tbCustomFormFieldRelation, tbCustomTableFieldRelation or
 * tbCustomRecordFieldRelation, and the tests read them back with SQL.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>用户自定义勾稽关系：任务定义(导航 101)的按钮为所选任务打开；经表达式生成器新增、修改，打勾删除，每步存入 tbCustom… 表</summary>
    public class UserDefRelationTests : ScreenTest
    {
        /// <summary>
        /// Name and expression for the next expression-builder form. A null expression leaves the
        /// builder's own expression field unchanged.
        /// </summary>
        string m_Name, m_Expression;

        public UserDefRelationTests()
        {
            AddTask(801, "2026年土地调查");
            // 表达式生成器：填名称与表达式(为空时在所列指标中双击第一个)后确定
            OnDialog = f =>
            {
                if (!(f is CheckConditionForm)) return false;
                Field<TextBox>(f, "txtName").Text = m_Name;
                if (m_Expression != null) Field<TextBox>(f, "txtExpression").Text = m_Expression;
                Field<Button>(f, "btnOK").PerformClick();
                return true;
            };
        }

        void Add(UserDefRelation win, string button, string name, string expression)
        {
            m_Name = name; m_Expression = expression;
            Button btn = Field<Button>(win, button);
            // The button must sit inside a TabPage; page climbs Parent from the button until it
            // reaches one.
            Control page = btn;
            while (!(page is TabPage)) page = page.Parent;
            Field<TabControl>(win, "tabControl1").SelectedTab = (TabPage)page;   // 按钮在所属页显示时才可按
            btn.PerformClick();
        }

        [Fact]
        public void TaskDefinitionButtonOpensTheEditorOfTheSelectedTaskWhoseRuleTheFormCheckReads()
        {
            AddTask(802, "2026年矿产调查");
            TaskManage win = Open<TaskManage>("101");
            DataGridView tasks = Field<DataGridView>(win, "dgvFile");
            // The test selects task 802 rather than the first row, so the editor must open for the
            // selected task. Single throws if that ID is missing or appears twice.
            tasks.CurrentCell = tasks.Rows.Cast<DataGridViewRow>().Single(r => ((DataRowView)r.DataBoundItem)["TaskInfoID"].ToString() == "802").Cells[0];
            // The constructor's builder handler is kept and called for other forms, so the
            // expression builder opened from inside the editor is still answered.
            Func<Form, bool> builder = OnDialog;
            Form editor = null;
            // 编辑窗体是模态的：在消息循环里加一条规则后关掉它
            OnDialog = f =>
            {
                if (!(f is UserDefRelation)) return builder(f);
                if (editor == null)
                {
                    editor = f;
                    // The rule is added once the modal editor's loop is running. Setting
                    // DialogResult to Cancel then closes the editor and lets Click return.
                    f.BeginInvoke((Action)delegate
                    {
                        Add((UserDefRelation)f, "btnAddConditon", "耕地上限", "CUR.TBLANDSURVEY.AREAA<=1000");
                        f.DialogResult = DialogResult.Cancel;
                    });
                }
                return true;
            };
            Click(win, "UserDefRelation");
            Assert.NotNull(editor);
            // The saved row carries task 802 and the typed name, which shows that the editor
            // worked on the selected task.
            Assert.Equal("802 耕地上限", Seed.Scalar("select TaskInfoID || ' ' || RelationName from tbCustomFormFieldRelation"));
            // 填报时的勾稽检查(FieldRelationCheck.CheckTaskRelation)按任务与表单读到这条规则
            ArrayList rules = new ArrayList();
            string err;
            // Reads the rules for task 802 and form 1 through RelationManage; exactly one rule
            // with the typed expression must come back.
            using (var db = Seed.Open()) RelationManage.CreateCustomFormFieldRelationEntitys(db, "802", "1", ref rules, out err);
            Assert.Equal("CUR.TBLANDSURVEY.AREAA<=1000", ((GALBERIX.ZHTJ.Lib.Entity.Tasks.RelationDef)rules.Cast<object>().Single()).Expression);
        }

        [Fact]
        public void RulesAreAddedEditedDeletedAndSaved()
        {
            // The editor is opened directly for form 1 and task 801, without going through the
            // task screen.
            UserDefRelation win = new UserDefRelation("1", "801");
            win.Show();
            Add(win, "btnAddConditon", "合计", "CUR.TBLANDSURVEY.AREATOTAL=CUR.TBLANDSURVEY.AREAA+CUR.TBLANDSURVEY.AREAB");
            Add(win, "btnAddTablFieldCondition", "耕地", "CUR.TBLANDSURVEY.AREAA>=0");
            Add(win, "btnAddTablFieldCondition", "林地", "CUR.TBLANDSURVEY.AREAB>=0");
            Add(win, "btnAddRecordFieldRelation", "不减", "CUR.TBLANDSURVEY.AREATOTAL>=OLD.TBLANDSURVEY.AREATOTAL");
            // Each button stores into its own table. RelationNum > 0 checks that every saved row
            // got a number, and the two table-field rules are counted for task 801.
            Assert.Equal("1 801 合计", Seed.Scalar("select TaskFormID || ' ' || TaskInfoID || ' ' || RelationName from tbCustomFormFieldRelation where RelationNum > 0"));
            Assert.Equal(2L, Convert.ToInt64(Seed.Scalar("select count(*) from tbCustomTableFieldRelation where RelationNum > 0 and TaskInfoID = 801")));
            Assert.Equal("不减", Seed.Scalar("select RelationName from tbCustomRecordFieldRelation where RelationNum > 0"));

            // 双击改名
            Field<TabControl>(win, "tabControl1").SelectedTab = Field<TabPage>(win, "tabPage3");
            DataGridView grid = Field<DataGridView>(win, "dgvFormFieldRelation");
            grid.CurrentCell = grid.Rows[0].Cells[1];
            m_Name = "合计等于分项之和"; m_Expression = null;
            // The double-click handler is called directly for column 1, row 0. With m_Expression
            // null, the builder keeps the stored expression and only the name changes.
            Call(win, "dgvFormFieldRelation_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, 0));
            Assert.Equal("合计等于分项之和", Seed.Scalar("select RelationName from tbCustomFormFieldRelation"));
            Shot("UserDefRelation");

            // 打勾删除
            grid.Rows[0].Cells[0].Value = true;
            Field<Button>(win, "btnDelFieldRelation").PerformClick();
            Assert.Equal(0L, Convert.ToInt64(Seed.Scalar("select count(*) from tbCustomFormFieldRelation")));
            // Only the delete confirmation appeared, and the single form rule is gone.
            Assert.Equal(new[] { "确认要删除记录吗？" }, Messages.ToArray());
            // 空表里双击列头：不打开表达式生成器
            Call(win, "dgvFormFieldRelation_CellDoubleClick", grid, new DataGridViewCellEventArgs(1, -1));

            // 库拒绝删除时报告失败，两条规则都还在
            Seed.Exec("CREATE TRIGGER keep BEFORE DELETE ON tbCustomTableFieldRelation BEGIN SELECT RAISE(ABORT, '库已锁定'); END");
            Field<TabControl>(win, "tabControl1").SelectedTab = Field<TabPage>(win, "tabPage4");
            grid = Field<DataGridView>(win, "dgvTablerelation");
            grid.Rows[0].Cells[0].Value = true;
            // The trigger rejects deletes from tbCustomTableFieldRelation. The screen reports a
            // message starting with 保存失败：, and both table-field rules for task 801 remain.
            Field<Button>(win, "btnDelTablFieldCondition").PerformClick();
            Assert.StartsWith("保存失败：", Messages.Last());
            Assert.Equal(2L, Convert.ToInt64(Seed.Scalar("select count(*) from tbCustomTableFieldRelation where TaskInfoID = 801")));
            win.Dispose();
        }
    }
}
