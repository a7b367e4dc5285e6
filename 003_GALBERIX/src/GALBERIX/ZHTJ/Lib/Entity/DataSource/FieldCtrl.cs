/*
 * Wraps one Sys_BizViewFieldDefInfo record and sends it through DataSourceUtility to add, alter or
 * delete a field of a business table. OldAliasName is kept equal to the column name last written,
 * so later alterations and deletions find the existing column. AddField also stores the new
 * field's ID that the add call returns. FieldeView creates a Sys_BizViewFieldDefView bound to this
 * instance the first time it is read. Each operation rethrows exceptions from DataSourceUtility
 * and reports other outcomes as true or false.
 */
using System;
using RALVAZA.Base.DataAccess;
using GALBERIX.ZHTJ.Lib.Manager.DataSource;

namespace GALBERIX.ZHTJ.Lib.Entity.DataSource
{
    public class FieldCtrl
    {
        Sys_BizViewFieldDefView _FieldeView;

        Sys_BizViewFieldDefInfo _FieldInfo;

        public FieldCtrl(Sys_BizViewFieldDefInfo fieldinfo)
        {
            FieldInfo = fieldinfo;
        }

        public FieldCtrl()
        {
            FieldInfo = new Sys_BizViewFieldDefInfo();
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="strTableName">业务数据表名</param>
        /// <param name="iTalbeID">业务表ID</param>
        /// <param name="iBizViewTableID">业务视图对应表ID</param>
        /// <returns></returns>
        public bool AddField(Database db,string strTableName,int iTalbeID, int iBizViewTableID)
        {
            // The add call returns two strings: element 0 is "TRUE" or "FALSE" text, compared
            // case-insensitively, and element 1 is the new field's ID.
            string[] FieldeRtu = new string[2];
            try
            {
                // The organization ID comes from the LoginUser instance, not from a parameter.
                FieldeRtu = DataSourceUtility.AddField(db, 
                                                        strTableName,
                                                        iTalbeID.ToString(),
                                                        iBizViewTableID.ToString(),
                                                        FieldInfo.AliasName,
                                                        FieldInfo.ShowName,
                                                        FieldInfo.DataType,
                                                        FieldInfo.Length.ToString(),
                                                        FieldInfo.Prec.ToString(),
                                                        FieldInfo.isBizKey.ToString(),
                                                        FieldInfo.FIELD_ISNULL.ToString(), 
                                                        FieldInfo.isLookup.ToString(),
                                                        FieldInfo.LKBizTable_ID.ToString(), 
                                                        FieldInfo.LKField_Name, 
                                                        FieldInfo.LKValueField_Name,
                                                        RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID,
                                                        100000);
                if (FieldeRtu[0].ToUpper() == "FALSE") return false;

                // After a successful add, OldAliasName is set to the current alias so that
                // AlterField and DelField target the column just created. The ID in element 1 goes
                // through int.Parse, which throws on non-numeric text.
                FieldInfo.OldAliasName = FieldInfo.AliasName;
                //并提取该字段在Sys_BizViewFieldDefInfo表中自增长的编号
                FieldInfo.BizField_ID = int.Parse(FieldeRtu[1]);

                return true;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// 修改字段属性
        /// </summary>
        /// <returns></returns>
        public bool AlterField(Database db,string strTalbeName,int iTableID,int iBizViewTalbeID)
        {
            string svrRtu = "";
            try
            {
                // Primary-key information is dropped first. It is added again below only for this
                // field, and only when the update returns "1" and isBizKey is 1.
                DataSourceUtility.DelPKInfo(db,strTalbeName);
                // Both OldAliasName and AliasName are passed, so a rename goes from the old column
                // name to the new one. Here Prec comes after FIELD_ISNULL, not after Length as it
                // does in AddField.
                svrRtu = DataSourceUtility.UpdateField(db, 
                                                            strTalbeName,
                                                            iTableID.ToString(), 
                                                           iBizViewTalbeID.ToString(),
                                                           FieldInfo.OldAliasName,
                                                           FieldInfo.AliasName,
                                                           FieldInfo.ShowName,
                                                           FieldInfo.DataType,
                                                           FieldInfo.Length.ToString(),
                                                           FieldInfo.isBizKey.ToString(),
                                                           FieldInfo.FIELD_ISNULL.ToString(),
                                                           FieldInfo.Prec.ToString(),
                                                           FieldInfo.isLookup.ToString(), 
                                                           FieldInfo.LKBizTable_ID.ToString(),
                                                           FieldInfo.LKField_Name, 
                                                           FieldInfo.LKValueField_Name);

                // Only the text "1" counts as success.
                if (svrRtu == "1")
                {
                    // OldAliasName is updated before the key step, so it holds the new name even
                    // if AddPKInfo then fails.
                    FieldInfo.OldAliasName = FieldInfo.AliasName;

                    if (FieldInfo.isBizKey == 1)
                    {
                        if (DataSourceUtility.AddPKInfo(db,strTalbeName, FieldInfo.AliasName).ToUpper() == "TRUE")
                        {
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return true;

                }
                else
                    return false;
            }
            catch (Exception ex) { throw ex; }
        }

        /// <summary>
        /// 删除字段
        /// </summary>
        /// <returns></returns>
        public bool DelField(Database db,string strTableEName,string strTableID,string strBizTableID)
        {
            string svrRtu = "";
            try
            {
                // Deletes by OldAliasName, the name the column has in the database.
                svrRtu = DataSourceUtility.DeleteField(db, strTableEName, FieldInfo.OldAliasName,strTableID,strBizTableID);
                // Only the text "1" counts as success; any other reply returns false.
                if (svrRtu=="1") return true;
                else return false;
            }
            catch (Exception ex) { throw ex; }
        }

        public Sys_BizViewFieldDefInfo FieldInfo
        {
            get { return _FieldInfo; }
            set
            {
                if (!(_FieldInfo == value))
                {
                    _FieldInfo = value;
                }
            }
        }

        public Sys_BizViewFieldDefView FieldeView
        {
            get
            {
                // The view is created on first read and given this instance.
                if (_FieldeView == null)
                {
                    _FieldeView = new Sys_BizViewFieldDefView(this);
                }
                return _FieldeView;
            }
            set
            {
                if (!(_FieldeView == value))
                {
                    _FieldeView = value;
                }
            }
        }
    }

}
