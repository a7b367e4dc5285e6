namespace GALBERIX.ZHTJ.Lib.Module.TaskQuery
{
    partial class frmQueryResult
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.pnlUserCond = new System.Windows.Forms.Panel();
            this.grpBoxUser = new System.Windows.Forms.GroupBox();
            this.grdUserCond = new SourceGrid.Grid();
            this.pnlResult = new System.Windows.Forms.Panel();
            this.grdResult = new DevExpress.XtraPivotGrid.PivotGridControl();
            this.pnlUserCond.SuspendLayout();
            this.grpBoxUser.SuspendLayout();
            this.pnlResult.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdResult)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(664, 25);
            this.toolStrip1.TabIndex = 13;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // pnlUserCond
            // 
            this.pnlUserCond.BackColor = System.Drawing.SystemColors.Control;
            this.pnlUserCond.Controls.Add(this.grpBoxUser);
            this.pnlUserCond.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlUserCond.Location = new System.Drawing.Point(0, 25);
            this.pnlUserCond.Name = "pnlUserCond";
            this.pnlUserCond.Size = new System.Drawing.Size(664, 93);
            this.pnlUserCond.TabIndex = 14;
            // 
            // grpBoxUser
            // 
            this.grpBoxUser.Controls.Add(this.grdUserCond);
            this.grpBoxUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBoxUser.Location = new System.Drawing.Point(0, 0);
            this.grpBoxUser.Name = "grpBoxUser";
            this.grpBoxUser.Size = new System.Drawing.Size(664, 93);
            this.grpBoxUser.TabIndex = 10;
            this.grpBoxUser.TabStop = false;
            this.grpBoxUser.Text = "输入查询条件";
            // 
            // grdUserCond
            // 
            this.grdUserCond.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grdUserCond.Location = new System.Drawing.Point(3, 46);
            this.grdUserCond.Name = "grdUserCond";
            this.grdUserCond.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            this.grdUserCond.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.grdUserCond.Size = new System.Drawing.Size(658, 44);
            this.grdUserCond.TabIndex = 8;
            this.grdUserCond.TabStop = true;
            this.grdUserCond.ToolTipText = "";
            // 
            // pnlResult
            // 
            this.pnlResult.Controls.Add(this.grdResult);
            this.pnlResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResult.Location = new System.Drawing.Point(0, 118);
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Size = new System.Drawing.Size(664, 350);
            this.pnlResult.TabIndex = 16;
            // 
            // grdResult
            // 
            this.grdResult.Cursor = System.Windows.Forms.Cursors.Default;
            this.grdResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdResult.Location = new System.Drawing.Point(0, 0);
            this.grdResult.Name = "grdResult";
            this.grdResult.Size = new System.Drawing.Size(664, 350);
            this.grdResult.TabIndex = 1;
            // 
            // frmQueryResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(664, 468);
            this.Controls.Add(this.pnlResult);
            this.Controls.Add(this.pnlUserCond);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Name = "frmQueryResult";
            this.Text = "查询结果";
            this.Load += new System.EventHandler(this.frmQueryResult_Load);
            this.pnlUserCond.ResumeLayout(false);
            this.grpBoxUser.ResumeLayout(false);
            this.pnlResult.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdResult)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.Panel pnlUserCond;
        private System.Windows.Forms.GroupBox grpBoxUser;
        private SourceGrid.Grid grdUserCond;
        private System.Windows.Forms.Panel pnlResult;
        private DevExpress.XtraPivotGrid.PivotGridControl grdResult;
    }
}
