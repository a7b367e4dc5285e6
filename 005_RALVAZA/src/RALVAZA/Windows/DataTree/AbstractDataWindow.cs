/*
 * Base form for data windows opened from the navigation tree. When it loads, it builds toolbar
 * buttons from its owner control's configured list, ordered by OrderNr and filtered by the login
 * user's permission. Every click goes through an optional confirmation to the virtual
 * OnFunControlClickEvent, which subclasses override. OwnerDataCtrl and FunControlsParent must both
 * be set before the form first loads, or no buttons are built. RefreshTree reloads navigation
 * nodes by ID and then follows their synchronized navigations.
 */
using System;
using System.Windows.Forms;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 数据窗体基类：由导航树打开，按节点配置在功能工具栏上生成按钮，
    /// 按钮单击统一交给 OnFunControlClickEvent，子类按按钮名分派
    /// </summary>
    public class AbstractDataWindow : Form
    {
        #region 内部成员
        /// <summary>
        /// 打开本窗体的树节点
        /// </summary>
        public TreeNode m_TreeNode = null;
        private AbstractDataTreeCtrl m_OwnerDataCtrl = null;
        private ToolStrip m_FunControlsParent = null;
        private bool m_IsExpand = true;
        private bool m_FunControlsCreated = false;
        #endregion

        public AbstractDataWindow()
        {
        }

        #region 属性
        /// <summary>
        /// 打开本窗体的节点控制对象
        /// </summary>
        public AbstractDataTreeCtrl OwnerDataCtrl
        {
            get { return m_OwnerDataCtrl; }
            set { m_OwnerDataCtrl = value; }
        }

        /// <summary>
        /// 功能按钮所在的工具栏
        /// </summary>
        public ToolStrip FunControlsParent
        {
            get { return m_FunControlsParent; }
            set { m_FunControlsParent = value; }
        }

        /// <summary>
        /// 导航树中本窗体对应的节点是否展开下级
        /// </summary>
        public bool IsExpand
        {
            get { return m_IsExpand; }
            set { m_IsExpand = value; }
        }
        #endregion

        #region 功能按钮
        /// <summary>
        /// 功能按钮单击事件，子类按按钮名处理
        /// </summary>
        public virtual void OnFunControlClickEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 按节点配置的控件信息在工具栏上生成功能按钮(只生成一次)；登录用户不可用的按钮
        /// (权限编号为节点权限编号后接按钮编号，与权限管理中业务树节点的编号相同)不生成
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Buttons are created before base.OnLoad raises the Load event, so Load handlers
            // already find them on the toolbar.
            CreateFunControls();
            base.OnLoad(e);
        }

        private void CreateFunControls()
        {
            if (m_FunControlsCreated || m_FunControlsParent == null || m_OwnerDataCtrl == null || m_OwnerDataCtrl.info == null)
                return;
            m_FunControlsCreated = true;
            // The configured list is copied before sorting, so the configuration keeps its own
            // order. List.Sort is not stable, so buttons with equal OrderNr may come out in either
            // order.
            System.Collections.Generic.List<ControlInfo> controls = new System.Collections.Generic.List<ControlInfo>(m_OwnerDataCtrl.info.DataInfo.Controls);
            controls.Sort(delegate(ControlInfo a, ControlInfo b) { return a.OrderNr.CompareTo(b.OrderNr); });
            foreach (ControlInfo info in controls)
            {
                // The permission ID is the node's PermID followed by the button ID; for example,
                // 12103 and 5 give 121035. A button the user cannot use is skipped, not disabled.
                if (!PermissionUtility.getBizTypePermission(LoginUser.CreateInstance(), TreePerm.GetControlID(m_OwnerDataCtrl.info.PermID, info.ID).ToString(), EPermissionType.USEABLE))
                    continue;
                // A group start adds a separator only when the toolbar already has items, so the
                // strip never begins with one.
                if (info.IsBeginGroup && m_FunControlsParent.Items.Count > 0)
                    m_FunControlsParent.Items.Add(new ToolStripSeparator());
                ToolStripButton btn = new ToolStripButton(info.Lable);
                btn.Name = info.LableName;
                // Message serves both as the tooltip and as the confirmation text shown on click.
                // An empty Message falls back to the label for the tooltip.
                btn.ToolTipText = info.Message == "" ? info.Lable : info.Message;
                btn.Tag = info;
                btn.Click += new EventHandler(FunControl_Click);
                m_FunControlsParent.Items.Add(btn);
            }
        }

        private void FunControl_Click(object sender, EventArgs e)
        {
            ControlInfo info = ((ToolStripItem)sender).Tag as ControlInfo;
            // 有提示信息的按钮先确认
            if (info != null && info.Message != "" &&
                MessageBox.Show(info.Message, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Subclasses get the clicked button as sender and tell buttons apart by its Name,
            // which is the configured LableName.
            OnFunControlClickEvent(sender, e);
        }

        /// <summary>
        /// 按名称(不区分大小写)查找工具栏上的按钮，找不到时返回 null
        /// </summary>
        public ToolStripItem FindButtonByName(string name)
        {
            if (m_FunControlsParent == null)
                return null;
            // Find with searchAllChildren set to false looks only at top-level items. When names
            // repeat, the first match is returned.
            ToolStripItem[] items = m_FunControlsParent.Items.Find(name, false);
            return items.Length > 0 ? items[0] : null;
        }

        /// <summary>
        /// 把按钮插入工具栏的指定位置(超出时加到末尾)
        /// </summary>
        public void AddButton2ToolStrip(ToolStripButton button, int index)
        {
            if (m_FunControlsParent == null)
                return;
            // An index equal to Count appends through Insert. A negative or larger index appends
            // instead of throwing.
            if (index < 0 || index > m_FunControlsParent.Items.Count)
                m_FunControlsParent.Items.Add(button);
            else
                m_FunControlsParent.Items.Insert(index, button);
        }
        #endregion

        #region 树
        /// <summary>
        /// 重新加载导航树中编号为 iBizNavID 的节点(及与它同步的导航)的下级
        /// </summary>
        public virtual void RefreshTree(int iBizNavID)
        {
            TreeView tv = null;
            if (m_TreeNode != null)
                tv = m_TreeNode.TreeView;
            else if (m_OwnerDataCtrl != null && m_OwnerDataCtrl.Node != null)
                tv = m_OwnerDataCtrl.Node.TreeView;
            if (tv == null)
                return;
            // DataClassTreeNode 的 Name 是节点 ID
            foreach (TreeNode node in tv.Nodes.Find(iBizNavID.ToString(), true))
            {
                DataClassTreeNode dn = node as DataClassTreeNode;
                if (dn == null || dn.TagObj == null)
                    continue;
                // The expansion state is saved before the children are cleared and refilled. Only
                // a node that was collapsed is collapsed again.
                bool expanded = dn.IsExpanded;
                dn.Nodes.Clear();
                dn.OnLoadFillTree();
                // When the load-time filler yields no children, the click-time filler is tried so
                // the node is not left empty.
                if (dn.Nodes.Count == 0)
                    dn.AfterClickFillTree();
                if (!expanded)
                    dn.Collapse();
                // 与本导航同步的导航一并重新加载
                foreach (int id in dn.TagObj.info.SynchronizationNavID)
                    RefreshTree(id);
            }
        }
        #endregion
    }
}
