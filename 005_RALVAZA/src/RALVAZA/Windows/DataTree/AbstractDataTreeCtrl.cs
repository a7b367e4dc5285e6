/*
 * Base class for the controllers behind data tree nodes. Each controller holds its node's
 * configuration, the tree node it controls and an optional data window, all assigned by whoever
 * creates it; subclasses supply FillNextNode to describe the children, and DelNode detaches the
 * node from the tree.
 */
using System;
using System.Collections.Generic;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 数据树节点的控制类基类。DataClassTreeNode 按 DataClassTreeNodeInfo.TagObjectName
    /// 用反射创建它的子类，所以子类要有公共的无参构造函数
    /// </summary>
    public abstract class AbstractDataTreeCtrl
    {
        #region 内部成员
        private DataClassTreeNodeInfo m_info = null;
        private DataClassTreeNode m_Node = null;
        /// <summary>
        /// Stays null unless the owner assigns a window to this node.
        /// </summary>
        private AbstractDataWindow m_DataWin = null;
        #endregion

        public AbstractDataTreeCtrl()
        {
        }

        #region 属性
        /// <summary>
        /// 节点配置信息
        /// </summary>
        public DataClassTreeNodeInfo info
        {
            get { return m_info; }
            set { m_info = value; }
        }

        /// <summary>
        /// 对应的树节点
        /// </summary>
        public DataClassTreeNode Node
        {
            get { return m_Node; }
            set { m_Node = value; }
        }

        /// <summary>
        /// 节点对应的数据窗体，没有时为 null
        /// </summary>
        public AbstractDataWindow DataWin
        {
            get { return m_DataWin; }
            set { m_DataWin = value; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 取下一级节点的配置
        /// </summary>
        public abstract List<DataClassTreeNodeInfo> FillNextNode();

        /// <summary>
        /// 从树上删除本节点
        /// </summary>
        public virtual void DelNode()
        {
            // Does nothing if Node was never assigned; the info and DataWin references stay set
            // after removal.
            if (m_Node != null)
            {
                m_Node.Remove();
            }
        }
        #endregion
    }
}
