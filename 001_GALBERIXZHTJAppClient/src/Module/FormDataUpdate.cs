/*
 * Runs one data-exchange job on a background thread and shows its progress: online or file import
 * of tasks, import or upload of urging messages, task or data export, the login-time update, or a
 * combined upload. Load first builds the two update modules and hooks their events in InitDM, then
 * TaksSwitcher picks the worker method from the operation type given at construction. Workers
 * report through BeforeUpDate, OnUpdate and AfterUpdate, which hop to the UI thread to step the
 * bar and append to the log; a normal finish sends the text EndTask to AfterUpdate, which fills
 * the bar and shows the close button. Import jobs back up the local database first and restore it
 * when their summed result is nonzero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Controller;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using GALBERIX.ZHTJ.Lib.Constant;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Event;
using System.Data;

namespace GALBERIX.ZHTJ.AppClient.Module
{
    public partial class FormDataUpdate : Form
    {
        #region 成员
        /// <summary>
        /// Chosen at construction; TaksSwitcher picks the worker from it, and Export,
        /// ExportOffLine, ExportOnLine, GetMessage and AfterUpdate branch on it again.
        /// </summary>
        private EDataOperaType _OpType;
        private int iProgressCount = 0;
        /// <summary>
        /// Built by InitDM with a web client and this form's three progress handlers; ExportOffLine
        /// with a task list swaps in a new desk-client module that has none of those handlers
        /// attached here.
        /// </summary>
        protected DataUpdateModule dum = null;
        /// <summary>
        /// Fetches task lists and urging messages from the server; after a failed call its
        /// ErrMassge holds the error text that ImportOnline, MsgImport and LoginUpdate log.
        /// </summary>
        protected CustomDataUpMoudle cdum = null;
        /// <summary>
        /// File that FileImport jobs read and the offline exports write to.
        /// </summary>
        public string _LocalFileName = "";
        /// <summary>
        /// For exports a list of TaskPack items whose first entry supplies the receiving
        /// organisation; GetMessage clears it and refills it with two DataSets, message rows then
        /// detail rows, for UploadMsg.
        /// </summary>
        public ArrayList _ExportData = new ArrayList();
        /// <summary>
        /// Configuration file read by the two configuration-file export types.
        /// </summary>
        public string _ConfigFileName = "";
        #endregion

        #region 构造函数
        /// <summary>
        /// With no argument the job is the online urging-message upload.
        /// </summary>
        public FormDataUpdate()
        {
            InitializeComponent();
            _OpType = EDataOperaType.OnLineMSGUpLoad;
        }
        /// <summary>
        /// The operation type decides which worker TaksSwitcher starts once the form loads.
        /// </summary>
        public FormDataUpdate(EDataOperaType OpType)
        {
            InitializeComponent();
            _OpType = OpType;
        }
        #endregion

        #region 窗体控件事件处理
        /// <summary>
        /// Shrinks the window to the status panel's height plus 10, the same height btnDetail_Click
        /// uses when hiding the log. InitDM must run before TaksSwitcher, because every worker uses
        /// dum or cdum.
        /// </summary>
        private void FormDataUpdate_Load(object sender, EventArgs e)
        {
            this.Height = statusStrip1.Height + 10;
            InitDM();
            TaksSwitcher();
        }
        /// <summary>
        ///任务转换
        /// </summary>
        private void TaksSwitcher()
        {
            // The close button stays hidden until AfterUpdate receives EndTask.
            this.btnClose.Visible = false;
            switch (this._OpType)
            {
                case EDataOperaType.WebDataImport://联网导入
                case EDataOperaType.WebDataImportAuto://自动导入
                    this.txtLogs.Text = "导入日志 : ";
                    // Background threads do not keep the process alive; the boxed bool passed to
                    // Start tells ImportOnline whether to run the automatic update or the
                    // hand-picked task import.
                    System.Threading.Thread threadImport = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ImportOnline));
                    threadImport.IsBackground = true;
                    if (this._OpType == EDataOperaType.WebDataImportAuto)
                        threadImport.Start(true);
                    else
                        threadImport.Start(false);
                    break;
                case EDataOperaType.FileImport://文件导入
                case EDataOperaType.FileImportWrite://文件导入(置已读)
                    // FileImportWrite passes true, which ImportOffline hands to dum.Import as its
                    // isWrite flag; FileImport passes false.
                    System.Threading.Thread threadFileIempot = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ImportOffline));
                    threadFileIempot.IsBackground = true;
                    if (this._OpType == EDataOperaType.FileImportWrite)
                        threadFileIempot.Start(true);
                    else
                        threadFileIempot.Start(false);
                    break;
                case EDataOperaType.OnLineMSGImport://催办消息导入
                    // Message import takes no argument, so it uses a plain ThreadStart.
                    System.Threading.Thread threadMsgImport = new System.Threading.Thread(new System.Threading.ThreadStart(MsgImport));
                    threadMsgImport.IsBackground = true;
                    threadMsgImport.Start();
                    break;
                case EDataOperaType.OnLineMSGUpLoad://催办消息上传
                    // Upload reads the unsent local messages itself through GetMessage.
                    System.Threading.Thread threadMsgUpLoad = new System.Threading.Thread(new System.Threading.ThreadStart(UploadMsg));
                    threadMsgUpLoad.IsBackground = true;
                    threadMsgUpLoad.Start();
                    break;
                case EDataOperaType.FileExportTask://文件导出任务
                case EDataOperaType.FileExportTaskData://文件导出任务数据
                case EDataOperaType.FileExportConfigFile://生成配置文件
                case EDataOperaType.FileExportTask2Client2Local://离线导出任务
                case EDataOperaType.FileExportTaskData2Client2Local://离线导出数据
                case EDataOperaType.FileExportTaskDataFile://按配置文件导出数据
                    // All six export types share one worker; Export checks the operation type
                    // again to choose between the online and the two offline routines.
                    this.txtLogs.Text = "导出日志 : ";
                    System.Threading.Thread threadExport = new System.Threading.Thread(new System.Threading.ThreadStart(Export));
                    threadExport.IsBackground = true;
                    threadExport.Start();
                    break;
                case EDataOperaType.Login:
                    // Login runs the task update and then the message import as one job.
                    System.Threading.Thread threadLogin = new System.Threading.Thread(new System.Threading.ThreadStart(LoginUpdate));
                    threadLogin.IsBackground = true;
                    threadLogin.Start();
                    break;
                case EDataOperaType.UpLoadAll:
                    // Runs the online data upload and then the message upload on the same thread.
                    System.Threading.Thread thrUploadAll = new System.Threading.Thread(new System.Threading.ThreadStart(UpLoadAll));
                    thrUploadAll.IsBackground = true;
                    thrUploadAll.Start();
                    break;
            }
        }
        //任务导入
        /// <summary>
        /// 联网导入任务
        /// </summary>
        /// <param name="isAuto">导入类型（是否自动导入）</param>
        private void ImportOnline(object isAuto)
        {
            // Sum of the result codes of the import calls; 0 means success and any nonzero total
            // triggers the restore below.
            int impResult = 0;
            try
            {
                // Only the connection string is kept; the pooled database object is disposed at
                // once, and the backup and restore calls work from the string.
                RALVAZA.Base.DataAccess.Database db = WinConnectionPool.getInstance();
                string sqlConStr = db.ConnectionString;
                db.Dispose();
                // The backup must be taken before any import call so that a failed import can be
                // rolled back from it.
                BeforeUpDate(new object(), new MsgArg("备份本地数据库"));
                OleDBBackupUtility.BeforeExecDB(sqlConStr);
                BeforeUpDate(new object(), new MsgArg("备份完毕"));
                // Compares text in upper case, so a boxed true ("True") and a string "true" both
                // match, and anything else takes the manual path.
                if (true.ToString().ToUpper() == isAuto.ToString().ToUpper())
                    impResult += this.dum.AutoUpdate();
                else
                {
                    // A null DataSet or one whose first table is empty skips the import;
                    // cdum.ErrMassge then tells a server error apart from an empty list.
                    DataSet dsTaskList = cdum.DataUpdate();
                    if (dsTaskList != null && dsTaskList.Tables[0].Rows.Count > 0)
                    {
                        MessageBox.Show("已成功获取任务列表，请选择要导入本地的任务", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);//获取任务列表后提示
                        // The user picks tasks in a dialog; only OK builds a package, and Cancel
                        // leaves impResult at 0, so the backup is accepted as after a success.
                        CustomTaskList frmTask = new CustomTaskList(dsTaskList);
                        if (frmTask.ShowDialog() == DialogResult.OK)
                        {
                            //填充客户端、数据包信息并导入任务信息
                            ClientInfo client = new ClientInfo();
                            client.UserID = ((RALVAZA.Base.User)LoginUser.CreateInstance()).UserID.ToString();
                            client.OrgID = ((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID.ToString();
                            // The package has DataType 0, the user's organisation as its only
                            // receiving organisation, and each selected task with version 0.
                            DataPackage package = new DataPackage(client);
                            package.DataType = 0;
                            package.AcceptOrgs.Add(((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID);//加入接受单位
                            for (int i = 0; i < frmTask.SelectTaskList.Count; i++)
                                package.Tasks.Add(frmTask.SelectTaskList[i], 0);//加入任务编号(0:默认导入)
                            OnUpdate(new object(), new MsgArg("连接服务器,准备导入任务信息"));
                            impResult += this.dum.OnlineUpdate(package);
                            AfterUpdate(new object(), new MsgArg("任务信息导入完毕"));
                        }
                        frmTask.Dispose();
                    }
                    else
                    {
                        if (cdum.ErrMassge != "")//如果出错了，返回错误信息
                            OnUpdate(new object(), new MsgArg("获取任务列表失败，原因:\t" + cdum.ErrMassge));
                        else
                            OnUpdate(new object(), new MsgArg("没有可选的任务，导入终止"));
                    }
                }
                //导入失败后，用备份的数据还原
                if (impResult != 0)
                {
                    // An exception thrown in the try block skips both this restore and
                    // AfterExecDB; the catch only logs the message before EndTask is sent.
                    OnUpdate(new object(), new MsgArg("导入终止"));
                    OnUpdate(new object(), new MsgArg("数据库导入数据出现错误,现在将使用备份恢复数据库"));
                    MessageBox.Show("数据库导入数据出现错误,\n现在将使用备份恢复数据库", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Restore reports success as a bool; on failure the user is told the restore
                    // will be tried again at the next start.
                    bool bRestore = OleDBBackupUtility.Restore(sqlConStr);
                    if (bRestore == true) //已成功恢复备份
                    {
                        OnUpdate(new object(), new MsgArg("恢复数据库备份成功"));
                        MessageBox.Show("恢复数据库备份成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        OnUpdate(new object(), new MsgArg("恢复数据库备份失败,程序下次启动时将重新尝试恢复备份"));
                        MessageBox.Show("恢复数据库备份失败,\n程序下次启动时将重新尝试恢复备份", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else//导入成功
                {
                    // Called only when every import call returned 0.
                    OleDBBackupUtility.AfterExecDB(sqlConStr);
                }
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg(ex.Message));
            }
            finally
            {
                // Sent in finally, so the close button appears after success, failure or an
                // exception.
                AfterUpdate(new object(), new MsgArg("EndTask"));
            }
        }
        //GIS离线导入
        /// <summary>
        /// GIS离线导入
        /// </summary>
        /// <param name="isWrite">是否置已读</param>
        private void ImportOffline(object isWrite)
        {
            // The client type is read from the database; only type 4 is backed up before the
            // import and restored on failure, other types import with no backup.
            RALVAZA.Base.DataAccess.Database db = WinConnectionPool.getInstance();
            int iClientType = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType(db);
            string sqlConStr = db.ConnectionString;
            db.Dispose();
            int impResult;
            //导入前备份，以便不成功后用备份来还原
            if (iClientType == 4)
            {
                BeforeUpDate(new object(), new MsgArg("备份本地数据库"));
                OleDBBackupUtility.BeforeExecDB(sqlConStr);
                BeforeUpDate(new object(), new MsgArg("备份完毕"));
            }
            // The cast needs a boxed bool, which TaksSwitcher always passes; a nonzero result
            // counts as failure.
            impResult = this.dum.Import(this._LocalFileName, (bool)isWrite);
            if (iClientType == 4)
            {
                //导入失败后，用备份的数据还原
                if (impResult != 0)
                {
                    AfterUpdate(new object(), new MsgArg("数据库导入数据出现错误,现在将使用备份恢复数据库"));
                    MessageBox.Show("数据库导入数据出现错误,\n现在将使用备份恢复数据库", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bool bRestore = OleDBBackupUtility.Restore(sqlConStr);
                    if (bRestore == true) //已成功恢复备份
                    {
                        AfterUpdate(new object(), new MsgArg("恢复数据库备份成功"));
                        MessageBox.Show("恢复数据库备份成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        AfterUpdate(new object(), new MsgArg("恢复数据库备份失败,程序下次启动时将重新尝试恢复备份"));
                        MessageBox.Show("恢复数据库备份失败,\n程序下次启动时将重新尝试恢复备份", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else //导入成功
                {
                    OleDBBackupUtility.AfterExecDB(sqlConStr);
                }
            }
            // Sent without try/finally, so it follows only a normal return from dum.Import.
            AfterUpdate(new object(), new MsgArg("EndTask"));
        }
        //催办消息导入
        private void MsgImport()
        {
            // Follows the same backup, import, then restore or accept sequence as ImportOnline,
            // but for urging messages.
            int impResult = 0;
            try
            {
                RALVAZA.Base.DataAccess.Database db = WinConnectionPool.getInstance();
                string sqlConStr = db.ConnectionString;
                db.Dispose();
                BeforeUpDate(new object(), new MsgArg("备份本地数据库"));
                OleDBBackupUtility.BeforeExecDB(sqlConStr);
                BeforeUpDate(new object(), new MsgArg("备份完毕"));
                // Sends the server the comma-separated message numbers already stored for the
                // user's organisation; an empty string goes out when none exist or the query
                // failed.
                string msgList = GetLocalMsgList();//获取本地最新消息列表
                DataSet tableInfo = cdum.DataUpdate_Msg(msgList);
                // A null result counts as no new messages rather than a failure: impResult is
                // forced to 0, so the backup is accepted.
                if (tableInfo != null)
                {
                    if (tableInfo.Tables[0].Rows.Count > 0)
                    {
                        OnUpdate(new object(), new MsgArg("已成功获取消息列表,准备导入本地数据库"));
                        string errMsg = "";
                        // ExecMsgImport returns 0 on success and 1 with the exception text in
                        // errMsg.
                        impResult += ExecMsgImport(tableInfo, out errMsg);
                        if (impResult == 0)
                            OnUpdate(new object(), new MsgArg("导入成功"));
                        else
                        {
                            OnUpdate(new object(), new MsgArg("导入失败:" + errMsg));
                        }
                    }
                    else
                    {
                        OnUpdate(new object(), new MsgArg("没有最新的消息，导入终止"));
                    }
                }
                else
                {
                    OnUpdate(new object(), new MsgArg(this.cdum.ErrMassge));
                    OnUpdate(new object(), new MsgArg("没有最新的消息，导入终止"));
                    impResult = 0;
                }
                //导入失败后，用备份的数据还原
                if (impResult != 0)
                {
                    // These messages go through BeforeUpDate, which steps the bar without
                    // OnUpdate's wrap back to 0.
                    OnUpdate(new object(), new MsgArg("导入终止"));
                    BeforeUpDate(new object(), new MsgArg("数据库导入数据出现错误,现在将使用备份恢复数据库"));
                    MessageBox.Show("数据库导入数据出现错误,\n现在将使用备份恢复数据库", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bool bRestore = OleDBBackupUtility.Restore(sqlConStr);
                    if (bRestore == true) //已成功恢复备份
                    {
                        BeforeUpDate(new object(), new MsgArg("恢复数据库备份成功"));
                        MessageBox.Show("恢复数据库备份成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        BeforeUpDate(new object(), new MsgArg("恢复数据库备份失败,程序下次启动时将重新尝试恢复备份"));
                        MessageBox.Show("恢复数据库备份失败,\n程序下次启动时将重新尝试恢复备份", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else//导入成功
                {
                    OleDBBackupUtility.AfterExecDB(sqlConStr);
                }
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg(ex.Message));
            }
            finally
            {
                AfterUpdate(new object(), new MsgArg("EndTask"));
            }
        }
        /// <summary>
        /// 导入获取到的消息(只替换最新消息表,最新消息详细表);
        /// </summary>
        /// <param name="ds">消息数据集</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns></returns>
        private int ExecMsgImport(DataSet ds, out string ErrMsg)
        {
            // Splits each combined server row into a message row and a detail row, gives each
            // distinct detail a new local key, relinks the message rows to it, and inserts both
            // sets. Columns are removed from the caller's DataSet itself. Returns 0 on success or
            // when there are no rows, and 1 with ErrMsg set on any exception.
            ErrMsg = "";
            // An empty table is a success with nothing written.
            if (ds.Tables[0].Rows.Count == 0)
            {
                OnUpdate(new object(), new MsgArg("没有最新的消息，导入终止"));
                return 0;
            }
            Database db = null;
            IDataAdapter da = null;//获取数据更新
            try
            {
                db = WinConnectionPool.getInstance();
                int iUserOrg = ((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID;
                DataSet dsTemp = new DataSet();
                DataSet dsMain = new DataSet();
                Dictionary<string, string> oldPoint = new Dictionary<string, string>();
                // The copy keeps every column but TaskMsgInfo and becomes the rows for
                // tbTaskMsgInfo; the columns removed from ds next leave the tbTaskMsgInfo-only
                // fields out of the detail rows.
                dsTemp = ds.Copy();
                dsTemp.Tables[0].Columns.Remove("TaskMsgInfo");
                ds.Tables[0].Columns.Remove("UrgentMsgNum");//催办消息唯一编号
                ds.Tables[0].Columns.Remove("TaskOrganID");
                ds.Tables[0].Columns.Remove("IsLooked");
                ds.Tables[0].Columns.Remove("LookedUser");
                ds.Tables[0].Columns.Remove("SendManageOrganID");
                ds.Tables[0].Columns.Remove("ReceiveManageOrganID");
                // Clone copies the trimmed schema without rows, so the key can be set before
                // filling.
                dsMain = ds.Clone();
                // The primary key lets Rows.Contains find a repeated detail number; only the first
                // row for each number is kept. Example: rows (message 7, detail 100) and (message
                // 8, detail 100) give one detail row 100.
                DataColumn[] pks = new DataColumn[1];
                pks[0] = dsMain.Tables[0].Columns["TaskMsgDetailNum"];
                dsMain.Tables[0].PrimaryKey = pks;
                foreach (DataRow rowInfo in ds.Tables[0].Rows)
                {
                    if (dsMain.Tables[0].Rows.Contains(rowInfo["TaskMsgDetailNum"]))
                    {
                        continue;
                    }
                    DataRow newRowMain = dsMain.Tables[0].NewRow();
                    newRowMain.ItemArray = rowInfo.ItemArray;
                    dsMain.Tables[0].Rows.Add(newRowMain);
                }
                #region 数据处理
                string oldMsgID = "";
                string newMsgID = "";
                foreach (DataRow rowMain in dsMain.Tables[0].Rows)
                {
                    oldMsgID = rowMain["TaskMsgDetailNum"].ToString();
                    // Each kept detail row gets a new local key for the user's organisation; the
                    // map from old to new number cannot hit a duplicate key, because the primary
                    // key already made the old numbers unique.
                    newMsgID = RALVAZA.Base.Utility.Utility.GetAccessMaxKey(db, "tbTaskMsgDetailInfo", "TaskMsgDetailNum", iUserOrg);
                    rowMain["TaskMsgDetailNum"] = newMsgID;
                    oldPoint.Add(oldMsgID, newMsgID);
                }
                // Rewrites the detail number in every message row to the new key, so in the
                // example both messages 7 and 8 point to the single row that replaced detail 100.
                foreach (DataRow rowTemp in dsTemp.Tables[0].Rows)
                {
                    string strMsgID = rowTemp["TaskMsgDetailNum"].ToString();
                    if (oldPoint.ContainsKey(strMsgID))
                    {
                        rowTemp["TaskMsgDetailNum"] = oldPoint[strMsgID];
                    }
                }
                #endregion
                // The query only supplies the table's schema for Fill; Update then sends the rows
                // added below as inserts.
                da = db.ExecuteDataAdapter("select * from tbTaskMsgInfo where UrgentMsgNum = -1");
                DataSet dsT = new DataSet();
                da.Fill(dsT);
                foreach (DataRow row in dsTemp.Tables[0].Rows)
                {
                    DataRow newRow = dsT.Tables[0].NewRow();
                    // Copying by ItemArray needs the server columns in the same order and count as
                    // the local table's columns.
                    newRow.ItemArray = row.ItemArray;
                    dsT.Tables[0].Rows.Add(newRow);
                }
                // Message rows are written before detail rows; if the second insert throws, the 1
                // returned makes the callers restore the backup.
                da.Update(dsT);
                dsT.AcceptChanges();
                da = null;
                da = db.ExecuteDataAdapter("select * from tbTaskMsgDetailInfo where TaskMsgDetailNum = -1");
                DataSet dsM = new DataSet();
                da.Fill(dsM);
                foreach (DataRow row in dsMain.Tables[0].Rows)
                {
                    DataRow newRow = dsM.Tables[0].NewRow();
                    newRow.ItemArray = row.ItemArray;
                    dsM.Tables[0].Rows.Add(newRow);
                }
                da.Update(dsM);
                dsM.AcceptChanges();
                return 0;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return 1;
            }
            finally
            {
                // The pooled connection is disposed on both the success and the error path.
                if (db != null)
                    db.Dispose();
                da = null;
            }
        }
        /// <summary>
        /// 获取处于本地数据库的消息列表
        /// </summary>
        /// <returns></returns>
        private string GetLocalMsgList()
        {
            // Returns the distinct urging-message numbers received by the user's organisation,
            // joined by commas, for example "3,5"; it returns an empty string when there are none
            // or on error.
            string sql = "SELECT DISTINCT UrgentMsgNum FROM tbTaskMsgInfo where ReceiveManageOrganID = {0}";
            sql = string.Format(sql, ((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID);
            RALVAZA.Base.DataAccess.Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                DataSet ds = new DataSet();
                ds = db.ExecuteDataset(sql);
                string strRet = "";
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        strRet += ds.Tables[0].Rows[i]["UrgentMsgNum"].ToString() + ",";
                    }
                    // Drops the trailing comma left by the loop.
                    strRet = strRet.Substring(0, strRet.Length - 1);
                }
                return strRet;
            }
            catch (Exception ex)
            {
                OnUpdate(new object(), new MsgArg(ex.Message));
                return "";
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        //任务导出
        private void Export()
        {
            // Chooses the export routine from the operation type; any exception those routines let
            // through is logged, and EndTask follows in every case.
            RALVAZA.Base.DataAccess.Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();

                switch (this._OpType)
                {
                    case EDataOperaType.FileExportTask: //导出任务
                    case EDataOperaType.FileExportTaskData://导出数据
                        ExportOnLine(_ExportData);
                        break;
                    case EDataOperaType.FileExportTask2Client2Local: //导出任务
                    case EDataOperaType.FileExportTaskData2Client2Local://导出数据
                        ExportOffLine(_LocalFileName, _ExportData);
                        break;
                    case EDataOperaType.FileExportConfigFile://生成配置文件
                    case EDataOperaType.FileExportTaskDataFile://按配置文件导出数据
                        ExportOffLine(_ConfigFileName, _LocalFileName);
                        break;
                }
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg("导出数据失败:" + ex.Message));
            }
            finally
            {
                if (db != null)
                {
                    db = null;
                }
                AfterUpdate(new object(), new MsgArg("EndTask"));
            }
        }
        /// <summary>
        /// 离线导出任务信息
        /// </summary>
        /// <param name="FileName">文件名（含路径）</param>
        /// <param name="outTasks">任务列表</param>
        private void ExportOffLine(string FileName, ArrayList outTasks)
        {
            // Builds a package from the selected TaskPack list and writes it to FileName through a
            // desk client module, as tasks or as task data depending on the operation type.
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                // This new module replaces the field dum, so later uses of dum in this form go to
                // the desk-client module.
                DeskClient ac = new DeskClient();
                ClientInfo client = CreatClientInfo(outTasks);
                int iClientType = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType(db);
                this.dum = DataUpdateModule.CreateWinClient(db, iClientType, ac, (RALVAZA.Base.User)LoginUser.CreateInstance());
                DataPackage package = new DataPackage(client);
                // The receiving organisation is the first task's TaskOrgID parsed as an int; an
                // empty list or a non-numeric ID throws and is logged by the catch.
                int iAccOrg = int.Parse((outTasks[0] as TaskPack).TaskOrgID);
                package.AcceptOrgs.Add(iAccOrg);
                // Each task carries its local version from tbVersion, or 1 when it has no row
                // there. Example: task "T1" with VerNumber "3" is added with 3.
                Dictionary<string, string> dicTask = getTaskVersionList(db);
                #region 添加任务列表,检查版本
                foreach (var task in outTasks)
                {
                    string taskID = ((TaskPack)task).TaskInfoID;
                    if (dicTask.ContainsKey(taskID))
                    {
                        package.Tasks.Add(taskID, int.Parse(dicTask[taskID]));
                    }
                    else
                    {
                        package.Tasks.Add(((TaskPack)task).TaskInfoID, 1);
                    }
                }
                #endregion
                // DataType 1 marks a task package and 4 a task-data package; other operation types
                // build the package but write nothing.
                if (this._OpType == EDataOperaType.FileExportTask2Client2Local)
                {
                    package.DataType = 1;
                    this.dum.ExportTask(package, FileName);
                }
                else if (this._OpType == EDataOperaType.FileExportTaskData2Client2Local)
                {
                    package.DataType = 4;
                    this.dum.ExportTaskData(package, FileName);
                }
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg("导出数据失败:" + ex.Message));
            }
            finally
            {
                if (db != null)
                    db = null;
            }
        }
        /// <summary>
        /// 离线导出数据
        /// </summary>
        /// <param name="ConfigFileName"></param>
        /// <param name="OutFileName"></param>
        private void ExportOffLine(string ConfigFileName, string OutFileName)
        {
            // Exports by configuration file: FileExportConfigFile writes tasks and
            // FileExportTaskDataFile writes data, using a local desk-client module and a client
            // built from the logged-in user.
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                DeskClient ac = new DeskClient();
                ClientInfo client = CreatClientInfo();
                int iClientType = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType(db);
                DataUpdateModule dum = DataUpdateModule.CreateWinClient(db, iClientType, ac, (RALVAZA.Base.User)LoginUser.CreateInstance());
                if (OutFileName.ToLower().Contains(".dat"))
                {
                    OutFileName.Remove(OutFileName.Length - 4, 4);
                }
                // Any other operation type does nothing here.
                if (this._OpType == EDataOperaType.FileExportConfigFile)//导出任务
                    dum.ExportTask(ConfigFileName, OutFileName);
                else if (this._OpType == EDataOperaType.FileExportTaskDataFile)//导出数据
                    dum.ExportTaskData(ConfigFileName, OutFileName);
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg("导出数据出现异常:" + ex.Message));
            }
            finally
            {
                if (db != null)
                    db = null;
            }
        }
        /// <summary>
        /// 在线导出
        /// </summary>
        /// <param name="outTasks"></param>
        private void ExportOnLine(ArrayList outTasks)
        {
            // Sends the selected tasks or their data to the server through a web client, building
            // the package as ExportOffLine does: receiving organisation from the first task,
            // version from tbVersion or 1.
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                WebClient ac = new WebClient();
                ClientInfo client = CreatClientInfo(outTasks);
                db = WinConnectionPool.getInstance();
                int iClientType = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType(db);
                // This local module shadows the field dum, so the handlers InitDM attached to the
                // field are not attached to it.
                DataUpdateModule dum = DataUpdateModule.CreateWinClient(db, iClientType, ac, (RALVAZA.Base.User)LoginUser.CreateInstance());
                DataPackage package = new DataPackage(client);
                package.AcceptOrgs.Add(int.Parse((outTasks[0] as TaskPack).TaskOrgID));//加入接受单位
                Dictionary<string, string> dicTask = getTaskVersionList(db);
                #region 添加任务列表,检查版本
                foreach (var task in outTasks)
                {
                    string taskID = ((TaskPack)task).TaskInfoID;
                    if (dicTask.ContainsKey(taskID))
                    {
                        package.Tasks.Add(taskID, int.Parse(dicTask[taskID]));
                    }
                    else
                    {
                        package.Tasks.Add(((TaskPack)task).TaskInfoID, 1);
                    }
                }
                #endregion 
                #region 包数据
                // FileExportTask sends tasks as DataType 1; FileExportTaskData and UpLoadAll send
                // data as DataType 4.
                if (this._OpType == EDataOperaType.FileExportTask)
                {
                    package.DataType = 1;
                    dum.SendTask(package);
                }
                else if (this._OpType == EDataOperaType.FileExportTaskData || this._OpType == EDataOperaType.UpLoadAll)
                {
                    package.DataType = 4;
                    // The return value of SendTaskData is stored but never checked: the module is the
                    // single instance InitDM hooked, so a failed send is already logged as 上传数据失败！.
                    int iBackValue = dum.SendTaskData(package);
                }
                #endregion 
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg("导出数据异常:" + ex.Message));
            }
            finally
            {
                if (db != null)
                    db = null;
            }
        }
        //创建客户端和数据包对象
        protected ClientInfo CreatClientInfo()
        {
            // Both user and organisation come from the logged-in user; used by the
            // configuration-file export.
            ClientInfo client = new ClientInfo();
            client.UserID = ((RALVAZA.Base.User)LoginUser.CreateInstance()).UserID.ToString();
            client.OrgID = ((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID.ToString();
            return client;
        }
        /// <summary>
        /// The organisation comes from the first TaskPack, not from the logged-in user; an empty
        /// list throws.
        /// </summary>
        private ClientInfo CreatClientInfo(ArrayList outTasks)
        {
            ClientInfo client = new ClientInfo();
            client.UserID = ((RALVAZA.Base.User)LoginUser.CreateInstance()).UserID.ToString();
            client.OrgID = ((TaskPack)outTasks[0]).TaskOrgID;
            return client;
        }

        //获取任务版本列表
        private Dictionary<string, string> getTaskVersionList(RALVAZA.Base.DataAccess.Database db)
        {
            // Maps each task key in PKValue to its VerNumber text; a repeated PKValue would make
            // Add throw. Values stay strings, and the callers int.Parse them.
            DataSet ds = db.ExecuteDataset("SELECT PKValue, VerNumber FROM tbVersion WHERE (TableName = 'TBTASKINFO')");
            Dictionary<string, string> TaskVersionList = new Dictionary<string, string>();
            foreach (System.Data.DataRow row in ds.Tables[0].Rows)
            {
                TaskVersionList.Add(row["PKValue"].ToString(), row["VerNumber"].ToString());
            }
            ds.Dispose();
            return TaskVersionList;
        }

        #region 催办消息上传
        /// <summary>
        /// 上传催办消息
        /// </summary>
        private void UploadMsg()
        {
            // SendMsgList starts as "-1" so that the reset in the catch matches no row if it runs
            // before GetMessage filled the list.
            string msg = "";
            string SendMsgList = "-1";
            try
            {
                // When there is nothing to send or the read failed, return at once; finally still
                // sends EndTask.
                if (!GetMessage(out msg,out SendMsgList))
                {
                    return;
                }
                // Rows are marked with LOOKEDUSER -1 before the upload; GetMessage selects only
                // rows where it is null, so marked rows are not picked again. A failed upload or
                // an exception sets them back to null so the next run retries them.
                ChangeMessageStatus(true, SendMsgList);
                // Index 0 holds the message rows and index 1 their detail rows, in the order
                // GetMessage stores them.
                DataSet dsMsgInfo = _ExportData[0] as DataSet;
                DataSet dsMsgDetialInfo = _ExportData[1] as DataSet;
                if (!cdum.DataUpdate_MsgUpLoad(dsMsgInfo, dsMsgDetialInfo, out msg))
                    ChangeMessageStatus(false, SendMsgList);
            }
            catch (Exception ex)
            {
                OnUpdate(null, new MsgArg(ex.Message));
                ChangeMessageStatus(false, SendMsgList);
            }
            finally
            {
                AfterUpdate(null, new MsgArg("EndTask"));
            }
        }
        /// <summary>
        /// 获取要上传的消息,出现错误,返回空数据
        /// </summary>
        /// <returns></returns>
        private bool GetMessage(out string ErrMsg, out string SendMsgList)
        {
            // Reads the unsent messages of the user's organisation and their detail rows, stores
            // both in _ExportData, and returns true; it returns false when either query is empty
            // or throws.
            ErrMsg = "";
            SendMsgList = "-1";
            string strDetailNumList = "";
            string strSQL = "";
            RALVAZA.Base.DataAccess.Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                ArrayList alResult = new ArrayList();
                DataSet ds = new DataSet();
                DataSet dsResult = new DataSet();

                #region 获取所有未发的消息
                // Unsent means sent by the user's organisation with LOOKEDUSER still null.
                strSQL = string.Format("SELECT DISTINCT tbTaskMsgInfo.* FROM tbTaskMsgInfo where SendManageOrganID = {0} and LOOKEDUSER is null", ((RALVAZA.Base.User)LoginUser.CreateInstance()).OrganID);
                ds = db.ExecuteDataset(strSQL);
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    // Stays silent when running inside UpLoadAll and only logs for the plain
                    // message upload.
                    if(_OpType != EDataOperaType.UpLoadAll)
                        AfterUpdate(null, new MsgArg("没有可上传的催办消息!"));
                    return false;
                }
                // Builds two comma lists from the same rows. Example: rows (message 7, detail 100)
                // and (message 8, detail 101) give "100,101" for the detail query and "7,8" for
                // the status update.
                SendMsgList = "";
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    strDetailNumList += row["TaskMsgDetailNum"].ToString() + ",";
                    SendMsgList += row["UrgentMsgNum"].ToString() + ",";
                }
                if (strDetailNumList == "")
                    strDetailNumList = "-1";
                else
                    strDetailNumList = strDetailNumList.Substring(0, strDetailNumList.Length - 1);
                if (SendMsgList == "")
                    SendMsgList = "-1";
                else
                    SendMsgList = SendMsgList.Substring(0, SendMsgList.Length - 1);
                #endregion
                #region 获取消息详细信息
                // Fetches the detail rows named by the message rows.
                strSQL = string.Format("Select DISTINCT * from tbTaskMsgDetailInfo where TaskMsgDetailNum in ({0})", strDetailNumList);
                dsResult = db.ExecuteDataset(strSQL);
                if (dsResult.Tables.Count == 0 || dsResult.Tables[0].Rows.Count == 0)
                {
                    // SetText replaces the whole log text rather than appending to it.
                    if (_OpType != EDataOperaType.UpLoadAll)
                        this.SetText("\n\t没有可上传的催办消息!");
                    return false;
                }
                #endregion
                // Earlier contents, such as the TaskPack list UpLoadAll exported, are dropped.
                if (_ExportData == null)
                {
                    _ExportData = new ArrayList();
                }
                _ExportData.Clear();
                _ExportData.Add(ds);
                _ExportData.Add(dsResult);
                return true;
            }
            catch (Exception ex)
            {
                AfterUpdate(null, new MsgArg(ex.Message));
                ErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }
        /// <summary>
        /// Lets SetText send itself to the UI thread through Invoke.
        /// </summary>
        private delegate void SetHandle(object obj);//设置文本信息的委托
        /// <summary>
        /// Off the UI thread it calls itself through Invoke, which blocks the worker until the text
        /// is set.
        /// </summary>
        private void SetText(object obj)
        {
            if (this.txtLogs.InvokeRequired)
            {
                SetHandle setHandle = new SetHandle(SetText);
                Invoke(setHandle, new object[] { obj });
            }
            else
            {
                this.txtLogs.Text = obj.ToString();
            }
        }
        /// <summary>
        /// 修改上传的状态
        /// </summary>
        /// <param name="isUploadedSuccess">是否已经成功上传</param>
        /// <param name="MsgList">消息编号列表</param>
        private void ChangeMessageStatus(bool isUploadedSuccess, string MsgList)
        {
            // True marks the listed messages as sent (LOOKEDUSER -1) and false clears the mark
            // (null); MsgList is a comma list such as "7,8", and errors are shown in a message box
            // instead of being thrown.
            RALVAZA.Base.DataAccess.Database db = null;
            string strSQL = "";
            try
            {
                db = WinConnectionPool.getInstance();
                if (isUploadedSuccess)
                    strSQL = string.Format("update tbTaskMsgInfo set LOOKEDUSER= -1 where URGENTMSGNUM in ({0})", MsgList);
                else
                    strSQL = string.Format("update tbTaskMsgInfo set LOOKEDUSER = null where URGENTMSGNUM in ({0})", MsgList);
                db.ExecuteNonQuery(strSQL);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }
        #endregion

        //联网版登录时自动更新
        private void LoginUpdate()
        {
            // Backs up the database, runs the automatic task update, then imports new urging
            // messages like MsgImport, restoring the backup if the message import fails.
            int impResult = 0;//导入结果 0：成功 非0：出错
            try
            {
                RALVAZA.Base.DataAccess.Database db = WinConnectionPool.getInstance();
                string sqlConStr = db.ConnectionString;
                db.Dispose();
                BeforeUpDate(new object(), new MsgArg("备份本地数据库"));
                OleDBBackupUtility.BeforeExecDB(sqlConStr);
                BeforeUpDate(new object(), new MsgArg("备份完毕"));

                OnUpdate(null, new MsgArg("更新任务信息"));
                // Uses the field dum built by InitDM, whose events reach this form.
                impResult += dum.AutoUpdate();
                // When the task update fails, the backup is restored and the method returns before
                // the message import. The finally block still sends EndTask.
                if (impResult != 0)
                {
                    OleDBBackupUtility.Restore(sqlConStr);
                    MessageBox.Show("服务器正忙，请稍后重试");
                    return;
                }

                OnUpdate(null, new MsgArg("更新任务催办消息"));
                // From here the steps match MsgImport.
                string msgList = GetLocalMsgList();//获取本地最新消息列表
                DataSet tableInfo = cdum.DataUpdate_Msg(msgList);
                if (tableInfo != null)
                {
                    if (tableInfo.Tables[0].Rows.Count > 0)
                    {
                        OnUpdate(new object(), new MsgArg("已成功获取消息列表,准备导入本地数据库"));
                        string errMsg = "";
                        impResult += ExecMsgImport(tableInfo, out errMsg);
                        if (impResult == 0)
                            OnUpdate(new object(), new MsgArg("导入成功"));
                        else
                        {
                            OnUpdate(new object(), new MsgArg("导入失败:" + errMsg));
                        }
                    }
                    else
                    {
                        OnUpdate(new object(), new MsgArg("没有最新的消息，导入终止"));
                    }
                }
                else
                {
                    OnUpdate(new object(), new MsgArg(this.cdum.ErrMassge));
                    OnUpdate(new object(), new MsgArg("没有最新的消息，导入终止"));
                    // As in MsgImport, a null result from the server is not treated as a failure.
                    impResult = 0;
                }
                //导入失败后，用备份的数据还原
                if (impResult != 0)
                {
                    // impResult can only be nonzero here from ExecMsgImport, since a failed task
                    // update has already returned.
                    OnUpdate(new object(), new MsgArg("导入终止"));
                    OnUpdate(new object(), new MsgArg("数据库导入数据出现错误,现在将使用备份恢复数据库"));
                    MessageBox.Show("数据库导入数据出现错误,\n现在将使用备份恢复数据库", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bool bRestore = OleDBBackupUtility.Restore(sqlConStr);
                    if (bRestore == true) //已成功恢复备份
                    {
                        OnUpdate(new object(), new MsgArg("恢复数据库备份成功"));
                        MessageBox.Show("恢复数据库备份成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        OnUpdate(new object(), new MsgArg("恢复数据库备份失败,程序下次启动时将重新尝试恢复备份"));
                        MessageBox.Show("恢复数据库备份失败,\n程序下次启动时将重新尝试恢复备份", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else//导入成功
                {
                    OleDBBackupUtility.AfterExecDB(sqlConStr);
                }
            }
            catch (Exception ex)
            {
                AfterUpdate(new object(), new MsgArg(ex.Message));
            }
            finally
            {
                AfterUpdate(new object(), new MsgArg("EndTask"));
            }
        }
        /// <summary>
        /// 上传数据和催办消息
        /// </summary>
        private void UpLoadAll()
        {
            // The order matters: ExportOnLine reads _ExportData as a TaskPack list, and GetMessage
            // inside UploadMsg then clears it and refills it with message DataSets. Only UploadMsg
            // sends EndTask.
            ExportOnLine(_ExportData);
            UploadMsg();
        }
        #region operational methots
        //初始化DataUpdateModule
        private void InitDM()
        {
            // The pooled database is handed to the module and not disposed here.
            RALVAZA.Base.DataAccess.Database db = null;
            db = WinConnectionPool.getInstance();
            int iClientType = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType(db);
            WebClient ac = new WebClient();
            dum = DataUpdateModule.CreateWinClient(db, iClientType, ac, (RALVAZA.Base.User)LoginUser.CreateInstance());
            // Hooking all three events on both modules routes their progress messages into this
            // form's log and bar.
            dum.BeforUpdate += new EventHandler(this.BeforeUpDate);
            dum.OnUpdate += new EventHandler(this.OnUpdate);
            dum.AfterUpdate += new EventHandler(this.AfterUpdate);
            cdum = new CustomDataUpMoudle();
            cdum.BeforUpdate += new EventHandler(this.BeforeUpDate);
            cdum.OnUpdate += new EventHandler(this.OnUpdate);
            cdum.AfterUpdate += new EventHandler(this.AfterUpdate);
        }
        /// <summary>
        /// Called before closing by btnClose_Click and by the jump to the to-do box; returns at
        /// once when InitDM has not built dum.
        /// </summary>
        private void DisposeDM()
        {
            if (dum == null)
                return;
            dum.BeforUpdate -= dum.BeforUpdate;
            dum.OnUpdate -= dum.OnUpdate;
            dum.AfterUpdate -= dum.AfterUpdate;
            cdum.BeforUpdate -= dum.BeforUpdate;
            cdum.OnUpdate -= dum.OnUpdate;
            cdum.AfterUpdate -= dum.AfterUpdate;
        }
        /// <summary>
        /// Off the UI thread it calls itself through Invoke; on the UI thread it handles only
        /// arguments whose type is exactly MsgArg, stepping the bar, showing the text in lblwarn
        /// and appending it to the log with "...".
        /// </summary>
        private void BeforeUpDate(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {//如果在非控件UI线程中,使用委托方式调用.
                EventHandler bd = new EventHandler(BeforeUpDate);
                this.Invoke(bd, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(MsgArg))
                {
                    MsgArg ma = (MsgArg)e;
                    // PerformStep stops at Maximum, so unlike OnUpdate the bar stays full once it
                    // gets there.
                    this.ProgressBar1.PerformStep();
                    this.lblwarn.Text = ma.Msg;
                    txtLogs.Text += "\n\t" + ma.Msg + "...";
                }
            }
        }
        /// <summary>
        /// Same marshalling and logging as BeforeUpDate, but the bar starts over at 0 when full.
        /// Example: with Step 5 and Maximum 100, the twentieth step reaches 100 and the value
        /// resets to 0.
        /// </summary>
        private void OnUpdate(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {//如果在非控件UI线程中,使用委托方式调用.
                EventHandler bd = new EventHandler(OnUpdate);
                this.Invoke(bd, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(MsgArg))
                {
                    MsgArg ma = (MsgArg)e;
                    ProgressBar1.PerformStep();
                    if (this.ProgressBar1.Value == this.ProgressBar1.Maximum)
                        this.ProgressBar1.Value = 0;
                    this.lblwarn.Text = ma.Msg;
                    txtLogs.Text += "\n\t" + ma.Msg + "...";
                }
            }
        }
        /// <summary>
        /// Ends the job on the text EndTask; any other MsgArg steps the bar and appends its text
        /// without the trailing "...".
        /// </summary>
        private void AfterUpdate(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {//如果在非控件UI线程中,使用委托方式调用.
                EventHandler bd = new EventHandler(AfterUpdate);
                this.Invoke(bd, new object[] { sender, e });
            }
            else
            {
                if (e.GetType() == typeof(MsgArg))
                {
                    MsgArg ma = (MsgArg)e;
                    // The sentinel ends the job: the bar is filled and the close button is shown.
                    // After an import, the user is offered a jump to the to-do box, which sends an
                    // event to the toolbar, unhooks the module events and closes this form.
                    if (ma.Msg == "EndTask")
                    {
                        this.ProgressBar1.Value = this.ProgressBar1.Maximum;
                        iProgressCount = this.ProgressBar1.Maximum;
                        this.btnClose.Visible = true;
                        //导入任务、导入离线数据包和导入催办消息后跳转到待办
                        bool bShow = false;
                        // Only the five import types offer the jump to the to-do box.
                        switch (this._OpType)
                        {
                            case EDataOperaType.FileImport:
                            case EDataOperaType.FileImportWrite:
                            case EDataOperaType.WebDataImport:
                            case EDataOperaType.WebDataImportAuto:
                            case EDataOperaType.OnLineMSGImport:
                                bShow = true;
                                break;
                        }
                        // For other jobs a notice is shown and the form stays open until the close
                        // button is used.
                        if (!bShow)
                        {
                            MessageBox.Show("操作完成!");
                            return;
                        }
                        // Choosing No leaves the form open with the close button showing.
                        if (MessageBox.Show("操作完成!转到待办箱查看您的最新待办信息吗?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            CommonEventArgs args = new CommonEventArgs(null);
                            CommonEventCenter.SendEventToToolBar(this, args);
                            DisposeDM();
                            this.Close();
                        }
                        return;
                    }
                    else
                    {
                        ProgressBar1.PerformStep();
                        this.lblwarn.Text = ma.Msg;
                        txtLogs.Text += "\n\t" + ma.Msg;
                    }
                }
            }
        }
        /// <summary>
        /// Returns OK as the dialog result to the code that opened the form.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            DisposeDM();
            this.DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Toggles the log. Shown: 118 + 238 + 30 = 386 pixels high; hidden: 118 + 10 = 128, the
        /// height set at Load.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            if (!this.txtLogs.Visible)
            {
                this.btnDetail.Text = "<<";
                this.txtLogs.Visible = true;
                this.Height = statusStrip1.Height + txtLogs.Height + 30;
            }
            else
            {
                this.btnDetail.Text = ">>";
                this.txtLogs.Visible = false;
                this.Height = statusStrip1.Height + 10;
            }
        }
        #endregion
        #endregion
    }



}
