/*
 * Lets the user pick an organization and one or more tasks, or a client configuration file, and
 * write the task definitions, optionally with their filled-in data, to a local .dat file. On load
 * it builds two trees from the database. The organization tree is rooted at the logged-in user's
 * own organization and grows one level each time a node is selected. The task tree holds class
 * nodes with released tasks as leaves. Confirm turns the three radio groups into a numeric export
 * type, wraps the checked nodes into TaskPack objects and asks for a file name. It then hands the
 * work to a DataUpdateModule, whose before, during and after events drive the progress bar and log
 * box. The _isExportDone flag is cleared while an export runs, and Close is ignored until it is
 * set again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using RALVAZA.Base;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree ;
using RALVAZA.Windows.Entity;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    public class TaskExport : AbstractDataWindow  
    {
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnConfirm;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Maximum is set to 450 in InitializeComponent; the progress handlers move it in steps of
        /// Maximum/10, which is 45.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar ProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        /// <summary>
        /// Shows the latest progress message; clicking it resets the bar and the log, but only once
        /// the bar is full.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel lblwarn;
        private Panel panel1;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        /// <summary>
        /// Hidden until configuration-file mode is chosen; on load it is moved onto the spot of
        /// gbxDataType, which is hidden whenever this panel is shown.
        /// </summary>
        private Panel pnlConfig;
        private Label label2;
        private TextBox txtConfigPath;
        private Button btnBlowser;
        private SplitContainer splitContainer3;
        /// <summary>
        /// Assigned to OrgTree on load; all tree logic goes through that alias.
        /// </summary>
        private TreeView treeView2;
        /// <summary>
        /// Assigned to TaskTree on load; all tree logic goes through that alias.
        /// </summary>
        private TreeView treeView1;
        private Panel pnlExpType;
        protected RadioButton cbxOffLine;
        protected RadioButton cbxOnline;
        private Panel panel2;
        protected RadioButton cbxExpAllData;
        protected RadioButton cbxExpTaskInfo;
        private GroupBox gbxDataType;
        private GroupBox gbxSelectType;
        private GroupBox gbxExpType;
        private Panel pnlTaskType;
        protected RadioButton cbxExpSelectTasks;
        protected RadioButton cbxExpByConf;
        private ToolTip toolTip1;
        private Panel panel3;
        private Button btnSortedTask;
        private Button btnAllTask;
        private Panel panel4;
        /// <summary>
        /// Read-only log box that every progress handler appends to.
        /// </summary>
        protected RichTextBox txtLogs;
        private Panel panel6;
        private Panel panel5;
        protected Button btnClearLogs;

        #region Windows 窗体设计器生成的代码
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The data-type radios call RadionBtnCheckChanged through CheckedChanged, while the
        /// selection-type radios call it through Click; the save dialog defaults to .dat files.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskExport));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnConfirm = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.lblwarn = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbxExpType = new System.Windows.Forms.GroupBox();
            this.pnlExpType = new System.Windows.Forms.Panel();
            this.cbxOffLine = new System.Windows.Forms.RadioButton();
            this.cbxOnline = new System.Windows.Forms.RadioButton();
            this.gbxDataType = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbxExpAllData = new System.Windows.Forms.RadioButton();
            this.cbxExpTaskInfo = new System.Windows.Forms.RadioButton();
            this.gbxSelectType = new System.Windows.Forms.GroupBox();
            this.pnlTaskType = new System.Windows.Forms.Panel();
            this.cbxExpSelectTasks = new System.Windows.Forms.RadioButton();
            this.cbxExpByConf = new System.Windows.Forms.RadioButton();
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtConfigPath = new System.Windows.Forms.TextBox();
            this.btnBlowser = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.treeView2 = new System.Windows.Forms.TreeView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnSortedTask = new System.Windows.Forms.Button();
            this.btnAllTask = new System.Windows.Forms.Button();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnClearLogs = new System.Windows.Forms.Button();
            this.panel5 = new System.Windows.Forms.Panel();
            this.txtLogs = new System.Windows.Forms.RichTextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbxExpType.SuspendLayout();
            this.pnlExpType.SuspendLayout();
            this.gbxDataType.SuspendLayout();
            this.panel2.SuspendLayout();
            this.gbxSelectType.SuspendLayout();
            this.pnlTaskType.SuspendLayout();
            this.pnlConfig.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();

            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnConfirm,
            this.btnClose});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(881, 40);
            this.toolStrip1.TabIndex = 10;
            this.toolStrip1.Text = "toolStrip1";
            this.btnConfirm.Image = ((System.Drawing.Image)(resources.GetObject("btnConfirm.Image")));
            this.btnConfirm.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(44, 37);
            this.btnConfirm.Text = "确  定";
            this.btnConfirm.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(44, 37);
            this.btnClose.Text = "关  闭";
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "f_closed2005-05-31.ico");
            this.imageList1.Images.SetKeyName(1, "f_open2005-05-31.ico");
            this.imageList1.Images.SetKeyName(2, "Settings 22002-11-18.ico");
            this.imageList1.Images.SetKeyName(3, "ServerSearch.ico");
            this.saveFileDialog1.DefaultExt = "dat";
            this.saveFileDialog1.Filter = "数据文件|*.dat";
            this.saveFileDialog1.Title = "导出数据另存为";
            this.openFileDialog1.DefaultExt = "xml";
            this.openFileDialog1.Filter = "客户端配置文件(*.dat)|*.dat|所有文件|*.*";
            this.openFileDialog1.SupportMultiDottedExtensions = true;
            this.openFileDialog1.Title = "打开配置文件";
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.ProgressBar1,
            this.lblwarn});
            this.statusStrip1.Location = new System.Drawing.Point(0, 497);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(881, 26);
            this.statusStrip1.TabIndex = 18;
            this.statusStrip1.Text = "statusStrip1";
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(63, 21);
            this.toolStripStatusLabel1.Text = "任务进度 :";
            this.ProgressBar1.ForeColor = System.Drawing.Color.ForestGreen;
            this.ProgressBar1.Maximum = 450;
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(450, 20);
            this.lblwarn.ForeColor = System.Drawing.Color.Blue;
            this.lblwarn.IsLink = true;
            this.lblwarn.Name = "lblwarn";
            this.lblwarn.Size = new System.Drawing.Size(24, 21);
            this.lblwarn.Text = "Tip";
            this.lblwarn.Click += new System.EventHandler(this.lblwarn_Click);
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(881, 457);
            this.panel1.TabIndex = 19;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.gbxExpType);
            this.splitContainer1.Panel1.Controls.Add(this.gbxDataType);
            this.splitContainer1.Panel1.Controls.Add(this.gbxSelectType);
            this.splitContainer1.Panel1.Controls.Add(this.pnlConfig);
            this.splitContainer1.Panel1MinSize = 30;
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(881, 457);
            this.splitContainer1.SplitterDistance = 93;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 18;
            this.gbxExpType.Controls.Add(this.pnlExpType);
            this.gbxExpType.Location = new System.Drawing.Point(390, 10);
            this.gbxExpType.Name = "gbxExpType";
            this.gbxExpType.Size = new System.Drawing.Size(184, 100);
            this.gbxExpType.TabIndex = 31;
            this.gbxExpType.TabStop = false;
            this.gbxExpType.Text = "数据导出方式";
            this.pnlExpType.Controls.Add(this.cbxOffLine);
            this.pnlExpType.Controls.Add(this.cbxOnline);
            this.pnlExpType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExpType.Location = new System.Drawing.Point(3, 17);
            this.pnlExpType.Name = "pnlExpType";
            this.pnlExpType.Size = new System.Drawing.Size(178, 80);
            this.pnlExpType.TabIndex = 23;
            this.cbxOffLine.AutoSize = true;
            this.cbxOffLine.Checked = true;
            this.cbxOffLine.Location = new System.Drawing.Point(23, 44);
            this.cbxOffLine.Name = "cbxOffLine";
            this.cbxOffLine.Size = new System.Drawing.Size(107, 16);
            this.cbxOffLine.TabIndex = 25;
            this.cbxOffLine.TabStop = true;
            this.cbxOffLine.Text = "导出为本地文件";
            this.toolTip1.SetToolTip(this.cbxOffLine, "将导出的数据保存为本地文件");
            this.cbxOffLine.UseVisualStyleBackColor = true;
            this.cbxOnline.AutoSize = true;
            this.cbxOnline.Location = new System.Drawing.Point(23, 18);
            this.cbxOnline.Name = "cbxOnline";
            this.cbxOnline.Size = new System.Drawing.Size(119, 16);
            this.cbxOnline.TabIndex = 26;
            this.cbxOnline.Text = "导出至网络服务器";
            this.toolTip1.SetToolTip(this.cbxOnline, "通过网络将导出的数据传输到服务器上\r\n");
            this.cbxOnline.UseVisualStyleBackColor = true;
            this.gbxDataType.Controls.Add(this.panel2);
            this.gbxDataType.Location = new System.Drawing.Point(201, 10);
            this.gbxDataType.Name = "gbxDataType";
            this.gbxDataType.Size = new System.Drawing.Size(174, 100);
            this.gbxDataType.TabIndex = 30;
            this.gbxDataType.TabStop = false;
            this.gbxDataType.Text = "导出数据类型";
            this.panel2.Controls.Add(this.cbxExpAllData);
            this.panel2.Controls.Add(this.cbxExpTaskInfo);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 17);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(168, 80);
            this.panel2.TabIndex = 24;
            this.cbxExpAllData.AutoSize = true;
            this.cbxExpAllData.Location = new System.Drawing.Point(23, 44);
            this.cbxExpAllData.Name = "cbxExpAllData";
            this.cbxExpAllData.Size = new System.Drawing.Size(107, 16);
            this.cbxExpAllData.TabIndex = 25;
            this.cbxExpAllData.Text = "任务信息及数据";
            this.toolTip1.SetToolTip(this.cbxExpAllData, "导出某次任务的定义信息以及其相应的填报数据\r\n您只能导出本单位的数据");
            this.cbxExpAllData.UseVisualStyleBackColor = true;
            this.cbxExpAllData.CheckedChanged += new System.EventHandler(this.RadionBtnCheckChanged);
            this.cbxExpTaskInfo.AutoSize = true;
            this.cbxExpTaskInfo.Checked = true;
            this.cbxExpTaskInfo.Location = new System.Drawing.Point(23, 18);
            this.cbxExpTaskInfo.Name = "cbxExpTaskInfo";
            this.cbxExpTaskInfo.Size = new System.Drawing.Size(71, 16);
            this.cbxExpTaskInfo.TabIndex = 26;
            this.cbxExpTaskInfo.TabStop = true;
            this.cbxExpTaskInfo.Text = "任务信息";
            this.toolTip1.SetToolTip(this.cbxExpTaskInfo, "仅仅导出某次任务的定义信息");
            this.cbxExpTaskInfo.UseVisualStyleBackColor = true;
            this.cbxExpTaskInfo.CheckedChanged += new System.EventHandler(this.RadionBtnCheckChanged);
            this.gbxSelectType.Controls.Add(this.pnlTaskType);
            this.gbxSelectType.Location = new System.Drawing.Point(11, 10);
            this.gbxSelectType.Name = "gbxSelectType";
            this.gbxSelectType.Size = new System.Drawing.Size(174, 100);
            this.gbxSelectType.TabIndex = 29;
            this.gbxSelectType.TabStop = false;
            this.gbxSelectType.Text = "任务选择方式";
            this.pnlTaskType.Controls.Add(this.cbxExpSelectTasks);
            this.pnlTaskType.Controls.Add(this.cbxExpByConf);
            this.pnlTaskType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTaskType.Location = new System.Drawing.Point(3, 17);
            this.pnlTaskType.Name = "pnlTaskType";
            this.pnlTaskType.Size = new System.Drawing.Size(168, 80);
            this.pnlTaskType.TabIndex = 28;

            this.cbxExpSelectTasks.AutoSize = true;
            this.cbxExpSelectTasks.Checked = true;
            this.cbxExpSelectTasks.Location = new System.Drawing.Point(22, 18);
            this.cbxExpSelectTasks.Name = "cbxExpSelectTasks";
            this.cbxExpSelectTasks.Size = new System.Drawing.Size(95, 16);
            this.cbxExpSelectTasks.TabIndex = 27;
            this.cbxExpSelectTasks.TabStop = true;
            this.cbxExpSelectTasks.Text = "手工选定任务";
            this.toolTip1.SetToolTip(this.cbxExpSelectTasks, "请选择某个机构及任务列表中一个或多个任务");
            this.cbxExpSelectTasks.UseVisualStyleBackColor = true;
            this.cbxExpSelectTasks.Click += new System.EventHandler(this.RadionBtnCheckChanged);
            this.cbxExpByConf.AutoSize = true;
            this.cbxExpByConf.Location = new System.Drawing.Point(22, 44);
            this.cbxExpByConf.Name = "cbxExpByConf";
            this.cbxExpByConf.Size = new System.Drawing.Size(131, 16);
            this.cbxExpByConf.TabIndex = 24;
            this.cbxExpByConf.Text = "客户端配置文件选定";
            this.toolTip1.SetToolTip(this.cbxExpByConf, "通过选择某个客户端的配置文件来导出数据");
            this.cbxExpByConf.UseVisualStyleBackColor = true;
            this.cbxExpByConf.Click += new System.EventHandler(this.RadionBtnCheckChanged);
            this.pnlConfig.Controls.Add(this.label2);
            this.pnlConfig.Controls.Add(this.txtConfigPath);
            this.pnlConfig.Controls.Add(this.btnBlowser);
            this.pnlConfig.Location = new System.Drawing.Point(580, 20);
            this.pnlConfig.Name = "pnlConfig";
            this.pnlConfig.Size = new System.Drawing.Size(317, 63);
            this.pnlConfig.TabIndex = 22;
            this.pnlConfig.Visible = false;
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Green;
            this.label2.Location = new System.Drawing.Point(3, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 22;
            this.label2.Text = "选择配置文件";
            this.txtConfigPath.Enabled = false;
            this.txtConfigPath.Location = new System.Drawing.Point(40, 34);
            this.txtConfigPath.Name = "txtConfigPath";
            this.txtConfigPath.Size = new System.Drawing.Size(274, 21);
            this.txtConfigPath.TabIndex = 20;
            this.btnBlowser.Location = new System.Drawing.Point(3, 32);
            this.btnBlowser.Name = "btnBlowser";
            this.btnBlowser.Size = new System.Drawing.Size(31, 23);
            this.btnBlowser.TabIndex = 21;
            this.btnBlowser.Text = "...";
            this.btnBlowser.UseVisualStyleBackColor = true;
            this.btnBlowser.Click += new System.EventHandler(this.btnBlowser_Click);
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
            this.splitContainer2.Panel2.Controls.Add(this.panel6);
            this.splitContainer2.Panel2.Controls.Add(this.panel5);
            this.splitContainer2.Size = new System.Drawing.Size(879, 352);
            this.splitContainer2.SplitterDistance = 631;
            this.splitContainer2.SplitterWidth = 8;
            this.splitContainer2.TabIndex = 2;
            this.splitContainer3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Panel1.Controls.Add(this.treeView2);
            this.splitContainer3.Panel2.Controls.Add(this.panel4);
            this.splitContainer3.Panel2.Controls.Add(this.panel3);
            this.splitContainer3.Size = new System.Drawing.Size(631, 352);
            this.splitContainer3.SplitterDistance = 306;
            this.splitContainer3.SplitterWidth = 6;
            this.splitContainer3.TabIndex = 0;
            this.treeView2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.treeView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView2.Location = new System.Drawing.Point(0, 0);
            this.treeView2.Name = "treeView2";
            this.treeView2.Size = new System.Drawing.Size(302, 348);
            this.treeView2.TabIndex = 4;
            this.treeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OrgTree_AfterSelect);
            this.panel4.Controls.Add(this.treeView1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(315, 312);
            this.panel4.TabIndex = 5;
            this.treeView1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(315, 312);
            this.treeView1.TabIndex = 3;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TaskTree_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TaskTree_AfterSelected);
            this.panel3.Controls.Add(this.btnSortedTask);
            this.panel3.Controls.Add(this.btnAllTask);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 312);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(315, 36);
            this.panel3.TabIndex = 4;
            this.btnSortedTask.Location = new System.Drawing.Point(94, 10);
            this.btnSortedTask.Name = "btnSortedTask";
            this.btnSortedTask.Size = new System.Drawing.Size(75, 23);
            this.btnSortedTask.TabIndex = 1;
            this.btnSortedTask.Text = "可导出任务";
            this.toolTip1.SetToolTip(this.btnSortedTask, "所有可导出的任务");
            this.btnSortedTask.UseVisualStyleBackColor = true;
            this.btnSortedTask.Click += new System.EventHandler(this.btnSortedTask_Click);
            this.btnAllTask.Location = new System.Drawing.Point(13, 10);
            this.btnAllTask.Name = "btnAllTask";
            this.btnAllTask.Size = new System.Drawing.Size(75, 23);
            this.btnAllTask.TabIndex = 0;
            this.btnAllTask.Text = "所有任务";
            this.toolTip1.SetToolTip(this.btnAllTask, "所有已发布的任务,包括超过了有效期的任务,过期的任务只能通过离线的方式导出");
            this.btnAllTask.UseVisualStyleBackColor = true;
            this.btnAllTask.Click += new System.EventHandler(this.btnAllTask_Click);
            this.panel6.Controls.Add(this.btnClearLogs);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 312);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(236, 36);
            this.panel6.TabIndex = 5;
            this.btnClearLogs.Location = new System.Drawing.Point(12, 8);
            this.btnClearLogs.Name = "btnClearLogs";
            this.btnClearLogs.Size = new System.Drawing.Size(66, 23);
            this.btnClearLogs.TabIndex = 0;
            this.btnClearLogs.Text = "清除日志";
            this.toolTip1.SetToolTip(this.btnClearLogs, "所有已发布的任务,包括超过了有效期的任务,过期的任务只能通过离线的方式导出");
            this.btnClearLogs.UseVisualStyleBackColor = true;
            this.btnClearLogs.Click += new System.EventHandler(this.btnClearLogs_Click);
            this.panel5.Controls.Add(this.txtLogs);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(236, 348);
            this.panel5.TabIndex = 1;
            this.txtLogs.BackColor = System.Drawing.SystemColors.WindowText;
            this.txtLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogs.ForeColor = System.Drawing.Color.Lime;
            this.txtLogs.Location = new System.Drawing.Point(0, 0);
            this.txtLogs.Name = "txtLogs";
            this.txtLogs.ReadOnly = true;
            this.txtLogs.Size = new System.Drawing.Size(236, 348);
            this.txtLogs.TabIndex = 0;
            this.txtLogs.Text = "导出日志 : ";
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.BackColor = System.Drawing.SystemColors.ControlText;
            this.toolTip1.ForeColor = System.Drawing.Color.Lime;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "提示";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(881, 523);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TaskExport";
            this.Text = "任务导出";
            this.Load += new System.EventHandler(this.TaskExport_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.gbxExpType.ResumeLayout(false);
            this.pnlExpType.ResumeLayout(false);
            this.pnlExpType.PerformLayout();
            this.gbxDataType.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gbxSelectType.ResumeLayout(false);
            this.pnlTaskType.ResumeLayout(false);
            this.pnlTaskType.PerformLayout();
            this.pnlConfig.ResumeLayout(false);
            this.pnlConfig.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Running counter shared by the three progress handlers; it is kept apart from
        /// ProgressBar1.Value because OnUpdate lets the counter pass Maximum while the bar stays
        /// put.
        /// </summary>
        private int iProgressCount = 0;
        /// <summary>
        /// True while idle. btnConfirm_Click clears it; every exit path of ExportOffLine and both
        /// ExportTask overloads set it back, and btnClose_Click refuses to close while it is false.
        /// </summary>
        protected bool _isExportDone = true;
        public TaskExport()
        {
            InitializeComponent();
            // Placeholders only; the MakeTree overloads replace both with query results.
            m_OrgTreeDS = new DataSet();
            m_TaskDS = new DataSet();
        }
        /// <summary>
        /// 页面加载
        /// </summary>
        private void TaskExport_Load(object sender, System.EventArgs e)
        {
            // The aliases must be set before the tree builders below, which work on OrgTree and
            // TaskTree rather than on the designer fields.
            OrgTree = this.treeView2;
            TaskTree = this.treeView1;
            OrgTree.ImageList = this.imageList1;
            TaskTree.ImageList = this.imageList1;
            // GetClientType fetches the pooled connection itself when it is given null.
            Database db = null;
            m_ClientType = (GALBERIX.ZHTJ.Lib.Constant.ClientType)GetClientType(db);
            db = null;
            // With m_Check false, the first BeforeCheck on the org tree runs its single-check
            // logic.
            m_Check = false;
            CreatOrganizeTree();
            CreatTaskTree();
            // An AppClient cannot export by configuration file, so manual selection is forced.
            if (m_ClientType == GALBERIX.ZHTJ.Lib.Constant.ClientType.AppClient)
            {
                cbxExpByConf.Enabled = false;
                cbxExpSelectTasks.Checked = true;
            }
            // Places the config panel next to where gbxDataType sits (201,10);
            // RadionBtnCheckChanged hides that group whenever the panel is shown.
            pnlConfig.Location = new System.Drawing.Point(202, 10);
        }
        /// <summary>
        /// 创建单位列表
        /// </summary>
        private void CreatOrganizeTree()
        {
            WinUser winUser = LoginUser.CreateInstance();
            // Roots the org tree at the logged-in user's organization, with checkboxes.
            MakeTree(ref OrgTree, "Sys_OrganClass", true, true, "OrganClassID", winUser.OrganID.ToString());
            // Keeps at most one organization checked; see OrgTree_BeforeCheck.
            OrgTree.BeforeCheck += new TreeViewCancelEventHandler(this.OrgTree_BeforeCheck);
        }
        /// <summary>
        /// 创建任务树
        /// </summary>
        private void CreatTaskTree()
        {
            // Class rows come from tbTaskClass and task rows from tbTaskInfo, joined on
            // TaskClassID and shown by Title; this variant lists only tasks still within their end
            // date.
            MakeTree(ref TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");
        }
        #region 机构树/任务树相关操作
        /// <summary>
        /// Pre-order walk that collects the Tag (a DataRow) of every checked node under nd,
        /// including nd itself. Because of the order, the first entry is the first checked node met
        /// top-down.
        /// </summary>
        private void GetSelectedNode(TreeNode nd, ref ArrayList ValueArray)
        {
            if (nd.Checked) ValueArray.Add(nd.Tag);
            if (nd.Nodes.Count > 0)
            {
                foreach (TreeNode node in nd.Nodes)
                {
                    GetSelectedNode(node, ref ValueArray);
                }
            }
        }

        /// <summary>
        /// Unchecks every node in td's subtree except tdCur. Setting Checked raises BeforeCheck
        /// again, which is why the caller guards the call with m_Check.
        /// </summary>
        private void CheckTreeNode(TreeNode td, TreeNode tdCur)
        {
            if (td != tdCur)
            {
                td.Checked = false;
            }
            if (td.Nodes.Count > 0)
            {
                foreach (TreeNode node in td.Nodes)
                {
                    CheckTreeNode(node, tdCur);
                }
            }
        }
        private void TaskTree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Class nodes carry ImageIndex 0 and task nodes 2, so a check on a class node is
            // undone and only tasks can end up selected. The reset raises AfterCheck again, but
            // that call sees Checked false and does nothing.
            if ((e.Node.ImageIndex == 0) && (e.Node.Checked)) e.Node.Checked = false;

        }

        private void TaskTree_AfterSelected(object sender, TreeViewEventArgs e)
        {
            e.Node.Expand();
        }
        /// <summary>
        /// Recursively adds subclass nodes under node, then the task leaves of each subclass. For
        /// deep 1 and parentID 5 the filter reads "ClassDeep=2 and Class1ID=5": rows one level down
        /// whose ancestor column at the current depth matches. parentID is inserted unquoted, so it
        /// must be numeric text.
        /// </summary>
        private void AddNode(TreeNode node, DataSet ds, string parentID, string ClassName, int deep,
            string m_strKey, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField)
        {
            DataTable dt = ds.Tables[0];
            DataRow dr;
            TreeNode tn;
            DataRow[] drArr = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);

            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr[ClassName].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 0;
                tn.SelectedImageIndex = 1;
                node.Nodes.Add(tn);
                // Recurses with this row's key as the next parentID and depth+1.
                AddNode(tn, ds, dr[m_strKey].ToString(), "ClassName", deep + 1, m_strKey,
                    strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                // Task leaves are added after the subclasses, so within a class the subclasses are
                // listed first.
                AddNode_File(tn, strRaltionTableName, strRelationField,
                    dr[m_strKey].ToString(), strShowField);
                //任务/数据包树，若该节点子节点为空，则移除该分类节点
                if (tn.Nodes.Count == 0) tn.Remove();
            }
        }
        /// <summary>
        /// Same walk as AddNode, but its leaves come from AddNode_File2, which ignores the end
        /// date; the all-tasks tree is built through this version.
        /// </summary>
        private void AddNode4(TreeNode node, DataSet ds, string parentID, string ClassName, int deep,
            string m_strKey, string strRaltionTableName, string strRelationField, string strRelationValue, string strShowField)
        {
            DataTable dt = ds.Tables[0];
            DataRow dr;
            TreeNode tn;
            DataRow[] drArr = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);

            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr[ClassName].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 0;
                tn.SelectedImageIndex = 1;
                node.Nodes.Add(tn);
                AddNode4(tn, ds, dr[m_strKey].ToString(), "ClassName", deep + 1, m_strKey,
                    strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                AddNode_File2(tn, strRaltionTableName, strRelationField,
                    dr[m_strKey].ToString(), strShowField);
                //任务/数据包树，若该节点子节点为空，则移除该分类节点
                if (tn.Nodes.Count == 0) tn.Remove();
            }
        }
        /// <summary>
        /// Adds one leaf for each row of SubTableName whose RelationField equals the class key,
        /// whose TaskStatusNum is 2 and whose EndDate is today or later. Leaves use ImageIndex 2,
        /// so TaskTree_AfterCheck lets them be checked. Their Tag is the full row, from which
        /// ExportTaskCheck reads TaskInfoID, Title and TaskStatusNum.
        /// </summary>
        private void AddNode_File(TreeNode node, string SubTableName, string RelationField, string RelationFieldValue, string strShowField)
        {
            string strSQL = "select * from {0} where ({1}={2}) and (TaskStatusNum = 2) and (EndDate >= {3})";
            string DateTime = System.DateTime.Now.ToString("yyyy-MM-dd");
            // The date literal depends on the client type: ManageClient gets a single-quoted
            // yyyy-MM-dd string, and any other type gets the same text wrapped in # as a
            // Jet/Access-style date literal.
            if (m_ClientType == GALBERIX.ZHTJ.Lib.Constant.ClientType.ManageClient)
                DateTime = "'" + DateTime + "'";
            else
                DateTime = "#" + DateTime + "#";

            strSQL = string.Format(strSQL, SubTableName, RelationField, RelationFieldValue, DateTime);
            Database db = WinConnectionPool.getInstance();
            DataSet ds = db.ExecuteDataset(strSQL);
            TreeNode node4;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                node4 = new TreeNode();
                node4.Text = dr[strShowField].ToString();
                node4.Tag = dr;
                node4.ImageIndex = 2;
                node4.SelectedImageIndex = 2;
                node.Nodes.Add(node4);
            } 
        }
        /// <summary>
        /// Same as AddNode_File without the EndDate condition, so released tasks past their end
        /// date still appear.
        /// </summary>
        private void AddNode_File2(TreeNode node, string SubTableName, string RelationField, string RelationFieldValue, string strShowField)
        {
            string strSQL = "select * from {0} where ({1}={2}) and (TaskStatusNum = 2) ";
            strSQL = string.Format(strSQL, SubTableName, RelationField, RelationFieldValue);

            Database db = WinConnectionPool.getInstance();
            DataSet ds = db.ExecuteDataset(strSQL);
            TreeNode node4;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                node4 = new TreeNode();
                node4.Text = dr[strShowField].ToString();
                node4.Tag = dr;
                node4.ImageIndex = 2;
                node4.SelectedImageIndex = 2;
                node.Nodes.Add(node4);
            }

        }
        /// <summary>
        /// Rebuilds the task tree from scratch. It loads the whole class table into m_TaskDS and
        /// adds each depth-1 class as a root. Subclasses are filled through AddNode and the root's
        /// own tasks through AddNode_File, and each root is expanded. Empty roots stay in the tree;
        /// only nested class nodes without children are removed.
        /// </summary>
        private void MakeTree(ref TreeView treeView1, string strTableName, string strRaltionTableName, string strRelationField,
            string strRelationValue, string strShowField, bool bHasCheck, bool bSingleCheck, string m_strKey)
        {
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();
            string strSQL = "select * from " + strTableName;
            m_TaskDS = db.ExecuteDataset(strSQL);

            DataRow dr;
            TreeNode tn;

            DataRow[] drArr = m_TaskDS.Tables[0].Select("ClassDeep=1");
            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr["ClassName"].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 0;
                tn.SelectedImageIndex = 1;
                treeView1.Nodes.Add(tn);
                AddNode(tn, m_TaskDS, "1", "ClassName", 1, m_strKey,
                    strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                AddNode_File(tn, strRaltionTableName, strRelationField,
                     dr[m_strKey].ToString(), strShowField);
                tn.Expand();
            }

            // Checkboxes appear on every node, and TaskTree_AfterCheck keeps class nodes
            // unchecked.
            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
        }
        /// <summary>
        /// Same as the task MakeTree, but it goes through AddNode4 and AddNode_File2, so released
        /// tasks past their end date are included; btnAllTask_Click calls it.
        /// </summary>
        private void MakeTree2(ref TreeView treeView1, string strTableName, string strRaltionTableName, string strRelationField,
            string strRelationValue, string strShowField, bool bHasCheck, bool bSingleCheck, string m_strKey)
        {
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();
            string strSQL = "select * from " + strTableName;
            m_TaskDS = db.ExecuteDataset(strSQL);

            DataRow dr;
            TreeNode tn;

            DataRow[] drArr = m_TaskDS.Tables[0].Select("ClassDeep=1");
            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr["ClassName"].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 0;
                tn.SelectedImageIndex = 1;
                treeView1.Nodes.Add(tn);
                AddNode4(tn, m_TaskDS, "1", "ClassName", 1, m_strKey,
                    strRaltionTableName, strRelationField, dr[m_strKey].ToString(), strShowField);

                AddNode_File2(tn, strRaltionTableName, strRelationField,
                    dr[m_strKey].ToString(), strShowField);
                tn.Expand();
            }

            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
        }
        /// <summary>
        /// Adds only the direct children of node, one level, from the already-loaded org DataSet,
        /// with ImageIndex 3. It returns at once if node already has children, so selecting a node
        /// again adds nothing twice. For deep 2 and parentID 7 the filter is "ClassDeep=3 and
        /// Class2ID=7".
        /// </summary>
        private void AddNode2(TreeNode node, DataSet ds, string parentID, string ClassName, int deep, string m_strKey)
        {
            if (node.Nodes.Count > 0) return;
            DataTable dt = ds.Tables[0];
            DataRow dr;
            TreeNode tn;
            DataRow[] drArr = dt.Select("ClassDeep=" + (deep + 1).ToString() + " and Class" + deep.ToString() + "ID=" + parentID);

            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr[ClassName].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 3;
                tn.SelectedImageIndex = 3;
                node.Nodes.Add(tn);
            }
        }
        /// <summary>
        /// First reads the ClassDeep of OrgID, then loads every row whose Class{deep}ID column
        /// equals OrgID: the organization and everything beneath it. For deep "2" and OrgID 7 the
        /// second query is "select * from Sys_OrganClass where Class2ID = 7". Roots are the rows at
        /// that depth, with one level of children added now and deeper levels added on selection. A
        /// null ExecuteScalar result makes ToString throw.
        /// </summary>
        private void MakeTree(ref TreeView treeView1, string strTableName, bool bHasCheck, bool bSingleCheck, string m_strKey, string OrgID)
        {
            treeView1.Nodes.Clear();
            Database db = WinConnectionPool.getInstance();
            string strSQL = "select ClassDeep from " + strTableName + " where OrganClassID = " + OrgID;
            string deep = db.ExecuteScalar(strSQL).ToString();
            strSQL = string.Format("select * from {0} where Class{1}ID = {2} ", strTableName, deep, OrgID);
            m_OrgTreeDS = db.ExecuteDataset(strSQL);

            DataRow dr;
            TreeNode tn;

            DataRow[] drArr = m_OrgTreeDS.Tables[0].Select("ClassDeep=" + deep);
            foreach (DataRow r in drArr)
            {
                dr = r;
                tn = new TreeNode();
                tn.Text = dr["ClassName"].ToString();
                tn.Tag = dr;
                tn.ImageIndex = 3;
                tn.SelectedImageIndex = 3;
                treeView1.Nodes.Add(tn);
                AddNode2(tn, m_OrgTreeDS, OrgID, "ClassName",
                    int.Parse(deep), m_strKey);
                tn.Expand();
            }

            if (bHasCheck)
            {
                treeView1.CheckBoxes = true;
            }
        }
        /// <summary>
        /// Lazy expansion: selecting an org node adds its direct children from m_OrgTreeDS, using
        /// the row's own OrganClassID and ClassDeep, then expands the node. The tree therefore
        /// grows one level per selection.
        /// </summary>
        private void OrgTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            if (node != null && node.Tag != null)
            {
                DataRow dr = node.Tag as DataRow;
                AddNode2(node, m_OrgTreeDS, dr["OrganClassID"].ToString(), "ClassName", int.Parse(dr["ClassDeep"].ToString()), "OrganClassID");
                node.Expand();
            }
        }

        /// <summary>
        /// Single-check rule for the org tree. Before any node's check state changes, every other
        /// node under the first root is unchecked, and the node is remembered in m_OrgCheckNode for
        /// CreatFileName. m_Check stops the nested BeforeCheck events raised by CheckTreeNode from
        /// re-entering. m_OrgCheckNode is set even when the user is unchecking the node.
        /// </summary>
        private void OrgTree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (!m_Check)
            {
                m_Check = true;
                CheckTreeNode(OrgTree.Nodes[0], e.Node);
                m_OrgCheckNode = e.Node;
                m_Check = false;
            }
        }
        /// <summary>
        /// 获取用户类型
        /// </summary>
        protected int GetClientType(RALVAZA.Base.DataAccess.Database db)
        {
            // A null db means the pooled connection is used.
            if (db == null) db = WinConnectionPool.getInstance();
            // DataBaseType 1 gives 2 and 0 gives 4; any other value keeps the default 2. Callers
            // cast the result to ClientType or pass it to CreateWinClient.
            int RetValue = 2;
            switch (db.DataBaseType)
            {
                case 1: RetValue = 2; break;
                case 0: RetValue = 4; break;
            }
            return RetValue;
        }
        #endregion
        #region 相关操作
        protected void RegEvent(ref GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule dum)
        {
            // AfterUpdate is routed to AfterExport, which also handles the "EndTask" marker.
            dum.BeforUpdate += new EventHandler(BeforeUpDate);
            dum.OnUpdate += new EventHandler(OnUpdate);
            dum.AfterUpdate += new EventHandler(AfterExport);
        }
        protected void UnRegEvent(ref GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule dum)
        {
            dum.BeforUpdate -= dum.BeforUpdate;
            dum.OnUpdate -= dum.OnUpdate;
            dum.AfterUpdate -= dum.AfterUpdate;
        }
        /// <summary>
        /// 生成填报机信息
        /// </summary>
        protected GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo CreatClientInfo()
        {
            // Built from the logged-in user's own ID and organization; the config-file export uses
            // it.
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo ci = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo();
            ci.UserID = LoginUser.CreateInstance().UserID.ToString();
            ci.OrgID = LoginUser.CreateInstance().OrganID.ToString();
            return ci;
        }
        /// <summary>
        ///  生成填报机信息
        /// </summary>
        /// <param name="outTasks">第一个任务的单位</param>
        public GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo CreatClientInfo(ArrayList outTasks)
        {
            // The organization comes from the first TaskPack, so outTasks must not be empty;
            // ExportTaskCheck returns true only with a non-empty list.
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo ci = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo();
            ci.UserID = LoginUser.CreateInstance().UserID.ToString();
            ci.OrgID = ((TaskPack)outTasks[0]).TaskOrgID;
            return ci;
        }
        /// <summary>
        /// 导出为本地文件，包含任务信息或者包含任务信息及数据
        /// </summary>
        protected void ExportTask(string FileName, ArrayList outTasks)
        {
            // Builds a DataPackage for the selected tasks and writes it through a DataUpdateModule
            // on the calling thread. A thrown error is reported to AfterExport as a message. The
            // finally block always sends "EndTask", so the bar ends full and _isExportDone is
            // restored.
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                DeskClient app = new DeskClient();
                GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo ci = CreatClientInfo(outTasks);
                int clienttype = GetClientType(db);
                GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule dum =
                    GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule.CreateWinClient(db, clienttype, app, LoginUser.CreateInstance());
                GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage dp = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage(ci);
                RegEvent(ref dum);
                // The accepting organization is taken from the first pack; ExportTaskCheck gives
                // every pack the same organization.
                int orgid = int.Parse((outTasks[0] as TaskPack).TaskOrgID);
                dp.AcceptOrgs.Add(orgid);
                // Each task gets its current version from tbVersion, or 1 when it has no version
                // row. For example, TVList {"12":"3"} gives task 12 version 3, and task 15, which
                // is absent, gets 1.
                Dictionary<string, string> TVList = getTaskVersionList(db);
                string getKey;
                foreach (object o in outTasks)
                {
                    getKey = ((TaskPack)o).TaskInfoID;
                    if (TVList.ContainsKey(getKey))
                    {
                        dp.Tasks.Add(getKey, int.Parse(TVList[getKey]));
                    }
                    else
                    {
                        dp.Tasks.Add(((TaskPack)o).TaskInfoID, 1);
                    }
                }
                // Type 3 (definitions only) sets DataType 1 and calls ExportTask; type 4
                // (definitions and data) sets DataType 4 and calls ExportTaskData. Other types
                // write nothing.
                if (m_ExportType == 3)
                {
                    dp.DataType = 1;
                    dum.ExportTask(dp, FileName);
                }
                else if (m_ExportType == 4)
                {
                    dp.DataType = 4;
                    dum.ExportTaskData(dp, FileName);
                }
                UnRegEvent(ref dum);
            }
            catch (Exception ex)
            {
                AfterExport(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("导出数据失败:" + ex.Message));
            }
            finally
            {
                if (db != null) db = null;
                // AfterExport treats "EndTask" as the signal to fill the bar; it is sent after a
                // failure too.
                AfterExport(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("EndTask"));
                _isExportDone = true;
            }
        }
        /// <summary>
        /// 通过配置文件来导出
        /// </summary>
        protected void ExportTask(string ConfigFileName, string OutFileName)
        {
            // Exports through a client configuration file instead of tree selections, with client
            // info from the logged-in user. Errors and completion are handled the same way as in
            // the other overload.
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                DeskClient app = new DeskClient();
                GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo ci = CreatClientInfo();
                int clienttype = GetClientType(db);
                GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule dum =
                    GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule.CreateWinClient(db, clienttype, app, LoginUser.CreateInstance());
                RegEvent(ref dum);
                if (OutFileName.ToLower().Contains(".dat")) OutFileName.Remove(OutFileName.Length - 4, 4);
                // Type 5 exports definitions only; type 6 exports definitions and data.
                if (m_ExportType == 5)
                {
                    dum.ExportTask(ConfigFileName, OutFileName);
                }
                else if (m_ExportType == 6)
                {
                    dum.ExportTaskData(ConfigFileName, OutFileName);
                }
                UnRegEvent(ref dum);
            }
            catch (Exception ex)
            {
                AfterExport(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("导出数据出现异常:" + ex.Message));
            }
            finally
            {
                if (db != null) db = null;
                AfterExport(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("EndTask"));
                _isExportDone = true;
            }

        }
        #region
        /// <summary>
        /// 单机导出
        /// </summary>
        protected void ExportOffLine()
        {
            // Called from Confirm: derives m_ExportType, then exports tree-selected tasks (3, 4)
            // or a config file (5, 6). Types 1 and 2, produced when the network option is checked,
            // fall to default and only reset the flag.
            getExportType();
            switch (m_ExportType)
            {
                case 3:
                case 4:
                    // Suggested file name; it is empty when no organization has been checked yet.
                    if (m_ExportType == 3) saveFileDialog1.FileName = CreatFileName("", "_任务定义_");
                    if (m_ExportType == 4) saveFileDialog1.FileName = CreatFileName("", "_任务数据_");

                    ArrayList outTasks = new ArrayList();
                    // Validation fills outTasks with TaskPacks for released tasks, or shows a
                    // message and stops.
                    if (!ExportTaskCheck(ref outTasks))
                    {
                        _isExportDone = true;
                        return;
                    }
                    // Cancelling the dialog or leaving the name empty ends the export without
                    // writing anything.
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK || saveFileDialog1.FileName.Length == 0)
                    {
                        _isExportDone = true;
                        return;
                    }
                    ExportTask(saveFileDialog1.FileName, outTasks);

                    break;
                case 5:
                case 6:
                    if (cbxExpByConf.Checked)
                    {
                        // A config path must have been chosen with the browse button.
                        if (txtConfigPath.Text.Trim() == "")
                        {
                            MessageBox.Show("请选择任务导出配置文件!"); _isExportDone = true; return;
                        }
                        if (saveFileDialog1.ShowDialog() == DialogResult.OK && saveFileDialog1.FileName.Length > 0)
                        {
                            ExportTask(txtConfigPath.Text, saveFileDialog1.FileName);
                        }
                    }
                    break;
                default: _isExportDone = true; return;
            }
            _isExportDone = true;
        }
        /// <summary>
        /// 导出任务合法性验证，并包装成TaskPack
        /// </summary>
        protected bool ExportTaskCheck(ref ArrayList TaskPacks)
        {
            // Reads the checked org and task rows and pairs each task with the first checked
            // organization. It keeps only tasks whose TaskStatusNum is "2" and logs the other
            // titles as one joined line: titles A and B give "A;B;", trimmed to "A;B". On success
            // TaskPacks is replaced by the filtered list. It returns false when no organization,
            // no task, or no released task is checked.
            ArrayList value = new ArrayList();
            ArrayList org = new ArrayList();
            // Only the subtree of each tree's first root is scanned.
            GetSelectedNode(OrgTree.Nodes[0], ref org);
            GetSelectedNode(TaskTree.Nodes[0], ref value);

            if (org.Count == 0) { MessageBox.Show("请选中某个机构!"); _isExportDone = true; return false; }
            if (value.Count == 0) { MessageBox.Show("请至少选中一个任务!"); _isExportDone = true; return false; }
            for (int i = 0; i < value.Count; i++)
            {
                TaskPack tp = new TaskPack();
                // Every pack takes org[0]; OrgTree_BeforeCheck normally leaves only one
                // organization checked.
                tp.TaskOrgID = (org[0] as DataRow)["OrganClassID"].ToString();
                tp.TaskInfoID = (value[i] as DataRow)["TaskInfoID"].ToString();
                tp.TaskTitle = (value[i] as DataRow)["Title"].ToString();
                tp.TaskStatus = (value[i] as DataRow)["TaskStatusNum"].ToString();
                TaskPacks.Add(tp);
            }
            string overTitle = "";
            ArrayList newTaskPacks = new ArrayList();
            TaskPack ctp;
            foreach (object o in TaskPacks)
            {
                ctp = (TaskPack)o;
                if (ctp.TaskStatus == "2") newTaskPacks.Add(o);
                else overTitle += ctp.TaskTitle + ";";
            }
            if (overTitle != "")
            {
                overTitle = overTitle.Substring(0, overTitle.Length - 1);
                OnUpdate(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("选中的任务:\n\t " + overTitle + "\n\t任务状态为未发布，因此不会被导出!"));
            }

            if (newTaskPacks.Count == 0) { OnUpdate(new object(), new GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg("无任务被导出!")); _isExportDone = true; return false; }
            else TaskPacks = newTaskPacks;
            return true;
        }
        /// <summary>
        /// 获取导出类型
        /// </summary>
        protected void getExportType()
        {
            // Folds the three radio groups into one code. Definitions only gives 1 (network), 3
            // (local file) or 5 (config file); definitions with data gives 2, 4 or 6. The
            // network/local choice matters only with manual selection.
            if (cbxExpTaskInfo.Checked)
            {
                if (cbxExpSelectTasks.Checked)
                {
                    if (cbxOnline.Checked) { m_ExportType = 1; }
                    else { m_ExportType = 3; }
                }
                else { m_ExportType = 5; }
            }
            else
            {
                if (cbxExpSelectTasks.Checked)
                {
                    if (cbxOnline.Checked) { m_ExportType = 2; }
                    else { m_ExportType = 4; }
                }
                else { m_ExportType = 6; }
            }
        }


        /// <summary>
        /// 网络通知，确认是否继续
        /// </summary>
        protected bool UserConform()
        {
            // Returns true only when the user is marked as connected and answers Yes; every false
            // path also marks the export as done.
            LoginUser CurUser = LoginUser.CreateInstance();
            if (!CurUser.NetConnect) { MessageBox.Show("当前网络连接不可用,无法进行网络操作!请检查设置"); _isExportDone = true; return false; }
            if (MessageBox.Show("通过网络交互数据可能需要较长时间,您是否继续？", "提示",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) return true;
            _isExportDone = true;
            return false;
        }
        #endregion
        /// <summary>
        /// 获取每个任务当前的版本号
        /// Key:任务编号 Value:任务当前版本号
        /// </summary>
        protected Dictionary<string, string> getTaskVersionList(Database db)
        {
            // Keys are the PKValue text of TBTASKINFO rows and values the VerNumber text;
            // Dictionary.Add throws on a repeated PKValue, and ExportTask's catch then reports it.
            DataSet ds = db.ExecuteDataset("SELECT PKValue, VerNumber FROM tbVersion WHERE (TableName = 'TBTASKINFO')");
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                dict.Add(dr["PKValue"].ToString(), dr["VerNumber"].ToString());
            }
            ds.Dispose();
            return dict;
        }
        /// <summary>
        /// 自动生成文件名称,机构名称_(任务定义)_(20091109)
        /// </summary>
        protected string CreatFileName(string oldName, string Discription)
        {
            // Builds the org node's text, then Discription, then the yyyyMMdd date and ".dat",
            // adding oldName and "_" in front when oldName is not empty. For example, org "X" with
            // Discription "_任务定义_" and an empty oldName gives "X_任务定义_" plus the date plus ".dat".
            // It returns an empty string when no org node has been checked.
            if (m_OrgCheckNode == null) return "";
            if (oldName.ToLower().Contains(".dat"))
            {
                oldName = oldName.Replace(".dat", "");
            }
            string DateName;
            DateName = System.DateTime.Now.ToString("yyyyMMdd");
            if (oldName.Trim().Length == 0)
            {
                oldName = m_OrgCheckNode.Text + Discription + DateName + ".dat";
            }
            else
            {
                oldName = oldName + "_" + m_OrgCheckNode.Text + Discription + DateName + ".dat";
            }
            return oldName;
        }
        /// <summary>
        /// 选中自身单位的节点
        /// </summary>
        protected void CheckSelfOrg(TreeNode Parent)
        {
            // Depth-first search for the node holding the user's own OrganClassID; it checks the
            // first match and stops descending. Checking fires OrgTree_BeforeCheck, which unchecks
            // the others, and only nodes already loaded are searched.
            string SelfOrgID = LoginUser.CreateInstance().OrganID.ToString();

            if ((Parent.Tag != null) && ((Parent.Tag as DataRow)["OrganClassID"].ToString() == SelfOrgID))
            {
                Parent.Checked = true;
            }
            else
            {
                foreach (TreeNode node in Parent.Nodes)
                {
                    CheckSelfOrg(node);
                }
            }
        }
        #endregion

        #region 事件响应
        /// <summary>
        /// 动更前触发
        /// </summary>
        protected void BeforeUpDate(object sender, System.EventArgs e)
        {
            // Re-invokes itself on the UI thread when raised from another thread. Only an exact
            // MsgArg is handled, and the counter grows by Maximum/10. When it reaches Maximum the
            // bar wraps: 405 after nine events, then 0 on the tenth.
            if (this.InvokeRequired)
            {
                EventHandler eh = new EventHandler(this.BeforeUpDate);
                this.Invoke(eh, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg))
                {
                    GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg ma = (GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg)e;
                    iProgressCount += ProgressBar1.Maximum / 10;
                    if (iProgressCount < ProgressBar1.Maximum) ProgressBar1.Value = iProgressCount;
                    else { this.ProgressBar1.Value = 0; iProgressCount = 0; }
                    lblwarn.Text = ma.Msg;
                    txtLogs.Text += "\n\t" + ma.Msg + "...";
                }
            }
        }
        /// <summary>
        /// 动更中触发
        /// </summary>
        protected void OnUpdate(object sender, System.EventArgs e)
        {
            // Advances like BeforeUpDate, but once the counter reaches Maximum the bar keeps its
            // last value instead of wrapping. ExportTaskCheck also calls it directly to log
            // validation messages.
            if (this.InvokeRequired)
            {
                EventHandler eh = new EventHandler(this.OnUpdate);
                this.Invoke(eh, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg))
                {
                    GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg ma = (GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg)e;
                    iProgressCount += ProgressBar1.Maximum / 10;
                    if (iProgressCount < ProgressBar1.Maximum)
                    {
                        ProgressBar1.Value = iProgressCount;
                    }
                    lblwarn.Text = ma.Msg;
                    txtLogs.Text += "\n\t" + ma.Msg + "...";
                }
            }
        }
        /// <summary>
        /// 动更后触发
        /// </summary>
        protected void AfterExport(object sender, System.EventArgs e)
        {
            // "EndTask" fills the bar and returns without logging. Other messages advance by
            // Maximum/10, clamp at Maximum, then are shown and logged without the trailing "...".
            if (this.InvokeRequired)
            {
                EventHandler eh = new EventHandler(this.AfterExport);
                this.Invoke(eh, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg))
                {
                    GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg ma = (GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg)e;
                    if (ma.Msg == "EndTask")
                    {
                        ProgressBar1.Value = ProgressBar1.Maximum; iProgressCount = ProgressBar1.Maximum; return;
                    }
                    iProgressCount += ProgressBar1.Maximum / 10;
                    if (iProgressCount < ProgressBar1.Maximum)
                    {
                        ProgressBar1.Value = iProgressCount;
                    }
                    else
                    {
                        ProgressBar1.Value = ProgressBar1.Maximum; iProgressCount = ProgressBar1.Maximum;
                    }
                    lblwarn.Text = ma.Msg;
                    txtLogs.Text += "\n\t" + ma.Msg;
                }
            }
        }

        /// <summary>
        /// 确定：导出到本地文件
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Cleared before exporting so Close is ignored until ExportOffLine finishes.
            _isExportDone = false;
            ExportOffLine();
        }

        private void lblwarn_Click(object sender, EventArgs e)
        {
            // Resets only a finished export, so a click during a run keeps the log.
            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                ProgressBar1.Value = 0;
                txtLogs.Text = "导出日志 :";
            }
        }

        private void RadionBtnCheckChanged(object sender, EventArgs e)
        {
            // Manual selection enables both trees and shows the data-type and export-type groups.
            // Config mode disables the trees, shows the file panel and hides both groups. Choosing
            // task info and data in manual mode checks the user's own organization and locks the
            // org tree. Choosing task info only re-enables the tree through the first branch.
            if (cbxExpSelectTasks.Checked)
            {
                OrgTree.Enabled = true;
                TaskTree.Enabled = true;
                pnlConfig.Visible = false;
                gbxDataType.Visible = true;
                gbxExpType.Visible = true;
            }
            else if (cbxExpByConf.Checked)
            {
                OrgTree.Enabled = false;
                TaskTree.Enabled = false;
                pnlConfig.Visible = true;
                gbxDataType.Visible = false;
                gbxExpType.Visible = false;
            }
            if (cbxExpAllData.Checked && gbxDataType.Visible) { CheckSelfOrg(OrgTree.Nodes[0]); OrgTree.Enabled = false; }
        }

        private void btnBlowser_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName.Length > 0)
            {
                // The path goes into the read-only box that ExportOffLine checks.
                txtConfigPath.Text = openFileDialog1.FileName;
            }
        }
        protected void btnClose_Click(object sender, System.EventArgs e)
        {
            // Ignored while an export is in progress.
            if (!_isExportDone) return;
            this.Dispose();
        }
        #endregion

        #region "成员变量"
        /// <summary>
        /// Re-entrancy guard for OrgTree_BeforeCheck.
        /// </summary>
        private bool m_Check;
        /// <summary>
        /// Org rows for the user's subtree, loaded once; AddNode2 takes children from it lazily.
        /// </summary>
        private System.Data.DataSet m_OrgTreeDS;
        /// <summary>
        /// Task class rows loaded by the task MakeTree or MakeTree2.
        /// </summary>
        private System.Data.DataSet m_TaskDS;
        /// <summary>
        /// Last org node passed through BeforeCheck; file names take the organization name from it.
        /// </summary>
        private System.Windows.Forms.TreeNode m_OrgCheckNode;
        private System.Windows.Forms.TreeView OrgTree;
        private System.Windows.Forms.TreeView TaskTree;
        /// <summary>
        /// Set on load; it decides the date literal syntax and whether config mode is offered.
        /// </summary>
        protected GALBERIX.ZHTJ.Lib.Constant.ClientType m_ClientType;
        /// <summary>
        /// Code from getExportType, from 1 to 6.
        /// </summary>
        protected int m_ExportType;
        #endregion
        protected void btnAllTask_Click(object sender, EventArgs e)
        {
            // Released tasks including those past their end date.
            MakeTree2(ref TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");
        }

        protected void btnSortedTask_Click(object sender, EventArgs e)
        {
            // Only released tasks still within their end date.
            MakeTree(ref TaskTree, "tbTaskClass", "tbTaskInfo", "TaskClassID", "", "Title", true, true, "TaskClassID");
        }

        protected void btnClearLogs_Click(object sender, EventArgs e)
        {
            // Same reset as lblwarn_Click, but unconditional.
            ProgressBar1.Value = 0;
            txtLogs.Text = "导出日志 :";
        }
    }
}
