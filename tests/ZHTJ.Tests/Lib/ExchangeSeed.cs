/*
 * Sets up two seeded databases and a temp folder for .dat files. The constructor gives the upper
 * database a task dated today and due in 30 days, its form link, a unit for organ 2 and a
 * version-1 row for the task. Client clears the process-wide module and system-table cache, fills
 * the login user for the given organ and database, and builds a new Access-client module on a
 * fresh connection. Dispose clears the module again and deletes both databases and the folder.
 */
using System;
using System.IO;
using System.Reflection;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using RALVAZA.Windows.Controller;
using ZHTJ.Tests.Database;

namespace ZHTJ.Tests.Lib
{
    /// <summary>
    /// 上级库(部，机构1)发布一个直报任务给示例省(机构2)：任务用种子里的示例报表(土地调查表，数据表 tbLandSurvey)；
    /// 下级库只有种子数据。数据交换模块是进程内单例，测试各自换用自己的库与用户。
    /// </summary>
    public sealed class ExchangeSeed : IDisposable
    {
        /// <summary>
        /// All three IDs are 100001, a number the tests also write directly in their SQL.
        /// </summary>
        public const int TaskID = 100001, UnitID = 100001, FormInfoID = 100001;
        public readonly SeededDatabase Upper = new SeededDatabase();
        public readonly SeededDatabase Lower = new SeededDatabase();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "zhtj-dat-" + Guid.NewGuid().ToString("N"));

        public ExchangeSeed()
        {
            Directory.CreateDirectory(Folder);
            // Dates are written into the SQL as yyyy-MM-dd text taken from today, so the task is
            // current whenever the tests run.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            Upper.Exec("INSERT INTO tbTaskInfo VALUES (" + TaskID + ", '年度土地统计', 1, 2, 2, 1, '系统管理员', '" + today + "', '" + DateTime.Today.AddDays(30).ToString("yyyy-MM-dd") + "', 0, 2026, 1, NULL)",
                "INSERT INTO tbTaskFormInfo VALUES (" + FormInfoID + ", " + TaskID + ", 1, 0, 0, 1)",
                "INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, OrganName) VALUES (" + UnitID + ", " + TaskID + ", 2, '示例省国土资源厅')",
                "INSERT INTO tbVersion VALUES (2, 'TBTASKINFO', " + TaskID + ", 1, NULL)");
        }

        /// <summary>以指定机构的登录用户在 seed 库上建出 Access 客户端的交换模块</summary>
        public static DataUpdateModule Client(SeededDatabase seed, int organID)
        {
            // Without this reset the factory could hand back the module built for the other
            // database and organ.
            Reset();
            LoginUser user = LoginUser.CreateInstance();
            user.UserID = 100001;
            user.OrganID = organID;
            user.UserName = "系统管理员";
            user.DbConnString = seed.ConnString;
            // The connection opened here goes to the module and is not disposed by this method.
            return DataUpdateModule.CreateWinClient(seed.Open(), 4, null, user);
        }

        /// <summary>清掉进程内的交换模块单例与系统表缓存</summary>
        public static void Reset()
        {
            // The private static field is cleared by reflection; if the field is renamed, GetField
            // returns null and this line throws.
            typeof(DataUpdateModule).GetField("singleMoudle", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DataUpdateModule.RemoteClearSysTablesCache();
        }

        public void Dispose()
        {
            Reset();
            Upper.Dispose();
            Lower.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
