/*
 * Shows a dialog that lets the user pick rows from a hierarchical category table loaded from the
 * database into a TreeView. The data-loading constructors store the key column and selection type,
 * then call one of the MakeTree overloads. These read the whole table and link rows level by level
 * through the ClassDeep and Class{n}ID columns. The constructors then wire the toolbar,
 * double-click and check events to match the chosen mode. On confirm or double-click,
 * GetSelectedNode walks the tree, gathers checked rows into DicData and passes them to
 * CommonEventCenter.SendEventToSelectTreeForm. The check handlers share the m_Check flag, so
 * checks they set in code do not set off the same logic again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RALVAZA.Windows.Event;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Base.DataAccess;
namespace RALVAZA.Windows.Module.CommonForm
{
    /// <summary>
    /// SelectTreeForm class.
    /// </summary>
    public class SelectTreeForm : System.Windows.Forms.Form
    {
        #region 成员变量...
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ImageList imageList1;
        private Panel panel1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Reentrancy flag shared by treeView1_BeforeCheck and treeView1_AfterCheck; while it is
        /// true, check changes made by those handlers in code are passed over instead of being
        /// handled again.
        /// </summary>
        private bool m_Check = false;
        /// <summary>
        /// Dataset of the category table, assigned by each MakeTree overload once at least one root
        /// row (ClassDeep=1) is found; an empty table leaves the earlier value in place.
        /// </summary>
        private DataSet m_ds = null;
        /// <summary>
        /// Display column of the related table, stored by the constructor that takes a relation
        /// table.
        /// </summary>
        private string m_ShowName = "";
        /// <summary>
        /// Rows gathered by SetHashTable, keyed by the m_strKey column value; when a key is seen
        /// twice, its first row is kept.
        /// </summary>
        Hashtable m_hashtable = new Hashtable();
        /// <summary>
        /// Name of the column holding each category row's own id; AddNode passes its value down as
        /// the parent id, and GetSelectedNode uses it as the dictionary key in CLASS mode.
        /// </summary>
        string m_strKey;
        /// <summary>
        /// Selection type, compared case-insensitively in GetSelectedNode: "CLASS" gathers non-root
        /// category rows, "FILE" gathers related-table rows, and any other value gathers nothing.
        /// </summary>
        string m_Type;
        /// <summary>
        /// Column used as the dictionary key for rows gathered in FILE mode; only the
        /// relation-table constructor sets it.
        /// </summary>
        string m_Key;
        #endregion 成员变量...
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: the filter panel starts hidden with rbDIY selected and cbIfHasChildren
        /// checked, so in multi-check mode checks cascade to children by default. The image list
        /// supplies indices 0 and 1 for category nodes and 3 for related-table nodes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTreeForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.cbIfHasChildren = new System.Windows.Forms.CheckBox();
            this.rbDIY = new System.Windows.Forms.RadioButton();
            this.rbCounty = new System.Windows.Forms.RadioButton();
            this.rbCity = new System.Windows.Forms.RadioButton();
            this.rbProvince = new System.Windows.Forms.RadioButton();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1,
            this.toolStripButton2});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(481, 36);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(35, 33);
            this.toolStripButton1.Text = "确定";
            this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(35, 33);
            this.toolStripButton2.Text = "取消";
            this.toolStripButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "13.ico");
            this.imageList1.Images.SetKeyName(3, "47.ico");
            this.imageList1.Images.SetKeyName(4, "15.ico");
            this.imageList1.Images.SetKeyName(5, "16.ico");
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.cbIfHasChildren);
            this.panel1.Controls.Add(this.rbDIY);
            this.panel1.Controls.Add(this.rbCounty);
            this.panel1.Controls.Add(this.rbCity);
            this.panel1.Controls.Add(this.rbProvince);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 36);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(481, 58);
            this.panel1.TabIndex = 3;
            this.panel1.Visible = false;
            // 
            // cbIfHasChildren
            // 
            this.cbIfHasChildren.AutoSize = true;
            this.cbIfHasChildren.Checked = true;
            this.cbIfHasChildren.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbIfHasChildren.Location = new System.Drawing.Point(162, 17);
            this.cbIfHasChildren.Name = "cbIfHasChildren";
            this.cbIfHasChildren.Size = new System.Drawing.Size(96, 16);
            this.cbIfHasChildren.TabIndex = 4;
            this.cbIfHasChildren.Text = "是否选择下级";
            this.cbIfHasChildren.UseVisualStyleBackColor = true;
            // 
            // rbDIY
            // 
            this.rbDIY.AutoSize = true;
            this.rbDIY.Checked = true;
            this.rbDIY.Location = new System.Drawing.Point(12, 17);
            this.rbDIY.Name = "rbDIY";
            this.rbDIY.Size = new System.Drawing.Size(59, 16);
            this.rbDIY.TabIndex = 3;
            this.rbDIY.TabStop = true;
            this.rbDIY.Text = "自定义";
            this.rbDIY.UseVisualStyleBackColor = true;
            this.rbDIY.CheckedChanged += new System.EventHandler(this.rbDIY_CheckedChanged);
            // 
            // rbCounty
            // 
            this.rbCounty.AutoSize = true;
            this.rbCounty.Location = new System.Drawing.Point(305, 39);
            this.rbCounty.Name = "rbCounty";
            this.rbCounty.Size = new System.Drawing.Size(107, 16);
            this.rbCounty.TabIndex = 2;
            this.rbCounty.Text = "县级及县级以上";
            this.rbCounty.UseVisualStyleBackColor = true;
            this.rbCounty.CheckedChanged += new System.EventHandler(this.rbCounty_CheckedChanged);
            // 
            // rbCity
            // 
            this.rbCity.AutoSize = true;
            this.rbCity.Location = new System.Drawing.Point(162, 39);
            this.rbCity.Name = "rbCity";
            this.rbCity.Size = new System.Drawing.Size(107, 16);
            this.rbCity.TabIndex = 1;
            this.rbCity.Text = "市级及市级以上";
            this.rbCity.UseVisualStyleBackColor = true;
            this.rbCity.CheckedChanged += new System.EventHandler(this.rbCity_CheckedChanged);
            // 
            // rbProvince
            // 
            this.rbProvince.AutoSize = true;
            this.rbProvince.Location = new System.Drawing.Point(12, 39);
            this.rbProvince.Name = "rbProvince";
            this.rbProvince.Size = new System.Drawing.Size(107, 16);
            this.rbProvince.TabIndex = 0;
            this.rbProvince.Text = "省级及省级以上";
            this.rbProvince.UseVisualStyleBackColor = true;
            this.rbProvince.CheckedChanged += new System.EventHandler(this.rbProvince_CheckedChanged);
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(0, 94);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(481, 267);
            this.treeView1.TabIndex = 4;
            // 
            // SelectTreeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 361);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "SelectTreeForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SelectTreeForm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Rows chosen by the last confirm or double-click, keyed by id; it starts as an empty
        /// dictionary and is replaced, not merged, on each selection.
        /// </summary>
        public Dictionary<string,DataRow> DicData
        {
            get
            {
                return _DicData;
            }
            set
            {
                _DicData = value;
            }
        }
        /// <summary>
        /// Copy of the first root node together with its whole subtree, so callers can read or
        /// change it without touching the displayed tree; null when the tree is empty.
        /// </summary>
        public TreeNode RootNode
        {
            get
            {
                if (treeView1.Nodes.Count > 0)
                    return treeView1.Nodes[0].Clone() as TreeNode;
                else
                    return null;
            }
        }
        private Dictionary<string, DataRow> _DicData = new Dictionary<string,DataRow>();
        #region 公开函数...
        /// <summary>
        /// Builds only the layout; no rows are loaded until MakeTree is called.
        /// </summary>
        public SelectTreeForm()
        {
            InitializeComponent();
        }
        #region 增加是否有树形菜单的自定义
        /// <summary>
        /// 组织树形菜单
        /// </summary>
        /// <param name="strFormName">菜单主题</param>
        /// <param name="strTableName">用于显示的树形菜单的数据库表名</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        public SelectTreeForm(string strFormName, string strTableName,bool bHasCheck,bool bSingleCheck,string strKey,string strType,bool IfDIY)
        {
            // Layout must exist first because MakeTree fills treeView1 and toggles its CheckBoxes;
            // the DIY filter panel is shown only when IfDIY is true, and node text comes from the
            // ClassName column.
            InitializeComponent();
            if (IfDIY)
                panel1.Visible = true;
            this.Text = strFormName;
            m_strKey = strKey;
            m_Type = strType;
            // After loading, MakeTree also attaches the single-check BeforeCheck handler when
            // bSingleCheck is true. Together with the AfterCheck hookup below, this picks the
            // mode: single picks clear other checks, multi picks cascade.
            MakeTree(strTableName,bHasCheck, bSingleCheck, m_strKey);
            // Without checkboxes the confirm toolbar is hidden, and a double-click on a node
            // becomes the way to make a selection.
            if (bHasCheck)
            {
                toolStrip1.Visible = true;
            }
            else
            {
                toolStrip1.Visible = false;
                treeView1.DoubleClick += new EventHandler(treeView1_DoubleClick);
            }
            // Multi-select only: AfterCheck copies a node's check state to its descendants while
            // cbIfHasChildren is checked.
            if (!bSingleCheck)
            {
                treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
            }
        }
        /// <summary>
        /// 组织树形菜单
        /// </summary>
        /// <param name="strFormName">菜单主题</param>
        /// <param name="strTableName">用于显示的树形菜单的数据库表名</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        /// <param name="strKey">用于定义代码ID名称</param>
        /// <param name="strDisPlayFiledName">显示的字段名称</param>
        /// <param name="strType">选择目录类型</param>
        /// <param name="IfDIY">是否用户自定义选择类型</param>
        public SelectTreeForm(string strFormName, string strTableName, bool bHasCheck, bool bSingleCheck, string strKey,string strDisPlayFiledName,string strType, bool IfDIY)
        {
            // Same as the previous constructor, except that node text at every level is read from
            // strDisPlayFiledName instead of ClassName.
            InitializeComponent();
            if (IfDIY)
                panel1.Visible = true;
            this.Text = strFormName;
            m_strKey = strKey;
            m_Type = strType;
            MakeTree(strTableName, bHasCheck, bSingleCheck, m_strKey,strDisPlayFiledName);
            if (bHasCheck)
            {
                toolStrip1.Visible = true;
            }
            else
            {
                toolStrip1.Visible = false;
                treeView1.DoubleClick += new EventHandler(treeView1_DoubleClick);
            }
            if (!bSingleCheck)
            {
                treeView1.AfterCheck += new TreeViewEventHandler(treeView1_AfterCheck);
            }
        }
        #endregion
        /// <summary>
        /// 组织树形菜单
        /// </summary>
        /// <param name="strFormName">菜单主题</param>
        /// <param name="strTableName">用于显示的树形菜单的数据库表名</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        public SelectTreeForm(string strFormName, string strTableName, string strRelationTableName, string strRelationField, string strShowField, bool bHasCheck, bool bSingleCheck, string strKey,string strType)
        {
            // Relation-table variant: the DIY filter panel stays hidden, strRelationField is kept
            // only as m_Key for keying FILE-mode results, and related-table rows are hung under
            // each category node.
            InitializeComponent();
            this.Text = strFormName;
            m_strKey = strKey;
            m_Type = strType;
            m_Key = strRelationField;
            m_ShowName = strShowField;
            // The key column name goes in the relation-field position, so the related table is
            // queried on a column named as m_strKey, matched against each category row's own key
            // value; the empty string fills strRelationValue.
            MakeTree(strTableName, strRelationTableName, m_strKey, "", strShowField, bHasCheck, bSingleCheck, m_strKey);
            if (bHasCheck)
            {
                toolStrip1.Visible = true;
            }
            else
            {
                toolStrip1.Visible=false;
                treeView1.DoubleClick += new EventHandler(treeView1_DoubleClick);
            }
            if (!bSingleCheck)
            {
                treeView1.AfterCheck+=new TreeViewEventHandler(treeView1_AfterCheck);
            }
        }
        /// <summary>
        /// Adds one leaf per row of SubTableName whose RelationField equals RelationFieldValue. The
        /// value is written into the SQL unquoted, so a key of 7 gives "select * from T where K=7".
        /// These nodes use image 3, and GetSelectedNode relies on that to tell them from category
        /// nodes, which use image 0.
        /// </summary>
        private void AddNode_File(TreeNode node, string SubTableName, string RelationField, string RelationFieldValue, string strShowField)
        {
            Database dDatabase = WinConnectionPool.getInstance();
            string sql = "";
            sql = "select * from {0} where {1}={2}";
            DataSet ds = dDatabase.ExecuteDataset(string.Format(sql, SubTableName, RelationField, RelationFieldValue));
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                TreeNode nodea = new TreeNode();
                nodea.Text = dr[strShowField].ToString();
                nodea.Tag = dr;
                nodea.ImageIndex = 3;
                nodea.SelectedImageIndex = 3;
                node.Nodes.Add(nodea);
            }
        }
        /// <summary>
        /// Recursively adds the children of a category row: rows one level deeper whose
        /// Class{deep}ID equals parentID. A root with Class1ID 5 at deep 1 gives "ClassDeep=2 and
        /// Class1ID=5". A child whose key column is 12 then recurses with "ClassDeep=3 and
        /// Class2ID=12", so the key column must hold the row's own Class{level}ID value.
        /// </summary>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey)
        {
            DataTable dt = ds.Tables[0];

            // parentID goes into the filter without quotes, so it must be a literal the DataTable
            // expression parser accepts, such as a number; an empty id makes Select throw.
            DataRow[] drs = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);
            foreach (DataRow dr in drs)
            {
                TreeNode nodea = new TreeNode();
                nodea.Text = dr[ClassName].ToString();
                nodea.Tag = dr;
                nodea.ImageIndex = 0;
                nodea.SelectedImageIndex = 1;
                node.Nodes.Add(nodea);
                // Depth-first: each child's whole subtree is built before its next sibling is
                // added.
                AddNode(nodea, ds, dr[m_strKey].ToString(), ClassName, deep + 1, m_strKey);
            }
        }
        /// <summary>
        /// Same walk as the six-argument AddNode, plus a related-table query per category node;
        /// related rows are appended after a node's subcategories, so subcategories come first
        /// among its children.
        /// </summary>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField)
        {
            DataTable dt = ds.Tables[0];

            DataRow[] drs = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);
            foreach (DataRow dr in drs)
            {
                TreeNode nodea = new TreeNode();
                nodea.Text = dr[ClassName].ToString();
                nodea.Tag = dr;
                nodea.ImageIndex = 0;
                nodea.SelectedImageIndex = 1;
                node.Nodes.Add(nodea);
                // Deeper levels always read the ClassName column for their text, whatever
                // ClassName value was passed in.
                AddNode(nodea, ds, dr[m_strKey].ToString(), "ClassName", deep + 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);
                // One database query runs per category node, so build time grows with the number
                // of categories.
                AddNode_File(nodea, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);                
            }
        }
        /// <summary>
        /// 组建树形菜单
        /// </summary>
        /// <param name="strTableName">显示树形菜单的数据库表名</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        public void MakeTree(string strTableName, bool bHasCheck, bool bSingleCheck,string m_strKey)
        {
            // Clears the tree and reloads it. Only ClassDeep=1 rows become roots, and AddNode
            // attaches their descendants; root recursion starts from the Class1ID column, deeper
            // levels from m_strKey.
            this.treeView1.Nodes.Clear();
            Database dDatabase=null;
            // Any exception while reading or building stops the build and is dropped, leaving the
            // nodes added so far; the finally block disposes the pooled Database either way.
            try
            {
                dDatabase = WinConnectionPool.getInstance();
                // The whole table is read in one query, and the hierarchy is then built in memory
                // through DataTable.Select.
                string sql = "select * from " + strTableName;
                DataSet ds = dDatabase.ExecuteDataset(sql);                
                DataRow[] drs = ds.Tables[0].Select("ClassDeep=1");
                foreach (DataRow dr in drs)
                {
                    TreeNode node = new TreeNode();
                    node.Text = dr["ClassName"].ToString();
                    node.Tag = dr;
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 1;
                    treeView1.Nodes.Add(node);
                    AddNode(node, ds, dr["Class1ID"].ToString(), "ClassName", 1, m_strKey);
                    m_ds = ds;
                }
                if (bHasCheck)
                {
                    treeView1.CheckBoxes = true;
                }
                if (bSingleCheck)
                {
                    treeView1.BeforeCheck += new TreeViewCancelEventHandler(treeView1_BeforeCheck);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dDatabase != null) dDatabase.Dispose();
            }
        }
        /// <summary>
        /// 组建树形菜单
        /// </summary>
        /// <param name="strTableName">显示树形菜单的数据库表名</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        /// <param name="m_strDisplay">显示的字段名称</param>
        public void MakeTree(string strTableName, bool bHasCheck, bool bSingleCheck, string m_strKey,string m_strDisplay)
        {
            // Same as the four-argument overload, but the m_strDisplay column gives the text of
            // every node at every level.
            this.treeView1.Nodes.Clear();
            Database dDatabase = null;
            try
            {
                dDatabase = WinConnectionPool.getInstance();
                string sql = "select * from " + strTableName;
                DataSet ds = dDatabase.ExecuteDataset(sql);
                DataRow[] drs = ds.Tables[0].Select("ClassDeep=1");
                foreach (DataRow dr in drs)
                {
                    TreeNode node = new TreeNode();
                    node.Text = dr[m_strDisplay].ToString();
                    node.Tag = dr;
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 1;
                    treeView1.Nodes.Add(node);
                    AddNode(node, ds, dr["Class1ID"].ToString(), m_strDisplay, 1, m_strKey);
                    m_ds = ds;
                }
                if (bHasCheck)
                {
                    treeView1.CheckBoxes = true;
                }
                if (bSingleCheck)
                {
                    treeView1.BeforeCheck += new TreeViewCancelEventHandler(treeView1_BeforeCheck);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dDatabase != null) dDatabase.Dispose();
            }
        }
        /// <summary>
        /// 组建树形菜单
        /// </summary>
        /// <param name="strTableName">显示树形菜单的数据库表名</param>
        /// <param name="strRaltionTableName">显示树形菜单下级内容的数据库表名</param>
        /// <param name="strRelationField">树形菜单和下级内容表名的关系字段</param>
        /// <param name="strRelationValue">树形菜单和下级内容表名的关系字段值</param>
        /// <param name="strShowField">下级内容的显示字段</param>
        /// <param name="bHasCheck">是否有复选框</param>
        /// <param name="bSingleCheck">是否单个选择</param>
        public void MakeTree(string strTableName, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField, bool bHasCheck, bool bSingleCheck, string m_strKey)
        {
            // Relation-table build: roots recurse from the m_strKey column rather than Class1ID,
            // and each root also gets its related-table rows. There is no try block here, so
            // exceptions reach the caller.
            this.treeView1.Nodes.Clear();
            Database dDatabase = WinConnectionPool.getInstance();
            string sql = "select * from " + strTableName;
            DataSet ds = dDatabase.ExecuteDataset(sql);
            DataRow[] drs = ds.Tables[0].Select("ClassDeep=1");
            foreach (DataRow dr in drs)
            {
                TreeNode node = new TreeNode();
                node.Text = dr["ClassName"].ToString();
                node.Tag = dr;
                node.ImageIndex = 0;
                node.SelectedImageIndex = 1;
                treeView1.Nodes.Add(node);
                AddNode(node, ds, dr[m_strKey].ToString(), "ClassName", 1, m_strKey, strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);
                AddNode_File(node, strRaltionTableName, strRelationField, dr[m_strKey].ToString(),strShowField);
                m_ds = ds;
            }
            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
            if (bSingleCheck)
            {
                treeView1.BeforeCheck += new TreeViewCancelEventHandler(treeView1_BeforeCheck);
            }
        }
        
        /// <summary>
        /// Adds only when the key is absent, so for duplicate keys the first row is kept.
        /// </summary>
        private void SetHashTable(Hashtable ht, string strKey, object objValue)
        {
            if (!ht.Contains(strKey))
            {
                ht.Add(strKey, objValue);
            }
        }
        /// <summary>
        /// 增加一个树形节点
        /// </summary>
        /// <param name="node">树形节点</param>
        /// <param name="ds">原始数据集</param>
        /// <param name="parentID">父ID</param>
        /// <param name="ClassName">类名称</param>
        /// <param name="deep">当前的树形菜单的级别</param>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassName, int deep)
        {
            DataTable dt = ds.Tables[0];
            
                DataRow[] drs = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);
                foreach (DataRow dr in drs)
                {
                    TreeNode nodea = new TreeNode();
                    nodea.Text = dr[ClassName].ToString();
                    nodea.Tag = dr;
                    SetHashTable(m_hashtable, dr[m_strKey].ToString(), dr);
                    AddNode(nodea, ds, dr[m_strKey].ToString(), ClassName, deep + 1);
                }
        }
        /// <summary>
        /// 设置树形菜单的值是否被选择
        /// </summary>
        /// <param name="node"></param>
        /// <param name="bChecked"></param>
        private void SetCheck(TreeNode node, bool bChecked)
        {
            // Sets node and, depth-first, every descendant to the same check state; setting
            // Checked in code can raise the tree's BeforeCheck and AfterCheck handlers.
            node.Checked = bChecked;
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode td in node.Nodes)
                {
                    SetCheck(td, bChecked);
                }
            }
        }
        /// <summary>
        /// 取得当前树形菜单选择的每一个值存入ArrayList中
        /// </summary>
        /// <param name="nd">当前树形菜单</param>
        /// <param name="ValueArray">存储选择值的ArrayList</param>
        public void GetSelectedNode(TreeNode nd, ref ArrayList ValueArray)
        {
            // Walks nd's subtree depth-first and appends the Tag row of every checked node. In
            // CLASS mode root rows (ClassDeep "1") are skipped; in FILE mode every checked node is
            // taken, category nodes included. Duplicates are not filtered.
            if (nd.Checked)
            {
                DataRow r = nd.Tag as DataRow;
                if (m_Type.ToUpper() == "CLASS" && r["ClassDeep"].ToString() != "1")
                {
                    ValueArray.Add(nd.Tag);
                }
                else if (m_Type.ToUpper() == "FILE")
                {
                    ValueArray.Add(nd.Tag);
                }
                
            }
            if (nd.Nodes.Count > 0)
            {
                foreach (TreeNode td in nd.Nodes)
                {
                    GetSelectedNode(td, ref ValueArray);
                }
            }
        }
        /// <summary>
        /// 取得当前树形菜单选择的每一个值存入Dictionary中
        /// </summary>
        /// <param name="nd">当前树形菜单</param>
        /// <param name="dicData">存储选择值的Dictionary</param>
        public void GetSelectedNode(TreeNode nd, ref Dictionary<string,DataRow> dicData)
        {
            // Same walk into a dictionary, where an existing key keeps its first row. CLASS mode
            // keys non-root category rows by m_strKey. FILE mode takes only nodes whose image is
            // not 0 and whose row has no ClassName column, that is, related-table rows, and keys
            // them by m_Key.
            if (nd.Checked)
            {
                DataRow r = nd.Tag as DataRow;
                if (m_Type.ToUpper() == "CLASS" && r["ClassDeep"].ToString() != "1")
                {
                    if (!dicData.ContainsKey(r[m_strKey].ToString())) dicData.Add(r[m_strKey].ToString(), r);
                }
                else if(m_Type.ToUpper()=="FILE" && nd.ImageIndex!=0)
                {
                    if(!dicData.ContainsKey(r[m_Key].ToString()) && !r.Table.Columns.Contains("ClassName"))
                        dicData.Add(r[m_Key].ToString(), r);
                }

            }
            if (nd.Nodes.Count > 0)
            {
                foreach (TreeNode td in nd.Nodes)
                {
                    GetSelectedNode(td, ref dicData);
                }
            }
        }
        /// <summary>
        /// 树形菜单点击event
        /// </summary>
        /// <param name="td">当前菜单树形图</param>
        /// <param name="tdCur">当前点击的树形图节点</param>
        private void CheckTreeNode(TreeNode td, TreeNode tdCur)
        {
            // Unchecks every node in td's subtree except tdCur; tdCur's own state is left for the
            // pending check to set.
            if (td != tdCur)
            {
                td.Checked = false;
            }
            if (td.Nodes.Count > 0)
            {
                foreach (TreeNode td1 in td.Nodes)
                {
                    CheckTreeNode(td1, tdCur);
                }
            }
        }
        #endregion 公开函数...
        #region 私有函数...
        /// <summary>
        /// 按钮toolStripButton2事件，不选择退出
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // Leaves without touching DicData or raising the selection event, so listeners hear
            // nothing on cancel.
            this.Dispose();
            this.Close();
        }
        /// <summary>
        /// 按钮toolStripButton1事件，遍历得到被选择内容，发出事件退出
        /// </summary>
        /// <param name="sender">Event Source</param>
        /// <param name="e">Event Arguments</param>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Gathers checked rows from every root into a new dictionary and publishes it through
            // DicData.
            Dictionary<string, DataRow> ValueTable = new Dictionary<string, DataRow>();
            foreach (TreeNode root in treeView1.Nodes) GetSelectedNode(root, ref ValueTable);
            this.DicData = ValueTable;
            // The form closes in both branches; an empty selection only shows a notice first.
            if (ValueTable.Count > 0)
            {
                this.Close();
            }
            else
            {                
                MessageBox.Show("您没有选择！！", "提示", MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                this.Close();
            }
            // The event is raised after Close and also when nothing was chosen, carrying the empty
            // dictionary, so listeners must check its count.
            CommonEventArgs e1;
            if (this.DicData != null)
            {
                 e1 = new CommonEventArgs(this.DicData);
                CommonEventCenter.SendEventToSelectTreeForm(this, e1);
            }
            else
            {
                 e1 = new CommonEventArgs(null);
                CommonEventCenter.SendEventToSelectTreeForm(this, e1);
            }
            
        }
        /// <summary>
        /// 树形菜单双击
        /// </summary>
        /// <param name="sender">Event Source</param>
        /// <param name="e">Event ARguments</param>
        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            // The selection is built by checking the double-clicked node's subtree in code and
            // then reading back only that subtree. In CLASS mode, double-clicking a root yields
            // its descendants but not the root itself.
            TreeNode nd = treeView1.SelectedNode;
            Dictionary<string, DataRow> ValueTable = new Dictionary<string, DataRow>();
            SetCheck(nd, true);
            GetSelectedNode(nd, ref ValueTable);
            this.DicData = ValueTable;
            CommonEventArgs e1;
            if (this.DicData != null)
            {
                 e1 = new CommonEventArgs(this.DicData);
                CommonEventCenter.SendEventToSelectTreeForm(this, e1);
            }
            else
            {
                 e1 = new CommonEventArgs(null);
                CommonEventCenter.SendEventToSelectTreeForm(this, e1);
            }
            // Unlike the confirm button, this path sends the event before the form closes.
            this.Close();
        }
        /// <summary>
        /// 树形菜单点击event，单选时只保留当前点击的节点
        /// </summary>
        /// <param name="sender">Event Source</param>
        /// <param name="e">Event Arguments</param>
        private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Single-check mode: before any node changes, every other node under all roots is
            // unchecked. Those unchecks raise BeforeCheck again, and m_Check turns them into
            // no-ops, so the clearing runs once per user action.
            if (!m_Check)
            {
                m_Check = true;
                foreach (TreeNode root in treeView1.Nodes)
                    CheckTreeNode(root, e.Node);
                m_Check = false;
            }
        }
        /// <summary>
        /// 处理树形菜单点击后的事件
        /// </summary>
        /// <param name="sender">Event Source</param>
        /// <param name="e">Event Arguments</param>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Multi-check mode: copies the node's new state to all its descendants when
            // cbIfHasChildren is checked; m_Check keeps the checks set by SetCheck from cascading
            // again.
            if (!m_Check)
            {
                TreeNode tn = e.Node;
                m_Check = true;
                if(cbIfHasChildren.Checked)
                {
                     SetCheck(tn, e.Node.Checked);
                }
                m_Check = false;
            }
        }
        private System.Windows.Forms.TreeView treeView1;
        /// <summary>
        /// Filter-panel controls, visible only when a constructor's IfDIY flag is true.
        /// </summary>
        private RadioButton rbDIY;
        private RadioButton rbCounty;
        private RadioButton rbCity;
        private RadioButton rbProvince;
        private CheckBox cbIfHasChildren;

        #endregion 私有函数...
        /// <summary>
        /// Checks or unchecks each descendant of node by its row's StrTarget value: PROVINCE
        /// accepts "1" and "2", CITY adds "3", and COUNTY adds "4". Under CITY, for example, a row
        /// with "4" is unchecked and one with "3" is checked. Non-matching nodes are still
        /// descended into; node itself is not changed, and an unknown filter changes nothing.
        /// </summary>
        private void SetFilterCheck(TreeNode node,string strFilter)
        {
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    DataRow dr = childNode.Tag as DataRow;
                    // Each child's Tag must be a DataRow with a StrTarget column.
                    string strTarget = dr["StrTarget"].ToString();
                    switch (strFilter.ToUpper())
                    {
                        case "PROVINCE":
                            if ((strTarget == "1") || (strTarget == "2"))
                            {
                                // Checking a child can raise AfterCheck, which sets its whole
                                // subtree while cbIfHasChildren is on; the recursive call that
                                // follows then resets each descendant by its own value.
                                childNode.Checked = true;
                                SetFilterCheck(childNode, strFilter);
                            }
                            else
                            {
                                childNode.Checked = false;
                                SetFilterCheck(childNode, strFilter);
                            }
                            break;
                        case "CITY":
                            if ((strTarget == "1") || (strTarget == "2") || (strTarget == "3"))
                            {
                                childNode.Checked = true;
                                SetFilterCheck(childNode, strFilter);
                            }
                            else
                            {
                                childNode.Checked = false;
                                SetFilterCheck(childNode, strFilter);
                            }
                            break;
                        case "COUNTY":
                            if ((strTarget == "1") || (strTarget == "2") || (strTarget == "3") || (strTarget == "4"))
                            {
                                childNode.Checked = true;
                                SetFilterCheck(childNode, strFilter);
                            }
                            else
                            {
                                childNode.Checked = false;
                                SetFilterCheck(childNode, strFilter);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs both when the button is selected and when it is deselected: either way the first
        /// root is unchecked, but only selection applies the filter. Only treeView1.Nodes[0] and
        /// its subtree are affected, and the tree must have at least one root.
        /// </summary>
        private void rbProvince_CheckedChanged(object sender, EventArgs e)
        {
            TreeNode node = null;
            node = treeView1.Nodes[0];
            // Unchecking the root first can, through AfterCheck with cbIfHasChildren on, clear its
            // whole subtree before the filter checks the matching nodes.
            node.Checked=false;
            if (rbProvince.Checked)
            {
                SetFilterCheck(node, "PROVINCE");
            }
        }

        /// <summary>
        /// Same as rbProvince_CheckedChanged, using the CITY set of StrTarget values.
        /// </summary>
        private void rbCity_CheckedChanged(object sender, EventArgs e)
        {
            TreeNode node = null;
            node = treeView1.Nodes[0];
            node.Checked = false;
            if (rbCity.Checked)
            {
                SetFilterCheck(node, "CITY");
            }
        }

        /// <summary>
        /// Same as rbProvince_CheckedChanged, using the COUNTY set of StrTarget values.
        /// </summary>
        private void rbCounty_CheckedChanged(object sender, EventArgs e)
        {
            TreeNode node = null;
            node = treeView1.Nodes[0];
            node.Checked = false;
            if (rbCounty.Checked)
            {
                SetFilterCheck(node, "COUNTY");
            }
        }
        /// <summary>
        /// 当选择自定义选项时，当前是否有下级设置变为可用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbDIY_CheckedChanged(object sender, EventArgs e)
        {
            // Enables cbIfHasChildren whenever rbDIY's state changes, whether it becomes selected
            // or deselected.
            cbIfHasChildren.Enabled = true;
        }
        
    }
}
