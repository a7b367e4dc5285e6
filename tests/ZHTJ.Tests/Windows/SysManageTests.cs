using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.ClassTree;
using RALVAZA.Windows.Module.SysManage;
using RALVAZA.Windows.Util;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    public class SysManageTests : WindowsTest
    {
        /// <summary>角色分类树与“用户-角色”关联表的节点配置(导航中 FormRoleManage 的配置)</summary>
        private static GTCommDataTreeCtrl RoleCtrl()
        {
            GTCommDataTreeCtrl ctrl = new GTCommDataTreeCtrl();
            ctrl.info = new DataClassTreeNodeInfo();
            ctrl.info.TableName = "Sys_RoleClass";
            ctrl.info.PrimaryKey = "RoleClassID";
            ctrl.info.LableNameField = "ClassName";
            ctrl.info.ForeignKey = "RoleClassID";
            ctrl.info.DataInfo.TableName = "Sys_UserRoleRelation";
            return ctrl;
        }

        [Fact]
        public void RoleManage_AddsSelectedUsersAndRefusesDuplicateName()
        {
            using (RALVAZA.Base.DataAccess.Database db = Db.Open())
                db.ExecuteNonQuery("insert into Sys_UserDef(UserID,UserSerialNum,UserName,SortNum) values (100003,'1100003','录入员',2)");
            FormRoleManage role = new FormRoleManage();
            role.OwnerDataCtrl = RoleCtrl();
            Open(role);

            FormUserSelect select = Open(new FormUserSelect());
            select.SendMessage += al => Call(role, "AddUser", al);
            DataGridView users = Field<DataGridView>(select, "dgvUser");
            Assert.Equal(3, users.Rows.Count);
            users.Rows[2].Cells["colCheck"].Value = true;
            Call(select, "btnOK_Click", select, EventArgs.Empty);
            Shot(role, "rolemanage");

            Assert.Single(Query("select * from Sys_UserRoleRelation where UserID=100003 and RoleClassID=1").Rows);
            Assert.False((bool)Call(role, "CheckRepeat", "Sys_RoleClass", "ClassName", "系统管理员"));
            Assert.Contains("该角色名称已经存在！", Messages);
            Assert.True((bool)Call(role, "CheckRepeat", "Sys_RoleClass", "ClassName", "审核员"));
            role.Close();
        }

        private class GroupForm : FormRoot
        {
            public string NextName;
            protected override string InputGroupName(string strTitle, string strName) { return NextName; }
        }

        [Fact]
        public void FormRoot_AddRenameDeleteGroupThroughNodeManage()
        {
            GroupForm form = new GroupForm();
            form.OwnerDataCtrl = RoleCtrl();
            Open(form);
            form.NextName = "审核员";
            Call(form, "tsbtnAddGroup_Click", form, EventArgs.Empty);
            DataRow added = Query("select * from Sys_RoleClass where ClassName='审核员'").Rows[0];
            Assert.Equal("2", added["ClassDeep"].ToString());
            Assert.Equal("1", added["Class1ID"].ToString());
            Assert.Equal(added["RoleClassID"].ToString(), added["Class2ID"].ToString());

            form.NextName = "复核员";
            Call(form, "tsbtnEditGroup_Click", form, EventArgs.Empty);
            Assert.Single(Query("select * from Sys_RoleClass where ClassName='复核员'").Rows);

            Assert.False(form.CheckChild());
            Answer = DialogResult.Yes;
            Call(form, "tsbtnDeleteGroup_Click", form, EventArgs.Empty);
            Assert.Empty(Query("select * from Sys_RoleClass where ClassName='复核员'").Rows);
            Assert.Single(Query("select * from Sys_RoleClass").Rows);
            form.Close();
        }

        [Fact]
        public void UserInfo_AddsUserWithKeySerialThenEditsName()
        {
            FormUserInfo add = Open(new FormUserInfo());
            RALVAZA.Windows.Controls.ComboBoxTreeView role = Field<RALVAZA.Windows.Controls.ComboBoxTreeView>(add, "cmbTVRole");
            RALVAZA.Windows.Controls.ComboBoxTreeView organ = Field<RALVAZA.Windows.Controls.ComboBoxTreeView>(add, "cmbTVOrgan");
            role.SelectNode(role.TreeView.Nodes[0]);
            organ.SelectNode(organ.TreeView.Nodes[0].Nodes[0]);
            Shot(add, "userinfo");
            Call(add, "btnOK_Click", add, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, add.DialogResult);

            DataRow user = Query("select * from Sys_UserDef where UserID>100002").Rows[0];
            string id = user["UserID"].ToString();
            using (RALVAZA.Base.DataAccess.Database db = Db.Open())
                Assert.Equal(RALVAZA.Base.Utility.UserKeyManage.CreateKeySerialNum(db, id, "1", "2"), user["KeySerialNum"].ToString());
            Assert.Equal(RALVAZA.Base.Utility.Utility.MD5Encrypt(user["KeySerialNum"].ToString()), user["PassWD"].ToString());
            Assert.Single(Query("select * from Sys_UserOrganRelation where UserID=" + id + " and OrganClassID=2").Rows);
            Assert.Single(Query("select * from Sys_UserRoleRelation where UserID=" + id + " and RoleClassID=1").Rows);
            add.Close();

            FormUserInfo edit = Open(new FormUserInfo(id, user["UserSerialNum"].ToString(), user["UserName"].ToString(), user["PassWD"].ToString()));
            Field<TextBox>(edit, "txtUserName").Text = "统计员";
            Call(edit, "btnOK_Click", edit, EventArgs.Empty);
            DataRow edited = Query("select * from Sys_UserDef where UserID=" + id).Rows[0];
            Assert.Equal("统计员", edited["UserName"].ToString());
            Assert.Equal(user["PassWD"].ToString(), edited["PassWD"].ToString());
            edit.Close();
        }

        [Fact]
        public void UserOrgRelation_ReturnsChosenOrganKeysEachTimeAfresh()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Query("select OrganClassID,ClassName from Sys_OrganClass order by OrganClassID").Copy());
            FormUserOrgRelation form = new FormUserOrgRelation(ds);
            form.PKField = "OrganClassID";
            Open(form);
            Answer = DialogResult.Yes;
            Call(form, "btnConfirm_Click", form, EventArgs.Empty);
            Assert.Equal("1,2,3", form.PKValues);
            Call(form, "btnConfirm_Click", form, EventArgs.Empty);
            Assert.Equal("1,2,3", form.PKValues);
            form.Close();
        }
    }
}
