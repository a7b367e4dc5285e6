/*
 * Dialog for creating or editing one parameter field inside a caller-supplied ArrayList of
 * ParamterField items. An index below zero means create mode; otherwise the item at that index is
 * edited in place. Load fills the type list and, in edit mode, copies the item into the controls.
 * The OK handler validates the input, writes the controls back, appends a new item to the list and
 * closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using RALVAZA.Windows.ReportDesign.Controls;

namespace RALVAZA.Windows.ReportDesign
{
	/// <summary>
	/// 参数字段编辑窗体
	/// </summary>
	public class ParamterFieldForm : System.Windows.Forms.Form
	{
		#region 控件定义
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox editBox2;
		private System.Windows.Forms.ComboBox uiComboBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ComboBox editBox1;
		#endregion

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 参数字段集合
		/// </summary>
		private System.Collections.ArrayList m_ParamterFieldList = null;

		/// <summary>
		/// 字段索引
		/// </summary>
		private int m_nIndex = -1;

		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="list"></param>
		/// <param name="nIndex"></param>
		public ParamterFieldForm(ArrayList list, int nIndex)
		{
			InitializeComponent();

			// The list is kept by reference, so additions and edits appear directly in the
			// caller's list.
			this.m_ParamterFieldList = list;
			this.m_nIndex = nIndex;
		}
		#endregion

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		
		/// <summary>
		/// button1 is wired to uiButton2_Click, and button2 closes the dialog through its Cancel
		/// DialogResult. editBox1 is an editable combo box, so a name outside its preset items can
		/// also be typed.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.editBox2 = new System.Windows.Forms.TextBox();
			this.uiComboBox1 = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.editBox1 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "参数字段";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.WindowText;
			this.groupBox1.Location = new System.Drawing.Point(80, 24);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(300, 1);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(80, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(41, 12);
			this.label2.TabIndex = 60;
			this.label2.Text = "名称：";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(80, 86);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 12);
			this.label3.TabIndex = 61;
			this.label3.Text = "默认值：";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(80, 122);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(53, 12);
			this.label4.TabIndex = 62;
			this.label4.Text = "值类型：";
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.SystemColors.WindowText;
			this.groupBox2.Location = new System.Drawing.Point(8, 156);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(366, 1);
			this.groupBox2.TabIndex = 64;
			this.groupBox2.TabStop = false;
			// 
			// editBox2
			// 
			this.editBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.editBox2.Location = new System.Drawing.Point(136, 82);
			this.editBox2.Name = "editBox2";
			this.editBox2.Size = new System.Drawing.Size(240, 21);
			this.editBox2.TabIndex = 68;
			// 
			// uiComboBox1
			// 
			this.uiComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uiComboBox1.Location = new System.Drawing.Point(136, 116);
			this.uiComboBox1.Name = "uiComboBox1";
			this.uiComboBox1.Size = new System.Drawing.Size(240, 20);
			this.uiComboBox1.TabIndex = 69;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(207, 168);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 70;
			this.button1.Text = "确定(&O)";
			this.button1.Click += new System.EventHandler(this.uiButton2_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(295, 168);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 71;
			this.button2.Text = "取消(&C)";
			// 
			// editBox1
			// 
			this.editBox1.FormattingEnabled = true;
			this.editBox1.Items.AddRange(new object[] {
														  "省份名称",
														  "直辖市名称",
														  "地市名称",
														  "任务名称",
														  "年份",
														  "月份"});
			this.editBox1.Location = new System.Drawing.Point(136, 48);
			this.editBox1.Name = "editBox1";
			this.editBox1.Size = new System.Drawing.Size(240, 20);
			this.editBox1.TabIndex = 72;
			// 
			// ParamterFieldForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(386, 202);
			this.Controls.Add(this.editBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.uiComboBox1);
			this.Controls.Add(this.editBox2);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ParamterFieldForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "创建参数字段";
			this.Load += new System.EventHandler(this.ParamterFieldForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// 确认事件
		/// </summary>
		private void uiButton2_Click(object sender, System.EventArgs e)
		{
			ParamterField pfield = null;
			// Empty and duplicate names are checked only when creating. Names are compared after
			// trimming and are case-sensitive, so typing " x " is rejected when "x" already
			// exists. Every list element must be a ParamterField, or the foreach cast throws.
			if(this.m_nIndex < 0) 
			{
				if(this.editBox1.Text.Trim() == "")
				{
					MessageBox.Show(this, "参数字段名称不能为空！", "创建参数字段", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					this.editBox1.Select();
					return;
				}

				foreach (ParamterField item in this.m_ParamterFieldList) 
				{
					if(item.Name == this.editBox1.Text.Trim()) 
					{
						MessageBox.Show(this, string.Format("名称为：{0} 的参数字段已经存在！", item.Name), "创建参数字段",
							MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						this.editBox1.Select();
						return;
					}
				}
				pfield = new ParamterField(FieldType.Paramter);
			}
			else 
			{
				pfield = this.m_ParamterFieldList[m_nIndex] as ParamterField;
			}

			pfield.Name = this.editBox1.Text.Trim();
			pfield.DefaultValue = this.editBox2.Text.Trim();
				
			// Indexes 0, 1 and 2 map to string, numeric and date-time, in the order Load adds the
			// items. Changing that order in one place needs the same change in the other.
			if(this.uiComboBox1.SelectedIndex == 0)
				pfield.FieldDataType = DataType.CharacterString;
			else if(this.uiComboBox1.SelectedIndex == 1)
				pfield.FieldDataType = DataType.Numerical;
			else if(this.uiComboBox1.SelectedIndex == 2)
				pfield.FieldDataType = DataType.DateTime;
				
			// Only a new field is appended, because an edited one is already in the list. Setting
			// DialogResult closes the modal dialog.
			if(this.m_nIndex < 0) this.m_ParamterFieldList.Add(pfield);
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Load事件
		/// </summary>
		private void ParamterFieldForm_Load(object sender, System.EventArgs e)
		{
			this.uiComboBox1.Items.Add("字符串");
			this.uiComboBox1.Items.Add("数值");
			this.uiComboBox1.Items.Add("时间");

			// String is the default type. In edit mode, a FieldDataType outside the three mapped
			// values leaves this default selected.
			this.uiComboBox1.SelectedIndex = 0;
			this.editBox1.Select();

			if(this.m_nIndex >= 0) 
			{
				this.Text = "编辑参数字段属性";
				ParamterField pfield = this.m_ParamterFieldList[m_nIndex] as ParamterField;

				this.editBox2.Text = pfield.DefaultValue;
				this.editBox1.Text = pfield.Name;

				if(pfield.FieldDataType == DataType.CharacterString)
				{
					this.uiComboBox1.SelectedIndex = 0;
				}
				else if(pfield.FieldDataType == DataType.Numerical)
				{
					this.uiComboBox1.SelectedIndex = 1;
				}
				else if(pfield.FieldDataType == DataType.DateTime)
				{
					this.uiComboBox1.SelectedIndex = 2;
				}
				// The name box is disabled while editing, so the name cannot change and the
				// uniqueness check in the OK handler is not needed. Focus moves to the
				// default-value box instead.
				this.editBox1.Enabled = false;
				this.editBox1.BackColor = Color.White;
				this.editBox2.Select();
			}
		}
	}
}
