// 替身的一部分：代替 Access 的“新建数据库”。由一份纯 SQL 文本（表结构与初始数据）建出数据库文件。
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace JetStandIn
{
    public static class DatabaseFile
    {
        /// <summary>在 path 新建数据库文件（已有则换掉），执行 sqlFile 中的全部语句</summary>
        public static void Create(string path, string sqlFile)
        {
            path = JetSql.LocalPath(path);
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            if (File.Exists(path)) File.Delete(path);
            SQLiteConnection.CreateFile(path);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(JetSql.LocalPath(sqlFile), Encoding.UTF8), conn, tran))
                {
                    // All statements run as one command inside one transaction, so a failing
                    // statement commits none of the script.
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
            }
        }
    }
}
