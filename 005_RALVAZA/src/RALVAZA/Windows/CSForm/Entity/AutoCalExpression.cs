/*
 * Holds one auto-calculated relation on a form: the result field, the formula text and the field
 * controls the formula reads. FormPanel.BindControlVaule refills ParamFieldControl and rebinds the
 * result control to the panel's own control, and FormPanel.Calculate then substitutes the values
 * and evaluates.
 */
using System.Collections;

namespace RALVAZA.Windows.CSForm.Entity
{
    /// <summary>
    /// 表单中的自动计算关系：ResultFieldControl = Expression，Expression 中引用的字段为 ParamFieldControl
    /// </summary>
    public class AutoCalExpression
    {
        private FieldControl m_ResultFieldControl = null;
        private string m_Expression = "";
        /// <summary>
        /// Starts as an empty list; binding replaces it with the field controls found in
        /// Expression.
        /// </summary>
        private ArrayList m_ParamFieldControl = new ArrayList();

        /// <summary>
        /// 结果字段
        /// </summary>
        public FieldControl ResultFieldControl
        {
            get { return m_ResultFieldControl; }
            set { m_ResultFieldControl = value; }
        }
        /// <summary>
        /// 计算表达式(字段名为变量)
        /// </summary>
        public string Expression
        {
            get { return m_Expression; }
            set { m_Expression = value; }
        }
        /// <summary>
        /// 表达式中的字段(FieldControl)
        /// </summary>
        public ArrayList ParamFieldControl
        {
            get { return m_ParamFieldControl; }
            set { m_ParamFieldControl = value; }
        }
    }
}
