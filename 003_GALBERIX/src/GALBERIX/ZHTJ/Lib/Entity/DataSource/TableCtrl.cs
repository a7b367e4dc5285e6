/*
 * Keeps one table definition together with a wrapper for each of its fields, and writes it to the
 * database either as a new table or as changes to an existing one. Load fills TableInfo and wraps
 * each loaded field in a FieldCtrl. Refrush rebuilds those wrappers from TableInfo's field list
 * and marks the table as modified. Save chooses its path by TABLE_ID: zero runs ADD, which creates
 * the table and then each field. Any other value runs Modify, which renames or relabels the table,
 * drops queued fields, then alters or adds the rest. Both paths end with UpdateSql, and every step
 * uses the same Database object and reports failures with message boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RALVAZA.Windows ;

using GALBERIX.ZHTJ.Lib.Manager.DataSource;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;

namespace GALBERIX.ZHTJ.Lib.Entity.DataSource
{
    public class TableCtrl
    {
        #region 变量
        /// <summary>
        /// One FieldCtrl per field, in the order of TableInfo's field list; ADD and Modify walk
        /// this list, not TableInfo's own list, when they add or alter fields.
        /// </summary>
        private List<FieldCtrl> _FieldCtrlList = new List<FieldCtrl>();
        /// <summary>
        /// Load replaces this object through a ref call; its TABLE_ID decides whether Save creates
        /// or alters the table.
        /// </summary>
        private Sys_TableDefInfo _TableInfo = new Sys_TableDefInfo();
        private string _IsNew;//是否新增表
        private List<Sys_BizViewFieldDefView> _FieldViewList;
        #endregion


        #region 公共方法
        /// <summary>
        /// 数据实体保存
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <param name="IfDictionary">是否字典表</param>
        /// <returns></returns>
        public bool Save(Database db, bool IfDictionary)
        {
            // Key column passed to UpdateSql: the fixed name PKFieldID for an ordinary table, or
            // the first entry CheckPK returns for a dictionary table.
            string strPkFieldID = "PKFieldID";
            if (IfDictionary)
                strPkFieldID = _TableInfo.CheckPK()[0];
            // A TABLE_ID of zero means the table has not been created yet.
            if (TableInfo.TABLE_ID == 0)
            {
                if (this.ADD(db, IfDictionary))
                {
                    // AddTable has already written the new ID into TableInfo, so this call
                    // receives the created table's ID, not zero.
                    UpdateSql(db, TableInfo.TABLE_NAME, TableInfo.TABLE_ID.ToString(), strPkFieldID, IfDictionary);
                    return true; ;
                }
                else
                    return false;
            }
            else
            {
                // Modify returns true without touching the database when IFModify is false, so
                // UpdateSql still runs for an unchanged table.
                if (this.Modify(db))
                {
                    UpdateSql(db, TableInfo.TABLE_NAME, TableInfo.TABLE_ID.ToString(), strPkFieldID, IfDictionary);
                    return true;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// 数据实体加载
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <param name="strTableID">表ID</param>
        /// <param name="strType">标识(新增加,用于区分修改)</param>
        /// <returns></returns>
        public int Load(Database db,string strTableID,string strType)
        {
            // ToUpper makes the check ignore case: "add" or "Add" skip loading and keep the empty
            // definition for a new table.
            if (strType.ToUpper() != "ADD")
            {
                 // Fills _TableInfo through ref; the field rows are then loaded into the list that
                 // TableInfo holds.
                 DataSourceManage.LoadTalbe(db, strTableID, ref  _TableInfo);
                List<Sys_BizViewFieldDefInfo> _FieldList = TableInfo.Sys_BizViewFieldDefInfoList;
                 DataSourceManage.LoadField(db, TableInfo.TABLE_ID.ToString(), ref _FieldList);
                if (TableInfo.Sys_BizViewFieldDefInfoList.Count > 0)
                {
                    // Wrappers are appended to whatever _FieldCtrlList already holds; unlike
                    // Refrush, this method does not clear it first.
                    for (int i = 0; i < TableInfo.Sys_BizViewFieldDefInfoList.Count; i++)
                    {
                        FieldCtrl fTemp = new FieldCtrl();
                        fTemp.FieldInfo = TableInfo.Sys_BizViewFieldDefInfoList[i];
                        _FieldCtrlList.Add(fTemp);
                    }
                }
            }
            // Both paths return 0, so the value carries no status.
            return 0;
        }
        /// <summary>
        /// 重新刷新表信息
        /// </summary>
        public void Refrush()
        {
            // Rebuilds the wrappers from TableInfo's field list after that list has been edited,
            // and discards the FieldCtrl objects held before.
            if (TableInfo.Sys_BizViewFieldDefInfoList.Count > 0)
            {
                _FieldCtrlList.Clear(); 
                   
                for (int i = 0; i < TableInfo.Sys_BizViewFieldDefInfoList.Count; i++)
                {
                    FieldCtrl fTemp = new FieldCtrl();
                    fTemp.FieldInfo = TableInfo.Sys_BizViewFieldDefInfoList[i];
                    _FieldCtrlList.Add(fTemp);
                    // IFModify is what lets Modify do any work on the next Save; without it Modify
                    // returns true and skips the database.
                    TableInfo.IFModify = true;
                }
            }
            else
            {
                _FieldCtrlList.Clear();
                // An emptied field list also marks the table as modified, so the next Save still
                // alters it.
                TableInfo.IFModify = true;
            }
        }
        /// <summary>
        /// 删除表
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <returns></returns>
        public  bool DorpTable(Database db)
        {
            string strResult = "";
            try
            {
                // The utility reports success as a string; the comparison ignores case, so both
                // TRUE and true count as success.
                strResult =  DataSourceUtility.DorpTable(db, TableInfo.TABLE_NAME);
                if (strResult.ToUpper() == "TRUE")
                {
                    MessageBox.Show("删除成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return true;
                }
                else
                {
                    MessageBox.Show("删除失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions go back to the caller without a message box; messages are shown only
                // for a returned result.
                throw ex;
            }

        }
        /// <summary>
        /// 新增表
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <param name="strIfDictionary">是否字典表</param>
        /// <returns></returns>
        bool AddTable(Database db,string strIfDictionary)
        {
            string [] strResult = new string[5];
            try
            {
                strResult = DataSourceUtility.AddTable(db, TableInfo.TABLE_NAME, TableInfo.TABLE_LABEL,TableInfo.TableClassID , strIfDictionary, LoginUser.CreateInstance().OrganID, 100000);
                if (strResult == null)
                {
                    MessageBox.Show("出现未知错误！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // A first element of "false" means the table name already exists. Otherwise the
                // array carries the new IDs at fixed positions: 1 is the table ID, 2 the
                // BizViewTableID and 4 the view ID. int.Parse throws if any of these is not an
                // integer.
                if (strResult[0] == "false")
                {
                    MessageBox.Show("该表已经存在，添加失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                TableInfo.TABLE_ID = int.Parse (strResult[1]);
                // Recording the current name as the old one lets a later AlterTable rename from
                // it.
                TableInfo.TABLE_NAME_OLD = TableInfo.TABLE_NAME;
                TableInfo.TABLE_VIEWID = int.Parse(strResult[4]);
                TableInfo.BizViewTableID = int.Parse(strResult[2]);
                return true;
            }
            catch (Exception ex)
            {
                 throw ex;
            }
        }
        /// <summary>
        /// 修改表
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <returns></returns>
        bool AlterTable(Database db)
        {
            string  strResult="";
            try
            {
                // Both the old and the new name are passed, so a rename and a relabel happen in
                // one call.
                strResult = DataSourceUtility.AlterTable(db, TableInfo.TABLE_NAME_OLD, TableInfo.TABLE_NAME, TableInfo.TABLE_LABEL,TableInfo.TableClassID);
                // Result codes: "1" is success and "-1" means the target name is taken. Any other
                // value fails without a message here, and Modify then shows its own table failure
                // message.
                if (strResult == "1")
                {
                    // Syncing TABLE_NAME_OLD makes the next alter start from the name the table
                    // now has.
                    TableInfo.TABLE_NAME_OLD = TableInfo.TABLE_NAME;
                    return true;
                }
                else if (strResult == "-1")
                {
                    MessageBox.Show("要修改成的表已经存在，请换别的表名！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region 属性
        public List<FieldCtrl> FieldCtrlList
        {
            get
            {
                return _FieldCtrlList;
            }
            set
            {
                _FieldCtrlList = value;
            }
        }
        public string IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                if (_IsNew != value)
                {
                    _IsNew = value;
                }
            }
        }
        public List<Sys_BizViewFieldDefView> FieldViewList
        {
            get
            {
                // Built fresh from FieldCtrlList on every read, so adding to or removing from the
                // returned list does not change the fields.
                List<Sys_BizViewFieldDefView> listTemp = new List<Sys_BizViewFieldDefView>();
                foreach (FieldCtrl fTemp in FieldCtrlList)
                {
                    listTemp.Add(fTemp.FieldeView);
                }
                return listTemp;
            }
            set
            {
                _FieldViewList = value;
            }
        }
        public Sys_TableDefInfo TableInfo
        {
            get
            {
                return _TableInfo;
            }
            set
            {
                _TableInfo = value;
            }
        }
        #endregion 

        #region 私有方法
        /// <summary>
        /// 新增表
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <param name="IfDictionary">是否字典表</param>
        /// <returns></returns>
        bool ADD(Database db, bool IfDictionary)
        {
            // The dictionary flag is passed to the utilities as the string "1" or "0".
            string strIfDictionary = IfDictionary?"1":"0";
            // A dictionary table needs at least one field before it can be created; an ordinary
            // table may be created with none.
            if (IfDictionary && FieldCtrlList.Count<=0)
            {
                MessageBox.Show("请先添加数据指标！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                if (AddTable(db, strIfDictionary))
                {
                    bool bIsSaved = true;
                    if (FieldCtrlList.Count > 0)
                    {
                        // Fields are added in list order, and the loop stops at the first failure;
                        // nothing here removes the table or the fields already added.
                        for (int i = 0; i <FieldCtrlList.Count; i++)
                        {
                            FieldCtrl fTemp = FieldCtrlList[i];
                            if (fTemp.AddField(db, TableInfo.TABLE_NAME, TableInfo.TABLE_ID,TableInfo.BizViewTableID))
                            {
                                bIsSaved = true;
                                continue;
                            }
                            else
                            {
                                bIsSaved = false;
                                MessageBox.Show("新增字段时失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                break;
                            }
                        }
                    }
                    // For a dictionary table whose fields were all added, the FIELDID column is
                    // deleted through DeleteField; only the result "1" counts as success.
                    if (IfDictionary && bIsSaved)
                    {
                        string strResult = DataSourceUtility.DeleteField(db, TableInfo.TABLE_NAME, "FIELDID", TableInfo.TABLE_ID.ToString(),TableInfo.BizViewTableID.ToString()); 
                        if (strResult == "1")
                        {
                            bIsSaved = true;
                        }
                        else
                        {
                            bIsSaved = false;
                            MessageBox.Show("删除系统内部字段时出错！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return bIsSaved;
                        }
                    }
                    return bIsSaved;
                }
                else
                    return false;
            }
        }
        /// <summary>
        /// 修改表
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <returns></returns>
        bool Modify(Database db)
        {
            // With IFModify false nothing is written, and Save still treats the call as a success.
            if (TableInfo.IFModify)
            {
                // Order matters: the table is renamed first, queued deletions run next, and only
                // then are the remaining fields altered or added, so each field call uses the new
                // TABLE_NAME.
                if (AlterTable(db))
                {
                    bool bIsSaved = true;
                    if (DelField(db))
                    {
                        if (FieldCtrlList.Count > 0)
                        {
                            for (int i = 0; i < FieldCtrlList.Count; i++)
                            {
                                FieldCtrl fTemp = FieldCtrlList[i];
                                // Three cases per field. An existing field (BizField_ID above 0)
                                // flagged IfModify is altered. An existing unflagged field is left
                                // alone. A field with BizField_ID 0 or below is new and is added.
                                // The first failing call stops the loop.
                                if (fTemp.FieldInfo.IfModify && fTemp.FieldInfo.BizField_ID>0)
                                {
                                       
                                    if (fTemp.AlterField(db, TableInfo.TABLE_NAME, TableInfo.TABLE_ID,TableInfo.BizViewTableID))
                                    {
                                        bIsSaved = true;
                                        continue;
                                    }
                                    else
                                    {
                                        bIsSaved = false;
                                        MessageBox.Show("修改字段时失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                        break;
                                    }
                                }
                                else
                                {
                                    if (fTemp.FieldInfo.BizField_ID > 0)
                                    {
                                        bIsSaved = true;
                                        continue; 
                                    }
                                    else
                                    {
                                        if (fTemp.AddField(db,TableInfo.TABLE_NAME, TableInfo.TABLE_ID, TableInfo.BizViewTableID))
                                        {
                                            bIsSaved = true;
                                            continue;
                                        }
                                        else
                                        {
                                            bIsSaved = false;
                                            MessageBox.Show("增加新字段时失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            break;
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            // With no fields in the list, success is returned once the table
                            // change and the deletions are done.
                            return true;
                        }
                    }
                    else
                    {
                        MessageBox.Show("删除字段时失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    return bIsSaved;
                }
               else
                {
                    MessageBox.Show("修改表时失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
            }
            else
                return true;
        }
        /// <summary>
        /// 删除表中字段
        /// </summary>
        /// <param name="db">数据库事务类</param>
        /// <returns></returns>
        bool DelField(Database db)
        {
            // Removes the fields queued in DelFieldDefInfoList; an empty queue counts as success.
            if (TableInfo.DelFieldDefInfoList.Count > 0)
            {
                bool bIsDeleted = false;
                for (int i = 0; i < TableInfo.DelFieldDefInfoList.Count; i++)
                {
                    // Each queued definition is wrapped in a temporary FieldCtrl only so its
                    // DelField call can be reached.
                    FieldCtrl fTemp = new FieldCtrl();
                    fTemp.FieldInfo = TableInfo.DelFieldDefInfoList[i];
                    if (fTemp.DelField(db, TableInfo.TABLE_NAME, TableInfo.TABLE_ID.ToString(),TableInfo.BizViewTableID.ToString()))
                    {
                        if (TableInfo.DelFieldDefInfoList.Contains(fTemp.FieldInfo))
                        {
                            TableInfo.DelFieldDefInfoList.Remove(fTemp.FieldInfo);
                            // A removal shifts the list left, so i is set to -1 and the loop's i++
                            // restarts at index 0. Example with [a, b]: a is deleted and removed,
                            // and i becomes 0. b now sits at index 0 and is handled the same way.
                            // The loop then ends with the list empty and the result true.
                            i = -1;
                            bIsDeleted = true;
                        }
                    }
                    else
                    {
                        // The first failed delete stops the loop; that field and the ones after it
                        // stay queued for a later Save.
                        bIsDeleted = false;
                        break;
                    }
                }
                return bIsDeleted;
            }
            else
            {
                return true;
            }

        }
       /// <summary>
       /// 更新临时表中的表和字段ID
       /// </summary>
       /// <param name="db">数据库事务类</param>
       /// <param name="strbizViewTableName">临时表名称</param>
       /// <param name="strTableID">保存在SYS_TableDef中表的ID</param>
       /// <param name="strPKfield">表的主键</param>
       /// <param name="IfDictionary">是否字典表，1：是，0：否</param>
        void UpdateSql(Database db, string strbizViewTableName, string strTableID, string strPKfield, bool IfDictionary)
        {
            // Converts the flag to "1" or "0" for the utility, the same way ADD does for AddTable.
            string strIfDictionary = IfDictionary?"1":"0";
            DataSourceUtility.UpdateSql(db, strbizViewTableName, strTableID, strPKfield, strIfDictionary);
        }
        #endregion 
    }

}
