/*
 * Pairs a data row with a navigation class ID. Both are set once by the constructor and are only
 * readable afterwards.
 */
using System;
using System.Data;

namespace RALVAZA.Windows.Module.ClassTree.Functions
{
    /// <summary>
    /// 树节点 Tag 中保存的节点信息：节点对应的数据行与所属的导航分类
    /// </summary>
    public class TreeNodeInfo
    {
        private DataRow m_NodeRow = null;
        /// <summary>
        /// The "-1" default is always replaced by the constructor argument, so this holds whatever
        /// the caller passed, null included.
        /// </summary>
        private string m_BizNavClassID = "-1";

        public TreeNodeInfo(DataRow nodeRow, string bizNavClassID)
        {
            m_NodeRow = nodeRow;
            m_BizNavClassID = bizNavClassID;
        }

        /// <summary>
        /// 节点对应的数据行
        /// </summary>
        public DataRow NodeRow
        {
            get { return m_NodeRow; }
        }

        /// <summary>
        /// 节点所属的导航编号
        /// </summary>
        public string BizNavClassID
        {
            get { return m_BizNavClassID; }
        }
    }
}
