/*
 * Shows a report's parameter-entry form inside a docked window, then opens the report in a modal
 * window with those parameters. On load, the report ID is resolved from the constructor or from
 * the tree node's REPORT_ID column, and the report entity is fetched. Its XML's ConnectionString
 * attributes are overwritten with the logged-in user's database settings and the result is kept in
 * _Xml. A parameter list is then built from that XML and shown in panel1. Toolbar buttons go
 * through OnFunControlClickEvent: two of them open a modal report window from _Xml and the shared
 * list, and one closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.ReportDesign.Controller;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.ReportDesign.Entity;
using DataAccess = RALVAZA.Windows.DataAccess;
using System.Xml;

namespace GALBERIX.ZHTJ.Lib.Module.TaskStatistical
{
    /// <summary>
    /// 任务统计查询窗体
    /// </summary>
    public class TaskStatisticalForm : AbstractDataWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolStrip toolStrip1;
        private GroupBox groupBox1;
        private Panel panel1;
        /// <summary>
        /// -2 means no ID was given; CreatReportEntity then reads the ID from the tree node. The
        /// string constructor sets it directly instead.
        /// </summary>
        private int _ReportID = -2;
        /// <summary>
        /// Patched report XML. It stays empty when the entity has no definition, and then no
        /// parameter form is built.
        /// </summary>
        private string _Xml = "";
        /// <summary>
        /// ParamterFieldRunTime objects, unique by Name. The same list is given to the setup form,
        /// and its items are added to each report window's ParamterList.
        /// </summary>
        private System.Collections.ArrayList list = new System.Collections.ArrayList();
        /// <summary>
        /// Stays null when _Xml is empty, which is why ReGet checks it before calling SaveData.
        /// </summary>
        private Report.ParamterFieldSetupForm paramterfieldsetupform = null;
        private ReportEntity _ReportEntity;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// For example, "15" sets _ReportID to 15, so CreatReportEntity skips the tree lookup. A
        /// non-numeric string makes int.Parse throw here.
        /// </summary>
        public TaskStatisticalForm(string strReportID)
        {
            InitializeComponent();            
            _ReportID = int.Parse(strReportID);
        }

        public TaskStatisticalForm()
        {
            InitializeComponent();    
        }


        private void TaskStatisticalForm_Load(object sender, EventArgs e)
        {
            // Returns before any loading when the tree node has no tag, even if an ID came through
            // the constructor.
            if (m_TreeNode.Tag == null) return;

            string strError = "";
            if (!CreatReportEntity(out strError))
            {
                MessageBox.Show(strError);
            }
            else
            {
                _Xml = _ReportEntity.Report_XML;
                if (_Xml != "")
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(_Xml);
                    // IsSQLServer becomes "1" when DBType is true and "0" otherwise. These five
                    // attributes replace whatever the stored definition held, so the report uses
                    // the current login's database.
                    xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("IsSQLServer", LoginUser.CreateInstance().DBType ? "1" : "0");
                    xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("UserID", LoginUser.CreateInstance().DBUserID);
                    xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("Password", LoginUser.CreateInstance().DBPWD);
                    xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("DataBase", LoginUser.CreateInstance().DBName);
                    xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("Server", LoginUser.CreateInstance().DBServer);
                    _Xml = xmldoc.InnerXml;
                    // Writes the patched XML back so the entity and _Xml hold the same text.
                    _ReportEntity.Report_XML = _Xml;
                    xmldoc = null;
                }
                // Reached only when the entity was created, so the parameter form never appears
                // after an error.
                LoadParamterFieldShow();
            }
        }

        /// <summary>
        /// 创建报表实体
        /// </summary>
        /// <returns></returns>
        private bool CreatReportEntity(out string ErrMessage)
        {
            //报表ID
            if (_ReportID == -1) _ReportID = -1;
            // Only the -2 marker triggers the lookup. The tag must be a TreeNodeInfo whose NodeRow
            // has a numeric REPORT_ID.
            if(_ReportID == -2) _ReportID = int.Parse((m_TreeNode.Tag as RALVAZA.Windows.Module.ClassTree.Functions.TreeNodeInfo).NodeRow["REPORT_ID"].ToString());


            RALVAZA.Base.DataAccess.Database DBUse = null;
            try
            {
                DBUse = DataAccess.WinConnectionPool.getInstance();
                // On success the ID is replaced by the entity's own REPORT_ID. On a false return,
                // ErrMessage comes from ReportManager and Load shows it.
                if (ReportManager.creatReportEntity(DBUse, _ReportID.ToString(), ref _ReportEntity, out ErrMessage))
                {
                    _ReportID = _ReportEntity.REPORT_ID;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception clears the entity and passes the exception's message back, so Load
                // shows it instead of failing.
                _ReportEntity = null;
                ErrMessage = ex.Message;
                return false;
            }
            finally
            {
                // The pooled database object is disposed on every path, including success and
                // exceptions.
                if (DBUse != null) DBUse.Dispose();                
            }  
        }

        /// <summary>
        /// 加载报表
        /// </summary>
        private void LoadReport(string strXml)
        {
            // Applies the same connection patch as Load, but only to this local string. Neither
            // _Xml nor the entity changes.
            if (strXml != "")
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(strXml);
                xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("IsSQLServer", LoginUser.CreateInstance().DBType ? "1" : "0");
                xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("UserID", LoginUser.CreateInstance().DBUserID);
                xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("Password", LoginUser.CreateInstance().DBPWD);
                xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("DataBase", LoginUser.CreateInstance().DBName);
                xmldoc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("Server", LoginUser.CreateInstance().DBServer);
                strXml = xmldoc.InnerXml;
                xmldoc = null;
            }
            // The report window is hosted inside panel1 as a borderless, non-top-level child
            // rather than as a separate window.
            Report.ReportMainForm MainForm = new Report.ReportMainForm(strXml,true);
            MainForm.WindowState = FormWindowState.Maximized;
            MainForm.TopLevel = false;
            MainForm.TopMost = false;
            MainForm.FormBorderStyle = FormBorderStyle.None;
            MainForm.WindowState = FormWindowState.Maximized;
            MainForm.Parent = panel1;
            MainForm.Show();
            MainForm.BringToFront();
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(659, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 25);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(659, 320);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "参数处理";
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 17);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(653, 300);
            this.panel1.TabIndex = 0;
            // 
            // TaskStatisticalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(659, 451);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Name = "TaskStatisticalForm";
            this.Text = "TaskStatisticalForm";
            this.Load += new System.EventHandler(this.TaskStatisticalForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// The base handler runs first. Button names are compared after ToUpper, so "btnReGet"
        /// matches BTNREGET, and names that match no case do nothing.
        /// </summary>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            base.OnFunControlClickEvent(sender, e);
            ToolStripButton BtnSender = (ToolStripButton)sender;
            switch (BtnSender.Name.ToUpper())
            {
                case "BTNREGET":
                    ReGet();
                    break;
                case "BTNBEFORE":
                    Before();
                    break;
                case "CLOSE":
                    this.Close();
                    break;
            }
        }
        /// <summary>
        /// Each child of ParamterFileds becomes a runtime built from its Name, Default and DataType
        /// attributes. DataType "2", "1" and "3" map to string, date and number. Any other value
        /// leaves FieldDataType unset here.
        /// </summary>
        private void LoadParamterFieldShow()
        {
            if (_Xml != "")
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = _Xml;

                Report.ParamterFieldRunTime runtime = null;
                bool bolIhave = false;
                foreach (XmlNode node in xmldoc.DocumentElement["ParamterFileds"].ChildNodes)
                {
                    bolIhave = false;
                    // Linear search by Name. Parameters already in the list are skipped, so
                    // running this again adds no duplicates.
                    foreach (Report.ParamterFieldRunTime ParamterFieldRunTime in list)
                    {
                        if (ParamterFieldRunTime.Name == node.Attributes.GetNamedItem("Name").InnerText)
                        {
                            bolIhave = true;
                            break;
                        }
                    }
                    if (bolIhave)
                    {
                        continue;
                    }

                    runtime = new Report.ParamterFieldRunTime(node.Attributes.GetNamedItem("Name").InnerText);
                    runtime.DefaultValue = node.Attributes.GetNamedItem("Default").InnerText;
                    if (node.Attributes.GetNamedItem("DataType").InnerText == "2") runtime.FieldDataType = Report.DataType.ftString;
                    else if (node.Attributes.GetNamedItem("DataType").InnerText == "1") runtime.FieldDataType = Report.DataType.ftDate;
                    else if (node.Attributes.GetNamedItem("DataType").InnerText == "3") runtime.FieldDataType = Report.DataType.ftNumber;           
                    list.Add(runtime);
                }
                paramterfieldsetupform = new Report.ParamterFieldSetupForm(list, false);
                paramterfieldsetupform.TopLevel = false;
                paramterfieldsetupform.TopMost = false;
                paramterfieldsetupform.FormBorderStyle = FormBorderStyle.None;
                paramterfieldsetupform.Parent = panel1;
                // Centers the setup form horizontally within panel1. Its vertical position is not
                // set here.
                paramterfieldsetupform.Left = (panel1.Width - paramterfieldsetupform.Width) / 2;
                paramterfieldsetupform.Show();
                paramterfieldsetupform.BringToFront();
            }
        }

        private void ReGet()
        {
            // SaveData on the setup form runs before the list's items are added to the report
            // window.
            if (paramterfieldsetupform != null) paramterfieldsetupform.SaveData();
            Report.ReportMainForm form = new Report.ReportMainForm(_Xml, true);
            try
            {
                foreach (Report.ParamterFieldRunTime ParamterFieldRunTime in list) form.ParamterList.Add(ParamterFieldRunTime);
                form.ShowDialog();
            }
            finally
            {
                // Runs even if ShowDialog throws, so each modal window is disposed after use.
                form.Dispose();
                form = null;
            }            
        }


        private void Before()
        {
            // Same as ReGet, but passes false to ReportMainForm and does not call SaveData first.
            Report.ReportMainForm form = new Report.ReportMainForm(_Xml, false);
            try
            {
                foreach (Report.ParamterFieldRunTime ParamterFieldRunTime in list) form.ParamterList.Add(ParamterFieldRunTime);
                form.ShowDialog();
            }
            finally
            {
                form.Dispose();
                form = null;
            }
        }
    }
}
