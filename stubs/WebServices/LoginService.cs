// 替身：用户登录网络服务 LoginService.asmx
using System.Web.Services;

namespace ZHTJ.WebServices
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class LoginService : WebService
    {
        [WebMethod]
        public string CheckNetConnect()
        {
            return "OK";
        }
    }
}
