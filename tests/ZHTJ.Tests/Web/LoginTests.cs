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
                Assert.Equal(online.Client.ConnString, online.User.DbConnString);
                Assert.Equal(100002, online.User.UserID);
                Assert.Equal(2, online.User.OrganID);
            }
        }

        [Fact]
        public void WrongPassword_IsRefusedByTheServerAndTheClient()
        {
            using (Online online = new Online())
            {
                string err;
                Assert.False(online.Login("654321", out err));
                Assert.Equal("用户名称或者密码输入有误。", err);
                // 服务器在自己的库上拒绝，给出 007 登录的原因，不交出连接串
                RALVAZA.Windows.Entity.WinUser user = online.User;
                user.DbConnString = "";
                Assert.Equal(0, Utility.UserTelnet(ref user, out err));
                Assert.Equal("用户名称或者密码输入有误。", err);
                Assert.Equal("", user.DbConnString);
            }
        }
    }
}
