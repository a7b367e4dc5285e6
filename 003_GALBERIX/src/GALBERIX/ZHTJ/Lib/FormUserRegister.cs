/*
 * A WinForms dialog that registers one local user from a serial key and a user name. The check
 * button validates the pair through UserKeyManage and looks up the organisation name in the
 * database. Only a passing check enables the register button, which Load disables. Register
 * confirms the two passwords match, then in one transaction empties the three user tables and
 * inserts one user row, one role relation and one organisation relation. On commit it exposes the
 * user name, plain password and IsRegister flag to the caller and closes; on any exception it
 * rolls back.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Web;
using RALVAZA.Base.DataAccess;

namespace GALBERIX.ZHTJ.Lib
{
    public class FormUserRegister : Form
    {
        private Label label1;
        private TextBox txtUserSerialNum;
        private TextBox txtPWD;
        private Label label2;
        private Button btnCheck;
        private Button btnRegister;
        private TextBox txtPWD2;
        private Label label3;
        private Label lbOrgan;
        private Label lbOK;
        private RichTextBox rtbInfo;
        private TextBox txtUserKey;
        private Label label4;

        /// <summary>
        /// UserName, PassWD and IsRegister change only after a successful commit, so the caller
        /// reads them once the dialog has closed. PassWD holds the plain trimmed password, not the
        /// MD5 value written to Sys_UserDef.
        /// </summary>
        public string UserName
        {
            get { return this._UserName; }
        }
        public string PassWD
        {
            get { return this._PassWD; }
        }
        public bool IsRegister
        {
            get { return this._IsRegister; }
        }

        /// <summary>
        /// Set by the constructor and used both for the organisation lookup during the check and
        /// for the registration transaction.
        /// </summary>
        private Database db = null;
        private string _UserName = "";
        private string _PassWD = "";
        private bool _IsRegister = false;

        #region Construction
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="DB"></param>
        public FormUserRegister(Database DB)
        {
            InitializeComponent();
            db = DB;
        }
        #endregion
        /// <summary>
        /// Handler for btnCheck. The checks run in order: empty key, empty user name, key and user
        /// name pairing, then organisation lookup. Each failure shows a message and returns with
        /// the register button left as it was.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {

            if (txtUserKey.Text.Trim() == "")
            {
                MessageBox.Show("请输入序列号！", "提示", MessageBoxButtons.OK);
                txtUserKey.Focus();
                return;
            }
            if (txtUserSerialNum.Text.Trim() == "")
            {
                MessageBox.Show("请输入用户名！", "提示", MessageBoxButtons.OK);
                txtUserSerialNum.Focus();
                return;
            }
            if (!RALVAZA.Base.Utility.UserKeyManage.CheckUserKey(txtUserSerialNum.Text.Trim(),
                txtUserKey.Text.Trim()))
            {
                MessageBox.Show("不合法的用户名或序列号！", "提示", MessageBoxButtons.OK);
                txtUserSerialNum.Focus();
                return;
            }

            string orgname = RALVAZA.Base.Utility.UserKeyManage.GetOrganName(db,txtUserKey.Text.Trim());
            // An empty organisation name means the key matched no organisation, so registration
            // stays blocked.
            if (orgname == "")
            {
                MessageBox.Show("未找到该序列号对应的机构！", "提示", MessageBoxButtons.OK);
                txtUserSerialNum.Focus();
                return;
            }
            rtbInfo.Text = "当前序列号对应的机构是" + orgname + "，确认无误后即可注册！";
            btnRegister.Enabled = true;
            btnRegister.Focus();
        }

        private void FormUserRegister_Load(object sender, EventArgs e)
        {
            rtbInfo.Text = "输入完序列号和用户名后请先做序列号检查！";
            // Registration must follow a passing check, because the check handler is the only code
            // that enables this button.
            btnRegister.Enabled = false;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            if (txtPWD.Text.Trim() == "")
            {
                MessageBox.Show("请输入用户密码！", "提示", MessageBoxButtons.OK);
                txtPWD.Focus();
                return;
            }
            if (txtPWD2.Text.Trim() == "")
            {
                MessageBox.Show("请输入确认密码！", "提示", MessageBoxButtons.OK);
                txtPWD2.Focus();
                return;
            }
            // Both values are compared after trimming, so "abc " and "abc" count as equal, and the
            // trimmed text is what gets hashed.
            if (txtPWD.Text.Trim() != txtPWD2.Text.Trim())
            {
                MessageBox.Show("两次输入的密码不一致！", "提示", MessageBoxButtons.OK);
                txtPWD2.Focus();
                return;
            }
            UserRegister(txtUserSerialNum.Text.Trim(), txtUserKey.Text.Trim(), txtPWD.Text.Trim());
        }
        /// <summary>
        /// 用户注册
        /// 插入记录到用户机构关系表和角色关系表
        /// </summary>
        /// <param name="UserSerialNum">用户名</param>
        /// <param name="UserKey">序列号</param>
        private void UserRegister(string UserSerialNum,string UserKey,string PWD)
        {
            // The user, role and organisation ids come from the user name and key without the
            // database. Only the organisation name is read through db, and it is stored as
            // UserName in Sys_UserDef.
            string userid = RALVAZA.Base.Utility.UserKeyManage.GetUserID(UserSerialNum);
            string roleid = RALVAZA.Base.Utility.UserKeyManage.GetRoleID(UserKey);
            string organid = RALVAZA.Base.Utility.UserKeyManage.GetOrganID(UserKey);
            string orgname = RALVAZA.Base.Utility.UserKeyManage.GetOrganName(db,UserKey);
            string pwd = RALVAZA.Base.Utility.Utility.MD5Encrypt(PWD);
            try
            {
                string sql = "";
                //删除与建立用户记录在一个事务中，建立不成时原有记录保留
                db.BeginTran();
                //删除用户记录
                sql = "delete from Sys_UserDef";
                db.ExecuteNonQuery(sql);
                sql = "delete from Sys_UserOrganRelation";
                db.ExecuteNonQuery(sql);
                sql = "delete from Sys_UserRoleRelation";
                db.ExecuteNonQuery(sql);
                //建立用户记录
                sql = "insert into Sys_UserDef(UserID,UserSerialNum,UserName,PassWD,KeySerialNum) values({0},'{1}','{2}','{3}','{4}')";
                // Text values pass through SqlText. userid goes in unquoted as a numeric literal.
                sql = string.Format(sql, userid, SqlText(UserSerialNum), SqlText(orgname), SqlText(pwd), SqlText(UserKey));
                db.ExecuteNonQuery(sql);
                sql = "insert into Sys_UserRoleRelation(UserRoleID,UserID,RoleClassID)  values ({0},{1},{2})";
                // The fixed key 1 cannot collide because the relation table was emptied earlier in
                // the same transaction.
                sql = string.Format(sql, 1, userid, roleid);
                db.ExecuteNonQuery(sql);
                sql = "insert into Sys_UserOrganRelation(UserOrganID,UserID,OrganClassID)  values ({0},{1},{2})";
                sql = string.Format(sql, 1, userid, organid);
                db.ExecuteNonQuery(sql);
                db.Commit();
                MessageBox.Show("注册成功！", "提示", MessageBoxButtons.OK);
                _IsRegister = true;
                _UserName = UserSerialNum;
                _PassWD = PWD;
                this.Close();
            }
            catch (Exception)
            {
                // Any exception in the try block lands here. The form stays open with the
                // properties unchanged, so the user can retry.
                db.Rollback();
                MessageBox.Show("注册失败！", "提示", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so the value stays inside a SQL string literal, for example
            // "O'Neil" becomes "O''Neil". A null value comes back as null.
            return value == null ? null : value.Replace("'", "''");
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// txtUserKey has tab index 0, so the key field takes focus first. The initial rtbInfo text
        /// is replaced in Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtUserSerialNum = new System.Windows.Forms.TextBox();
            this.txtPWD = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnCheck = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.txtPWD2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lbOrgan = new System.Windows.Forms.Label();
            this.lbOK = new System.Windows.Forms.Label();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.txtUserKey = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "用户名：";
            // 
            // txtUserSerialNum
            // 
            this.txtUserSerialNum.Location = new System.Drawing.Point(80, 37);
            this.txtUserSerialNum.Name = "txtUserSerialNum";
            this.txtUserSerialNum.Size = new System.Drawing.Size(200, 21);
            this.txtUserSerialNum.TabIndex = 1;
            // 
            // txtPWD
            // 
            this.txtPWD.Location = new System.Drawing.Point(80, 62);
            this.txtPWD.Name = "txtPWD";
            this.txtPWD.PasswordChar = '*';
            this.txtPWD.Size = new System.Drawing.Size(200, 21);
            this.txtPWD.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "设置密码：";
            // 
            // btnCheck
            // 
            this.btnCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCheck.Location = new System.Drawing.Point(124, 171);
            this.btnCheck.Name = "btnCheck";
            this.btnCheck.Size = new System.Drawing.Size(75, 23);
            this.btnCheck.TabIndex = 4;
            this.btnCheck.Text = "序列号检查";
            this.btnCheck.UseVisualStyleBackColor = true;
            this.btnCheck.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRegister.Location = new System.Drawing.Point(205, 171);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.TabIndex = 5;
            this.btnRegister.Text = "注册";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // txtPWD2
            // 
            this.txtPWD2.Location = new System.Drawing.Point(80, 87);
            this.txtPWD2.Name = "txtPWD2";
            this.txtPWD2.PasswordChar = '*';
            this.txtPWD2.Size = new System.Drawing.Size(200, 21);
            this.txtPWD2.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 91);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "确认密码：";
            // 
            // lbOrgan
            // 
            this.lbOrgan.AutoSize = true;
            this.lbOrgan.Location = new System.Drawing.Point(21, 117);
            this.lbOrgan.Name = "lbOrgan";
            this.lbOrgan.Size = new System.Drawing.Size(0, 12);
            this.lbOrgan.TabIndex = 8;
            // 
            // lbOK
            // 
            this.lbOK.AutoSize = true;
            this.lbOK.Location = new System.Drawing.Point(21, 143);
            this.lbOK.Name = "lbOK";
            this.lbOK.Size = new System.Drawing.Size(0, 12);
            this.lbOK.TabIndex = 9;
            // 
            // rtbInfo
            // 
            this.rtbInfo.BackColor = System.Drawing.SystemColors.MenuBar;
            this.rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInfo.ForeColor = System.Drawing.Color.Red;
            this.rtbInfo.Location = new System.Drawing.Point(23, 117);
            this.rtbInfo.Name = "rtbInfo";
            this.rtbInfo.Size = new System.Drawing.Size(257, 48);
            this.rtbInfo.TabIndex = 10;
            this.rtbInfo.Text = "输入完序列号后请先做序列号检查！";
            // 
            // txtUserKey
            // 
            this.txtUserKey.Location = new System.Drawing.Point(80, 12);
            this.txtUserKey.Name = "txtUserKey";
            this.txtUserKey.Size = new System.Drawing.Size(200, 21);
            this.txtUserKey.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "序列号：";
            // 
            // FormUserRegister
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(301, 204);
            this.Controls.Add(this.txtUserKey);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.rtbInfo);
            this.Controls.Add(this.lbOK);
            this.Controls.Add(this.lbOrgan);
            this.Controls.Add(this.txtPWD2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnCheck);
            this.Controls.Add(this.txtPWD);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtUserSerialNum);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserRegister";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户注册";
            this.Load += new System.EventHandler(this.FormUserRegister_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this branch only runs if something
            // else sets it. base.Dispose still disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }

}
