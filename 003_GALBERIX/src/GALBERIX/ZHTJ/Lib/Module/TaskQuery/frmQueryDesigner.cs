/*
 * Lets the user build a query definition in queryCtrl: pick a business view, name the query, edit
 * its inner and user conditions, then save it. Load reads every view from Sys_BizViewDef into the
 * view combo and preselects the one the existing definition uses. LoadView then fills queryCtrl
 * from that view and binds the two grids to BindingLists that wrap queryCtrl.Info's condition
 * lists, so grid edits change the definition directly. The field column displays field names but
 * stores field codes, and the two grid handlers convert between them. Save commits pending cell
 * edits, checks the name, view and duplicates, then calls queryCtrl.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Lib.QueryDesigner;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;

namespace GALBERIX.ZHTJ.Lib.Module.TaskQuery
{
    /// <summary>
    /// 查询设计器：选业务视图、命名查询，编辑内部条件与用户条件，保存到 Sys_QueryDef
    /// </summary>
    public class frmQueryDesigner : AbstractDataWindow
    {
        /// <summary>
        /// 设计中的查询
        /// </summary>
        public QueryCtrl queryCtrl = new QueryCtrl();

        private TextBox txtName = new TextBox();
        private ComboBox cbxView = new ComboBox();
        private DataGridView dgvInner = new DataGridView();
        private DataGridView dgvUser = new DataGridView();
        private Button btnSave = new Button();
        /// <summary>
        /// Wraps queryCtrl.Info.InnerConds, so rows added or edited in dgvInner change that list;
        /// LoadView rebuilds it each time it runs.
        /// </summary>
        private BindingList<QryCondInfo> m_Inner;
        private BindingList<QryCondInfo> m_User;

        /// <summary>
        /// 修改已有查询(由 queryCtrl 给出)
        /// </summary>
        public frmQueryDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 在查询分类下新建查询
        /// </summary>
        /// <param name="classID">查询分类ID</param>
        public frmQueryDesigner(int classID)
            : this()
        {
            // Only the category is set here; name, view and conditions are filled in by the user
            // and by LoadView once the form loads.
            queryCtrl.Info.ClassID = classID;
        }

        private void InitializeComponent()
        {
            this.Text = "查询设计";
            this.ClientSize = new Size(760, 520);
            Label l1 = new Label(); l1.Text = "查询名称"; l1.SetBounds(12, 15, 70, 20);
            txtName.SetBounds(85, 12, 220, 22);
            Label l2 = new Label(); l2.Text = "业务视图"; l2.SetBounds(320, 15, 70, 20);
            cbxView.SetBounds(390, 12, 220, 22);
            cbxView.DropDownStyle = ComboBoxStyle.DropDownList;
            btnSave.Text = "保存";
            btnSave.SetBounds(660, 10, 80, 26);
            btnSave.Click += new EventHandler(btnSave_Click);
            Label l3 = new Label(); l3.Text = "内部条件"; l3.SetBounds(12, 45, 200, 20);
            dgvInner.SetBounds(12, 65, 736, 200);
            Label l4 = new Label(); l4.Text = "用户条件"; l4.SetBounds(12, 275, 200, 20);
            dgvUser.SetBounds(12, 295, 736, 210);
            foreach (DataGridView dgv in new DataGridView[] { dgvInner, dgvUser })
            {
                dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);
                dgv.CellValueChanged += new DataGridViewCellEventHandler(dgv_CellValueChanged);
            }
            this.Controls.AddRange(new Control[] { l1, txtName, l2, cbxView, btnSave, l3, dgvInner, l4, dgvUser });
            this.Load += new EventHandler(frmQueryDesigner_Load);
        }

        private void frmQueryDesigner_Load(object sender, EventArgs e)
        {
            // The connection is disposed in finally even if a query fails.
            Database db = WinConnectionPool.getInstance();
            try
            {
                // SelectSQL is loaded here because LoadView copies it into
                // queryCtrl.QueryTableName.
                DataTable views = db.ExecuteDataset("select BizView_ID, BizView_NAME, SelectSQL from Sys_BizViewDef order by BizView_ID").Tables[0];
                cbxView.DisplayMember = "BizView_NAME";
                cbxView.ValueMember = "BizView_ID";
                cbxView.DataSource = views;
                // Selects the row whose BizView_ID equals the saved ViewID; if none matches, the
                // combo keeps the item that data binding selected.
                foreach (DataRowView drv in views.DefaultView)
                    if (drv["BizView_ID"].ToString() == queryCtrl.Info.ViewID) cbxView.SelectedItem = drv;
            }
            finally
            {
                db.Dispose();
            }
            txtName.Text = queryCtrl.Info.QryName;
            // Subscribed only after the initial selection, so the selection made while loading is
            // not handled as a view change.
            cbxView.SelectedIndexChanged += new EventHandler(cbxView_SelectedIndexChanged);
            // Passing false keeps the existing definition's conditions when its saved view is the
            // one selected.
            LoadView(false);
        }

        private void cbxView_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadView(true);
        }

        /// <summary>
        /// 读所选视图的字段；换了视图时清空条件
        /// </summary>
        private void LoadView(bool changed)
        {
            DataRowView drv = cbxView.SelectedItem as DataRowView;
            if (drv != null)
            {
                // Example: editing a query saved on view "3" with view 3 selected takes the else
                // branch and refreshes only the table and view names; picking view "5" afterwards
                // arrives with changed true and calls FillBaseInfo.
                if (changed || queryCtrl.Info.ViewID != drv["BizView_ID"].ToString())
                    queryCtrl.FillBaseInfo(drv.Row);
                else
                {
                    queryCtrl.QueryTableName = drv["SelectSQL"].ToString();
                    queryCtrl.ViewTable = drv["BizView_NAME"].ToString();
                }
                // Fields are reloaded on every call so the field column offers only the selected
                // view's fields.
                queryCtrl.FillFields(BizViewDB.GeBizField(WinConnectionPool.getInstance(), drv["BizView_ID"].ToString()));
            }
            // Runs even when no view is selected, so the grids still show the current condition
            // lists.
            m_Inner = new BindingList<QryCondInfo>(queryCtrl.Info.InnerConds);
            m_User = new BindingList<QryCondInfo>(queryCtrl.Info.UserConds);
            Bind(dgvInner, m_Inner);
            Bind(dgvUser, m_User);
        }

        private void Bind(DataGridView dgv, BindingList<QryCondInfo> list)
        {
            // Turning off auto columns and clearing columns lets Bind run again after a view
            // change without duplicating columns.
            dgv.AutoGenerateColumns = false;
            dgv.Columns.Clear();
            DataGridViewComboBoxColumn field = new DataGridViewComboBoxColumn();
            field.HeaderText = "字段";
            field.DataPropertyName = "Field";
            // A snapshot of queryCtrl.Fields taken at bind time; the cell stores the Code and
            // lists the Name.
            field.DataSource = new List<FieldInfo>(queryCtrl.Fields.Values);
            field.DisplayMember = "Name";
            field.ValueMember = "Code";
            dgv.Columns.Add(field);
            // The leading empty string lets a condition leave the operator blank; the join and
            // sort lists follow the same pattern.
            dgv.Columns.Add(ComboColumn("运算符", "OPSymbol", new string[] { "", "=", ">", "<", ">=", "<=", "<>", "LIKE" }));
            dgv.Columns.Add(TextColumn("条件值", "Condition"));
            dgv.Columns.Add(ComboColumn("连接", "JoinSymbol", new string[] { "", "AND", "OR" }));
            DataGridViewCheckBoxColumn show = new DataGridViewCheckBoxColumn();
            show.HeaderText = "显示";
            show.DataPropertyName = "IsDisplayField";
            dgv.Columns.Add(show);
            dgv.Columns.Add(TextColumn("显示名称", "DisPlayName"));
            dgv.Columns.Add(TextColumn("排序号", "SortNr"));
            dgv.Columns.Add(ComboColumn("排序", "SortType", new string[] { "", "ASC", "DESC" }));
            // Lets the grid's new-row line append QryCondInfo items to the wrapped condition list.
            list.AllowNew = true;
            dgv.DataSource = list;
        }

        /// <summary>
        /// 字段列显示字段的名称(Mono 的下拉单元格不按 DisplayMember 显示它的值)
        /// </summary>
        private void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            FieldInfo field;
            // Only column 0 is changed, and only when its value is a known field code; any other
            // value keeps default formatting.
            if (e.ColumnIndex == 0 && e.Value is string && queryCtrl.Fields.TryGetValue((string)e.Value, out field))
            {
                e.Value = field.Name;
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// 按名称选中的字段存它的字段名(Mono 的下拉单元格存下的是显示的名称)
        /// </summary>
        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgv = (DataGridView)sender;
            // Returns for other columns, header rows, non-string values, and values that are
            // already field codes. That last check also stops the second CellValueChanged raised
            // by the assignment below.
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || !(dgv[0, e.RowIndex].Value is string) || queryCtrl.Fields.ContainsKey((string)dgv[0, e.RowIndex].Value))
                return;
            // Example: picking the name "Amount" stores "Amount", which is not a key, so this loop
            // finds the field with that Name and stores its Code. If several fields share a name,
            // the first one enumerated wins.
            foreach (FieldInfo field in queryCtrl.Fields.Values)
                if (field.Name == (string)dgv[0, e.RowIndex].Value)
                {
                    dgv[0, e.RowIndex].Value = field.Code;
                    return;
                }
        }

        private static DataGridViewColumn TextColumn(string header, string property)
        {
            DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
            col.HeaderText = header;
            col.DataPropertyName = property;
            return col;
        }

        private static DataGridViewColumn ComboColumn(string header, string property, string[] items)
        {
            DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
            col.HeaderText = header;
            col.DataPropertyName = property;
            col.Items.AddRange(items);
            return col;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits the cell being edited so the condition lists hold its value before saving.
            dgvInner.EndEdit();
            dgvUser.EndEdit();
            queryCtrl.Info.QryName = txtName.Text.Trim();
            // ViewID is read from queryCtrl, where FillBaseInfo set it, not from the combo.
            if (queryCtrl.Info.QryName == "" || queryCtrl.Info.ViewID == "")
            {
                MessageBox.Show("请输入查询名称并选择业务视图！", "提示", MessageBoxButtons.OK);
                return;
            }
            // A true result means the name is already used, and nothing is saved.
            if (queryCtrl.CheckRepeat(WinConnectionPool.getInstance()))
            {
                MessageBox.Show("查询名称重复！", "提示", MessageBoxButtons.OK);
                return;
            }
            // A return value of 0 counts as success; any other value is reported as a failure.
            if (queryCtrl.Save() == 0)
            {
                MessageBox.Show("查询已保存！", "提示", MessageBoxButtons.OK);
                // 导航中列出查询的节点重新加载(查询目录与查询结果同步)
                if (OwnerDataCtrl != null)
                    RefreshTree(OwnerDataCtrl.info.BizNavID);
            }
            else
                MessageBox.Show("保存查询失败！", "提示", MessageBoxButtons.OK);
        }
    }
}
