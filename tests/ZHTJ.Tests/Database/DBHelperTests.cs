/*
 * Checks that DBHelper builds a SQL Server connection string from a settings XML in the
 * application's startup folder, and that it yields an empty string when that file is absent. The
 * password is stored Base64-encoded and appears decoded in the result. Each test writes or deletes
 * that shared file and clears the static ConnectionString first. Dispose deletes the file and
 * clears the string again, so no cached value carries over to the next test.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>DBHelper 由启动目录的 NORVIRIA_ManageClient.xml 拼出 SQL Server 连接串（本机没有 SQL Server）</summary>
    public class DBHelperTests : IDisposable
    {
        readonly string settings = Path.Combine(Application.StartupPath, "NORVIRIA_ManageClient.xml");

        public void Dispose()
        {
            File.Delete(settings);
            DBHelper.ConnectionString = null;
        }

        [Fact]
        public void SettingsFileGivesTheSqlServerStringAndCallsReportTheMissingServer()
        {
            string pwd = Convert.ToBase64String(Encoding.UTF8.GetBytes("口令1"));
            // DBPWD holds the password as Base64 of its UTF-8 bytes; the expected string below
            // shows it decoded back to plain text.
            File.WriteAllText(settings, "<root><DbConnString DBServer=\"127.0.0.1\" DBName=\"ZHTJ\" DBUser=\"sa\" DBPWD=\"" + pwd + "\"/></root>");
            // Clearing the static value makes the next read rebuild the string from the file
            // instead of returning whatever an earlier test left there.
            DBHelper.ConnectionString = null;
            Assert.Equal("Password=口令1;Persist Security Info=True;User ID=sa;Initial Catalog=ZHTJ;Data Source=127.0.0.1", DBHelper.ConnectionString);

            string err;
            Assert.Null(DBHelper.ExecuteDataset("select 1", out err));
            Assert.NotEqual("", err);
        }

        [Fact]
        public void MissingSettingsFileGivesAnEmptyString()
        {
            File.Delete(settings);
            DBHelper.ConnectionString = null;
            Assert.Equal("", DBHelper.ConnectionString);
        }
    }
}
