/*
 * Drives a task-export window: it builds a single-select organisation tree rooted at the logged-in
 * user's organisation and a task tree of task classes with their published tasks. It then turns
 * the radio-button choices into an EDataOperaType and hands the checked tasks to FormDataUpdate,
 * either to write a local .dat file or to send them to the network server. Load must run first,
 * because it binds OrgTree and TaskTree to the designer tree views and fills both trees, and every
 * later handler reads those fields. Online export first writes a system message into the local
 * database for each task. A separate upload button pushes the stored reminder messages of the
 * user's organisation to the server.
 */
#region 命名空间引用
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Controller;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ;
using RALVAZA.Windows.Module.ClassTree.Functions;


#endregion

namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
    /// <summary>
    /// Export window hosted as a data window: toolbar functions arrive through
    /// OnFunControlClickEvent, and both trees keep their source rows in node Tags so that export
    /// validation can read task and organisation columns straight from the checked nodes.
    /// </summary>
    public class TaskExport : RALVAZA.Windows.DataTree.AbstractDataWindow
    {
        #region 组件声明

        private ToolStrip toolStrip1;
        private ToolStripButton btnConfirm;
        private ToolStripButton btnClose;
        private System.ComponentModel.IContainer components = null;
        private ImageList imageList1;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog openFileDialog1;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar ProgressBar1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel lblwarn;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private Panel pnlConfig;
        private Label label2;
        private TextBox txtConfigPath;
        private Button btnBlowser;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        private TreeView treeView2;
        private TreeView treeView1;
        private Panel pnlExpType;
        protected RadioButton cbxOffLine;
        protected RadioButton cbxOnline;
        private Panel panel2;
        protected RadioButton cbxExpAllData;
        protected RadioButton cbxExpTaskInfo;
        private GroupBox gbxDataType;
        private GroupBox gbxSelectType;
        private GroupBox gbxExpType;
        private Panel pnlTaskType;
        protected RadioButton cbxExpSelectTasks;
        protected RadioButton cbxExpByConf;
        private ToolTip toolTip1;
        private Panel panel3;
        private Button btnSortedTask;
        private Button btnAllTask;
        private Panel panel4;

        /// <summary>
        /// Navigation class id of the tree node this window was opened from. It stays "-1" when
        /// that node or its TreeNodeInfo is missing, which takes the default branch in Load and
        /// skips the restrictions at the end of RadionBtnCheckChanged.
        /// </summary>
        private string m_BizNavClassID = "-1";
        #endregion

        #region 构造函数

        /// <summary>
        /// Both data sets exist from construction onward, so the fields are non-null before the
        /// MakeTree overloads replace them with query results during Load.
        /// </summary>
        public TaskExport()
        {
            InitializeComponent();
            m_OrgTreeDS = new DataSet();
            m_TaskDS = new DataSet();
        }

        #endregion
        #region 方法

        /// <summary>
        /// 处理功能按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            // The base handler runs first; the switch below only adds this window's own actions on
            // top of it.
            base.OnFunControlClickEvent(sender, e);

            // The sender must be a ToolStripButton; a control of any other type makes this cast
            // throw InvalidCastException.
            ToolStripButton t = (ToolStripButton)sender;


            // Names are compared after upper-casing, so a button named "Conform" also reaches
            // btnConfirm_Click. Any name other than the three cases does nothing beyond the base
            // handler.
            switch (t.Name.ToUpper())
            {
                case "CONFORM":
                    btnConfirm_Click(sender, e);
                    break;
                case "CLOSE":
                    btnClose_Click(sender, e);
                    break;
                case "BTNUPLOADMSG":
                    btnUploadMsg_Click(sender, e);
                    break;
            }
        }
        #region 树窗体加载时的初始化
        /// <summary>
        /// 树窗体加载时的初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskExport_Load(object sender, EventArgs e)
        {
            // OrgTree and TaskTree are aliases of the designer trees, and all tree building and
            // export code goes through them, so this must happen before CreatOrganizeTree and
            // CreatTaskTree.
            OrgTree = treeView2;

            TaskTree = treeView1;

            // Node image indexes double as node kinds. Class nodes use 0 and 1, task nodes 2, and
            // organisation nodes 3, and later handlers test ImageIndex to tell them apart.
            this.OrgTree.ImageList = this.imageList1;

            this.TaskTree.ImageList = this.imageList1;

            // The navigation id is read only when the opening node carries a TreeNodeInfo tag; any
            // other tag type leaves the "-1" default in place.
            if (this.m_TreeNode != null &&
                this.m_TreeNode.Tag != null)
            {
                TreeNodeInfo lngClassNodeInfo =
                    this.m_TreeNode.Tag as TreeNodeInfo;

                if (lngClassNodeInfo != null)
                    this.m_BizNavClassID =
                        lngClassNodeInfo.BizNavClassID;
            }
            //如果是任务下达，需要将信息上显示至网络服务器
            ToolStripButton tsbBtnUploadMsg = this.FindButtonByName("BTNUPLOADMSG") as ToolStripButton;
            // Both buttons are looked up by name and may be absent, hence the null checks before
            // each use.
            if (tsbBtnUploadMsg != null) tsbBtnUploadMsg.ToolTipText = "上传您发送的任务催办消息至网络服务器";

            ToolStripButton tsbbtnConform = this.FindButtonByName("CONFORM") as ToolStripButton;

            if (tsbbtnConform != null) tsbbtnConform.Text = "确定";

            // For the two navigation ids "50" and "52", task-data export is disabled and the
            // upload button hidden. Every other id, including "27" and the "-1" default, keeps the
            // designer state.
            switch (m_BizNavClassID)
            {
                case "50"://任务下达
                case "52"://任务下达       
                    // Disabling does not uncheck the radio. The designer leaves cbxExpAllData
                    // checked, so task data stays the selected kind until the user picks task
                    // definition.
                    this.cbxExpAllData.Enabled = false;

                    if (tsbBtnUploadMsg != null) tsbBtnUploadMsg.Visible = false;
                    break;
                case "27":
                    break;
                default:
                    break;
            }

            // The client type is fixed to LocalDB here, so AddNode_File wraps its date literal in
            // # signs and the check just below always disables config-file selection.
            this.m_ClientType = ClientType.LocalDB;

            // With m_Check false, OrgTree_BeforeCheck runs its exclusive-check walk on the next
            // user click.
            m_Check = false;
            // CreatOrganizeTree attaches BeforeCheck only after it pre-checks the user's own
            // organisation, so that first check skips the clearing walk and leaves m_OrgCheckNode
            // null.
            CreatOrganizeTree();
            
            // The task tree is built after the radios have their designer state, because CheckNode
            // reads cbxExpTaskInfo to decide whether to pre-check tasks.
            CreatTaskTree();
            //如果用户连网显示网络数据和配置数据，否则只显示配置数据
            if (m_ClientType == ClientType.LocalDB)
            {
                // Because m_ClientType was just set to LocalDB, this branch always runs:
                // config-file selection is locked and manual task selection is forced on.
                this.cbxExpByConf.Enabled = false;

                this.cbxExpSelectTasks.Checked = true;
            }
           
            // The config panel moves into the slot at (202, 10). It stays hidden until
            // cbxExpByConf is chosen in RadionBtnCheckChanged.
            this.pnlConfig.Location =new System.Drawing.Point(202, 10);
            // The designer position of gbxExpType is saved before it moves, so
            // cbxMoreOption_CheckedChanged can put it back when more options are shown.
            defaultLocation = this.gbxExpType.Location;
            // These four steps set the collapsed "fewer options" layout: two option groups are
            // hidden, the export-way box takes the select-type slot, and the organisation tree is
            // locked on the user's own node.
            gbxDataType.Visible = false;
            gbxSelectType.Visible = false;
            gbxExpType.Location = gbxSelectType.Location;
            OrgTree.Enabled = false;
        }
        /// <summary>
        /// 机构树生成
        /// </summary>
        private void CreatOrganizeTree()
        {
            WinUser aUser = LoginUser.CreateInstance();
            // The organisation tree starts at the user's own organisation rather than at the top
            // of Sys_OrganClass, with checkboxes enabled.
            MakeTree(ref this.OrgTree, "Sys_OrganClass", true, true, "OrganClassID", aUser.OrganID.ToString());
            // Pre-checks the node whose OrganClassID equals the user's organisation. The guard
            // avoids Nodes[0] on an empty tree.
            if(OrgTree.Nodes.Count >0)CheckSelfOrg(OrgTree.Nodes[0]);
            // The handler is attached after the pre-check, so that initial check neither clears
            // other nodes nor sets m_OrgCheckNode.
            OrgTree.BeforeCheck += new TreeViewCancelEventHandler(OrgTree_BeforeCheck);
        }
        /// <summary>
        /// 任务树生成
        /// </summary>
        private void CreatTaskTree()
        {
            // Uses the filtered overload: only tasks with TaskStatusNum 2 and an EndDate of today
            // or later, with exportable tasks pre-checked. The empty relation value is passed
            // through without being read for filtering.
            MakeTree(ref TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");

        }

        #region 递归获取选择了的树节点

        /// <summary>
        /// 递归获取选择了的树节点
        /// </summary>
        /// <param name="nd">根节点下任意层次的树节点</param>
        /// <param name="ValueArray">返回树节点的数据源行</param>
        private void GetSelectedNode(TreeNode nd, ref ArrayList ValueArray)
        {
            // Pre-order walk: a checked node's Tag is added before those of its descendants.
            // Callers cast the entries to DataRow, so every checked node must carry its source
            // row.
            if (nd.Checked)
                ValueArray.Add(nd.Tag);

            if (nd.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in nd.Nodes)
                {
                    GetSelectedNode(childNode, ref ValueArray);
                }
            }

        }
        #endregion

        #region 树格式主要是一个选中一个节点的树格式

        /// <summary>
        /// 树格式主要是一个选中一个节点的树格式
        /// </summary>
        /// <param name="td"></param>
        /// <param name="tdCur"></param>

        private void CheckTreeNode(TreeNode td, TreeNode tdCur)
        {
            // Unchecks every node in the subtree except tdCur. tdCur's own state is left to the
            // check event still in progress, so afterwards at most tdCur ends up checked.
            if (td != tdCur)
            {
                // Setting Checked raises BeforeCheck again for this node. OrgTree_BeforeCheck
                // ignores that call because m_Check is true while this walk runs.
                td.Checked = false;
            }

            if (td.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in td.Nodes)
                {
                    CheckTreeNode(childNode, tdCur);
                }
            }
        }
        #endregion

        /// <summary>
        /// 任务树复选框勾选后事件,分类节点不能被勾选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // ImageIndex 0 marks a class node, and class nodes may not stay checked. Unchecking
            // raises AfterCheck once more, which then sees Checked false and stops.
            if (e.Node.ImageIndex == 0 && e.Node.Checked) e.Node.Checked = false;
        }
        /// <summary>
        /// 任务选中后事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskTree_AfterSelected(object sender, TreeViewEventArgs e)
        {

            //展开选中的Task下的File节点
            e.Node.Expand();
            // The summary is built from the task row stored in the node's Tag.
            TreeNode nd = e.Node;

            lblwarn.Text = "";
            // Only task nodes (ImageIndex 2) with a DataRow tag get a summary; selecting a class
            // node just leaves the status text cleared.
            if (nd != null && nd.Tag != null && nd.ImageIndex == 2)
            {
                DataRow dr = nd.Tag as DataRow;
                if (dr != null)
                {
                    string CreateTime = "";
                    string EndDate = "";
                    string validate = "";
                    string Memo = "";
                    // Dates go through their string form before parsing, so the conversion follows
                    // the current culture's date format.
                    if (dr["CreatDatetime"] != null && dr["CreatDatetime"] != DBNull.Value)
                    {
                        CreateTime = Convert.ToDateTime(dr["CreatDatetime"].ToString()).ToString("yyyy-MM-dd");
                    }

                    if (dr["EndDate"] != null && dr["EndDate"] != DBNull.Value)
                    {
                        // For example, an EndDate of yesterday yields the expired text, while an
                        // EndDate of today equals DateTime.Today and counts as valid.
                        DateTime dtEndDate = Convert.ToDateTime(dr["EndDate"].ToString());
                        // A task counts as expired once EndDate is before today.
                        if(dtEndDate <DateTime.Today )validate="已超出有效期";
                        else validate ="有效期内";
                        // Only the date part is shown; any time in EndDate is dropped by the
                        // yyyy-MM-dd format.
                        EndDate = dtEndDate.ToString("yyyy-MM-dd");
                    }

                    // A DBNull memo turns into an empty string through ToString, and the blank
                    // check below then replaces it with the placeholder.
                    if (dr["Memo"] != null) Memo = dr["Memo"].ToString();

                    if (Memo.Trim() == "")
                    {
                        Memo = "无";
                    }
                    // When CreatDatetime or EndDate is null, the matching text and the validity
                    // text stay empty in this line while the rest still shows.
                    lblwarn.Text = string.Format("创建者:{0};   有效期:{1} 至 {2}; {3} ; 任务备注: {4}", dr["Creator"].ToString(), CreateTime, EndDate, validate, Memo);
                }
            }
        }

        #region 节点添加方法(任务树的节点添加)

        /// <summary>
        /// 节点添加方法(任务树的节点添加)
        /// </summary>
        /// <param name="node"></param>
        /// <param name="ds"></param>
        /// <param name="parentID"></param>
        /// <param name="ClassName"></param>
        /// <param name="deep"></param>
        /// <param name="strKey"></param>
        /// <param name="strRaltionTableName"></param>
        /// <param name="strRelationField"></param>
        /// <param name="strRelationValue"></param>
        /// <param name="strShowField"></param>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField)
        {
            // Class rows come from the whole class table already loaded in MakeTree; this method
            // only filters it in memory, one level per call.
            DataTable dt = ds.Tables[0];

            // Selects the children of parentID one level deeper. For deep 1 and parentID 7 the
            // filter is "ClassDeep=2 and Class1ID=7", so the class table needs one ClassNID column
            // per level. parentID goes in without quotes and must be numeric.
            DataRow[] drs= dt.Select("ClassDeep=" + (deep + 1) + " and Class" + deep + "ID=" + parentID);
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();
                // The caller's column is used for this level only; deeper levels always read
                // "ClassName".
                nd.Text = dr[ClassName].ToString();

                // Keeping the row in Tag lets later code read any class column without another
                // query.
                nd.Tag = dr;
                nd.ImageIndex = 0;
                nd.SelectedImageIndex = 1;
                node.Nodes.Add(nd);

                // Subclasses are added before this class's own tasks, so under each class node the
                // subclasses come first and the tasks follow them.
                AddNode(nd, ds, dr[m_strKey].ToString(), "ClassName", deep + 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // The class key serves both as the parent id for recursion and as the value the
                // task query filters on.
                AddNode_File(nd, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // Each surviving class node is expanded as it is built, so the filtered tree opens
                // fully.
                nd.Expand();

                // Pruning happens after the children are built, so it works bottom-up. A class
                // whose only subclass held no valid task loses that subclass first and is then
                // removed itself.
                if (nd.Nodes.Count == 0) nd.Remove(); //不包含任务的节点直接移除,例如每天填报日期节点
            }
        }
        #endregion

        #region 节点添加方法4(任务树的节点添加方法，包含所有任务记录不判断任务的有效性)

        /// <summary>
        /// 节点添加方法4(任务树的节点添加方法，包含所有任务记录不判断任务的有效性)
        /// </summary>
        /// <param name="node"></param>
        /// <param name="ds"></param>
        /// <param name="parentID"></param>
        /// <param name="ClassName"></param>
        /// <param name="deep"></param>
        /// <param name="strKey"></param>
        /// <param name="strRaltionTableName"></param>
        /// <param name="strRelationField"></param>
        /// <param name="strRelationValue"></param>
        /// <param name="strShowField"></param>
        private void AddNode4(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField)
        {
            // Same walk as AddNode, but tasks come from AddNode_File2, which has no date filter
            // and no pre-check, and the nodes are left collapsed.
            DataTable dt = ds.Tables[0];

            DataRow[] drs = dt.Select("ClassDeep=" + (deep + 1) + " and Class" + deep + "ID=" + parentID);
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();
                nd.Text = dr[ClassName].ToString();

                nd.Tag = dr;
                nd.ImageIndex = 0;
                nd.SelectedImageIndex = 1;
                node.Nodes.Add(nd);

                AddNode4(nd, ds, dr[m_strKey].ToString(), "ClassName", deep + 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                AddNode_File2(nd, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // The same bottom-up pruning as AddNode, so only classes holding at least one
                // published task remain.
                if (nd.Nodes.Count == 0) nd.Remove(); //不包含任务的节点直接移除,例如每天填报日期节点
            }
        }
        #endregion

        #region 添加任务树和添加任务树节点的方法相近2个

        /// <summary>
        /// 添加任务树和添加任务树节点的方法2个
        /// </summary>
        /// <param name="node">树节点的名称,具体的节点名可以加载修改</param>
        /// <param name="SubTableName">子表的名称,如tbTaskbaseInfo</param>
        /// <param name="RelationField">与子表的关联字段名,如TaskClassID</param>
        /// <param name="RelationFieldValue">子表名的值,如某个TaskClassID,以此树节点下只显示这个TaskClassID下面的项目</param>
        /// <param name="strShowField">树节点的值,具体的节点值可以加载修改</param>
        private void AddNode_File(TreeNode node, string SubTableName, string RelationField, string RelationFieldValue, string strShowField)
        {
            // Lists the tasks of one class that have TaskStatusNum 2 and an EndDate on or after
            // today. All values are formatted straight into the SQL text.
            string ptnSQL = "select * from {0} where ({1}={2}) and (TaskStatusNum = 2) and (EndDate >= {3})";

            // Only the date is used, so tasks ending today are still included by the >=
            // comparison.
            string sdbDate = System.DateTime.Now.ToString("yyyy-MM-dd");

            // The date literal is delimited by quotes for Remote and by # signs otherwise; since
            // Load sets LocalDB, the # form is the one built here.
            if (m_ClientType == ClientType.Remote)
                sdbDate = "'" + sdbDate + "'";
            else
                sdbDate = "#" + sdbDate + "#";

            //SQl语句说明: 加载有效期内的任务为前提
            ptnSQL = string.Format(ptnSQL, SubTableName, RelationField, RelationFieldValue, sdbDate);

            // The same connection is passed to CheckNode for every task row of this class.
            Database db = WinConnectionPool.getInstance();
            DataSet ds = db.ExecuteDataset(ptnSQL);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                TreeNode nd = new TreeNode();

                nd.Text = dr[strShowField].ToString();

                nd.Tag = dr;

                // Index 2 marks a task node, the kind that TaskTree_AfterSelected,
                // CheckExportable_task and the class-node rule in TaskTree_AfterCheck rely on.
                nd.ImageIndex = 2;
                nd.SelectedImageIndex = 2;

                node.Nodes.Add(nd);
                //检查该任务是否是待接收的
                //aTreeNode  当前工作任务任务节点
                //TaskInfoID 任务ID
                CheckNode(ref db, ref nd, dr["TaskInfoID"].ToString());


            }
        }
        /// <summary>
        /// 添加任务树和添加任务树节点的方法相近2个
        /// 不验证任务的有效性
        /// </summary>
        /// <param name="node"></param>
        /// <param name="SubTableName"></param>
        /// <param name="RelationField"></param>
        /// <param name="RelationFieldValue"></param>
        /// <param name="strShowField"></param>
        private void AddNode_File2(TreeNode node, string SubTableName, string RelationField, string RelationFieldValue, string strShowField)
        {
            // Same query as AddNode_File without the EndDate condition, so expired tasks appear
            // too, and no task is pre-checked.
            string ptnSQL = "select * from {0} where ({1}={2}) and (TaskStatusNum = 2) ";

            ptnSQL = string.Format(ptnSQL, SubTableName, RelationField, RelationFieldValue);

            Database db = WinConnectionPool.getInstance();
            DataSet ds = db.ExecuteDataset(ptnSQL);

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                TreeNode nd = new TreeNode();

                nd.Text = dr[strShowField].ToString();

                nd.Tag = dr;

                nd.ImageIndex = 2;
                nd.SelectedImageIndex = 2;

                node.Nodes.Add(nd);

            }
        }

        #endregion

        #region MakeTree方法(添加树和添加树节点的方法相近2个)

        /// <summary>
        /// MakeTree方法(添加树和添加树节点的方法相近2个)
        /// </summary>
        /// <param name="treeView1">树节点的名称,具体的节点名可以加载修改</param>
        /// <param name="strTableName">树数据源的名称,如tbTaskclass</param>
        ///<param name="strRaltionTableName"> 子表的名称，如tbTaskbaseInfo</param>
        /// <param name="strRelationField">与子表的关联字段名,如TaskClassID</param>
        /// <param name="strRelationValue">子表名的值,如某个TaskClassID,以此树节点下只显示这个TaskClassID下面的项目</param>
        /// <param name="strShowField">树节点的值,具体的节点值可以加载修改</param>
        /// <param name="bHasCheck"></param>
        /// <param name="bSingleCheck"></param>
        /// <param name="m_strKey"></param>
        private void MakeTree(ref TreeView treeView1, string strTableName, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField, bool bHasCheck, bool bSingleCheck, string m_strKey)
        {
            // Rebuilding clears every node, so any checks the user made in the task tree are lost.
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();
            string strSQL = "select * from " + strTableName;

            // The whole class table is loaded once and kept in m_TaskDS; AddNode then only filters
            // it in memory for each level.
            m_TaskDS = db.ExecuteDataset(strSQL);

            // Level-1 classes form the roots of the tree.
            DataRow[] drs= m_TaskDS.Tables[0].Select("ClassDeep=1");
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();
                nd.Text = dr["ClassName"].ToString();
                nd.Tag = dr;
                nd.ImageIndex = 0;
                nd.SelectedImageIndex = 1;
                treeView1.Nodes.Add(nd);

                AddNode(nd, m_TaskDS, "1", "ClassName", 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // Tasks attached directly to the root class go under it after the subclasses.
                AddNode_File(nd, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // Unlike deeper classes, root nodes are kept even when they hold no task.
                nd.Expand();
            }
            if (bHasCheck)
            {
                // Checkboxes are turned on after the nodes exist, which is the state the check
                // handlers work with.
                treeView1.CheckBoxes = true;
            }

            //根据当前操作用户检查哪些任务是可以导出的
            if (TaskTree.Nodes.Count > 0)
            {

                // The exportable-id lookup uses its own connection, released in finally. A failing
                // query leaves the list empty, and then no task is pre-checked.
                db = null;

                List<string> ExportTaskIDs = new List<string>();

                try
                {
                    db = WinConnectionPool.getInstance();

                    // A task counts as exportable when the user's organisation has an acceptance
                    // row in state 4 or 6, the two states CreateSysMessage words as reported and
                    // returned.
                    strSQL = string.Format(" SELECT TaskInfoID FROM tbTaskOrganInfo WHERE (AcceptStatusNum = {0} OR AcceptStatusNum = {1}) AND (AcceptOrganID = {2})",
                        4, 6,
                        LoginUser.CreateInstance().OrganID);

                    DataSet ds = db.ExecuteDataset(strSQL);

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        ExportTaskIDs.Add(dr["TaskInfoID"].ToString());
                    }

                }
                catch (Exception)
                {
                }
                finally
                {
                    if (db != null) db.Dispose();
                }

                // Only the subtree of the first root node is walked for pre-checking.
                CheckExportable_task(TaskTree.Nodes[0], ExportTaskIDs);
            }

        }
        #endregion

        #region MakeTree方法(添加树和添加树节点的方法相近2个)
        /// <summary>
        /// MakeTree方法(包含所有任务,不判断任务的有效性)
        /// </summary>
        /// <param name="treeView1"></param>
        /// <param name="strTableName"></param>
        /// <param name="strRaltionTableName"></param>
        /// <param name="strRelationField"></param>
        /// <param name="strRelationValue"></param>
        /// <param name="strShowField"></param>
        /// <param name="bHasCheck"></param>
        /// <param name="bSingleCheck"></param>
        /// <param name="m_strKey"></param>
        private void MakeTree2(ref TreeView treeView1, string strTableName, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField, bool bHasCheck, bool bSingleCheck, string m_strKey)
        {
            // Variant behind the All tasks button: expired tasks are included, no task is
            // pre-checked, and class nodes stay collapsed below the roots.
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();
            string strSQL = "select * from " + strTableName;

            // Reloads the class table into m_TaskDS in the same way as the filtered overload.
            m_TaskDS = db.ExecuteDataset(strSQL);

            DataRow[] drs =m_TaskDS.Tables[0].Select("ClassDeep=1");
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();
                nd.Text = dr["ClassName"].ToString();
                nd.Tag = dr;
                nd.ImageIndex = 0;
                nd.SelectedImageIndex = 1;
                treeView1.Nodes.Add(nd);

                AddNode4(nd, m_TaskDS, "1", "ClassName", 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                AddNode_File2(nd, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                nd.Expand();
            }
            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
        }
        #endregion

        #region 机构树节点添加方法与任务树相近。

        /// <summary>
        /// 机构树节点添加方法与任务树相近。
        /// </summary>
        /// <param name="node">父节点</param>
        /// <param name="ds">数据源</param>
        /// <param name="parentID">关联的ID值</param>
        /// <param name="ClassName"></param>
        /// <param name="deep">树的深度值</param>
        /// <param name="m_strKey"></param>
        private void AddNode2(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey)
        {
            // Returns when children already exist, so selecting an organisation again does not add
            // duplicates. Children are filled lazily, one level per selection.
            if (node.Nodes.Count > 0)
                return;

            DataTable dt = ds.Tables[0];

            // Same filter shape as the task tree: for deep 2 and parentID 15 it becomes
            // "ClassDeep=3 and Class2ID=15".
            DataRow[] drs = dt.Select("ClassDeep=" + (deep + 1) + " and Class" + deep + "ID=" + parentID);
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();

                nd.Text = dr[ClassName].ToString();
                nd.Tag = dr;
                // Index 3 marks organisation nodes; they use no open or closed variants.
                nd.ImageIndex = 3;
                nd.SelectedImageIndex = 3;
                node.Nodes.Add(nd);

            }
        }
        #endregion

        #region MakeTree方法(机构树)

        /// <summary>
        /// MakeTree方法(机构树)
        /// </summary>
        /// <param name="treeView1">树节点的名称,具体的节点名可以加载修改</param>
        /// <param name="strTableName">树数据来源表名，如SYS_ORGANCLASS</param>
        /// <param name="bHasCheck">节点是否有复选框

        /// </param>
        /// <param name="bSingleCheck">复选框是否单选</param>
        /// <param name="m_strKey">关键字</param>
        /// <param name="OrgID">机构ID</param>
        private void MakeTree(ref TreeView treeView1, string strTableName, bool bHasCheck, bool bSingleCheck, string m_strKey, string OrgID)
        {
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();

            // Finds the depth of the user's organisation, for example 2, and the next query then
            // loads every row whose Class2ID equals that id: the organisation and all its
            // descendants.
            string strSQL = "select ClassDeep from " + strTableName + " where OrganClassID = " + OrgID;
            string classdeep = db.ExecuteScalar(strSQL).ToString();
            strSQL = string.Format("select * from {0} where Class{1}ID = {2} ", strTableName, classdeep, OrgID);

            // The subtree rows are kept in m_OrgTreeDS so that OrgTree_AfterSelect can add deeper
            // levels later without querying again.
            m_OrgTreeDS = db.ExecuteDataset(strSQL);

            // Only one row has both the user's depth and Class{depth}ID equal to its own id, so
            // the tree normally has a single root: the user's organisation.
            DataRow[] drs = m_OrgTreeDS.Tables[0].Select("ClassDeep=" + classdeep);
            foreach (DataRow dr in drs)
            {
                TreeNode nd = new TreeNode();
                nd.Text = dr["ClassName"].ToString();
                nd.Tag = dr;
                nd.ImageIndex = 3;
                nd.SelectedImageIndex = 3;
                treeView1.Nodes.Add(nd);

                // Only the first level of children is filled now; deeper levels are added when a
                // node is selected.
                AddNode2(nd, m_OrgTreeDS, OrgID, "ClassName", int.Parse(classdeep), m_strKey);

                nd.Expand();
            }
            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
        }
        #endregion


        #endregion

        #region 事件

        #region 机构树节点选中事件
        /// <summary>
        /// 机构树节点选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrgTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode nd = e.Node;
            if (nd != null && nd.Tag != null)
            {
                DataRow dr = nd.Tag as DataRow;
                // Adds the selected node's direct children using its own OrganClassID and
                // ClassDeep. AddNode2's early return makes repeated selection harmless.
                AddNode2(nd, m_OrgTreeDS, dr["OrganClassID"].ToString(), "ClassName", int.Parse(dr["ClassDeep"].ToString()), "OrganClassID");
                nd.Expand();
            }
        }
        #endregion

        #region 机构树复选框勾选前事件
        /// <summary>
        /// 机构树复选框勾选前事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrgTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // m_Check guards against re-entry. CheckTreeNode's own Checked changes raise this
            // event again, and without the flag each of them would start another clearing walk.
            if (!m_Check)
            {
                m_Check = true;
                // Clears every organisation except the one being clicked, which makes the
                // checkboxes behave as a single choice.
                CheckTreeNode(OrgTree.Nodes[0], e.Node);
                // Recorded on every click, including one that unchecks the node, so this holds the
                // last clicked organisation. CreatFileName builds its names from it.
                m_OrgCheckNode = e.Node;
                m_Check = false;
            }
        }

        #endregion


        #endregion

        #region 私有方法
        #region 检查导出信息

        /// <summary>
        /// 检查导出信息
        /// </summary>
        /// <returns>
        /// 存在可导出的任务返回 true,否则返回 false
        /// </returns>
        private bool ExportTaskCheck(ref ArrayList TaskPacks, bool isOnline)
        {
            //检查导出信息
            ArrayList aTasks = new ArrayList();
            // Collects the organisation rows checked in OrgTree; only the first entry is used
            // below.
            ArrayList aClass = new ArrayList();

            // Only the first root of each tree is scanned for checked nodes.
            GetSelectedNode(OrgTree.Nodes[0], ref aClass);

            GetSelectedNode(TaskTree.Nodes[0], ref aTasks);

            if (aClass.Count == 0)
            {
                MessageBox.Show("请选中某个机构!");
                return false;
            }
            if (aTasks.Count == 0)
            {
                MessageBox.Show("请至少选中一个任务!");
                return false;
            }

            string warn = "";

            for (int i = 0; i < aTasks.Count; i++)
            {
                TaskPack aTask = new TaskPack();

                // Every pack gets the first checked organisation; with single-check behaviour
                // there is normally only one.
                aTask.TaskOrgID = (aClass[0] as DataRow)["OrganClassID"].ToString();

                aTask.TaskInfoID = (aTasks[i] as DataRow)["TaskInfoID"].ToString();

                aTask.TaskTitle = (aTasks[i] as DataRow)["Title"].ToString();

                aTask.TaskStatus = (aTasks[i] as DataRow)["TaskStatusNum"].ToString();

                // Expiry is enforced only for online export; offline export keeps every checked
                // task.
                if (isOnline)
                {
                    aTask.EndDate = (aTasks[i] as DataRow)["EndDate"].ToString();

                    //网络模式下,至少保证一个任务在有效期范围之内
                    //过期任务可以至导出本地数据包中
                    if (aTask.EndDate != "")
                    {
                        // An EndDate that fails to parse is not treated as expired, and the task
                        // is kept.
                        try
                        {
                            DateTime dtOverDate = Convert.ToDateTime(aTask.EndDate);
                            // For example, with three checked tasks of which one ended yesterday,
                            // two packs are returned and the message names the third.
                            if (dtOverDate < DateTime.Today)
                            {
                                warn += "\n\t" + (aTasks[i] as DataRow)["Title"].ToString();
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                TaskPacks.Add(aTask);

            }
            if (warn != "")
            {
                // The warning goes both to the log pane and to a message box.
                txtLogs.Text += "您选择的任务\n" + warn + "\n\t已超过有效期,您只能将它导出为本地数据包";
                MessageBox.Show("您选择的任务" + warn + " 已超过有效期,您只能将它导出为本地数据包");
            }
            // Returns false when every checked task was expired; the warning has already been
            // shown at this point.
            if (TaskPacks.Count == 0)
                return false;

            return true;
        }
        #endregion

        #region 获取导出类型
        /// <summary>
        /// Maps three radio pairs to one of six export types: data kind (definition or data),
        /// selection (manual or config file) and destination (server or file). Config-file
        /// selection always targets a file, so the online radio is not read there.
        /// </summary>
        private void getExportType()
        {
            if (cbxExpTaskInfo.Checked)
            {
                if (cbxExpSelectTasks.Checked)
                {
                    if (cbxOnline.Checked)
                    {
                        m_ExportType = EDataOperaType.SelectTask_Class_TaskInfo_Data_2_DB;
                    }
                    else
                    {
                        m_ExportType = EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile;
                    }
                }
                else
                {
                    m_ExportType = EDataOperaType.UserConf_Class_TaskInfo_Data_ToFile;
                }
            }
            else
            {
                if (cbxExpSelectTasks.Checked)
                {
                    if (cbxOnline.Checked)
                    {
                        m_ExportType = EDataOperaType.SelectTask_Class_TaskData_2_DB;
                    }
                    else
                    {
                        m_ExportType = EDataOperaType.SelectTask_Class_TaskData_ToFile;
                    }
                }
                else
                {
                    m_ExportType = EDataOperaType.UserConf_Class_TaskData_ToFile;
                }
            }
        }
        #endregion

        #region 检查用户连接是否合法

        /// <summary>
        /// 检查用户连接是否合法
        /// </summary>
        /// <returns>
        /// 合法          返回 true,
        /// 不合法        返回 false
        /// </returns>
        private bool UserConform()
        {
            // Requires the login's NetConnect flag and then a Yes on the confirmation box; any
            // other answer returns false.
            if (!LoginUser.CreateInstance().NetConnect)
            {
                MessageBox.Show("当前网络连接不可用!请检查internet连接或web服务器连接字符串是否正确");
                return false;
            }

            if (MessageBox.Show("通过网络交互数据可能需要较长时间,您是否继续？", "提示"
            , MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return true;

            return false;
        }
        #endregion

        #region 修改文件名称

        /// <summary>
        /// 修改文件名称
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="Discription"></param>
        /// <returns></returns>
        private string CreatFileName(string oldName, string Discription)
        {
            //检查导出信息
            if (m_OrgCheckNode == null) return "";

            //去除.dat后缀
            if (oldName.ToLower().Contains(".dat"))
            {
                // Strips the extension so that ".dat" is added exactly once at the end.
                oldName = oldName.Replace(".dat", "");
            }

            // The suffix is today's date as yyyyMMdd, with no time part.
            string strDateTime = DateTime.Now.ToString("yyyyMMdd");
            if (oldName.Trim().Length == 0)
            {
                // With an empty name, organisation node "X" and description "_任务定义_", the result
                // is "X_任务定义_" plus the date and ".dat".
                oldName = m_OrgCheckNode.Text + Discription + strDateTime + ".dat";
            }
            else
            {
                // A given name such as "a.dat" becomes "a_X_任务定义_" plus the date and ".dat".
                // m_OrgCheckNode is set only after a user click on an organisation checkbox, so
                // before that the method returns an empty name.
                oldName = oldName + "_" + m_OrgCheckNode.Text + Discription + strDateTime + ".dat";
            }

            return oldName;
        }

        #endregion

        #region 查找当前用户所在的机构
        /// <summary>
        /// 查找当前用户所在的机构
        /// </summary>
        /// <param name="Parent"></param>

        private void CheckSelfOrg(TreeNode Parent)
        {
            // Depth-first search for the user's organisation. Once a node matches, it is checked
            // and its subtree is not searched further.
            string userOrgID = LoginUser.CreateInstance().OrganID.ToString();
            if (Parent.Tag != null && (Parent.Tag as DataRow)["OrganClassID"].ToString() == userOrgID)
            {
                // When this runs after Load, OrgTree_BeforeCheck is attached, so the check also
                // clears every other organisation and records this node in m_OrgCheckNode.
                Parent.Checked = true;
                return;
            }
            foreach (TreeNode nd in Parent.Nodes)
            {
                CheckSelfOrg(nd);
            }
        }
        #endregion

        #region 离线导出数据
        /// <summary>
        /// 离线导出数据
        /// 1.选中任务
        /// 2.导出本地文件
        /// </summary>
        private void ExportOffLine()
        {
            ArrayList ExportData;

            // Both file types built from manual selection share one path; config-file types take
            // the second path.
            switch (m_ExportType)
            {
                case EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile:
                case EDataOperaType.SelectTask_Class_TaskData_ToFile:

                    // The suggested name differs only in its description part, depending on
                    // whether definitions or data are exported.
                    if (m_ExportType == EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile)
                    {
                        saveFileDialog1.FileName = CreatFileName("", "_任务定义_");
                    }
                    if (m_ExportType == EDataOperaType.SelectTask_Class_TaskData_ToFile)
                    {
                        saveFileDialog1.FileName = CreatFileName("", "_任务数据_");
                    }

                    ExportData = new ArrayList();

                    // Validation runs after the suggested name is set and before the save dialog,
                    // so the dialog is not shown when nothing can be exported.
                    if (!ExportTaskCheck(ref ExportData, false)) return;

                    if (saveFileDialog1.ShowDialog() == DialogResult.OK && saveFileDialog1.FileName.Length > 0)
                    {
                        // FormDataUpdate performs the export. Its log lines are copied into this
                        // window's log only when it returns OK.
                        FormDataUpdate d = new FormDataUpdate(m_ExportType);
                        d._LocalFileName = saveFileDialog1.FileName;
                        d._ExportData = ExportData;
                        DialogResult ye = d.ShowDialog();
                        if (ye == DialogResult.OK)
                        {
                            txtLogs.Lines = d.txtLogs.Lines;

                            d.Dispose();
                        }
                    }

                    break;
                case EDataOperaType.UserConf_Class_TaskInfo_Data_ToFile:
                case EDataOperaType.UserConf_Class_TaskData_ToFile:
                    // Config-file mode reads the task choice from the selected file rather than
                    // from the trees, so ExportTaskCheck is not called.
                    if (cbxExpByConf.Checked)
                    {
                        if (txtConfigPath.Text.Trim() == "")
                        {
                            MessageBox.Show("请选择任务导出配置文件!");
                            // Breaking here leaves the method without opening the save dialog.
                            break;
                        }
                        if (saveFileDialog1.ShowDialog() == DialogResult.OK && saveFileDialog1.FileName.Length > 0)
                        {
                            FormDataUpdate d = new FormDataUpdate(m_ExportType);
                            d._LocalFileName = saveFileDialog1.FileName;
                            d._ConfigFileName = txtConfigPath.Text;
                            DialogResult ye = d.ShowDialog();
                            if (ye == DialogResult.OK)
                            {
                                txtLogs.Lines = d.txtLogs.Lines;
                                d.Dispose();
                            }
                        }
                    }
                    break;
            }
        }
        #endregion

        #region 在线导出数据
        /// <summary>
        /// 在线导出数据
        /// </summary>
        private void ExportOnLine()
        {
            //检查导出信息
            ArrayList ExportData = new ArrayList();

            // Online validation drops expired tasks, and the method returns when none remain.
            if (!ExportTaskCheck(ref ExportData, true)) return;

            Database db = null;

            try
            {
                // One connection serves every message. An exception from CreateSysMessage ends the
                // loop, yet the export below still runs.
                db = WinConnectionPool.getInstance();

                foreach (object td in ExportData)
                {
                    TaskPack aTask = td as TaskPack;
                    CreateSysMessage(aTask.TaskInfoID, aTask.TaskTitle, db);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (db != null) db.Dispose();
            }


            // Both online export types reach FormDataUpdate as LogicSet; the chosen m_ExportType
            // is not passed on.
            FormDataUpdate fd = new FormDataUpdate(EDataOperaType.LogicSet);

            fd._ExportData = ExportData;

            DialogResult ye = fd.ShowDialog();

            if (ye == DialogResult.OK)
            {
                txtLogs.Lines = fd.txtLogs.Lines;
                fd.Dispose();
            }
        }
        #endregion

        #region 上传消息

        /// <summary>
        /// 上传消息
        /// </summary>
        /// <param name="msgInfo"></param>
        /// <param name="msgDetailInfo"></param>
        private void UploadMsg(DataSet msgInfo, DataSet msgDetailInfo)
        {
            // Headers go in at index 0 and details at index 1 of the list handed to
            // FormDataUpdate.
            ArrayList ExportData = new ArrayList();

            ExportData.Add(msgInfo);

            ExportData.Add(msgDetailInfo);

            FormDataUpdate fd = new FormDataUpdate(EDataOperaType.UploadMsg);

            fd._ExportData = ExportData;

            DialogResult ye = fd.ShowDialog();

            if (ye == DialogResult.OK)
            {
                txtLogs.Lines = fd.txtLogs.Lines;
                fd.Dispose();
            }
        }
        #endregion

        #region 勾选待接收的任务
        /// <summary>
        /// 勾选待接收的任务
        /// </summary>
        /// <param name="TaskNode">节点对象</param>
        /// <param name="TaskInfoID">任务ID</param>
        private void CheckNode(ref Database db, ref TreeNode TaskNode, string TaskInfoID)
        {
            // Nothing is pre-checked while task definition is selected; only task-data export
            // pre-checks tasks.
            if (db == null || cbxExpTaskInfo.Checked) return;

            DataRow dr = TaskNode.Tag as DataRow;

            // Counts the acceptance rows in state 4 or 6 for this task and the user's
            // organisation.
            string strSql = " SELECT COUNT(TaskOrganID) AS Expr1 FROM tbTaskOrganInfo " +
                 "WHERE (TaskInfoID = {0}) AND  (AcceptStatusNum = {1} OR AcceptStatusNum = {2}) AND (AcceptOrganID = {3})";
            strSql =
                 string.Format(strSql, TaskInfoID, 4, 6,
                LoginUser.CreateInstance().OrganID);

            int iRecordCount = 0;

            try
            {
                // The cast expects COUNT to come back as Int32. A different type or a query error
                // is caught, and the node stays unchecked.
                iRecordCount = (int)db.ExecuteScalar(strSql);

                if (iRecordCount > 0)
                    TaskNode.Checked = true;
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region 生成系统任务消息
        /// <summary>
        /// 生成系统任务消息
        /// </summary>
        /// <param name="TaskInfoID"></param>
        /// <param name="TaskName"></param>
        /// <param name="db"></param>
        /// <returns></returns>
        private void CreateSysMessage(string TaskInfoID, string TaskName, Database db)
        {
            // A null connection writes nothing.
            if (db == null) return;

            string _TaskMsgDetailNum = null;

            // Produces text like "yyyy-MM-dd,9点5分". Hour and minute are not zero-padded, so 09:05
            // appears as 9 and 5.
            string Date = DateTime.Now.Date.ToString("yyyy-MM-dd") + "," +
                DateTime.Now.Hour.ToString() + "点" +
                DateTime.Now.Minute.ToString() + "分";

            string userName = LoginUser.CreateInstance().UserShowName;

            // Joins the organisation class table to get the declaring organisation's name for the
            // message text.
            string stran_1 = " SELECT TBTASKORGANINFO.*,SYS_ORGANCLASS.ClassName as DeclareOrgName FROM tbTaskOrganInfo " +
                " INNER JOIN SYS_ORGANCLASS ON TBTASKORGANINFO.DECLAREORGANID = SYS_ORGANCLASS.ORGANCLASSID " +
                " WHERE (TaskInfoID = {0}) AND (AcceptStatusNum in ({1},{2}) ) AND (AcceptOrganID = {3})";
            stran_1 =
                string.Format(stran_1, TaskInfoID, 4, 6,
                LoginUser.CreateInstance().OrganID);
            DataSet ds1 = new DataSet();

            try
            {
                ds1 = db.ExecuteDataset(stran_1);

                // With no matching acceptance row, no message is written.
                if (ds1.Tables.Count == 0 || ds1.Tables[0].Rows.Count == 0) return;

                string str_zy = "";
                foreach (DataRow dr in ds1.Tables[0].Rows)
                {
                    string msgContent =
                        "系统自动生成消息:\n{0},{1}向您{2}了{3}填报的任务:{4} 的任务数据,\n如果您的待办箱中看不到这条任务,请连接服务器获取最新任务信息";

                    // The query admits only states 4 and 6, so str_zy is set for every row: 4
                    // reads as reported and 6 as returned.
                    switch (int.Parse(dr["ACCEPTSTATUSNUM"].ToString()))
                    {
                        case 4:
                            str_zy = "上报";
                            break;
                        case 6:
                            str_zy = "回退";
                            break;
                    }

                    msgContent = string.Format(msgContent, Date, userName, str_zy,
                         dr["DeclareOrgName"].ToString(), TaskName);

                    // Each row gets its own transaction, so a failure on one row does not undo
                    // messages already committed for earlier rows.
                    db.BeginTran();

                    bool bSendMsg = false;
                    // The detail row is saved first because it produces _TaskMsgDetailNum, which
                    // the header row below references.
                    if (TaskDataManage.SaveTaskMsgDetailInfo(db, msgContent, ref _TaskMsgDetailNum))
                    {
                        // The header links the TaskOrganID, the detail number, the user's
                        // organisation and the row's NextAcceptOrganID. If either save fails, both
                        // are rolled back.
                        if (TaskDataManage.SaveTaskMsgInfo(db, dr["TaskOrganID"].ToString(), _TaskMsgDetailNum,
                               LoginUser.CreateInstance().OrganID.ToString(), dr["NextAcceptOrganID"].ToString()))
                        {
                            bSendMsg = true;
                        }
                    }

                    if (bSendMsg)
                        db.Commit();
                    else
                        db.Rollback();
                }

            }
            catch (Exception ex)
            {
                // Rethrows to ExportOnLine, where the exception ends the message loop.
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// 检查可以导出的任务
        /// </summary>
        /// <param name="root">树的根节点</param>
        /// <param name="ExportTaskIDs">可导出的任务Id</param>
        private void CheckExportable_task(TreeNode root, List<string> ExportTaskIDs)
        {
            // An empty id list ends the walk at once, leaving every node unchecked.
            if (ExportTaskIDs == null || ExportTaskIDs.Count == 0) return;

            // Task nodes are matched and not descended into; every other node is only searched.
            if (root.ImageIndex == 2)
            {

                DataRow dr = root.Tag as DataRow;
                string strTaskInfoID = dr["TaskInfoID"].ToString();


                // An exact string match against the TaskInfoID text decides the pre-check.
                if (ExportTaskIDs.IndexOf(strTaskInfoID) > -1)
                    root.Checked = true;

            }
            else
            {
                foreach (TreeNode childNode in root.Nodes)
                {
                    CheckExportable_task(childNode, ExportTaskIDs);
                }
            }

        }

        #endregion

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // The export type is recomputed from the current radio states on every click.
            getExportType();

            switch (m_ExportType)
            {
                case EDataOperaType.SelectTask_Class_TaskInfo_Data_2_DB:
                case EDataOperaType.SelectTask_Class_TaskData_2_DB:
                    // Server export runs only after the network check and the user's confirmation.
                    if (UserConform())
                        ExportOnLine();
                    break;
                case EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile:
                case EDataOperaType.UserConf_Class_TaskInfo_Data_ToFile:
                case EDataOperaType.SelectTask_Class_TaskData_ToFile:
                case EDataOperaType.UserConf_Class_TaskData_ToFile:
                    ExportOffLine();
                    break;
            }
        }

        private void lblwarn_Click(object sender, EventArgs e)
        {
            // Resets the log only when the progress bar reads full; at any other value, clicking
            // the label does nothing.
            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                ProgressBar1.Value = 0;
                txtLogs.Text = "导出日志 :";
            }
        }

        /// <summary>
        /// Wired to CheckedChanged on the data-type radios and to Click on the selection radios. A
        /// data-type switch raises CheckedChanged on both radios, so this runs twice per switch.
        /// </summary>
        private void RadionBtnCheckChanged(object sender, EventArgs e)
        {
            // Manual selection unlocks both trees and shows the option groups; config-file
            // selection hides them and shows the file picker.
            if (cbxExpSelectTasks.Checked)
            {
                OrgTree.Enabled = true;
                TaskTree.Enabled = true;
                pnlConfig.Visible = false;
                gbxDataType.Visible = true;
                gbxExpType.Visible = true;
                
            }
            else if (cbxExpByConf.Checked)
            {
                OrgTree.Enabled = false;
                TaskTree.Enabled = false;
                pnlConfig.Visible = true;
                gbxDataType.Visible = false;
                gbxExpType.Visible = false;
            }
            // Task data may only be exported for the user's own organisation, so that node is
            // checked again and the tree locked.
            if (cbxExpAllData.Checked && gbxDataType.Visible)
            {
                CheckSelfOrg(OrgTree.Nodes[0]);
                OrgTree.Enabled = false;
            }
            if (m_BizNavClassID == "50" || m_BizNavClassID == "52")
            {
                if (cbxExpTaskInfo.Checked)
                {
                    // For navigation ids "50" and "52", definitions can only go to a file, and the
                    // tree is limited to exportable tasks.
                    cbxOnline.Enabled = false;
                    cbxOffLine.Checked = true;
                    // The rebuild also re-runs CheckNode, whose pre-check depends on
                    // cbxExpTaskInfo, so task checks follow the newly chosen data kind.
                    btnSortedTask_Click(null, new EventArgs());
                    this.btnAllTask.Enabled = false;
                }
                if (cbxExpAllData.Checked)
                {
                    cbxOnline.Enabled = true;
                    btnSortedTask_Click(null, new EventArgs());
                    this.btnAllTask.Enabled = true;
                }
            }
        }

        private void btnBlowser_Click(object sender, EventArgs e)
        {
            // The path is taken only when the dialog returns OK with a non-empty name.
            if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName.Length > 0)
            {
                txtConfigPath.Text = openFileDialog1.FileName;
            }   
        }
        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Disposing the window is how it closes; Dispose(bool) below also releases the
            // designer components.
            Dispose();
        }

        #region 按钮事件

        private void btnAllTask_Click(object sender, EventArgs e)
        {
            // Shows every published task, expired ones included. Expired tasks can then only be
            // exported to a file, because online validation drops them.
            MakeTree2(ref  TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");
        }

        private void btnSortedTask_Click(object sender, EventArgs e)
        {
            // Rebuilds the filtered tree and pre-checks the exportable tasks again.
            MakeTree(ref  TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");
        }

        private void btnClearLogs_Click(object sender, EventArgs e)
        {
            // Resets the progress bar and the log text to its initial heading.
            ProgressBar1.Value = 0;
            txtLogs.Text = "导出日志 :";
        }
        /// <summary>
        /// 上传消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUploadMsg_Click(object sender, EventArgs e)
        {
            // Uploading needs the same network check and confirmation as online export.
            if (!UserConform()) return;

            Database db = null;

            string strSQL = "";

            try
            {
                //发送消息数组
                db = WinConnectionPool.getInstance();

                ArrayList ExportData = new ArrayList();

                DataSet msgInfo = new DataSet();
                DataSet msgDetailInfo = new DataSet();

                // Picks the message headers sent by the user's organisation; an empty result stops
                // with a log line.
                strSQL = string.Format("SELECT DISTINCT tbTaskMsgInfo.* FROM tbTaskMsgInfo where SendManageOrganID = {0}",
                    LoginUser.CreateInstance().OrganID);

                msgInfo = db.ExecuteDataset(strSQL);

                if (msgInfo.Tables.Count == 0 || msgInfo.Tables[0].Rows.Count == 0)
                {
                    txtLogs.Text += "\n\t没有可上传的催办消息!";
                    return;
                }
                string strTaskMsgDetailNum = "";


                // Builds the detail key list: for keys 3 and 8 the loop gives "3,8,", and the
                // trailing comma is cut to "3,8".
                foreach (DataRow dr in msgInfo.Tables[0].Rows)
                {
                    strTaskMsgDetailNum += dr["TaskMsgDetailNum"].ToString() + ",";
                }
                if (strTaskMsgDetailNum == "") strTaskMsgDetailNum = "-1";
                else strTaskMsgDetailNum = strTaskMsgDetailNum.Substring(0, strTaskMsgDetailNum.Length - 1);

                // The keys go unquoted into the IN list, so TaskMsgDetailNum values must be
                // numeric.
                strSQL = string.Format("Select DISTINCT * from tbTaskMsgDetailInfo where TaskMsgDetailNum in ({0})",
                    strTaskMsgDetailNum);

                msgDetailInfo = db.ExecuteDataset(strSQL);

                if (msgDetailInfo.Tables.Count == 0 || msgDetailInfo.Tables[0].Rows.Count == 0)
                {
                    txtLogs.Text += "\n\t没有可上传的催办消息!";
                    return;
                }

                // Only runs when both headers and details exist, matching the two-element list
                // UploadMsg builds.
                UploadMsg(msgInfo, msgDetailInfo);

            }
            catch (Exception ex)
            {
                // Errors are written to the log pane rather than shown in a message box.
                txtLogs.Text += "\n\t" + ex.Message;
            }
            finally
            {
                if (db != null) db.Dispose();
            }
        }
        #endregion

        #endregion
        #region 组件初始化

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only for an explicit dispose, and the base class
            // then disposes the window itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskExport));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnConfirm = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.lblwarn = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cbxMoreOption = new System.Windows.Forms.CheckBox();
            this.gbxExpType = new System.Windows.Forms.GroupBox();
            this.pnlExpType = new System.Windows.Forms.Panel();
            this.cbxOffLine = new System.Windows.Forms.RadioButton();
            this.cbxOnline = new System.Windows.Forms.RadioButton();
            this.gbxDataType = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbxExpAllData = new System.Windows.Forms.RadioButton();
            this.cbxExpTaskInfo = new System.Windows.Forms.RadioButton();
            this.gbxSelectType = new System.Windows.Forms.GroupBox();
            this.pnlTaskType = new System.Windows.Forms.Panel();
            this.cbxExpSelectTasks = new System.Windows.Forms.RadioButton();
            this.cbxExpByConf = new System.Windows.Forms.RadioButton();
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtConfigPath = new System.Windows.Forms.TextBox();
            this.btnBlowser = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.treeView2 = new System.Windows.Forms.TreeView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnSortedTask = new System.Windows.Forms.Button();
            this.btnAllTask = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnClearLogs = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.txtLogs = new System.Windows.Forms.RichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbxExpType.SuspendLayout();
            this.pnlExpType.SuspendLayout();
            this.gbxDataType.SuspendLayout();
            this.panel2.SuspendLayout();
            this.gbxSelectType.SuspendLayout();
            this.pnlTaskType.SuspendLayout();
            this.pnlConfig.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnConfirm,
            this.btnClose});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(881, 40);
            this.toolStrip1.TabIndex = 10;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnConfirm
            // 
            this.btnConfirm.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirm.Image")));
            this.btnConfirm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(44, 37);
            this.btnConfirm.Text = "确  定";
            this.btnConfirm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnClose
            // 
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(44, 37);
            this.btnClose.Text = "关  闭";
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "f_closed2005-05-31.ico");
            this.imageList1.Images.SetKeyName(1, "f_open2005-05-31.ico");
            this.imageList1.Images.SetKeyName(2, "Settings 22002-11-18.ico");
            this.imageList1.Images.SetKeyName(3, "ServerSearch.ico");
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "dat";
            this.saveFileDialog1.Filter = "数据文件|*.dat";
            this.saveFileDialog1.Title = "导出数据另存为";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "xml";
            this.openFileDialog1.Filter = "客户端配置文件(*.dat)|*.dat|所有文件|*.*";
            this.openFileDialog1.SupportMultiDottedExtensions = true;
            this.openFileDialog1.Title = "打开配置文件";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.ProgressBar1,
            this.lblwarn});
            this.statusStrip1.Location = new System.Drawing.Point(0, 501);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(881, 22);
            this.statusStrip1.TabIndex = 18;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(63, 17);
            this.toolStripStatusLabel1.Text = "任务进度 :";
            this.toolStripStatusLabel1.Visible = false;
            // 
            // ProgressBar1
            // 
            this.ProgressBar1.ForeColor = System.Drawing.Color.ForestGreen;
            this.ProgressBar1.Maximum = 450;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(450, 16);
            this.ProgressBar1.Visible = false;
            // 
            // lblwarn
            // 
            this.lblwarn.ForeColor = System.Drawing.Color.Blue;
            this.lblwarn.IsLink = true;
            this.lblwarn.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lblwarn.Name = "lblwarn";
            this.lblwarn.Size = new System.Drawing.Size(0, 17);
            this.lblwarn.Click += new System.EventHandler(this.lblwarn_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(881, 461);
            this.panel1.TabIndex = 19;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.cbxMoreOption);
            this.splitContainer1.Panel1.Controls.Add(this.gbxExpType);
            this.splitContainer1.Panel1.Controls.Add(this.gbxDataType);
            this.splitContainer1.Panel1.Controls.Add(this.gbxSelectType);
            this.splitContainer1.Panel1.Controls.Add(this.pnlConfig);
            this.splitContainer1.Panel1MinSize = 30;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(881, 461);
            this.splitContainer1.SplitterDistance = 112;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 18;
            // 
            // cbxMoreOption
            // 
            this.cbxMoreOption.AutoSize = true;
            this.cbxMoreOption.Location = new System.Drawing.Point(3, 3);
            this.cbxMoreOption.Name = "cbxMoreOption";
            this.cbxMoreOption.Size = new System.Drawing.Size(96, 16);
            this.cbxMoreOption.TabIndex = 32;
            this.cbxMoreOption.Text = "显示更多选项";
            this.cbxMoreOption.UseVisualStyleBackColor = true;
            this.cbxMoreOption.CheckedChanged += new System.EventHandler(this.cbxMoreOption_CheckedChanged);
            // 
            // gbxExpType
            // 
            this.gbxExpType.Controls.Add(this.pnlExpType);
            this.gbxExpType.Location = new System.Drawing.Point(387, 27);
            this.gbxExpType.Name = "gbxExpType";
            this.gbxExpType.Size = new System.Drawing.Size(184, 100);
            this.gbxExpType.TabIndex = 31;
            this.gbxExpType.TabStop = false;
            this.gbxExpType.Text = "数据导出方式";
            // 
            // pnlExpType
            // 
            this.pnlExpType.Controls.Add(this.cbxOffLine);
            this.pnlExpType.Controls.Add(this.cbxOnline);
            this.pnlExpType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExpType.Location = new System.Drawing.Point(3, 17);
            this.pnlExpType.Name = "pnlExpType";
            this.pnlExpType.Size = new System.Drawing.Size(178, 80);
            this.pnlExpType.TabIndex = 23;
            // 
            // cbxOffLine
            // 
            this.cbxOffLine.AutoSize = true;
            this.cbxOffLine.Location = new System.Drawing.Point(23, 44);
            this.cbxOffLine.Name = "cbxOffLine";
            this.cbxOffLine.Size = new System.Drawing.Size(107, 16);
            this.cbxOffLine.TabIndex = 25;
            this.cbxOffLine.Text = "导出为本地文件";
            this.toolTip1.SetToolTip(this.cbxOffLine, "将导出的数据保存为本地文件");
            this.cbxOffLine.UseVisualStyleBackColor = true;
            // 
            // cbxOnline
            // 
            this.cbxOnline.AutoSize = true;
            this.cbxOnline.Checked = true;
            this.cbxOnline.Location = new System.Drawing.Point(23, 18);
            this.cbxOnline.Name = "cbxOnline";
            this.cbxOnline.Size = new System.Drawing.Size(119, 16);
            this.cbxOnline.TabIndex = 26;
            this.cbxOnline.TabStop = true;
            this.cbxOnline.Text = "发送到网络服务器";
            this.toolTip1.SetToolTip(this.cbxOnline, "通过网络将导出的数据传输到服务器上\r\n");
            this.cbxOnline.UseVisualStyleBackColor = true;
            // 
            // gbxDataType
            // 
            this.gbxDataType.Controls.Add(this.panel2);
            this.gbxDataType.Location = new System.Drawing.Point(207, 27);
            this.gbxDataType.Name = "gbxDataType";
            this.gbxDataType.Size = new System.Drawing.Size(174, 100);
            this.gbxDataType.TabIndex = 30;
            this.gbxDataType.TabStop = false;
            this.gbxDataType.Text = "导出数据类型";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cbxExpAllData);
            this.panel2.Controls.Add(this.cbxExpTaskInfo);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 17);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(168, 80);
            this.panel2.TabIndex = 24;
            // 
            // cbxExpAllData
            // 
            this.cbxExpAllData.AutoSize = true;
            this.cbxExpAllData.Checked = true;
            this.cbxExpAllData.Location = new System.Drawing.Point(23, 44);
            this.cbxExpAllData.Name = "cbxExpAllData";
            this.cbxExpAllData.Size = new System.Drawing.Size(71, 16);
            this.cbxExpAllData.TabIndex = 25;
            this.cbxExpAllData.TabStop = true;
            this.cbxExpAllData.Text = "任务数据";
            this.toolTip1.SetToolTip(this.cbxExpAllData, "导出某次任务的填报数据\r\n您只能导出本单位的数据");
            this.cbxExpAllData.UseVisualStyleBackColor = true;
            this.cbxExpAllData.CheckedChanged += new System.EventHandler(this.RadionBtnCheckChanged);
            // 
            // cbxExpTaskInfo
            // 
            this.cbxExpTaskInfo.AutoSize = true;
            this.cbxExpTaskInfo.Location = new System.Drawing.Point(23, 18);
            this.cbxExpTaskInfo.Name = "cbxExpTaskInfo";
            this.cbxExpTaskInfo.Size = new System.Drawing.Size(71, 16);
            this.cbxExpTaskInfo.TabIndex = 26;
            this.cbxExpTaskInfo.Text = "任务定义";
            this.toolTip1.SetToolTip(this.cbxExpTaskInfo, "仅仅导出某次任务的定义信息");
            this.cbxExpTaskInfo.UseVisualStyleBackColor = true;
            this.cbxExpTaskInfo.CheckedChanged += new System.EventHandler(this.RadionBtnCheckChanged);
            // 
            // gbxSelectType
            // 
            this.gbxSelectType.Controls.Add(this.pnlTaskType);
            this.gbxSelectType.Location = new System.Drawing.Point(27, 21);
            this.gbxSelectType.Name = "gbxSelectType";
            this.gbxSelectType.Size = new System.Drawing.Size(174, 100);
            this.gbxSelectType.TabIndex = 29;
            this.gbxSelectType.TabStop = false;
            this.gbxSelectType.Text = "任务选择方式";
            // 
            // pnlTaskType
            // 
            this.pnlTaskType.Controls.Add(this.cbxExpSelectTasks);
            this.pnlTaskType.Controls.Add(this.cbxExpByConf);
            this.pnlTaskType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTaskType.Location = new System.Drawing.Point(3, 17);
            this.pnlTaskType.Name = "pnlTaskType";
            this.pnlTaskType.Size = new System.Drawing.Size(168, 80);
            this.pnlTaskType.TabIndex = 28;
            // 
            // cbxExpSelectTasks
            // 
            this.cbxExpSelectTasks.AutoSize = true;
            this.cbxExpSelectTasks.Checked = true;
            this.cbxExpSelectTasks.Location = new System.Drawing.Point(22, 18);
            this.cbxExpSelectTasks.Name = "cbxExpSelectTasks";
            this.cbxExpSelectTasks.Size = new System.Drawing.Size(95, 16);
            this.cbxExpSelectTasks.TabIndex = 27;
            this.cbxExpSelectTasks.TabStop = true;
            this.cbxExpSelectTasks.Text = "手工选定任务";
            this.toolTip1.SetToolTip(this.cbxExpSelectTasks, "请选择某个机构及任务列表中一个或多个任务");
            this.cbxExpSelectTasks.UseVisualStyleBackColor = true;
            this.cbxExpSelectTasks.Click += new System.EventHandler(this.RadionBtnCheckChanged);
            // 
            // cbxExpByConf
            // 
            this.cbxExpByConf.AutoSize = true;
            this.cbxExpByConf.Location = new System.Drawing.Point(22, 44);
            this.cbxExpByConf.Name = "cbxExpByConf";
            this.cbxExpByConf.Size = new System.Drawing.Size(131, 16);
            this.cbxExpByConf.TabIndex = 24;
            this.cbxExpByConf.Text = "客户端配置文件选定";
            this.toolTip1.SetToolTip(this.cbxExpByConf, "通过选择某个客户端的配置文件来导出数据");
            this.cbxExpByConf.UseVisualStyleBackColor = true;
            this.cbxExpByConf.Click += new System.EventHandler(this.RadionBtnCheckChanged);
            // 
            // pnlConfig
            // 
            this.pnlConfig.Controls.Add(this.label2);
            this.pnlConfig.Controls.Add(this.txtConfigPath);
            this.pnlConfig.Controls.Add(this.btnBlowser);
            this.pnlConfig.Location = new System.Drawing.Point(596, 24);
            this.pnlConfig.Name = "pnlConfig";
            this.pnlConfig.Size = new System.Drawing.Size(317, 63);
            this.pnlConfig.TabIndex = 22;
            this.pnlConfig.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Green;
            this.label2.Location = new System.Drawing.Point(3, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "选择配置文件";
            // 
            // txtConfigPath
            // 
            this.txtConfigPath.Enabled = false;
            this.txtConfigPath.Location = new System.Drawing.Point(40, 34);
            this.txtConfigPath.Name = "txtConfigPath";
            this.txtConfigPath.Size = new System.Drawing.Size(274, 21);
            this.txtConfigPath.TabIndex = 20;
            // 
            // btnBlowser
            // 
            this.btnBlowser.Location = new System.Drawing.Point(3, 32);
            this.btnBlowser.Name = "btnBlowser";
            this.btnBlowser.Size = new System.Drawing.Size(31, 23);
            this.btnBlowser.TabIndex = 21;
            this.btnBlowser.Text = "...";
            this.btnBlowser.UseVisualStyleBackColor = true;
            this.btnBlowser.Click += new System.EventHandler(this.btnBlowser_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel6);
            this.splitContainer2.Panel2.Controls.Add(this.panel5);
            this.splitContainer2.Size = new System.Drawing.Size(879, 337);
            this.splitContainer2.SplitterDistance = 631;
            this.splitContainer2.SplitterWidth = 8;
            this.splitContainer2.TabIndex = 2;
            // 
            // splitContainer3
            // 
            this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.treeView2);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.panel4);
            this.splitContainer3.Panel2.Controls.Add(this.panel3);
            this.splitContainer3.Size = new System.Drawing.Size(631, 337);
            this.splitContainer3.SplitterDistance = 306;
            this.splitContainer3.SplitterWidth = 6;
            this.splitContainer3.TabIndex = 0;
            // 
            // treeView2
            // 
            this.treeView2.BackColor = System.Drawing.SystemColors.Window;
            this.treeView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView2.Location = new System.Drawing.Point(0, 0);
            this.treeView2.Name = "treeView2";
            this.treeView2.Size = new System.Drawing.Size(302, 333);
            this.treeView2.TabIndex = 4;
            this.treeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OrgTree_AfterSelect);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.treeView1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(315, 297);
            this.panel4.TabIndex = 5;
            // 
            // treeView1
            // 
            this.treeView1.BackColor = System.Drawing.SystemColors.Window;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(315, 297);
            this.treeView1.TabIndex = 3;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TaskTree_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TaskTree_AfterSelected);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnSortedTask);
            this.panel3.Controls.Add(this.btnAllTask);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 297);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(315, 36);
            this.panel3.TabIndex = 4;
            // 
            // btnSortedTask
            // 
            this.btnSortedTask.Location = new System.Drawing.Point(94, 10);
            this.btnSortedTask.Name = "btnSortedTask";
            this.btnSortedTask.Size = new System.Drawing.Size(75, 23);
            this.btnSortedTask.TabIndex = 1;
            this.btnSortedTask.Text = "可导出任务";
            this.toolTip1.SetToolTip(this.btnSortedTask, "所有可导出的任务");
            this.btnSortedTask.UseVisualStyleBackColor = true;
            this.btnSortedTask.Click += new System.EventHandler(this.btnSortedTask_Click);
            // 
            // btnAllTask
            // 
            this.btnAllTask.Location = new System.Drawing.Point(13, 10);
            this.btnAllTask.Name = "btnAllTask";
            this.btnAllTask.Size = new System.Drawing.Size(75, 23);
            this.btnAllTask.TabIndex = 0;
            this.btnAllTask.Text = "所有任务";
            this.toolTip1.SetToolTip(this.btnAllTask, "所有已发布的任务,包括超过了有效期的任务,过期的任务只能通过离线的方式导出");
            this.btnAllTask.UseVisualStyleBackColor = true;
            this.btnAllTask.Click += new System.EventHandler(this.btnAllTask_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnClearLogs);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 297);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(236, 36);
            this.panel6.TabIndex = 5;
            // 
            // btnClearLogs
            // 
            this.btnClearLogs.Location = new System.Drawing.Point(12, 8);
            this.btnClearLogs.Name = "btnClearLogs";
            this.btnClearLogs.Size = new System.Drawing.Size(66, 23);
            this.btnClearLogs.TabIndex = 0;
            this.btnClearLogs.Text = "清除日志";
            this.btnClearLogs.UseVisualStyleBackColor = true;
            this.btnClearLogs.Click += new System.EventHandler(this.btnClearLogs_Click);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.txtLogs);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(236, 333);
            this.panel5.TabIndex = 1;
            // 
            // txtLogs
            // 
            this.txtLogs.BackColor = System.Drawing.SystemColors.WindowText;
            this.txtLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogs.ForeColor = System.Drawing.Color.Lime;
            this.txtLogs.Location = new System.Drawing.Point(0, 0);
            this.txtLogs.Name = "txtLogs";
            this.txtLogs.ReadOnly = true;
            this.txtLogs.Size = new System.Drawing.Size(236, 333);
            this.txtLogs.TabIndex = 0;
            this.txtLogs.Text = "导出日志 : ";
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.BackColor = System.Drawing.SystemColors.ControlText;
            this.toolTip1.ForeColor = System.Drawing.Color.Lime;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "提示";
            // 
            // TaskExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(881, 523);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TaskExport";
            this.Text = "任务导出";
            this.Load += new System.EventHandler(this.TaskExport_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.gbxExpType.ResumeLayout(false);
            this.pnlExpType.ResumeLayout(false);
            this.pnlExpType.PerformLayout();
            this.gbxDataType.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gbxSelectType.ResumeLayout(false);
            this.pnlTaskType.ResumeLayout(false);
            this.pnlTaskType.PerformLayout();
            this.pnlConfig.ResumeLayout(false);
            this.pnlConfig.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Shared log pane; FormDataUpdate's log lines are copied into it after each successful
        /// export or upload.
        /// </summary>
        protected RichTextBox txtLogs;
        private Panel panel6;
        private Panel panel5;
        protected Button btnClearLogs;
        private CheckBox cbxMoreOption;
        /// <summary>
        /// Alias of treeView2, assigned in Load.
        /// </summary>
        private TreeView OrgTree;
        /// <summary>
        /// Alias of treeView1, assigned in Load.
        /// </summary>
        private TreeView TaskTree;
        /// <summary>
        /// 用来辨别是否人为操作树状框
        /// </summary>
        private bool m_Check;
        /// <summary>
        /// 机构树数据源
        /// </summary>
        private DataSet m_OrgTreeDS;
        /// <summary>
        /// 任务树数据源
        /// </summary>
        private DataSet m_TaskDS;
        /// <summary>
        /// 机构树选中的节点
        /// </summary>
        private TreeNode m_OrgCheckNode;

        /// <summary>
        /// 客户端的数据类型，如Sqlite数据库，Access数据库，xml数据库等
        /// </summary>
        protected ClientType m_ClientType;
        /// <summary>
        /// 默认位置--gbxExpType的默认位置
        /// </summary>
        private Point defaultLocation;
        /// <summary>
        /// 数据操作类型--当前数据导出类型
        /// </summary>
        private EDataOperaType m_ExportType;



        #endregion

        /// <summary>
        /// Switches between the collapsed and full option layouts that Load prepared.
        /// </summary>
        private void cbxMoreOption_CheckedChanged(object sender, EventArgs e)
        {
            if (!cbxMoreOption.Checked)
            {
                this.gbxDataType.Visible = false;
                this.gbxSelectType.Visible = false;
                // In the collapsed layout the export-way box takes the slot of the hidden
                // selection box.
                this.gbxExpType.Location = this.gbxSelectType.Location;
                this.OrgTree.Enabled = false;
            }
            else
            {
                this.gbxDataType.Visible = true;
                this.gbxSelectType.Visible = true;
                // Restores the position saved in Load and re-enables the organisation tree,
                // whichever data type is chosen.
                this.gbxExpType.Location = this.defaultLocation;
                this.OrgTree.Enabled = true;
            }
        }
    }
}
