/*
 * Access variant of the table processor: it sets dbType to Access, checks table existence through
 * the MSysObjects catalog, and moves versioned system tables in and out of packages.
 * ImportSysTable saves incoming system tables newer than the cached version, flagging each row as
 * new or modified against local rows. ExportSysTable fills a package with system tables: only
 * those where the client is behind or, without client data, every cached table. Rows are read
 * through SytemTableDB.FillAllData using the Database inherited from the base class.
 */
using System;
using RALVAZA.Base.DataAccess;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    //Access功能类
    public class AccessTableProcessor : AbstractTableProcessor
    {
        //默认构造函数
        public AccessTableProcessor()
        {
            // Makes every base-class TableFactory call build Access table implementations.
            dbType = DatabaseType.Access;
        }

        protected override bool IsExistsTable(string tableName)
        {
            object obj = null;
            try
            {
                // The name is embedded with single quotes doubled, so O'Brien is sent as
                // 'O''Brien', and a non-null scalar means a catalog row exists. If the catalog
                // query throws, the base SELECT probe decides instead.
                obj = Database.ExecuteScalar(string.Format(
                    "SELECT * FROM MSysObjects where name='{0}'", (tableName ?? "").Replace("'", "''")));
            }
            catch
            {
                return base.IsExistsTable(tableName);
            }
            if (obj != null) return true;
            return false;
        }

        /// <summary>
        /// 导入数据包里的系统数据
        /// </summary>
        /// <param name="data">数据包</param>
        public int ImportSysTable(DataPackage data)
        {
            if (data != null && data.Tables.Count > 0)
            {
                foreach (string key in data.Tables.Keys)
                {
                    TableInfo subInfo = data.Tables[key];
                    // Only version-type tables whose incoming version is above the cached one are
                    // imported, e.g. 3 against cached 2; the Code must exist in sysTables for the
                    // comparison.
                    if ((subInfo.TableTypeNr == AbstractTable.VerTableType || subInfo.TableTypeNr == AbstractTable.VerTableType2)
                        && subInfo.Version > DataUpdateModule.sysTables[subInfo.Code].Version)
                    {
                        AbstractTable table = TableFactory.CreateTable(subInfo, DatabaseType.Access);
                        TableInfo localInfo = subInfo.BaseInfoClone();
                        // localInfo receives the rows currently in the database, so each incoming
                        // row is flagged modified when its key exists locally and new otherwise.
                        SytemTableDB.FillAllData(Database, ref localInfo);
                        foreach (string rowKey in table.Info.DataRows.Keys)
                        {
                            if (localInfo.DataRows.ContainsKey(rowKey))
                                table.Info.DataRows[rowKey].IsModify = true;
                            else
                                table.Info.DataRows[rowKey].IsNew = true;
                        }
                        table.Save();
                    }
                }
            }
            // Returns 0 whether or not anything was saved.
            return 0;
        }

        /// <summary>
        /// 填写系统数据表至数据包里
        /// </summary>
        /// <param name="clientData">客户端数据包，不等于null时，只填充版本较低需更新的数据</param>
        /// <param name="outData">数据包</param>
        public int ExportSysTable(DataPackage clientData, ref DataPackage outData)
        {
            // With client data, only version-type tables where the client is behind are exported,
            // e.g. client 1 against local 2.
            if (clientData != null && clientData.Tables.Count > 0)
            {
                foreach (string key in clientData.Tables.Keys)
                {
                    TableInfo clientInfo = clientData.Tables[key];
                    //只针对可更新的表进行处理
                    if (clientInfo.TableTypeNr == AbstractTable.VerTableType || clientInfo.TableTypeNr == AbstractTable.VerTableType2)
                    {
                        TableInfo sourceInfo = DataUpdateModule.sysTables[clientInfo.Code];
                        if (clientInfo.Version < sourceInfo.Version)
                        {
                            if (!outData.Tables.ContainsKey(clientInfo.Code))
                            {
                                outData.Tables.Add(sourceInfo.Code,
                                    (TableInfo)sourceInfo.Clone());
                            }
                            // The table already in outData, or the clone just added, is filled
                            // with all local rows and every row is flagged modified.
                            TableInfo updateInfo = outData.Tables[clientInfo.Code];
                            SytemTableDB.FillAllData(Database, ref updateInfo);
                            foreach (string rowKey in updateInfo.DataRows.Keys)
                            {
                                updateInfo.DataRows[rowKey].IsModify = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Without client data, every cached system table is exported with all its rows
                // flagged modified.
                foreach (string key in DataUpdateModule.sysTables.Keys)
                {
                    if (!outData.Tables.ContainsKey(key))
                    {
                        outData.Tables.Add(key,
                            (TableInfo)DataUpdateModule.sysTables[key].Clone());
                    }

                    TableInfo updateInfo = outData.Tables[key];
                    SytemTableDB.FillAllData(Database, ref updateInfo);
                    foreach (string rowKey in updateInfo.DataRows.Keys)
                    {
                        updateInfo.DataRows[rowKey].IsModify = true;
                    }
                }
            }
            return 0;
        }
    }
}
