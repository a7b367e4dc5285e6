namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    partial class UserDefRelation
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.chbSelectAll = new System.Windows.Forms.CheckBox();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.dgvRecordRelation = new System.Windows.Forms.DataGridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnDelRecordFieldRelation = new System.Windows.Forms.Button();
            this.btnAddRecordFieldRelation = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.dgvTablerelation = new System.Windows.Forms.DataGridView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnDelTablFieldCondition = new System.Windows.Forms.Button();
            this.btnAddTablFieldCondition = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.dgvFormFieldRelation = new System.Windows.Forms.DataGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnDelFieldRelation = new System.Windows.Forms.Button();
            this.btnAddConditon = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.dataGridViewCheckBoxColumn2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormFieldRelationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Columns = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column18 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column22 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column23 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.RelationNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RelationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Message = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Expression = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RelationTypeNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column20 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column21 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn4 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RecordFieldRelationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column17 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column13 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column14 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column15 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column16 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column19 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.tabPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecordRelation)).BeginInit();
            this.panel4.SuspendLayout();
            this.tabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTablerelation)).BeginInit();
            this.panel3.SuspendLayout();
            this.tabPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormFieldRelation)).BeginInit();
            this.panel2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Controls.Add(this.chbSelectAll);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 472);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(632, 25);
            this.panel1.TabIndex = 3;
            //
            // chbSelectAll
            //
            this.chbSelectAll.AutoSize = true;
            this.chbSelectAll.Location = new System.Drawing.Point(10, 6);
            this.chbSelectAll.Name = "chbSelectAll";
            this.chbSelectAll.Size = new System.Drawing.Size(48, 16);
            this.chbSelectAll.TabIndex = 2;
            this.chbSelectAll.Text = "全选";
            this.chbSelectAll.UseVisualStyleBackColor = true;
            this.chbSelectAll.CheckedChanged += new System.EventHandler(this.chbSelectAll_CheckedChanged);
            //
            // tabPage5
            //
            this.tabPage5.Controls.Add(this.dgvRecordRelation);
            this.tabPage5.Controls.Add(this.panel4);
            this.tabPage5.Location = new System.Drawing.Point(4, 21);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(624, 472);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "记录间关系";
            this.tabPage5.UseVisualStyleBackColor = true;
            //
            // dgvRecordRelation
            //
            this.dgvRecordRelation.AllowUserToAddRows = false;
            this.dgvRecordRelation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvRecordRelation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn4,
            this.Column9,
            this.RecordFieldRelationName,
            this.Column17,
            this.Column11,
            this.Column12,
            this.Column13,
            this.Column14,
            this.Column15,
            this.Column16,
            this.Column19});
            this.dgvRecordRelation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvRecordRelation.Location = new System.Drawing.Point(0, 37);
            this.dgvRecordRelation.Name = "dgvRecordRelation";
            this.dgvRecordRelation.RowHeadersVisible = false;
            this.dgvRecordRelation.RowTemplate.Height = 23;
            this.dgvRecordRelation.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvRecordRelation.Size = new System.Drawing.Size(624, 435);
            this.dgvRecordRelation.TabIndex = 22;
            this.dgvRecordRelation.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvRecordRelation_CellDoubleClick);
            //
            // panel4
            //
            this.panel4.Controls.Add(this.btnDelRecordFieldRelation);
            this.panel4.Controls.Add(this.btnAddRecordFieldRelation);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(624, 37);
            this.panel4.TabIndex = 21;
            //
            // btnDelRecordFieldRelation
            //
            this.btnDelRecordFieldRelation.Location = new System.Drawing.Point(95, 5);
            this.btnDelRecordFieldRelation.Name = "btnDelRecordFieldRelation";
            this.btnDelRecordFieldRelation.Size = new System.Drawing.Size(87, 24);
            this.btnDelRecordFieldRelation.TabIndex = 3;
            this.btnDelRecordFieldRelation.Text = "删除";
            this.btnDelRecordFieldRelation.UseVisualStyleBackColor = true;
            this.btnDelRecordFieldRelation.Click += new System.EventHandler(this.btnDelRecordFieldRelation_Click);
            //
            // btnAddRecordFieldRelation
            //
            this.btnAddRecordFieldRelation.Location = new System.Drawing.Point(8, 5);
            this.btnAddRecordFieldRelation.Name = "btnAddRecordFieldRelation";
            this.btnAddRecordFieldRelation.Size = new System.Drawing.Size(87, 24);
            this.btnAddRecordFieldRelation.TabIndex = 2;
            this.btnAddRecordFieldRelation.Text = "添加";
            this.btnAddRecordFieldRelation.UseVisualStyleBackColor = true;
            this.btnAddRecordFieldRelation.Click += new System.EventHandler(this.btnAddRecordFieldRelation_Click);
            //
            // tabPage4
            //
            this.tabPage4.Controls.Add(this.dgvTablerelation);
            this.tabPage4.Controls.Add(this.panel3);
            this.tabPage4.Location = new System.Drawing.Point(4, 21);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(624, 472);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "表单间关系";
            this.tabPage4.UseVisualStyleBackColor = true;
            //
            // dgvTablerelation
            //
            this.dgvTablerelation.AllowUserToAddRows = false;
            this.dgvTablerelation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTablerelation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn3,
            this.RelationNum,
            this.RelationName,
            this.Column2,
            this.Message,
            this.Expression,
            this.RelationTypeNum,
            this.Column6,
            this.Column10,
            this.Column20,
            this.Column21});
            this.dgvTablerelation.Location = new System.Drawing.Point(0, 37);
            this.dgvTablerelation.Name = "dgvTablerelation";
            this.dgvTablerelation.RowHeadersVisible = false;
            this.dgvTablerelation.RowTemplate.Height = 23;
            this.dgvTablerelation.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTablerelation.Size = new System.Drawing.Size(624, 435);
            this.dgvTablerelation.TabIndex = 17;
            this.dgvTablerelation.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTablerelation_CellDoubleClick);
            //
            // panel3
            //
            this.panel3.Controls.Add(this.btnDelTablFieldCondition);
            this.panel3.Controls.Add(this.btnAddTablFieldCondition);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(624, 37);
            this.panel3.TabIndex = 16;
            //
            // btnDelTablFieldCondition
            //
            this.btnDelTablFieldCondition.Location = new System.Drawing.Point(95, 5);
            this.btnDelTablFieldCondition.Name = "btnDelTablFieldCondition";
            this.btnDelTablFieldCondition.Size = new System.Drawing.Size(87, 24);
            this.btnDelTablFieldCondition.TabIndex = 3;
            this.btnDelTablFieldCondition.Text = "删除";
            this.btnDelTablFieldCondition.UseVisualStyleBackColor = true;
            this.btnDelTablFieldCondition.Click += new System.EventHandler(this.btnDelTablFieldCondition_Click);
            //
            // btnAddTablFieldCondition
            //
            this.btnAddTablFieldCondition.Location = new System.Drawing.Point(8, 5);
            this.btnAddTablFieldCondition.Name = "btnAddTablFieldCondition";
            this.btnAddTablFieldCondition.Size = new System.Drawing.Size(87, 24);
            this.btnAddTablFieldCondition.TabIndex = 2;
            this.btnAddTablFieldCondition.Text = "添加";
            this.btnAddTablFieldCondition.UseVisualStyleBackColor = true;
            this.btnAddTablFieldCondition.Click += new System.EventHandler(this.btnAddTablFieldCondition_Click);
            //
            // tabPage3
            //
            this.tabPage3.Controls.Add(this.dgvFormFieldRelation);
            this.tabPage3.Controls.Add(this.panel2);
            this.tabPage3.Location = new System.Drawing.Point(4, 21);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(624, 472);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "指标间关系";
            this.tabPage3.UseVisualStyleBackColor = true;
            //
            // dgvFormFieldRelation
            //
            this.dgvFormFieldRelation.AllowUserToAddRows = false;
            this.dgvFormFieldRelation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormFieldRelation.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn2,
            this.Column1,
            this.FormFieldRelationName,
            this.Columns,
            this.Column3,
            this.Column4,
            this.Column5,
            this.Column7,
            this.Column8,
            this.Column18,
            this.Column22,
            this.Column23});
            this.dgvFormFieldRelation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFormFieldRelation.Location = new System.Drawing.Point(0, 37);
            this.dgvFormFieldRelation.Name = "dgvFormFieldRelation";
            this.dgvFormFieldRelation.RowHeadersVisible = false;
            this.dgvFormFieldRelation.RowTemplate.Height = 23;
            this.dgvFormFieldRelation.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFormFieldRelation.Size = new System.Drawing.Size(624, 435);
            this.dgvFormFieldRelation.TabIndex = 12;
            this.dgvFormFieldRelation.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFormFieldRelation_CellDoubleClick);
            //
            // panel2
            //
            this.panel2.Controls.Add(this.btnDelFieldRelation);
            this.panel2.Controls.Add(this.btnAddConditon);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(624, 37);
            this.panel2.TabIndex = 11;
            //
            // btnDelFieldRelation
            //
            this.btnDelFieldRelation.Location = new System.Drawing.Point(95, 5);
            this.btnDelFieldRelation.Name = "btnDelFieldRelation";
            this.btnDelFieldRelation.Size = new System.Drawing.Size(87, 24);
            this.btnDelFieldRelation.TabIndex = 9;
            this.btnDelFieldRelation.Text = "删除";
            this.btnDelFieldRelation.UseVisualStyleBackColor = true;
            this.btnDelFieldRelation.Click += new System.EventHandler(this.btnDelFieldRelation_Click);
            //
            // btnAddConditon
            //
            this.btnAddConditon.Location = new System.Drawing.Point(8, 5);
            this.btnAddConditon.Name = "btnAddConditon";
            this.btnAddConditon.Size = new System.Drawing.Size(87, 24);
            this.btnAddConditon.TabIndex = 10;
            this.btnAddConditon.Text = "添加";
            this.btnAddConditon.UseVisualStyleBackColor = true;
            this.btnAddConditon.Click += new System.EventHandler(this.btnAddConditon_Click);
            //
            // tabControl1
            //
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage5);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(632, 497);
            this.tabControl1.TabIndex = 2;
            //
            // dataGridViewCheckBoxColumn2
            //
            this.dataGridViewCheckBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewCheckBoxColumn2.HeaderText = "选";
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.Width = 23;
            //
            // Column1
            //
            this.Column1.DataPropertyName = "RelationNum";
            this.Column1.HeaderText = "关系编号";
            this.Column1.Name = "Column1";
            this.Column1.Visible = false;
            //
            // FormFieldRelationName
            //
            this.FormFieldRelationName.DataPropertyName = "RelationName";
            this.FormFieldRelationName.HeaderText = "关系名称";
            this.FormFieldRelationName.Name = "FormFieldRelationName";
            //
            // Columns
            //
            this.Columns.DataPropertyName = "ChiExpression";
            this.Columns.HeaderText = "关系表达式";
            this.Columns.Name = "Columns";
            this.Columns.Width = 300;
            //
            // Column3
            //
            this.Column3.DataPropertyName = "Message";
            this.Column3.HeaderText = "提示信息";
            this.Column3.Name = "Column3";
            //
            // Column4
            //
            this.Column4.DataPropertyName = "Expression";
            this.Column4.HeaderText = "表达式";
            this.Column4.Name = "Column4";
            this.Column4.Visible = false;
            //
            // Column5
            //
            this.Column5.DataPropertyName = "RelationTypeNum";
            this.Column5.HeaderText = "关系类型";
            this.Column5.Name = "Column5";
            this.Column5.Visible = false;
            //
            // Column7
            //
            this.Column7.DataPropertyName = "TaskFormID";
            this.Column7.HeaderText = "表单ID";
            this.Column7.Name = "Column7";
            this.Column7.Visible = false;
            //
            // Column8
            //
            this.Column8.DataPropertyName = "TaskInfoID";
            this.Column8.HeaderText = "任务ID";
            this.Column8.Name = "Column8";
            this.Column8.Visible = false;
            //
            // Column18
            //
            this.Column18.DataPropertyName = "IsAutoCalculate";
            this.Column18.HeaderText = "是否自动计算";
            this.Column18.Name = "Column18";
            this.Column18.Visible = false;
            //
            // Column22
            //
            this.Column22.DataPropertyName = "ManageOrganID";
            this.Column22.HeaderText = "管理机构ID";
            this.Column22.Name = "Column22";
            this.Column22.Visible = false;
            //
            // Column23
            //
            this.Column23.DataPropertyName = "UserID";
            this.Column23.HeaderText = "用户ID";
            this.Column23.Name = "Column23";
            this.Column23.Visible = false;
            //
            // dataGridViewCheckBoxColumn3
            //
            this.dataGridViewCheckBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewCheckBoxColumn3.HeaderText = "选";
            this.dataGridViewCheckBoxColumn3.Name = "dataGridViewCheckBoxColumn3";
            this.dataGridViewCheckBoxColumn3.Width = 23;
            //
            // RelationNum
            //
            this.RelationNum.DataPropertyName = "RelationNum";
            this.RelationNum.HeaderText = "序号";
            this.RelationNum.Name = "RelationNum";
            this.RelationNum.Visible = false;
            //
            // RelationName
            //
            this.RelationName.DataPropertyName = "RelationName";
            this.RelationName.HeaderText = "关系名称";
            this.RelationName.Name = "RelationName";
            //
            // Column2
            //
            this.Column2.DataPropertyName = "ChiExpression";
            this.Column2.HeaderText = "关系表达式";
            this.Column2.Name = "Column2";
            this.Column2.Width = 300;
            //
            // Message
            //
            this.Message.DataPropertyName = "Message";
            this.Message.HeaderText = "提示信息";
            this.Message.Name = "Message";
            //
            // Expression
            //
            this.Expression.DataPropertyName = "Expression";
            this.Expression.HeaderText = "表达式";
            this.Expression.Name = "Expression";
            this.Expression.Visible = false;
            //
            // RelationTypeNum
            //
            this.RelationTypeNum.DataPropertyName = "RelationTypeNum";
            this.RelationTypeNum.HeaderText = "类型编号";
            this.RelationTypeNum.Name = "RelationTypeNum";
            this.RelationTypeNum.Visible = false;
            //
            // Column6
            //
            this.Column6.DataPropertyName = "TaskInfoID";
            this.Column6.HeaderText = "任务编号";
            this.Column6.Name = "Column6";
            this.Column6.Visible = false;
            //
            // Column10
            //
            this.Column10.DataPropertyName = "IsAutoCalculate";
            this.Column10.HeaderText = "Column10";
            this.Column10.Name = "Column10";
            this.Column10.Visible = false;
            //
            // Column20
            //
            this.Column20.DataPropertyName = "ManageOrganID";
            this.Column20.HeaderText = "管理机构ID";
            this.Column20.Name = "Column20";
            this.Column20.Visible = false;
            //
            // Column21
            //
            this.Column21.DataPropertyName = "UserID";
            this.Column21.HeaderText = "用户ID";
            this.Column21.Name = "Column21";
            this.Column21.Visible = false;
            //
            // dataGridViewCheckBoxColumn4
            //
            this.dataGridViewCheckBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewCheckBoxColumn4.HeaderText = "选";
            this.dataGridViewCheckBoxColumn4.Name = "dataGridViewCheckBoxColumn4";
            this.dataGridViewCheckBoxColumn4.Width = 23;
            //
            // Column9
            //
            this.Column9.DataPropertyName = "RelationNum";
            this.Column9.HeaderText = "关系编号";
            this.Column9.Name = "Column9";
            this.Column9.Visible = false;
            //
            // RecordFieldRelationName
            //
            this.RecordFieldRelationName.DataPropertyName = "RelationName";
            this.RecordFieldRelationName.HeaderText = "关系名称";
            this.RecordFieldRelationName.Name = "RecordFieldRelationName";
            //
            // Column17
            //
            this.Column17.DataPropertyName = "ChiExpression";
            this.Column17.HeaderText = "关系表达式";
            this.Column17.Name = "Column17";
            this.Column17.Width = 300;
            //
            // Column11
            //
            this.Column11.DataPropertyName = "Message";
            this.Column11.HeaderText = "提示信息";
            this.Column11.Name = "Column11";
            //
            // Column12
            //
            this.Column12.DataPropertyName = "Expression";
            this.Column12.HeaderText = "表达式";
            this.Column12.Name = "Column12";
            this.Column12.Visible = false;
            //
            // Column13
            //
            this.Column13.DataPropertyName = "TaskInfoID";
            this.Column13.HeaderText = "任务ID";
            this.Column13.Name = "Column13";
            this.Column13.Visible = false;
            //
            // Column14
            //
            this.Column14.DataPropertyName = "RelationTypeNum";
            this.Column14.HeaderText = "关系类型";
            this.Column14.Name = "Column14";
            this.Column14.Visible = false;
            //
            // Column15
            //
            this.Column15.DataPropertyName = "PreTaskInfoID";
            this.Column15.HeaderText = "历史同期任务ID";
            this.Column15.Name = "Column15";
            this.Column15.Visible = false;
            //
            // Column16
            //
            this.Column16.DataPropertyName = "ManageOrganID";
            this.Column16.HeaderText = "管理机构ID";
            this.Column16.Name = "Column16";
            this.Column16.Visible = false;
            //
            // Column19
            //
            this.Column19.DataPropertyName = "UserID";
            this.Column19.HeaderText = "用户ID";
            this.Column19.Name = "Column19";
            this.Column19.Visible = false;
            //
            // UserDefRelation
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 497);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tabControl1);
            this.Name = "UserDefRelation";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户自定义条件";
            this.Load += new System.EventHandler(this.UserDefRelation_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvRecordRelation)).EndInit();
            this.panel4.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTablerelation)).EndInit();
            this.panel3.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormFieldRelation)).EndInit();
            this.panel2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chbSelectAll;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.DataGridView dgvFormFieldRelation;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnDelFieldRelation;
        private System.Windows.Forms.Button btnAddConditon;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Button btnDelRecordFieldRelation;
        private System.Windows.Forms.Button btnAddRecordFieldRelation;
        private System.Windows.Forms.DataGridView dgvTablerelation;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button btnDelTablFieldCondition;
        private System.Windows.Forms.Button btnAddTablFieldCondition;
        private System.Windows.Forms.DataGridView dgvRecordRelation;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn RecordFieldRelationName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column17;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column12;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column13;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column14;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column15;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column16;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column19;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn RelationNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn RelationName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Message;
        private System.Windows.Forms.DataGridViewTextBoxColumn Expression;
        private System.Windows.Forms.DataGridViewTextBoxColumn RelationTypeNum;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column20;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column21;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn FormFieldRelationName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Columns;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column18;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column22;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column23;
    }
}
