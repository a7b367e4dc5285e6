/*
 * Wraps SQL Server schema-maintenance stored procedures in static helpers: adding, altering and
 * dropping tables and fields, reading and changing primary-key info, and regenerating view SQL.
 * Each helper builds an SqlParameter array, runs it through Database.ExecuteProc, and reads the
 * output values back by position as strings. Small checks sit alongside these: whether a name is
 * purely numeric, whether a business view is used by a form, whether a DataSet column holds
 * duplicates, and whether a column already holds nulls. The procedure helpers rethrow failures,
 * except DelPKInfo, which discards them.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using System.Data.SqlClient;


namespace GALBERIX.ZHTJ.Lib.Manager.DataSource
{
    public class DataSourceUtility
    {
        /// <summary>
        /// 添加表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTableEName"></param>
        /// <param name="strTableCName"></param>
        /// <exception cref="Exception">Exception</exception>
        /// <returns>返回5个过程参数</returns>
        public static string[] AddTable(Database db, string strTableEName, string strTableCName, string strTableClassID
            , string strIfDictionary, int iOrganID, int iNumber)
        {
            // Eleven slots: three inputs, then five outputs at positions 3 to 7, then three more
            // inputs. The read-back below depends on these positions, so inserting a parameter
            // earlier in the array shifts which output each slot returns.
            SqlParameter[] arrParms = new SqlParameter[11];
            SqlParameter parm;
            // For VarChar inputs SqlClient sends at most Size characters, so English and Chinese
            // table names are limited to 64 characters each.
            parm = new SqlParameter("@tbEName", SqlDbType.VarChar, 64);
            parm.Value = strTableEName;
            SqlParameter parm1 = new SqlParameter("@tbCName", SqlDbType.VarChar, 64);
            parm1.Value = strTableCName;
            SqlParameter parmClassID = new SqlParameter("@ClassID", SqlDbType.Int);
            // @ClassID is typed Int, so strTableClassID must hold integer text such as "12"; the
            // string is converted when the command runs.
            parmClassID.Value = strTableClassID;
            SqlParameter parmResult = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parmResult.Direction = ParameterDirection.Output;
            SqlParameter parmTableID = new SqlParameter("@TableID", SqlDbType.Int);
            parmTableID.Direction = ParameterDirection.Output;
            SqlParameter parmViewTableID = new SqlParameter("@ViewTableID", SqlDbType.Int);
            parmViewTableID.Direction = ParameterDirection.Output;
            SqlParameter parmBizFieldID = new SqlParameter("@BizFieldID", SqlDbType.Int);
            parmBizFieldID.Direction = ParameterDirection.Output;
            SqlParameter parmBizViewID = new SqlParameter("@BizViewID", SqlDbType.Int);
            parmBizViewID.Direction = ParameterDirection.Output;
            SqlParameter parmIfDictionary = new SqlParameter("@IfDictionary", SqlDbType.Int);
            // @IfDictionary is also Int, so strIfDictionary must hold integer text, while
            // UpdateSql later sends the same kind of flag as VarChar(2).
            parmIfDictionary.Value = strIfDictionary;
            SqlParameter parmOrganID = new SqlParameter("@OrganID", SqlDbType.Int);
            parmOrganID.Value = iOrganID;
            SqlParameter parmNumber = new SqlParameter("@Number", SqlDbType.Int);
            parmNumber.Value = iNumber;
            arrParms[0] = parm;
            arrParms[1] = parm1;
            arrParms[2] = parmClassID;
            arrParms[3] = parmResult;
            arrParms[4] = parmTableID;
            arrParms[5] = parmViewTableID;
            arrParms[6] = parmBizFieldID;
            arrParms[7] = parmBizViewID;
            arrParms[8] = parmIfDictionary;
            arrParms[9] = parmOrganID;
            arrParms[10] = parmNumber;
            try
            {
                // The procedure's parameters come back as an SqlParameterCollection, and the
                // output values are taken from it by index.
                SqlParameterCollection outPut = (SqlParameterCollection)db.ExecuteProc("ADDTable", arrParms);
                string[] returnString = new string[5];
                // Returned in order: result text, table ID, view table ID, business field ID and
                // business view ID. An output the procedure leaves as DBNull becomes an empty
                // string through ToString.
                returnString[0] = outPut[3].Value.ToString();
                returnString[1] = outPut[4].Value.ToString();
                returnString[2] = outPut[5].Value.ToString();
                returnString[3] = outPut[6].Value.ToString();
                returnString[4] = outPut[7].Value.ToString();
                return returnString;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 新增字段
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTableName">表名</param>
        /// <param name="strTableID">表ID</param>
        /// <param name="strViewTableID">视图表ID</param>
        /// <param name="strColName">英文名</param>
        /// <param name="strColCName">中文名</param>
        /// <param name="strColType">类型</param>
        /// <param name="strColLen">长度</param>
        /// <param name="strNode">小数长度</param>
        /// <param name="strifKey">是否是主键</param>
        /// <param name="strIfNull"></param>
        /// <param name="strIfLookUp"></param>
        /// <param name="strLinkTableID"></param>
        /// <param name="strLinkShowName"></param>
        /// <param name="strLinkValueName"></param>
        /// <exception cref="Exception">Exception</exception>
        /// <returns>返回2个过程参数</returns>
        public static string[] AddField(Database db, string strTableName, string strTableID, string strViewTableID,
       string strColName, string strColCName, string strColType, string strColLen,
        string strNode, string strifKey, string strIfNull, string strIfLookUp,
       string strLinkTableID, string strLinkShowName, string strLinkValueName,
        int iOrganID, int iNumber)
        {
            // Eighteen slots; only @result at slot 14 and @FieldID at slot 17 are outputs, and
            // exactly those two are read back.
            SqlParameter[] arrParms = new SqlParameter[18];

            //strTableName
            SqlParameter parm1 = new SqlParameter("@tablename", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            //strTableID
            SqlParameter parmTableID = new SqlParameter("@tableID", SqlDbType.Int);
            parmTableID.Value = strTableID;
            //strViewTableID
            SqlParameter parmViewTableID = new SqlParameter("@ViewtableID", SqlDbType.Int);
            parmViewTableID.Value = strViewTableID;
            //strColName
            SqlParameter parm2 = new SqlParameter("@colName", SqlDbType.VarChar, 50);
            parm2.Value = strColName;
            //strColCName
            SqlParameter parm3 = new SqlParameter("@colCName", SqlDbType.VarChar, 64);
            parm3.Value = strColCName;
            //strColType
            SqlParameter parm4 = new SqlParameter("@colType", SqlDbType.VarChar, 1);
            parm4.Value = strColType;
            //strColLen
            SqlParameter parm5 = new SqlParameter("@colLen", SqlDbType.VarChar, 20);
            parm5.Value = strColLen;
            //strNode
            SqlParameter parm6 = new SqlParameter("@Node", SqlDbType.Int);
            // An empty decimal length is sent as 0. For example, strNode "" becomes @Node 0 and
            // "2" becomes 2. The text must otherwise be an integer, since @Node is Int.
            if (strNode == "")
            {
                parm6.Value = "0";
            }
            else
            {
                parm6.Value = strNode;
            }
            //strifKey
            SqlParameter parm7 = new SqlParameter("@IfKey", SqlDbType.VarChar, 20);
            parm7.Value = strifKey;

            //strIfNull
            SqlParameter parm8 = new SqlParameter("@IfNull", SqlDbType.VarChar, 20);
            parm8.Value = strIfNull;

            //strIfLookUp
            SqlParameter parm9 = new SqlParameter("@IfLookUp", SqlDbType.Int);
            parm9.Value = strIfLookUp;

            //strLinkTableID
            SqlParameter parm10 = new SqlParameter("@linkTableID", SqlDbType.Int);
            // An empty link table ID means there is no lookup target and is sent as SQL NULL
            // through DBNull, rather than as text the Int parameter would have to convert.
            if (strLinkTableID == "")
            {
                parm10.Value = System.DBNull.Value;
            }
            else
            {
                parm10.Value = strLinkTableID;
            }
            //strLinkShowName
            SqlParameter parm11 = new SqlParameter("@linkShowValueName", SqlDbType.VarChar, 20);
            parm11.Value = strLinkShowName;
            //strLinkValueName
            SqlParameter parm12 = new SqlParameter("@linkValueName", SqlDbType.VarChar, 20);
            parm12.Value = strLinkValueName;

            //strResult
            SqlParameter parm13 = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parm13.Direction = ParameterDirection.Output;

            //strOranID
            SqlParameter parm14 = new SqlParameter("@OrganID", SqlDbType.Int);
            parm14.Value = iOrganID;

            //strNumber
            SqlParameter parm15 = new SqlParameter("@Number", SqlDbType.Int);
            parm15.Value = iNumber;
            //strFieldID
            SqlParameter parm16 = new SqlParameter("@FieldID", SqlDbType.Int);
            parm16.Direction = ParameterDirection.Output;


            arrParms[0] = parm1;
            arrParms[1] = parmTableID;
            arrParms[2] = parmViewTableID;
            arrParms[3] = parm2;
            arrParms[4] = parm3;
            arrParms[5] = parm4;
            arrParms[6] = parm5;
            arrParms[7] = parm6;
            arrParms[8] = parm7;
            arrParms[9] = parm8;
            arrParms[10] = parm9;
            arrParms[11] = parm10;
            arrParms[12] = parm11;
            arrParms[13] = parm12;
            arrParms[14] = parm13;
            arrParms[15] = parm14;
            arrParms[16] = parm15;
            arrParms[17] = parm16;

            try
            {
                SqlParameterCollection outPut = (SqlParameterCollection)db.ExecuteProc("ADDField", arrParms);
                string[] returnString = new string[2];

                // Returns [result text, new field ID]; if @FieldID is left unset, the second entry
                // is an empty string.
                returnString[0] = outPut[14].Value.ToString();
                returnString[1] = outPut[17].Value.ToString();
                return returnString;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 修改表
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strOldTableName"></param>
        /// <param name="strNewTableEName"></param>
        /// <param name="strNewTableCName"></param>
        /// <param name="strClassID"></param>
        /// <returns></returns>
        public static string AlterTable(Database db, string strOldTableName, string strNewTableEName, string strNewTableCName, string strClassID)
        {
            string strResult = "";
            // Five slots with the single output @result last, so the status text is read from
            // index 4.
            SqlParameter[] arrParms = new SqlParameter[5];
            //旧表名
            SqlParameter parm1 = new SqlParameter("@oldtableEname", SqlDbType.VarChar, 64);
            parm1.Value = strOldTableName;
            //新英文名
            SqlParameter parm2 = new SqlParameter("@newtableEname", SqlDbType.VarChar, 64);
            parm2.Value = strNewTableEName;
            //新中文名
            SqlParameter parm3 = new SqlParameter("@newtableCname", SqlDbType.VarChar, 64);
            parm3.Value = strNewTableCName;

            //ClassID
            SqlParameter parm4 = new SqlParameter("@ClassID", SqlDbType.Int);
            // @ClassID is Int, so strClassID must hold integer text.
            parm4.Value = strClassID;
            //strResult
            SqlParameter parm5 = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parm5.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm2;
            arrParms[2] = parm3;
            arrParms[3] = parm4;
            arrParms[4] = parm5;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("ALTERTABLE", arrParms))[4].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 修改字段
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTableName">表名</param>
        /// <param name="strOldColName">修改前字段名</param>
        /// <param name="steNewColEName">修改后字段名</param>
        /// <param name="strNewColCName">中文名</param>
        /// <param name="strColType">类型</param>
        /// <param name="strColLen"></param>
        /// <param name="strIfkey"></param>
        /// <param name="strIfNull"></param>
        /// <param name="strIfLookUp"></param>
        /// <param name="strLinkTableID"></param>
        /// <param name="strLinkShowName"></param>
        /// <param name="strLinkValueName"></param>
        /// <returns></returns>
        public static string UpdateField(Database db, string strTableName, string strTableID, string strViewTableID,
        string strOldColName, string steNewColEName, string strNewColCName, string strColType, string strColLen,
         string strIfkey, string strIfNull, string strNode, string strIfLookUp,
        string strLinkTableID, string strLinkShowName, string strLinkValueName)
        {
            string strResult = "";
            // Sixteen slots. @ifKey is built last and goes to slot 15, after the @result output at
            // slot 14, which is the only value read back.
            SqlParameter[] arrParms = new SqlParameter[16];
            //strTableName
            SqlParameter parm1 = new SqlParameter("@tablename", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            //strTableID
            SqlParameter parmTableID = new SqlParameter("@tableID", SqlDbType.Int);
            parmTableID.Value = strTableID;
            //strViewTableID
            SqlParameter parmViewTableID = new SqlParameter("@ViewtableID", SqlDbType.Int);
            parmViewTableID.Value = strViewTableID;

            //strOldColName
            SqlParameter parm2 = new SqlParameter("@oldcolName", SqlDbType.VarChar, 50);
            parm2.Value = strOldColName;
            //steNewColEName
            SqlParameter parm3 = new SqlParameter("@newcolEname", SqlDbType.VarChar, 50);
            parm3.Value = steNewColEName;
            //strNewColCName
            SqlParameter parm4 = new SqlParameter("@newcolCname", SqlDbType.VarChar, 50);
            parm4.Value = strNewColCName;
            //strColType
            SqlParameter parm5 = new SqlParameter("@colType", SqlDbType.VarChar, 2);
            parm5.Value = strColType;
            //strColLen
            SqlParameter parm6 = new SqlParameter("@colLen", SqlDbType.Int);
            // @colLen is Int here, so strColLen must hold integer text; AddField sends the same
            // value as VarChar(20).
            parm6.Value = strColLen;
            //strIfNull
            SqlParameter parm7 = new SqlParameter("@IfNull", SqlDbType.VarChar, 2);
            parm7.Value = strIfNull;
            //strNode
            SqlParameter parm8 = new SqlParameter("@Node", SqlDbType.Int);
            // Same defaults as AddField: an empty strNode becomes 0, and an empty strLinkTableID
            // below becomes DBNull.
            if (strNode == "")
            {
                parm8.Value = "0";
            }
            else
            {
                parm8.Value = strNode;
            }
            //strIfLookup
            SqlParameter parm9 = new SqlParameter("@IfLookUp", SqlDbType.Int);
            parm9.Value = strIfLookUp;
            //strLinkTableID
            SqlParameter parm10 = new SqlParameter("@linkTableID", SqlDbType.Int);
            if (strLinkTableID == "")
            {
                parm10.Value = System.DBNull.Value;
            }
            else
            {
                parm10.Value = strLinkTableID;
            }
            //strLinkShowName
            SqlParameter parm11 = new SqlParameter("@linkShowValueName", SqlDbType.VarChar, 64);
            parm11.Value = strLinkShowName;
            //strLinkValueName
            SqlParameter parm12 = new SqlParameter("@linkValueName", SqlDbType.VarChar, 20);
            parm12.Value = strLinkValueName;
            //strResult
            SqlParameter parm13 = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parm13.Direction = ParameterDirection.Output;

            //strifkey
            SqlParameter parm14 = new SqlParameter("@ifKey", SqlDbType.VarChar, 20);
            parm14.Value = strIfkey;



            arrParms[0] = parm1;
            arrParms[1] = parmTableID;
            arrParms[2] = parmViewTableID;
            arrParms[3] = parm2;
            arrParms[4] = parm3;
            arrParms[5] = parm4;
            arrParms[6] = parm5;
            arrParms[7] = parm6;
            arrParms[8] = parm7;
            arrParms[9] = parm8;
            arrParms[10] = parm9;
            arrParms[11] = parm10;
            arrParms[12] = parm11;
            arrParms[13] = parm12;
            arrParms[14] = parm13;
            arrParms[15] = parm14;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("ALTERFIELD", arrParms))[14].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="strTableName">表名</param>
        /// <returns></returns>
        public static string DorpTable(Database db, string strTableName)
        {
            string strResult = "";
            // Only the table name goes in; the status text from DELTable comes back through
            // @result at index 1.
            SqlParameter[] arrParms = new SqlParameter[2];
            SqlParameter parm1 = new SqlParameter("@tablename", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            SqlParameter parm3 = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parm3.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm3;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("DELTable", arrParms))[1].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 删除字段
        /// </summary>
        /// <param name="strTableName">表名</param>
        /// <param name="strColName">列名</param>
        /// <returns></returns>
        public static string DeleteField(Database db, string strTableName, string strColName, string strTableID, string strViewTableID)
        {
            string strResult = "";
            // The table name, column name and both table IDs go in; the status text comes back
            // through @result at index 4.
            SqlParameter[] arrParms = new SqlParameter[5];
            SqlParameter parm1 = new SqlParameter("@tablename", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            SqlParameter parm2 = new SqlParameter("@colName", SqlDbType.VarChar, 50);
            parm2.Value = strColName;
            SqlParameter parmTableID = new SqlParameter("@tableID", SqlDbType.Int);
            parmTableID.Value = strTableID;
            SqlParameter parmViewTableID = new SqlParameter("@ViewtableID", SqlDbType.Int);
            parmViewTableID.Value = strViewTableID;
            SqlParameter parm3 = new SqlParameter("@result", SqlDbType.VarChar, 20);
            parm3.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm2;
            arrParms[2] = parmTableID;
            arrParms[3] = parmViewTableID;
            arrParms[4] = parm3;

            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("DELFIELD", arrParms))[4].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static string GetPKInfo(Database db, string strTableName)
        {
            string strResult = "";
            SqlParameter[] arrParms = new SqlParameter[2];
            SqlParameter parm1 = new SqlParameter("@v_tableName", SqlDbType.VarChar, 256);
            parm1.Value = strTableName;
            SqlParameter parm3 = new SqlParameter("@PKInfo", SqlDbType.VarChar, 200);
            parm3.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm3;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("GetTablePKInfo", arrParms))[1].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs DelPKInfo and discards both the result and any exception, so callers get no sign of
        /// failure; no output parameter is defined.
        /// </summary>
        public static void DelPKInfo(Database db, string strTableName)
        {
            SqlParameter[] arrParms = new SqlParameter[1];
            SqlParameter parm1 = new SqlParameter("@tablename", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;

            arrParms[0] = parm1;
            try
            {
                db.ExecuteProc("DelPKInfo", arrParms);
            }
            catch
            {
            }
        }

        public static string AddPKInfo(Database db, string strTableName, string strPKInfo)
        {
            string strResult = "";
            SqlParameter[] arrParms = new SqlParameter[3];
            SqlParameter parm1 = new SqlParameter("@tableName", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            SqlParameter parm2 = new SqlParameter("@PKCol", SqlDbType.VarChar, 64);
            parm2.Value = strPKInfo;
            SqlParameter parm3 = new SqlParameter("@Result", SqlDbType.VarChar, 20);
            parm3.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm2;
            arrParms[2] = parm3;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("ADDPKInfo", arrParms))[2].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Same shape and positions as AddPKInfo, but it calls ALTERPKInfo to replace existing key
        /// info instead of adding it.
        /// </summary>
        public static string AlterPKInfo(Database db, string strTableName, string strPKInfo)
        {
            string strResult = "";
            SqlParameter[] arrParms = new SqlParameter[3];
            SqlParameter parm1 = new SqlParameter("@tableName", SqlDbType.VarChar, 64);
            parm1.Value = strTableName;
            SqlParameter parm2 = new SqlParameter("@PKCol", SqlDbType.VarChar, 64);
            parm2.Value = strPKInfo;
            SqlParameter parm3 = new SqlParameter("@Result", SqlDbType.VarChar, 20);
            parm3.Direction = ParameterDirection.Output;
            arrParms[0] = parm1;
            arrParms[1] = parm2;
            arrParms[2] = parm3;
            try
            {
                strResult = ((SqlParameterCollection)db.ExecuteProc("ALTERPKInfo", arrParms))[2].Value.ToString();
                return strResult;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Runs PCreateSql with the business view name, table ID, key field and dictionary flag,
        /// all sent as VarChar. Nothing is read back, and failures are rethrown.
        /// </summary>
        public static void UpdateSql(Database db, string strBizViewTableName, string strTableID, string strPKField
            , string strIfDictionary)
        {
            SqlParameter[] arrParms = new SqlParameter[4];
            SqlParameter parm1 = new SqlParameter("@BizViewTableName", SqlDbType.VarChar, 128);
            parm1.Value = strBizViewTableName;
            SqlParameter parm2 = new SqlParameter("@TableID", SqlDbType.VarChar, 50);
            parm2.Value = strTableID;
            SqlParameter parm3 = new SqlParameter("@PKey", SqlDbType.VarChar, 50);
            parm3.Value = strPKField;
            SqlParameter parm4 = new SqlParameter("@IfDictionary", SqlDbType.VarChar, 2);
            parm4.Value = strIfDictionary;

            arrParms[0] = parm1;
            arrParms[1] = parm2;
            arrParms[2] = parm3;
            arrParms[3] = parm4;

            try
            {
                db.ExecuteProc("PCreateSql", arrParms);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns false when the whole name parses as an Int32, and true otherwise.
        /// </summary>
        public static bool CheckTableName(string strTableName)
        {
            try
            {
                // "123" and " 42 " parse, since int.Parse accepts surrounding white space, so they
                // give false. "T1" throws and gives true. "99999999999" overflows Int32, the
                // exception is caught, and the result is true; null also throws and gives true.
                int i = int.Parse(strTableName);
                return false;
            }
            catch
            {
                return true;
            }
        }

        public static bool CheckTableHasUsed(Database db, string strBizView_NAME)
        {
            // The subquery must match at most one BizView_ID. If none matches, the comparison with
            // NULL counts no rows under default ANSI null handling, and the method returns true.
            string strSql = " SELECT COUNT(BizView_ID) FROM Sys_FormDef where BizView_ID =(SELECT BizView_ID FROM Sys_BizViewDef WHERE BizView_NAME = '{0}')";
            // An empty name returns false without a query: the same answer as a view that is in
            // use, but with no message box.
            if (strBizView_NAME != "")
            {
                // Each single quote in the name is doubled before it is put into the query text,
                // so a'b is sent as 'a''b'. The scalar count is read back through its string form.
                if (int.Parse(db.ExecuteScalar(string.Format(strSql, strBizView_NAME.Replace("'", "''"))).ToString()) > 0)
                {
                    // Shows a modal information box before returning false, so this check needs a
                    // WinForms context.
                    MessageBox.Show("该视图已被使用，不能被删除！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Checks only the first table and compares values by their string form, so DBNull and ""
        /// both become "" and count as equal. A field name that is not a column of that table makes
        /// the row indexer throw.
        /// </summary>
        public static bool IfRepeat(DataSet ds, string strField)
        {
            // A DataSet with no tables, like a table with no rows, counts as having no duplicates.
            if (ds.Tables.Count == 0)
                return false;

            DataColumn dc = ds.Tables[0].Columns[strField];
            {
                System.Collections.Generic.List<string> colValues = new System.Collections.Generic.List<string>();

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    // Deleted rows are skipped because reading their current values throws. For
                    // example, rows A, B, deleted A, A give true at the fourth row, not the third.
                    if (dr.RowState == DataRowState.Deleted)
                    {
                        continue;
                    }
                    // Returns true at the first repeated value; the loop only finishes, with
                    // false, when every remaining row is distinct.
                    if (!colValues.Contains(dr[strField].ToString()))
                    {
                        colValues.Add(dr[strField].ToString());
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool IfOldNull(Database db, string strTableName, string strFieldName)
        {
            // Table and column names go through QuoteName, so each is sent as a single bracketed
            // identifier.
            string strSearch = "select count (*) from " + QuoteName(strTableName) +
             " where " + QuoteName(strFieldName) + " is null";
            try
            {
                // True when at least one row has NULL in the column. Any error, such as a missing
                // table or column, is caught below and reported as false, the same as having no
                // nulls.
                if (int.Parse(db.ExecuteScalar(strSearch).ToString()) > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {

                return false;
            }
        }

        private static string QuoteName(string strName)
        {
            // Builds a bracketed SQL Server identifier. Null becomes [], and each ] is doubled, so
            // a]b becomes [a]]b]. A dotted name such as dbo.T becomes the single identifier
            // [dbo.T].
            return "[" + (strName ?? "").Replace("]", "]]") + "]";
        }

    }
}
