/*
 * Data window that manages a grouping table alongside a link table. LoadTree reads both tables and
 * rebuilds the group tree from ClassDeep and the ClassNID ancestor columns. Selecting a group
 * stores its node in the inherited m_TreeNode, which SelectedClassID reads and ShowFiles uses to
 * filter the link rows in the grid. The group and link buttons write through NodeManage or direct
 * SQL and then call LoadTree, which restores the selection by group key.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.ClassTree.Functions;

namespace RALVAZA.Windows.Module.ClassTree
{
    /// <summary>
    /// 分类树数据窗体基类：左边是分类表的树(分组)，右边是所选分组下的关联记录(文件)。
    /// 分类表为 OwnerDataCtrl.info.TableName(主键 PrimaryKey、名称 LableNameField，
    /// 带 ClassDeep、Class1ID…Class6ID、SortNum 列)；关联表为 info.DataInfo.TableName，
    /// 以 info.ForeignKey 指向分组，第一列为关联表主键，其余一列为所关联记录的主键
    /// </summary>
    public class FormRoot : AbstractDataWindow
    {
        #region 控件
        protected ToolStrip toolStrip1;
        protected ToolStripButton tsbtnAddGroup;
        protected ToolStripButton tsbtnEditGroup;
        protected ToolStripButton tsbtnDeleteGroup;
        protected ToolStripButton tsbtnAddFile;
        protected ToolStripButton tsbtnDeleteFile;
        protected SplitContainer splitContainer1;
        protected TreeView tvClass;
        protected DataGridView dgvFile;
        #endregion

        #region 内部成员
        /// <summary>
        /// Holds the link targets set through SelectedSubViewPKValue for AddRelationRecord to
        /// consume. A null value is replaced by an empty list.
        /// </summary>
        private ArrayList m_SelectedSubViewPKValue = new ArrayList();
        /// <summary>
        /// Cached copies of the group and link tables, replaced on each LoadTree. The
        /// duplicate-name, child and filter checks read these copies, not the database.
        /// </summary>
        private DataTable m_ClassTable = null;
        private DataTable m_FileTable = null;
        #endregion

        public FormRoot()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning toolStrip1 to FunControlsParent makes the base class append the configured
        /// buttons after these fixed ones when the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.tsbtnAddGroup = new ToolStripButton("新建分组");
            this.tsbtnEditGroup = new ToolStripButton("重命名分组");
            this.tsbtnDeleteGroup = new ToolStripButton("删除分组");
            this.tsbtnAddFile = new ToolStripButton("增加");
            this.tsbtnDeleteFile = new ToolStripButton("删除");
            this.splitContainer1 = new SplitContainer();
            this.tvClass = new TreeView();
            this.dgvFile = new DataGridView();
            this.SuspendLayout();
            this.tsbtnAddGroup.Name = "tsbtnAddGroup";
            this.tsbtnEditGroup.Name = "tsbtnEditGroup";
            this.tsbtnDeleteGroup.Name = "tsbtnDeleteGroup";
            this.tsbtnAddFile.Name = "tsbtnAddFile";
            this.tsbtnDeleteFile.Name = "tsbtnDeleteFile";
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tsbtnAddGroup, this.tsbtnEditGroup, this.tsbtnDeleteGroup, new ToolStripSeparator(), this.tsbtnAddFile, this.tsbtnDeleteFile });
            this.tsbtnAddGroup.Click += new EventHandler(this.tsbtnAddGroup_Click);
            this.tsbtnEditGroup.Click += new EventHandler(this.tsbtnEditGroup_Click);
            this.tsbtnDeleteGroup.Click += new EventHandler(this.tsbtnDeleteGroup_Click);
            this.tsbtnDeleteFile.Click += new EventHandler(this.tsbtnDeleteFile_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(600, 336);
            this.splitContainer1.FixedPanel = FixedPanel.Panel1;
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.Panel1.Controls.Add(this.tvClass);
            this.splitContainer1.Panel2.Controls.Add(this.dgvFile);
            this.tvClass.Dock = DockStyle.Fill;
            this.tvClass.HideSelection = false;
            this.tvClass.AfterSelect += new TreeViewEventHandler(this.tvClass_AfterSelect);
            this.dgvFile.Dock = DockStyle.Fill;
            this.dgvFile.AllowUserToAddRows = false;
            this.dgvFile.ReadOnly = true;
            this.dgvFile.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvFile.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // 
            // FormRoot
            // 
            this.ClientSize = new Size(600, 361);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Load += new EventHandler(this.FormRoot_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region 配置
        private DataClassTreeNodeInfo Info
        {
            // Null when no owner control is set, and the handlers return early in that case.
            get { return OwnerDataCtrl == null ? null : OwnerDataCtrl.info; }
        }

        /// <summary>
        /// 关联表的主键列(第一列)与所关联记录的主键列(除主键与外键外的一列)
        /// </summary>
        private void GetFileFields(out string strPKField, out string strSubField)
        {
            // For example, columns ID, GroupID and DocID with ForeignKey "groupid" give ID as the
            // key and DocID as the linked key. The foreign key match ignores case, and with no
            // other column the linked key is "".
            strPKField = m_FileTable.Columns[0].ColumnName;
            strSubField = "";
            foreach (DataColumn col in m_FileTable.Columns)
            {
                if (col.Ordinal != 0 && string.Compare(col.ColumnName, Info.ForeignKey, true) != 0)
                {
                    strSubField = col.ColumnName;
                    break;
                }
            }
        }

        /// <summary>
        /// 所选分组的编号，未选时为 ""
        /// </summary>
        private string SelectedClassID
        {
            get
            {
                TreeNodeInfo tni = m_TreeNode == null ? null : m_TreeNode.Tag as TreeNodeInfo;
                // Empty when nothing is selected or the selected node has no row, which the
                // handlers treat as no group.
                return tni == null || tni.NodeRow == null ? "" : tni.NodeRow[Info.PrimaryKey].ToString();
            }
        }
        #endregion

        #region 树
        private void FormRoot_Load(object sender, EventArgs e)
        {
            LoadTree();
        }

        /// <summary>
        /// 由分类表重建分组树，保持原来所选的分组
        /// </summary>
        protected void LoadTree()
        {
            if (Info == null || Info.TableName == "")
                return;
            // m_TreeNode starts as the navigation node that opened the window, and its row may
            // belong to another table. The column check keeps that row's key from being taken as a
            // group key.
            string strOldID = m_TreeNode != null && m_TreeNode.Tag is TreeNodeInfo && ((TreeNodeInfo)m_TreeNode.Tag).NodeRow != null
                && ((TreeNodeInfo)m_TreeNode.Tag).NodeRow.Table.Columns.Contains(Info.PrimaryKey)
                ? ((TreeNodeInfo)m_TreeNode.Tag).NodeRow[Info.PrimaryKey].ToString() : "";
            Database db = WinConnectionPool.getInstance();
            try
            {
                m_ClassTable = db.ExecuteDataset("select * from " + Info.TableName + " order by ClassDeep,SortNum").Tables[0];
                if (Info.DataInfo != null && Info.DataInfo.TableName != "")
                    m_FileTable = db.ExecuteDataset("select * from " + Info.DataInfo.TableName).Tables[0];
            }
            finally
            {
                db.Dispose();
            }
            tvClass.BeginUpdate();
            tvClass.Nodes.Clear();
            // minDeep starts at 1 and drops only if some row has a smaller ClassDeep. Rows at that
            // depth become the roots.
            int minDeep = 1;
            foreach (DataRow dr in m_ClassTable.Rows)
                minDeep = Math.Min(minDeep, Convert.ToInt32(dr["ClassDeep"]));
            foreach (DataRow dr in m_ClassTable.Select("ClassDeep=" + minDeep.ToString(), "SortNum"))
            {
                tvClass.Nodes.Add(CreateNode(dr, minDeep));
            }
            // Every level is expanded after each rebuild, so earlier expand or collapse choices
            // are lost.
            tvClass.ExpandAll();
            tvClass.EndUpdate();
            // Nodes are named by primary key, so Find locates the old group wherever it now sits.
            // Otherwise the first root is chosen. Setting SelectedNode raises AfterSelect, which
            // updates m_TreeNode and the grid.
            TreeNode[] found = strOldID == "" ? new TreeNode[0] : tvClass.Nodes.Find(strOldID, true);
            if (found.Length > 0)
                tvClass.SelectedNode = found[0];
            else if (tvClass.Nodes.Count > 0)
                tvClass.SelectedNode = tvClass.Nodes[0];
            else
                m_TreeNode = null;
        }

        private TreeNode CreateNode(DataRow dr, int deep)
        {
            TreeNode node = new TreeNode(dr[Info.LableNameField].ToString());
            node.Name = dr[Info.PrimaryKey].ToString();
            node.Tag = new TreeNodeInfo(dr, Info.ID.ToString());
            // A row's children are the rows one level deeper whose Class{deep}ID holds its key.
            // For example, key 7 at depth 1 gives "ClassDeep=2 and Class1ID=7".
            string filter = string.Format("ClassDeep={0} and Class{1}ID={2}", deep + 1, deep, dr[Info.PrimaryKey]);
            foreach (DataRow child in m_ClassTable.Select(filter, "SortNum"))
                node.Nodes.Add(CreateNode(child, deep + 1));
            return node;
        }

        private void tvClass_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The selected group replaces the inherited m_TreeNode, so every later action works on
            // it.
            m_TreeNode = e.Node;
            ShowFiles();
        }

        /// <summary>
        /// 显示所选分组下的关联记录
        /// </summary>
        private void ShowFiles()
        {
            if (m_FileTable == null)
                return;
            DataView dv = new DataView(m_FileTable);
            // "1=0" matches no rows, which empties the grid when nothing is selected.
            dv.RowFilter = SelectedClassID == "" ? "1=0" : string.Format("{0}={1}", Info.ForeignKey, SelectedClassID);
            dgvFile.DataSource = dv;
        }
        #endregion

        #region 分组
        /// <summary>
        /// 检查分组名是否重名，重名时提示并返回 false
        /// </summary>
        protected virtual bool CheckRepeat(string TableName, string ClassNameField, string ClassName)
        {
            // The base version ignores TableName and m_TreeNode and compares the exact text
            // against every cached group at any level.
            foreach (DataRow dr in m_ClassTable.Rows)
            {
                if (dr[ClassNameField].ToString() == ClassName)
                {
                    MessageBox.Show("该分组已经存在，请换别的分组名称！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 所选分组下是否还有子分组或关联记录
        /// </summary>
        public bool CheckChild()
        {
            if (m_TreeNode == null)
                return false;
            if (m_TreeNode.Nodes.Count > 0)
                return true;
            // Subgroups in the tree are checked first, then the cached link rows for the selected
            // group key.
            return m_FileTable != null && m_FileTable.Select(string.Format("{0}={1}", Info.ForeignKey, SelectedClassID)).Length > 0;
        }

        /// <summary>
        /// 输入分组名
        /// </summary>
        protected virtual string InputGroupName(string strTitle, string strName)
        {
            using (Form frm = new Form())
            {
                frm.Text = strTitle;
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ClientSize = new Size(300, 70);
                frm.MinimizeBox = frm.MaximizeBox = false;
                TextBox txt = new TextBox();
                txt.Text = strName;
                txt.SetBounds(10, 10, 280, 20);
                Button btnOK = new Button();
                btnOK.Text = "确定";
                btnOK.DialogResult = DialogResult.OK;
                btnOK.SetBounds(130, 38, 75, 23);
                Button btnCancel = new Button();
                btnCancel.Text = "取消";
                btnCancel.DialogResult = DialogResult.Cancel;
                btnCancel.SetBounds(215, 38, 75, 23);
                frm.Controls.AddRange(new Control[] { txt, btnOK, btnCancel });
                frm.AcceptButton = btnOK;
                frm.CancelButton = btnCancel;
                // Cancelling, closing the dialog or entering a blank name returns null. Otherwise
                // the name is returned trimmed.
                if (frm.ShowDialog(this) != DialogResult.OK || txt.Text.Trim() == "")
                    return null;
                return txt.Text.Trim();
            }
        }

        /// <summary>
        /// 在所选分组下(未选时在最上层)新建分组
        /// </summary>
        protected virtual void tsbtnAddGroup_Click(object sender, EventArgs e)
        {
            if (Info == null)
                return;
            string strName = InputGroupName("新建分组", "");
            if (strName == null || !CheckRepeat(Info.TableName, Info.LableNameField, strName))
                return;
            // The new group goes under the selected group, or at the top level when none is
            // selected, one level deeper than its parent.
            DataRow parent = SelectedClassID == "" ? null : ((TreeNodeInfo)m_TreeNode.Tag).NodeRow;
            int deep = parent == null ? 1 : Convert.ToInt32(parent["ClassDeep"]) + 1;
            if (deep > 6)
            {
                MessageBox.Show("分组最多六层！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string strID;
            Database db = WinConnectionPool.getInstance();
            try
            {
                // The new key comes from getMaxPKVlaue for this table and the login user's
                // OrganID. It is parsed as an int below, so it must be numeric.
                strID = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, Info.TableName, Info.PrimaryKey, RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID);
            }
            finally
            {
                db.Dispose();
            }
            Hashtable fields = new Hashtable();
            fields[Info.LableNameField] = strName;
            fields["ClassDeep"] = deep;
            fields["SortNum"] = int.Parse(strID);
            // Ancestor columns are copied from the parent, and the new row's own level column gets
            // its key. For example, a parent with Class1ID 3 and Class2ID 8 plus new key 15 gives
            // ClassDeep 3, Class1ID 3, Class2ID 8, Class3ID 15 and SortNum 15. CreateNode finds
            // the row only through these columns.
            for (int i = 1; i < deep; i++)
                fields["Class" + i + "ID"] = parent["Class" + i + "ID"];
            fields["Class" + deep + "ID"] = int.Parse(strID);
            string err = "";
            if (!NodeManage.AddNode(Info.TableName, Info.PrimaryKey, strID, fields, ref err))
            {
                MessageBox.Show("新建分组失败：" + err, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A new node holding the new row stands in for the selection, so LoadTree's key lookup
            // selects the new group after the rebuild.
            m_TreeNode = new TreeNode();
            m_TreeNode.Tag = new TreeNodeInfo(NodeManage.GetNodeTag(Info.TableName, Info.PrimaryKey, strID, ref err), Info.ID.ToString());
            LoadTree();
        }

        /// <summary>
        /// 重命名所选分组
        /// </summary>
        protected virtual void tsbtnEditGroup_Click(object sender, EventArgs e)
        {
            if (Info == null || SelectedClassID == "")
                return;
            string strName = InputGroupName("重命名分组", m_TreeNode.Text);
            // 子类按所选分组查它下面的分组(新分组建在那里)；重命名的分组要与同级的比较，检查时选它的上级分组(最上层的分组照旧)
            TreeNode node = m_TreeNode;
            // The swap lasts only for the check, and the original node is restored before
            // SelectedClassID is used for the update.
            m_TreeNode = node.Parent ?? node;
            // Keeping the same name counts as refused, so nothing is written.
            bool bRefused = strName == null || strName == node.Text || !CheckRepeat(Info.TableName, Info.LableNameField, strName);
            m_TreeNode = node;
            if (bRefused)
                return;
            Hashtable fields = new Hashtable();
            fields[Info.LableNameField] = strName;
            string err = "";
            if (!NodeManage.UpdateNode(Info.TableName, Info.PrimaryKey, SelectedClassID, fields, ref err))
            {
                MessageBox.Show("重命名分组失败：" + err, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            LoadTree();
        }

        /// <summary>
        /// 删除所选分组(连同下级分组)
        /// </summary>
        protected virtual void tsbtnDeleteGroup_Click(object sender, EventArgs e)
        {
            if (Info == null || SelectedClassID == "")
                return;
            if (MessageBox.Show("确定删除分组“" + m_TreeNode.Text + "”？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            DataRow dr = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow;
            string err = "";
            if (!NodeManage.DeleteNode(Info.TableName, dr["ClassDeep"].ToString(), SelectedClassID, ref err))
            {
                MessageBox.Show("删除分组失败：" + err, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Clearing the selection makes LoadTree select the first root after the rebuild.
            m_TreeNode = null;
            LoadTree();
        }
        #endregion

        #region 关联记录
        /// <summary>
        /// 要加入所选分组的记录主键
        /// </summary>
        public ArrayList SelectedSubViewPKValue
        {
            set { m_SelectedSubViewPKValue = value ?? new ArrayList(); }
        }

        /// <summary>
        /// 把 SelectedSubViewPKValue 中的记录加入所选分组(已在组中的跳过)
        /// </summary>
        public void AddRelationRecord()
        {
            if (Info == null || m_FileTable == null || SelectedClassID == "")
                return;
            string strPKField, strSubField;
            GetFileFields(out strPKField, out strSubField);
            string err = "";
            foreach (object value in m_SelectedSubViewPKValue)
            {
                // Records already linked to this group are skipped, so running the same list again
                // adds nothing twice.
                if (m_FileTable.Select(string.Format("{0}={1} and {2}={3}", Info.ForeignKey, SelectedClassID, strSubField, value)).Length > 0)
                    continue;
                string strID;
                Database db = WinConnectionPool.getInstance();
                try
                {
                    // Each new link gets its own key. Both the linked value and the group key are
                    // parsed as ints below, so non-numeric values throw.
                    strID = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, Info.DataInfo.TableName, strPKField, RALVAZA.Windows.Controller.LoginUser.CreateInstance().OrganID);
                }
                finally
                {
                    db.Dispose();
                }
                Hashtable fields = new Hashtable();
                fields[strSubField] = int.Parse(value.ToString());
                fields[Info.ForeignKey] = int.Parse(SelectedClassID);
                if (!NodeManage.AddNode(Info.DataInfo.TableName, strPKField, strID, fields, ref err))
                {
                    MessageBox.Show("增加失败：" + err, "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The first failed insert stops the loop. Links already added stay, and the
                    // tree and grid are still reloaded.
                    break;
                }
            }
            LoadTree();
        }

        /// <summary>
        /// 从所选分组中删除选中的关联记录
        /// </summary>
        protected void tsbtnDeleteFile_Click(object sender, EventArgs e)
        {
            if (Info == null || m_FileTable == null || dgvFile.SelectedRows.Count == 0)
                return;
            if (MessageBox.Show("确定删除选中的记录？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            string strPKField, strSubField;
            GetFileFields(out strPKField, out strSubField);
            Database db = WinConnectionPool.getInstance();
            try
            {
                foreach (DataGridViewRow row in dgvFile.SelectedRows)
                {
                    // Each grid row is bound to a DataRowView from ShowFiles' view, so the link
                    // key is read from the underlying row.
                    object pk = ((DataRowView)row.DataBoundItem).Row[strPKField];
                    // One connection serves every delete, and the key goes in as a parameter named
                    // after the key column.
                    db.ExecuteNonQuery("delete from " + Info.DataInfo.TableName + " where " + strPKField + "=@" + strPKField, "@" + strPKField, pk);
                }
            }
            finally
            {
                db.Dispose();
            }
            // Reloading replaces m_FileTable, so the deleted links leave the grid.
            LoadTree();
        }
        #endregion
    }
}
