/*
 * Static state shared by the form designer: the top control being designed, a modified flag, and a
 * recursive check for duplicate control names. Because the fields are static, every user in the
 * process sees the same values.
 */
using System;
using System.Windows.Forms;

namespace RALVAZA.Windows.FormDesign.Controller
{
    /// <summary>
    /// 表单设计器的全局状态：当前设计的表单、是否已修改
    /// </summary>
    public class FormClass
    {
        #region 成员
        private static Control m_TopFormCtrl = null;
        private static bool m_IsEditedDesign = false;
        #endregion

        #region 属性
        /// <summary>
        /// 当前设计的表单顶层控件
        /// </summary>
        public static Control TopFormCtrl
        {
            get { return m_TopFormCtrl; }
            set { m_TopFormCtrl = value; }
        }
        /// <summary>
        /// 设计是否已修改
        /// </summary>
        public static bool IsEditedDesign
        {
            get { return m_IsEditedDesign; }
            set { m_IsEditedDesign = value; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 在 top 之下(含 top)查找除 self 外名为 name 的控件
        /// </summary>
        public static bool TestNameSame(Control top, Control self, string name)
        {
            if (top == null)
                return false;
            // Names compare case-insensitively. Self is skipped but its children are still
            // searched, so giving a container the name of one of its children counts as a clash.
            if (top != self && string.Compare(top.Name, name, true) == 0)
                return true;
            foreach (Control c in top.Controls)
            {
                if (TestNameSame(c, self, name))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 当前控件改名时通知设计器(本程序中没有设计器要这一通知)
        /// </summary>
        public static void ChangeCurrentControlName(string strOldName, string strNewName)
        {
        }
        #endregion
    }
}
