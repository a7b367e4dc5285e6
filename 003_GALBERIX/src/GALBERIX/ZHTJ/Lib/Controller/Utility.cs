/*
 * Static helpers for the client. They call the remote login web service to authenticate a user and
 * get a database connection string, check that the service can be reached, log in against that
 * database, walk the Sys_OrganClass hierarchy to list lower or upper organization IDs, hash and
 * Base64-encode strings, and map a database type to a client type. UserTelnet fills
 * user.DbConnString, and UserLogin and the WinUser-based organization lookups read it to open the
 * database, so it must be set before they run. Most helpers turn failures into return codes or
 * fallback strings instead of throwing.
 */
using System;
using System.Text;
using RALVAZA.Windows.Entity;
using RALVAZA.Base.Utility;
using RALVAZA.Base.DataAccess;
using System.Data;
using System.Security.Cryptography;
using System.Net;
using GALBERIX.ZHTJ.Lib.Constant;

namespace GALBERIX.ZHTJ.Lib.Controller
{
    /// <summary>
    /// 通用控制类
    /// 用于被各种控制类调用
    /// </summary>
    public class Utility
    {
        /// <summary>
        ///  用户远程登录验证
        /// </summary>
        /// <param name="user">用户对象</param>
        /// <returns></returns>
        public static int UserTelnet(ref WinUser user,out string strErrMsg)
        {
            strErrMsg="";
            string url="";
            string UserName="";
            string Password="";
            string ConnString="";
            // Each call creates its own service proxy and disposes it in the finally block,
            // whether the call succeeds or fails.
            GALBERIX.ZHTJ.Lib.UserLogin.LoginService obj = new GALBERIX.ZHTJ.Lib.UserLogin.LoginService();
            try
            {
                if (user.ServerIP != null)
                {
                    url = user.ServerIP;
                    if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    {
                        url = "http://" + url;
                    }

                    if (!url.EndsWith("/"))
                    {
                        url += "/";
                    }
                    url += "LoginService.asmx";

                    obj.Url = url;
                }

                // Only a non-empty ServerProxy installs a WebProxy; an empty string leaves the
                // service's own proxy settings.
                if (user.ServerProxy != "")
                    obj.Proxy = new WebProxy( user.ServerProxy );

                UserName = user.UserName;
                Password = user.Passwd;

                // The service's return code is passed back unchanged. The connection string it
                // returns is stored on the user whatever that code is.
                int x = obj.UserLogin(UserName, Password, out ConnString, out strErrMsg);
                user.DbConnString = ConnString;
                return x;
            }
            catch (Exception ex)
            {
                // Any exception, including a network failure, returns -1 with only the exception's
                // Message as the error text.
                strErrMsg = ex.Message;
                return -1;
            }
            finally
            {
                obj.Dispose();
                obj = null;
            }
        }

        /// <summary>
        /// 检查客户端和远程服务器之间的连通性
        /// </summary>
        /// <param name="user">客户端登陆对象</param>
        /// <param name="strErrMsg">返回的错误信息</param>
        /// <returns>true表示连通，false表示不通</returns>
        public static bool CheckNetConnect(WinUser user , out string strErrMsg) 
        {
            strErrMsg = "";

            string url = "";

            // Builds the same LoginService.asmx URL and proxy as UserTelnet.
            GALBERIX.ZHTJ.Lib.UserLogin.LoginService obj = new GALBERIX.ZHTJ.Lib.UserLogin.LoginService();

            try
            {
                if (user.ServerIP != null)
                {
                    url = user.ServerIP;
                    if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    {
                        url = "http://" + url;
                    }

                    if (!url.EndsWith("/"))
                    {
                        url += "/";
                    }
                    url += "LoginService.asmx";

                    obj.Url = url;
                }

                if (user.ServerProxy != "")
                    obj.Proxy = new WebProxy(user.ServerProxy);

                // Only the exact reply "OK" counts as connected. Any other reply returns false and
                // leaves strErrMsg empty.
                string s = obj.CheckNetConnect();

                if (s == "OK")                               
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // Unlike UserTelnet, the error text is the full ToString output, including the
                // stack trace.
                strErrMsg = e.ToString();
                return false;
            }
            finally
            {
                obj.Dispose();
                obj = null;
            }

        }

        /// <summary>
        /// 用户登录验证
        /// </summary>
        /// <param name="user">用户对象</param>
        /// <param name="strErrMsg">返回的错误信息</param>
        /// <returns>1表示登录成功，0表示失败</returns>
        public static int UserLogin(ref WinUser user, out string strErrMsg)
        {
            strErrMsg = string.Empty;
            // Opens the database named by user.DbConnString, which UserTelnet fills from the
            // service.
            Database db = ConnectionPool.getBaseInstance(user.DbConnString);
            // Login takes u by ref and may point it at another User object, so on success each
            // field is copied back onto user.
            RALVAZA.Base.User u = user;
            bool bln = RALVAZA.Base.Utility.Utility.Login(db, user.UserName, user.Passwd, null, ref u, true, out strErrMsg);
            // Returns 1 on success and 0 on failure, with Login's message in strErrMsg. Exceptions
            // are not caught here, unlike UserTelnet.
            if (bln)
            {
                user.UserID = u.UserID;
                user.UserName = u.UserName;
                user.UserShowName = u.UserShowName;
                user.Passwd = u.Passwd;
                user.Users = u.Users;
                user.Roles = u.Roles;
                user.Organs = u.Organs;
                user.OrganID = u.OrganID;
                user.AttributeList = u.AttributeList;
                user.UserPermission = u.UserPermission;
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// 获取下级单位的组织机构ID
        /// </summary>
        /// <param name="user">客户端用户信息</param>
        /// <param name="subLevel">级差</param>
        /// <param name="IsRecursive">是否递归,否则只查询一级下级(包括自身)</param>
        /// <returns>由OrgID构成的字符串</returns>
        public static string GetLowerOrganIDs(WinUser user, int subLevel,bool IsRecursive)
        {
            string rtu = "";
            int Deep = 0;
            int Sub = 0;
            string sql = "";
            Database db = null;
            try
            {
                db = ConnectionPool.getBaseInstance(user.DbConnString);
                DataSet ds = new DataSet();

                // Reads the user's depth (ClassDeep). A missing row or a non-integer value makes
                // the int cast throw, and the catch then returns an empty string.
                sql = string.Format("SELECT  ClassDeep FROM Sys_OrganClass where OrganClassID = {0}", user.OrganID);
                Deep =(int)db.ExecuteScalar(sql);
                // A depth of 0 returns an empty string without querying further.
                if (Deep == 0) return "";
                // The target depth is Deep + subLevel while that stays below 6, otherwise Deep
                // itself. Example: Deep 3 and subLevel 1 give 4; Deep 5 and subLevel 1 give 6,
                // which is not below 6, so Sub stays 5.
                if (Deep + subLevel < 6)
                    Sub = Deep + subLevel;
                else
                    Sub = Deep;

                // Matches rows whose Class{Deep}ID column equals the user's OrganID. Non-recursive
                // mode keeps only depth Sub; recursive mode keeps every depth from Sub through 6.
                // Example: Deep 3, Sub 4, non-recursive gives "Class3ID = org and ClassDeep = 4".
                if(!IsRecursive)
                    sql = string.Format("SELECT OrganClassID FROM Sys_OrganClass where Class{0}ID = {1} and ClassDeep = {2}", Deep, user.OrganID, Sub);
                else
                    sql = string.Format("SELECT OrganClassID FROM Sys_OrganClass where Class{0}ID = {1} and (ClassDeep between {2} and 6)", Deep, user.OrganID, Sub);
               
                ds=db.ExecuteDataset(sql);
                // When nothing matches, the result falls back to the user's own ID alone.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    rtu = user.OrganID.ToString();
                }
                else
                {
                    foreach (DataRow rw in ds.Tables[0].Rows)
                    {
                        // IDs are joined with a comma after each one, so rows 12 and 15 give
                        // "12,15,". The trailing comma is cut below.
                        rtu = rtu + rw["OrganClassID"].ToString()+",";
                    }

                    if (rtu.Length > 1)
                        rtu = rtu.Substring(0, rtu.Length - 1);
                }
               
                return rtu;
            }
            catch (Exception e)
            {
                // Any failure returns an empty string, the same value as the depth-0 case.
                return "";
            }
            finally
            {
                if (db != null)
                    db.Dispose();

            }
           
        }

          /// <summary>
        /// 重载，获取下级单位的组织机构ID　用于估计端量化程序
        /// </summary>
        /// <param name="user">客户端用户信息</param>
        /// <param name="subLevel">级差</param>
        /// <param name="IsRecursive">是否递归,否则只查询一级下级(包括自身)</param>
        /// <returns>由OrgID构成的字符串</returns>
        public static string GetLowerOrganIDs(string DBConnetString,string UserOrgID,int subLevel, bool IsRecursive)
        {
            string rtu = "";
            int Deep = 0;
            int Sub = 0;
            string sql = "";
            Database db = null;
            long orgId;
            // A non-numeric organization ID is returned unchanged and no database is opened.
            if (!long.TryParse(UserOrgID, out orgId))
                return UserOrgID;
            try
            {
                db = ConnectionPool.getBaseInstance(DBConnetString);
                DataSet ds = new DataSet();

                sql = string.Format("SELECT  ClassDeep FROM Sys_OrganClass where OrganClassID = {0}",UserOrgID);
                Deep = (int)db.ExecuteScalar(sql);
                if (Deep == 0) return "";
                if (Deep + subLevel < 6)
                    Sub = Deep + subLevel;
                else
                    Sub = Deep;

                if (!IsRecursive)
                    sql = string.Format("SELECT OrganClassID FROM Sys_OrganClass where Class{0}ID = {1} and ClassDeep = {2}", Deep, UserOrgID, Sub);
                else
                    sql = string.Format("SELECT OrganClassID FROM Sys_OrganClass where Class{0}ID = {1} and (ClassDeep between {2} and 6)", Deep, UserOrgID, Sub);

                ds = db.ExecuteDataset(sql);
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    rtu = UserOrgID;
                }
                else
                {
                    foreach (DataRow rw in ds.Tables[0].Rows)
                    {
                        rtu = rtu + rw["OrganClassID"].ToString() + ",";
                    }

                    if (rtu.Length > 1)
                        rtu = rtu.Substring(0, rtu.Length - 1);
                }

                return rtu;
            }
            catch (Exception e)
            {
                // Unlike the WinUser overload, a failure here returns the caller's own ID,
                // although a depth of 0 still returns an empty string.
                return UserOrgID;
            }
            finally
            {
                if (db != null)
                    db.Dispose();

            }

        }

        /// <summary>
        /// 获取上级单位的地区编号
        /// </summary>
        /// <param name="user">客户端登录对象</param>
        /// <param name="OrganizeID">当前组织机构</param>
        /// <returns></returns>
        public static string GetSupeviseOrganIDs(WinUser user, string OrganizeID)
        {
            string rtu = "";
            Database db = null;
            long orgId;
            // A non-numeric ID is returned as is, without a query.
            if (!long.TryParse(OrganizeID, out orgId))
                return OrganizeID;
    
            try
            {
                db = ConnectionPool.getBaseInstance(user.DbConnString);

                string sql = string.Format(" SELECT Class1ID, Class2ID, Class3ID, Class4ID, Class5ID, Class6ID,ClassDeep  FROM Sys_OrganClass where OrganClassID = {0}", OrganizeID);
                DataSet ds = new DataSet();
                ds = db.ExecuteDataset(sql);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The first six columns, Class1ID to Class6ID, are collected, skipping nulls
                    // and the organization's own ID. For organization 105 with Class1ID 1,
                    // Class2ID 10 and Class3ID 105, this gives "1,10,".
                    for (int i = 0; i < 6; i++)
                    {
                        if (ds.Tables[0].Rows[0][i]!=DBNull.Value && ds.Tables[0].Rows[0][i] != "" && ds.Tables[0].Rows[0][i].ToString() != OrganizeID)
                        {
                            rtu = rtu + ds.Tables[0].Rows[0][i].ToString() + ",";
                        }
                    }

                    // At ClassDeep 2 the organization's own ID is returned instead of the
                    // collected list.
                    if (ds.Tables[0].Rows[0]["ClassDeep"].ToString() == "2") return OrganizeID;

                    // Removes the trailing comma. If no column qualified, the string is empty,
                    // Substring throws, and the catch returns OrganizeID.
                    rtu = rtu.Substring(0, rtu.Length - 1);
                }
                // If no row matches the ID, the result is an empty string.
                return rtu;

            }
            catch (Exception e)
            {
                return OrganizeID;
            }
            finally
            {
                if (db != null)
                    db.Dispose();

            }
        }

        #region 加密解密 Encription Decription

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="strPassword"></param>
        /// <returns></returns>
        public static string MD5Encrypt(string strPassword)
        {
            MD5CryptoServiceProvider md5 = null;
            byte[] b = null;
            string s = "";
            try
            {
                // Encoding.Default is the system ANSI code page, so the same text can give
                // different bytes on machines with different code pages. The 16-byte digest
                // becomes a 24-character Base64 string.
                b = System.Text.Encoding.Default.GetBytes(strPassword);
                md5 = new MD5CryptoServiceProvider();
                b = md5.ComputeHash(b);
                s = Convert.ToBase64String(b);
                return s;
            }
            catch
            {
                // Any exception, including a null input reaching GetBytes, returns null instead of
                // throwing.
                return null;
            }
            finally
            {
                if (md5 != null)
                    md5.Clear();
                md5 = null;
                b = null;
            }
        }

        /// <summary>
        /// 反编码
        /// </summary>
        /// <param name="base64Str"></param>
        /// <returns></returns>
        public static string DecodingFromBase64(string base64Str)
        {
            // Invalid Base64 throws a FormatException. The bytes are read as UTF-8, the inverse of
            // EncodingToBase64.
            byte[] dataArray = Convert.FromBase64String(base64Str);
            return System.Text.Encoding.UTF8.GetString(dataArray);
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string EncodingToBase64(string str)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
        }

        #endregion

        /// <summary>
        /// 取得客户端类型
        /// </summary>
        /// <returns></returns>
        public static int GetClientType(Database db)
        {
            // A null database counts as ApplyClient.
            if (db == null)
                return (int)ClientType.ApplyClient;

            // Starts at 1, so a DataBaseType other than 0 or 1 returns 1 unchanged. Type 1 maps to
            // ApplyClient and type 0 to AppClient.
            int clientype = 1;
            switch (db.DataBaseType)
            {
                case 1://sqlserver
                    clientype = (int)ClientType.ApplyClient;
                    break;
                case 0://access
                    clientype = (int)ClientType.AppClient;
                    break;
            }
            return clientype;
        }

        /// <summary>
        /// 取得客户端类型
        /// </summary>
        /// <returns></returns>
        public static ClientType GetClientType2(Database db)
        {
            // Defaults to ManageClient for a null database or an unknown type. Type 1 also maps to
            // ManageClient, unlike GetClientType where it gives ApplyClient.
            ClientType clientype = ClientType.ManageClient;

            if (db == null)
                return clientype;

            switch (db.DataBaseType)
            {
                case 1:
                    clientype = ClientType.ManageClient;
                    break;
                case 0:
                    clientype = ClientType.AppClient;
                    break;
            }
            return clientype;
        }
    }
}
