/*
 * A dialog that adds a new user or edits an existing one, returning DialogResult.OK after a
 * successful save and Cancel otherwise. The parameterless constructor puts it in add mode, and the
 * four-argument constructor puts it in modify mode with the fields filled in. On load, both modes
 * build role and organization trees from the class tables; modify mode hides them behind an opt-in
 * checkbox. OK validates the input, then inserts or updates the Sys_UserDef row inside one
 * transaction. SaveRoleOrgan writes the relation rows on that same connection, and any exception
 * rolls everything back and leaves the form open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RALVAZA.Windows.Module.SysManage
{
    /// <summary>
    /// 用户信息窗口
    /// </summary>
    public class FormUserInfo : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chbDefultUserName = new System.Windows.Forms.CheckBox();
            this.chbDefaultPWD = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtRePassWD = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtUserSerialNum = new System.Windows.Forms.TextBox();
            this.lbUserSerialNum = new System.Windows.Forms.Label();
            this.txtPassWD = new System.Windows.Forms.TextBox();
            this.lbPassWD = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lbUserName = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbxShowRoleAndOrg = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblWarning = new System.Windows.Forms.Label();
            this.cmbTVOrgan = new RALVAZA.Windows.Controls.ComboBoxTreeView();
            this.cmbTVRole = new RALVAZA.Windows.Controls.ComboBoxTreeView();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblWarning);
            this.groupBox1.Controls.Add(this.cmbTVOrgan);
            this.groupBox1.Controls.Add(this.cmbTVRole);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.txtRePassWD);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtUserSerialNum);
            this.groupBox1.Controls.Add(this.lbUserSerialNum);
            this.groupBox1.Controls.Add(this.txtPassWD);
            this.groupBox1.Controls.Add(this.lbPassWD);
            this.groupBox1.Controls.Add(this.txtUserName);
            this.groupBox1.Controls.Add(this.lbUserName);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Location = new System.Drawing.Point(12, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(462, 218);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // chbDefultUserName
            // 
            this.chbDefultUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbDefultUserName.AutoSize = true;
            this.chbDefultUserName.Location = new System.Drawing.Point(82, 13);
            this.chbDefultUserName.Name = "chbDefultUserName";
            this.chbDefultUserName.Size = new System.Drawing.Size(96, 16);
            this.chbDefultUserName.TabIndex = 4;
            this.chbDefultUserName.Text = "默认显示名称";
            this.chbDefultUserName.UseVisualStyleBackColor = true;
            this.chbDefultUserName.CheckedChanged += new System.EventHandler(this.chbDefultUserName_CheckedChanged);
            // 
            // chbDefaultPWD
            // 
            this.chbDefaultPWD.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chbDefaultPWD.AutoSize = true;
            this.chbDefaultPWD.Location = new System.Drawing.Point(4, 13);
            this.chbDefaultPWD.Name = "chbDefaultPWD";
            this.chbDefaultPWD.Size = new System.Drawing.Size(72, 16);
            this.chbDefaultPWD.TabIndex = 3;
            this.chbDefaultPWD.Text = "默认密码";
            this.chbDefaultPWD.UseVisualStyleBackColor = true;
            this.chbDefaultPWD.CheckedChanged += new System.EventHandler(this.chbDefaultPWD_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 135);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 9;
            this.label3.Text = "用户角色";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 162);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 8;
            this.label2.Text = "所属机构";
            // 
            // txtRePassWD
            // 
            this.txtRePassWD.Location = new System.Drawing.Point(68, 103);
            this.txtRePassWD.MaxLength = 50;
            this.txtRePassWD.Name = "txtRePassWD";
            this.txtRePassWD.PasswordChar = '*';
            this.txtRePassWD.Size = new System.Drawing.Size(388, 21);
            this.txtRePassWD.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 107);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "确认密码";
            // 
            // txtUserSerialNum
            // 
            this.txtUserSerialNum.Enabled = false;
            this.txtUserSerialNum.Location = new System.Drawing.Point(68, 21);
            this.txtUserSerialNum.MaxLength = 20;
            this.txtUserSerialNum.Name = "txtUserSerialNum";
            this.txtUserSerialNum.Size = new System.Drawing.Size(388, 21);
            this.txtUserSerialNum.TabIndex = 5;
            // 
            // lbUserSerialNum
            // 
            this.lbUserSerialNum.AutoSize = true;
            this.lbUserSerialNum.Location = new System.Drawing.Point(9, 25);
            this.lbUserSerialNum.Name = "lbUserSerialNum";
            this.lbUserSerialNum.Size = new System.Drawing.Size(53, 12);
            this.lbUserSerialNum.TabIndex = 4;
            this.lbUserSerialNum.Text = "登录名称";
            // 
            // txtPassWD
            // 
            this.txtPassWD.Location = new System.Drawing.Point(68, 76);
            this.txtPassWD.MaxLength = 50;
            this.txtPassWD.Name = "txtPassWD";
            this.txtPassWD.PasswordChar = '*';
            this.txtPassWD.Size = new System.Drawing.Size(388, 21);
            this.txtPassWD.TabIndex = 3;
            // 
            // lbPassWD
            // 
            this.lbPassWD.AutoSize = true;
            this.lbPassWD.Location = new System.Drawing.Point(9, 80);
            this.lbPassWD.Name = "lbPassWD";
            this.lbPassWD.Size = new System.Drawing.Size(53, 12);
            this.lbPassWD.TabIndex = 2;
            this.lbPassWD.Text = "登录密码";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(68, 48);
            this.txtUserName.MaxLength = 20;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(388, 21);
            this.txtUserName.TabIndex = 1;
            // 
            // lbUserName
            // 
            this.lbUserName.AutoSize = true;
            this.lbUserName.Location = new System.Drawing.Point(9, 52);
            this.lbUserName.Name = "lbUserName";
            this.lbUserName.Size = new System.Drawing.Size(53, 12);
            this.lbUserName.TabIndex = 0;
            this.lbUserName.Text = "显示名称";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(315, 229);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(400, 229);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cbxShowRoleAndOrg
            // 
            this.cbxShowRoleAndOrg.AutoSize = true;
            this.cbxShowRoleAndOrg.Location = new System.Drawing.Point(189, 13);
            this.cbxShowRoleAndOrg.Name = "cbxShowRoleAndOrg";
            this.cbxShowRoleAndOrg.Size = new System.Drawing.Size(108, 16);
            this.cbxShowRoleAndOrg.TabIndex = 12;
            this.cbxShowRoleAndOrg.Text = "修改机构或角色";
            this.cbxShowRoleAndOrg.UseVisualStyleBackColor = true;
            this.cbxShowRoleAndOrg.Visible = false;
            this.cbxShowRoleAndOrg.CheckedChanged += new System.EventHandler(this.cbxShowRoleAndOrg_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chbDefultUserName);
            this.panel1.Controls.Add(this.chbDefaultPWD);
            this.panel1.Controls.Add(this.cbxShowRoleAndOrg);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 183);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(456, 32);
            this.panel1.TabIndex = 13;
            // 
            // lblWarning
            // 
            this.lblWarning.AutoSize = true;
            this.lblWarning.Location = new System.Drawing.Point(342, 147);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(65, 12);
            this.lblWarning.TabIndex = 14;
            this.lblWarning.TabStop = true;
            this.lblWarning.Text = "linkLabel1";
            this.lblWarning.Visible = false;
            // 
            // cmbTVOrgan
            // 
            this.cmbTVOrgan.FormattingEnabled = true;
            this.cmbTVOrgan.Location = new System.Drawing.Point(68, 159);
            this.cmbTVOrgan.Name = "cmbTVOrgan";
            this.cmbTVOrgan.Size = new System.Drawing.Size(388, 20);
            this.cmbTVOrgan.TabIndex = 11;
            // 
            // cmbTVRole
            // 
            this.cmbTVRole.FormattingEnabled = true;
            this.cmbTVRole.Location = new System.Drawing.Point(68, 130);
            this.cmbTVRole.Name = "cmbTVRole";
            this.cmbTVRole.Size = new System.Drawing.Size(388, 20);
            this.cmbTVRole.TabIndex = 10;
            // 
            // FormUserInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 260);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户基本信息";
            this.Load += new System.EventHandler(this.FormUserInfo_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtPassWD;
        private System.Windows.Forms.Label lbPassWD;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lbUserName;
        private System.Windows.Forms.TextBox txtUserSerialNum;
        private System.Windows.Forms.Label lbUserSerialNum;

        /// <summary>
        /// An empty m_UserID sends btnOK_Click down the insert path; only the modify constructor
        /// sets it.
        /// </summary>
        private string m_UserID = "";
        private string m_UserSerialNum = "";
        /// <summary>
        /// Holds the password value given to the modify constructor, so btnOK_Click can tell
        /// whether the user changed the password box.
        /// </summary>
        private string m_PassWD = "";


        private TextBox txtRePassWD;
        private Label label1;
        private Label label3;
        private Label label2;
        private RALVAZA.Windows.Controls.ComboBoxTreeView cmbTVOrgan;
        private RALVAZA.Windows.Controls.ComboBoxTreeView cmbTVRole;
        private CheckBox chbDefaultPWD;
        private CheckBox chbDefultUserName;
        private CheckBox cbxShowRoleAndOrg;
        private Panel panel1;
        private Label lblWarning;

        /// <summary>
        /// Either "ADD" or "MODIFY". It decides the layout in FormUserInfo_Load and whether role
        /// and organization are required in btnOK_Click.
        /// </summary>
        private string Action = "";
        /// <summary>
        /// ADD
        /// </summary>
        public FormUserInfo()
        {
            InitializeComponent();
            Action = "ADD";
        }
        /// <summary>
        /// Modify
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="UserSerialNum"></param>
        /// <param name="UserName"></param>
        /// <param name="PassWD"></param>
        public FormUserInfo(string UserID, string UserSerialNum, string UserName, string PassWD)
        {
            InitializeComponent();

            m_UserID = UserID;
            Action = "MODIFY";
            m_UserSerialNum = UserSerialNum;
            m_PassWD = PassWD;
            // Both password boxes get the passed value, so an untouched form passes the confirm
            // check and keeps the stored value on save.
            txtUserSerialNum.Text = UserSerialNum;
            txtUserName.Text = UserName;
            txtPassWD.Text = PassWD;
            txtRePassWD.Text = PassWD;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Assigning DialogResult closes the modal dialog and reports Cancel to the caller.
            this.DialogResult = DialogResult.Cancel;
        }

        #region 得到最大的排序号
        /// <summary>
        /// 得到最大的排序号
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TableName"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        internal static int GetSortNum(RALVAZA.Base.DataAccess.Database db, string TableName, string FieldName)
        {
            // Returns the column maximum plus one, so a maximum of 7 yields 8. It returns -1 only
            // when ExecuteScalar gives back null.
            string sql = "select max({0}) from {1}";
            object obj = db.ExecuteScalar(string.Format(sql, FieldName, TableName));

            if (obj != null)
            {
                int sortNum = int.Parse(obj.ToString()) + 1;
                return sortNum;
            }
            else
            {
                return -1;
            }
        }
        #endregion


        

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Each failed check shows a message, focuses the offending box and returns without
            // closing the form. A checked default box skips its check because that value is
            // generated during the insert.
            if (!chbDefultUserName.Checked)
            {
                if (txtUserName.Text.Trim() == "")
                {
                    MessageBox.Show("显示名称不能为空！", "提示", MessageBoxButtons.OK);
                    txtUserName.Focus();
                    return;
                }
            }
            if (!chbDefaultPWD.Checked)
            {
                if (txtPassWD.Text.Trim() == "")
                {
                    MessageBox.Show("登录密码不能为空！", "提示", MessageBoxButtons.OK);
                    txtPassWD.Focus();
                    return;
                }
                if (txtRePassWD.Text.Trim() == "")
                {
                    MessageBox.Show("确认密码不能为空！", "提示", MessageBoxButtons.OK);
                    txtRePassWD.Focus();
                    return;
                }
                // Both sides are trimmed before comparing, so "abc " and "abc" count as matching.
                if (txtRePassWD.Text.Trim() != txtPassWD.Text.Trim())
                {
                    MessageBox.Show("两次输入密码不一致！", "提示", MessageBoxButtons.OK);
                    txtRePassWD.Focus();
                    return;
                }

            }
            // Role and organization are required only in add mode. The ComboBoxTreeView's
            // ValueMember is read here as the selected ID, and "" means nothing chosen.
            if (Action == "ADD")
            {
                if (cmbTVRole.ValueMember == "")
                {
                    MessageBox.Show("用户角色不能为空！", "提示", MessageBoxButtons.OK);
                    cmbTVRole.Focus();
                    return;
                }
                if (cmbTVOrgan.ValueMember == "")
                {
                    MessageBox.Show("所属机构不能为空！", "提示", MessageBoxButtons.OK);
                    cmbTVOrgan.Focus();
                    return;
                }

            }
            // When the modify-mode checkbox is on, only a role is required; an empty organization
            // is skipped later by SaveRoleOrgan.
            if (cbxShowRoleAndOrg.Checked)
            {
                if (cmbTVRole.ValueMember == "")
                {
                    MessageBox.Show("请选择用户的角色！", "提示", MessageBoxButtons.OK);
                    cmbTVRole.Focus();
                    return;
                }
            }

            RALVAZA.Base.DataAccess.Database db = null;
            // inTran becomes true only once BeginTran has run, so a failure during ID, key or name
            // lookups shows the message without calling Rollback.
            bool inTran = false;
            try
            {
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();
                string passWd = "";
                string UserName = "";
                string Sql;
                // Insert versus update is chosen by m_UserID rather than by Action.
                if (m_UserID == "")
                {
                    Sql = "insert into Sys_UserDef(UserID,UserSerialNum,UserName,PassWD,InitPassWD,SortNum,KeySerialNum) values({0},'{1}','{2}','{3}','{4}',{5},'{6}')";
                    //值类型为标量字符串（字符型，日期型）时要在字段序列号前后加单引号    年龄、金额 则不需要
                    string UserID = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "Sys_UserDef", "UserID", RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID);
                    int sortNum = GetSortNum(db, "Sys_UserDef", "SortNum");
                    // OrgID takes the role selection and OrganClassID takes the organization
                    // selection; both go to CreateKeySerialNum, and OrganClassID also picks the
                    // login state prefix.
                    string OrgID = cmbTVRole.ValueMember;
                    string OrganClassID = cmbTVOrgan.ValueMember;

                    string KeySerialNum = Base.Utility.UserKeyManage.CreateKeySerialNum(db, UserID, OrgID, OrganClassID);
                    //添加含有登陆状态码的登陆账号
                    string loginState = Base.Utility.UserKeyManage.GetStateLevel(db, OrganClassID);
                    // With the default box checked, the password is the MD5 of KeySerialNum;
                    // otherwise it is the MD5 of the trimmed typed text. The same hash is written
                    // to both PassWD and InitPassWD.
                    if (chbDefaultPWD.Checked)
                    {
                        passWd = Base.Utility.Utility.MD5Encrypt(KeySerialNum);
                    }
                    else
                    {
                        passWd = Base.Utility.Utility.MD5Encrypt(txtPassWD.Text.Trim()); 
                    }

                    // The default display name is looked up from KeySerialNum; otherwise the
                    // trimmed text box value is used.
                    if (chbDefultUserName.Checked)
                    {
                        UserName = Base.Utility.UserKeyManage.GetOrganName(db, KeySerialNum);
                    }
                    else
                    {
                        UserName = txtUserName.Text.Trim();
                    }
                    db.BeginTran();
                    inTran = true;
                    // The login name is loginState followed by UserID left-padded with zeros to
                    // six characters, e.g. UserID "42" gives loginState + "000042". Only UserName
                    // has its single quotes doubled.
                    db.ExecuteNonQuery(string.Format(Sql, UserID, loginState+UserID.PadLeft(6,'0'), (UserName ?? "").Replace("'", "''"), passWd, passWd, sortNum, KeySerialNum));
                    // Passing the same db keeps the relation inserts inside this transaction, so
                    // they commit or roll back together with the user row.
                    SaveRoleOrgan(db, UserID);
                    db.Commit();
                }
                else
                {
                    // A password box that still equals the value passed to the constructor is
                    // written back as is, rather than being run through MD5Encrypt again.
                    if (m_PassWD != txtPassWD.Text.Trim())
                    {
                        passWd = Base.Utility.Utility.MD5Encrypt(txtPassWD.Text.Trim());
                    }
                    else
                    {
                        passWd = m_PassWD;
                    }
                    UserName = txtUserName.Text.Trim();
                    // Only UserName and PassWD change on modify. The login name is left alone, and
                    // m_UserID is inserted unquoted as a number.
                    Sql = "update Sys_UserDef set UserName='{0}',PassWD='{1}' where UserID={2}";
                    db.BeginTran();
                    inTran = true;
                    db.ExecuteNonQuery(string.Format(Sql, UserName.Replace("'", "''"), passWd, m_UserID));
                    // Relation rows are written in modify mode only when the role/organization
                    // checkbox is ticked.
                    if (cbxShowRoleAndOrg.Checked)
                    {
                        SaveRoleOrgan(db, m_UserID);
                    }
                    db.Commit();
                }

                // Reached only after Commit, so OK always means the save went through.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                if (db != null && inTran) db.Rollback();
                MessageBox.Show("保存失败！原因："+ex.Message, "提示", MessageBoxButtons.OK);
                return;
            }
            finally
            {
                // The connection is disposed on success and on failure alike.
                if (db != null) db.Dispose();
            }
        }
        /// <summary>
        /// 检查是否存在重复代码/名称
        /// </summary>
        /// <param name="Table">表</param>
        /// <param name="Field">字段名</param>
        /// <param name="Value">值</param>
        /// <returns></returns>
        private bool CheckRepeat(string Table, string Field, string Value)
        {
            // Returns true when no row in Table has Field equal to Value, and false when at least
            // one does or when the query throws. Value has its quotes doubled; Table and Field are
            // inserted as given.
            RALVAZA.Base.DataAccess.Database db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();

            string Sql = "select count(*) from {0} where {1}='{2}'";
            try
            {
                object obj = db.ExecuteScalar(string.Format(Sql, Table, Field, (Value ?? "").Replace("'", "''")));

                if (obj != null)
                {
                    int iCount = int.Parse(obj.ToString());
                    if (iCount > 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        private void InitCmbTreeView()
        {
            // The role tree is built from every Sys_RoleClass row; the organization tree below is
            // filtered.
            TreeNode RoleClassNode = GetTreeNode("Sys_RoleClass", "RoleClassID", "ClassName");
            cmbTVRole.TreeView.Nodes.Add(RoleClassNode);
            // Expanding Nodes[0] opens the root so its first level of children shows when the
            // drop-down opens.
            cmbTVRole.TreeView.Nodes[0].Expand();

            //{0} 为表达式计算值 ,{1}为表达式表达值
            string filter = " Class{0}ID = {1}";
            int orgID = RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID;
            string OrganStr = RALVAZA.Windows.Controller.LoginUser.CreateInstance().Organs;
            // The depth is the count of comma-separated entries in the login user's Organs string.
            // For example, "1,5,9" gives 3, and with OrganID 9 the filter becomes " Class3ID = 9".
            int deep = OrganStr.Split(',').Length;
            filter = string.Format(filter, deep, orgID);
            TreeNode OrganClassNode = GetTreeNode("Sys_OrganClass", "OrganClassID", "ClassName", filter);
            cmbTVOrgan.TreeView.Nodes.Add(OrganClassNode);
            cmbTVOrgan.TreeView.Nodes[0].Expand();
        }
        /// <param name="TableName"></param>
        /// <param name="LookUpFieldID"></param>
        /// <param name="LookUpFieldName"></param>
        /// <returns></returns>
        private TreeNode GetTreeNode(string TableName, string LookUpFieldID, string LookUpFieldName)
        {
            return GetTreeNode(TableName, LookUpFieldID, LookUpFieldName, "");
        }
        /// <param name="TableName"></param>
        /// <param name="LookUpFieldID"></param>
        /// <param name="LookUpFieldName"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private TreeNode GetTreeNode(string TableName, string LookUpFieldID, string LookUpFieldName, string filter)
        {
            TreeNode node = new TreeNode();
            if (node.Nodes.Count == 0)
            {
                RALVAZA.Base.DataAccess.Database db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();
                try
                {
                    if (TableName != "" && LookUpFieldID != "" && LookUpFieldName != "")
                    {
                        //查询跟节点
                        string Sql = "select * from {0} order by Classdeep";
                        // A non-empty filter is placed in a WHERE clause; in both forms rows come
                        // back ordered by Classdeep so the root comes first.
                        if (filter != "")
                        {
                            Sql = "select * from {0} where {1} order by Classdeep";
                            Sql = string.Format(Sql, TableName, filter);
                        }
                        else
                        {
                            Sql = string.Format(Sql, TableName);
                        }
                        DataSet ds = db.ExecuteDataset(Sql);
                        // The first row becomes the root. An empty result throws here, and the
                        // catch rethrows it to the caller, which is FormUserInfo_Load via
                        // InitCmbTreeView.
                        DataRow dr = ds.Tables[0].Rows[0];
                        //为根节点赋值
                        node.Text = dr[LookUpFieldName].ToString();
                        // Text shows the name column and Tag keeps the raw ID value. AddNode then
                        // fills the children from the same DataSet, starting at the root's
                        // ClassDeep.
                        node.Tag = dr[LookUpFieldID];
                        //AddNode执行节点生成
                        AddNode(node, ds, dr[LookUpFieldID].ToString(), LookUpFieldID, LookUpFieldName, (int)dr["ClassDeep"]);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    if (db != null)
                    {
                        db.Dispose();
                    }
                }
            }
            return node;
        }
        /// <summary>
        /// 列树生成
        /// </summary>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassID, string ClassName, int deep)
        {
            TreeNode NewNode;
            // Children of parentID at level deep are the rows at level deep+1 whose Class{deep}ID
            // equals parentID. For example, deep 1 and parentID 10 give "ClassDeep= 2 and
            // Class1ID=10". It works in memory with DataTable.Select, so no further queries run.
            string filter = string.Format("ClassDeep= {0} and Class{1}ID={2}", (deep + 1), deep, parentID);
            foreach (DataRow dr in ds.Tables[0].Select(filter))
            {
                NewNode = new TreeNode();
                NewNode.Text = dr[ClassName].ToString();
                NewNode.Tag = dr[ClassID];
                node.Nodes.Add(NewNode);
                // The recursion goes one level deeper for each child, building the tree
                // depth-first until Select finds no more rows.
                AddNode(NewNode, ds, dr[ClassID].ToString(), ClassID, ClassName, deep + 1);
            }
        }
        /// <summary>
        /// 保存用户角色和机构
        /// </summary>
        /// <param name="strUserID"></param>
        internal void SaveRoleOrgan(RALVAZA.Base.DataAccess.Database db, string strUserID)
        {
            string guid;
            string sql;
            // Each non-empty selection adds one new relation row. Its key comes from getMaxPKVlaue
            // using the login user's OrganID, and the selected ID is inserted unquoted.
            if (cmbTVRole.ValueMember != null && cmbTVRole.ValueMember != "")
            {
                guid = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "Sys_UserRoleRelation", "UserRoleID", RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID);
                sql = "insert into Sys_UserRoleRelation(UserRoleID,UserID,RoleClassID)  values ({0},{1},{2})";
                sql = string.Format(sql, guid, strUserID, cmbTVRole.ValueMember);
                db.ExecuteNonQuery(sql);
            }
            if (cmbTVOrgan.ValueMember != null && cmbTVOrgan.ValueMember != "")
            {
                guid = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "Sys_UserOrganRelation", "UserOrganID", RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID);
                sql = "insert into Sys_UserOrganRelation(UserOrganID,UserID,OrganClassID)  values ({0},{1},{2})";
                sql = string.Format(sql, guid, strUserID, cmbTVOrgan.ValueMember);
                db.ExecuteNonQuery(sql);
            }
        }

        private void FormUserInfo_Load(object sender, System.EventArgs e)
        {
            // Checking both default boxes in add mode fires their CheckedChanged handlers, which
            // disable the name and password boxes.
            if (Action == "ADD")
            {
                chbDefaultPWD.Checked = true;
                chbDefultUserName.Checked = true;
                InitCmbTreeView();
            }
            else
            {
                // In modify mode the trees are still loaded but hidden. The warning label moves to
                // the role label's position until cbxShowRoleAndOrg is ticked.
                InitCmbTreeView();
                this.cbxShowRoleAndOrg.Visible = true;
                this.lblWarning.Visible = true;
                this.lblWarning.Text = "  '修改用户机构或角色'选项，是为了处理某些自动生成的用户角色不正确而\n设置的功能,\n机构树中机构比较多,建议不要这这里修改用户所属的机构，以免出现混乱";
                this.lblWarning.Location = this.label3.Location;
                this.lblWarning.ForeColor = Color.Red;
                this.cmbTVOrgan.Visible = false;
                this.cmbTVRole.Visible = false;
                this.label2.Visible = false;
                this.label3.Visible = false;
            }
        }

        /// <summary>
        /// Disabling both password boxes matches btnOK_Click, which skips password validation while
        /// this box is checked.
        /// </summary>
        private void chbDefaultPWD_CheckedChanged(object sender, EventArgs e)
        {
            if (chbDefaultPWD.Checked)
            {
                txtPassWD.Enabled = false;
                txtRePassWD.Enabled = false;
            }
            else
            {
                txtPassWD.Enabled = true;
                txtRePassWD.Enabled = true;
            }
        }

        private void chbDefultUserName_CheckedChanged(object sender, EventArgs e)
        {
            // A disabled name box matches btnOK_Click, which skips the name check and fetches the
            // name itself when this box is checked.
            if (chbDefultUserName.Checked)
            {
                txtUserName.Enabled = false;
            }
            else
            {
                txtUserName.Enabled = true;
            }
        }

        private void cbxShowRoleAndOrg_CheckedChanged(object sender, EventArgs e)
        {
            // The warning and the role/organization selectors swap visibility, so only one set
            // shows at a time.
            this.lblWarning.Visible = !cbxShowRoleAndOrg.Checked;
            this.label2.Visible = cbxShowRoleAndOrg.Checked;
            this.label3.Visible = cbxShowRoleAndOrg.Checked;
            this.cmbTVOrgan.Visible = cbxShowRoleAndOrg.Checked;
            this.cmbTVRole.Visible = cbxShowRoleAndOrg.Checked;
        }
    }
}
