using System.Collections.Generic;
using RALVAZA.Dict;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 查询字段信息
    /// </summary>
    public class FieldInfo
    {
        public FieldInfo() { }

        /// <param name="name">显示名称</param>
        /// <param name="code">字段名</param>
        /// <param name="fieldType">类型 A:文本 I:整数 F:数值 D:日期</param>
        public FieldInfo(string name, string code, string fieldType)
        {
            Name = name;
            Code = code;
            FieldType = fieldType;
        }

        /// <summary>字段名</summary>
        public string Code { get; set; } = "";
        /// <summary>显示名称</summary>
        public string Name { get; set; } = "";
        /// <summary>类型 A:文本 I:整数 F:数值 D:日期</summary>
        public string FieldType = "A";
        /// <summary>字段来源 0:业务视图 1:tbTaskInfo 2:tbTaskOrganInfo 3:Sys_FormDef</summary>
        public int ClassID = 0;
        /// <summary>是否字典字段</summary>
        public bool IsDict = false;
        /// <summary>字典项(代码 → 字典)</summary>
        public Dictionary<string, IDicInfo> DictList = new Dictionary<string, IDicInfo>();
        /// <summary>字典业务视图ID</summary>
        public string DicTableName = "";
        /// <summary>字典的值字段</summary>
        public string DicTableValueName = "";
        /// <summary>字典的显示字段</summary>
        public string DicTableDisplayName = "";
    }

    /// <summary>
    /// Database.DataBaseType 的取值
    /// </summary>
    public static class DataBaseType
    {
        /// <summary>OleDb(Access)库</summary>
        public const int OleDb = 0;
    }
}
