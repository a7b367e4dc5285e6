/*
 * Builds permission IDs by joining decimal digits and parsing the result. int.Parse throws
 * OverflowException once the joined digits exceed the int range.
 */
using System;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 导航树权限编号：子节点与按钮的权限编号由上级权限编号推出
    /// </summary>
    public class TreePerm
    {
        /// <summary>
        /// 子节点权限编号：上级编号后接层号与两位序号，如 12 第 1 层第 3 个为 12103
        /// </summary>
        public static int GetBizID(int parentPermID, int level, int index)
        {
            // The index is zero-based and printed as index+1 with at least two digits; for
            // example, (12, 1, 2) gives 12103.
            return int.Parse(string.Format("{0}{1}{2:00}", parentPermID, level, index + 1));
        }

        /// <summary>
        /// 按钮权限编号：节点编号后接按钮编号
        /// </summary>
        public static int GetControlID(int permID, int controlID)
        {
            return int.Parse(string.Format("{0}{1}", permID, controlID));
        }
    }
}
