/*
 * Bundles what an online test needs: a seeded client database, a server database file beside it, a
 * web server process started with both, and the process-wide login user pointed at that server.
 * Construction resets the exchange seed, and Login clears permissions before every attempt.
 * Dispose runs the base dialog driver's disposal first, then stops the server, then disposes the
 * client database. LoggedIn is the usual entry point; it disposes the session when login fails, so
 * no server process is left behind.
 */
using System;
using System.IO;
using GALBERIX.ZHTJ.AppClient;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;
using Xunit;
using ZHTJ.Tests.Database;

// Mono 的 WinForms 只有一个 X11 驱动：各测试集合的窗体不在几个线程上同时运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZHTJ.Tests.Web
{
    /// <summary>登录用户（LoginUser）与数据交换模块是进程内唯一的：用到它们的测试逐个运行</summary>
    [CollectionDefinition("LoginUser", DisableParallelization = true)]
    public class LoginUserCollection { }

    /// <summary>
    /// 联网的应用端：一份应用端库（种子数据）、一台用自己服务端库的替身服务器（登录时把应用端库的连接串交给应用端），
    /// 经应用端自己的登录（FormLogin.Login）登录的用户，以及应答对话框的助手
    /// </summary>
    public sealed class Online : DialogDriver
    {
        /// <summary>
        /// Seed user credentials; LoginTests changes this user's password on the server to test
        /// rejection.
        /// </summary>
        public const string UserName = "2100002";
        public const string Password = "123456";
        public readonly SeededDatabase Client = new SeededDatabase();
        public readonly string ServerDb;
        public WebServer Server;
        /// <summary>
        /// CreateInstance returns the process-wide user, which every Online reuses; that shared
        /// state is why the LoginUser collection runs its tests one at a time.
        /// </summary>
        public readonly WinUser User = LoginUser.CreateInstance();

        public Online()
        {
            // The server database lives in the client's folder and is passed to the server as the
            // ServerDb setting, together with the client connection string the server returns at
            // login.
            ServerDb = Path.Combine(Client.Folder, "server.mdb");
            Server = new WebServer("ServerDb=" + ServerDb, "ClientConnString=" + Client.ConnString);
            User.ServerIP = Server.ServerIP;
            User.ServerProxy = "";
            // 交换模块是进程内的单例：像新启动的应用端一样重建
            ZHTJ.Tests.Lib.ExchangeSeed.Reset();
        }

        /// <summary>启动服务器并以种子用户登录；登录不成时停下服务器</summary>
        public static Online LoggedIn()
        {
            Online online = new Online();
            string err = null;
            bool ok = false;
            // ok starts false, so an exception thrown inside Login also disposes the session
            // before it propagates.
            try { ok = online.Login(Password, out err); }
            finally { if (!ok) online.Dispose(); }
            Assert.True(ok, err);
            return online;
        }

        /// <summary>应用端登录：连通时经服务器验证并取回连接串（与设置里的写法不同），再在其上验证本地用户</summary>
        public bool Login(string password, out string err)
        {
            // Reset before every attempt so that a rejected online login leaves this local
            // provider string, as LoginTests asserts.
            User.DbConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Client.File;
            // 进程里唯一的登录用户：每次像新启动的应用端一样从空的权限表登录
            User.UserPermission.Clear();
            return FormLogin.Login(User, UserName, password, out err);
        }

        public RALVAZA.Base.DataAccess.Database OpenServer()
        {
            return new RALVAZA.Base.DataAccess.Database("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + ServerDb);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Server != null) Server.Dispose();
            Client.Dispose();
        }
    }
}
