// 替身：用户登录网络服务 LoginService.asmx（调用方为 003 GALBERIX.ZHTJ.Lib.Controller.Utility 经 UserLogin.LoginService 代理）
using System;
using System.Web.Services;
using RALVAZA.Base;
using RALVAZA.Base.DataAccess;

namespace ZHTJ.WebServices
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(Name = "LoginServiceSoap", ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class LoginService : WebService
    {
        /// <summary>
        /// 远程登录：在服务端库上按用户名与密码验证（007 的登录），通过时返回 1 与应用端所用的数据库连接串（设置 ClientConnString），否则返回 0 与原因
        /// </summary>
        [WebMethod]
        public int UserLogin(string UserName, string Password, out string ConnString, out string strErrMsg)
        {
            ConnString = "";
            Database db = null;
            try
            {
                db = ServerDatabase.Open();
                User user = new User();
                if (!RALVAZA.Base.Utility.Utility.Login(db, UserName, Password, null, ref user, true, out strErrMsg))
                    return 0;
                ConnString = AspHost.Settings["ClientConnString"] ?? "";
                return 1;
            }
            catch (Exception e)
            {
                strErrMsg = "服务器登录验证出错：" + e.Message;
                return 0;
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }

        /// <summary>
        /// 网络连通检查
        /// </summary>
        [WebMethod]
        public string CheckNetConnect()
        {
            return "OK";
        }
    }
}
