using System;
using System.Windows.Forms;
using RALVAZA.Base;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 数据树：节点为 DataClassTreeNode，单击节点时按配置加载下级
    /// </summary>
    public class DataClassTree : TreeView
    {
        public DataClassTree()
        {
        }

        #region 方法
        /// <summary>
        /// 加入根节点并按配置加载它的下级
        /// </summary>
        public DataClassTreeNode AddRootNode(DataClassTreeNodeInfo info)
        {
            DataClassTreeNode node = new DataClassTreeNode(info);
            FillNodeTag(node);
            Nodes.Add(node);
            node.OnLoadFillTree();
            return node;
        }

        /// <summary>
        /// 给节点的控制对象挂上它的数据窗体(按 DataWinName 创建，未能创建时为 null)
        /// </summary>
        public void FillNodeTag(DataClassTreeNode node)
        {
            AbstractDataTreeCtrl ctrl = node.TagObj;
            if (ctrl == null || ctrl.DataWin != null || string.IsNullOrEmpty(ctrl.info.DataWinName))
                return;
            Type type = AssemblyTool.AssemblyType(ctrl.info.DataWinName);
            if (type == null || !typeof(AbstractDataWindow).IsAssignableFrom(type))
                return;
            AbstractDataWindow win = (AbstractDataWindow)Activator.CreateInstance(type);
            win.m_TreeNode = node;
            win.OwnerDataCtrl = ctrl;
            ctrl.DataWin = win;
        }
        #endregion

        #region 事件
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            DataClassTreeNode node = e.Node as DataClassTreeNode;
            if (node != null && node.TagObj != null)
            {
                node.AfterClickFillTree();
            }
        }
        #endregion
    }
}
