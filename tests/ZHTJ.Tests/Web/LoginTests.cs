/*
 * Logs in through the local web server. One test checks that a successful online login switches
 * the user to the connection string the server hands out. The other checks that a password the
 * server rejects fails, even though the local database still holds the old one.
 */
using Xunit;
using Utility = GALBERIX.ZHTJ.Lib.Controller.Utility;

namespace ZHTJ.Tests.Web
{
    /// <summary>经 LoginService.asmx 登录（应用端 FormLogin.Login → 003 Utility.UserTelnet/UserLogin）</summary>
    [Collection("LoginUser")]
    public class LoginTests
    {
        [Fact]
        public void LoginThroughServer_TakesTheClientConnString()
        {
            using (Online online = new Online())
            {
                string err;
                Assert.True(online.Login(Online.Password, out err), err);
                Assert.True(online.User.NetConnect);
                // The server process was started with the client's connection string, so equality
                // shows that the string came back from the server and replaced the provider string
                // Login sets first.
                Assert.Equal(online.Client.ConnString, online.User.DbConnString);
                Assert.Equal(100002, online.User.UserID);
                Assert.Equal(2, online.User.OrganID);
            }
        }

        [Fact]
        public void PasswordTheServerRefuses_IsRefusedThoughTheLocalDatabaseWouldTakeIt()
        {
            using (Online online = new Online())
            {
                // 服务器上的口令已改，本地库里仍是 123456：服务器拒绝，不再用本地库登录
                using (var db = online.OpenServer())
                    db.ExecuteNonQuery("update Sys_UserDef set PassWD = '" + Utility.MD5Encrypt("654321") + "' where UserSerialNum = '" + Online.UserName + "'");
                string err;
                Assert.False(online.Login(Online.Password, out err));
                Assert.Equal("用户名称或者密码输入有误。", err);
                // The failed online login leaves DbConnString exactly as Login set it before
                // contacting the server.
                Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + online.Client.File, online.User.DbConnString);
            }
        }
    }
}
