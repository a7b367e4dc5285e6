/*
 * Loads, saves and deletes Sys_FormDef rows for CustomFormEntity objects. A FormID of "-1" marks
 * an entity that is not yet stored. Saving such an entity draws a new key and inserts a row, while
 * any other FormID updates the matching row, and deleting a "-1" entity is refused. Failures are
 * reported mainly through a false return plus an error message. Statements pass their values as
 * parameters that DbParams rebuilds for the connection's provider. saveFormXML takes and disposes
 * its own pooled connection, while the other methods use the caller's Database and leave it open.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

using RALVAZA.Base;
using RALVAZA.Windows.FormDesign;
using RALVAZA.Windows.FormDesign.Entity;



namespace RALVAZA.Windows.FormDesign.Controller
{
    public class CustomFormEntityManager
    {
        /// <summary>
        /// Returns true both when a row is found and when none exists. Only an exception gives
        /// false, with cFormEntity set to null and the message in strErrMsg. With no row the entity
        /// comes from the parameterless constructor; with a row, the first result row fills it. The
        /// ID has its single quotes doubled before it goes into the literal.
        /// </summary>
        public static bool creatCustomFormEntity(RALVAZA.Base.DataAccess.Database db, string strCustomFormID, 
                                                 out CustomFormEntity cFormEntity, out string strErrMsg)
        {
            DataSet ds = null;

            try
            {
                ds = new DataSet();
                // This replaces the freshly created DataSet with the one ExecuteDataset returns.
                ds = db.ExecuteDataset(string.Format("SELECT * FROM Sys_FormDef WHERE FORM_ID = '{0}'", (strCustomFormID ?? "").Replace("'", "''")));

                if (ds.Tables[0].Rows.Count < 1)
                {
                    cFormEntity = new CustomFormEntity();
                }
                else
                {
                    cFormEntity = new CustomFormEntity(ds.Tables[0].Rows[0]);
                }

                strErrMsg = string.Empty;
                return true;
            }
            catch (Exception err)
            {
                cFormEntity = null;
                strErrMsg = err.Message;
                return false;
            }
            finally
            {
                ds = null;
            }
            
        }

        /// <summary>
        /// Because the entity is passed by ref, the caller sees the FormID assigned to a new
        /// entity, and also sees null if the statement throws. When no key can be drawn, a message
        /// box is shown and false is returned with strErrMsg still empty, so callers cannot rely on
        /// the message alone.
        /// </summary>
        public static bool saveCustomFormEntity(RALVAZA.Base.DataAccess.Database db, ref CustomFormEntity cFormEntity,
                                                int iOrgID, out string strErrMsg)
        {
            strErrMsg = string.Empty;

            string strSqlInsert = " INSERT INTO Sys_FormDef" +
                                  "       (FORM_ID, FormClassID, FORM_VERNO, FORM_NAME, FORM_DESC, FORM_CREATORID, " +
                                  "        FORM_CREATEDATE, Form_Type, BizView_ID, Form_Code, Form_XML)" +
                                  " VALUES " +
                                  "       (@FORM_ID, @FormClassID, @FORM_VERNO, @FORM_NAME, @FORM_DESC, @FORM_CREATORID, " +
                                  "        @FORM_CREATEDATE, @Form_Type, @BizView_ID, @Form_Code, @Form_XML) ";
            string strSqlUpdate = " UPDATE Sys_FormDef" +
                                  " SET FORM_VERNO = @FORM_VERNO, FORM_NAME = @FORM_NAME, " +
                                  " FORM_DESC = @FORM_DESC, FORM_CREATORID = @FORM_CREATORID, " +
                                  " FORM_CREATEDATE = @FORM_CREATEDATE, Form_Type = @Form_Type, " +
                                  " BizView_ID = @BizView_ID, Form_Code = @Form_Code, FormClassID = @FormClassID" +
                                  " ,Form_XML = @Form_XML" +
                                  " WHERE FORM_ID = @FORM_ID";

            string strSql = string.Empty;

            SqlParameter[] sqlParas = null;
            //新加
            if (cFormEntity.FormID == "-1")
            {
                // The new key comes from Utility.getMaxPKVlaue for this table, key column and
                // iOrgID. An empty or null result is treated as a read failure.
                string strID = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "Sys_FormDef", "FORM_ID", iOrgID);
                if (strID == "" || strID == null)
                {
                    MessageBox.Show("数据库读取失败");
                    return false;
                }
                cFormEntity.FormID = strID;

                sqlParas = new SqlParameter[11];
                sqlParas[0] = new SqlParameter("@FORM_ID", cFormEntity.FormID);
                sqlParas[1] = new SqlParameter("@FormClassID", cFormEntity.FormClassID);
                sqlParas[2] = new SqlParameter("@FORM_VERNO", cFormEntity.FormVerNo);
                sqlParas[3] = new SqlParameter("@FORM_NAME", cFormEntity.FormName);
                sqlParas[4] = new SqlParameter("@FORM_DESC", cFormEntity.FormDesc);
                sqlParas[5] = new SqlParameter("@FORM_CREATORID", cFormEntity.FormCreatorID);
                // Convert.ToDateTime parses FormCreatDate here, before the try block. A value it
                // cannot parse therefore reaches the caller as an exception instead of becoming a
                // false return; the same applies to the update branch.
                sqlParas[6] = new SqlParameter("@FORM_CREATEDATE", Convert.ToDateTime(cFormEntity.FormCreatDate));
                sqlParas[7] = new SqlParameter("@Form_Type", cFormEntity.FormType);
                sqlParas[8] = new SqlParameter("@BizView_ID", cFormEntity.BizViewID);
                sqlParas[9] = new SqlParameter("@Form_Code", cFormEntity.FormCode);
                sqlParas[10] = new SqlParameter("@Form_XML", cFormEntity.FormXML);

                strSql = strSqlInsert;
            }
            //修改
            else
            {
                // The update binds the same eleven parameter names as the insert, with @FORM_ID
                // used only in the WHERE clause.
                sqlParas = new SqlParameter[11];

                sqlParas[0] = new SqlParameter("@FORM_VERNO", cFormEntity.FormVerNo);
                sqlParas[1] = new SqlParameter("@FORM_NAME", cFormEntity.FormName);
                sqlParas[2] = new SqlParameter("@FORM_DESC", cFormEntity.FormDesc);
                sqlParas[3] = new SqlParameter("@FORM_CREATORID", cFormEntity.FormCreatorID);
                sqlParas[4] = new SqlParameter("@FORM_CREATEDATE", Convert.ToDateTime(cFormEntity.FormCreatDate));
                sqlParas[5] = new SqlParameter("@Form_Type", cFormEntity.FormType);
                sqlParas[6] = new SqlParameter("@BizView_ID", cFormEntity.BizViewID);
                sqlParas[7] = new SqlParameter("@Form_Code", cFormEntity.FormCode);
                sqlParas[8] = new SqlParameter("@FormClassID", cFormEntity.FormClassID);
                sqlParas[9] = new SqlParameter("@FORM_ID", cFormEntity.FormID);
                sqlParas[10] = new SqlParameter("@Form_XML", cFormEntity.FormXML);

                strSql = strSqlUpdate;
            }


            try
            {
                db.ExecuteNonQuery(strSql, DbParams(db, sqlParas));

                return true;
            }
            catch (Exception err)
            {
                strErrMsg = err.Message.ToString();
                // On failure, the caller's entity reference is cleared through ref.
                cFormEntity = null;
                return false;
            }
            
        }

        /// <summary>
        /// An entity whose FormID is "-1" has no row, so deletion stops with a message and false.
        /// Otherwise the row with that FORM_ID is deleted. The affected-row count is not read, so
        /// true is returned even when nothing matched.
        /// </summary>
        public static bool delCustomFormEntity(RALVAZA.Base.DataAccess.Database db, CustomFormEntity cFormEntity, out string strErrMsg)
        {
            try
            {
                if (cFormEntity.FormID == "-1")
                {
                    strErrMsg = "该记录不存在！";
                    return false;
                }

                string strSql = "DELETE FROM Sys_FormDef where FORM_ID = @FORM_ID";

                SqlParameter[] sqlParas = new SqlParameter[1];
                sqlParas[0] = new SqlParameter("@FORM_ID", cFormEntity.FormID);

                db.ExecuteNonQuery(strSql, DbParams(db, sqlParas));

                strErrMsg = string.Empty;
                return true;
            }
            catch (Exception err)
            {
                strErrMsg = err.Message.ToString();
                return false;
            }
        }

        /// <summary>
        /// Writes only Form_XML, storing what Utility.SerializeObject produces from the entity's
        /// FormXML rather than the raw value. An ID with no row updates nothing and still returns
        /// true. The pooled connection is disposed in finally whether the update succeeds or fails.
        /// </summary>
        public static bool saveFormXML(ref CustomFormEntity cFormEntity, out string strErrMsg)
        {
            strErrMsg = string.Empty;

            string strSqlUpdate = " UPDATE Sys_FormDef" +
                                  " SET Form_XML = @Form_XML" +
                                  " WHERE FORM_ID = @FORM_ID";

            SqlParameter[] sqlParas = null;

            sqlParas = new SqlParameter[2];
            sqlParas[0] = new SqlParameter("@FORM_ID", cFormEntity.FormID);
            sqlParas[1] = new SqlParameter("@Form_XML", RALVAZA.Base.Utility.Utility.SerializeObject(cFormEntity.FormXML));

            RALVAZA.Base.DataAccess.Database db = null;
            try
            {
                db = DataAccess.WinConnectionPool.getInstance();

                db.ExecuteNonQuery(strSqlUpdate, DbParams(db, sqlParas));

                return true;
            }
            catch (Exception err)
            {
                strErrMsg = err.Message.ToString();
                return false;
            }
            finally
            {
                if (db != null) db.Dispose();
            }

        }

       

        /// <summary>
        /// 参数按连接的数据库类型交给命令：同名同值的参数由 Database.MakeInParam 按连接种类生成
        /// </summary>
        private static IDataParameter[] DbParams(RALVAZA.Base.DataAccess.Database db, SqlParameter[] sqlParas)
        {
            // Only each SqlParameter's name and value are carried over. MakeInParam builds each
            // parameter for the provider flagged by db.lnIsSqlClient, so any other settings on the
            // SqlParameter objects are not used.
            IDataParameter[] paras = new IDataParameter[sqlParas.Length];
            for (int i = 0; i < sqlParas.Length; i++)
                paras[i] = RALVAZA.Base.DataAccess.Database.MakeInParam(db.lnIsSqlClient, sqlParas[i].ParameterName, sqlParas[i].Value);
            return paras;
        }
    }
}
