/*
 * Static helpers for a database layer that has both a stored-procedure path and an Access path.
 * Key generation goes through getMaxPKVlaue, which sends database type 1 to getSQLPKVlaue and all
 * other types to GetAccessMaxKey, a counter table kept per table, key name and organ; DelMaxKey
 * clears those counters. Both Login overloads read one user row and copy its fields and extension
 * attributes into the User object. They then gather the user, role and organ ID lists and hand the
 * reader of a permission query to PermissionUtility. Most methods catch every exception and return
 * an empty string, null, -1 or false instead.
 */
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using RALVAZA.Base.Constant;
using RALVAZA.Base.DataAccess;
using System.Data;

namespace RALVAZA.Base.Utility 
{
    /// <summary>
    /// 基础的工具类
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// Holds no state; every other member is static.
        /// </summary>
        public Utility()
        {
        }

        /// <summary>
        /// 存放升级为PK的Guid的名称
        /// </summary>
		public readonly static string[] OldPKValueTable = 
			{
				"SYS_ORGANCLASS",
				"SYS_ROLECLASS",
				"SYS_USERDEF",
                "SYS_USERROLERELATION",
				"SYS_USERORGANRELATION"
			};

        /// <summary>
        /// 获得PK
        /// </summary>
        /// <param name="clsDB"></param>
        /// <param name="strTableName"></param>
        /// <param name="strFieldName"></param>
        /// <param name="iOrganID"></param>
        /// <returns></returns>
        public static string getSQLPKVlaue(Database clsDB, string strTableName, string strFieldName, int iOrganID)
        {
            try
            {
                // A null table name throws here, and the catch returns an empty string.
                ArrayList al = new ArrayList(OldPKValueTable);
                // OldPKValueTable holds uppercase names to match the uppercased lookup. Tables
                // listed there use getPKValueOld, which gets no organ or number parameters.
                if (al.Contains(strTableName.ToUpper()))
                {
                    // lnIsSqlClient only chooses SqlClient or OleDb parameter types; both branches
                    // call the same procedure with the same values.
                    if (clsDB.lnIsSqlClient)
                    {
                        System.Data.SqlClient.SqlParameter[] commandParametersA;
                        // Table and field names are sent as parameter values and are not written
                        // into SQL text.
                        System.Data.SqlClient.SqlParameter parameters = new System.Data.SqlClient.SqlParameter("@TableName", System.Data.SqlDbType.VarChar, 120);
                        parameters.Value = strTableName;
                        System.Data.SqlClient.SqlParameter parameters1 = new System.Data.SqlClient.SqlParameter("@FieldName", System.Data.SqlDbType.VarChar, 120);
                        parameters1.Value = strFieldName;
                        System.Data.SqlClient.SqlParameter parameters2 = new System.Data.SqlClient.SqlParameter("@PKValue", System.Data.SqlDbType.Int);
                        // @PKValue is output-only; it is filled by the procedure and read from the
                        // returned collection.
                        parameters2.Direction = ParameterDirection.Output;

                        commandParametersA = new System.Data.SqlClient.SqlParameter[3];
                        commandParametersA[0] = parameters;
                        commandParametersA[1] = parameters1;
                        commandParametersA[2] = parameters2;

                        // The cast expects ExecuteProc to return the command's parameter
                        // collection, where entry 2 is the @PKValue output.
                        return ((System.Data.SqlClient.SqlParameterCollection)clsDB.ExecuteProc("getPKValueOld", commandParametersA))[2].Value.ToString();
                    }
                    else
                    {
                        System.Data.OleDb.OleDbParameter[] commandParameters;
                        System.Data.OleDb.OleDbParameter oleParameters = new System.Data.OleDb.OleDbParameter("@TableName", System.Data.OleDb.OleDbType.VarChar, 120);
                        oleParameters.Value = strTableName;
                        System.Data.OleDb.OleDbParameter oleParameters1 = new System.Data.OleDb.OleDbParameter("@FieldName", System.Data.OleDb.OleDbType.VarChar, 120);
                        oleParameters1.Value = strFieldName;
                        System.Data.OleDb.OleDbParameter oleParameters2 = new System.Data.OleDb.OleDbParameter("@PKValue", System.Data.OleDb.OleDbType.Integer);
                        oleParameters2.Direction = ParameterDirection.Output;

                        // OleDb binds parameters by position rather than by name, so this array
                        // order matters.
                        commandParameters = new System.Data.OleDb.OleDbParameter[3];
                        commandParameters[0] = oleParameters;
                        commandParameters[1] = oleParameters1;
                        commandParameters[2] = oleParameters2;

                        return ((System.Data.OleDb.OleDbParameterCollection)clsDB.ExecuteProc("getPKValueOld", commandParameters))[2].Value.ToString();
                    }
                }
                else
                {
                    if (clsDB.lnIsSqlClient)
                    {
                        System.Data.SqlClient.SqlParameter[] commandParametersA;
                        System.Data.SqlClient.SqlParameter parameters = new System.Data.SqlClient.SqlParameter("@TableName", System.Data.SqlDbType.VarChar, 120);
                        parameters.Value = strTableName;
                        System.Data.SqlClient.SqlParameter parameters1 = new System.Data.SqlClient.SqlParameter("@FieldName", System.Data.SqlDbType.VarChar, 120);
                        parameters1.Value = strFieldName;
                        System.Data.SqlClient.SqlParameter parameters2 = new System.Data.SqlClient.SqlParameter("@OrganID", System.Data.SqlDbType.Int);
                        parameters2.Value = iOrganID;
                        System.Data.SqlClient.SqlParameter parameters3 = new System.Data.SqlClient.SqlParameter("@PKValue", System.Data.SqlDbType.Int);
                        parameters3.Direction = ParameterDirection.Output;

                        commandParametersA = new System.Data.SqlClient.SqlParameter[5];
                        commandParametersA[0] = parameters;
                        commandParametersA[1] = parameters1;
                        commandParametersA[2] = parameters2;
                        commandParametersA[3] = parameters3;
                        // The fixed 100000 is the same constant GetAccessMaxKey uses to group keys
                        // by organ.
                        commandParametersA[4] = new System.Data.SqlClient.SqlParameter("@Number", System.Data.SqlDbType.Int);
                        commandParametersA[4].Value = 100000;
                        // The output is at index 3 here because @OrganID takes index 2.
                        return ((System.Data.SqlClient.SqlParameterCollection)clsDB.ExecuteProc("getPKValue", commandParametersA))[3].Value.ToString();
                    }
                    else
                    {
                        System.Data.OleDb.OleDbParameter[] commandParameters;
                        System.Data.OleDb.OleDbParameter oleParameters = new System.Data.OleDb.OleDbParameter("@TableName", System.Data.OleDb.OleDbType.VarChar, 120);
                        oleParameters.Value = strTableName;
                        System.Data.OleDb.OleDbParameter oleParameters1 = new System.Data.OleDb.OleDbParameter("@FieldName", System.Data.OleDb.OleDbType.VarChar, 120);
                        oleParameters1.Value = strFieldName;
                        System.Data.OleDb.OleDbParameter oleParameters2 = new System.Data.OleDb.OleDbParameter("@OrganID", System.Data.OleDb.OleDbType.Integer);
                        oleParameters2.Value = iOrganID;
                        System.Data.OleDb.OleDbParameter oleParameters3 = new System.Data.OleDb.OleDbParameter("@PKValue", System.Data.OleDb.OleDbType.Integer);
                        oleParameters3.Direction = ParameterDirection.Output;

                        commandParameters = new System.Data.OleDb.OleDbParameter[5];
                        commandParameters[0] = oleParameters;
                        commandParameters[1] = oleParameters1;
                        commandParameters[2] = oleParameters2;
                        commandParameters[3] = oleParameters3;
                        commandParameters[4] = new System.Data.OleDb.OleDbParameter("@Number", System.Data.OleDb.OleDbType.Integer);
                        commandParameters[4].Value = 100000;

                        return ((System.Data.OleDb.OleDbParameterCollection)clsDB.ExecuteProc("getPKValue", commandParameters))[3].Value.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure gives an empty string, whereas GetAccessMaxKey reports failure with
                // null.
                return string.Empty;
            }
        }

        /// <summary>
        /// 取得Access的最大值
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TableName"></param>
        /// <param name="KeyField"></param>
        /// <param name="iOrganID"></param>
        /// <returns></returns>
        public static string GetAccessMaxKey(Database db, string TableName, string KeyField, int iOrganID)
        {
            try
            {
                string strKeyValue = string.Empty;
                string strMaxKeyValue = string.Empty;
                string strSqlTemp = string.Empty;

                // Names are uppercased and their single quotes doubled so they can sit inside the
                // quoted SQL literals below. They are stored in sys_maxkey in the same form.
                string strTableText = TableName.ToUpper().Replace("'", "''");
                string strKeyText = KeyField.ToUpper().Replace("'", "''");

                strSqlTemp = "Select MaxKey+1 from sys_maxkey where (tableName='{0}' and KeyName='{1}' and OrganID={2}) ";
                // This returns the stored counter plus one. A null result is taken to mean that
                // this table, key and organ have no counter row yet.
                object obj = db.ExecuteScalar(string.Format(strSqlTemp, strTableText, strKeyText, iOrganID.ToString()).ToString());
                //取得sys_maxkey,没有找到最值
                if (obj == null)
                {
                    //取得最大ID
                    strMaxKeyValue = db.ExecuteScalar("Select Max(ID)+1 from sys_maxkey ").ToString();
                    // A NULL aggregate over an empty sys_maxkey converts to an empty string, so
                    // the first counter row gets ID 1.
                    if (strMaxKeyValue == "")
                    {
                        strMaxKeyValue = "1";
                    }
                    //取得最大KeyValue
                    string strKeyName = QuoteAccessName(KeyField.ToUpper());
                    // Finds the largest key in this organ's block, where int(key/100000) equals
                    // the organ ID. With organ 3 and keys 300001 to 300007, the result is 300008.
                    strKeyValue = db.ExecuteScalar("Select Max(" + strKeyName + ")+1 from " + QuoteAccessName(TableName.ToUpper()) + " where" + " int(" + strKeyName + "/" + 100000.ToString() + ")=" + iOrganID.ToString()).ToString();
                    if (strKeyValue == "")
                    {
                        // With no keys in the block, counting starts at the block's first value,
                        // so organ 3 gives 300001.
                        strKeyValue = (100000 * iOrganID + 1).ToString();
                    }

                    // The new row stores the key being returned, so MaxKey holds the last key
                    // handed out.
                    strSqlTemp = "insert into sys_maxKey(ID,TableName,KeyName,MaxKey,OrganID) values({0},'{1}','{2}',{3},{4}) ";
                    db.ExecuteNonQuery(string.Format(strSqlTemp, strMaxKeyValue,
                        strTableText, strKeyText, strKeyValue, iOrganID.ToString()));
                }
                else
                {
                    strKeyValue = obj.ToString();

                    // The value about to be returned is written back as MaxKey, so further calls
                    // for organ 3 give 300009, 300010 and so on.
                    strSqlTemp = "update Sys_MaxKey Set MaxKey = {2} where (tableName='{0}' and KeyName='{1}' and OrganID={3}) ";
                    db.ExecuteNonQuery(string.Format(strSqlTemp, strTableText,
                        strKeyText, strKeyValue, iOrganID.ToString()));
                }
                return strKeyValue;
            }
            catch (Exception)
            {
                // Any failure returns null, including the ArgumentException from QuoteAccessName.
                return null;
            }
        }

        /// <summary>
        /// 将Access的表名或字段名用方括号括起
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        private static string QuoteAccessName(string strName)
        {
            // A bracket inside the name would end the bracket quoting early, so such names are
            // rejected.
            if (strName.IndexOf('[') >= 0 || strName.IndexOf(']') >= 0)
            {
                throw new ArgumentException("Invalid object name.", "strName");
            }
            return "[" + strName + "]";
        }

        /// <summary>
        /// 从数据库中获得最值
        /// </summary>
        /// <param name="clsDB">数据库连接</param>
        /// <param name="strTableName">表名</param>
        /// <param name="strFieldName">字段名</param>
        /// <param name="iOrganID">机构Id</param>
        /// <returns></returns>
        public static string getMaxPKVlaue(Database clsDB, string strTableName, string strFieldName, int iOrganID)
        {
            // Type 1 goes to the stored-procedure helper, which still picks its own parameter
            // types from lnIsSqlClient; every other value goes to the counter-table path.
            if (clsDB.DataBaseType == 1)
            {
                return getSQLPKVlaue(clsDB, strTableName, strFieldName, iOrganID);
            }
            else
            {
                return GetAccessMaxKey(clsDB, strTableName, strFieldName, iOrganID);
            }
        }

        /// <summary>
        /// 删除Access中已存在的表的最大主键记录
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TableName"></param>
        /// <param name="iOrganID"></param>
        public static void DelMaxKey(Database db, string TableName, int iOrganID)
        {
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("DELETE  ");
            strSQL.AppendLine(string.Format("FROM {0}", "Sys_MaxKey"));
            // Deletes every counter row for the table and organ, whatever the key name, so the
            // next GetAccessMaxKey call rescans the table. A null table name becomes an empty
            // literal.
            strSQL.AppendLine(string.Format(" WHERE TableName='{0}' AND OrganID={1}", TableName == null ? null : TableName.Replace("'", "''"), iOrganID));

            try
            {
                // A null Database skips the delete, and any database error is swallowed.
                if(db != null)
                {
                    db.ExecuteNonQuery(strSQL.ToString());
                }
            }
            catch
            {
                //方法已知的异常
            }
        }

        /// <summary>
        /// 获取用户所拥有的权限
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static ArrayList getUserParentRoles(Database db,string UserID)
        {
            ArrayList alRolesID = new ArrayList();
            try
            {
                // int.Parse rejects a non-numeric UserID before any SQL runs, and the catch then
                // returns null.
                string sqlstr = "SELECT Class1ID,Class2ID,Class3ID,Class4ID,Class5ID,Class6ID,ClassDeep FROM Sys_UserRoleRelation INNER JOIN Sys_RoleClass " +
                                " ON  Sys_UserRoleRelation.RoleClassID = Sys_RoleClass.RoleClassID WHERE Sys_UserRoleRelation.UserID ="+int.Parse(UserID).ToString();
                DataSet ds = db.ExecuteDataset(sqlstr);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // ClassDeep gives how many of the Class1ID to Class6ID columns are read. A
                    // value above 6 names a missing column, and the method ends in null.
                    int deep = int.Parse(dr["ClassDeep"].ToString());
                    for(int i=1;i<=deep;i++)
                    {
                        string RoleID = dr["Class"+i.ToString()+"ID"].ToString();
                        // IDs are kept as strings and each is added once. Two rows with paths
                        // 1,4,9 and 1,4,7 give 1, 4, 9, 7.
                        if(!alRolesID.Contains(RoleID))
                        {
                            alRolesID.Add(RoleID);
                        }
                    }
                }
                return alRolesID;
            }
            catch(Exception)
            {
                // Failure gives null rather than an empty list; ArrayListToString turns that null
                // into an empty string.
                return null;
            }
        }

        /// <summary>
        /// 获取用户所在的机构
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static ArrayList getUserParentOrgans(Database db, string UserID)
        {
            ArrayList alOrgansID = new ArrayList();
            try
            {
                // This is the same walk as getUserParentRoles, over the organ relation and organ
                // class tables.
                string sqlstr = "SELECT Class1ID,Class2ID,Class3ID,Class4ID,Class5ID,Class6ID,ClassDeep FROM Sys_UserOrganRelation INNER JOIN Sys_OrganClass " +
                                " ON  Sys_UserOrganRelation.OrganClassID = Sys_OrganClass.OrganClassID WHERE Sys_UserOrganRelation.UserID =" + int.Parse(UserID).ToString();
                DataSet ds = db.ExecuteDataset(sqlstr);
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    int deep = int.Parse(dr["ClassDeep"].ToString());
                    for (int i = 1; i <= deep; i++)
                    {
                        string OrganID = dr["Class" + i.ToString() + "ID"].ToString();
                        if (!alOrgansID.Contains(OrganID))
                        {
                            alOrgansID.Add(OrganID);
                        }
                    }
                }
                return alOrgansID;
            }
            catch(Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取用户所在机构的根机构ID
        /// </summary>
        /// <param name="db"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static int getUserOrganID(Database db, string UserID)
        {
            int iOrganID = -1;//获取用户所在的根机构ID，用于标识用户所属机构名称
            try
            {
                string sqlstr = "SELECT OrganClassID FROM Sys_UserOrganRelation" +
                                "  WHERE UserID =" + int.Parse(UserID).ToString() + " order by UserOrganID";//select 某条语句的查询结果中第一行第一列的值，Oracle默认按ROWID，btw，ROWID随便插入数据就无法维持原来的排列，因此必须手动指定排序规则order by UserOrganID
                // Only the first row's OrganClassID is used; if there is no row, the result stays
                // -1.
                Object iRootOrgan = db.ExecuteScalar(sqlstr);
                if (iRootOrgan != null)
                {
                    // A non-numeric value makes int.Parse throw, and the catch returns -1.
                    iOrganID = int.Parse(iRootOrgan.ToString());
                }
                return iOrganID;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// 从ArrayList中取得字符串
        /// </summary>
        /// <param name="arrayList"></param>
        /// <returns></returns>
        public static string ArrayListToString(ArrayList arrayList)
        {
            string strTemp = "";         
            // A null or empty list gives an empty string; otherwise items are joined with commas,
            // so 1, 4 and 9 become '1,4,9'. Login puts this text directly into SQL IN lists.
            if(arrayList != null && arrayList.Count>0)
            {
                for(int i=0;i<arrayList.Count;i++)
                {
                    strTemp = strTemp + arrayList[i] + ",";
                }
                // Drops the trailing comma that the loop added.
                strTemp = strTemp.Substring(0,strTemp.Length-1);
            }             
            return strTemp;        
        }

        /// <summary>
        /// 系统登录
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="strUserName">登录名称</param>
        /// <param name="user">登录用户对象</param>
        /// <param name="strErrMsg">错误信息</param>
        /// <returns>成功返回true</returns>
        public static bool Login(Database db, string strUserName, string strPassWord, string strSQL, ref User user, bool isNeedPasswd, out string strErrMsg)
        {
            // Reads one user row and checks the password only when isNeedPasswd is true, then
            // fills user and loads the permissions. Any exception puts its message in strErrMsg
            // and returns false, and user may already hold some copied fields.
            IDataReader dr = null;
            try
            {
                strErrMsg = string.Empty;
                string strExtension = string.Empty;
                //User属性字段列表(主要是扩展的)
                if (user.AttributeList.Count > 0)
                {
                    IDictionaryEnumerator de = user.AttributeList.GetEnumerator();
                    while (de.MoveNext())
                    {
                        // Each key of AttributeList is expected to name a column of the user row.
                        strExtension = strExtension + de.Key.ToString()+",";
                    }
                }
                
                if (strSQL == null || strSQL == string.Empty)
                {
                    strSQL = "SELECT * FROM Sys_UserDef WHERE UserSerialNum='{0}'";
                }
                // The whole template, including one the caller supplied, is uppercased before
                // formatting. The user name is inserted afterwards, with its quotes doubled and
                // its case kept. Only the first returned row is read.
                dr = db.ExecuteReader(string.Format(strSQL.ToUpper(), strUserName == null ? null : strUserName.Replace("'", "''")));//产生某数据库查询语句select 语句
                if (dr.Read())
                {
                    //用户密码验证
                    if (isNeedPasswd)
                    {
                        // No hashing happens here: strPassWord is compared, case-sensitively, with
                        // the stored text exactly as passed.
                        if (dr["PassWD"].ToString() != strPassWord)
                        {
                            strErrMsg = "用户名称或者密码输入有误。";
                            return false;
                        }
                    }
                    
                    // UserName keeps the name as the caller gave it, while UserShowName comes from
                    // the row's UserName column.
                    user.UserID = int.Parse(dr["UserID"].ToString());
                    user.UserName = strUserName;
                    user.UserShowName = dr["UserName"].ToString();
                    user.KeySerialNum = dr["KeySerialNum"].ToString();

                    if (strExtension != string.Empty)
                    {
                        //去掉最后一个","
                        strExtension = strExtension.Substring(0,strExtension.Length-1);
                        string[] array = strExtension.Split(new char[]{','});
                        for (int i = 0; i < array.Length; i++)
                        {
                            // GetOrdinal throws for a name that is not a column, which fails the
                            // whole login through the catch. A NULL value leaves the attribute's
                            // earlier value in place.
                            int index = dr.GetOrdinal(array[i]);
                            if (index >= 0 && !dr.IsDBNull(index))
                            {
                                user.AttributeList[array[i]] = dr[array[i]].ToString();
                            }
                        }
                    }
                }
                else
                {
                    strErrMsg = "数据库中无此登录用户。";
                    return false;
                }
                // The first reader is closed before the follow-up queries run on the same
                // Database.
                dr.Close();
                dr.Dispose();
                dr = null;
                //获取用户的基本权限
                user.Users = user.UserID.ToString();
                user.Roles = ArrayListToString(getUserParentRoles(db,user.UserID.ToString()));
                user.Organs = ArrayListToString(getUserParentOrgans(db,user.UserID.ToString()));
                user.OrganID = getUserOrganID(db, user.UserID.ToString());
                StringBuilder strSQLTemp = new StringBuilder();
                strSQLTemp.Append(" SELECT ObjectID, UserTypeID, ObjTypeID, PermTypeID FROM Sys_ObjPerm ");
                StringBuilder strWhere = new StringBuilder();
                // Each non-empty list adds one OR clause: user type 1 for the user, 3 for roles
                // and 2 for organs. With user 12 and roles 1,4, the text holds two clauses that
                // each end in ' ))  OR'.
                if (user.Users != "")
                {
                    strWhere.Append(" (UserTypeID = 1 AND UserRoleID IN (");
                    strWhere.Append(user.Users);
                    strWhere.Append(" ))  OR");
                }
                if (user.Roles != "")
                {
                    strWhere.Append(" (UserTypeID = 3 AND UserRoleID IN (");
                    strWhere.Append(user.Roles);
                    strWhere.Append(" ))  OR");
                }
                if (user.Organs != "")
                {
                    strWhere.Append(" (UserTypeID = 2 AND UserRoleID IN ( ");
                    strWhere.Append(user.Organs);
                    strWhere.Append(" ))  OR");
                }
                // Removing the last three characters cuts the final ' OR', so the clauses are
                // joined without a dangling operator.
                if (strWhere.Length > 0)
                {
                    //去掉最后一个or
                    strWhere.Remove(strWhere.Length - 3, 3);
                    strSQLTemp.Append(" Where ");
                    strSQLTemp.Append(strWhere.ToString());
                }
                //从数据库中取得权限
                dr = db.ExecuteReader(strSQLTemp.ToString());
                //赋值给user实体
                PermissionUtility.initUserPermission(ref user, dr);
                // By this point the permission reader has been passed to
                // PermissionUtility.initUserPermission, and the finally block closes it.
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                // Closes whichever reader is still open: the user-row reader after an early
                // return, or the permission reader otherwise.
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }       

        /// <summary>
        /// 系统登录
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="strUserName">登录名称</param>
        /// <param name="user">登录用户对象</param>
        /// <param name="strErrMsg">错误信息</param>
        /// <returns>成功返回true</returns>
        public static bool Login(Database db, string strUserName, string strKeySerialNum, string strSQL, ref User user, out string strErrMsg)
        {
            // Follows the same flow as the password overload, except that KeySerialNum must match
            // strKeySerialNum and there is no switch to skip that check.
            IDataReader dr = null;
            try
            {
                strErrMsg = string.Empty;
                string strExtension = string.Empty;
                //User属性字段列表(主要是扩展的)
                if (user.AttributeList.Count > 0)
                {
                    IDictionaryEnumerator de = user.AttributeList.GetEnumerator();
                    while (de.MoveNext())
                    {
                        strExtension = strExtension + de.Key.ToString() + ",";
                    }
                }

                if (strSQL == null || strSQL == string.Empty)
                {
                    strSQL = "SELECT * FROM Sys_UserDef WHERE UserSerialNum='{0}'";
                }
                // As in the password overload, the template is uppercased before the quote-doubled
                // user name goes in, and only the first row is read.
                dr = db.ExecuteReader(string.Format(strSQL.ToUpper(), strUserName == null ? null : strUserName.Replace("'", "''")));
                if (dr.Read())
                {
                    //用户序列号验证
                    if (dr["KeySerialNum"].ToString() != strKeySerialNum)
                    {
                        strErrMsg = "用户名称或者序列号输入有误。";
                        return false;
                    }
                    user.UserID = int.Parse(dr["UserID"].ToString());
                    user.UserName = strUserName;
                    user.UserShowName = dr["UserName"].ToString();
                    user.KeySerialNum = dr["KeySerialNum"].ToString();

                    if (strExtension != string.Empty)
                    {
                        //去掉最后一个","
                        strExtension = strExtension.Substring(0, strExtension.Length - 1);
                        string[] array = strExtension.Split(new char[] { ',' });
                        for (int i = 0; i < array.Length; i++)
                        {
                            int index = dr.GetOrdinal(array[i]);
                            if (index >= 0 && !dr.IsDBNull(index))
                            {
                                user.AttributeList[array[i]] = dr[array[i]].ToString();
                            }
                        }
                    }
                }
                else
                {
                    strErrMsg = "数据库中无此登录用户。";
                    return false;
                }
                dr.Close();
                dr.Dispose();
                dr = null;
                //获取用户的基本权限
                user.Users = user.UserID.ToString();
                user.Roles = ArrayListToString(getUserParentRoles(db, user.UserID.ToString()));
                user.Organs = ArrayListToString(getUserParentOrgans(db, user.UserID.ToString()));
                user.OrganID = getUserOrganID(db, user.UserID.ToString());
                StringBuilder strSQLTemp = new StringBuilder();
                strSQLTemp.Append(" SELECT ObjectID, UserTypeID, ObjTypeID, PermTypeID FROM Sys_ObjPerm ");
                StringBuilder strWhere = new StringBuilder();
                if (user.Users != "")
                {
                    strWhere.Append(" (UserTypeID = 1 AND UserRoleID IN (");
                    strWhere.Append(user.Users);
                    strWhere.Append(" ))  OR");
                }
                if (user.Roles != "")
                {
                    strWhere.Append(" (UserTypeID = 3 AND UserRoleID IN (");
                    strWhere.Append(user.Roles);
                    strWhere.Append(" ))  OR");
                }
                if (user.Organs != "")
                {
                    strWhere.Append(" (UserTypeID = 2 AND UserRoleID IN ( ");
                    strWhere.Append(user.Organs);
                    strWhere.Append(" ))  OR");
                }
                if (strWhere.Length > 0)
                {
                    //去掉最后一个or
                    strWhere.Remove(strWhere.Length - 3, 3);
                    strSQLTemp.Append(" Where ");
                    strSQLTemp.Append(strWhere.ToString());
                }
                //从数据库中取得权限
                dr = db.ExecuteReader(strSQLTemp.ToString());
                //赋值给user实体
                PermissionUtility.initUserPermission(ref user, dr);
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
        }

        /// <summary>
        /// md5加密算法
        /// </summary>
        /// <param name="strPassword">加密串</param>
        /// <returns></returns>
        public static string MD5Encrypt(string strPassword)
        {
            MD5 md5Provider = null;
            byte[] bytTemp = null;
            string cryString = "";
            try
            {
                // Encoding.Default depends on the platform and system settings, so the same text
                // can give different bytes, and different hashes, on differently configured
                // systems.
                bytTemp = System.Text.Encoding.Default.GetBytes(strPassword);
                md5Provider = MD5.Create();
                bytTemp = md5Provider.ComputeHash(bytTemp);
                // The 16-byte digest becomes a 24-character Base64 string. A null input throws in
                // GetBytes and yields null.
                cryString = System.Convert.ToBase64String(bytTemp);
                return cryString;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Clear releases the hash object's resources on both the success and the failure
                // path.
                if (md5Provider != null) md5Provider.Clear();
                md5Provider = null;
                bytTemp = null;
            }
        }

        /// <summary>
        /// 数据库字段值转为整数，空值(DBNull 或空串)为 0
        /// </summary>
        public static int ToInt(object value)
        {
            // DBNull and empty strings give 0; other values go through Convert.ToInt32, so '12'
            // gives 12, 3.7 gives 4 and 'abc' throws. A null reference does not match and throws
            // when ToString is called.
            return value == DBNull.Value || value.ToString() == "" ? 0 : Convert.ToInt32(value);
        }

        /// <summary>
        /// 序列化对象成二进制代码
        /// </summary>
        /// <param name="ob"></param>
        /// <returns></returns>
        public static object SerializeObject(object ob)
        {
            // Returns a byte array typed as object, or null if the object or anything it
            // references cannot be serialized.
            System.IO.MemoryStream memoryStream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                memoryStream = new System.IO.MemoryStream();
                formatter.Serialize(memoryStream, ob);
                // The stream is rewound so that the read below copies every byte written.
                memoryStream.Position = 0;

                byte[] bytes = new byte[memoryStream.Length];
                // The buffer is sized to the stream's length, so this single read takes the whole
                // serialized content.
                memoryStream.Read(bytes, 0, bytes.Length);

                return bytes;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (memoryStream != null)
                {
                    // Closing in finally also covers the failure path.
                    memoryStream.Close();
                }
            }
        }

        /// <summary>
        /// 反序列化二进制代码成对象
        /// </summary>
        /// <param name="ob"></param>
        /// <returns></returns>
        public static object UnSerializeObject(object ob)
        {
            System.IO.MemoryStream memoryStream = null;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                memoryStream = new System.IO.MemoryStream();

                // The argument must be a byte array such as SerializeObject returns; any other
                // type fails the cast and gives null.
                byte[] bytes = (byte[])ob;
                memoryStream.Write(bytes, 0, bytes.Length);
                memoryStream.Position = 0;
                // Deserializing needs the stored type to be loadable here, and a failure also
                // gives null.
                object ob1 = formatter.Deserialize(memoryStream);
                memoryStream.Close();

                return ob1;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (memoryStream != null)
                {
                    // The stream may already be closed above; closing it again has no further
                    // effect.
                    memoryStream.Close();
                }
            }
        }

        /// <summary>
        /// 拆分连接字符串
        /// </summary>
        /// <param name="connStr"></param>
        public static void splitConnString(string connStr, ref string strUserID, ref string strPassWord, ref string strDataSource, ref string strDataBase)
        {
            if (connStr != "")
            {
            }
        }
    }
}
