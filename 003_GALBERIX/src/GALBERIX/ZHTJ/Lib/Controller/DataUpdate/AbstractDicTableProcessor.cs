/*
 * Filters and supplies dictionary tables during data exchange. Instance maps a table class number
 * to a processor: VerTableProcessor for VerTableType, MaxKeyTableProcessor for MaxKeyTableType,
 * and null for anything else, so callers must check the result. On import, VerTableProcessor
 * removes from the incoming package every table of its class whose version is not above the local
 * copy listed in DataUpdateModule.sysTables. On export, it has the shared AbstractTableProcessor
 * fill each local table of its class against the client's version. It also adds that table's
 * table-level tbVersion row whenever the table lands in the output.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 字典表处理基类
    /// </summary>
    public abstract class AbstractDicTableProcessor
    {
        /// <summary>
        /// 处理的字典表类型(Sys_TableDef.TableClassID)
        /// </summary>
        protected int DicTableType;
        /// <summary>
        /// 表处理器
        /// </summary>
        protected AbstractTableProcessor TableProcessor;

        /// <summary>
        /// 按字典表类型创建处理器
        /// </summary>
        public static AbstractDicTableProcessor Instance(int dictTableType, AbstractTableProcessor tableProcessor)
        {
            if (dictTableType == AbstractTable.VerTableType)
                return new VerTableProcessor(dictTableType, tableProcessor);
            if (dictTableType == AbstractTable.MaxKeyTableType)
                return new MaxKeyTableProcessor(dictTableType, tableProcessor);
            // Every other class number gets no processor, including VerTableType2 (6).
            return null;
        }

        /// <summary>
        /// 导入前过滤数据包
        /// </summary>
        public abstract int ImportDataPackage(ref DataPackage data);
        /// <summary>
        /// 按客户端数据包导出字典表
        /// </summary>
        public abstract int ExportDataPackage(DataPackage clientData, ref DataPackage outData);
    }

    /// <summary>
    /// 字典表处理--按版本更新的表
    /// </summary>
    public class VerTableProcessor : AbstractDicTableProcessor
    {
        public VerTableProcessor(int DictTableType, AbstractTableProcessor tableProcessor)
        {
            this.DicTableType = DictTableType;
            this.TableProcessor = tableProcessor;
        }

        /// <summary>
        /// 去掉数据包里版本不高于本地的该类表，本地的表保持不变
        /// </summary>
        public override int ImportDataPackage(ref DataPackage data)
        {
            // Codes are collected first and removed in a second loop, because removing entries
            // from data.Tables while enumerating its Values would break the enumeration.
            System.Collections.Generic.List<string> tableNames = new System.Collections.Generic.List<string>();
            foreach (TableInfo table in data.Tables.Values)
            {
                // Incoming version 5 against local 5 is dropped and 6 is kept; a table code
                // missing from sysTables is never dropped.
                if (table.TableTypeNr == this.DicTableType
                    && DataUpdateModule.sysTables.ContainsKey(table.Code)
                    && table.Version <= DataUpdateModule.sysTables[table.Code].Version)
                {
                    tableNames.Add(table.Code);
                }
            }
            foreach (string tableName in tableNames)
            {
                data.Tables.Remove(tableName);
            }
            return 0;
        }

        /// <summary>
        /// 导出客户端版本较低(或没有)的该类表，连同其表级版本记录
        /// </summary>
        public override int ExportDataPackage(DataPackage clientData, ref DataPackage outData)
        {
            // The loop runs over the local system tables, not the client's, so tables the client
            // never sent are offered too.
            foreach (string strTableCode in DataUpdateModule.sysTables.Keys)
            {
                TableInfo systable = DataUpdateModule.sysTables[strTableCode];
                if (systable.TableTypeNr == this.DicTableType)
                {
                    // A table absent from the client package is treated as version 0.
                    int version = clientData.Tables.ContainsKey(strTableCode) ? clientData.Tables[strTableCode].Version : 0;
                    this.TableProcessor.FillTable(systable.Code, version, ref outData);
                    // The version record is fetched only when FillTable actually put the table
                    // into outData. PKValue IS NULL selects the table-level entry, and doubling
                    // single quotes keeps a code containing ' from closing the SQL literal early.
                    if (outData.Tables.ContainsKey(systable.Code))
                    {
                        this.TableProcessor.FillTable("tbVersion", string.Format("TableName='{0}' AND PKValue IS NULL", systable.Code.Replace("'", "''")), ref outData);
                    }
                }
            }
            return 0;
        }
    }
}
