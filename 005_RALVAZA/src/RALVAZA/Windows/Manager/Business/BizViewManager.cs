/*
 * Loads one business view definition from the system metadata tables and turns it into a BizView
 * entity, keyed by the primary key passed to createEntity. createEntity reads the view row first
 * and then calls three private loaders in order: its tables, its fields together with lookup keys,
 * and its join definitions. The view ID it passes to them is the one read back from the view row.
 * All four queries share one Database object taken from WinConnectionPool with the logged-in
 * user's connection string. createEntity owns and disposes that object. The loaders never dispose
 * it and report failures through an out error string instead of throwing. createEntity stops at
 * the first non-empty error and returns null.
 */
using System;
using System.Collections;
using System.Data;
using RALVAZA.Base.DataAccess;

namespace RALVAZA.Windows.Manager.Business
{
    /// <summary>
    /// BizView创建类，继承自ObjectManager基类。
    /// </summary>
    public class BizViewManager : ObjectManager
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public BizViewManager()
        {
            // m_hashObj is not declared in this class, so it comes from ObjectManager; each
            // manager instance starts it as its own empty Hashtable.
            m_hashObj = new Hashtable();
        }

        #region "Create object"

        /// <summary>
        /// Create a object 
        /// </summary>
        /// <param name="oKey">primary key</param>
        /// <param name="strErrMsg">return null if creation successes, 
        /// else return error message</param>
        /// <returns> object</returns>
        protected override object createEntity(object oKey, out string strErrMsg)
        {
            // An empty string means success. It stays empty even when null is returned because no
            // view row matched, so callers must check both the return value and the message.
            strErrMsg = "";

            // The key is inserted through string.Format, so it appears in the SQL as its ToString
            // text; for example, a key of 12 gives "where BizView_ID=12".
            string strSql = " select BizView_ID,BizView_NAME,SelectSQL,AliasName,BizViewClassID FROM Sys_BizViewDef where BizView_ID={0} ";
            RALVAZA.Base.Entity.Business.BizView bizView = null;
            RALVAZA.Base.DataAccess.Database db = null;
            IDataReader dr = null;
            try
            {
                //Create database object
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance(RALVAZA.Windows.Controller.LoginUser.CreateInstance().DbConnString);
                //SQL Statement
                strSql = string.Format(strSql, oKey);
                //Execute SQL Statement
                dr = db.ExecuteReader(strSql);
                // A null reader is treated as a read failure: the error message includes the SQL
                // text and no entity is built.
                if (dr == null)
                {
                    strErrMsg = "从数据库中读取数据时出现错误。相关sql语句：" + strSql;
                    return null;
                }
                
                #region "Set BizView Property"
                // Only the first row is used, because of the break below; further rows with the
                // same ID are ignored. int.Parse on a null ID or class ID column gets an empty
                // string and throws. That exception is caught at the bottom and rethrown as
                // ExBusiness.
                while (dr.Read())
                {
                    if (bizView == null)
                    {
                        bizView = new Base.Entity.Business.BizView();
                    }
                    bizView.BizViewID = int.Parse(dr["BizView_ID"].ToString());
                    bizView.BizViewClassID = int.Parse(dr["BizViewClassID"].ToString());
                    bizView.BizViewName = dr["BizView_NAME"].ToString();
                    // SelectSQL is assigned only when the column is neither DBNull nor empty;
                    // otherwise the property keeps whatever default the entity has.
                    if (dr["SelectSQL"] != DBNull.Value 
                        && dr["SelectSQL"].ToString() != "")
                        bizView.SelectSQL = dr["SelectSQL"].ToString();
                    bizView.AliasName = dr["ALIASNAME"].ToString();
                    break;
                }
                //Close datareader
                dr.Close();
                // No matching row means no view, and the method returns null with an empty error
                // message. The finally block still disposes db.
                if (bizView == null)
                {
                    return null;
                }
                #endregion "Set BizView Property"

                #region "Set BizView Record Property"
                // All four start as null and are passed by ref, so a view with no tables or no
                // fields leaves the matching property null rather than empty.
                Hashtable hashBizRecord = null;
                ArrayList altFieldNames = null;
                Hashtable hashBizFieldAttr = null;
                Hashtable hashLookupKey = null;
                // The same open db is reused for every sub-query, which is why it is disposed only
                // in this method's finally block and not in the helpers.
                createBizRecord(bizView.BizViewID, ref hashBizRecord, db, out strErrMsg);
                if (strErrMsg != "")
                {
                    // Any helper error discards the partly filled entity, so callers never get a
                    // BizView with only some of its parts loaded.
                    bizView = null;
                    return null;
                }

                bizView.Record = hashBizRecord;
                #endregion

                #region "Set BizView Field Attribute Property"
                createBizFieldAttrAddLookupKey(bizView.BizViewID, ref altFieldNames, ref hashBizFieldAttr, ref hashLookupKey, db, out strErrMsg);
                if (strErrMsg != "")
                {
                    bizView = null;
                    return null;
                }

                bizView.FieldNames = altFieldNames;
                bizView.FieldAttr = hashBizFieldAttr;
                bizView.LookupKey = hashLookupKey;
                #endregion

                #region "Set BizView Join Def Property "
                // createViewJoinDef returns null, with no error, when the view has no joins or the
                // reader is null, so ViewJoinDef can legitimately be null here.
                bizView.ViewJoinDef = createViewJoinDef(bizView.BizViewID, db, out strErrMsg);
                if (strErrMsg != "")
                {
                    bizView = null;
                    return null;
                }
                #endregion

                return bizView;
            }
            catch (Exception ex)
            {
                // Exceptions thrown outside the helpers' own catch blocks, such as a failed parse
                // of the view row or a pool failure, are rethrown as ExBusiness with code "00002"
                // and the caught message.
                throw new RALVAZA.Base.Exceptions.ExBusiness("00002",ex.Message,null);
            }
            finally
            {
                // This runs on every path: a normal return, the early null returns and the
                // rethrow.
                if (db != null) db.Dispose();
            }
        }

        
        /// <summary>
        /// Create view's BizViewTable obj 
        /// </summary>
        /// <param name="iBizViewID">BizView ID</param>
        /// <param name="hashBizRecord">BizViewTable Hashtable</param>
        /// <param name="db">Database object</param>
        /// <param name="strErrMsg">Error message</param>
        private void createBizRecord(int iBizViewID
            , ref Hashtable hashBizRecord
            , Database db
            ,out string strErrMsg)
        {
            // The error message is cleared first, so the caller's check against "" only fails when
            // this method sets a message.
            strErrMsg = "";
            // The left join keeps table definitions whose TABLE_ID has no row in SYS_TABLEDEF;
            // TABLE_NAME then comes back as DBNull and TableName is left unset.
            string strSql = "select BizTable_ID,INSERTSQL,DELETESQL,UPDATESQL,SELECTSQL,"
                    +"BizView_ShowName, BizView_AliasName,VIEW_ID,a.TABLE_ID,b.TABLE_NAME as TABLE_NAME,"
                     +"UPDATEROLE "
                    +" FROM Sys_BizViewTableDef a left join SYS_TABLEDEF b on a.TABLE_ID=b.TABLE_ID "
                    + " where VIEW_ID={0} ";
            RALVAZA.Base.Entity.Business.BizViewTable bizRecord = null;
            IDataReader dr = null;
            try
            {
                // Because the view ID is an int, the formatted SQL contains only its digits.
                strSql = string.Format(strSql,iBizViewID);
                dr = db.ExecuteReader(strSql);
                // A null reader sets the error message and leaves hashBizRecord as it was, which
                // is null when called from createEntity.
                if (dr == null)
                {
                    strErrMsg = "从数据库中读取数据时出现错误。相关sql语句：" + strSql;
                    return;
                }

                // The Hashtable is created on the first row only, so a view with no table rows
                // leaves it null for the caller.
                while (dr.Read())
                {
                    if (hashBizRecord == null)
                    {
                        hashBizRecord = new Hashtable();
                    }
                    bizRecord = new Base.Entity.Business.BizViewTable();
                    bizRecord.BizViewID = iBizViewID;
                    //set BizViewTable's property value
                    bizRecord.BizTableID = int.Parse(dr["BizTable_ID"].ToString());
                    // Each optional column follows the same rule: it is copied only when
                    // non-DBNull and non-empty, otherwise the entity's default remains. Numeric
                    // columns are parsed with int.Parse, so non-numeric text throws and is
                    // reported as an error.
                    if (dr["INSERTSQL"] != DBNull.Value
                            && dr["INSERTSQL"].ToString() != "")
                        bizRecord.InsertSQL = dr["INSERTSQL"].ToString();

                    if (dr["DELETESQL"] != DBNull.Value
                        && dr["DELETESQL"].ToString() != "")
                        bizRecord.DeleteSQL = dr["DELETESQL"].ToString();

                    if (dr["UPDATESQL"] != DBNull.Value
                        && dr["UPDATESQL"].ToString() != "")
                        bizRecord.UpdateSQL = dr["UPDATESQL"].ToString();

                    if (dr["SELECTSQL"] != DBNull.Value
                        && dr["SELECTSQL"].ToString() != "")
                        bizRecord.SelectSQL = dr["SELECTSQL"].ToString();

                    if (dr["BizView_ShowName"] != DBNull.Value
                        && dr["BizView_ShowName"].ToString() != "")
                        bizRecord.ShowName = dr["BizView_ShowName"].ToString();

                    if (dr["BizView_AliasName"] != DBNull.Value
                        && dr["BizView_AliasName"].ToString() != "")
                        bizRecord.AliasName = dr["BizView_AliasName"].ToString();
                    // TABLE_ID is selected as a.TABLE_ID, so it reflects the view table row even
                    // when the join found no table name.
                    if (dr["TABLE_ID"] != DBNull.Value
                        && dr["TABLE_ID"].ToString() != "")
                        bizRecord.TableID = int.Parse(dr["TABLE_ID"].ToString());
                    if (dr["TABLE_NAME"] != DBNull.Value
                        && dr["TABLE_NAME"].ToString() != "")
                        bizRecord.TableName = dr["TABLE_NAME"].ToString();
                    if (dr["UPDATEROLE"] != DBNull.Value
                        && dr["UPDATEROLE"].ToString() != "")
                        bizRecord.UpdateRole = int.Parse(dr["UPDATEROLE"].ToString());

                    // Entries are keyed by BizTableID. Hashtable.Add throws on a repeated key, and
                    // the catch turns that into the error message, so one bad row fails the whole
                    // view.
                    hashBizRecord.Add(bizRecord.BizTableID, bizRecord);

                }
                // The helper closes its own reader on success and in the catch, but leaves db open
                // for the next query in createEntity.
                dr.Close();
                return;
            }
            catch (Exception ex)
            {
                // If the failure happened before ExecuteReader returned, dr is still null and
                // nothing is closed.
                if (dr != null)
                {
                    dr.Close();
                }
                strErrMsg = ex.Message;
                return;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Create BizViewFieldDef Object and LookupKeys in this same time
        /// </summary>
        /// <param name="iBizViewID">BizView ID</param>
        /// <param name="altFieldNames">FieldName AltList</param>
        /// <param name="hashBizFieldAttr">binding to BizView Filed</param>
        /// <param name="hashLookupKey">look up's key represent</param>
        /// <param name="db">Database object</param>
        /// <param name="strErrMsg">Error message</param>
        private void createBizFieldAttrAddLookupKey(int iBizViewID
            ,ref ArrayList altFieldNames
            ,ref Hashtable hashBizFieldAttr
            ,ref Hashtable hashLookupKey
            , Database db
            , out string strErrMsg)
        {
            // The error message stays empty when the reader is null (see the early return below),
            // so createEntity carries on with null field collections in that case.
            strErrMsg = "";
            // Fields are linked to the view through their table's VIEW_ID. ORDER BY SortNum makes
            // altFieldNames list aliases in sort order, and it decides which row wins when two
            // share an alias.
            string strSql = "SELECT a.BizField_ID, a.BizTable_ID, a.FIELD_ID, b.FIELD_NAME AS FIELD_NAME,"
                            +" a.ShowName, a.AliasName, a.LKField_Name, a.LKValueField_Name, "
                            +" a.LKBizTable_ID, a.isLookup, a.isVisible, a.isBizKey, a.isUpdate,"
                            +" a.isPublic, a.isRequired, a.DefaultValue, a.Length, a.DataType,"
                            +" a.Prec, a.SortNum, a.InputLength, d.TABLE_NAME "
                            +" FROM ((Sys_BizViewFieldDef a "
                            +" INNER JOIN Sys_BizViewTableDef c ON a.BizTable_ID = c.BizTable_ID) "
                            +" LEFT OUTER JOIN Sys_TableFieldDef b ON a.FIELD_ID = b.FIELD_ID) "
                            +" LEFT OUTER JOIN Sys_TableDef d ON c.TABLE_ID = d.TABLE_ID "
                            +" WHERE (c.VIEW_ID = {0}) ORDER BY a.SortNum";
            RALVAZA.Base.Entity.Business.BizViewField bizFieldAtr = null;
            IDataReader dr = null;
            try
            {
                strSql = string.Format(strSql,iBizViewID);
                dr = db.ExecuteReader(strSql);
                // A null reader returns without setting any collection or error, unlike the other
                // two loaders.
                if (dr == null)
                {
                    return;
                }
                while (dr.Read())
                {
                    // Both collections are created lazily on the first row. They are always
                    // created together, so either both are null or both exist.
                    if (hashBizFieldAttr == null)
                    {
                        hashBizFieldAttr = new Hashtable();
                    }
                    if (altFieldNames == null)
                    {
                        altFieldNames = new ArrayList();
                    }
                    bizFieldAtr = new Base.Entity.Business.BizViewField();
                    // BizField_ID is parsed without a DBNull check; a null or non-numeric value
                    // throws and is reported through strErrMsg.
                    bizFieldAtr.BizFieldID = int.Parse(dr["BizField_ID"].ToString());
                    if (dr["BizTable_ID"] != DBNull.Value
                        && dr["BizTable_ID"].ToString() != "")
                        bizFieldAtr.BizTableID = int.Parse(dr["BizTable_ID"].ToString());
                    if (dr["FIELD_ID"] != DBNull.Value
                        && dr["FIELD_ID"].ToString() != "")
                        bizFieldAtr.FieldID = int.Parse(dr["FIELD_ID"].ToString());
                    if (dr["ShowName"] != DBNull.Value
                        && dr["ShowName"].ToString() != "")
                        bizFieldAtr.ShowName = dr["ShowName"].ToString();
                    if (dr["AliasName"] != DBNull.Value
                        && dr["AliasName"].ToString() != "")
                    {
                        bizFieldAtr.AliasName = dr["AliasName"].ToString();
                        // AliasName, TableName and Name are stored upper-cased, so the alias keys
                        // in both Hashtables are upper case; for example, "custCode" is stored as
                        // "CUSTCODE".
                        bizFieldAtr.AliasName = bizFieldAtr.AliasName.ToUpper();
                    }
                    if (dr["TABLE_NAME"] != DBNull.Value
                        && dr["TABLE_NAME"].ToString() != "")
                    {
                        bizFieldAtr.TableName = dr["TABLE_NAME"].ToString();
                        bizFieldAtr.TableName = bizFieldAtr.TableName.ToUpper();
                    }
                    if (dr["FIELD_NAME"] != DBNull.Value
                        && dr["FIELD_NAME"].ToString() != "")
                    {
                        bizFieldAtr.Name = dr["FIELD_NAME"].ToString();
                        bizFieldAtr.Name = bizFieldAtr.Name.ToUpper();
                    }
                    if (dr["LKField_Name"] != DBNull.Value
                        && dr["LKField_Name"].ToString() != "")
                        bizFieldAtr.LKFieldName = dr["LKField_Name"].ToString();
                    if (dr["LKValueField_Name"] != DBNull.Value
                        && dr["LKValueField_Name"].ToString() != "")
                        bizFieldAtr.LKValueFieldName = dr["LKValueField_Name"].ToString();
                    if (dr["LKBizTable_ID"] != DBNull.Value
                        && dr["LKBizTable_ID"].ToString() != "")
                        bizFieldAtr.LKBizTableID = int.Parse(dr["LKBizTable_ID"].ToString());
                    // The flag columns are parsed as ints. The lookup branch below reacts only
                    // when IsLookup is exactly 1.
                    if (dr["isLookup"] != DBNull.Value
                        && dr["isLookup"].ToString() != "")
                        bizFieldAtr.IsLookup = int.Parse(dr["isLookup"].ToString());
                    if (dr["isVisible"] != DBNull.Value
                        && dr["isVisible"].ToString() != "")
                        bizFieldAtr.IsVisible = int.Parse(dr["isVisible"].ToString());
                    if (dr["isBizKey"] != DBNull.Value
                        && dr["isBizKey"].ToString() != "")
                        bizFieldAtr.IsBizKey = int.Parse(dr["isBizKey"].ToString());
                    if (dr["isUpdate"] != DBNull.Value
                        && dr["isUpdate"].ToString() != "")
                        bizFieldAtr.IsUpdate = int.Parse(dr["isUpdate"].ToString());
                    if (dr["isPublic"] != DBNull.Value
                        && dr["isPublic"].ToString() != "")
                        bizFieldAtr.IsPublic = int.Parse(dr["isPublic"].ToString());
                    if (dr["isRequired"] != DBNull.Value
                        && dr["isRequired"].ToString() != "")
                        bizFieldAtr.IsRequired = int.Parse(dr["isRequired"].ToString());
                    if (dr["DefaultValue"] != DBNull.Value
                        && dr["DefaultValue"].ToString() != "")
                        bizFieldAtr.DefaultValue = dr["DefaultValue"].ToString();
                    if (dr["Length"] != DBNull.Value
                        && dr["Length"].ToString() != "")
                        bizFieldAtr.Length = int.Parse(dr["Length"].ToString());
                    if (dr["DataType"] != DBNull.Value
                        && dr["DataType"].ToString() != "")
                        bizFieldAtr.DataType = dr["DataType"].ToString();
                    if (dr["Prec"] != DBNull.Value
                        && dr["Prec"].ToString() != "")
                        bizFieldAtr.Prec = int.Parse(dr["Prec"].ToString());
                    if (dr["SortNum"] != DBNull.Value
                        && dr["SortNum"].ToString() != "")
                        bizFieldAtr.SortNum = int.Parse(dr["SortNum"].ToString());
                    if (dr["InputLength"] != DBNull.Value
                        && dr["InputLength"].ToString() != "")
                        bizFieldAtr.InputLength = int.Parse(dr["InputLength"].ToString());

                    //IF ISLookup is 1, create LookupKey
                    if (bizFieldAtr.IsLookup == 1)
                    {
                        //add LookupKeyHashtable
                        RALVAZA.Base.Entity.LookupKey lookUppKey = null;
                        // hashLookupKey is created only when at least one lookup field exists;
                        // otherwise it stays null for the caller.
                        if (hashLookupKey == null)
                        {
                            hashLookupKey = new Hashtable();
                        }
                        lookUppKey = new Base.Entity.LookupKey();
                        lookUppKey.ViewID = bizFieldAtr.LKBizTableID;
                        lookUppKey.FieldKey = bizFieldAtr.LKValueFieldName.ToUpper();
                        lookUppKey.FieldValue = bizFieldAtr.LKFieldName.ToUpper();
                        // Only the first lookup field for a given alias is kept; a later row with
                        // the same alias keeps the earlier key.
                        if (!hashLookupKey.ContainsKey(bizFieldAtr.AliasName))
                            hashLookupKey.Add(bizFieldAtr.AliasName, lookUppKey);
                    }
                    //the below statement is needed for add field when bizview(not bizViewTable but bizView) cotains the same field(alisname)
                    if (!hashBizFieldAttr.Contains(bizFieldAtr.AliasName))
                    {
                        hashBizFieldAttr.Add(bizFieldAtr.AliasName, bizFieldAtr);
                        altFieldNames.Add(bizFieldAtr.AliasName);
                    }

                }
                // The reader is closed here on success and in the catch on failure; db stays open
                // for createViewJoinDef.
                dr.Close();
                return;
            }
            catch (Exception ex)
            {
                if (dr != null)
                {
                    dr.Close();
                }
                strErrMsg = ex.Message;
                return;
            }
            finally
            {
                
            }
        }

        /// <summary>
        /// Create view Join  Def
        /// </summary>
        /// <param name="iBizViewID">BizView ID</param>
        /// <param name="db">Database object</param>
        /// <param name="strErrMsg">Error message</param>
        private ArrayList createViewJoinDef(int iBizViewID,Database db,out string strErrMsg)
        {
            // The error message is set only by the catch, so empty results and a null reader both
            // return null with no message.
            strErrMsg = "";
            // Both inner joins require the left and right field IDs to exist in
            // Sys_BizViewFieldDef. A join row pointing at a missing field is silently left out
            // rather than reported.
            string strSql = "SELECT t1.JOIN_ID, t1.BizVIEW_ID, t1.OrdNum, t1.LBizField_ID, t1.Operator, t1.JoinType, "
                            +" t1.LBizTable_ID, t1.RBizField_ID, t1.RBizTable_ID, t2.AliasName AS LAliasName, t3.AliasName AS RAliasName "
                            +" FROM (Sys_BizViewTableJoinDef t1 "
                            +" INNER JOIN Sys_BizViewFieldDef t2 ON t1.LBizField_ID = t2.BizField_ID) "
                            +" INNER JOIN Sys_BizViewFieldDef t3 ON t1.RBizField_ID = t3.BizField_ID "
                            +" WHERE t1.BizVIEW_ID = {0}";
            RALVAZA.Base.Entity.Business.BizViewJoinDef bizJoinDef = null;
            // The list is created on the first row, so a view with no join rows returns null
            // instead of an empty list.
            ArrayList altBizJoinDef = null;
            IDataReader dr = null;
            try
            {
                strSql = string.Format(strSql, iBizViewID);
                dr = db.ExecuteReader(strSql);
                if (dr == null)
                {
                    // A null reader returns null without an error message, the same way as a view
                    // with no joins.
                    return null;
                }

                while (dr.Read())
                {
                    if (altBizJoinDef == null)
                    {
                        altBizJoinDef = new System.Collections.ArrayList();
                    }
                    bizJoinDef = new Base.Entity.Business.BizViewJoinDef();
                    bizJoinDef.BizViewID = iBizViewID;
                    // JOIN_ID is parsed unconditionally; DBNull or non-numeric text throws and is
                    // reported through strErrMsg.
                    bizJoinDef.ViewJoinID = int.Parse(dr["JOIN_ID"].ToString());

                    // OrdNum is stored on each entry, but the query has no ORDER BY, so list order
                    // is the order the reader returns, not OrdNum order.
                    if (dr["OrdNum"] != DBNull.Value
                        && dr["OrdNum"].ToString() != "")
                        bizJoinDef.OrderNum = int.Parse(dr["OrdNum"].ToString());

                    if (dr["LBizField_ID"] != DBNull.Value
                        && dr["LBizField_ID"].ToString() != "")
                        bizJoinDef.LBizFieldID = int.Parse(dr["LBizField_ID"].ToString());

                    if (dr["LBizTable_ID"] != DBNull.Value
                        && dr["LBizTable_ID"].ToString() != "")
                        bizJoinDef.LBizTableID = int.Parse(dr["LBizTable_ID"].ToString());

                    if (dr["RBizField_ID"] != DBNull.Value
                        && dr["RBizField_ID"].ToString() != "")
                        bizJoinDef.RBizFieldID = int.Parse(dr["RBizField_ID"].ToString());

                    if (dr["RBizTable_ID"] != DBNull.Value
                        && dr["RBizTable_ID"].ToString() != "")
                        bizJoinDef.RBizTable_ID = int.Parse(dr["RBizTable_ID"].ToString());

                    if (dr["Operator"] != DBNull.Value
                        && dr["Operator"].ToString() != "")
                        bizJoinDef.Operator = dr["Operator"].ToString();

                    if (dr["JoinType"] != DBNull.Value
                        && dr["JoinType"].ToString() != "")
                        bizJoinDef.JoinType = int.Parse(dr["JoinType"].ToString());

                    // The left and right alias names are upper-cased, so they match the
                    // upper-cased alias keys that the field loader builds.
                    if (dr["LAliasName"] != DBNull.Value
                        && dr["LAliasName"].ToString() != "")
                        bizJoinDef.LAliasName = dr["LAliasName"].ToString().ToUpper();

                    if (dr["RAliasName"] != DBNull.Value
                        && dr["RAliasName"].ToString() != "")
                        bizJoinDef.RAliasName = dr["RAliasName"].ToString().ToUpper();

                    //here we use ArrayList to save the right sequence of view's join definition
                    altBizJoinDef.Add(bizJoinDef);
                }
                // The reader is closed before returning the list; on failure the catch closes it
                // and returns null with the message.
                dr.Close();
                return altBizJoinDef;
            }
            catch (Exception ex)
            {
                if (dr != null)
                {
                    dr.Close();
                }
                strErrMsg = ex.Message;
                return null;
            }
            finally
            {
                
            }
        }
        #endregion
    }    
}
