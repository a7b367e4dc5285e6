/*
 * Moves table structures and rows between the local database and DataPackage objects during data
 * synchronization. The FillTable overloads and FillTableData build an AbstractTable through
 * TableFactory. They take its structure from the DataUpdateModule.sysTables cache or from the
 * database, load rows, and merge them into a package with AddTableInfoToDataPackage.
 * SaveDataPackage runs the other way: it flags incoming tables and columns against what exists
 * locally, saves each table, then clears stored max-key values. All members share the Database
 * property, which falls back to DataUpdateModule.database whenever it is null, and the dbType
 * field, which subclasses set to pick the table implementation.
 */
using System;
using System.Collections.Generic;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using System.Data;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.Utility;
using RALVAZA.Tools.ZipLib;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 数据表控制基类
    /// </summary>
    public abstract class AbstractTableProcessor
    {
        /// <summary>
        /// Passed to every TableFactory.CreateTable call; subclasses replace it in their
        /// constructor, as AccessTableProcessor does.
        /// </summary>
        protected DatabaseType dbType = DatabaseType.SqlServer;
        private RALVAZA.Base.DataAccess.Database _Database = null;
        public RALVAZA.Base.DataAccess.Database Database
        {
            get
            {
                // Lazily taken from the module; assigning null later makes the next read fetch
                // DataUpdateModule.database again, which SaveDataPackage relies on after
                // disposing.
                if (_Database == null)
                {
                    _Database = DataUpdateModule.database;
                }
                return _Database;
            }
            set
            {
                _Database = value;
            }
        }

        /// <summary>
        /// 填充数据表结构，为该点同步数据做准备
        /// </summary>
        /// <param name="outData">输出数据</param>
        /// <returns></returns>
        public virtual int ExprotTableInfo(ref DataPackage outData)
        {
            // The cache is cleared before the loop reads sysTables.
            DataUpdateModule.ClearSysTablesCache();
            foreach (string tName in DataUpdateModule.sysTables.Keys)
            {
                // Only entries with TableTypeNr 3, 6 or 7 are added, each as a Clone and without
                // rows being loaded here.
                if (DataUpdateModule.sysTables[tName].TableTypeNr == 3
                    || DataUpdateModule.sysTables[tName].TableTypeNr == 6
                    || DataUpdateModule.sysTables[tName].TableTypeNr == 7)
                {
                    //只填充表结构，允许上传的的表
                    //数据在表处理类填充
                    outData.Tables.Add(tName, (TableInfo)DataUpdateModule.sysTables[tName].Clone());
                }
            }
            return 0;
        }

        /// <summary>
        /// 填充SYS_ORGANCLASS表数据
        /// </summary>
        /// <param name="acceptDate">客户端数据</param>
        /// <param name="outDate">输出数据</param>
        /// <returns>数据量</returns>
        public virtual int ExportSys_OrganClass(DataPackage acceptDate, ref DataPackage outDate)
        {
            DataUpdateModule.ClearSysTablesCache();
            if (DataUpdateModule.sysTables.ContainsKey("SYS_ORGANCLASS"))
            {
                // Data is sent when the client lacks the table or has an older version: client
                // version 2 against local 3 exports it, while equal versions export nothing. The
                // return value is 0 in every case.
                if (!acceptDate.Tables.ContainsKey("SYS_ORGANCLASS")
                    || acceptDate.Tables["SYS_ORGANCLASS"].Version < DataUpdateModule.sysTables["SYS_ORGANCLASS"].Version)
                {
                    TableInfo outTable = (TableInfo)DataUpdateModule.sysTables["SYS_ORGANCLASS"].Clone();
                    // Rows are loaded into the clone with an empty filter string before the clone
                    // is added to the output, leaving the cached sysTables entry as it was.
                    FillTableData(ref outTable, "");
                    outDate.Tables.Add("SYS_ORGANCLASS", outTable);
                }
            }
            return 0;
        }

        /// <summary>
        /// 判断指定表是否在本数据库存在
        /// </summary>
        /// <param name="tableName">表名</param>
        protected virtual bool IsExistsTable(string tableName)
        {
            IDataReader dr = null;
            try
            {
                // The WHERE 1<>1 condition returns no rows, so the query only tests that the name
                // resolves; any exception is read as the table not existing.
                dr = Database.ExecuteReader(string.Format("SELECT 1 FROM {0} WHERE 1<>1", QuoteTableName(tableName)));
            }
            catch
            {
                return false;
            }
            // The reader is closed only on success, and it holds no rows.
            if (dr != null) dr.Close();
            return true;
        }

        /// <summary>
        /// 将表名（可带架构前缀）的各部分用方括号引用
        /// </summary>
        /// <param name="tableName">表名</param>
        private static string QuoteTableName(string tableName)
        {
            // Each dot-separated part is trimmed, stripped of one outer bracket pair, has ]
            // doubled and is rebracketed: "dbo.My]Table" becomes "[dbo].[My]]Table]", "[dbo].[T]"
            // stays the same, and null becomes "[]".
            string[] parts = (tableName ?? "").Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.StartsWith("[") && part.EndsWith("]") && part.Length >= 2)
                {
                    part = part.Substring(1, part.Length - 2);
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// 将表信息及其数据添加到数据包里
        /// </summary>
        /// <param name="srcInfo">源表信息</param>
        /// <param name="data">数据包</param>
        protected void AddTableInfoToDataPackage(TableInfo srcInfo, DataPackage data)
        {
            TableInfo destInfo = null;
            // When the package already holds this table code, only rows with keys not yet present
            // are copied, so rows already in the package win on duplicate keys; otherwise srcInfo
            // itself is stored under its code.
            if (data.Tables.ContainsKey(srcInfo.Code))
            {
                destInfo = data.Tables[srcInfo.Code];
                //添加数据行
                foreach (string keyStr in srcInfo.DataRows.Keys)
                {
                    if (!destInfo.DataRows.ContainsKey(keyStr))
                        destInfo.DataRows.Add(keyStr, srcInfo.DataRows[keyStr]);
                }
            }
            else
                data.Tables.Add(srcInfo.Code, srcInfo);
        }     

        /// <summary>
        /// 保存数据包
        /// </summary>
        /// <param name="data">数据包</param>
        public virtual int SaveDataPackage(DataPackage data)
        {
            // Returns the sum of the Save results; a nonzero sum stops the method before the
            // max-key cleanup and is returned to the caller.
            int rows = 0;
            if (data != null && data.Tables.Count > 0)
            {
                //排除SYS_MAXKEY表，不做任何操作
                string ExportMaxKeyTableName = "SYS_MAXKEY";
                if (data.Tables.ContainsKey(ExportMaxKeyTableName))
                {
                    // SYS_MAXKEY is taken out of the caller's package itself, so it is neither
                    // compared, saved nor cleaned up.
                    data.Tables.Remove(ExportMaxKeyTableName);
                }
                TableInfo srcInfo, srcInfoPatial;
                AbstractTable table, tableTemp;

                //添加表未添加的字段，保存表结构
                foreach (TableInfo srcTableInfo in data.Tables.Values)
                {
                    srcInfo = srcTableInfo;
                    // srcInfoPatial is a base clone handed to the local table, which fills it with
                    // the existing schema and rows so they can be compared with the incoming
                    // srcInfo.
                    srcInfoPatial = srcInfo.BaseInfoClone();
                    table = TableFactory.CreateTable(srcInfoPatial, dbType);
                    // The connection is disposed and reset for every table, so each table gets the
                    // object the Database getter fetches anew.
                    Database.Dispose();
                    Database = null;
                    table.Database = Database;
                    if (IsExistsTable(srcInfo.Code))
                    {
                        //对已存在的表进行字段比较
                        table.FillScheme();
                        // Columns are compared only when the table has local columns, is known in
                        // sysTables and the incoming version is higher, e.g. incoming 4 against
                        // cached 3; otherwise the table is marked neither new nor modified.
                        if (table.Info.Columns.Count > 0
                            && DataUpdateModule.sysTables.ContainsKey(srcInfo.Code)
                            && srcInfo.Version > DataUpdateModule.sysTables[srcInfo.Code].Version)
                        {//需要更新结构的表
                            srcInfo.IsModify = true;
                            foreach (ColumnInfo colTmp in srcInfo.Columns.Values)
                            {
                                //比较字段
                                if (srcInfoPatial.Columns.ContainsKey(colTmp.Code))
                                {//本地已存在的字段
                                    // A column present locally is flagged modified when Equals
                                    // returns true and has both flags cleared otherwise; a column
                                    // missing locally is flagged new.
                                    if (srcInfoPatial.Columns[colTmp.Code].Equals(colTmp))
                                    {//本地存在的字段结构有变化（复制过来的）
                                        colTmp.IsModify = true;
                                    }
                                    else
                                    {
                                        colTmp.IsNew = false;
                                        colTmp.IsModify = false;
                                    }
                                }
                                else
                                { //本地不存在的字段
                                    colTmp.IsNew = true;
                                }
                            }
                        }
                        else
                        {//无须更新的脚本

                            srcInfo.IsModify = false;
                            srcInfo.IsNew = false;
                        }

                    }
                    else
                    {
                        // A table absent from the database is flagged new, so no column comparison
                        // or local row load happens for it.
                        srcInfo.IsNew = true;
                    }

                    //对已存在的数据进行字段比较
                    if (!srcInfo.IsNew && srcInfo.DataRows.Count > 0)
                    {
                        // Local rows are loaded only for existing tables that bring rows.
                        table.FillAllData();
                    }

                    // Both branches flag the incoming row as new.
                    foreach (string keyStr in srcInfo.DataRows.Keys)
                    {
                        if (srcInfoPatial.DataRows.ContainsKey(keyStr))
                        {
                            //本地已存在的数据
                            srcInfo.DataRows[keyStr].IsNew = true;
                        }
                        else
                        {
                            //本地不存在的数据
                            srcInfo.DataRows[keyStr].IsNew = true;
                        }
                    }
                }

                // The structure pass ends by disposing the connection again; the save pass then
                // shares one freshly fetched Database across all tables.
                Database.Dispose();
                Database = null;
                //更新表结构
                foreach (TableInfo srcTableInfo in data.Tables.Values)
                {
                    srcInfo = srcTableInfo;
                    tableTemp = TableFactory.CreateTable(srcInfo, dbType);
                    tableTemp.Database = Database;
                    // Each table's full incoming info, with the flags set above, is saved.
                    rows += tableTemp.Save();
                }

                if (Database != null) Database.Dispose();
                //转存数据IMPORT表数据
                if (rows != 0) //转存数据异常
                    return rows;

                // Any exception in this cleanup, including a non-numeric OrgID, is swallowed, and
                // the method still returns the save total.
                try
                {
                    DataUpdateModule.ClearSysTablesCache();
                    foreach (TableInfo tempInfo in data.Tables.Values)
                    {
                        if (tempInfo.DataRows.Count > 0)
                        {
                            // Only tables that carried rows and are not of MaxKeyTableType have
                            // max keys deleted, first for the local user's organ and, on SQL
                            // Server, also for the sender's OrgID parsed from the package.
                            if (tempInfo.TableTypeNr == AbstractTable.MaxKeyTableType)
                            {
                                //maxkey表不要这步，其它的表均需要
                            }
                            else
                            {
                                RALVAZA.Base.Utility.Utility.DelMaxKey(Database, tempInfo.Code, DataUpdateModule.LocalUser.OrganID);
                                if (dbType == DatabaseType.SqlServer)
                                {
                                    RALVAZA.Base.Utility.Utility.DelMaxKey(Database, tempInfo.Code, int.Parse(data.UserInfo.OrgID));
                                }
                            }
                        }
                    }
                    data = null;
                    GC.Collect();
                }
                catch (Exception)
                {
                }
            }
            return rows;
        }

        /// <summary>
        /// 保存命令数据
        /// </summary>
        /// <param name="data">数据</param>
        public virtual int SaveCommandData(DataPackage data)
        {
            int rows = 0;
            // A null or empty package returns 0 without opening a transaction.
            if (data == null || data.Tables.Count == 0)
            {
                return 0;
            }
            Database.BeginTran();
            try
            {
                foreach (TableInfo subInfo in data.Tables.Values)
                {
                    // Every table and row is flagged new before Save, regardless of what the
                    // database already holds.
                    subInfo.IsNew = true;
                    foreach (string rowKey in subInfo.DataRows.Keys)
                    {
                        subInfo.DataRows[rowKey].IsNew = true;
                    }

                    AbstractTable table = TableFactory.CreateTable(subInfo, dbType);
                    table.Database = Database;
                    rows += table.Save();
                }
                Database.Commit();
                data = null;
                GC.Collect();
            }
            catch
            {
                Database.Rollback();
                throw;
            }
            // Commit happens only when every table is saved; on failure the transaction is rolled
            // back and the error is passed to the caller.
            return rows;
        }

        /// <summary>
        /// 将数据传换成二进制数据
        /// </summary>
        /// <param name="data">数据</param>
        private byte[] DataPackageToBytes(DataPackage data)
        {
            // Serializes with BinaryFormatter, then compresses the bytes with ZipTool; any failure
            // is logged and replaced by a generic exception with a fixed message, and the stream
            // is closed in all cases.
            byte[] result = new byte[0];
            MemoryStream ms = null;
            try
            {
                BinaryFormatter binFmt = new BinaryFormatter();
                ms = new MemoryStream();
                binFmt.Serialize(ms, data);
                result = ZipTool.CompressBytes(ms.ToArray());
            }
            catch (Exception error)
            {
                ErrProcessor.WriteLog(error, "", false);
                throw new Exception("本地数据压缩错误！");
            }
            finally
            {
                if (ms != null) ms.Close();
            }
            return result;
        }

        /// <summary>
        /// 填充表数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="PrimaryKey">主键</param>
        /// <param name="MaxKey">最大键</param>
        /// <param name="data">数据包</param>
        public virtual int FillTable(string TableName, string PrimaryKey, int MaxKey, ref DataPackage data)
        {
            // Table names are upper-cased before the sysTables lookup, so cache keys must be upper
            // case to match.
            string name = TableName.ToUpper();
            int rows = 0;
            AbstractTable table = TableFactory.CreateTable(name, dbType);
            if (DataUpdateModule.sysTables.ContainsKey(name))
            {
                //获取表结构
                table.Info = DataUpdateModule.sysTables[name].Clone() as TableInfo;
            }
            table.Database = Database;
            // When the cache gave no columns, the schema is read from the database and its result
            // added to rows.
            if (table.Info.Columns.Count == 0)
            {
                rows += table.FillScheme();
            }

            //根据不同的主键名来判断
            if (string.IsNullOrEmpty(PrimaryKey.Trim()))
            {
                // The filter is key>MaxKey, using the table's own primary key when PrimaryKey is
                // blank: with key ID and MaxKey 100 it becomes "ID>100".
                rows += table.FillAllData(string.Format("{0}>{1}", table.Info.PrimaryKey, MaxKey));
            }
            else
            {
                rows += table.FillAllData(string.Format("{0}>{1}", PrimaryKey, MaxKey));
            }

            // The table joins the package only when rows were found.
            if (table.Info.DataRows.Count > 0)
            {
                AddTableInfoToDataPackage(table.Info, data);
            }
            return rows;
        }

        /// <summary>
        /// 填充表数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="SQLWhereStr">Where条件</param>
        /// <param name="data">数据包</param>
        public virtual int FillTable(string TableName, int Version, string SQLWhereStr, ref DataPackage data)
        {
            string name = TableName.ToUpper();
            int rows = 0;
            bool isFillData = true;
            // Loading is skipped when the cached version is not above the client's, so cached 5
            // against client 5 returns 0 and leaves data untouched; tables missing from the cache
            // are always loaded.
            if (DataUpdateModule.sysTables.ContainsKey(name.ToUpper()))
            {
                if (DataUpdateModule.sysTables[name.ToUpper()].Version <= Version)
                {
                    isFillData = false;
                }
            }
            if (isFillData)
            {
                AbstractTable table = TableFactory.CreateTable(name, dbType);
                if (DataUpdateModule.sysTables.ContainsKey(name))
                {
                    //获取表结构
                    table.Info = DataUpdateModule.sysTables[name].Clone() as TableInfo;
                }
                table.Database = Database;
                if (table.Info.Columns.Count == 0)
                {
                    rows += table.FillScheme();
                }
                rows += table.FillAllData(SQLWhereStr);
                // Rows are read before this check, yet the table joins the package only when its
                // version exceeds Version; an uncached table depends on the version CreateTable
                // gave it.
                if (table.Info.Version > Version)
                {
                    AddTableInfoToDataPackage(table.Info, data);
                }
            }
            return rows;
        }

        /// <summary>
        /// Uses the same version gate as the overload above but without a filter: all rows are
        /// read, and only when the table's version is higher than Version.
        /// </summary>
        public virtual int FillTable(string TableName, int Version, ref DataPackage data)
        {
            string name = TableName.ToUpper();
            int rows = 0;
            bool isFillData = true;
            if (DataUpdateModule.sysTables.ContainsKey(name.ToUpper()))
            {
                if (DataUpdateModule.sysTables[name.ToUpper()].Version <= Version)
                {
                    isFillData = false;
                }
            }
            if (isFillData)
            {
                AbstractTable table = TableFactory.CreateTable(name, dbType);
                if (DataUpdateModule.sysTables.ContainsKey(name))
                {
                    //获取表结构
                    table.Info = DataUpdateModule.sysTables[name].Clone() as TableInfo;
                }
                table.Database = Database;
                if (table.Info.Columns.Count == 0)
                {
                    rows += table.FillScheme();
                }
                if (table.Info.Version > Version)
                {
                    rows += table.FillAllData();
                    if (table.Info.Version > Version)
                    {
                        AddTableInfoToDataPackage(table.Info, data);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// 填充表数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="SQLWhereStr">Where条件</param>
        /// <param name="data">数据包</param>
        public virtual int FillTable(string TableName, string SQLWhereStr, ref DataPackage data)
        {
            string name = TableName.ToUpper();
            int rows = 0;
            AbstractTable table = TableFactory.CreateTable(name, dbType);
            if (DataUpdateModule.sysTables.ContainsKey(name))
            {
                //获取表结构
                table.Info = DataUpdateModule.sysTables[name].Clone() as TableInfo;
            }
            table.Database = Database;
            if (table.Info.Columns.Count == 0)
            {
                rows += table.FillScheme();
            }
            rows += table.FillAllData(SQLWhereStr);
            // The table is added even when no rows matched, unlike the key-based overload.
            AddTableInfoToDataPackage(table.Info, data);
            return rows;
        }

        /// <summary>
        /// 填充表数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="SQLWhereStr">Where条件</param>
        /// <param name="data">数据包</param>
        public virtual int FillTable(string TableName, string SQLFromStr, string SQLWhereStr, ref DataPackage data)
        {
            string name = TableName.ToUpper();
            int rows = 0;
            AbstractTable table = TableFactory.CreateTable(name, dbType);
            if (DataUpdateModule.sysTables.ContainsKey(name))
            {
                //获取表结构
                table.Info = DataUpdateModule.sysTables[name].Clone() as TableInfo;
            }
            table.Database = Database;
            if (table.Info.Columns.Count == 0)
            {
                rows += table.FillScheme();
            }
            // The FROM text and the WHERE text are both handed to FillAllData, and the result is
            // merged into the package whether or not rows were found.
            rows += table.FillAllData(SQLFromStr, SQLWhereStr);
            AddTableInfoToDataPackage(table.Info, data);
            return rows;
        }

        /// <summary>
        /// 填充表数据
        /// </summary>
        /// <param name="info">数据包</param>
        /// <param name="WhereStr">条件</param>
        public virtual int FillTableData(ref TableInfo info, string WhereStr)
        {
            int rows = 0;
            AbstractTable table = TableFactory.CreateTable(info, dbType);
            table.Database = Database;
            // Existing rows on the table's info are cleared first, so afterwards it holds only the
            // rows loaded with WhereStr.
            table.Info.DataRows.Clear();
            rows += table.FillAllData(WhereStr);
            return rows;
        }
    }
}
