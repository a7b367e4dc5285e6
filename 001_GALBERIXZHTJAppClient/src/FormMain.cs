/*
 * MDI main window that builds a navigation tree from the navigation table and opens each node's
 * data window as a maximized child. On load it shows user and network status and fills the tree;
 * when first shown with a network connection it offers the update dialogs. A handler on the shared
 * event center selects the to-do node and opens its window. m_NavTable is read once in FillNavTree
 * and consulted by AddNavNode for every node, so it must be loaded before any node is added.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base.Constant;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Event;
using RALVAZA.Windows.Module.ClassTree.Functions;
using GALBERIX.ZHTJ.AppClient.Module;

namespace GALBERIX.ZHTJ.AppClient
{
    /// <summary>
    /// 主窗体：左侧为按浏览项数据生成的导航树，单击导航项在右侧打开对应的数据窗体
    /// </summary>
    public class FormMain : Form
    {
        private DataClassTree tvNav;
        private Splitter splitter1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblUser;
        private ToolStripStatusLabel lblNet;

        /// <summary>
        /// 浏览项数据
        /// </summary>
        private DataTable m_NavTable = null;

        /// <summary>
        /// 待办箱：已接收到的需要我填报的任务(导航编号 37)
        /// </summary>
        private const string TODO_BIZNAVID = "37";

        public FormMain()
        {
            InitializeComponent();
            // The static event keeps a reference to this form; FormMain_Disposed removes the same
            // handler, which matches because delegates compare by target and method.
            CommonEventCenter.OnEventToToolBarChanged += new CommonEventHandler(CommonEventCenter_OnEventToToolBarChanged);
        }

        #region 导航树
        /// <summary>
        /// 读取浏览项数据，按顶级浏览项的节点配置生成导航树
        /// </summary>
        public void FillNavTree()
        {
            Database db = null;
            try
            {
                string strErrMsg;
                // The connection is disposed in finally even when reading fails or a node throws.
                db = WinConnectionPool.getInstance();
                m_NavTable = NavUtility.getECABizNavigation(db, out strErrMsg);
                if (m_NavTable == null)
                {
                    MessageBox.Show(strErrMsg, "导航", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                tvNav.Nodes.Clear();
                // Top-level entries are rows whose PBizNavID is -1, taken in SortNum order; each
                // gets its own tree controller that loads that entry's node structure.
                foreach (DataRow dr in m_NavTable.Select("PBizNavID=-1", "SortNum"))
                {
                    GTCommDataTreeCtrl ctrl = new GTCommDataTreeCtrl();
                    ctrl.FillTree(int.Parse(dr["BizNavID"].ToString()), true);
                    // An entry whose controller produced no node info is skipped rather than added
                    // empty.
                    if (ctrl.info != null)
                        AddNavNode(tvNav.Nodes, ctrl.info);
                }
                tvNav.ExpandAll();
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// 加入一个浏览项及其下级(只加入启用的、用户可用的浏览项；如 OutLookBarNav，没有权限记录即不可用)，
        /// 下级先是由数据表填充的节点(如查询、报表)，再是下级浏览项
        /// </summary>
        private void AddNavNode(TreeNodeCollection nodes, DataClassTreeNodeInfo info)
        {
            // A node with no navigation row or without USEABLE permission is dropped with its
            // whole subtree, because children are only visited after the node is added.
            DataRow[] rows = m_NavTable.Select("BizNavID=" + info.ID.ToString());
            if (rows.Length == 0 || !PermissionUtility.getModulePermission(LoginUser.CreateInstance(), rows[0]["BizNav_GUID"].ToString(), EPermissionType.USEABLE))
                return;
            DataClassTreeNode node = new DataClassTreeNode(info);
            node.Tag = new TreeNodeInfo(rows[0], info.ID.ToString());
            tvNav.AddNode(nodes, node);
            foreach (DataClassTreeNodeInfo child in info.ChildInfo)
                AddNavNode(node.Nodes, child);
        }

        private void tvNav_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            DataClassTreeNode node = e.Node as DataClassTreeNode;
            // The message appears only when the node names a window class but OpenDataWindow still
            // returns null.
            if (node != null && node.TagObj != null && !string.IsNullOrEmpty(node.TagObj.info.DataWinName) && OpenDataWindow(node) == null)
                MessageBox.Show("“" + node.Text + "”的功能窗体(" + node.TagObj.info.DataWinName + ")尚未加入本程序。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 按节点的数据窗体类名打开窗体(由 AssemblyTool 查找类型，窗体带上节点与节点控制对象)，已打开的只激活
        /// </summary>
        /// <returns>打开的窗体，未能打开时为 null</returns>
        public AbstractDataWindow OpenDataWindow(DataClassTreeNode node)
        {
            AbstractDataTreeCtrl ctrl = node.TagObj;
            if (ctrl == null || string.IsNullOrEmpty(ctrl.info.DataWinName))
                return null;
            // A window the user closed is disposed, so the stale reference is cleared and
            // FillNodeTag is asked to build a fresh one; if DataWin is still null afterwards,
            // nothing opens.
            if (ctrl.DataWin != null && ctrl.DataWin.IsDisposed)
                ctrl.DataWin = null;
            if (ctrl.DataWin == null)
                tvNav.FillNodeTag(node);
            AbstractDataWindow win = ctrl.DataWin;
            if (win == null)
                return null;
            // Only a newly created window is attached and maximized; an existing child keeps its
            // current state and is just shown and brought forward.
            if (win.MdiParent == null)
            {
                win.MdiParent = this;
                win.WindowState = FormWindowState.Maximized;
            }
            win.Show();
            win.Activate();
            return win;
        }
        #endregion

        #region 数据更新
        /// <summary>
        /// 网络连通时提示从服务器获取更新(任务、催办消息)
        /// </summary>
        private void FormMain_Shown(object sender, EventArgs e)
        {
            // Offline sessions skip the update prompt entirely.
            if (!LoginUser.CreateInstance().NetConnect)
                return;
            OptionForm frmOption = new OptionForm();
            if (frmOption.ShowDialog(this) == DialogResult.OK)
            {
                // The update form runs the operation type the user chose in the option dialog.
                FormDataUpdate frmDataUpdate = new FormDataUpdate(frmOption.m_OPType);
                frmDataUpdate.ShowDialog(this);
                frmDataUpdate.Dispose();
            }
            frmOption.Dispose();
        }

        /// <summary>
        /// 数据更新完成后转到待办箱
        /// </summary>
        private void CommonEventCenter_OnEventToToolBarChanged(object sender, CommonEventArgs e)
        {
            // Find matches node Name at any depth, so this works only if the to-do node's Name is
            // "37"; when the node is absent, such as after permission filtering, the handler does
            // nothing.
            TreeNode[] nodes = tvNav.Nodes.Find(TODO_BIZNAVID, true);
            if (nodes.Length == 0)
                return;
            tvNav.SelectedNode = nodes[0];
            OpenDataWindow((DataClassTreeNode)nodes[0]);
        }

        private void FormMain_Disposed(object sender, EventArgs e)
        {
            CommonEventCenter.OnEventToToolBarChanged -= new CommonEventHandler(CommonEventCenter_OnEventToToolBarChanged);
        }
        #endregion

        private void FormMain_Load(object sender, EventArgs e)
        {
            WinUser user = LoginUser.CreateInstance();
            lblUser.Text = "当前用户：" + user.UserShowName;
            lblNet.Text = user.NetConnect ? "网络已连接" : "网络未连接，使用本地数据库";
            // The tree is built on Load, before Shown can start an update that raises the event
            // handled above.
            FillNavTree();
        }

        private void InitializeComponent()
        {
            this.tvNav = new DataClassTree();
            this.splitter1 = new Splitter();
            this.statusStrip1 = new StatusStrip();
            this.lblUser = new ToolStripStatusLabel();
            this.lblNet = new ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            this.tvNav.Dock = DockStyle.Left;
            this.tvNav.HideSelection = false;
            this.tvNav.Name = "tvNav";
            this.tvNav.Width = 220;
            this.tvNav.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.tvNav_NodeMouseClick);
            this.splitter1.Dock = DockStyle.Left;
            this.splitter1.Name = "splitter1";
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.lblUser, this.lblNet });
            this.statusStrip1.Name = "statusStrip1";
            this.lblNet.Spring = true;
            this.lblNet.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ClientSize = new System.Drawing.Size(1024, 700);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.tvNav);
            this.Controls.Add(this.statusStrip1);
            this.IsMdiContainer = true;
            this.Name = "FormMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "国土资源信息化建设情况统计网络直报系统";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.FormMain_Load);
            this.Shown += new EventHandler(this.FormMain_Shown);
            this.Disposed += new EventHandler(this.FormMain_Disposed);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
