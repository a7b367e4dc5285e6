/*
 * A grid editor for a list of report parameters. The constructor adds one row per parameter and
 * keeps the parameter object in that row's Tag. SaveData validates each typed value and writes it
 * back to its parameter, and OK calls SaveData before closing. When bIsDialog is false the buttons
 * are hidden, so the host must call SaveData itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Report
{
    /// <summary>
    /// 报表参数设置：列出参数(ParamterFieldRunTime)供填值，SaveData 把填的值写回参数
    /// </summary>
    public class ParamterFieldSetupForm : Form
    {
        private ArrayList m_ParamterList = null;
        private DataGridView dgvParamter;
        private Panel pnlButton;
        private Button btnOK;
        private Button btnCancel;

        /// <param name="list">参数集合</param>
        /// <param name="bIsDialog">true 时带确定/取消按钮，作对话框用</param>
        public ParamterFieldSetupForm(ArrayList list, bool bIsDialog)
        {
            m_ParamterList = list;
            InitializeComponent();
            pnlButton.Visible = bIsDialog;
            // The foreach cast throws if the list holds anything other than ParamterFieldRunTime.
            foreach (ParamterFieldRunTime p in m_ParamterList)
            {
                // Rows.Add returns the index of the new row, which is used to attach the parameter
                // to it. A null value shows as an empty cell.
                int i = dgvParamter.Rows.Add(p.Name, TypeName(p.FieldDataType), p.Value == null ? "" : p.Value.ToString());
                dgvParamter.Rows[i].Tag = p;
            }
        }

        private void InitializeComponent()
        {
            this.dgvParamter = new DataGridView();
            this.pnlButton = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.dgvParamter.Dock = DockStyle.Fill;
            this.dgvParamter.AllowUserToAddRows = false;
            this.dgvParamter.AllowUserToDeleteRows = false;
            this.dgvParamter.RowHeadersVisible = false;
            this.dgvParamter.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvParamter.Columns.Add("colName", "参数名称");
            this.dgvParamter.Columns.Add("colType", "类型");
            this.dgvParamter.Columns.Add("colValue", "参数值");
            this.dgvParamter.Columns[0].ReadOnly = true;
            this.dgvParamter.Columns[1].ReadOnly = true;
            this.pnlButton.Dock = DockStyle.Bottom;
            this.pnlButton.Height = 36;
            this.btnOK.Text = "确定";
            this.btnOK.Location = new Point(200, 6);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.Location = new Point(290, 6);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.pnlButton.Controls.Add(this.btnOK);
            this.pnlButton.Controls.Add(this.btnCancel);
            this.ClientSize = new Size(420, 240);
            this.Controls.Add(this.dgvParamter);
            this.Controls.Add(this.pnlButton);
            this.Name = "ParamterFieldSetupForm";
            this.Text = "报表参数";
            this.CancelButton = this.btnCancel;
            this.ResumeLayout(false);
        }

        private static string TypeName(DataType type)
        {
            switch (type)
            {
                case DataType.Numerical: return "数值";
                case DataType.DateTime: return "时间";
                // Any type other than Numerical or DateTime, CharacterString included, is shown as
                // text.
                default: return "字符串";
            }
        }

        /// <summary>
        /// 把表格中填的值写回参数；数值、时间参数的值不合格式时提示并返回 false
        /// </summary>
        public bool SaveData()
        {
            dgvParamter.EndEdit();
            foreach (DataGridViewRow row in dgvParamter.Rows)
            {
                ParamterFieldRunTime p = (ParamterFieldRunTime)row.Tag;
                string strValue = row.Cells["colValue"].Value == null ? "" : row.Cells["colValue"].Value.ToString().Trim();
                double d;
                DateTime t;
                // An empty value passes for every type. Otherwise, a value such as "12a" on a
                // Numerical parameter fails double.TryParse, and saving stops.
                if (strValue != "" && ((p.FieldDataType == DataType.Numerical && !double.TryParse(strValue, out d))
                    || (p.FieldDataType == DataType.DateTime && !DateTime.TryParse(strValue, out t))))
                {
                    MessageBox.Show(this, string.Format("参数“{0}”的值“{1}”不是{2}！", p.Name, strValue, TypeName(p.FieldDataType)), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // The trimmed string is stored, not the parsed number or date. When a later row
                // fails, the rows before it have already been written back.
                p.Value = strValue;
            }
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (SaveData())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
