/*
 * Modal dialog that lets the user pick which update to fetch and exposes the choice in m_OPType.
 */
using System;
using System.Windows.Forms;

namespace GALBERIX.ZHTJ.AppClient
{
    public partial class OptionForm : Form
    {
        /// <summary>
        /// Keeps 主动更新 unless the update button sets another value.
        /// </summary>
        public GALBERIX.ZHTJ.Lib.Constant.EDataOperaType m_OPType = GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.主动更新;
        public OptionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three radio buttons share one group, so exactly one check applies; e.g. a checked
        /// cbxGetMsg gives 主动消息更新. Setting DialogResult closes the modal form.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (this.cbxGetMsg.Checked)
                m_OPType = GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.主动消息更新;
            if (this.cbxGetTaskUpdate.Checked)
                m_OPType = GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.主动任务表更新;
            if (this.cbxGetAll.Checked)
				m_OPType = GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.主动更新;
            
            DialogResult = DialogResult.OK;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
