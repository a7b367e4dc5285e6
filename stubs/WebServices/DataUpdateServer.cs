// 替身：数据交换网络服务 DataUpdateServer.asmx（调用方为 001 WebClient、CustomDataUpMoudle 经 DataUpdate.DataUpdateServer 代理）
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.Services;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity;
using RALVAZA.Base;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Tools.ZipLib;

namespace ZHTJ.WebServices
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(Name = "DataUpdateServerSoap", ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class DataUpdateServer : WebService
    {
        /// <summary>
        /// 一次密钥交换的结果：服务器私钥与客户端公钥
        /// </summary>
        private class KeyPair
        {
            public string ServerPrivateKey;
            public string ClientPublicKey;
        }

        /// <summary>
        /// 按用户名（PKExchange）或会话号（PKExchange2）保存的密钥
        /// </summary>
        private static readonly Dictionary<string, KeyPair> keys = new Dictionary<string, KeyPair>();

        /// <summary>
        /// DataUpdateModule 的数据库与单一实例是静态的：数据交换逐个进行
        /// </summary>
        private static readonly object updateLock = new object();

        #region 密钥交换
        /// <summary>
        /// 密钥交换（按用户名与序列号）：保存客户端公钥，返回服务器公钥
        /// </summary>
        [WebMethod]
        public int PKExchange(string UserName, string KeySerialNum, byte[] ClientPublicKey, out byte[] ServerPublicKey, out string strErrMsg)
        {
            ServerPublicKey = new byte[0];
            if (!CheckUser(UserName, KeySerialNum, out strErrMsg))
                return 1;
            ServerPublicKey = Exchange("USER:" + UserName, ClientPublicKey);
            return 0;
        }

        /// <summary>
        /// 密钥交换（按会话）：保存客户端公钥，返回服务器公钥；用户在随后的加密包中验证
        /// </summary>
        [WebMethod]
        public int PKExchange2(string SessionGUID, byte[] ClientPublicKey, out byte[] ServerPublicKey, out string strErrMsg)
        {
            strErrMsg = "";
            ServerPublicKey = Exchange("SESSION:" + SessionGUID, ClientPublicKey);
            return 0;
        }

        private static byte[] Exchange(string key, byte[] clientPublicKey)
        {
            RSAserver rsa = new RSAserver();
            KeyPair pair = new KeyPair();
            pair.ServerPrivateKey = rsa.PrivateKey;
            pair.ClientPublicKey = rsa.ByteArrayToStr(clientPublicKey);
            lock (keys) keys[key] = pair;
            return rsa.StrToByteArray(rsa.PublicKey);
        }

        private static KeyPair GetKeys(string key)
        {
            lock (keys)
            {
                KeyPair pair;
                if (!keys.TryGetValue(key, out pair))
                    throw new InvalidOperationException("未进行密钥交换");
                return pair;
            }
        }

        /// <summary>
        /// 用服务器私钥解密
        /// </summary>
        private static byte[] Decrypt(KeyPair pair, byte[] data)
        {
            RSAserver rsa = new RSAserver();
            rsa.PrivateKey = pair.ServerPrivateKey;
            return rsa.Decrypt(data);
        }

        /// <summary>
        /// 用客户端公钥加密
        /// </summary>
        private static byte[] Encrypt(KeyPair pair, object data)
        {
            RSAserver rsa = new RSAserver();
            rsa.PublicKey = pair.ClientPublicKey;
            return data is byte[] ? rsa.Encrypt((byte[])data) : rsa.Encrypt(data);
        }
        #endregion

        #region 数据交换
        /// <summary>
        /// 交换加密的数据包：用服务器私钥解密，交给数据交换模块，结果用客户端公钥加密
        /// </summary>
        [WebMethod]
        public int DataUpdate(string UserName, string KeySerialNum, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            OutPackage = new byte[0];
            try
            {
                KeyPair pair = GetKeys("USER:" + UserName);
                byte[] outPlain;
                int result = DataUpdate2(UserName, KeySerialNum, Decrypt(pair, InPackage), out outPlain, out strErrMsg);
                if (strErrMsg == "")
                    OutPackage = Encrypt(pair, outPlain);
                return result;
            }
            catch (Exception e)
            {
                strErrMsg = "服务器处理数据出错：" + e.Message;
                return 1;
            }
        }

        /// <summary>
        /// 交换未加密的数据包：验证发送的用户后，以服务端的账户交给数据交换模块（DataUpdateModule.CreateWebClient(...).WebImport）
        /// </summary>
        [WebMethod]
        public int DataUpdate2(string UserName, string KeySerialNum, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            OutPackage = new byte[0];
            Database db = null;
            try
            {
                lock (updateLock)
                {
                    db = ServerDatabase.Open();
                    User user = ServerDatabase.CheckUser(db, UserName, KeySerialNum, out strErrMsg);
                    if (user == null)
                        return 1;
                    // 数据交换模块以服务端的账户运行（AbstracTask 按“国土WebService”处理收到的任务数据）
                    int result = DataUpdateModule.CreateWebClient(db, ServerDatabase.ServerUser(db)).WebImport(InPackage, out OutPackage);
                    if (result != 0)
                        strErrMsg = "服务器处理数据包出错";
                    return result;
                }
            }
            catch (Exception e)
            {
                strErrMsg = "服务器处理数据出错：" + e.Message;
                return 1;
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }
        #endregion

        #region 任务列表与催办消息
        /// <summary>
        /// 取发布给本单位的任务列表
        /// </summary>
        [WebMethod]
        public int GetPublishTasks(string SessionGUID, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            return Exchange(SessionGUID, InPackage, out OutPackage, out strErrMsg, delegate(Database db, User user, NetWorkPackage package)
            {
                return db.ExecuteDataset("SELECT DISTINCT tbTaskInfo.TaskInfoID, tbTaskInfo.Title, tbTaskInfo.StatYear, tbTaskInfo.StatMonth, tbTaskInfo.EndDate"
                    + " FROM tbTaskInfo INNER JOIN tbTaskOrganInfo ON tbTaskInfo.TaskInfoID = tbTaskOrganInfo.TaskInfoID"
                    + " WHERE tbTaskOrganInfo.DeclareOrganID = ? AND tbTaskInfo.TaskStatusNum = 2 AND tbTaskInfo.EndDate >= ?",
                    new IDataParameter[] { ServerDatabase.Int(db, user.OrganID), ServerDatabase.Date(db, DateTime.Today) });
            });
        }

        /// <summary>
        /// 取发给本单位、本地还没有的催办消息（包中为本地已有消息编号的逗号列表）
        /// </summary>
        [WebMethod]
        public int GetClientMsg(string SessionGUID, byte[] InPackage, out byte[] OutPackage, out string strErrMsg)
        {
            return Exchange(SessionGUID, InPackage, out OutPackage, out strErrMsg, delegate(Database db, User user, NetWorkPackage package)
            {
                List<IDataParameter> ps = new List<IDataParameter>();
                ps.Add(ServerDatabase.Int(db, user.OrganID));
                string notIn = "";
                foreach (string s in Convert.ToString(package.TransportData).Split(','))
                {
                    int num;
                    if (!int.TryParse(s.Trim(), out num)) continue;
                    notIn += notIn == "" ? "?" : ", ?";
                    ps.Add(ServerDatabase.Int(db, num));
                }
                // 列依次为消息表各列与消息内容（应用端导入时按此顺序拆成两表）
                return db.ExecuteDataset("SELECT tbTaskMsgInfo.UrgentMsgNum, tbTaskMsgInfo.TaskOrganID, tbTaskMsgInfo.TaskMsgDetailNum, tbTaskMsgInfo.SendManageOrganID,"
                    + " tbTaskMsgInfo.ReceiveManageOrganID, tbTaskMsgInfo.IsLooked, tbTaskMsgInfo.LookedUser, tbTaskMsgDetailInfo.TaskMsgInfo"
                    + " FROM tbTaskMsgInfo INNER JOIN tbTaskMsgDetailInfo ON tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum"
                    + " WHERE tbTaskMsgInfo.ReceiveManageOrganID = ?" + (notIn == "" ? "" : " AND tbTaskMsgInfo.UrgentMsgNum NOT IN (" + notIn + ")"),
                    ps.ToArray());
            });
        }

        /// <summary>
        /// 上传本单位发出的催办消息（包中为 ArrayList{ DataSet[]{消息, 消息内容} }），服务端库中没有的写入
        /// </summary>
        [WebMethod]
        public int WebImportMsg(string SessionGUID, byte[] InPackage, out string strErrMsg)
        {
            byte[] outPackage;
            return Exchange(SessionGUID, InPackage, out outPackage, out strErrMsg, delegate(Database db, User user, NetWorkPackage package)
            {
                DataSet[] sets = (DataSet[])((ArrayList)package.TransportData)[0];
                foreach (DataRow r in sets[1].Tables[0].Rows)
                {
                    if (Exists(db, "SELECT COUNT(*) FROM tbTaskMsgDetailInfo WHERE TaskMsgDetailNum = ?", r["TaskMsgDetailNum"])) continue;
                    db.ExecuteNonQuery("INSERT INTO tbTaskMsgDetailInfo (TaskMsgDetailNum, TaskMsgInfo, SendDateTime) VALUES (?, ?, ?)",
                        new IDataParameter[] { ServerDatabase.Int(db, r["TaskMsgDetailNum"]), ServerDatabase.Text(db, r["TaskMsgInfo"]), ServerDatabase.Date(db, r["SendDateTime"]) });
                }
                foreach (DataRow r in sets[0].Tables[0].Rows)
                {
                    if (Exists(db, "SELECT COUNT(*) FROM tbTaskMsgInfo WHERE UrgentMsgNum = ?", r["UrgentMsgNum"])) continue;
                    db.ExecuteNonQuery("INSERT INTO tbTaskMsgInfo (UrgentMsgNum, TaskOrganID, TaskMsgDetailNum, SendManageOrganID, ReceiveManageOrganID, IsLooked, LookedUser) VALUES (?, ?, ?, ?, ?, ?, ?)",
                        new IDataParameter[] { ServerDatabase.Int(db, r["UrgentMsgNum"]), ServerDatabase.Int(db, r["TaskOrganID"]), ServerDatabase.Int(db, r["TaskMsgDetailNum"]),
                            ServerDatabase.Int(db, r["SendManageOrganID"]), ServerDatabase.Int(db, r["ReceiveManageOrganID"]), ServerDatabase.Int(db, r["IsLooked"]), ServerDatabase.Int(db, r["LookedUser"]) });
                }
                return null;
            });
        }

        private static bool Exists(Database db, string sql, object key)
        {
            return Convert.ToInt32(db.ExecuteDataset(sql, new IDataParameter[] { ServerDatabase.Int(db, key) }).Tables[0].Rows[0][0]) > 0;
        }

        private delegate DataSet Work(Database db, User user, NetWorkPackage package);

        /// <summary>
        /// 会话方式的交换：解压、用服务器私钥解出 NetWorkPackage，验证其中的用户名与序列号，
        /// 做本方法的事；有结果时装入 NetWorkPackage，用客户端公钥加密并压缩返回
        /// </summary>
        private static int Exchange(string sessionGUID, byte[] inPackage, out byte[] outPackage, out string strErrMsg, Work work)
        {
            outPackage = new byte[0];
            Database db = null;
            try
            {
                KeyPair pair = GetKeys("SESSION:" + sessionGUID);
                RSAserver rsa = new RSAserver();
                rsa.PrivateKey = pair.ServerPrivateKey;
                NetWorkPackage package = (NetWorkPackage)rsa.DecryptObject(ZipTool.DecompressBytes(inPackage));
                db = ServerDatabase.Open();
                User user = ServerDatabase.CheckUser(db, package.UserSerialNum, package.PassWord, out strErrMsg);
                if (user == null)
                    return 1;
                DataSet ds = work(db, user, package);
                if (ds != null)
                {
                    NetWorkPackage reply = new NetWorkPackage();
                    reply.SessionGUID = sessionGUID;
                    reply.TransportData = ds;
                    outPackage = ZipTool.CompressBytes(Encrypt(pair, reply));
                }
                return 0;
            }
            catch (Exception e)
            {
                strErrMsg = "服务器处理数据出错：" + e.Message;
                return 1;
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// 按用户名与序列号在服务端库上验证用户
        /// </summary>
        private static bool CheckUser(string userName, string keySerialNum, out string strErrMsg)
        {
            Database db = null;
            try
            {
                db = ServerDatabase.Open();
                return ServerDatabase.CheckUser(db, userName, keySerialNum, out strErrMsg) != null;
            }
            catch (Exception e)
            {
                strErrMsg = "服务器验证用户出错：" + e.Message;
                return false;
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }
    }
}
