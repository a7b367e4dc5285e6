/*
 * Drives two system management dialogs through their private handlers. One test adds a user in
 * FormUserInfo and then renames it. The other confirms FormUserOrgRelation twice to check the keys
 * it returns.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Windows.Module.SysManage;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    public class SysManageTests : ScreenTest
    {
        [Fact]
        public void UserInfo_AddsUserWithKeySerialThenEditsName()
        {
            FormUserInfo add = Open(new FormUserInfo());
            RALVAZA.Windows.Controls.ComboBoxTreeView role = Field<RALVAZA.Windows.Controls.ComboBoxTreeView>(add, "cmbTVRole");
            RALVAZA.Windows.Controls.ComboBoxTreeView organ = Field<RALVAZA.Windows.Controls.ComboBoxTreeView>(add, "cmbTVOrgan");
            // The first role and the first organ's first child are chosen; the queries below
            // expect role 1 and organ 2.
            role.SelectNode(role.TreeView.Nodes[0]);
            organ.SelectNode(organ.TreeView.Nodes[0].Nodes[0]);
            Shot("userinfo");
            Call(add, "btnOK_Click", add, EventArgs.Empty);
            Assert.Equal(DialogResult.OK, add.DialogResult);

            // The new user is taken as the first row with an ID above 100002.
            DataRow user = Seed.Query("select * from Sys_UserDef where UserID>100002").Rows[0];
            string id = user["UserID"].ToString();
            using (RALVAZA.Base.DataAccess.Database db = Seed.Open())
                Assert.Equal(RALVAZA.Base.Utility.UserKeyManage.CreateKeySerialNum(db, id, "1", "2"), user["KeySerialNum"].ToString());
            Assert.Equal(RALVAZA.Base.Utility.Utility.MD5Encrypt(user["KeySerialNum"].ToString()), user["PassWD"].ToString());
            Assert.Single(Seed.Query("select * from Sys_UserOrganRelation where UserID=" + id + " and OrganClassID=2").Rows);
            Assert.Single(Seed.Query("select * from Sys_UserRoleRelation where UserID=" + id + " and RoleClassID=1").Rows);
            add.Close();

            // Editing passes the stored hash in as the password; after saving, the name changes
            // and PassWD is unchanged.
            FormUserInfo edit = Open(new FormUserInfo(id, user["UserSerialNum"].ToString(), user["UserName"].ToString(), user["PassWD"].ToString()));
            Field<TextBox>(edit, "txtUserName").Text = "统计员";
            Call(edit, "btnOK_Click", edit, EventArgs.Empty);
            DataRow edited = Seed.Query("select * from Sys_UserDef where UserID=" + id).Rows[0];
            Assert.Equal("统计员", edited["UserName"].ToString());
            Assert.Equal(user["PassWD"].ToString(), edited["PassWD"].ToString());
            edit.Close();
        }

        [Fact]
        public void UserOrgRelation_ReturnsChosenOrganKeysEachTimeAfresh()
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(Seed.Query("select OrganClassID,ClassName from Sys_OrganClass order by OrganClassID").Copy());
            FormUserOrgRelation form = new FormUserOrgRelation(ds);
            form.PKField = "OrganClassID";
            Open(form);
            // Yes answers the confirmation prompt that btnConfirm_Click raises.
            Answer = DialogResult.Yes;
            Call(form, "btnConfirm_Click", form, EventArgs.Empty);
            // PKValues joins the OrganClassID values with commas; confirming a second time gives
            // "1,2,3" again rather than adding to the earlier result.
            Assert.Equal("1,2,3", form.PKValues);
            Call(form, "btnConfirm_Click", form, EventArgs.Empty);
            Assert.Equal("1,2,3", form.PKValues);
            form.Close();
        }
    }
}
