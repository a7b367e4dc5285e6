namespace GALBERIX.ZHTJ.AppClient
{
    partial class OptionForm
    {
        private System.Windows.Forms.RadioButton cbxGetTaskUpdate;
        private System.Windows.Forms.RadioButton cbxGetMsg;
        private System.Windows.Forms.RadioButton cbxGetAll;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;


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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionForm));
            this.cbxGetTaskUpdate = new System.Windows.Forms.RadioButton();
            this.cbxGetMsg = new System.Windows.Forms.RadioButton();
            this.cbxGetAll = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxGetTaskUpdate
            // 
            this.cbxGetTaskUpdate.AutoSize = true;
            this.cbxGetTaskUpdate.Location = new System.Drawing.Point(20, 29);
            this.cbxGetTaskUpdate.Name = "cbxGetTaskUpdate";
            this.cbxGetTaskUpdate.Size = new System.Drawing.Size(131, 16);
            this.cbxGetTaskUpdate.TabIndex = 0;
            this.cbxGetTaskUpdate.Text = "获取最新的任务信息";
            this.cbxGetTaskUpdate.UseVisualStyleBackColor = true;
            // 
            // cbxGetMsg
            // 
            this.cbxGetMsg.AutoSize = true;
            this.cbxGetMsg.Location = new System.Drawing.Point(20, 60);
            this.cbxGetMsg.Name = "cbxGetMsg";
            this.cbxGetMsg.Size = new System.Drawing.Size(119, 16);
            this.cbxGetMsg.TabIndex = 1;
            this.cbxGetMsg.Text = "获取最新催办消息";
            this.cbxGetMsg.UseVisualStyleBackColor = true;
            // 
            // cbxGetAll
            // 
            this.cbxGetAll.AutoSize = true;
            this.cbxGetAll.Checked = true;
            this.cbxGetAll.Location = new System.Drawing.Point(20, 93);
            this.cbxGetAll.Name = "cbxGetAll";
            this.cbxGetAll.Size = new System.Drawing.Size(215, 16);
            this.cbxGetAll.TabIndex = 2;
            this.cbxGetAll.TabStop = true;
            this.cbxGetAll.Text = "同时获取最新的任务信息和催办消息";
            this.cbxGetAll.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button1);
            this.groupBox1.Controls.Add(this.button2);
            this.groupBox1.Controls.Add(this.cbxGetTaskUpdate);
            this.groupBox1.Controls.Add(this.cbxGetAll);
            this.groupBox1.Controls.Add(this.cbxGetMsg);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(340, 192);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "网络连接可用,是否连接服务器获取更新数据";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(19, 124);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(132, 23);
            this.button2.TabIndex = 5;
            this.button2.Text = "获取更新";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(176, 124);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(136, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "不更新,直接进入系统";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(340, 213);
            this.panel1.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(340, 21);
            this.panel2.TabIndex = 6;
            // 
            // OptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(340, 213);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "OptionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择更新类型";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
