/*
 * Serializable settings that list the system tables to export. Each entry is a table name with an
 * optional filter condition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GALBERIX.ZHTJ.Lib.Module.ExportSysAccess
{
    /// <summary>
    /// 需要导出系统表的配置
    /// </summary>
    [Serializable()]
    public class SysTableConfig
    {
        /// <summary>
        /// The list starts empty. The setter can replace it, including with null.
        /// </summary>
        List<TableConfig> _TableConfig = new List<TableConfig>();

        public List<TableConfig> TableConfig
        {
            get { return _TableConfig; }
            set { _TableConfig = value; }
        }
    }

    /// <summary>
    /// 配置表的配置
    /// </summary>
    [Serializable()]
    public class TableConfig 
    {
        string _TableName = "";
        /// <summary>
        /// 表名
        /// </summary>
        [DisplayName("表名")]
        public string TableName
        {
            get { return _TableName; }
            set { _TableName = value; }
        }

        /// <summary>
        /// Holds the condition text without the WHERE keyword. An empty string means no condition
        /// is set.
        /// </summary>
        string _WhereSql = "";
        /// <summary>
        /// 过滤的条件
        /// </summary>
        [DisplayName("Sql条件"),Description("不带where字样")]
        public string WhereSql
        {
            get { return _WhereSql; }
            set { _WhereSql = value; }
        }
    }
}
