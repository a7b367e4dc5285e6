/*
 * Checks the empty-database export. The test answers the file dialog with a path in the seed
 * folder and presses the export button. It then opens the new Access file with the Jet provider
 * and reads rows of three dictionary tables.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.AssistantFunction;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>辅助功能(导航 204)“导出空库”：新建 Access 库文件，按程序目录的 tableconfig.dll 导出系统表的结构与(过滤后的)数据</summary>
    public class AssistantFunctionTests : ScreenTest
    {
        [Fact]
        public void ExportsTheConfiguredSystemTablesToANewDatabaseFile()
        {
            string file = Path.Combine(Seed.Folder, "空库.mdb");
            OnDialog = f => ChooseFile(f, file);
            // 配置文件随程序装在程序目录；测试宿主的程序目录不是测试的输出目录，放一份过去
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "tableconfig.dll"), Path.Combine(Application.StartupPath, "tableconfig.dll"), true);
            AssistantFunctionForm win = Open<AssistantFunctionForm>("204");
            Click(win, "ExportEmptyAccessDataBase");
            Shot("AssistantFunctionForm");
            // The success notice must be the only message box; any error box would make the arrays
            // differ.
            Assert.Equal(new[] { "空Access库导出成功！" }, Messages.ToArray());
            using (var db = new RALVAZA.Base.DataAccess.Database("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file))
            {
                Assert.Equal("省级", db.ExecuteScalar("select StatLevelName from tbStatLevelDic where StatLevelNum = 2"));
                Assert.Equal(2L, System.Convert.ToInt64(db.ExecuteScalar("select count(*) from tbTaskSendTypeDic")));
                Assert.Equal(4L, System.Convert.ToInt64(db.ExecuteScalar("select count(*) from tbTaskAcceptStatusDic")));   // 条件 AcceptStatusNum <= 4
            }
        }
    }
}
