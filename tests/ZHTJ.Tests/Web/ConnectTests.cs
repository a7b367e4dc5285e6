using RALVAZA.Windows.Entity;
using Xunit;
using Utility = GALBERIX.ZHTJ.Lib.Controller.Utility;

namespace ZHTJ.Tests.Web
{
    /// <summary>003 Controller.Utility.CheckNetConnect 经 LoginService.asmx 检查与服务器的连通</summary>
    public class ConnectTests
    {
        [Fact]
        public void CheckNetConnect_ServerAnswers_ThenStopped_CannotConnect()
        {
            WinUser user = new WinUser();
            string err;
            using (WebServer server = new WebServer())
            {
                user.ServerIP = server.ServerIP;
                Assert.True(Utility.CheckNetConnect(user, out err), err);
                Assert.Equal("", err);
            }
            Assert.False(Utility.CheckNetConnect(user, out err));
            Assert.Contains("WebException", err);
        }
    }
}
