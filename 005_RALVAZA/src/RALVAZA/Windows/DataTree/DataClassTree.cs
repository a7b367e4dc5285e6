/*
 * Navigation tree whose DataClassTreeNode nodes load their children from configuration, once when
 * added and again on each mouse click. FillNodeTag gives a node its row-backed Tag and links its
 * control to a data window created by type name.
 */
using System;
using System.Windows.Forms;
using RALVAZA.Base;
using RALVAZA.Windows.Module.ClassTree.Functions;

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
        /// 把节点加入 nodes，并按配置加载它的下级
        /// </summary>
        public void AddNode(TreeNodeCollection nodes, DataClassTreeNode node)
        {
            nodes.Add(node);
            node.OnLoadFillTree();
        }

        /// <summary>
        /// 给由数据表填充的节点挂上 Tag，给节点的控制对象挂上它的数据窗体(按 DataWinName 创建，未能创建时为 null)
        /// </summary>
        public void FillNodeTag(DataClassTreeNode node)
        {
            AbstractDataTreeCtrl ctrl = node.TagObj;
            if (ctrl == null)
                return;
            // 由数据表填充的节点：Tag 为它的数据行与所属导航
            if (node.Tag == null && ctrl.info.ClassInfo != null && ctrl.info.ClassInfo.NodeRow != null)
                node.Tag = new TreeNodeInfo(ctrl.info.ClassInfo.NodeRow, ctrl.info.BizNavID.ToString());
            // A window is created at most once per control, and only when a window type name is
            // configured.
            if (ctrl.DataWin != null || string.IsNullOrEmpty(ctrl.info.DataWinName))
                return;
            Type type = AssemblyTool.AssemblyType(ctrl.info.DataWinName);
            // If the type name does not resolve, or the type does not derive from
            // AbstractDataWindow, DataWin stays null. The type needs a parameterless constructor
            // for Activator.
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
            // The base call runs first, so NodeMouseClick subscribers run before the children
            // load.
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
