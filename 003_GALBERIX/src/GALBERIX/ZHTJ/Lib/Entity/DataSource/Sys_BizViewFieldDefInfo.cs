/*
 * Holds one business-view field's editable definition plus a designer row wrapper.
 * Sys_BizViewFieldDefInfo is a plain field bag whose string members start as empty strings rather
 * than null. DataSourceManage.LoadField sets its OldAliasName equal to AliasName when loading.
 * Sys_BizViewFieldDefView only keeps a reference to the FieldCtrl it belongs to.
 */
namespace GALBERIX.ZHTJ.Lib.Entity.DataSource
{
    /// <summary>
    /// 业务视图字段定义(Sys_BizViewFieldDef 一行，附字段的长度、精度、主键、可空)
    /// </summary>
    public class Sys_BizViewFieldDefInfo
    {
        public Sys_BizViewFieldDefInfo() { }

        /// <summary>字段ID</summary>
        public int BizField_ID;
        /// <summary>字段名</summary>
        public string AliasName = "";
        /// <summary>数据库中现有的字段名(改名前)</summary>
        public string OldAliasName = "";
        /// <summary>显示名称</summary>
        public string ShowName = "";
        /// <summary>类型 A/F/D/I</summary>
        public string DataType = "";
        /// <summary>长度</summary>
        public int Length;
        /// <summary>小数位数</summary>
        public int Prec;
        /// <summary>是否业务主键(1 是)</summary>
        public int isBizKey;
        /// <summary>是否可空</summary>
        public int FIELD_ISNULL;
        /// <summary>是否字典字段(1 是)</summary>
        public int isLookup;
        /// <summary>字典业务表ID</summary>
        public int LKBizTable_ID;
        /// <summary>字典显示字段</summary>
        public string LKField_Name = "";
        /// <summary>字典值字段</summary>
        public string LKValueField_Name = "";
        /// <summary>是否修改过</summary>
        public bool IfModify = false;
    }

    /// <summary>
    /// 字段定义在表设计界面上的一行
    /// </summary>
    public class Sys_BizViewFieldDefView
    {
        private FieldCtrl _Owner;

        public Sys_BizViewFieldDefView(FieldCtrl owner)
        {
            _Owner = owner;
        }
    }
}
