// 替身的一部分：两个网络服务所用的服务端数据库（经 Jet 替身的 Access 库），及其初始数据。
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.IO;
using RALVAZA.Base;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

namespace ZHTJ.WebServices
{
    /// <summary>
    /// 服务端数据库：连接串、建库与初始数据、用户验证
    /// </summary>
    public static class ServerDatabase
    {
        /// <summary>
        /// 服务端库的连接串（由设置 ServerDb 给出库文件）
        /// </summary>
        public static string ConnString(NameValueCollection settings)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.GetFullPath(settings["ServerDb"]);
        }

        public static Database Open()
        {
            return new Database(ConnString(AspHost.Settings));
        }

        /// <summary>
        /// 库文件不在时，由应用端同一份表结构文件（设置 SchemaFile）建库，再写入服务端的初始数据
        /// </summary>
        public static void Prepare(NameValueCollection settings)
        {
            string file = Path.GetFullPath(settings["ServerDb"]);
            if (File.Exists(file)) return;
            JetStandIn.DatabaseFile.Create(file, settings["SchemaFile"]);
            Database db = new Database(ConnString(settings));
            try
            {
                Seed(db);
            }
            finally
            {
                db.Dispose();
            }
        }

        /// <summary>
        /// 服务端初始数据：应用端用户（表结构文件所带的用户中单位级次最低的一个）的序列号由 UserKeyManage 重新生成；
        /// 上级单位（应用端单位的上一级，最高一级时为其本身）向应用端单位发布一个任务（其下级单位由应用端单位接收，进其待办箱；各单位填报示例表单），并发出一条催办消息
        /// </summary>
        private static void Seed(Database db)
        {
            DataRow user = db.ExecuteDataset("SELECT Sys_UserDef.UserID, Sys_UserOrganRelation.OrganClassID FROM (Sys_UserDef INNER JOIN Sys_UserOrganRelation ON Sys_UserDef.UserID = Sys_UserOrganRelation.UserID) INNER JOIN Sys_OrganClass ON Sys_UserOrganRelation.OrganClassID = Sys_OrganClass.OrganClassID ORDER BY Sys_OrganClass.ClassDeep DESC, Sys_UserDef.UserID").Tables[0].Rows[0];
            string userID = user["UserID"].ToString();
            int clientOrg = Convert.ToInt32(user["OrganClassID"]);
            db.ExecuteNonQuery("UPDATE Sys_UserDef SET KeySerialNum = ? WHERE UserID = ?",
                new IDataParameter[] { Text(db, UserKeyManage.CreateKeySerialNum(db, userID)), Int(db, int.Parse(userID)) });

            DataRow org = db.ExecuteDataset("SELECT * FROM Sys_OrganClass WHERE OrganClassID = ?", new IDataParameter[] { Int(db, clientOrg) }).Tables[0].Rows[0];
            int deep = Convert.ToInt32(org["ClassDeep"]);
            int upperOrg = deep > 1 ? Convert.ToInt32(org["Class" + (deep - 1) + "ID"]) : clientOrg;
            DateTime now = DateTime.Now;

            #region 发布任务
            int taskID = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskInfo", "TaskInfoID", upperOrg));
            db.ExecuteNonQuery("INSERT INTO tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, Creator, CreatDatetime, EndDate, IsModified, StatYear) VALUES (?, ?, 1, 2, 2, ?, ?, ?, ?, 0, ?)",
                new IDataParameter[] { Int(db, taskID), Text(db, now.Year + "年度国土资源信息化建设情况统计"), Int(db, upperOrg), Text(db, "系统管理员"),
                    Date(db, now.Date.AddDays(-1)), Date(db, now.Date.AddYears(1)), Int(db, now.Year) });
            int taskOrganID = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskOrganInfo", "TaskOrganID", upperOrg));
            db.ExecuteNonQuery("INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, OrganName, IsPublic, HasErr) VALUES (?, ?, ?, ?, 0, 0)",
                new IDataParameter[] { Int(db, taskOrganID), Int(db, taskID), Int(db, clientOrg), Text(db, org["ClassName"].ToString()) });
            //下级单位：由应用端单位接收（已发布）
            foreach (DataRow lower in db.ExecuteDataset("SELECT OrganClassID, ClassName FROM Sys_OrganClass WHERE Class" + deep + "ID = ? AND OrganClassID <> ?", new IDataParameter[] { Int(db, clientOrg), Int(db, clientOrg) }).Tables[0].Rows)
                db.ExecuteNonQuery("INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName, IsPublic, HasErr) VALUES (?, ?, ?, ?, ?, 2, ?, 0, 0)",
                    new IDataParameter[] { Int(db, int.Parse(Utility.GetAccessMaxKey(db, "tbTaskOrganInfo", "TaskOrganID", upperOrg))), Int(db, taskID), Int(db, lower["OrganClassID"]), Int(db, clientOrg), Int(db, lower["OrganClassID"]), Text(db, lower["ClassName"].ToString()) });
            //任务报表（种子的示例表单 1）与各单位的报表，如任务向导所写：填报的数据行以 TaskFormStorePKID 为 FieldFKID
            int formInfoID = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskFormInfo", "TaskFormInfoID", upperOrg));
            db.ExecuteNonQuery("INSERT INTO tbTaskFormInfo (TaskFormInfoID, TaskInfoID, TaskFormID, IsMultied, IsPublic) VALUES (?, ?, 1, 0, 0)",
                new IDataParameter[] { Int(db, formInfoID), Int(db, taskID) });
            foreach (DataRow unit in db.ExecuteDataset("SELECT TaskOrganID FROM tbTaskOrganInfo WHERE TaskInfoID = ?", new IDataParameter[] { Int(db, taskID) }).Tables[0].Rows)
            {
                int key = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskOrganFormInfo", "TaskOrganFormID", upperOrg));
                db.ExecuteNonQuery("INSERT INTO tbTaskOrganFormInfo (TaskOrganFormID, TaskOrganID, TaskFormInfoID, TaskFormStorePKID) VALUES (?, ?, ?, ?)",
                    new IDataParameter[] { Int(db, key), Int(db, unit["TaskOrganID"]), Int(db, formInfoID), Int(db, key) });
            }
            object ver = db.ExecuteScalar("SELECT MAX(VersionNum) FROM tbVersion");
            db.ExecuteNonQuery("INSERT INTO tbVersion (VersionNum, TableName, PKValue, VerNumber, LastPublishDate) VALUES (?, 'TBTASKINFO', ?, 1, ?)",
                new IDataParameter[] { Int(db, ver == null || ver == DBNull.Value ? 1 : Convert.ToInt32(ver) + 1), Int(db, taskID), Date(db, now) });
            #endregion

            #region 催办消息
            int detailNum = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskMsgDetailInfo", "TaskMsgDetailNum", upperOrg));
            db.ExecuteNonQuery("INSERT INTO tbTaskMsgDetailInfo (TaskMsgDetailNum, TaskMsgInfo, SendDateTime) VALUES (?, ?, ?)",
                new IDataParameter[] { Int(db, detailNum), Text(db, "请于截止日期前完成本年度统计任务的填报并上报。"), Date(db, now) });
            int msgNum = int.Parse(Utility.GetAccessMaxKey(db, "tbTaskMsgInfo", "UrgentMsgNum", upperOrg));
            db.ExecuteNonQuery("INSERT INTO tbTaskMsgInfo (UrgentMsgNum, TaskOrganID, TaskMsgDetailNum, SendManageOrganID, ReceiveManageOrganID, IsLooked) VALUES (?, ?, ?, ?, ?, 0)",
                new IDataParameter[] { Int(db, msgNum), Int(db, taskOrganID), Int(db, detailNum), Int(db, upperOrg), Int(db, clientOrg) });
            #endregion
        }

        /// <summary>
        /// 服务端的账户：数据交换模块以它运行（003 AbstracTask 认用户名“国土WebService”），单位为最高一级的单位
        /// </summary>
        public static User ServerUser(Database db)
        {
            User user = new User();
            user.UserName = "国土WebService";
            user.OrganID = Convert.ToInt32(db.ExecuteScalar("SELECT MIN(OrganClassID) FROM Sys_OrganClass WHERE ClassDeep = 1"));
            return user;
        }

        /// <summary>
        /// 按用户名与序列号验证用户（007 的登录）；不通过时 strErrMsg 为其给出的原因
        /// </summary>
        public static User CheckUser(Database db, string userName, string keySerialNum, out string strErrMsg)
        {
            User user = new User();
            if (Utility.Login(db, userName, keySerialNum, null, ref user, out strErrMsg))
                return user;
            return null;
        }

        public static IDataParameter Int(Database db, object value)
        {
            return db.MakeInParam("@p", OleDbType.Integer, 0, value);
        }

        public static IDataParameter Text(Database db, object value)
        {
            return db.MakeInParam("@p", OleDbType.VarWChar, 0, value);
        }

        public static IDataParameter Date(Database db, object value)
        {
            return db.MakeInParam("@p", OleDbType.Date, 0, value);
        }
    }
}
