/*
 * A dialog that shows the first table of a caller's DataSet in a grid and returns the key values
 * of the organization rows the user confirms. The caller sets PKField and passes the DataSet to
 * the constructor. Load binds the grid. Each confirm button asks for Yes/No, then gathers keys
 * either from every table row or from the selected grid rows into the comma-joined PKValues, and
 * closes with OK. Cancel closes without touching PKValues.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace RALVAZA.Windows.Module.SysManage
{
    public class FormUserOrgRelation : Form
    {
        private ToolStrip toolStrip1;
        private ToolStripButton btnClose;
        private Panel panel1;
        private CheckBox chbSelectAll;
        private ImageList imageList1;
        private ToolStripButton btnConfirmAll;
        private DataGridView dataGridView1;
        private ToolStripButton btnConfirmSelected;
        private Label label1;

        /// <summary>
        /// Only Tables[0] is ever read; a null DataSet leaves the grid unbound.
        /// </summary>
        private DataSet m_ds = null;

        /// <summary>
        /// Must name a column of Tables[0] before a confirm button is pressed; otherwise no keys
        /// are gathered and the "nothing selected" message shows.
        /// </summary>
        public string PKField = "";
        /// <summary>
        /// Holds the result only after the form closes with OK; a No answer leaves the previous
        /// value.
        /// </summary>
        public string PKValues = "";

        private IContainer components = null;

        public FormUserOrgRelation(DataSet ds_UserOrganRL)
        {
            InitializeComponent();
            this.m_ds = ds_UserOrganRL;
            this.WindowState = FormWindowState.Normal;
        }

        private void FormUserManage_Load(object sender, EventArgs e)
        {
            BindGridView();
        }

        #region 绑定数据到GridView
        /// <summary>
        /// 绑定数据到GridView
        /// </summary>
        private void BindGridView()
        {
            if (m_ds != null)
                this.dataGridView1.DataSource = m_ds.Tables[0].DefaultView;
        }
        #endregion

        /// <summary>
        /// Answering No returns false at once, with no message and no change to PKValues.
        /// </summary>
        private bool GetPKValues(bool isAll)
        {
            DialogResult dr = MessageBox.Show("确认要给选定的机构添加用户?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.No)
                return false;

            if (m_ds != null && m_ds.Tables.Count > 0 && m_ds.Tables[0].Columns.Contains(PKField))
            {
                List<DataRow> listDataRow = new List<DataRow>();
                if (isAll == false)
                {
                    foreach (DataGridViewRow dgr in this.dataGridView1.SelectedRows)
                    {
                        // DataBoundItem is a DataRowView because the grid is bound to the table's
                        // DefaultView.
                        listDataRow.Add((dgr.DataBoundItem as DataRowView).Row);
                    }
                }
                else
                {
                    // Walks the table's Rows rather than the view, so any row the grid does not
                    // show is still included.
                    foreach (DataRow dr2 in m_ds.Tables[0].Rows)
                    {
                        listDataRow.Add(dr2);
                    }
                }

                // Keys are collected afresh, each followed by a comma, and the
                // last comma is cut: keys 3 and 7 give "3,7".
                PKValues = "";
                foreach (DataRow dr2 in listDataRow)
                    PKValues += dr2[PKField].ToString() + ",";
                // An empty selection or table leaves PKValues empty, falls through to the message
                // and returns false.
                if (PKValues.Length > 0)
                {
                    PKValues = PKValues.Substring(0, PKValues.Length - 1);
                    return true;
                }
            }
            MessageBox.Show("没有选中任何机构");
            return false;

        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the form when it was shown modally.
            if (GetPKValues(true) == true)
                this.DialogResult = DialogResult.OK;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnConfirmSelected_Click(object sender, EventArgs e)
        {
            if (GetPKValues(false) == true)
                this.DialogResult = DialogResult.OK;
        }

        private void chbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking leaves the current selection in place.
            if (chbSelectAll.Checked == true)
                this.dataGridView1.SelectAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid uses FullRowSelect, so SelectedRows holds whole rows picked by the user;
        /// btnConfirmAll is wired to btnConfirm_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormUserOrgRelation));
            this.toolStrip1 = new ToolStrip();
            this.btnConfirmAll = new ToolStripButton();
            this.btnConfirmSelected = new ToolStripButton();
            this.btnClose = new ToolStripButton();
            this.panel1 = new Panel();
            this.chbSelectAll = new CheckBox();
            this.imageList1 = new ImageList(this.components);
            this.dataGridView1 = new DataGridView();
            this.label1 = new Label();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btnConfirmAll,
            this.btnConfirmSelected,
            this.btnClose});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(826, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnConfirmAll
            // 
            this.btnConfirmAll.Alignment = ToolStripItemAlignment.Right;
            this.btnConfirmAll.Image = ((Image)(resources.GetObject("btnConfirmAll.Image")));
            this.btnConfirmAll.ImageTransparentColor = Color.Magenta;
            this.btnConfirmAll.Name = "btnConfirmAll";
            this.btnConfirmAll.Size = new Size(169, 22);
            this.btnConfirmAll.Text = "为列表中所有机构添加用户";
            this.btnConfirmAll.Click += new EventHandler(this.btnConfirm_Click);
            // 
            // btnConfirmSelected
            // 
            this.btnConfirmSelected.Image = ((Image)(resources.GetObject("btnConfirmSelected.Image")));
            this.btnConfirmSelected.ImageTransparentColor = Color.Magenta;
            this.btnConfirmSelected.Name = "btnConfirmSelected";
            this.btnConfirmSelected.Size = new Size(145, 22);
            this.btnConfirmSelected.Text = "为选中的机构添加用户";
            this.btnConfirmSelected.Click += new EventHandler(this.btnConfirmSelected_Click);
            // 
            // btnClose
            // 
            this.btnClose.Image = ((Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = Color.Magenta;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(49, 22);
            this.btnClose.Text = "取消";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.chbSelectAll);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 388);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(826, 73);
            this.panel1.TabIndex = 3;
            // 
            // chbSelectAll
            // 
            this.chbSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.chbSelectAll.AutoSize = true;
            this.chbSelectAll.Location = new Point(12, 49);
            this.chbSelectAll.Name = "chbSelectAll";
            this.chbSelectAll.Size = new Size(48, 16);
            this.chbSelectAll.TabIndex = 3;
            this.chbSelectAll.Text = "全选";
            this.chbSelectAll.UseVisualStyleBackColor = true;
            this.chbSelectAll.CheckedChanged += new EventHandler(this.chbSelectAll_CheckedChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "052.gif");
            this.imageList1.Images.SetKeyName(1, "015ShowMsg.gif");
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 25);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(826, 363);
            this.dataGridView1.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = Color.Red;
            this.label1.Location = new Point(75, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(539, 48);
            this.label1.TabIndex = 4;
            this.label1.Text = "提示:按住Ctrl键或Shift键可以选中多条记录\r\n\r\n       建议使用“为选定的机构添加用户”按钮来添加用户，\r\n       因为一些特殊的机构自动生成的用户角色可能不正确(如工业部门，武警黄金等中央直属部门)";
            // 
            // FormUserOrgRelation
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(826, 461);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormUserOrgRelation";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "用户机构关系";
            this.Load += new EventHandler(this.FormUserManage_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
