/*
 * Hosts a tool strip with two buttons: EXPORTEMPTYACCESSDATABASE exports to an Access file the
 * user picks, and CLOSE closes the form. The export runs on a background thread that raises
 * OnBeginProce and then OnEndProce. ExportAccess and a MidForm wait dialog stay attached to these
 * events for one export, while the UI thread waits in the dialog's ShowDialog. The thread records
 * success in _IfExpot, which the UI thread reads after the dialog closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using RALVAZA.Windows.Module;
using RALVAZA.Windows.Module.CommonForm;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Base.DataAccess;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using RALVAZA.Windows.Controller;
using GALBERIX.ZHTJ.Lib.Controller;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using ICSharpCode.SharpZipLib.Zip;
using ADOX;
using System.Data.OleDb;
using System.Data.Odbc;
using GALBERIX.ZHTJ.Lib.Module.ExportSysAccess;

namespace GALBERIX.ZHTJ.Lib.Module.AssistantFunction
{
    public class AssistantFunctionForm : AbstractDataWindow
    {
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.ComponentModel.IContainer components = null;

        public AssistantFunctionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Success flag that the UI thread reads after the wait dialog closes; only the export
        /// thread writes it.
        /// </summary>
        private bool _IfExpot = false;
        /// <summary>
        /// Set by ExportAccess when it catches an exception, since that method reports the error
        /// itself and returns normally.
        /// </summary>
        private bool _ExportFailed = false;
        private EventHandler OnBeginProce;
        private EventHandler OnProcess;
        private EventHandler OnEndProce;

        #region 导出空AccessDataBase
        private void ExportEmptyAccessDataBase(Object obj)
        {
            try
            {
                // obj is the file path passed to Thread.Start. An empty path skips the export, and
                // no events are raised.
                string strDbName = obj.ToString();

                if (strDbName != "")
                {
                    if (OnBeginProce != null)
                        OnBeginProce(strDbName, null);
                    // Set only after OnBeginProce returns; it is read on the UI thread once the
                    // dialog closes. ExportAccess reports its own errors and still returns
                    // normally, so the failure it records keeps the flag false.
                    _IfExpot = !_ExportFailed;
                    if (OnEndProce != null)
                        OnEndProce(null, null);
                }
            }
            catch (Exception ex)
            {
                // Reached by exceptions from the event handlers that ExportAccess does not catch
                // itself.
                MessageBox.Show("导出失败！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        private void ExportAccess(object sender, EventArgs e)
        {
            // sender carries the target file path, because ExportEmptyAccessDataBase raises
            // OnBeginProce with the path as sender.
            Database db = null;
            // Cleared on entry so a failure from an earlier export does not carry over.
            _ExportFailed = false;
            try
            {
                #region 引用本地数据库
                db = WinConnectionPool.getInstance();
                // The client type read from the local database is passed to CreateWinClient before
                // exporting.
                int initStatus = Utility.GetClientType(db);
                DataUpdateModule.CreateWinClient(db, initStatus, null, LoginUser.CreateInstance());
                #endregion
                ExportSysAccess.ExportSysAccess.Export(sender.ToString(),Application.StartupPath.ToString()+"\\tableconfig.dll" ,db);

            }
            catch (Exception ex)
            { 
                MessageBox.Show(ex.ToString());
                _ExportFailed = true;
            }
            finally
            {
                // The connection is disposed whether or not the export succeeded.
                if (db != null)
                    db.Dispose();
            }
        }
        #endregion

        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            base.OnFunControlClickEvent(sender, e);
            ToolStripButton btn = (ToolStripButton)sender;

            switch (btn.Name.ToUpper())
            {
                case "EXPORTEMPTYACCESSDATABASE":
                    {
                        // An empty path from GetAccessFile skips the whole export.
                        string filePath = ExportSysAccess.ExportSysAccess.GetAccessFile();
                        if (filePath != "")
                        {
                            // ExportAccess is subscribed before midfrm.OnBeginProc. A multicast
                            // delegate runs its handlers in subscription order, so on the worker
                            // thread the export runs before the dialog's begin handler.
                            OnBeginProce +=new EventHandler(ExportAccess);
                            MidForm midfrm = new MidForm("导出中，请稍侯...");
                            OnBeginProce += new EventHandler(midfrm.OnBeginProc);
                            OnEndProce += new EventHandler(midfrm.OnEndProc);

                            Thread thread = new Thread(new ParameterizedThreadStart(ExportEmptyAccessDataBase));
                            thread.IsBackground = true;
                            thread.Start(filePath);

                            // ShowDialog blocks the UI thread here until the dialog is closed.
                            midfrm.ShowDialog(this);

                            // Removing a new delegate instance works, because delegates with the
                            // same target and method compare equal.
                            OnBeginProce -= new EventHandler(midfrm.OnBeginProc);
                            OnEndProce -= new EventHandler(midfrm.OnEndProc);
                            midfrm.Dispose();

                            thread.Abort();
                            if (_IfExpot)
                            {
                                MessageBox.Show("空Access库导出成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

                            // Detaching ExportAccess keeps the next click from subscribing it a
                            // second time.
                            OnBeginProce -= new EventHandler(ExportAccess);
                        }
                        break;
                    }
                case "CLOSE":
                    {
                        this.Close();
                        break;
                    }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(737, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // AssistantFunctionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(737, 371);
            this.Controls.Add(this.toolStrip1);
            this.FunControlsParent = this.toolStrip1;
            this.Name = "ExportEmptyAccessDataBaseForm";
            this.Text = "ExportEmptyAccessDataBaseForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
