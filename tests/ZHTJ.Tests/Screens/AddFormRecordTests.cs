using System;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>填报一条表单记录：自动计算字段，错误规则拒绝保存，警告规则只提示</summary>
    public class AddFormRecordTests : ScreenTest
    {
        string m_Checked;

        public AddFormRecordTests()
        {
            AddTask(901, "2026年土地调查");
            Exec("insert into tbFormFieldRelation (RelationNum, RelationName, Message, Expression, RelationTypeNum, TaskFormID, TaskInfoID, IsAutoCalculate) values " +
                "(1, '合计', '', 'CUR.TBLANDSURVEY.AREATOTAL=CUR.TBLANDSURVEY.AREAA+CUR.TBLANDSURVEY.AREAB', 2, 1, 901, 1), " +
                "(2, '耕地上限', '耕地面积超过1000', 'CUR.TBLANDSURVEY.AREAA<=1000', 2, 1, 901, 0), " +
                "(3, '林地偏大', '林地面积偏大', 'CUR.TBLANDSURVEY.AREAB<=100', 1, 1, 901, 0)");
            Answer = DialogResult.No;   // “保存成功，是否继续录入下一条记录？”
            OnDialog = f =>
            {
                if (!(f is FieldRelationCheck)) return false;
                m_Checked = string.Join("\n", f.Controls.OfType<RichTextBox>().Select(r => r.Text));
                f.DialogResult = DialogResult.OK;
                return true;
            };
        }

        AddFormRecord Fill(string areaA, string areaB)
        {
            TaskFormDef def = new TaskFormDef();
            def.TaskFormID = "1";
            def.BizViewID = "1";
            def.TaskFormStorePKID = "9012";
            def.FormXML = Scalar("select Form_XML from Sys_FormDef where FORM_ID = 1").ToString();
            AddFormRecord win = new AddFormRecord("901", def, "-1", "2026年土地调查", "示例省国土资源厅", true, "9012", "2");
            win.Show();
            Application.DoEvents();
            win.Controls.Find("AreaA", true)[0].Text = areaA;
            win.Controls.Find("AreaB", true)[0].Text = areaB;
            return win;
        }

        void Save(AddFormRecord win) { Call(win, "btnSave_Click", win, EventArgs.Empty); Application.DoEvents(); }

        long Records() { return Convert.ToInt64(Scalar("select count(*) from tbLandSurvey where FieldFKID = 9012")); }

        [Fact]
        public void RecordIsCalculatedCheckedAndSaved()
        {
            AddFormRecord win = Fill("10", "5");
            Assert.Equal("15", win.Controls.Find("AreaTotal", true)[0].Text);
            Shot("AddFormRecord");
            Save(win);
            Assert.True(Records() == 1, string.Join(";", Boxes.Concat(Unexpected)));
            Assert.Equal(15.0, Convert.ToDouble(Scalar("select AreaTotal from tbLandSurvey where FieldFKID = 9012")));
            Assert.Null(m_Checked);
        }

        [Fact]
        public void ErrorRuleRefusesTheRecordAndWarningRuleOnlyWarns()
        {
            AddFormRecord win = Fill("2000", "5");
            Save(win);
            Assert.Equal(0, Records());
            Assert.Contains("耕地面积超过1000", m_Checked);
            win.Dispose();

            m_Checked = null;
            win = Fill("10", "200");
            Save(win);
            Assert.True(Records() == 1, string.Join(";", Boxes.Concat(Unexpected)));
            Assert.Contains("林地面积偏大", m_Checked);
        }
    }
}
