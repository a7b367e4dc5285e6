using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Event;
using RALVAZA.Windows.Module.ClassTree.Functions;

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

        public FormMain()
        {
            InitializeComponent();
        }

        #region 导航树
        /// <summary>
        /// 读取浏览项数据，生成导航树
        /// </summary>
        public void FillNavTree()
        {
            Database db = null;
            try
            {
                string strErrMsg;
                db = WinConnectionPool.getInstance();
                m_NavTable = NavUtility.getECABizNavigation(db, out strErrMsg);
                if (m_NavTable == null)
                {
                    MessageBox.Show(strErrMsg, "导航", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                tvNav.Nodes.Clear();
                AddNavNodes(tvNav.Nodes, "-1");
                tvNav.ExpandAll();
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// 加入上级编号为 strPID 的浏览项
        /// </summary>
        private void AddNavNodes(TreeNodeCollection nodes, string strPID)
        {
            foreach (DataRow dr in m_NavTable.Select("PBizNavID=" + strPID, "SortNum"))
            {
                NavDataTreeCtrl ctrl = new NavDataTreeCtrl();
                ctrl.info = CreateNodeInfo(dr);
                DataClassTreeNode node = new DataClassTreeNode(ctrl);
                node.Text = ctrl.info.Lable;
                node.Name = ctrl.info.ID.ToString();
                node.Tag = new TreeNodeInfo(dr, ctrl.info.ID.ToString());
                nodes.Add(node);
                AddNavNodes(node.Nodes, dr["BizNavID"].ToString());
            }
        }

        /// <summary>
        /// 由浏览项数据行生成节点信息：编号、名称、数据窗体类名与功能按钮
        /// </summary>
        private DataClassTreeNodeInfo CreateNodeInfo(DataRow dr)
        {
            DataClassTreeNodeInfo info = new DataClassTreeNodeInfo();
            info.ID = int.Parse(dr["BizNavID"].ToString());
            info.BizNavID = info.ID;
            info.Lable = dr["NavName"].ToString();
            info.DataWinName = dr["Page"].ToString();
            info.OrderNr = dr["SortNum"] == DBNull.Value ? 0 : int.Parse(dr["SortNum"].ToString());
            //功能按钮：名称|标签 以逗号分隔
            string strControls = m_NavTable.Columns.Contains("Controls") && dr["Controls"] != DBNull.Value ? dr["Controls"].ToString() : "";
            int i = 0;
            foreach (string strControl in strControls.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = strControl.Split('|');
                ControlInfo ci = new ControlInfo();
                ci.ID = ++i;
                ci.OrderNr = i;
                ci.LableName = parts[0].Trim();
                ci.Lable = parts.Length > 1 ? parts[1] : parts[0].Trim();
                info.DataInfo.Controls.Add(ci);
            }
            return info;
        }

        private void tvNav_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            DataClassTreeNode node = e.Node as DataClassTreeNode;
            if (node != null)
                OpenDataWindow(node);
        }

        /// <summary>
        /// 按节点的数据窗体类名打开窗体，已打开的只激活
        /// </summary>
        /// <returns>打开的窗体，未能打开时为 null</returns>
        public AbstractDataWindow OpenDataWindow(DataClassTreeNode node)
        {
            AbstractDataTreeCtrl ctrl = node.TagObj;
            if (ctrl == null || ctrl.info.DataWinName == "")
                return null;
            if (ctrl.DataWin != null && !ctrl.DataWin.IsDisposed)
            {
                ctrl.DataWin.Activate();
                return ctrl.DataWin;
            }
            Type type = AssemblyTool.AssemblyType(ctrl.info.DataWinName);
            if (type == null || !typeof(AbstractDataWindow).IsAssignableFrom(type))
            {
                MessageBox.Show("“" + node.Text + "”的功能窗体(" + ctrl.info.DataWinName + ")尚未加入本程序。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            AbstractDataWindow win = (AbstractDataWindow)Activator.CreateInstance(type);
            win.m_TreeNode = node;
            win.OwnerDataCtrl = ctrl;
            ctrl.DataWin = win;
            win.MdiParent = this;
            win.WindowState = FormWindowState.Maximized;
            win.Show();
            return win;
        }
        #endregion

        private void FormMain_Load(object sender, EventArgs e)
        {
            WinUser user = LoginUser.CreateInstance();
            lblUser.Text = "当前用户：" + user.UserShowName;
            lblNet.Text = user.NetConnect ? "网络已连接" : "网络未连接，使用本地数据库";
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
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// 导航项的节点控制类：导航项的下级已由主窗体按浏览项数据加入
    /// </summary>
    public class NavDataTreeCtrl : AbstractDataTreeCtrl
    {
        public override List<DataClassTreeNodeInfo> FillNextNode()
        {
            return new List<DataClassTreeNodeInfo>();
        }
    }
}
