/*
 * Builds a throwaway Jet .mdb for each instance from the ZHTJ.sql script, inside a GUID-named temp
 * folder so parallel instances never share a file. It exposes the file's OLE DB connection string.
 * Open, Exec, Scalar and Query each open a new Database and dispose it when the call returns, so
 * nothing stays connected between calls. Dispose removes the whole folder.
 */
using System;
using System.Data;
using System.IO;
using RALVAZA.Base.DataAccess;

namespace ZHTJ.Tests.Database
{
    /// <summary>每个测试一份由 001 的 Database/ZHTJ.sql 建成的库，放在临时目录里</summary>
    public sealed class SeededDatabase : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zhtj-db-" + Guid.NewGuid().ToString("N"));
        public readonly string File;
        public readonly string ConnString;

        public SeededDatabase()
        {
            File = Path.Combine(Folder, "ZHTJ.mdb");
            // The file must exist before the connection string is used; every helper below opens
            // it anew.
            JetStandIn.DatabaseFile.Create(File, SqlFile());
            ConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + File + ";Persist Security Info=False";
        }

        public RALVAZA.Base.DataAccess.Database Open() { return new RALVAZA.Base.DataAccess.Database(ConnString); }

        public void Exec(params string[] sqls)
        {
            // All given statements run in order on one connection, which is disposed after the
            // last one; a failing statement stops the rest.
            using (var db = Open())
                foreach (string sql in sqls) db.ExecuteNonQuery(sql);
        }

        public object Scalar(string sql) { using (var db = Open()) return db.ExecuteScalar(sql); }

        public DataTable Query(string sql) { using (var db = Open()) return db.ExecuteDataset(sql).Tables[0]; }

        public static string SqlFile() { return Path.Combine(DialogDriver.Root, "001_GALBERIXZHTJAppClient", "Database", "ZHTJ.sql"); }

        public void Dispose()
        {
            // A file still held open leaves the folder behind instead of failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
