/*
 * Loads report data on a worker thread behind a small progress form and then opens the report
 * viewer. Form1_Load creates a Report and, when m_bl is true, sets its design XML and parameters
 * before starting LoadReportData; otherwise the thread restores the report through RestoreForFile.
 * InitDataBase reads the connection settings from the design, fills m_ds table by table and
 * substitutes {?Name} placeholders. The worker thread and timer1_Tick share m_IsFinished,
 * m_IsErrMsg and m_strErrMsg; the timer polls the flag and then shows either the error or
 * ReportShowForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
namespace Report
{
    /// <summary>
    /// 读取数据窗体类
    /// </summary>
    public partial class ReportMainForm : Form
    {
        #region 私有变量
        /// <summary>
        /// 读取文件是否已经结束标志
        /// </summary>
        private bool m_IsFinished = false;

        /// <summary>
        /// 是否读取过程中出现过错误
        /// </summary>
        private bool m_IsErrMsg = false;

        /// <summary>
        /// 是否联网读取
        /// </summary>
        private bool m_bl = true;

        /// <summary>
        /// 读取报表数据出错后错误信息
        /// </summary>
        private string m_strErrMsg = "";

        /// <summary>
        /// 报表对象
        /// </summary>
        private Report m_Report = null;

        /// <summary>
        /// 报表设计文件
        /// </summary>
        private XmlDocument m_ReportDoc = null;

       
        /// <summary>  
        /// 报表连接SQLSERVER服务器的字符串
        /// </summary>
        private string strStaticConnection1 = "User ID={0};Password={1};DataBase={2};server={3}";

        /// <summary>  
        /// 报表连接ACCESS服务器的字符串
        /// </summary>
        private string strStaticConnection2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Database Password={1}";

        /// <summary>  
        /// 报表连接数据库的字符串
        /// </summary>
        private string strStaticConnection = "";

        /// <summary>
        /// 数据库类型
        /// </summary>
        private bool IsSQLServer = true;

        /// <summary>
        /// 数据集对象
        /// </summary>
        private DataSet m_ds = null;

        /// <summary>
        /// 参数集合类
        /// </summary>
        private System.Collections.ArrayList m_ParamterList = new System.Collections.ArrayList();
        #endregion

        #region 公共函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strReportDesignXml">报表设计文件Xml内容</param>
        public ReportMainForm(string strReportDesignXml,bool bl)
        {
            // An empty string leaves m_ReportDoc without a root element. That works only when bl
            // is false, because only in that mode does Form1_Load skip reading the XML.
            InitializeComponent();
            m_ReportDoc = new XmlDocument();
            if (strReportDesignXml != "") m_ReportDoc.InnerXml = strReportDesignXml;
            // bl picks the mode for the whole load: true queries the database, false restores a
            // saved report.
            m_bl = bl;
        }
        #endregion

        #region 公共属性

        /// <summary>
        /// 读取报表设计文件及数据是否已经完成
        /// </summary>
        public bool IsFinished
        {
            get { return m_IsFinished; }
            set { m_IsFinished = value; }
        }
        
        /// <summary>
        /// 当前报表对象
        /// </summary>
        public Report CurrentReport
        {
            get { return m_Report; }
        }

        /// <summary>
        /// 参数集合类
        /// </summary>
        public ArrayList ParamterList
        {
            get { return m_ParamterList; }
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// 加载定时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs on the UI thread every 200 ms. LoadReportData sets m_IsFinished from the worker
            // thread only after m_IsErrMsg and m_strErrMsg are final. Until then the bar advances
            // 5 per tick and wraps from Maximum, which is the default 100 here, back to 0. One
            // sweep takes 20 ticks, about 4 seconds.
            if (m_IsFinished)
            {
                progressBar1.Value = 100;
                // The timer is stopped before any dialog appears; modal dialogs keep pumping
                // messages, and later ticks would otherwise open a second message box or viewer.
                timer1.Stop();
                if (m_IsErrMsg)
                {
                    MessageBox.Show(this, m_strErrMsg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Close();
                }
                else
                {
                    System.Threading.Thread.Sleep(50);
                    // The viewer receives the Report, design document and DataSet that the worker
                    // filled. m_ds is still null when m_bl is false or when InitDataBase found no
                    // connection settings.
                    ReportShowForm m_ReportShowForm = new ReportShowForm(m_Report, m_ReportDoc, m_ds);
                    try
                    {
                        // ShowDialog blocks until the viewer closes, and only then does the
                        // loading form close, which triggers Form1_FormClosed.
                        m_ReportShowForm.ShowDialog();
                        this.Close();
                    }
                    finally
                    {   //当不需要再使用窗体m_ReportShowForm 时，立刻释放掉窗体所占用的资源
                        m_ReportShowForm.Dispose();
                    }
                }
            }
            else if (progressBar1.Value == progressBar1.Maximum)
                progressBar1.Value = 0;
            else
                progressBar1.Value += 5;
        }

        /// <summary>
        /// Thread body started from Form1_Load with a null argument. Early returns and caught
        /// exceptions all pass through finally and set m_IsFinished, so the polling timer can
        /// finish. Failures are reported only through m_IsErrMsg and m_strErrMsg.
        /// </summary>
        private void LoadReportData(object obj)
        {
                try
                {
                    if (m_bl)
                    {
                        //先加载报表数据
                        if (!InitDataBase(m_Report.ReportDesignDoc, m_Report.ParamterFieldList, out m_strErrMsg))
                        {
                            // InitDataBase has already written its message into m_strErrMsg
                            // through the out parameter.
                            m_IsErrMsg = true;
                            return;
                        }
                        //给序号字段赋序号
                        if (m_ds != null)
                        {
                            // Every table that has a 序号字段 column gets 1-based numbers in current
                            // row order; a table with three rows receives 1, 2 and 3.
                            // GetBizViewDataDetails adds that column empty when the design asks
                            // for it.
                            foreach (DataTable p_dtTemp in m_ds.Tables)
                            {
                                if (!p_dtTemp.Columns.Contains("序号字段")) continue;
                                for (int p_iIndex = 0; p_iIndex < p_dtTemp.Rows.Count; p_iIndex++)
                                    p_dtTemp.Rows[p_iIndex]["序号字段"] = p_iIndex + 1;
                            }
                        }

                        m_Report.DataSource = m_ds;
                        // PrepareReport runs after the numbering step, so the serial column is
                        // already filled when the report is prepared.
                        bool IsPrepare = m_Report.PrepareReport(true, out m_strErrMsg);
                        if (!IsPrepare)
                        {
                            m_IsErrMsg = true;
                            return;
                        }
                    }
                    else
                    {
                        // In this mode InitDataBase is never called and m_ds stays null.
                        m_Report.RestoreForFile();
                    }
                }
                catch (Exception ex)
                {
                    // Only the message text is kept for the timer to show; the exception object
                    // itself is dropped.
                    m_strErrMsg = ex.Message;
                    m_IsErrMsg = true;
                }
                finally
                {
                    m_IsFinished = true;
                    GC.Collect();
                }
        }

        /// <summary>
        /// 窗口Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The Report is created on the UI thread before the worker starts, so LoadReportData
            // can use m_Report without a null check.
            m_Report = new Report();
            if (m_bl)
            {
                m_Report.ReportDesignXml = m_ReportDoc.InnerXml;

                //初始化参数
                if (!m_Report.InitParamterField(m_ParamterList))
                {
                    // When InitParamterField returns false, the form closes without starting the
                    // worker, so no viewer is opened.
                    this.Close();
                    return;
                }
            }
            // A default foreground thread does the loading, leaving the UI thread free to run
            // timer1 and repaint the progress bar.
            System.Threading.Thread thTest = new System.Threading.Thread(LoadReportData);
            thTest.Start(null);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="doc">报表设计XmlDocument</param>
        /// <returns>true表示成功，false表示失败</returns>  
        private bool InitDataBase(XmlDocument doc,ArrayList ParamtersList, out string strErrMsg)
        {
            // Returns true after filling m_ds, or at once when the design carries no connection
            // settings. It returns false with a message when a view lookup comes back empty or any
            // query or filter throws.
            strErrMsg = "";
            // Only the exact text "0" selects OLE DB. Any other value, including a missing
            // attribute for which GetAttribute returns an empty string, selects SqlClient.
            if(doc.DocumentElement["DataSource"]["ConnectionString"].GetAttribute("IsSQLServer")=="0")
                IsSQLServer = false;
            else
                IsSQLServer = true;

            string strConnecitonUserID = doc.DocumentElement["DataSource"]["ConnectionString"].GetAttribute("UserID");
            string strConnecitonPassword = doc.DocumentElement["DataSource"]["ConnectionString"].GetAttribute("Password");
            string strConnecitonDataBase = doc.DocumentElement["DataSource"]["ConnectionString"].GetAttribute("DataBase");
            string strConnecitonSQLServerIP = doc.DocumentElement["DataSource"]["ConnectionString"].GetAttribute("Server");

            string strSQL = "";
            string strSQLWhere = "";
            string strTableFilterSql = "";
            string strOrderSql = "";
            DataSet dsTemp = null;
            DataRow[] drs = null;
            

            // The SQL Server format uses all four attributes. The OLE DB format uses DataBase as
            // the data source file plus Password, and ignores UserID and Server.
            if (IsSQLServer)
                strStaticConnection = string.Format(this.strStaticConnection1,
                    strConnecitonUserID, strConnecitonPassword, strConnecitonDataBase, strConnecitonSQLServerIP);
            else strStaticConnection = string.Format(strStaticConnection2,strConnecitonDataBase,strConnecitonPassword);

            // When all four attributes are empty, the method returns before creating m_ds, so a
            // report without a data source leaves m_ds untouched, which is null on a first load.
            if (strConnecitonUserID == "" && strConnecitonPassword == "" && strConnecitonDataBase == ""
                && strConnecitonSQLServerIP == "") return true; //如果没有数据则直接表示完成
            else
            {
                m_ds = new DataSet();
                // First pass: only TableType 4 entries are loaded here, through
                // GetBizViewDataDetails. The SQL attribute serves as the view id, ReportValue as
                // the table name and the element's inner text as a row filter.
                foreach (XmlNode originalTable in doc.DocumentElement["DataSource"]["Data"].ChildNodes)
                {
                    if (originalTable.Attributes.GetNamedItem("TableType").InnerText == "4")
                    {
                        strOrderSql = "";
                        // Builds the ordering suffix. OrderFieldName Code with Asc desc gives "
                        // order by Code desc", and Code without Asc gives " order by Code asc". An
                        // empty or missing OrderFieldName leaves the suffix empty.
                        if (originalTable.Attributes.GetNamedItem("OrderFieldName") != null
                            && originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText != "")
                        {
                            if (originalTable.Attributes.GetNamedItem("Asc") != null
                                && originalTable.Attributes.GetNamedItem("Asc").InnerText != "")
                            {
                                strOrderSql = originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText + " " + originalTable.Attributes.GetNamedItem("Asc").InnerText;
                            }
                            else
                            {
                                strOrderSql = originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText + " asc"; ;
                            }
                            strOrderSql = " order by " + strOrderSql;
                        }


                        ////根据数据表名称构建SQL
                        dsTemp = GetBizViewDataDetails(originalTable.Attributes.GetNamedItem("SQL").InnerText,
                            originalTable.Attributes.GetNamedItem("ReportValue").InnerText, originalTable.InnerText, strOrderSql, doc, ParamtersList, out strErrMsg);
                        // A null result replaces any message from GetBizViewDataDetails with a
                        // fixed one and stops the whole load.
                        if (dsTemp == null)
                        {
                            strErrMsg = "没有任何有效的数据！";
                            return false;
                        }
                        // Copy is needed because a DataTable can belong to only one DataSet, and
                        // adding the original while it is still in dsTemp would throw.
                        foreach (DataTable dtTemp in dsTemp.Tables)
                            m_ds.Tables.Add(dtTemp.Copy());

                        dsTemp.Dispose();
                        dsTemp = null;
                    }
                }

                // The connection is not opened here; each Fill opens and closes it around its
                // query when it finds it closed.
                IDbConnection dbConnection = null;
                IDbCommand dbCommand = null;
                IDbDataAdapter dbDataAdapter = null;
                if (IsSQLServer)
                {
                    dbConnection = new System.Data.SqlClient.SqlConnection(strStaticConnection);
                    dbCommand = new System.Data.SqlClient.SqlCommand();
                    dbDataAdapter = new System.Data.SqlClient.SqlDataAdapter(dbCommand as System.Data.SqlClient.SqlCommand);
                }
                else
                {
                    dbConnection = new OleDbConnection(strStaticConnection);
                    dbCommand = new OleDbCommand();
                    dbDataAdapter = new OleDbDataAdapter(dbCommand as OleDbCommand);
                }

                dbCommand.Connection = dbConnection;

                try
                {
                    // Second pass over every table. Types 1 and 2 read the whole table or view
                    // named in Value, and type 3 runs the SQL attribute after placeholder
                    // substitution. Any other type, including the type-4 tables loaded above,
                    // leaves strSQL empty and is skipped.
                    foreach (XmlNode originalTable in doc.DocumentElement["DataSource"]["Data"].ChildNodes)
                    {
                        strOrderSql = "";
                        if (originalTable.Attributes.GetNamedItem("OrderFieldName") != null
                           && originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText != "")
                        {
                            if (originalTable.Attributes.GetNamedItem("Asc") != null
                                && originalTable.Attributes.GetNamedItem("Asc").InnerText != "")
                            {
                                strOrderSql = originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText + " " + originalTable.Attributes.GetNamedItem("Asc").InnerText;
                            }
                            else
                            {
                                strOrderSql = originalTable.Attributes.GetNamedItem("OrderFieldName").InnerText + " asc"; ;
                            }
                            strOrderSql = " order by " + strOrderSql;
                        }

                        strSQL = "";
                        if (originalTable.Attributes.GetNamedItem("TableType").InnerText == "1" //表
                            || originalTable.Attributes.GetNamedItem("TableType").InnerText == "2") //视图
                        {
                            strSQL = "select * from " + originalTable.Attributes.GetNamedItem("Value").InnerText;

                        }
                        else if (originalTable.Attributes.GetNamedItem("TableType").InnerText == "3") //SQL语句
                        {
                            strSQLWhere = originalTable.Attributes.GetNamedItem("SQL").InnerText;
                            // Each {?Name} placeholder is replaced. A numeric parameter inserts
                            // its text as it is, and any other type inserts it inside single
                            // quotes, so Dept = {?Dept} with value A1 becomes Dept = 'A1'. A null
                            // or empty value goes to ModifySqlEmptyParamterInfo instead.
                            foreach (ParamterFieldRunTime p_ParamterFieldRunTime in ParamtersList)
                            {
                                if (p_ParamterFieldRunTime.Value == null || p_ParamterFieldRunTime.Value.ToString() == "")
                                {
                                    strSQLWhere = ModifySqlEmptyParamterInfo(strSQLWhere, "{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.FieldDataType == DataType.Numerical);
                                }
                                else if (p_ParamterFieldRunTime.FieldDataType == DataType.Numerical)
                                    strSQLWhere = strSQLWhere.Replace("{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.Value.ToString());
                                else
                                    strSQLWhere = strSQLWhere.Replace("{?" + p_ParamterFieldRunTime.Name + "}", "'" + p_ParamterFieldRunTime.Value.ToString() + "'");

                            }
                            strSQL = strSQLWhere;
                        }

                        if (strSQL == "") continue;
                        // The ordering suffix is appended after the whole statement, so a type-3
                        // SQL must end at a point where an ORDER BY clause can follow.
                        dbDataAdapter.SelectCommand.CommandText = strSQL + strOrderSql;
                        // Fill creates the table under the ReportValue name, which is the same
                        // name the filter step below looks up.
                        if (IsSQLServer) (dbDataAdapter as System.Data.SqlClient.SqlDataAdapter).Fill(m_ds, originalTable.Attributes.GetNamedItem("ReportValue").InnerText);
                        else (dbDataAdapter as OleDbDataAdapter).Fill(m_ds, originalTable.Attributes.GetNamedItem("ReportValue").InnerText);
                        // Every filled row is marked Unchanged, which the filter step depends on
                        // to tell matched rows from the rest.
                        m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].AcceptChanges();


                        // The element's inner text is a DataTable.Select expression. It receives
                        // the same placeholder substitution and is applied in memory after the
                        // query.
                        strTableFilterSql = originalTable.InnerText;
                        if (strTableFilterSql.Trim() != "")
                        {
                            foreach (ParamterFieldRunTime p_ParamterFieldRunTime in ParamtersList)
                            {
                                if (p_ParamterFieldRunTime.Value == null || p_ParamterFieldRunTime.Value.ToString() == "")
                                {
                                    strTableFilterSql = ModifySqlEmptyParamterInfo(strTableFilterSql, "{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.FieldDataType == DataType.Numerical);
                                }
                                else if (p_ParamterFieldRunTime.FieldDataType == DataType.Numerical)
                                    strTableFilterSql = strTableFilterSql.Replace("{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.Value.ToString());
                                else
                                    strTableFilterSql = strTableFilterSql.Replace("{?" + p_ParamterFieldRunTime.Name + "}", "'" + p_ParamterFieldRunTime.Value.ToString() + "'");
                            }

                            drs = m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].Select(strTableFilterSql);
                            if (drs != null)
                            {
                                // Matching rows go through BeginEdit and EndEdit. The loop below
                                // deletes every row whose RowState is not Modified, and
                                // AcceptChanges then drops the deleted rows.
                                foreach (DataRow dr in drs)
                                {
                                    dr.BeginEdit();
                                    dr.EndEdit();
                                }
                                // Delete on an Unchanged row only marks it Deleted and leaves it
                                // in Rows until AcceptChanges, so the indices do not shift while
                                // the loop counts up.
                                for (int i = 0; i < m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].Rows.Count; i++)
                                {
                                    if (m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].Rows[i].RowState != DataRowState.Modified)
                                        m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].Rows[i].Delete();
                                }
                                m_ds.Tables[originalTable.Attributes.GetNamedItem("ReportValue").InnerText].AcceptChanges();
                            }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any provider or filter error ends the load with its message; tables already
                    // added to m_ds stay there.
                    strErrMsg = ex.Message;
                    return false;
                }
                finally
                {
                    // The command, adapter and connection are released on every path, and the
                    // connection is closed first if it is still open.
                    if (dsTemp != null) dsTemp.Dispose();
                    if (dbCommand != null) dbCommand.Dispose();
                    if (dbDataAdapter != null)
                    {
                        if (IsSQLServer) (dbDataAdapter as System.Data.SqlClient.SqlDataAdapter).Dispose();
                        else (dbDataAdapter as OleDbDataAdapter).Dispose();
                    }
                    if (dbConnection != null)
                    {
                        if (dbConnection.State == ConnectionState.Open) dbConnection.Close();
                        dbConnection.Dispose();
                    }
                    dbCommand = null;
                    dbConnection = null;
                    dbDataAdapter = null;
                    dsTemp = null;
                    drs = null;
                }

            }
        }

        

        /// <summary>
        /// 获得除表以外的报表数据
        /// </summary>
        /// <param name="strDATA_ID">该业务类型表名称</param>
        /// <param name="strReportValue">该DataTable名称</param> 
        /// <param name="strTableFilter">该DataTable过滤条件</param> 
        /// <param name="strOrder">该DataTable过滤条件</param> 
        /// <param name="doc">报表设计XmlDocument对象</param> 
        /// <param name="ParamtersList">参数集合类</param>  
        /// <param name="strErrMsg">错误信息</param>  
        /// <returns>得到数据集</returns>  
        public DataSet GetBizViewDataDetails(string strDATA_ID, string strReportValue, string strTableFilter,
            string strOrder, XmlDocument doc, ArrayList ParamtersList, out string strErrMsg)
        {
            // Looks up a stored SELECT in Sys_BizViewDef by id and runs it with a fixed
            // AcceptStatusNum condition and the given ordering. The result is then narrowed,
            // pruned and extended according to the design. It returns null when no definition row
            // exists, or on an exception, in which case strErrMsg carries the message.
            strErrMsg = "";
            DataRow[] drs = null;
            DataSet dsTemp = null;
            object sqlObject = null;
            XmlNode columnNode = null;
            IDbDataAdapter sqlCommand = null;
            IDbConnection unitedConnection = null;
            IDbCommand commandTemp = null;
            string strSQLWhere = strTableFilter;
            string strLinkTable = "";
            // SqlClient uses the named @BizView_ID marker while OLE DB uses a positional ? marker,
            // so the parameter name set below matters only to SqlClient.
            string strSQL = "SELECT selectsql from Sys_BizViewDef WHERE BizView_ID=" + (IsSQLServer ? "@BizView_ID" : "?");

            if (IsSQLServer)
            {
                unitedConnection = new System.Data.SqlClient.SqlConnection(strStaticConnection);
                commandTemp = new System.Data.SqlClient.SqlCommand(strSQL, unitedConnection as System.Data.SqlClient.SqlConnection);
            }
            else
            {
                unitedConnection = new OleDbConnection(strStaticConnection);
                commandTemp = new OleDbCommand(strSQL, unitedConnection as OleDbConnection);
            }

            try
            {
                IDbDataParameter idParameter = commandTemp.CreateParameter();
                idParameter.ParameterName = "@BizView_ID";
                int nDataID;
                // A numeric id is sent as an int and anything else as its text: "12" goes as 12,
                // "ab" as "ab".
                if (int.TryParse(strDATA_ID, out nDataID)) idParameter.Value = nDataID;
                else idParameter.Value = (object)strDATA_ID ?? DBNull.Value;
                commandTemp.Parameters.Add(idParameter);

                unitedConnection.Open();
                sqlObject = commandTemp.ExecuteScalar();
                // When no definition row matches, ExecuteScalar returns null and so does this
                // method, which InitDataBase turns into a failure.
                if (sqlObject == null) return null;
                // The same command object is reused for the stored statement, which is sent
                // without the id parameter.
                commandTemp.Parameters.Clear();
                commandTemp.CommandText = sqlObject.ToString();
                // The stored text is trimmed and extended with a WHERE clause that restricts
                // AcceptStatusNum to 2 through 7, followed by the ordering suffix.
                commandTemp.CommandText = commandTemp.CommandText.Trim() + " where AcceptStatusNum in(2,3,4,5,6,7) " + strOrder;
                dsTemp = new DataSet();
                if (IsSQLServer)
                {
                    sqlCommand = new System.Data.SqlClient.SqlDataAdapter(commandTemp as System.Data.SqlClient.SqlCommand);
                    (sqlCommand as System.Data.SqlClient.SqlDataAdapter).Fill(dsTemp, strReportValue);
                }
                else
                {
                    sqlCommand = new OleDbDataAdapter(commandTemp as OleDbCommand);
                    (sqlCommand as OleDbDataAdapter).Fill(dsTemp, strReportValue);
                }

                dsTemp.Tables[strReportValue].AcceptChanges();

                // Placeholders are substituted as in InitDataBase, and the result becomes a
                // RowFilter. ToTable copies the visible rows under the same table name, and that
                // copy replaces the original, so later lookups by strReportValue find only the
                // filtered rows.
                if (strSQLWhere.Trim() != "")
                {
                    foreach (ParamterFieldRunTime p_ParamterFieldRunTime in ParamtersList)
                    {
                        if (p_ParamterFieldRunTime.Value == null || p_ParamterFieldRunTime.Value.ToString() == "")
                        {
                            strSQLWhere = ModifySqlEmptyParamterInfo(strSQLWhere, "{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.FieldDataType == DataType.Numerical);
                        }
                        else if (p_ParamterFieldRunTime.FieldDataType == DataType.Numerical)
                            strSQLWhere = strSQLWhere.Replace("{?" + p_ParamterFieldRunTime.Name + "}", p_ParamterFieldRunTime.Value.ToString());
                        else
                            strSQLWhere = strSQLWhere.Replace("{?" + p_ParamterFieldRunTime.Name + "}", "'" + p_ParamterFieldRunTime.Value.ToString() + "'");
                    }
                    dsTemp.Tables[strReportValue].DefaultView.RowFilter = strSQLWhere;
                    DataTable dtTemp = dsTemp.Tables[strReportValue].DefaultView.ToTable();
                    dsTemp.Tables.Remove(strReportValue);
                    dsTemp.Tables.Add(dtTemp);
                }

                bool bCotain = false;
                bool bIsSeqne = false;
                // The design's DataTable element whose Name equals strReportValue drives column
                // pruning; without it, the table is returned with all of its columns.
                columnNode = doc.SelectSingleNode(string.Format("/Report/DataSource/DataTable[@Name='{0}']", strReportValue));
                if (columnNode != null)
                {
                    // Columns are walked from last to first so that RemoveAt(j) never shifts a
                    // column not yet visited. Names compare case-insensitively: a design column
                    // named code keeps a data column named Code. Any data column that the design
                    // does not list is removed.
                    for (int j = dsTemp.Tables[strReportValue].Columns.Count - 1; j >= 0; j--)
                    {
                        bIsSeqne = false;
                        foreach (XmlNode p_XmlNode in columnNode["Columns"].ChildNodes)
                        {
                            if (p_XmlNode.Attributes.GetNamedItem("Name").InnerText.ToLower()
                                == dsTemp.Tables[strReportValue].Columns[j].ColumnName.ToLower())
                            {
                                bIsSeqne = true;
                                break;
                            }
                        }
                        if (!bIsSeqne) dsTemp.Tables[strReportValue].Columns.RemoveAt(j);
                    }
                    // Formula columns are skipped before the serial check, so only a non-formula
                    // design column named 序号字段 requests the serial column.
                    foreach (XmlNode p_XmlNode in columnNode["Columns"].ChildNodes)
                    {
                        if (p_XmlNode.Attributes.GetNamedItem("IsFormulaField").InnerText == "1")
                        {
                            continue;
                        }

                        if (p_XmlNode.Attributes.GetNamedItem("Name").InnerText == "序号字段")
                            bCotain = true;

                        // A column with HashLookup 1 and non-empty LookupTable SQL gets a lookup
                        // table, filled through the same adapter and open connection. The table is
                        // named ReportValue.ColumnName, for example Orders.DeptId. Its LookupKey
                        // column is renamed ID and its LookupName column Name.
                        if (p_XmlNode.Attributes.GetNamedItem("HashLookup").InnerText != "1")
                        {
                            continue;
                        }
                        strLinkTable = p_XmlNode.Attributes.GetNamedItem("Name").InnerText;
                        strSQL = p_XmlNode.Attributes.GetNamedItem("LookupTable").InnerText;
                        if (strSQL.Trim() == "")
                        {
                            continue;
                        }

                        sqlCommand.SelectCommand.CommandText = strSQL;
                        if (IsSQLServer) (sqlCommand as System.Data.SqlClient.SqlDataAdapter).Fill(dsTemp, strReportValue + "." + strLinkTable);
                        else (sqlCommand as OleDbDataAdapter).Fill(dsTemp, strReportValue + "." + strLinkTable);
                        int n = dsTemp.Tables[strReportValue + "." + strLinkTable].Rows.Count;
                        string pp = strReportValue + "." + strLinkTable;
                        dsTemp.Tables[strReportValue + "." + strLinkTable].Columns[p_XmlNode.Attributes.GetNamedItem("LookupKey").InnerText].ColumnName = "ID";
                        dsTemp.Tables[strReportValue + "." + strLinkTable].Columns[p_XmlNode.Attributes.GetNamedItem("LookupName").InnerText].ColumnName = "Name";
                    }



                    // The serial column is added empty as int; LoadReportData fills in the numbers
                    // later.
                    if (bCotain && dsTemp.Tables.Contains(strReportValue) && !dsTemp.Tables[strReportValue].Columns.Contains("序号字段")) //序号字段
                        dsTemp.Tables[strReportValue].Columns.Add("序号字段", typeof(int));
                }

                return dsTemp;
            }
            catch (Exception ex)
            {
                // The message is handed back through strErrMsg, and the null return makes
                // InitDataBase fail.
                strErrMsg = ex.Message;
                return null;
            }
            finally
            {
                if (dsTemp != null) dsTemp.Dispose();
                if (commandTemp != null) commandTemp.Dispose();
                if (sqlCommand != null)
                {
                    if (IsSQLServer) (sqlCommand as System.Data.SqlClient.SqlDataAdapter).Dispose();
                    else (sqlCommand as OleDbDataAdapter).Dispose();
                }
                if (unitedConnection != null)
                {
                    if (unitedConnection.State == ConnectionState.Open) unitedConnection.Close();
                    unitedConnection.Dispose();
                }
                dsTemp = null;
                sqlCommand = null;
                unitedConnection = null;
                commandTemp = null;
                sqlObject = null;
                columnNode = null;
            }
        }


        /// <summary>
        /// 哪怕找到数据(或根据参数生成的sql将查询不到当前行)
        /// </summary>
        /// <param name="strSQL">strSQL</param>
        /// <param name="strParamterName">参数名称</param>
        /// <param name="IsNumerical">true表示是数值型，否则不是</param>
        /// <returns></returns>
        private string ModifySqlEmptyParamterInfo(string strSQL, string strParamterName, bool IsNumerical)
        {
            // An empty parameter is replaced with text that makes its comparison true for every
            // row. For example, ID = {?ID} becomes ID = -1 or 1=1, and Name = {?Name} becomes Name
            // = '1' or 1=1.
            if (IsNumerical) strSQL = strSQL.Replace(strParamterName, "-1 or 1=1");
            else
                strSQL = strSQL.Replace(strParamterName, "'1' or 1=1");
            return strSQL;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the report and the DataSet when the loading form closes. timer1_Tick closes
            // this form only after the viewer's ShowDialog has returned, so the viewer has
            // finished with both by then.
            if (m_Report != null) m_Report.Close();
            if (m_ds != null) m_ds.Dispose();
            m_ReportDoc = null;
            GC.Collect();
        }
        #endregion
    }
}
