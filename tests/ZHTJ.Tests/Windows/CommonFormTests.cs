/*
 * Tests for the common-form module: the tree selection form in multi and single mode, the
 * parameter-field dialog, saving and reloading a custom form entity, the combo-box tree drop-down,
 * and two static helper classes. Forms are opened and their controls reached through the inherited
 * helpers, with controls and handlers looked up by name and handlers called directly instead of
 * clicking. Tests that read or write organisations work against the seeded database.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.FormDesign.Controller;
using RALVAZA.Windows.FormDesign.Entity;
using RALVAZA.Windows.Module.CommonForm;
using RALVAZA.Windows.ReportDesign;
using RALVAZA.Windows.ReportDesign.Controls;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    public class CommonFormTests : ScreenTest
    {
        private static TreeNode Find(TreeView tv, string text) { return Find(tv.Nodes, text); }

        /// <summary>
        /// Depth-first search for a node by its exact text. Returns null when no node matches, so a
        /// wrong label fails the test with a null reference.
        /// </summary>
        private static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode n in nodes)
            {
                // A node is checked before its children, so when two nodes share a label the one
                // nearer the top of the tree wins.
                TreeNode found = n.Text == text ? n : Find(n.Nodes, text);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>机构树的第二个根“另一部”及其下级“另一厅”(5)</summary>
        void AddSecondRoot()
        {
            Seed.Exec("insert into Sys_OrganClass(OrganClassID,ClassName,ClassDeep,Class1ID,SortNum) values (4,'另一部',1,4,4)",
                "insert into Sys_OrganClass(OrganClassID,ClassName,ClassDeep,Class1ID,Class2ID,SortNum) values (5,'另一厅',2,4,5,5)");
        }

        [Fact]
        public void SelectTree_MultipleCollectsTickedNodesUnderEveryRoot()
        {
            // The rows are seeded before the form is built, so they can show up in its tree as a
            // second root.
            AddSecondRoot();
            SelectTreeForm form = Open(new SelectTreeForm("选择机构", "Sys_OrganClass", true, false, "OrganClassID", "CLASS", false));
            TreeView tv = Field<TreeView>(form, "treeView1");
            Find(tv, "示例市国土资源局").Checked = true;
            Find(tv, "另一厅").Checked = true;
            Shot("selecttree");
            object sent = null;
            // The event is static on CommonEventCenter. The finally block removes the listener
            // even if the handler throws, so it cannot fire during later tests.
            RALVAZA.Windows.Event.CommonEventHandler listener = (s, e) => sent = e.EventParam;
            RALVAZA.Windows.Event.CommonEventCenter.OnEventToSelectTreeForm += listener;
            try { Call(form, "toolStripButton1_Click", form, EventArgs.Empty); }
            finally { RALVAZA.Windows.Event.CommonEventCenter.OnEventToSelectTreeForm -= listener; }
            // Keys are compared in order: the ticked node under the first root (ID 3) must come
            // before 另一厅 (ID 5).
            Assert.Equal(new[] { "3", "5" }, new System.Collections.Generic.List<string>(form.DicData.Keys).ToArray());
            // The event must carry the form's own dictionary instance, not a copy.
            Assert.Same(form.DicData, sent);
        }

        [Fact]
        public void SelectTree_SingleKeepsOnlyTheLastTick()
        {
            AddSecondRoot();
            // Only the fourth constructor argument differs from the multi-select test; with it
            // set, ticking the city node must drop the earlier tick on the province node.
            SelectTreeForm form = Open(new SelectTreeForm("选择机构", "Sys_OrganClass", true, true, "OrganClassID", "CLASS", false));
            TreeView tv = Field<TreeView>(form, "treeView1");
            Find(tv, "示例省国土资源厅").Checked = true;
            Find(tv, "示例市国土资源局").Checked = true;
            Call(form, "toolStripButton1_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { "3" }, new System.Collections.Generic.List<string>(form.DicData.Keys).ToArray());
            // 勾在另一个根下时，再勾第一个根下的结点也去掉它
            Find(tv, "另一厅").Checked = true;
            Find(tv, "示例省国土资源厅").Checked = true;
            // Ticking the province node clears both the earlier tick under the second root and the
            // one under the first, so only ID 2 is left.
            Call(form, "toolStripButton1_Click", form, EventArgs.Empty);
            Assert.Equal(new[] { "2" }, new System.Collections.Generic.List<string>(form.DicData.Keys).ToArray());
        }

        [Fact]
        public void ParamterField_AddsTypedFieldAndRefusesSameName()
        {
            ArrayList list = new ArrayList();
            ParamterFieldForm form = Open(new ParamterFieldForm(list, -1));
            Field<ComboBox>(form, "editBox1").Text = "年份";
            Field<TextBox>(form, "editBox2").Text = "2024";
            // Index 1 is the entry that the assertion below expects to map to the Numerical data
            // type.
            Field<ComboBox>(form, "uiComboBox1").SelectedIndex = 1;
            Call(form, "uiButton2_Click", form, EventArgs.Empty);
            ParamterField field = Assert.IsType<ParamterField>(Assert.Single(list));
            Assert.Equal(global::Report.DataType.Numerical, field.FieldDataType);
            Assert.Equal("2024", field.DefaultValue);
            Assert.Equal(FieldType.Paramter, field.FieldType);

            // A second dialog with the same name must refuse to save: the list keeps one entry and
            // the duplicate message is recorded.
            ParamterFieldForm again = Open(new ParamterFieldForm(list, -1));
            Field<ComboBox>(again, "editBox1").Text = "年份";
            Call(again, "uiButton2_Click", again, EventArgs.Empty);
            Assert.Single(list);
            Assert.Contains("名称为：年份 的参数字段已经存在！", Messages);

            // Index 0 opens the existing entry for editing: the combo shows its stored type, and
            // saving changes that same object in place instead of adding a new one.
            ParamterFieldForm edit = Open(new ParamterFieldForm(list, 0));
            Assert.Equal(1, Field<ComboBox>(edit, "uiComboBox1").SelectedIndex);
            Field<TextBox>(edit, "editBox2").Text = "2025";
            Call(edit, "uiButton2_Click", edit, EventArgs.Empty);
            Assert.Same(field, Assert.Single(list));
            Assert.Equal("2025", field.DefaultValue);
        }

        [Fact]
        public void CustomFormEntity_SavedThenLoaded()
        {
            CustomFormEntity entity = new CustomFormEntity();
            entity.FormName = "机构信息表";
            entity.FormXML = "<root><Form><Width>400</Width><Height>300</Height></Form></root>";
            string err;
            using (RALVAZA.Base.DataAccess.Database db = Seed.Open())
                Assert.True(CustomFormEntityManager.saveCustomFormEntity(db, ref entity, 1, out err), err);
            Assert.NotEqual("-1", entity.FormID);

            CustomFormEntity loaded;
            using (RALVAZA.Base.DataAccess.Database db = Seed.Open())
                Assert.True(CustomFormEntityManager.creatCustomFormEntity(db, entity.FormID, out loaded, out err), err);
            Assert.Equal("机构信息表", loaded.FormName);
            Assert.Equal(entity.FormXML, loaded.FormXML);
        }

        [Fact]
        public void ComboBoxTreeView_DropDownShowsTreeFromTop()
        {
            RALVAZA.Windows.Module.SysManage.FormUserInfo form = Open(new RALVAZA.Windows.Module.SysManage.FormUserInfo());
            RALVAZA.Windows.Controls.ComboBoxTreeView role = Field<RALVAZA.Windows.Controls.ComboBoxTreeView>(form, "cmbTVRole");
            role.DroppedDown = true;
            // Lets pending window messages run so the drop-down finishes its layout before the
            // tree's position is read.
            Application.DoEvents();
            Assert.Equal(0, role.TreeView.Top); // 树若居中于旧尺寸的宿主，上面的节点落在下拉框之外
            form.Close();
        }

        [Fact]
        public void FormUtility_ChecksAndFormats()
        {
            Assert.True(FormUtility.IsInt("12"));
            Assert.False(FormUtility.IsInt("1.5"));
            Assert.True(FormUtility.IsDouble("1.5"));
            Assert.False(FormUtility.IsDatetime("2020-13-01"));
            // A time of midnight is dropped and only the date is kept; the next line shows that a
            // non-midnight time keeps hours and minutes but drops the seconds.
            Assert.Equal("2020-05-01", FormUtility.ConventDateValue("2020-05-01 00:00:00", true));
            Assert.Equal("2020-05-01 08:30", FormUtility.ConventDateValue("2020-05-01 08:30:00", true));
            Assert.Equal("", FormUtility.ConventDateValue("0001-01-01"));
            // The two ASCII letters count one each and the Chinese character counts two, giving 4.
            Assert.Equal(4, FormUtility.GetCodeLength("ab中"));
        }

        [Fact]
        public void DataGridViewUtility_ShowsOnlyNamedColumns()
        {
            DataGridView dgv = new DataGridView();
            dgv.Columns.Add("UserID", "UserID");
            dgv.Columns.Add("UserName", "UserName");
            dgv.Columns.Add("PassWD", "PassWD");
            ArrayList all = new ArrayList(new[] { "UserID", "UserName", "PassWD" });
            Hashtable show = new Hashtable();
            show["UserName"] = "用户名";
            // Columns in the full list but not in the show table are hidden, and visible columns
            // take their header text from the show table's value.
            DataGridViewUtility.SetShowColumns(dgv, all, show);
            Assert.False(dgv.Columns["UserID"].Visible);
            Assert.True(dgv.Columns["UserName"].Visible);
            Assert.Equal("用户名", dgv.Columns["UserName"].HeaderText);
            Assert.False(dgv.Columns["PassWD"].Visible);
        }
    }
}
