/*
 * Startup sequence that reads settings into the singleton login user, restores the local database
 * when needed, registers or logs in, points the default database connection at the logged-in
 * connection string and then runs the main window. ReadSettings must run before Login because
 * Login opens the configured connection, and DefaultConnString is set only after login, which may
 * have replaced it with the server's string.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;

namespace GALBERIX.ZHTJ.AppClient
{
    public static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：读设置、登录、进入主窗体
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Hooked before any form is created, so exceptions raised in UI events reach
            // OnThreadException.
            Application.ThreadException += OnThreadException;

            ReadSettings(LoginUser.CreateInstance());

            // Cancelling login or registration ends the program without showing the main window.
            if (!Login(LoginUser.CreateInstance()))
                return;
            //无参数的 Database() 使用登录后的数据库连接
            Database.DefaultConnString = LoginUser.CreateInstance().DbConnString;

            Application.Run(new FormMain());
        }

        /// <summary>
        /// 启动时登录：上次导入失败而未能恢复的数据库备份先恢复；还没有注册用户时先注册，并以注册的用户登录；
        /// 其余用登录窗体登录
        /// </summary>
        /// <param name="user">登录用户（已读入设置）</param>
        /// <returns>登录成功返回true</returns>
        public static bool Login(WinUser user)
        {
            //状态文件记为未成功时重新恢复备份
            if (!OleDBBackupUtility.LoginDBCheck(user.DbConnString))
                OleDBBackupUtility.Restore(user.DbConnString);

            // This connection serves only the registration check and is disposed before the login
            // dialog opens.
            Database db = new Database(user.DbConnString);
            try
            {
                if (!UserKeyManage.ISUserRegister(db))
                {
                    FormUserRegister frmRegister = new FormUserRegister(db);
                    frmRegister.ShowDialog();
                    frmRegister.Dispose();
                    // A registration that did not complete ends startup.
                    if (!frmRegister.IsRegister)
                        return false;
                    string strErrMsg;
                    if (FormLogin.Login(user, frmRegister.UserName, frmRegister.PassWD, out strErrMsg))
                        return true;
                    // If logging in with the new account fails, the message is shown and the
                    // normal login dialog follows.
                    MessageBox.Show(strErrMsg, "登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            finally
            {
                db.Dispose();
            }

            FormLogin frmLogin = new FormLogin();
            // Only OK counts; the dialog sets OK itself only after FormLogin.Login succeeds, while
            // Cancel or closing gives false.
            bool bLogin = frmLogin.ShowDialog() == DialogResult.OK;
            frmLogin.Dispose();
            return bLogin;
        }

        /// <summary>
        /// 窗体事件中未处理的异常：如 Windows 上的 .NET Framework 那样显示在 ThreadExceptionDialog 中，
        /// 选“Abort”时退出，否则程序继续(Mono 没有这一处理时异常会结束程序)
        /// </summary>
        static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            using (ThreadExceptionDialog dialog = new ThreadExceptionDialog(e.Exception))
            {
                if (dialog.ShowDialog() == DialogResult.Abort)
                    Application.Exit();
            }
        }

        /// <summary>
        /// 从 exe 旁的设置文件读取数据库连接串、服务器地址与代理
        /// </summary>
        /// <param name="user">登录用户</param>
        public static void ReadSettings(WinUser user)
        {
            // The configured string is a format pattern whose {0} is replaced by the executable's
            // folder.
            user.DbConnString = string.Format(ConfigurationManager.AppSettings["DbConnString"], Application.StartupPath);
            user.ServerIP = ConfigurationManager.AppSettings["ServerIP"];
            // A missing proxy setting becomes an empty string, while a missing ServerIP stays
            // null.
            user.ServerProxy = ConfigurationManager.AppSettings["ServerProxy"] ?? "";
        }
    }
}
