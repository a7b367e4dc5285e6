/*
 * Protects a file database while a batch of statements runs. It copies the database file to one
 * fixed backup file in a DataBase folder under the startup folder, and records progress in an XML
 * status file in the startup folder. BeforeExecDB makes the copy and, if the copy succeeds,
 * records isSuccess False with a BeginTime; AfterExecDB records True with an EndTime. LoginDBCheck
 * returns false only when the status recorded for the same database is not True, and Restore
 * copies the backup over the database and records the outcome. The database path comes from the
 * Data Source entry of the connection string, and most file or XML errors are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace RALVAZA.Base.Utility
{
    /// <summary>
    /// 备份数据库的 类
    /// </summary>
    public class OleDBBackupUtility
    {
        /// <summary>
        /// 读取xml状态文件
        /// </summary>
        /// <param name="CurrentDBName">数据库名称</param>
        /// <param name="IniFileName">xml全路径文件名</param>
        /// <returns>返回bool</returns>
        /// <remarks>
        /// 如果没有找到状态文件，则返回true（为了防止读文件因异常返回false，而产生备份异常）
        /// </remarks>
        static bool ReadStatus(string CurrentDBName, string IniFileName)
        {
            string xmlFileName = IniFileName;
            FileInfo xmlinfo = null;
            try
            {
                xmlinfo = new FileInfo(xmlFileName);
                // A missing status file counts as success and is not created here.
                if(!xmlinfo.Exists) //不存在则返回success
                {
                    xmlinfo = null;
                    return true;
                }
                XmlDocument xmlStateDoc = new XmlDocument();
                // A null resolver stops Load from fetching external resources such as DTDs.
                xmlStateDoc.XmlResolver = null;
                xmlStateDoc.Load(xmlFileName);

                string strSelelcteNode = "/root/DBTransaction";
                // The XPath is absolute, so the document element must be named root. A file with
                // no document element throws, and the catch reports true.
                XmlNode xmlSelectNode = xmlStateDoc.DocumentElement.SelectSingleNode(strSelelcteNode);
                if (xmlSelectNode == null)//没找到相关节点，
                {
                    //新建节点
                    XmlElement xmlDBTransaction = xmlStateDoc.CreateElement("DBTransaction");
                    XmlElement xmlBeginTime = xmlStateDoc.CreateElement("BeginTime");
                    XmlElement xmlEndTime = xmlStateDoc.CreateElement("EndTime");
                    XmlElement xmlisSuccess = xmlStateDoc.CreateElement("isSuccess");
                    // A new node starts in the success state with empty times, so the first check
                    // after it is created passes.
                    xmlisSuccess.InnerText = "true";//写入一个成功的状态
                    XmlElement xmlLastDB = xmlStateDoc.CreateElement("LastUseDBName");
                    xmlLastDB.InnerText = CurrentDBName;
                    xmlDBTransaction.AppendChild(xmlBeginTime);
                    xmlDBTransaction.AppendChild(xmlEndTime);
                    xmlDBTransaction.AppendChild(xmlisSuccess);
                    xmlDBTransaction.AppendChild(xmlLastDB);
                    xmlStateDoc.DocumentElement.AppendChild(xmlDBTransaction);
                    //加入新建的节点，然后保存
                    xmlStateDoc.Save(xmlFileName);
                    return true;
                }

                // Both child nodes must exist. If either is missing, the NullReferenceException is
                // caught and true is returned.
                string xmlIsSuccess = xmlSelectNode.SelectSingleNode("isSuccess").InnerText;
                string xmlLast = xmlSelectNode.SelectSingleNode("LastUseDBName").InnerText;
                if (CurrentDBName == xmlLast) //与上次库名称一直
                {
                    // The comparison ignores case because WriteStatus stores bool.ToString(),
                    // which gives 'True' or 'False'.
                    if (xmlIsSuccess.ToUpper() == "TRUE")
                        return true;
                    else
                        return false;
                }
                else //与记录的上次转换的名称不一样
                {
                    // Switching to another database resets the flag to success, so a failure
                    // recorded for one database does not block a different one.
                    xmlSelectNode.SelectSingleNode("isSuccess").InnerText = "true";
                    xmlSelectNode.SelectSingleNode("LastUseDBName").InnerText = CurrentDBName;
                    xmlStateDoc.Save(xmlFileName);
                    return true;
                }
            }
            catch (Exception)
            {
                xmlinfo = null;
                return true;
            }
        }
        /// <summary>
        /// 恢复备份
        /// </summary>
        /// <param name="OldDBFileName">DB库全路径名</param>
        private static bool RestoreBD(string OldDBFileName)
        {
            FileInfo fileInfo = null;
            try
            {
                // The backup path is fixed and shared, so it holds whichever database was backed
                // up last; an existing database file is overwritten.
                fileInfo = new FileInfo(Application.StartupPath + "\\DataBase\\TransDB.bak");
                if (!fileInfo.Exists) return false;
                fileInfo.CopyTo(OldDBFileName, true);
                return true;
            }
            catch (Exception)
            { 
                return false;
            }
            finally
            {
                fileInfo = null;
            }
        }

        /// <summary>
        /// 按状态写入xml文件
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="isSuccess"></param>
        private static void WriteStatus(string xmlFileName, bool isSuccess, string LastUseDBName)
        {
            //不需判断文件是否存在，根据本文件与本文件的操作实现可知：
            //1、备份catch异常后文件会被catch
            //2、备份成功时文件必然存在
            XmlDocument xml = new XmlDocument();
            try
            {
                xml.XmlResolver = null;
                xml.Load(xmlFileName);
                // Success stamps EndTime and failure stamps BeginTime, so the False written before
                // a run marks when that run began.
                if (isSuccess)
                    xml.SelectSingleNode("/root/DBTransaction/EndTime").InnerText = DateTime.Now.ToString();
                else
                    xml.SelectSingleNode("/root/DBTransaction/BeginTime").InnerText = DateTime.Now.ToString();
                // If the file is absent or any of the four nodes is missing, the exception is
                // swallowed and nothing is saved.
                xml.SelectSingleNode("/root/DBTransaction/isSuccess").InnerText = isSuccess.ToString();
                xml.SelectSingleNode("/root/DBTransaction/LastUseDBName").InnerText = LastUseDBName;

                xml.Save(xmlFileName);
            }
            catch (Exception)
            {
            }
            finally
            {
                xml = null;
            }
        } 

        /// <summary>
        ///  按指定的库名生成备份,并返回是否成功操作
        /// </summary>
        /// <param name="DBFileName">全路径数据库文件名</param>
        /// <returns>返回bool值</returns>
        private static bool BackUpBD(string DBFileName)
        {
            FileInfo fileInfo = null;
            try
            {
                fileInfo = new FileInfo(DBFileName);
                string strTargetDB = Application.StartupPath +"\\DataBase\\TransDB.bak";

                // This overwrites the previous backup. A missing source file or DataBase folder
                // makes CopyTo throw, and the method returns false.
                fileInfo.CopyTo(strTargetDB, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                fileInfo = null;
            }
        }
        /// <summary>
        /// 从数据库文件名中分离出路径名
        /// </summary>
        /// <param name="DBFileName">全路径数据库文件名</param>
        /// <returns></returns>
        private static string SplitDBPath(string DBFileName)
        {
            // Keeps everything before the last backslash and adds one back, so C:\Data\a.mdb gives
            // C:\Data\. A name with no backslash gives -1 here, and Remove throws.
            int Startpos = DBFileName.LastIndexOf("\\");
            return DBFileName.Remove(Startpos, DBFileName.Length - Startpos) + "\\";
        }

        /// <summary>
        /// 抠出数据库的路径名
        /// </summary>
        /// <param name="ConnectString">连接字符串</param>
        /// <param name="isWithFileName">是否包含文件部分</param>
        /// <returns></returns>
        private static string GetDBPath(string ConnectString,bool isWithFileName)
        {
            //当给一个文件名的时候，返回这个文件的路径名
            //抠出目标数据库的路径 = 文件间的字符串
            string[] Params = ConnectString.Split(';'); //得字符数组
            if (Params.Length == 0) return string.Empty;
            ConnectString = "";
            for(int i=0;i<Params.Length ;i++)
            {
                // Contains is case-sensitive, so only the exact 'Data Source=' spelling matches.
                // The first match wins, and if nothing matches the result stays empty.
                if(Params[i].Contains("Data Source="))
                {
                    ConnectString = Params[i].Replace("Data Source=", "").Trim();
                    break;
                }
            }
            if (isWithFileName)
            {
                // For 'Provider=X;Data Source=C:\db\a.mdb' this branch returns C:\db\a.mdb, and
                // the other branch returns C:\db\.
                return ConnectString;
            }
            else
            {                
                int Startpos = ConnectString.LastIndexOf("\\");
                return ConnectString.Remove(Startpos, ConnectString.Length - Startpos) + "\\";
            }
        }

        /// <summary>
        /// 返回xml配置文件位置
        /// </summary>
        /// <returns></returns>
        private static string GetIniFileName()
        {
            //返回xml文件名
            return Application.StartupPath +"\\EVMETIX_Server.xml";
        }
        /// <summary>
        /// 登录系统时检查是否要进行数据库转换操作
        /// </summary>
        /// <returns></returns>
        public static bool LoginDBCheck(string DBConnectString)
        {
            //返回值表示是否需要进行数据库转换操作false:需要，true：不需要
            //读取上次状态信息，判断是否继续进行数据库转换操作
            string CurrentDBName = GetDBPath(DBConnectString, true);
            string IniFileName = GetIniFileName();
            // ReadStatus may rewrite the status file here, either creating the node or recording a
            // new database name.
            bool StatusInfo = ReadStatus(CurrentDBName, IniFileName);
            return StatusInfo;
        }

        /// <summary>
        /// 恢复上次备份
        /// </summary>
        /// <param name="DBconnectString">数据库连接字符串</param>
        public static bool Restore(string DBconnectString)
        {
            //返回值表示是否进行转换操作成功
            string DestDB = GetDBPath(DBconnectString, true); //取出目标数据库的路径
            string IniFileName = GetIniFileName();
            //反写xml文件
            bool isSuccess = RestoreBD(DestDB);

            // A successful copy records True with an EndTime, so the next LoginDBCheck on this
            // database passes.
            WriteStatus(IniFileName, isSuccess, DestDB);
            return isSuccess;
        }
        /// <summary>
        /// 执行DDL语句前的预备工作，在exec语句前执行 
        /// </summary>
        /// <param name="DBconnectString">数据库连接字符串</param>
        public static void BeforeExecDB(string DBconnectString)
        {
            string DBName = GetDBPath(DBconnectString, true);
            string IniFileName = GetIniFileName();
            // The return value is ignored; the call is made to create the node or switch the
            // recorded database name, so that WriteStatus finds all four nodes.
            ReadStatus(DBName, IniFileName);

            // If the copy fails, no status is written, and the flag keeps its earlier value.
            bool isBackUpSuccess = BackUpBD(DBName);
            if (isBackUpSuccess)  //调用备份数据库成功则向xml文件写入false
                WriteStatus(IniFileName, false, DBName);
        }
        /// <summary>
        /// 执行DDL语句后在调用，以反写xml文件
        /// </summary>
        /// <param name="DBconnectString"></param>
        public static void AfterExecDB(string DBconnectString)
        {
            string DBName = GetDBPath(DBconnectString, true);
            string IniFileName = GetIniFileName();
            ReadStatus(DBName, IniFileName);//确保xml节点已存在
            WriteStatus(IniFileName, true, DBName);
        }

    }
}
