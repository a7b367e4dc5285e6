/*
 * Login dialog whose static Login routine fills the shared WinUser by hashing the password,
 * checking the network, asking the server when reachable and then verifying against the database.
 * btnOK_Click runs that routine on the singleton user and closes with OK on success. Program also
 * calls Login directly after a new registration.
 */
using System;
using System.Windows.Forms;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;
using GALBERIX.ZHTJ.Lib.Controller;

namespace GALBERIX.ZHTJ.AppClient
{
    /// <summary>
    /// 登录窗体：输入用户名与密码
    /// </summary>
    public class FormLogin : Form
    {
        private Label lblUserName;
        private Label lblPassWD;
        private TextBox txtUserName;
        private TextBox txtPassWD;
        private Button btnOK;
        private Button btnCancel;

        public FormLogin()
        {
            InitializeComponent();
        }

        #region 登录
        /// <summary>
        /// 用户登录：服务器可以连通时先远程验证（取回数据库连接串），服务器拒绝时以其原因不登录；
        /// 再在数据库上验证用户并填充登录用户（问不到服务器时用本地数据库）
        /// </summary>
        /// <param name="user">登录用户</param>
        /// <param name="strUserName">用户名</param>
        /// <param name="strPassWord">密码（明文）</param>
        /// <param name="strErrMsg">返回的错误信息</param>
        /// <returns>成功返回true</returns>
        public static bool Login(WinUser user, string strUserName, string strPassWord, out string strErrMsg)
        {
            user.UserName = strUserName;
            // The user object receives the MD5 digest, not the entered text.
            user.Passwd = Utility.MD5Encrypt(strPassWord);
            //检查网络连接，不通时使用本地数据库
            user.NetConnect = Utility.CheckNetConnect(user, out strErrMsg);
            if (user.NetConnect)
            {
                // The configured connection string is saved so it can be put back when the server
                // call does not return 1 or returns no string, leaving the local database in use.
                string strLocalConn = user.DbConnString;
                int iTelnet = Utility.UserTelnet(ref user, out strErrMsg);
                if (iTelnet != 1 || string.IsNullOrEmpty(user.DbConnString))
                    user.DbConnString = strLocalConn;
                //服务器拒绝（返回0与原因）
                if (iTelnet == 0)
                    return false;
            }
            // Both paths end here; success only when UserLogin returns exactly 1, using whichever
            // DbConnString survived above.
            return Utility.UserLogin(ref user, out strErrMsg) == 1;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string strErrMsg;
            // Only the user name is trimmed; the password is passed as typed.
            if (Login(LoginUser.CreateInstance(), txtUserName.Text.Trim(), txtPassWD.Text, out strErrMsg))
            {
                DialogResult = DialogResult.OK;
                return;
            }
            MessageBox.Show(strErrMsg, "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtPassWD.Focus();
        }
        #endregion

        private void InitializeComponent()
        {
            this.lblUserName = new Label();
            this.lblPassWD = new Label();
            this.txtUserName = new TextBox();
            this.txtPassWD = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblUserName.Location = new System.Drawing.Point(20, 23);
            this.lblUserName.Size = new System.Drawing.Size(60, 18);
            this.lblUserName.Text = "用户名:";
            this.lblPassWD.Location = new System.Drawing.Point(20, 55);
            this.lblPassWD.Size = new System.Drawing.Size(60, 18);
            this.lblPassWD.Text = "密  码:";
            this.txtUserName.Location = new System.Drawing.Point(85, 20);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(190, 21);
            this.txtPassWD.Location = new System.Drawing.Point(85, 52);
            this.txtPassWD.Name = "txtPassWD";
            this.txtPassWD.PasswordChar = '*';
            this.txtPassWD.Size = new System.Drawing.Size(190, 21);
            this.btnOK.Location = new System.Drawing.Point(119, 88);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "登录";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(200, 88);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 126);
            this.Controls.AddRange(new Control[] { this.lblUserName, this.txtUserName, this.lblPassWD, this.txtPassWD, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogin";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
