/*
 * Runs an online updater window. On load, a worker thread downloads the server's version.xml,
 * compares each listed file with the local version.xml and with the files on disk, and shows the
 * files that need updating. When the install button is pressed, a background thread downloads
 * those files into a DownLoad folder under the startup directory and offers to end the running
 * main program. It then copies each file into place, or runs .sql.txt files as database scripts
 * inside a transaction and records them in tbDataBaseManage. The check thread fills dt,
 * localhostdoc, strUrl, strLocalPath and the proxy fields, and the install thread reads them, so
 * installing needs a finished check. IsFileUpdate is shared with timer1, which animates the
 * progress bar while it is true; worker threads touch the UI only through Invoke-based helpers,
 * and a successful install closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Text;
using System.Diagnostics;
using System.Xml;
using Microsoft.Win32;

namespace Update
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// 要下载的文件名称
        /// </summary>
        private string strExeFileName = "";
        private string strXmlFileName = "";
        private string strUpdatePath = "";

        /// <summary>
        /// 当前主程序的进程ID
        /// </summary>
        private string strProcessID = "";
        /// <summary>
        /// 数据连接:Access
        /// </summary>
        private string strAccessConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}\\epdmdb.mdb;Jet OLEDB:Database Password=YOUR_DB_PASSWORD";
        /// <summary>
        /// 数据库连接:SqlServer
        /// </summary>
        private string strSqlServerConn = "";
        /// <summary>
        /// 数据库升级类型：1：Access 2：SQL Server
        /// </summary>
        private string strDataBaseUpdateType = "1";

        /// <summary>
        /// Disposed in MainForm_FormClosed when it is not null.
        /// </summary>
        private DataTable databaseupdatedt=null;
        /// <summary>
        /// 是否有文件更新
        /// </summary>
        private bool IsFileUpdate = true;


        /// <summary>
        /// 更新文件列表
        /// </summary>
        private DataTable dt = null;

        /// <summary>
        /// 远程服务器地址
        /// </summary>
        private string strUrl = "";
        /// <summary>
        /// 本地路径
        /// </summary>
        private string strLocalPath = "";
        /// <summary>
        /// 代理服务器地址
        /// </summary>
        private string strProxyServer = "";
        /// <summary>
        /// Proxy credentials are attached to every WebClient and HttpWebRequest only when
        /// strProxyUserName is non-empty. They are filled by ReadProxyInfo, ReadProxyInfoForAccess
        /// or ReadProxyInfoForSql.
        /// </summary>
        private string strProxyUserName = "";
        private string strProxyUserPwd = "";

        /// <summary>
        /// The local version document. InitDataShow loads it, or leaves it empty when there is no
        /// local version.xml, and DownLoadFileForServer stamps ID=1 on it and saves it.
        /// ReadUpdateUrlInfo declares a local of the same name that hides this field.
        /// </summary>
        private XmlDocument localhostdoc = null;

        /// <summary>
        /// Executable file name of the main program in the startup folder. CloseMainProcess and
        /// ReadMainProcess compare process module paths against it, and OpenMainProcess starts it.
        /// </summary>
        private string strMainExeName = "国土资源信息化建设情况统计网络直报系统应用端.exe";

        /// <summary>
        /// strProID is the main program's process ID as text, or empty. A non-empty value changes
        /// how ReadMainProcess finds the main program and makes the updater restart it after a
        /// successful install. The {0} in the connection string becomes the startup folder, so
        /// epdmdb.mdb is looked up beside the executable. ReadUpdateUrlInfo runs here so that
        /// strUrl is known before Form1_Load starts the check thread.
        /// </summary>
        public MainForm(string strProID)
        {
            InitializeComponent();

            strProcessID = strProID;
            strAccessConn = string.Format(strAccessConn, System.Windows.Forms.Application.StartupPath);
            strSqlServerConn = strAccessConn; //升级脚本在 strDataBaseUpdateType 所指的库上执行："1" 为 Access

            ReadUpdateUrlInfo();
        }

        /// <summary>
        /// Kills every process that has the main program's name and whose main module path equals
        /// strMainExeName in the startup folder, both compared case-insensitively, so a same-named
        /// program installed elsewhere keeps running.
        /// </summary>
        private void CloseMainProcess()
        {
            System.Diagnostics.Process[] pro = System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process proTemp in pro)
            {
                if (string.Compare(proTemp.ProcessName, "国土资源信息化建设情况统计网络直报系统应用端", true) == 0)
                {
                    if (string.Compare(proTemp.MainModule.FileName, System.Windows.Forms.Application.StartupPath + string.Format("\\{0}", strMainExeName), true) == 0)
                    {
                        proTemp.Kill();
                        proTemp.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Reads the update server's base URL from the ServerIP element of update.xml beside the
        /// executable. It returns at once when strUrl is already set or the file is missing, and in
        /// both cases strUrl is left unchanged. The value is later joined directly with file names
        /// such as version.xml, so it must carry its own trailing separator.
        /// </summary>
        private void ReadUpdateUrlInfo()
        {
            if (strUrl != "") return;


            XmlDocument localhostdoc = null;
            string strXmlFilePath = System.Windows.Forms.Application.StartupPath + "\\update.xml";
            if (!File.Exists(strXmlFilePath)) return;
            localhostdoc = new XmlDocument();

            try
            {
                localhostdoc.Load(strXmlFilePath);
                // When ServerIP is missing, the indexer returns null and reading InnerText throws;
                // the catch then returns with strUrl still empty.
                strUrl = localhostdoc.DocumentElement["ServerIP"].InnerText;
            }
            catch (System.Exception ex)
            {
                return;
            }
            finally
            {
                localhostdoc = null;
            }
        }

        /// <summary>
        /// 读取当前中录入进程
        /// </summary>
        /// <returns></returns>
        private List<Process> ReadMainProcess()
        {
            List<Process> lstMainPro = new List<Process>();
            if (strProcessID != "") //启动时给出了主程序的进程ID，按它找主程序（Mono 下主程序的进程名是 mono-sgen，按名称找不到）
            {
                try { lstMainPro.Add(System.Diagnostics.Process.GetProcessById(int.Parse(strProcessID))); }
                catch (ArgumentException) { } //主程序已退出
                return lstMainPro;
            }
            System.Diagnostics.Process[] pro = System.Diagnostics.Process.GetProcessesByName("国土资源信息化建设情况统计网络直报系统应用端"); //只取主程序的进程：枚举中途退出的其它进程读不到进程名
            foreach (System.Diagnostics.Process proTemp in pro)
            {
                // The name is checked again case-insensitively, and the main module path must
                // equal the main executable in the startup folder, so only the copy installed here
                // is returned.
                if (string.Compare(proTemp.ProcessName, "国土资源信息化建设情况统计网络直报系统应用端", true) == 0)
                {
                    if (string.Compare(proTemp.MainModule.FileName, System.Windows.Forms.Application.StartupPath + string.Format("\\{0}", strMainExeName), true) == 0)
                    {
                        lstMainPro.Add(proTemp);
                    }
                }
            }
            // An empty list means no matching main program is running, and DownLoadFileForServer
            // then skips the confirmation and kill step.
            return lstMainPro;
        }

        /// <summary>
        /// 打开数据
        /// </summary>
        /// <returns></returns>
        private bool OpenXmlFile()
        {
            // Always returns true, so Form1_Load always starts the check thread.
            return true;
        }

        /// <summary>
        /// 打开主程序
        /// </summary>
        /// <returns></returns>
        private bool OpenMainProcess()
        {

            // Looks for the main executable beside the updater. When it is missing, the user is
            // told and false is returned, which makes DownLoadFileForServer return before closing
            // the form.
            string strExeFilePath = System.Windows.Forms.Application.StartupPath + string.Format("\\{0}", strMainExeName);
            if (!File.Exists(strExeFilePath))
            {
                MessageBox.Show(this, "主程序不存在！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            System.Diagnostics.Process.Start(Path.GetFullPath(strExeFilePath)); //取全路径：非 Windows 系统下路径中的 \ 换成本机分隔符，主程序才能找到它旁边的程序集
            return true;
        }


        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // The check runs on a separate thread so the window can paint and timer1 can animate
            // progressBar1 while version.xml downloads. That thread reports back only through
            // SetText and IsFileUpdate.
            if (!OpenXmlFile()) return;
            Thread thread = new Thread(new ThreadStart(InitDataShow));
            thread.Start();

            this.BringToFront();
        }

        /// <summary>
        /// Builds dt, the list of files to install, and shows it in richTextBox1. Each failure
        /// before the comparison shows a message, clears IsFileUpdate so the timer stops, and
        /// returns with dt still null, so the install button then reports that there is nothing to
        /// update. Because this runs on a worker thread, its message boxes have no owner window.
        /// </summary>
        private void InitDataShow()
        {
            // The proxy comes from the current user's Internet settings; an empty result means the
            // connection is direct.
            strProxyServer = ReadInternetProxyServer();

            // The trailing backslash lets file names be appended directly, as in strLocalPath +
            // "version.xml".
            strLocalPath = System.Windows.Forms.Application.StartupPath + "\\DownLoad\\";

            if (!Directory.Exists(strLocalPath))
            {
                try
                {
                    Directory.CreateDirectory(strLocalPath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(null, "不能创建更新所需要的临时目录：" + strLocalPath + "！不能创建临时目录的可能是：当前用户没有权限导致的。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    IsFileUpdate = false;
                    return;
                }
            }


            // Clears the files left in DownLoad by an earlier run. Subfolders are not touched, and
            // one failed delete abandons the whole check.
            string[] files = Directory.GetFiles(strLocalPath);
            if (files != null && files.Length > 0)
            {
                try
                {
                    for (int i = files.Length - 1; i >= 0; i--)
                    {
                        System.IO.File.Delete(files[i]);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(null, "不能删除更新所需要的临时目录：" + strLocalPath + "下面的临时文件！可能是当前用户没有权限或者是这些临时文件正在被使用。", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    IsFileUpdate = false;
                    return;
                }
            }

            // This client is used for version.xml only and is disposed in the finally below.
            // DownLoadFileForServer creates its own client with the same proxy setup.
            WebClient webclient = new WebClient();
            if (strProxyServer != "")
            {
                // The true argument makes requests to local addresses bypass the proxy.
                webclient.Proxy = new WebProxy(strProxyServer, true);
                if (strProxyUserName != "") webclient.Proxy.Credentials = new NetworkCredential(strProxyUserName, strProxyUserPwd);

            }

            try
            {
              
                // strUrl is used as a prefix as it stands; no separator is added between it and
                // version.xml.
                webclient.DownloadFile(strUrl + "version.xml", strLocalPath + "version.xml");
            }
            catch (Exception ex)
            {
                MessageBox.Show(null, "下载远程服务器上的版本文件：version.xml 失败！\r\n原因：" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                IsFileUpdate = false;
                return;
            }
            finally
            {
                webclient.Dispose();
            }

            // The downloaded copy is parsed from disk. A failed parse stops the check in the same
            // way as a failed download.
            XmlDocument serverhostdoc = new XmlDocument();
            try
            {
                serverhostdoc.Load(strLocalPath + "version.xml");
            }
            catch (Exception ex)
            {
                MessageBox.Show(null, "远程服务器上的：version.xml 不是一个有效的xml文档！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                IsFileUpdate = false;
                return;
            }



            // The field is created even when there is no local version.xml. It then stays empty,
            // so every server entry is treated as new, and DownLoadFileForServer later skips
            // saving it because its InnerXml is empty.
            localhostdoc = new XmlDocument();
            if (File.Exists(System.Windows.Forms.Application.StartupPath + "\\version.xml"))
            {
                try
                {
                    localhostdoc.Load(System.Windows.Forms.Application.StartupPath + "\\version.xml");
                }
                catch (Exception ex)
                {
                    // A corrupt local file is replaced in memory by an empty root with ID 0, so
                    // every server entry counts as needing an update.
                    localhostdoc.InnerXml = "<?xml version=\"1.0\" encoding=\"gb2312\"?><root ID=\"0\"></root>";
                }
            }


            // IsSqlFile is stored for each row so the install loop can choose between copying and
            // executing without checking the extension again.
            dt = new DataTable();
            dt.Columns.Add("Path", typeof(string));
            dt.Columns.Add("FileName", typeof(string));
            dt.Columns.Add("IsSqlFile", typeof(bool));

            bool flag = false;
            DataRow dr = null;
            XmlNode Nodetemp = null;
            string strFilePath = "";
            string strText = "";

            int index = 0;
            int intSqlFileOrder = 0;
            // Each child of the server root must carry Name, Path and Ver attributes, and its
            // inner text is the description shown under the file name.
            foreach (XmlNode xn in serverhostdoc.DocumentElement.ChildNodes)
            {
                flag = false;

                // The matching local entry is looked up by the same Name under /root/File.
                Nodetemp = localhostdoc.SelectSingleNode(string.Format("/root/File[@Name='{0}']", xn.Attributes.GetNamedItem("Name").InnerText));
                // A file is skipped only when a local entry exists, has a Ver, that Ver parsed as
                // a float is at least the server's, and the file is present on disk. For example,
                // local Ver 2.5 against server 2.4 leaves an existing file alone, while local 2.3
                // queues it.
                if (Nodetemp != null && Nodetemp.Attributes.GetNamedItem("Ver") != null && float.Parse(Nodetemp.Attributes.GetNamedItem("Ver").InnerText) >= float.Parse(xn.Attributes.GetNamedItem("Ver").InnerText))
                {
                    // An empty Path means the file sits directly in the startup folder; otherwise
                    // Path names a subfolder beneath it.
                    if (xn.Attributes.GetNamedItem("Path").InnerText.Trim() == "") strFilePath = System.Windows.Forms.Application.StartupPath + "\\" + xn.Attributes.GetNamedItem("Name").InnerText.Trim();
                    else
                        strFilePath = System.Windows.Forms.Application.StartupPath + string.Format("\\{0}\\", xn.Attributes.GetNamedItem("Path").InnerText.Trim()) + xn.Attributes.GetNamedItem("Name").InnerText.Trim();

                    // An entry whose version is current is still queued when the file itself is
                    // missing from disk.
                    if (!File.Exists(strFilePath)) flag = true;
                }
                else
                {
                    flag = true;
                }

                if (flag)
                {
                    index += 1;
                    // Builds a numbered list with one line for the file name and an indented line
                    // for its description.
                    strText += index.ToString() + "、" + xn.Attributes.GetNamedItem("Name").InnerText.Trim() + " 需要更新\r\n";
                    strText += "    " + xn.InnerText + "\r\n";

                    dr = dt.NewRow();
                    dr["FileName"] = xn.Attributes.GetNamedItem("Name").InnerText.Trim();
                    dr["Path"] = xn.Attributes.GetNamedItem("Path").InnerText.Trim();
                    // .sql.txt files are database scripts; at install time they are executed as
                    // well as copied.
                    dr["IsSqlFile"] = dr["FileName"].ToString().ToLower().EndsWith(".sql.txt");

                    if (dr["FileName"].ToString().ToLower().EndsWith(".sql.txt"))
                    {
                        // -2 marks that no earlier script row has been seen. The loop keeps
                        // scripts sorted by their number and ignores other rows. It stops at the
                        // first script whose number is not smaller than the new one and records
                        // the index just before it; otherwise it remembers the last smaller
                        // script. Example: rows a.dll, 2.sql.txt, 5.sql.txt and a new 4.sql.txt.
                        // Index 1 gives 4>2, so the value becomes 1; index 2 gives 4<=5, so it
                        // stays 1 and the loop breaks. The row goes in at 2, giving a.dll, 2, 4,
                        // 5.
                        intSqlFileOrder = -2;

                        //sql脚本文件按顺序插入到集合中
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (!dt.Rows[i]["FileName"].ToString().ToLower().EndsWith(".sql.txt")) continue;
                            // Cutting 8 characters removes ".sql.txt", so script names must be an
                            // integer followed by .sql.txt, such as 12.sql.txt; any other prefix
                            // makes int.Parse throw.
                            if (int.Parse(dr["FileName"].ToString().Substring(0, dr["FileName"].ToString().Length - 8)) <= int.Parse(dt.Rows[i]["FileName"].ToString().Substring(0, dt.Rows[i]["FileName"].ToString().Length - 8)))
                            {
                                intSqlFileOrder = i - 1;
                                break;
                            }
                            else
                            {
                                intSqlFileOrder = i;
                            }
                        }
                        // With no script rows yet, the row is appended. Otherwise it is inserted
                        // after the recorded index, or appended when that index is the last row.
                        // Example: a single row 2.sql.txt and a new 1.sql.txt give -1, so the new
                        // row goes in at 0, ahead of it.
                        if (intSqlFileOrder == -2)
                            dt.Rows.Add(dr);
                        else
                        {
                            if (intSqlFileOrder + 1 < dt.Rows.Count)
                                dt.Rows.InsertAt(dr, intSqlFileOrder + 1);
                            else
                                dt.Rows.Add(dr);
                        }

                        
                    }
                    else
                    {
                        dt.Rows.Add(dr);
                    }
                    
                }
            }

            // When no row was queued, the box says there is no newer version, and dt is left as an
            // empty table.
            if (strText != "") strText = "需要更新的文件列表：\r\n" + strText;
            else strText = "没有更新的版本下载";
            SetText(strText);

            // Clearing the flag makes timer1 reset progressBar1 and stop on its next tick.
            IsFileUpdate = false;
        }

        /// <summary>
        /// Returns the HTTP proxy from the current user's Internet settings, or an empty string. A
        /// missing ProxyEnable value is read as 1, so ProxyServer is then used if it is present. A
        /// single entry such as host:8080 is returned whole. In a per-protocol list such as
        /// http=host:8080;https=host:8443, the text after the first http= entry, host:8080, is
        /// returned, and a list with no http= entry gives an empty string.
        /// </summary>
        public string ReadInternetProxyServer()
        {
            string strInternetProxyServer = "";
            object objProxyEnable = null;
            object objProxyServer = null;
            string strSubKeyPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings";

            RegistryKey rkl = Registry.CurrentUser;
            RegistryKey rk = rkl.OpenSubKey(strSubKeyPath, false);
            if (rk == null) return strInternetProxyServer; //没有 Internet 设置键（如非 Windows 系统）时不用代理

            objProxyEnable = rk.GetValue("ProxyEnable", 1);
            if (objProxyEnable.ToString() == "1")
            {
                objProxyServer = rk.GetValue("ProxyServer");
                if (objProxyServer != null)
                {
                    string[] strProxyServers = objProxyServer.ToString().Split(';');
                    if (strProxyServers == null || strProxyServers.Length <= 1)
                        strInternetProxyServer = objProxyServer.ToString();
                    else
                    {
                        for (int i = 0; i < strProxyServers.Length; i++)
                        {
                            if (strProxyServers[i].ToLower().IndexOf("http=") >= 0)
                            {
                                strInternetProxyServer = strProxyServers[i].Substring(5);
                                break;
                            }
                        }
                    }
                }
            }


            // Closes the subkey and the HKEY_CURRENT_USER handle before returning.
            rk.Close();
            rkl.Close();

            return strInternetProxyServer;

        }


        private void panel1_SizeChanged(object sender, EventArgs e)
        {

        }




        /// <summary>
        /// 进度条计数器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs every 500 ms on the UI thread. While IsFileUpdate is true, the bar moves by 10
            // and wraps: with the default Maximum of 100, a bar at 10 reaches 100 after nine ticks
            // and drops to 0 on the next. Once a worker clears the flag, the bar is reset and the
            // timer stops until button1 restarts it.
            if (!IsFileUpdate)
            {
                progressBar1.Value = 0;
                timer1.Stop();
            }
            else
            {
                if (progressBar1.Value < progressBar1.Maximum)
                {
                    // Clamps to Maximum instead of going past it, because setting Value above
                    // Maximum throws.
                    if (progressBar1.Value + 10 >= progressBar1.Maximum) progressBar1.Value = progressBar1.Maximum;
                    else
                        progressBar1.Value += 10;
                }
                else
                {
                    progressBar1.Value = 0;
                }
            }
        }

        /// <summary>
        /// 下载文件并执行
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            // dt is null until the check thread finishes and empty when nothing needs updating; in
            // both cases there is nothing to install.
            if (dt == null || dt.Rows.Count <= 0)
            {
                MessageBox.Show(null, "没有文件更新！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }


            label1.Text = "下载更新：";
            this.Cursor = Cursors.WaitCursor;

            // Setting the flag before starting the timer makes the bar animate again, since the
            // timer stopped itself when the check ended.
            IsFileUpdate = true;
            progressBar1.Value = 10;

            button1.Enabled = false;


            timer1.Enabled = true;
            timer1.Start();

            // A background thread does not keep the process alive once the form closes and
            // Application.Exit runs.
            Thread thread = new Thread(new ThreadStart(DownLoadFileForServer));
            thread.IsBackground = true;
            thread.Start();

        }

        /// <summary>
        /// Installs the queued files in two passes. First every row in dt is downloaded into
        /// strLocalPath. Then, after the running main program is optionally closed, each file is
        /// copied into the startup folder, with scripts executed first. Any exception in either
        /// pass shows one message and stops the install, and files already copied stay in place.
        /// The finally block always disposes the client, clears IsFileUpdate and, while the form is
        /// still open, restores the cursor and re-enables button1.
        /// </summary>
        private void DownLoadFileForServer()
        {
            bool isDataBaseUpdate = false;
            string strErrMsg = "";

            string strFileName = "";
            string strFilePath = "";
            string strFileFolder = "";
            FileInfo fi = null;
            WebClient webclient = new WebClient();
            if (strProxyServer != "")
            {
                webclient.Proxy = new WebProxy(strProxyServer, true);
                if (strProxyUserName != "") webclient.Proxy.Credentials = new NetworkCredential(strProxyUserName, strProxyUserPwd);
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    strFileName = dr["FileName"].ToString();

                    SetDownLoadLog("\r\n" + string.Format("正在下载文件：{0} ......", strFileName));

                    Thread.Sleep(5);

                    strFileFolder = dr["Path"].ToString();
                    // Both the download target in DownLoad and the final target under the startup
                    // folder must resolve inside their folders. A Name or Path that climbs out
                    // with .. stops the whole install during the download pass, before anything is
                    // copied.
                    if (!IsPathInFolder(strLocalPath, strLocalPath + strFileName) ||
                        !IsPathInFolder(System.Windows.Forms.Application.StartupPath, System.Windows.Forms.Application.StartupPath + (strFileFolder != "" ? "\\" + strFileFolder + "\\" : "\\") + strFileName))
                        throw new InvalidOperationException(string.Format("文件：{0} 的路径不在程序目录内！", strFileName));
                    // On the server the subfolder is joined with a forward slash; locally it is
                    // joined with backslashes.
                    if (strFileFolder != "") strFileFolder += "/";

                    // Every file is downloaded flat into DownLoad under its name alone, so two
                    // rows with the same FileName in different paths share one temporary file.
                    webclient.DownloadFile(strUrl + strFileFolder + strFileName, strLocalPath + strFileName);

                    SetDownLoadLog("\r\n" + string.Format("文件：{0} 下载完成", strFileName));
                }

                // Stamps ID=1 on the local root and saves it before installing. The server's
                // version.xml, copied at the end, later replaces this file.
                if (localhostdoc.InnerXml != "")
                {
                    localhostdoc.DocumentElement.SetAttribute("ID", "1");
                    localhostdoc.Save(System.Windows.Forms.Application.StartupPath + "\\version.xml");
                }

                //关闭主程序
                List<Process> lstPro = ReadMainProcess();
                // The user is asked only when the main program is running. Answering No returns,
                // and the finally block restores the form so the install can be tried again.
                if (lstPro != null && lstPro.Count > 0)
                {

                    if (MessageBox.Show(null, "现在要安装更新后的系统吗？如果要安装，系统将自动关闭？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

                    try
                    {
                        foreach (Process proTemp1 in lstPro)
                        {
                            proTemp1.Kill();
                            proTemp1.Dispose();
                        }
                        // Kill returns before the process has fully exited, so the pause gives it
                        // time to release its files before they are overwritten; errors from Kill
                        // are ignored.
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception ex)
                    {

                    }

                }

                SetDownLoadLog2("安装更新：");
                SetDownLoadLog("\r\n开始复制文件，请稍候......");
                // Second pass: files are installed in dt order, so scripts run in the numeric
                // order set up by InitDataShow.
                foreach (DataRow dr in dt.Rows)
                {
                    strFileName = dr["FileName"].ToString();

                    // update.exe and System.Data.SQLite.dll are downloaded but never copied in
                    // this loop. epdmdb.db is copied only when Data\epdmdb.db does not exist yet,
                    // so an existing database file is kept.
                    if (string.Compare(strFileName, "update.exe", true) == 0) continue;
                    if (string.Compare(strFileName, "System.Data.SQLite.dll", true) == 0) continue;
                    if (string.Compare(strFileName, "epdmdb.db", true) == 0 && File.Exists(Application.StartupPath + "\\Data\\epdmdb.db")) continue;
                    SetDownLoadLog("\r\n" + string.Format("正在复制文件：{0} ......", strFileName));

                    Thread.Sleep(5);
                    strFileFolder = dr["Path"].ToString();
                    // The folder is wrapped in backslashes so the startup path, folder and file
                    // name join into a full path.
                    if (strFileFolder != "") strFileFolder = "\\" + strFileFolder + "\\";
                    else strFileFolder = "\\";

                    if (File.Exists(System.Windows.Forms.Application.StartupPath + strFileFolder + strFileName))
                    {
                        // A read-only target would make File.Copy with overwrite fail, so the
                        // target's attributes are first reset to Archive alone.
                        if ((System.IO.File.GetAttributes(System.Windows.Forms.Application.StartupPath + strFileFolder + strFileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                        {
                            fi = new FileInfo(System.Windows.Forms.Application.StartupPath + strFileFolder + strFileName);
                            fi.Attributes = System.IO.FileAttributes.Archive;
                            fi = null;
                        }
                    }

                    // A script runs before it is copied. If it fails, the reason is logged and the
                    // script file is not copied, but the install goes on with the next row.
                    if ((bool)dr["IsSqlFile"])
                    {
                        isDataBaseUpdate = true;
                        SetDownLoadLog("\r\n" + string.Format("开始执行数据库脚本文件：{0}...", strFileName));
                        isDataBaseUpdate = InsertDataBaseUpdateSqlForSqlServer(strFileName, out strErrMsg);

                        if (!isDataBaseUpdate)
                            SetDownLoadLog("\r\n" + string.Format("执行数据库脚本文件：{0} 更新数据库失败！\r\n失败原因：{1}", strFileName, strErrMsg));
                        else
                            SetDownLoadLog("\r\n" + string.Format("执行数据库脚本文件：{0} 更新数据库成功！", strFileName));

                        if (!isDataBaseUpdate) continue;
                    }

                    // Subfolders named by Path are created when needed.
                    if (!System.IO.Directory.Exists(System.Windows.Forms.Application.StartupPath + strFileFolder))
                        System.IO.Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + strFileFolder);
                    File.Copy(strLocalPath + strFileName, System.Windows.Forms.Application.StartupPath + strFileFolder + strFileName, true);

                    SetDownLoadLog("\r\n" + string.Format("文件：{0} 复制完成", strFileName));
                }

                SetDownLoadLog("\r\n正在复制文件：version.xml ......");

                Thread.Sleep(5);

                // The server's version.xml replaces the local one only after all rows are
                // processed, so the next check compares against the new versions.
                File.Copy(strLocalPath + "version.xml", System.Windows.Forms.Application.StartupPath + "\\version.xml", true);

                SetDownLoadLog("\r\n文件：version.xml 复制完成");

                Thread.Sleep(5);

                SetDownLoadLog("\r\n更新完成，将重新启动应用系统。");

                Thread.Sleep(5);

                IsFileUpdate = false;

                MessageBox.Show(null, "更新完成！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The main program is restarted only when a process ID was given at start-up.
                // SetDownLoadLog3("2") then closes the form, and closing exits the application.
                if (strProcessID != "")
                {
                    //安装完成后，打开系统
                    if (!OpenMainProcess()) return;
                }
                SetDownLoadLog3("2");
            }
            catch (Exception ex)
            {
                // Shows the reason for the failure; the finally block still re-enables the button.
                MessageBox.Show(null, "安装更新失败！\r\n原因：" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            finally
            {
                webclient.Dispose();
                IsFileUpdate = false;
                if (!this.IsDisposed) SetDownLoadLog3("1"); //安装完成时窗体已关闭
            }

        }

        /// <summary>
        /// 设置下载日志信息
        /// </summary>
        /// <param name="strText"></param>
        private void SetDownLoadLog(string strText)
        {
            // Called from the worker thread. Invoke blocks that thread until the UI thread has
            // appended the text, so log lines appear in call order.
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetDownLoadLog);
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                richTextBox1.AppendText(strText);

                richTextBox1.ScrollToCaret();
            }
        }

        /// <summary>
        /// Sets label1 to the name of the current stage, passed to the UI thread in the same way.
        /// </summary>
        private void SetDownLoadLog2(string strText)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetDownLoadLog2);
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                label1.Text = strText;
            }
        }

        /// <summary>
        /// "1" restores the cursor and button1 after an install attempt ends; "2" closes the form
        /// after a successful install. Any other value does nothing.
        /// </summary>
        private void SetDownLoadLog3(string strText)
        {
            if (this.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetDownLoadLog3);
                this.Invoke(d, new object[] { strText });
            }
            else
            {
                if (strText == "1")
                {
                    this.Cursor = Cursors.Default;
                    button1.Enabled = true;
                }
                else if (strText == "2")
                    Close();

            }
        }
        private void webclient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Both paths are expanded with Path.GetFullPath, which resolves .. segments, and the base
        /// gets exactly one trailing separator so that a sibling such as C:\AppX does not pass for
        /// C:\App. The comparison ignores case. Example: base C:\App and path C:\App\..\x.dll
        /// become C:\App\ and C:\x.dll, so the result is false.
        /// </summary>
        private static bool IsPathInFolder(string strBaseFolder, string strPath)
        {
            string strFullBase = Path.GetFullPath(strBaseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string strFullPath = Path.GetFullPath(strPath);
            return strFullPath.StartsWith(strFullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Shared signature for the Invoke-based helpers, each of which passes itself back through
        /// Invoke.
        /// </summary>
        private delegate void SetTextCallback(string text);

        /// <summary>
        /// Replaces, rather than appends to, the rich text box contents; the check thread uses it
        /// to show the file list.
        /// </summary>
        private void SetText(string text)
        {

            if (richTextBox1.InvokeRequired)
            {
                SetTextCallback d = new SetTextCallback(SetText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                richTextBox1.Text = text;
            }
        }


        /// <summary>
        /// Closing the form raises MainForm_FormClosed, which exits the application.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Stops the timer so no tick touches the bar after closing, disposes the tables, and ends
        /// the message loop with Application.Exit.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            timer1.Stop();
            timer1.Enabled = false;

            if (dt != null) dt.Dispose();

            if (databaseupdatedt != null) databaseupdatedt.Dispose();
            Application.Exit();
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="LocalPath"></param>
        /// <returns></returns>
        public bool DownFile(string url, string LocalPath, out string strErrMsg)
        {
            // Streams url to LocalPath with HttpWebRequest, using the same proxy settings, and
            // returns false with strErrMsg set on any exception. Data is copied in 1 KB reads
            // until ContentLength bytes have arrived or the stream ends. When the server sends no
            // length, ContentLength is -1, the loop does not run, and an empty file is written
            // with true returned.
            strErrMsg = "";
            Uri uri = null;
            HttpWebRequest webrequest = null;
            HttpWebResponse webresponse = null;
            Stream s = null;

            FileStream fs = null;
            byte[] read = null;
            long totalDownloadedByte = 0;
            try
            {
                uri = new Uri(url);
                webrequest = (HttpWebRequest)WebRequest.Create(uri);

                if (strProxyServer != "")
                {
                    webrequest.Proxy = new WebProxy(strProxyServer, true);
                    if (strProxyUserName != "") webrequest.Proxy.Credentials = new NetworkCredential(strProxyUserName, strProxyUserPwd);
                }


                // The 60,000 ms timeout covers getting the response; reads from the response
                // stream are governed by the request's ReadWriteTimeout instead.
                webrequest.Timeout = 60 * 1000;
                webrequest.Method = "GET";
                webrequest.ContentType = "application/x-www-form-urlencoded";
                webresponse = (HttpWebResponse)webrequest.GetResponse();
                s = webresponse.GetResponseStream();
                // FileMode.Create truncates any existing file at LocalPath.
                fs = new FileStream(LocalPath, FileMode.Create, FileAccess.Write);

                long totalBytes = webresponse.ContentLength;

                while (totalDownloadedByte < totalBytes)
                {
                    read = new byte[1024];
                    int intReadCount = s.Read(read, 0, read.Length);
                    if (intReadCount <= 0) break;
                    totalDownloadedByte = totalDownloadedByte + intReadCount;
                    fs.Write(read, 0, intReadCount);
                    this.Invalidate();
                    Thread.Sleep(5);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                // Cleanup runs on success and failure alike; the file is flushed before disposal
                // so every written byte reaches disk.
                if (fs != null)
                {
                    fs.Flush();
                    fs.Dispose();
                }
                if (s != null)
                {
                    s.Close();
                    s.Dispose();
                }
                if (webresponse != null) webresponse.Close();

                webrequest = null;
                webresponse = null;
                s = null;
                fs = null;
                read = null;
                uri = null;
            }
        }



        /// <summary>
        /// Reads a proxy from ProxyServer.xml beside the executable. ServerIP and Port form
        /// strProxyServer only when both are non-empty, and then UserName and UserPwd are read. A
        /// missing element throws, the catch ends the read, and whatever was set before the failing
        /// element is kept.
        /// </summary>
        private void ReadProxyInfo()
        {
            XmlDocument doc = null;
            string strProxyServerInfoPath = System.Windows.Forms.Application.StartupPath + "\\ProxyServer.xml";
            string strServerIP = "";
            string strPort = "";
            if (!File.Exists(strProxyServerInfoPath)) return;
            doc = new XmlDocument();

            try
            {
                doc.Load(strProxyServerInfoPath);
                strServerIP = doc.DocumentElement["ServerIP"].InnerText;
                strPort = doc.DocumentElement["Port"].InnerText;
                if (strServerIP != "" && strPort != "") strProxyServer = strServerIP + ":" + strPort;
                strProxyUserName = doc.DocumentElement["UserName"].InnerText;
                strProxyUserPwd = doc.DocumentElement["UserPwd"].InnerText;
            }
            catch (System.Exception ex)
            {
                return;
            }
            finally
            {
                doc = null;
            }
        }

        /// <summary>
        /// 从Access中获取数据库更新脚本信息
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private DataTable ReadDataBaseUpdateInfoForAccessDataSet(out string strErrMsg)
        {
            // Loads all rows of tbDataBaseManage from the Access database through strAccessConn,
            // and returns null with strErrMsg set on failure. This local dt hides the field of the
            // same name.
            strErrMsg = "";
            DataTable dt = null;
            OleDbConnection conn = null;
            OleDbDataAdapter da = null;
            string strSql = "select * from tbDataBaseManage";
            try
            {
                conn = new OleDbConnection(strAccessConn);
                conn.Open();

                da = new OleDbDataAdapter(strSql, conn);

                dt = new DataTable();
                da.Fill(dt);
                dt.AcceptChanges();
                return dt;
            }
            catch (System.Exception ex)
            {
                strErrMsg = ex.Message;
                return null;
            }
            finally
            {
                if (dt != null) dt.Dispose();
                if (da != null) da.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }
                conn = null;
                da = null;
                dt = null;
            }
        }

        /// <summary>
        /// 从文件中获取脚本内容
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private string ReadSqlFileContent(string strFileName, out string strErrMsg)
        {
            // Reads a downloaded script from strLocalPath in one piece and decodes the bytes with
            // Encoding.Default. Returns null with strErrMsg set when the file is missing or cannot
            // be read.
            strErrMsg = "";
            FileStream fs = null;
            byte[] btFileContent = null;
            if (!File.Exists(strLocalPath + strFileName))
            {
                strErrMsg = string.Format("数据库更新脚本文件：{0} 不存在！", strFileName);
                return null;
            }
            try
            {
                fs = new FileStream(strLocalPath + strFileName, FileMode.Open, FileAccess.Read);
                btFileContent = new byte[fs.Length];
                fs.Read(btFileContent, 0, btFileContent.Length);
                return Encoding.Default.GetString(btFileContent);

            }
            catch (System.Exception ex)
            {
                strErrMsg = string.Format("读取数据库更新脚本文件：{0} 内容失败！{1}", strFileName, ex.Message);
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                fs = null;
                btFileContent = null;
            }
        }

        /// <summary>
        /// 读取代理服务器:Access 版
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private bool ReadProxyInfoForAccess(out string strErrMsg)
        {
            // Reads proxy rows from tbP2pProxyServer. Each row overwrites the credentials, and
            // overwrites the server address only when both ServerIP and Port are non-empty, so the
            // last such row wins. Returns false with strErrMsg set on any database error.
            strErrMsg = "";
            OleDbConnection conn = null;
            OleDbDataReader dr = null;
            OleDbCommand cmd = null;

            string strServerIP = "";
            string strPort = "";
            try
            {
                conn = new OleDbConnection(strAccessConn);
                conn.Open();

                cmd = new OleDbCommand("select * from tbP2pProxyServer", conn);


                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    strServerIP = dr["ServerIP"].ToString();
                    strPort = dr["Port"].ToString();
                    strProxyUserName = dr["UserName"].ToString();
                    strProxyUserPwd = dr["UserPwd"].ToString();
                    if (strServerIP != "" && strPort != "") strProxyServer = strServerIP + ":" + strPort;
                }
                dr.Close();
                dr.Dispose();
                dr = null;
                return true;
            }
            catch (System.Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }

                if (cmd != null) cmd.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }

                conn = null;
                cmd = null;
                dr = null;
            }

        }
        /// <summary>
        /// 读取代理服务器:Sql 版
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private bool ReadProxyInfoForSql(out string strErrMsg)
        {
            // Handles rows the same way as ReadProxyInfoForAccess, through SqlConnection and
            // SqlCommand.
            strErrMsg = "";
            SqlConnection conn = null;
            SqlDataReader dr = null;
            SqlCommand cmd = null;

            string strServerIP = "";
            string strPort = "";
            try
            {
                conn = new SqlConnection(strAccessConn);
                conn.Open();

                cmd = new SqlCommand("select * from tbP2pProxyServer", conn);


                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    strServerIP = dr["ServerIP"].ToString();
                    strPort = dr["Port"].ToString();
                    strProxyUserName = dr["UserName"].ToString();
                    strProxyUserPwd = dr["UserPwd"].ToString();
                    if (strServerIP != "" && strPort != "") strProxyServer = strServerIP + ":" + strPort;
                }
                dr.Close();
                dr.Dispose();
                dr = null;
                return true;
            }
            catch (System.Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }

                if (cmd != null) cmd.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }

                conn = null;
                cmd = null;
                dr = null;
            }

        }
        /// <summary>
        /// 插入数据库更新脚本:Acceess 版
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private bool InsertDataBaseUpdateSqlForAccess(string strFileName, out string strErrMsg)
        {
            // Runs one script against Access. The text is split on ';' and each non-blank piece
            // runs as one command inside a single transaction, so any failing statement rolls back
            // the whole script together with the record of it.
            strErrMsg = "";
            string strContent = ReadSqlFileContent(strFileName, out strErrMsg);
            if (strContent == null) return false;

            // An empty script only sets strErrMsg; the run goes on and still records the file.
            if (strContent.Trim() == "")
            {
                strErrMsg = string.Format("数据库更新脚本文件：{0} 内容为空！", strFileName);
            }

            OleDbConnection conn = null;
            OleDbTransaction myTran = null;
            OleDbCommand cmd = null;
            string[] strSqls = strContent.Split(';');

            try
            {
                conn = new OleDbConnection(strAccessConn);
                conn.Open();
                myTran = conn.BeginTransaction();
                cmd = new OleDbCommand();
                cmd.Connection = conn;
                cmd.Transaction = myTran;


                foreach (string strSqlTemp in strSqls)
                {
                    if (strSqlTemp.Trim() == "") continue;

                    cmd.CommandText = strSqlTemp;
                    cmd.ExecuteNonQuery();
                }


                // OleDb binds ? placeholders by position, so the file name is added twice in that
                // order and the parameter names play no part in matching.
                cmd.CommandText = "if not exists(select ID from tbDataBaseManage where SqlFileName=?) insert into tbDataBaseManage(SqlFileName) values(?)";
                cmd.Parameters.AddWithValue("@SqlFileName1", strFileName);
                cmd.Parameters.AddWithValue("@SqlFileName2", strFileName);
                cmd.ExecuteNonQuery();

                myTran.Commit();
                return true;
            }
            catch (System.Exception ex)
            {
                if (myTran != null) myTran.Rollback();

                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (myTran != null) myTran.Dispose();

                if (cmd != null) cmd.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }

                conn = null;
                cmd = null;
                myTran = null;
            }
        }

        /// <summary>
        /// 从SqlServer中获取数据库更新脚本信息
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private DataTable ReadDataBaseUpdateInfoForSqlServerDataSet(out string strErrMsg)
        {
            // Works like the Access reader but over SqlClient with strSqlServerConn. An empty
            // connection string returns null with a message before any connection is tried.
            strErrMsg = "";
            if (strSqlServerConn == "")
            {
                strErrMsg = "数据库连接字符串为空！";
                return null;
            }
            DataTable dt = null;
            SqlConnection conn = null;
            SqlDataAdapter da = null;
            string strSql = "select * from tbDataBaseManage";
            try
            {
                conn = new SqlConnection(strSqlServerConn);
                conn.Open();

                da = new SqlDataAdapter(strSql, conn);

                dt = new DataTable();
                da.Fill(dt);
                dt.AcceptChanges();
                return dt;
            }
            catch (System.Exception ex)
            {
                strErrMsg = ex.Message;
                return null;
            }
            finally
            {
                if (dt != null) dt.Dispose();
                if (da != null) da.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }
                conn = null;
                da = null;
                dt = null;
            }
        }

        /// <summary>
        /// 插入数据库更新脚本:SQlSever 版
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        private bool InsertDataBaseUpdateSqlForSqlServer(string strFileName, out string strErrMsg)
        {
            // Runs one script file against the database chosen by strDataBaseUpdateType ("1"
            // OleDb, "2" SqlClient, "3" SQLite) and records it in tbDataBaseManage, all in one
            // transaction. Any exception rolls everything back and returns false with strErrMsg
            // set. The script is first cut into batches at GO lines, then each batch into
            // statements at ';'. A file already listed in tbDataBaseManage has its statements run
            // again but is not inserted twice.
            strErrMsg = "";
            if (strSqlServerConn == "")
            {
                strErrMsg = "数据库连接字符串为空！";
                return false;
            }
            string strContent = ReadSqlFileContent(strFileName, out strErrMsg);
            if (strContent == null) return false;

            // An empty script only sets strErrMsg; the run continues and the file is still
            // recorded as applied.
            if (strContent.Trim() == "")
            {
                strErrMsg = string.Format("数据库更新脚本文件：{0} 内容为空！", strFileName);
            }

            // The unsplit text is kept for the DATATYPE header check and is stored in SqlText.
            string strOldContent = strContent;

            List<string> lstSqls = new List<string>();

            string strSqlTemp = "";

            string strSign = "";
            // GO is searched for in an upper-cased copy, so go, Go and GO all match, and it is
            // matched together with its line ending. The first of GO\r\n, GO\n or GO\r that is
            // found sets the marker used for the whole file.
            string strContentUpper = strContent.ToUpper();
            int intSignIndex = strContentUpper.IndexOf("GO\r\n");
            if (intSignIndex >= 0)
            {
                strSign = "GO\r\n";
            }
            else
            {
                intSignIndex = strContentUpper.IndexOf("GO\n");
                if (intSignIndex > 0)
                {
                    strSign = "GO\n";
                }
                else
                {
                    intSignIndex = strContentUpper.IndexOf("GO\r");
                    if (intSignIndex > 0) strSign = "GO\r";
                }
            }

            // Splitting continues while the marker is found past position 0. Indexes from the
            // upper-cased copy are applied to the original text, and both are cut in step.
            // Example: A\r\nGO\r\nB\r\nGO\r\n yields the batches A\r\n and B\r\n, and the empty
            // remainder ends the loop with -1.
            while (intSignIndex > 0)
            {
                strSqlTemp = strContent.Substring(0, intSignIndex);
                if (strSqlTemp.Trim() != "") lstSqls.Add(strSqlTemp);

                strContentUpper = strContentUpper.Substring(intSignIndex + strSign.Length);
                strContent = strContent.Substring(intSignIndex + strSign.Length);
                intSignIndex = strContentUpper.IndexOf(strSign);
            };

            // The text after the last marker, or the whole script when there is no marker, forms
            // the final batch.
            if (strContent.Trim() != "") lstSqls.Add(strContent);

            IDbConnection conn = null;
            IDbTransaction myTran = null;
            IDbCommand cmd = null;
            IDataParameter param = null;
            string[] strSqls = null;


            bool isDataTypeSql = true; //指定脚本是Access还是Sql Server
            string strAddColumn = "";
            string[] strSqls2 = null;
            DataSet ds = null;
            IDbDataAdapter da = null;

            try
            {
                // The connection and command are created for the provider that
                // strDataBaseUpdateType selects; the rest of the method works through the IDb
                // interfaces.
                if (strDataBaseUpdateType == "1") conn = new OleDbConnection(strSqlServerConn);
                else if (strDataBaseUpdateType == "2") conn = new SqlConnection(strSqlServerConn);
                else if (strDataBaseUpdateType == "3") conn = new System.Data.SQLite.SQLiteConnection(strSqlServerConn);
                conn.Open();

                if (strDataBaseUpdateType == "1") cmd = new OleDbCommand();
                else if (strDataBaseUpdateType == "2") cmd = new SqlCommand();
                else if (strDataBaseUpdateType == "3") cmd = new System.Data.SQLite.SQLiteCommand();

                // The transaction is opened before any statement runs, so the script and its
                // record commit or roll back together.
                myTran = conn.BeginTransaction();
                cmd.Connection = conn;
                cmd.Transaction = myTran;

                strContentUpper = strOldContent.ToUpper();

                isDataTypeSql = true;
                // A script may begin with a header such as --DATATYPE:[SQL SERVER]-- that names
                // the engine it is for. When the header names an engine other than the one in
                // strDataBaseUpdateType, no statements run, but the file is still recorded and
                // true is returned. Scripts without the header run on every engine.
                if (strContentUpper.StartsWith("--DATATYPE:["))
                {
                    if (strDataBaseUpdateType == "1")
                    {
                        isDataTypeSql = strContentUpper.StartsWith("--DATATYPE:[ACCESS]--");
                    }
                    else if (strDataBaseUpdateType == "2")
                    {
                        isDataTypeSql = strContentUpper.StartsWith("--DATATYPE:[SQL SERVER]--");
                    }
                    else if (strDataBaseUpdateType == "3")
                    {
                        isDataTypeSql = strContentUpper.StartsWith("--DATATYPE:[SQLITE]--");
                    }
                }

                if (isDataTypeSql)
                {
                    // SQL Server and SQLite batches are split on ';' here; type "1" and any other
                    // value take the plain path below.
                    if (strDataBaseUpdateType == "2" || strDataBaseUpdateType == "3")
                    {
                        foreach (string strSqlTemp1 in lstSqls)
                        {
                            if (strSqlTemp1.Trim() == "") continue;

                            strSqls = strSqlTemp1.Split(';');
                            if (strSqls == null || strSqls.Length <= 0) continue;

                            foreach (string strSqlTemp2 in strSqls)
                            {
                                if (strSqlTemp2.Trim() == "") continue;
                                if (strDataBaseUpdateType == "3")
                                {
                                    // SQLite scripts may use a pseudo-statement
                                    // addcolumn(table,column,ddl). The ten characters of
                                    // addcolumn( and the last character are cut off, and the rest
                                    // is split on commas. Example: addcolumn(tbA,Col1,alter table
                                    // tbA add Col1 int) gives tbA, Col1 and the ALTER statement.
                                    // The table's columns are read with a one-row select, and the
                                    // DDL runs only when Col1 is missing, so running the script
                                    // again does not add the column twice.
                                    if (strSqlTemp2.ToLower().IndexOf("addcolumn(") >= 0) //增加列
                                    {
                                        intSignIndex = strSqlTemp2.ToLower().IndexOf("addcolumn(");
                                        strAddColumn = strSqlTemp2.Substring(10 + intSignIndex, strSqlTemp2.Length - 10 - intSignIndex - 1);
                                        strSqls2 = strAddColumn.Split(',');

                                        // The adapter's SelectCommand is cmd itself, so setting
                                        // its CommandText reuses the same command and transaction
                                        // for the schema probe.
                                        if (da == null) da = new SQLiteDataAdapter((SQLiteCommand)cmd);
                                        da.SelectCommand.CommandText = "select * from " + strSqls2[0] + " limit 1";

                                        if (ds == null) ds = new DataSet();
                                        ds.Tables.Clear();

                                        da.Fill(ds);
                                        if (!ds.Tables[0].Columns.Contains(strSqls2[1]))
                                        {
                                            cmd.CommandText = strSqls2[2];
                                            cmd.ExecuteNonQuery();
                                        }

                                        ds.Dispose();
                                    }
                                    else
                                    {
                                        cmd.CommandText = strSqlTemp2;
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                                else
                                {
                                    cmd.CommandText = strSqlTemp2;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (string strSqlTemp1 in lstSqls)
                        {
                            if (strSqlTemp1.Trim() == "") continue;

                            strSqls = strSqlTemp1.Split(';');
                            if (strSqls == null || strSqls.Length <= 0) continue;

                            foreach (string strSqlTemp2 in strSqls)
                            {
                                if (strSqlTemp2.Trim() == "") continue;


                                cmd.CommandText = strSqlTemp2;
                                cmd.ExecuteNonQuery();

                            }
                        }
                    }
                }

                // Records the file after its statements. The ID lookup and the insert share the
                // same command, with parameters cleared between them, and no row is added when one
                // already exists for this name.
                cmd.CommandText = "select ID from tbDataBaseManage where SqlFileName=@SqlFileName";
                param = cmd.CreateParameter();
                param.ParameterName = "@SqlFileName";
                param.Value = strFileName;
                cmd.Parameters.Add(param);

                object objExecuteScalar1 = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                if (objExecuteScalar1 == null || objExecuteScalar1 == DBNull.Value)
                {
                    cmd.CommandText = "insert into tbDataBaseManage(SqlFileName,SqlText) values(@SqlFileName,@SqlText)";
                    // Parameters are created with the provider's own type, matching the connection
                    // chosen above.
                    if (strDataBaseUpdateType == "1") param = new OleDbParameter("@SqlFileName", strFileName);
                    else if (strDataBaseUpdateType == "2") param = new SqlParameter("@SqlFileName", strFileName);
                    else if (strDataBaseUpdateType == "3") param = new SQLiteParameter("@SqlFileName", strFileName);
                    cmd.Parameters.Add(param);

                    if (strDataBaseUpdateType == "1") param = new OleDbParameter("@SqlText", strOldContent);
                    else if (strDataBaseUpdateType == "2") param = new SqlParameter("@SqlText", strOldContent);
                    else if (strDataBaseUpdateType == "3") param = new SQLiteParameter("@SqlText", strOldContent);
                    cmd.Parameters.Add(param);

                    cmd.ExecuteNonQuery();
                }
                myTran.Commit();
                return true;
            }
            catch (System.Exception ex)
            {
                if (myTran != null) myTran.Rollback();

                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                if (myTran != null) myTran.Dispose();

                if (cmd != null) cmd.Dispose();

                if (ds != null) ds.Dispose();

                if (da != null) ((SQLiteDataAdapter)da).Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open) conn.Close();
                    conn.Dispose();
                }

                conn = null;
                cmd = null;
                myTran = null;
                ds = null;
                da = null;
            }
        }
    }
}
