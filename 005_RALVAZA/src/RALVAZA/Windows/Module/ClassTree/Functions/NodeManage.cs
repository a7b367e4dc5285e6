/*
 * Reads and writes rows of node tables through Database connections from WinConnectionPool.
 * UpdateNode, AddNode, DeleteNode and GetNodeTag each take a connection, build one statement from
 * the table, column and key strings passed in, turn exceptions into an ErrMsg text plus a false or
 * null result, and dispose the connection in finally. DealVersion raises or creates a TBVERSION
 * row, and UpdateNode calls it before updating Sys_OrganClass only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.DataAccess;
using System.CodeDom;
using System.Collections;

namespace RALVAZA.Windows.Module.ClassTree.Functions
{
    public class NodeManage
    {
        /// <summary>
        /// 节点版本处理
        /// </summary>
        public static bool  DealVersion(Database db,string strTableName, string strFieldPKID)
        {
            string strSQL = "";
            try
            {
                string strTemp = "";
                // Upper-casing makes "Sys_OrganClass" match as "SYS_ORGANCLASS", and doubling
                // quotes keeps the name inside its SQL string literal.
                string strSafeTableName = strTableName.ToUpper().Replace("'", "''");
                // "-1" requests a table-level version with no PKValue condition; any other key
                // adds one, e.g. "12" gives " AND PKValue = '12'", and a null key concatenates as
                // empty, giving PKValue = ''.
                if (strFieldPKID != "-1")
                {
                    strTemp = "  AND PKValue = '" + (strFieldPKID == null ? null : strFieldPKID.Replace("'", "''")) + "'";
                }
                else
                {
                    strTemp = "";
                }
                // The count of matching TBVERSION rows chooses the path: if any exist, their
                // version is raised, otherwise a new row is inserted.
                if (int.Parse(db.ExecuteScalar("SELECT COUNT(*)  FROM tbVersion WHERE (TableName = '" + strSafeTableName + "'" + strTemp + ")").ToString()) > 0)
                {
                    // Adds one to VERNUMBER on every matching row and stamps LastPublishDate with
                    // the database server's GETDATE.
                    strSQL = "UPDATE TBVERSION  SET VERNUMBER = VERNUMBER + 1,LastPublishDate=GETDATE() WHERE (TableName = '" + strSafeTableName + "'" + strTemp + ")";
                }
                else
                {
                    // The new row's VERSIONNUM comes from Utility.getMaxPKVlaue over
                    // TBVERSION.VERSIONNUM and is inserted as a quoted literal.
                    string verNum = Utility.getMaxPKVlaue(db, "TBVERSION", "VERSIONNUM", 0);
                    if (strFieldPKID != "-1")
                    {
                        strSQL = "INSERT INTO TBVERSION  (VERSIONNUM, TABLENAME, PKVALUE, VERNUMBER,LastPublishDate) VALUES ('" +
                            verNum + "','" + strSafeTableName + "','" + (strFieldPKID == null ? null : strFieldPKID.Replace("'", "''")) + "','1',GETDATE()) ";
                    }
                    else
                    {
                        // A table-level row leaves out PKVALUE, so it matches later lookups made
                        // with "-1", which filter on TableName alone.
                        strSQL = "INSERT INTO TBVERSION  (VERSIONNUM, TABLENAME,  VERNUMBER,LastPublishDate) VALUES ('" +
                            verNum + "','" + strSafeTableName + "','1',GETDATE()) ";
                    }
                }
                db.ExecuteNonQuery(strSQL);
                return true;
            }
            catch (Exception exp)
            {
                // Database errors propagate to the caller, so the method returns true or throws.
                throw exp;
            }
            finally
            {
                strSQL = "";
            }
        }



        /// <summary>
        /// 修改节点
        /// </summary>
        /// <param name="Table">节点表</param>
        /// <param name="PKField">主键字段名</param> 
        /// <param name="PKValue">主键字段内容</param> 
        /// <param name="FieldValue">其他变量及变量对应值数组</param>
        public static bool UpdateNode(string Table,string PKField,string PKValue, Hashtable FieldValue, ref string ErrMsg)
        {
            Database db = WinConnectionPool.getInstance();

            // The version is raised before the update runs and is not undone if the update later
            // fails. An exception from DealVersion leaves UpdateNode instead of landing in ErrMsg.
            if (Table.ToUpper() == "SYS_ORGANCLASS")
            {
                if (!DealVersion(db, "Sys_OrganClass", "-1"))
                {
                    ErrMsg = ErrMsg + "表版本升级失败";
                    return false;
                }
            }


            try
            {
                int i = 0;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                //组成SQL
                sb.Append("update " + Table + " set ");
                // A DataBaseType of 1 selects SqlClient parameters, and any other value selects
                // OleDb. Both branches build the same text: with FieldValue {Name:"A", Deep:2},
                // PKField "ID" and PKValue "5", the result is "update T set Name\t= @Name,Deep\t=
                // @Deep where ID=5" with two parameters.
                if (db.DataBaseType == 1)
                {
                    SqlParameter[] temppara = new SqlParameter[FieldValue.Count];
                    IDictionaryEnumerator temPID = FieldValue.GetEnumerator();
                    while (temPID.MoveNext())
                    {
                        sb.Append(temPID.Key.ToString() + "\t= @" + temPID.Key.ToString() + ",");
                        temppara[i] = new SqlParameter("@" + temPID.Key.ToString(), temPID.Value);
                        i++;
                    }

                    // Drops the comma after the last assignment. With an empty FieldValue it drops
                    // the space after "set" instead, the statement fails, and the error comes back
                    // through ErrMsg.
                    sb.Remove(sb.Length - 1, 1);

                    // PKValue is spliced in as text, not bound, so a text key must arrive with its
                    // own quotes.
                    sb.Append(" where " + PKField + "=" + PKValue);
                    db.ExecuteNonQuery(sb.ToString(), temppara);
                }
                else
                {
                    OleDbParameter[] temppara = new OleDbParameter[FieldValue.Count];
                    IDictionaryEnumerator temPID = FieldValue.GetEnumerator();
                    while (temPID.MoveNext())
                    {
                        sb.Append(temPID.Key.ToString() + "\t= @" + temPID.Key.ToString() + ",");
                        temppara[i] = new OleDbParameter("@" + temPID.Key.ToString(), temPID.Value);
                        i++;
                    }

                    sb.Remove(sb.Length - 1, 1);

                    sb.Append(" where " + PKField + "=" + PKValue);
                    db.ExecuteNonQuery(sb.ToString(), temppara);
                }

                return true;
            }
            catch (Exception exp)
            {
                // Replaces ErrMsg rather than appending to it, unlike the version-failure path.
                ErrMsg = exp.Message;
                return false;
            }
            finally
            {
                // Disposes the pooled connection on every exit, including the error path.
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }




        /// <summary>
        /// 新增节点
        /// </summary>
        /// <param name="Table">节点表</param>
        /// <param name="PKField">主健字段名</param> 
        /// <param name="PKValue">主健字段内容</param> 
        /// <param name="FieldValue">其他变量及变量对应值数组</param>
        public static bool AddNode(string Table, string PKField, string PKValue, Hashtable FieldValue, ref string ErrMsg)
        {


            Database db = WinConnectionPool.getInstance();
            try
            {
                int i = 0;
                string queryStr = "";
                string paraStr = "";
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                //组成SQL
                sb.Append("insert into " + Table + "( ");
                // The column list "Name," is closed by PKField and the placeholder list "@Name,"
                // by PKValue, so the trailing commas need no trimming. For example, {Name:"A"}
                // with "ClassID" and "7" gives "insert into T( Name,ClassID) values(@Name,7)".
                if (db.DataBaseType == 1)
                {
                    SqlParameter[] temppara = new SqlParameter[FieldValue.Count];
                    IDictionaryEnumerator temPID = FieldValue.GetEnumerator();
                    while (temPID.MoveNext())
                    {
                        queryStr = queryStr + temPID.Key.ToString() + ",";
                        paraStr = paraStr + "@" + temPID.Key.ToString() + ",";
                        temppara[i] = new SqlParameter("@" + temPID.Key.ToString(), temPID.Value);
                        i++;
                    }

                    sb.Append(queryStr);
                    sb.Append(PKField);
                    sb.Append(") values(");
                    sb.Append(paraStr);
                    // Like PKField, PKValue is written unbound into the values list, so it must
                    // already be a valid SQL literal.
                    sb.Append(PKValue);
                    sb.Append(")");

                    db.ExecuteNonQuery(sb.ToString(), temppara);
                }
                else
                {
                    OleDbParameter[] temppara = new OleDbParameter[FieldValue.Count];
                    IDictionaryEnumerator temPID = FieldValue.GetEnumerator();
                    while (temPID.MoveNext())
                    {
                        queryStr = queryStr + temPID.Key.ToString() + ",";
                        paraStr = paraStr + "@" + temPID.Key.ToString() + ",";
                        temppara[i] = new OleDbParameter("@" + temPID.Key.ToString(), temPID.Value);
                        i++;
                    }

                    sb.Append(queryStr);
                    sb.Append(PKField);
                    sb.Append(") values(");
                    sb.Append(paraStr);
                    sb.Append(PKValue);
                    sb.Append(")");

                    db.ExecuteNonQuery(sb.ToString(), temppara);
                }



                return true;
            }
            catch (Exception exp)
            {
                ErrMsg = exp.Message;
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }




        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="Table">节点表</param>
        /// <param name="ClassDeep">节点层级</param> 
        /// <param name="IDValue">节点ID值</param> 
        public static bool DeleteNode(string Table, string ClassDeep, string IDValue, ref string ErrMsg)
        {
            Database db = WinConnectionPool.getInstance();
            try
            {
                string strSql;
                // The key column name is built from the level: ClassDeep "2" with IDValue "15"
                // gives "delete from T where Class2ID=15", which removes every row holding that
                // value in that column.
                strSql = "delete from " + Table + " where Class" + ClassDeep + "ID=" + IDValue;
                db.ExecuteNonQuery(strSql);
                return true;
            }
            catch (Exception exp)
            {
                ErrMsg = exp.Message;
                return false;
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }

        /// <summary>
        /// 读取节点属性记录
        /// </summary>
        /// <param name="Table">节点表</param>
        /// <param name="PKField">主健字段名</param> 
        /// <param name="PKValue">主健字段内容</param>
        public static DataRow GetNodeTag(string Table, string PKField, string PKValue, ref string ErrMsg)
        {
            Database db = WinConnectionPool.getInstance();
            try
            {
                string strSql;
                DataSet ds;
                strSql = "select * from " + Table + " where " + PKField + "=" + PKValue;
                ds = db.ExecuteDataset(strSql);
                // When the key matches nothing, Rows[0] throws, so the caller gets null with the
                // index error in ErrMsg. When several rows match, only the first is returned.
                return ds.Tables[0].Rows[0];
            }
            catch (Exception exp)
            {
                ErrMsg = exp.Message;
                return null;
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }
    }
}
