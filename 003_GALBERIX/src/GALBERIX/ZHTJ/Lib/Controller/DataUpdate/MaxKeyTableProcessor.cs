/*
 * Filters incoming data packages and builds outgoing ones for the dictionary tables of one table
 * type. It compares each table's MaxKey with the local DataUpdateModule.sysTables entry. Import
 * drops the tables that the local side already holds up to that key. Export asks the wrapped
 * TableProcessor to fill each local table of the type and, when rows were added for it, the
 * matching Sys_MaxKey row.
 */
using System.Collections.Generic;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.DataAccess;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 字典表处理--存储主键的表
    /// </summary>
    public class MaxKeyTableProcessor : AbstractDicTableProcessor
    {
        public MaxKeyTableProcessor(int DictTableType, AbstractTableProcessor tableProcessor)
        {
            // The table type that selects which tables this processor handles in both directions.
            this.DicTableType = DictTableType;
            this.TableProcessor = tableProcessor;
        }

        #region implement AbstractTableProcessor
        public override int ImportDataPackage(ref DataPackage data)
        {
            // Codes are collected first and removed afterwards, because removing from data.Tables
            // while enumerating its Values would throw.
            List<string> tableNames = new List<string>();
            foreach (TableInfo table in data.Tables.Values)
            {
                if (table.TableTypeNr == this.DicTableType)
                {
                    if (DataUpdateModule.sysTables.ContainsKey(table.Code))
                    {
                        TableInfo systable = DataUpdateModule.sysTables[table.Code];

                        // A table is dropped when its key is not newer: incoming 120 against local
                        // 120 is removed, and 121 is kept. Tables absent from sysTables are always
                        // kept.
                        if (table.MaxKey <= systable.MaxKey)
                        {
                            tableNames.Add(table.Code);
                        }
                    }
                }
            }
            foreach (string tableName in tableNames)
            {
                data.Tables.Remove(tableName);
            }
            // Returns 0 whether or not tables were removed.
            return 0;
        }

        public override int ExportDataPackage(DataPackage clientData, ref DataPackage outData)
        {
            foreach (string strTableCode in DataUpdateModule.sysTables.Keys)
            {
                TableInfo systable = DataUpdateModule.sysTables[strTableCode];
                if (systable.TableTypeNr == this.DicTableType)
                {
                    // The client already has this table, so its MaxKey and the primary key column
                    // go to FillTable.
                    if (clientData.Tables.ContainsKey(strTableCode))
                    {
                        this.TableProcessor.FillTable(systable.Code, systable.PrimaryKey, clientData.Tables[strTableCode].MaxKey, ref outData);
                    }
                    else
                    {
                        // The client sent no entry for this table, so the overload taking 0 is
                        // used instead.
                        this.TableProcessor.FillTable(systable.Code, 0, ref outData);
                    }

                    // A Sys_MaxKey row is only requested for tables that ended up in outData.
                    if (outData.Tables.ContainsKey(systable.Code))
                    {
                        this.TableProcessor.FillTable("Sys_MaxKey", string.Format("TableName='{0}'", systable.Code), ref outData);
                    }
                }
            }
            return 0;
        }
        #endregion
    }
}
