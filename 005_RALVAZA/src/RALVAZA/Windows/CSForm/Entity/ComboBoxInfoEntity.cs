/*
 * Holds the settings for one bound drop-down: which view supplies its rows, which returned column
 * gives the stored value and which gives the shown text, and an optional link to another field
 * whose control value filters the list. Every member is a plain get/set over a private field with
 * no checks. All strings therefore start null and the bool starts false until a caller sets them.
 */
namespace RALVAZA.Windows.CSForm.Entity
{
    public class ComboBoxInfoEntity
    {
        private string m_ID;
        /// <summary>
        /// 绑定的下拉框图标名称
        /// </summary>
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        private string m_DataField;
        /// <summary>
        /// 数据库字段名称
        /// </summary>
        public string DataField
        {
            get { return m_DataField; }
            set { m_DataField = value; }
        }

        private string m_BizViewID;
        /// <summary>
        /// 关联的视图ID
        /// </summary>
        public string BizViewID
        {
            get { return m_BizViewID; }
            set { m_BizViewID = value; }
        }

        /// <summary>
        /// Names a column, not a value; nothing here checks that the column exists in the table the
        /// view returns.
        /// </summary>
        private string m_ValueField;
        /// <summary>
        /// 取值字段，从返回datatable中哪个字段中取值，
        /// </summary>
        public string ValueField
        {
            get { return m_ValueField; }
            set { m_ValueField = value; }
        }

        private string m_DisplyField;
        /// <summary>
        /// 显示字段
        /// </summary>
        public string DisplyField
        {
            get { return m_DisplyField; }
            set { m_DisplyField = value; }
        }

        /// <summary>
        /// HasDependField is not derived from DependField; setting one leaves the other unchanged,
        /// so callers must keep the two consistent.
        /// </summary>
        private bool m_HasDependField;
        /// <summary>
        /// 有无依赖字段
        /// </summary>
        public bool HasDependField
        {
            get { return m_HasDependField; }
            set { m_HasDependField = value; }
        }

        private string m_DependField;
        /// <summary>
        /// 依赖字段
        /// </summary>
        public string DependField
        {
            get { return m_DependField; }
            set { m_DependField = value; }
        }

        private string m_DependKey;
        /// <summary>
        /// 依赖字段绑定的控件值作为下拉列表的sql查询条件,
        /// </summary>
        public string DependKey
        {
            get { return m_DependKey; }
            set { m_DependKey = value; }
        }

        private string m_ThisRelayField;
        /// <summary>
        /// 继续下一级联时参数来源字段
        /// </summary>
        public string ThisRelayField
        {
            get { return m_ThisRelayField; }
            set { m_ThisRelayField = value; }
        }

        /// <summary>
        /// Unlike ValueField, which names a column, this holds an actual selected value.
        /// </summary>
        private string m_Value;
        /// <summary>
        /// 下拉框的值，用于绑定到元素上
        /// </summary>
        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>
        /// Held as a string rather than a bool, so any reader has to compare its text, and null is
        /// also a possible value.
        /// </summary>
        private string m_IsStoreText;
        /// <summary>
        /// 当选用储存文本时改为true
        /// </summary>
        public string IsStoreText
        {
            get { return m_IsStoreText; }
            set { m_IsStoreText = value; }
        }

        private string m_StoreTextField;
        /// <summary>
        /// 选用储存文本字段
        /// </summary>
        public string StoreTextField
        {
            get { return m_StoreTextField; }
            set { m_StoreTextField = value; }
        }
    }
}
