namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
    partial class TaskImOnLine
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskImOnLine));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnImport = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.lblwarn = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pbxOffLine = new System.Windows.Forms.PictureBox();
            this.gbxImpOption = new System.Windows.Forms.GroupBox();
            this.cbxCustomImp = new System.Windows.Forms.RadioButton();
            this.cbxAutoImp = new System.Windows.Forms.RadioButton();
            this.lblTips = new System.Windows.Forms.Label();
            this.grpOffLine = new System.Windows.Forms.GroupBox();
            this.lblTipOffLine = new System.Windows.Forms.Label();
            this.cbxForceImp = new System.Windows.Forms.RadioButton();
            this.cbxNormalImp = new System.Windows.Forms.RadioButton();
            this.cbxOffLine = new System.Windows.Forms.RadioButton();
            this.pbxOnline = new System.Windows.Forms.PictureBox();
            this.cbxOnline = new System.Windows.Forms.RadioButton();
            this.txtLogs = new System.Windows.Forms.RichTextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxOffLine)).BeginInit();
            this.gbxImpOption.SuspendLayout();
            this.grpOffLine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxOnline)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnImport,
            this.btnClose});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(826, 40);
            this.toolStrip1.TabIndex = 12;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnImport
            // 
            this.btnImport.Image = ((System.Drawing.Image)(resources.GetObject("btnImport.Image")));
            this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(60, 37);
            this.btnImport.Text = "获取任务";
            this.btnImport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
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
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.ProgressBar1,
            this.lblwarn});
            this.statusStrip1.Location = new System.Drawing.Point(0, 594);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(826, 22);
            this.statusStrip1.TabIndex = 20;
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
            this.ProgressBar1.Maximum = 200;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(250, 16);
            this.ProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressBar1.Visible = false;
            // 
            // lblwarn
            // 
            this.lblwarn.ForeColor = System.Drawing.Color.Blue;
            this.lblwarn.IsLink = true;
            this.lblwarn.Name = "lblwarn";
            this.lblwarn.Size = new System.Drawing.Size(24, 17);
            this.lblwarn.Text = "Tip";
            this.lblwarn.Visible = false;
            this.lblwarn.Click += new System.EventHandler(this.lblwarn_Click);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(826, 554);
            this.panel1.TabIndex = 21;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pbxOffLine);
            this.splitContainer1.Panel1.Controls.Add(this.gbxImpOption);
            this.splitContainer1.Panel1.Controls.Add(this.grpOffLine);
            this.splitContainer1.Panel1.Controls.Add(this.cbxOffLine);
            this.splitContainer1.Panel1.Controls.Add(this.pbxOnline);
            this.splitContainer1.Panel1.Controls.Add(this.cbxOnline);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.txtLogs);
            this.splitContainer1.Size = new System.Drawing.Size(822, 550);
            this.splitContainer1.SplitterDistance = 578;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 21;
            // 
            // pbxOffLine
            // 
            this.pbxOffLine.Image = ((System.Drawing.Image)(resources.GetObject("pbxOffLine.Image")));
            this.pbxOffLine.Location = new System.Drawing.Point(30, 322);
            this.pbxOffLine.Name = "pbxOffLine";
            this.pbxOffLine.Size = new System.Drawing.Size(420, 228);
            this.pbxOffLine.TabIndex = 17;
            this.pbxOffLine.TabStop = false;
            this.pbxOffLine.Visible = false;
            // 
            // gbxImpOption
            // 
            this.gbxImpOption.Controls.Add(this.cbxCustomImp);
            this.gbxImpOption.Controls.Add(this.cbxAutoImp);
            this.gbxImpOption.Controls.Add(this.lblTips);
            this.gbxImpOption.Location = new System.Drawing.Point(203, 22);
            this.gbxImpOption.Name = "gbxImpOption";
            this.gbxImpOption.Size = new System.Drawing.Size(351, 120);
            this.gbxImpOption.TabIndex = 15;
            this.gbxImpOption.TabStop = false;
            this.gbxImpOption.Text = "导入选项";
            // 
            // cbxCustomImp
            // 
            this.cbxCustomImp.AutoSize = true;
            this.cbxCustomImp.Location = new System.Drawing.Point(22, 63);
            this.cbxCustomImp.Name = "cbxCustomImp";
            this.cbxCustomImp.Size = new System.Drawing.Size(83, 16);
            this.cbxCustomImp.TabIndex = 1;
            this.cbxCustomImp.Text = "自定义获取";
            this.toolTip1.SetToolTip(this.cbxCustomImp, "系统将获取当前服务器上可用的任务列表,\r\n您可以通过选择某个具体任务,\r\n从而将其相关信息导入本地程序中");
            this.cbxCustomImp.UseVisualStyleBackColor = true;
            this.cbxCustomImp.CheckedChanged += new System.EventHandler(this.RadionBtn_CheckChanged);
            // 
            // cbxAutoImp
            // 
            this.cbxAutoImp.AutoSize = true;
            this.cbxAutoImp.Checked = true;
            this.cbxAutoImp.Location = new System.Drawing.Point(22, 30);
            this.cbxAutoImp.Name = "cbxAutoImp";
            this.cbxAutoImp.Size = new System.Drawing.Size(71, 16);
            this.cbxAutoImp.TabIndex = 0;
            this.cbxAutoImp.TabStop = true;
            this.cbxAutoImp.Text = "自动获取";
            this.toolTip1.SetToolTip(this.cbxAutoImp, "系统会自动根据当前的系统状态,\r\n通过网络服务器更新本地任务相关信息");
            this.cbxAutoImp.UseVisualStyleBackColor = true;
            this.cbxAutoImp.CheckedChanged += new System.EventHandler(this.RadionBtn_CheckChanged);
            // 
            // lblTips
            // 
            this.lblTips.AutoSize = true;
            this.lblTips.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lblTips.ForeColor = System.Drawing.Color.Green;
            this.lblTips.Location = new System.Drawing.Point(20, 97);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(269, 12);
            this.lblTips.TabIndex = 16;
            this.lblTips.Text = "自动获取，自动获取并更新当前最新任务相关信息";
            // 
            // grpOffLine
            // 
            this.grpOffLine.Controls.Add(this.lblTipOffLine);
            this.grpOffLine.Controls.Add(this.cbxForceImp);
            this.grpOffLine.Controls.Add(this.cbxNormalImp);
            this.grpOffLine.Enabled = false;
            this.grpOffLine.Location = new System.Drawing.Point(203, 157);
            this.grpOffLine.Name = "grpOffLine";
            this.grpOffLine.Size = new System.Drawing.Size(351, 131);
            this.grpOffLine.TabIndex = 18;
            this.grpOffLine.TabStop = false;
            this.grpOffLine.Text = "导入选项";
            // 
            // lblTipOffLine
            // 
            this.lblTipOffLine.AutoSize = true;
            this.lblTipOffLine.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.lblTipOffLine.ForeColor = System.Drawing.Color.Green;
            this.lblTipOffLine.Location = new System.Drawing.Point(20, 107);
            this.lblTipOffLine.Name = "lblTipOffLine";
            this.lblTipOffLine.Size = new System.Drawing.Size(305, 12);
            this.lblTipOffLine.TabIndex = 16;
            this.lblTipOffLine.Text = "非强制导入，某些已存在的任务信息将不会被写入数据库";
            // 
            // cbxForceImp
            // 
            this.cbxForceImp.AutoSize = true;
            this.cbxForceImp.Enabled = false;
            this.cbxForceImp.Location = new System.Drawing.Point(22, 63);
            this.cbxForceImp.Name = "cbxForceImp";
            this.cbxForceImp.Size = new System.Drawing.Size(71, 16);
            this.cbxForceImp.TabIndex = 1;
            this.cbxForceImp.Text = "强制导入";
            this.toolTip1.SetToolTip(this.cbxForceImp, "选择的数据文件中包含的任务信息,\r\n将覆盖本地系统中某些已经存在的任务信息");
            this.cbxForceImp.UseVisualStyleBackColor = true;
            this.cbxForceImp.CheckedChanged += new System.EventHandler(this.cbxForceImp_CheckedChanged);
            // 
            // cbxNormalImp
            // 
            this.cbxNormalImp.AutoSize = true;
            this.cbxNormalImp.Checked = true;
            this.cbxNormalImp.Location = new System.Drawing.Point(22, 31);
            this.cbxNormalImp.Name = "cbxNormalImp";
            this.cbxNormalImp.Size = new System.Drawing.Size(83, 16);
            this.cbxNormalImp.TabIndex = 0;
            this.cbxNormalImp.TabStop = true;
            this.cbxNormalImp.Text = "非强制导入";
            this.toolTip1.SetToolTip(this.cbxNormalImp, "系统将根据本地系统状况,\r\n把选择的数据文件中的任务信息有选择性的\r\n导入到本地系统中");
            this.cbxNormalImp.UseVisualStyleBackColor = true;
            this.cbxNormalImp.CheckedChanged += new System.EventHandler(this.cbxForceImp_CheckedChanged);
            // 
            // cbxOffLine
            // 
            this.cbxOffLine.AutoSize = true;
            this.cbxOffLine.Location = new System.Drawing.Point(16, 52);
            this.cbxOffLine.Name = "cbxOffLine";
            this.cbxOffLine.Size = new System.Drawing.Size(143, 16);
            this.cbxOffLine.TabIndex = 20;
            this.cbxOffLine.Text = "通过本地文件导入任务";
            this.cbxOffLine.UseVisualStyleBackColor = true;
            this.cbxOffLine.CheckedChanged += new System.EventHandler(this.cbxOnline_CheckedChanged);
            // 
            // pbxOnline
            // 
            this.pbxOnline.Image = ((System.Drawing.Image)(resources.GetObject("pbxOnline.Image")));
            this.pbxOnline.Location = new System.Drawing.Point(30, 311);
            this.pbxOnline.Name = "pbxOnline";
            this.pbxOnline.Size = new System.Drawing.Size(420, 228);
            this.pbxOnline.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxOnline.TabIndex = 13;
            this.pbxOnline.TabStop = false;
            // 
            // cbxOnline
            // 
            this.cbxOnline.AutoSize = true;
            this.cbxOnline.Checked = true;
            this.cbxOnline.Location = new System.Drawing.Point(16, 22);
            this.cbxOnline.Name = "cbxOnline";
            this.cbxOnline.Size = new System.Drawing.Size(155, 16);
            this.cbxOnline.TabIndex = 19;
            this.cbxOnline.TabStop = true;
            this.cbxOnline.Text = "通过网络获取并导入任务";
            this.cbxOnline.UseVisualStyleBackColor = true;
            this.cbxOnline.CheckedChanged += new System.EventHandler(this.cbxOnline_CheckedChanged);
            // 
            // txtLogs
            // 
            this.txtLogs.BackColor = System.Drawing.SystemColors.WindowText;
            this.txtLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtLogs.ForeColor = System.Drawing.Color.Lime;
            this.txtLogs.Location = new System.Drawing.Point(0, 0);
            this.txtLogs.Name = "txtLogs";
            this.txtLogs.ReadOnly = true;
            this.txtLogs.Size = new System.Drawing.Size(234, 546);
            this.txtLogs.TabIndex = 12;
            this.txtLogs.Text = "导入日志 : ";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "dat";
            this.openFileDialog1.Filter = "数据文件|*.dat";
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.SystemColors.ControlText;
            this.toolTip1.ForeColor = System.Drawing.Color.Lime;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // TaskImOnLine
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(826, 616);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Name = "TaskImOnLine";
            this.Text = "TaskReOnLine";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxOffLine)).EndInit();
            this.gbxImpOption.ResumeLayout(false);
            this.gbxImpOption.PerformLayout();
            this.grpOffLine.ResumeLayout(false);
            this.grpOffLine.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxOnline)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnImport;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar ProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel lblwarn;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pbxOnline;
        private System.Windows.Forms.RichTextBox txtLogs;
        private System.Windows.Forms.GroupBox gbxImpOption;
        private System.Windows.Forms.RadioButton cbxCustomImp;
        private System.Windows.Forms.RadioButton cbxAutoImp;
        private System.Windows.Forms.Label lblTips;
        private System.Windows.Forms.PictureBox pbxOffLine;
        private System.Windows.Forms.GroupBox grpOffLine;
        private System.Windows.Forms.RadioButton cbxForceImp;
        private System.Windows.Forms.RadioButton cbxNormalImp;
        private System.Windows.Forms.RadioButton cbxOffLine;
        private System.Windows.Forms.RadioButton cbxOnline;
        private System.Windows.Forms.Label lblTipOffLine;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
