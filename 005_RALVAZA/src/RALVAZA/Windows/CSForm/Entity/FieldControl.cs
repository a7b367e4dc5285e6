using System.Windows.Forms;

namespace RALVAZA.Windows.CSForm.Entity
{
    /// <summary>
    /// 内容绑定类，用于绑定字段名与控件
    /// </summary>
    public class FieldControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="FieldName"></param>
        public FieldControl(string FieldName)
        {
            // The field name is fixed when the object is built, while the control is assigned
            // later. Until then BindControl stays null.
            _BindField = FieldName;
        }
        /// <summary>
        /// 绑定字段名
        /// </summary>
        private string _BindField;
        /// <summary>
        /// 绑定字段名
        /// </summary>
        public string BindField
        {
            get { return _BindField; }
            set { _BindField = value; }
        }
        /// <summary>
        /// 绑定控件
        /// </summary>
        private System.Windows.Forms.Control _BindControl;
        /// <summary>
        /// 绑定控件
        /// </summary>
        public Control BindControl
        {
            get { return _BindControl; }
            set { _BindControl = value; }
        }
    }
}
