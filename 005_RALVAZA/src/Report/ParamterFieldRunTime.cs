/*
 * Holds one runtime report parameter: its name, data type, a default text and the value that the
 * SQL builders substitute for its placeholder. Assigning DefaultValue also overwrites Value but
 * leaves IsEvaluate alone, while assigning Value sets IsEvaluate. The flag therefore tells an
 * explicit assignment apart from a default.
 */
namespace Report
{
    /// <summary>
    /// 系统参数使用类
    /// </summary>
    public class ParamterFieldRunTime
    {
        #region 私有变量
        private string m_strName = "";
        private string m_strDefaultValue = "";
        private object m_objValue = null;
        private DataType m_DataType = DataType.CharacterString;
        private bool m_IsEvaluate = false;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strName">参数名称</param>
        public ParamterFieldRunTime(string strName)
        {
            m_strName = strName;
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 获得参数名称
        /// </summary>
        public string Name
        {
            set { m_strName = value; }
            get { return m_strName; }
        }

        /// <summary>
        /// 获得或设置参数默认值（即在没有赋值情况下取的值）,主要是日期型参数涉及保存报表xml文件时，
        /// 需要根据用户当前的格式化时间，所以此时的值可能是类似用户自定义o__a0b1c20__等格式
        /// </summary>
        public string DefaultValue
        {
            // The default also becomes the current value, so Value returns this text until
            // something assigns Value; m_IsEvaluate keeps whatever state it had.
            set { m_strDefaultValue = value; m_objValue = value; }
            get { return m_strDefaultValue; }
        }

        /// <summary>
        /// 参数值是否赋值
        /// </summary>
        public bool IsEvaluate
        {
            get { return m_IsEvaluate; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public DataType FieldDataType
        {
            set { m_DataType = value; }
            get { return m_DataType; }
        }
       
        /// <summary>
        /// 获得或设置参数值
        /// </summary>
        public object Value
        {
            // Any assignment, null included, marks the parameter as evaluated; nothing in this
            // class clears the flag again.
            set { m_objValue = value; m_IsEvaluate = true; }
            get { return m_objValue; }
        }
        #endregion
    }
}
