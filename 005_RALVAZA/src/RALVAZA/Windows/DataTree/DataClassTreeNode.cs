/*
 * Builds WinForms tree nodes that are filled from a controller object, which the node and
 * controller link to each other. The controller's FillNextNode supplies child infos. Each child
 * goes through the owning DataClassTree's FillNodeTag, and it is kept only when its controller has
 * no DataWin or that DataWin reports IsExpand. Filling starts when a childless node is clicked.
 * The fill type then decides whether one level or the whole subtree is built, and whether newly
 * added children fill themselves at once.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace RALVAZA.Windows.DataTree
{
    public class DataClassTreeNode : TreeNode
    {
        #region 内部成员
        /// <summary>
        /// Controller for this node; every fill step reads its info.TreeFillType and calls its
        /// FillNextNode.
        /// </summary>
        private AbstractDataTreeCtrl _Tag; 
        #endregion

        #region 构造函数
        public DataClassTreeNode(DataClassTreeNodeInfo info)
        {
            InitNode(info);
        }
        /// <summary>
        /// Unlike the info constructor, Text and Name are left unset here; only the images come
        /// from the controller's info.
        /// </summary>
        public DataClassTreeNode(AbstractDataTreeCtrl nodeCtrl)
        {
            _Tag = nodeCtrl;
            _Tag.Node = this;
            ImageIndex = nodeCtrl.info.ImageIndex;
            SelectedImageIndex = nodeCtrl.info.SelectedImageIndex;
        }
        #endregion

        #region 方法

        protected void InitNode(DataClassTreeNodeInfo info )
        {
            Text = info.Lable;
            // The node's key is the info ID as text.
            Name = info.ID.ToString();
            InitTagObj(info);
            ImageIndex = info.ImageIndex;
            SelectedImageIndex = info.SelectedImageIndex;
        }

        protected void InitTagObj(DataClassTreeNodeInfo info)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            // The type is looked up by name, ignoring case, only in the assembly that holds this
            // code; an unknown name gives null and the next line then throws
            // NullReferenceException.
            _Tag = (AbstractDataTreeCtrl)(a.CreateInstance(info.TagObjectName, true));
            _Tag.info = info;
            _Tag.Node = this;
        }
        #endregion

        #region 树加载方法

        #region 单击树加载
        internal void AfterClickFillTree()
        {
            // Runs only on a childless node, so the fill happens once per node; a node whose
            // FillNextNode returns an empty list stays empty, and every later click calls
            // FillNodeTag and FillNextNode again.
            if (this.Nodes.Count == 0)
            {
                switch (_Tag.info.TreeFillType)
                {
                    case DataClassTreeNodeInfo.FillType.OnClickFillAllNode:
                        ((DataClassTree)this.TreeView).FillNodeTag(this);
                        OnLoadFillAllNode(this);
                        break;
                    case DataClassTreeNodeInfo.FillType.OnClickFillNextNode:
                        ((DataClassTree)this.TreeView).FillNodeTag(this);
                        OnloadFillNextNode(this);
                        // Each new child fills further only if its own type is an on-load type:
                        // OnLoadFillAllNode builds its whole subtree now, OnLoadFillNextNode adds
                        // one level, and on-click children wait for a click.
                        foreach (DataClassTreeNode node in Nodes)
                        {
                            node.OnLoadFillTree();
                        }
                        break;
                }
                Expand();
            }
        }
        #endregion

        #region 单击树加载
        internal void AfterClickFillTree(bool refresh)
        {
            if (Nodes.Count == 0)
            {
                switch (_Tag.info.TreeFillType)
                {
                    case DataClassTreeNodeInfo.FillType.OnClickFillAllNode:
                        ((DataClassTree)this.TreeView).FillNodeTag(this);
                        OnLoadFillAllNode(this);
                        break;
                    case DataClassTreeNodeInfo.FillType.OnClickFillNextNode:
                        ((DataClassTree)this.TreeView).FillNodeTag(this);
                        OnloadFillNextNode(this);
                        foreach (DataClassTreeNode node in Nodes)
                        {
                            node.OnLoadFillTree();
                        }
                        break;
                }
                Expand();
            }
        }
        #endregion

        internal void OnLoadFillTree()
        {
            if (this.Nodes.Count == 0)
            {
                // On-click fill types do nothing here.
                switch (_Tag.info.TreeFillType)
                {
                    case DataClassTreeNodeInfo.FillType.OnLoadFillAllNode:
                        OnLoadFillAllNode(this);
                        break;
                    case DataClassTreeNodeInfo.FillType.OnLoadFillNextNode:
                        OnloadFillNextNode(this);
                        break;
                }
            }
        }

        private void OnLoadFillAllNode(DataClassTreeNode node)
        {
            // Callers always pass this node, so the check on this node's DataWin also guards the
            // node whose list is read.
            if (TagObj.DataWin == null ||TagObj.DataWin.IsExpand)
            {
                List<DataClassTreeNodeInfo> list = node.TagObj.FillNextNode();
                foreach (DataClassTreeNodeInfo info in list)
                {
                    DataClassTreeNode tempNode = new DataClassTreeNode(info);
                    ((DataClassTree)this.TreeView).FillNodeTag(tempNode);
                    // The check comes after FillNodeTag, so it sees the state that FillNodeTag
                    // leaves on the child's controller; rejected children are never added.
                    if (tempNode.TagObj.DataWin == null || tempNode.TagObj.DataWin.IsExpand)
                    {
                        // The child is added to this node before its subtree is built, so the
                        // child's fill reaches the tree view through the child.
                        node.Nodes.Add(tempNode);
                        tempNode.OnLoadFillAllNode(tempNode);
                    }
                }
            }
        }

        /// <summary>
        /// Adds exactly one level, using the same per-child filter as the full fill, with no
        /// recursion.
        /// </summary>
        private void OnloadFillNextNode(DataClassTreeNode node)
        {
            if (TagObj.DataWin == null || TagObj.DataWin.IsExpand )
            {
                List<DataClassTreeNodeInfo> list = node.TagObj.FillNextNode();
                foreach (DataClassTreeNodeInfo info in list)
                {
                    DataClassTreeNode tempNode = new DataClassTreeNode(info);
                    ((DataClassTree)this.TreeView).FillNodeTag(tempNode);
                    if (tempNode.TagObj.DataWin == null || tempNode.TagObj.DataWin.IsExpand)
                    {
                        node.Nodes.Add(tempNode);
                    }
                }
            }
        }

        #endregion

        #region 属性
        /// <summary>
        /// Setting this does not set the controller's Node back to this node, unlike the
        /// constructors.
        /// </summary>
        public AbstractDataTreeCtrl TagObj
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
        #endregion
    }
}
