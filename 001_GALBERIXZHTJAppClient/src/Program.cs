using System;
using System.Configuration;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;

namespace GALBERIX.ZHTJ.AppClient
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点：读设置、登录、进入主窗体
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += OnThreadException;

            ReadSettings(LoginUser.CreateInstance());

            FormLogin frmLogin = new FormLogin();
            if (frmLogin.ShowDialog() != DialogResult.OK)
                return;
            frmLogin.Dispose();
            //无参数的 Database() 使用登录后的数据库连接
            Database.DefaultConnString = LoginUser.CreateInstance().DbConnString;

            Application.Run(new FormMain());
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
            user.DbConnString = string.Format(ConfigurationManager.AppSettings["DbConnString"], Application.StartupPath);
            user.ServerIP = ConfigurationManager.AppSettings["ServerIP"];
            user.ServerProxy = ConfigurationManager.AppSettings["ServerProxy"] ?? "";
        }
    }
}
