/*
 * Copies configured system tables from the current SQL Server database into an Access file.
 * GetAccessFile asks for a .mdb path through a save dialog, deletes any file already there,
 * creates an empty database with ADOX and returns its Jet connection string, or an empty string
 * when the dialog is cancelled. Export reads the table list from an XML config and fills one
 * DataPackage with each table's rows filtered by its WhereSql. It then opens the Access database
 * and saves the package into it.
 */
using System;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using System.IO;
using System.Windows.Forms;
using ADOX;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
namespace GALBERIX.ZHTJ.Lib.Module.ExportSysAccess
{
    public class ExportSysAccess
    {
        public ExportSysAccess()
        { 
        }
        public static void Export(string FileName,string configFile, Database curDatabase)
        {           
            SerializableClassTools<SysTableConfig> helper = new SerializableClassTools<SysTableConfig>();
            SysTableConfig sysTable = helper.ReadFromXMLFile(configFile);
            // A null config and one that lists no tables both stop the export before any database
            // is touched.
            if (sysTable == null || sysTable.TableConfig.Count ==0)
            {
                throw new Exception("导出系统库的配置文件丢失！");               
            }

            //1. 查询所有表的表结构
            DataPackage dp = new DataPackage();
            AbstractTableProcessor tableProc = new SqlServerTableProcessor();
            tableProc.Database = curDatabase;
            foreach (TableConfig table in sysTable.TableConfig)
            {
                // Every table goes into the same dp, passed by ref, so a single save writes them
                // all.
                tableProc.FillTable(table.TableName, table.WhereSql, ref dp);
            }

            //2. 在选中的Access库中创建所有的表
            AbstractTableProcessor AccTableProc = new AccessTableProcessor();
            AccTableProc.Database = new Database(FileName);
            try
            {
                AccTableProc.Database.Open();
            }
            catch
            {
                // Any failure to open the database surfaces as this one message.
                throw new Exception("数据库文件格式不正确或被其他程序独占使用！");                
            }
            try
            {
                AccTableProc.SaveCommandData(dp);
            }
            catch (Exception e)
            {
                // The original error is logged here because the exception thrown next carries only
                // a fixed message.
                ErrProcessor.WriteLog(e, "导出Access库，创建表", false);
                throw new Exception("创建表时出错！");                
            }
     }

        /// <summary>
        /// 获取要导出的Access文件名
        /// </summary>
        /// <returns></returns>
        public static string GetAccessFile()
        {
            string connStr = "";
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Access数据库文件(*.mdb)|*.mdb";
            dlg.AddExtension = true;
            dlg.DefaultExt = ".mdb";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The old file is removed first so that Catalog.Create can make a new database at
                // that path. If the file is in use, Delete throws and the error is reported as the
                // file being in use.
                if (File.Exists(dlg.FileName))
                {
                    try
                    {
                        File.Delete(dlg.FileName);
                    }
                    catch
                    {

                        throw new Exception (string .Format("{0}正在使用中",dlg .FileName ));
                    }
                }
                connStr = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Jet OLEDB:Database Password='';Jet OLEDB:Engine Type=5", dlg.FileName);
                Catalog catalog = new Catalog();
                catalog.Create(connStr);
                catalog = null;
            }
            dlg.Dispose();
            return connStr;
        }
    }
   
}
