// 代替 COM 库 ADOX（Microsoft ADO Ext. for DDL and Security）的 Catalog.Create：新建空的 Access 数据库文件。
// Access 库由 Jet 替身担当，这里建出的是它打开的 SQLite 空库文件。
using System;
using System.Data.SQLite;
using System.IO;

namespace ADOX
{
    public class Catalog
    {
        /// <summary>按连接串（Provider=Microsoft.Jet.OLEDB.4.0;Data Source=文件）新建空库；文件已存在时出错</summary>
        public void Create(string ConnectString)
        {
            string provider = JetStandIn.JetSql.Part(ConnectString, "Provider").ToUpperInvariant();
            if (!provider.StartsWith("MICROSOFT.JET.OLEDB") && !provider.StartsWith("MICROSOFT.ACE.OLEDB"))
                throw new NotSupportedException("Provider=" + provider);
            string path = JetStandIn.JetSql.DataSourcePath(ConnectString);
            if (File.Exists(path))
                throw new IOException("数据库已经存在。");
            SQLiteConnection.CreateFile(path);
            // 经替身打开一次，确认它能用这个文件
            using (JetStandIn.OleDbConnection conn = new JetStandIn.OleDbConnection(ConnectString))
                conn.Open();
        }
    }
}
