using System;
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
            JetStandIn.DatabaseFile.Create(File, SqlFile());
            ConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + File + ";Persist Security Info=False";
        }

        public RALVAZA.Base.DataAccess.Database Open() { return new RALVAZA.Base.DataAccess.Database(ConnString); }

        public static string SqlFile()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string f = Path.Combine(d.FullName, "001_GALBERIXZHTJAppClient", "Database", "ZHTJ.sql");
                if (System.IO.File.Exists(f)) return f;
            }
            throw new FileNotFoundException("ZHTJ.sql");
        }

        public void Dispose()
        {
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
