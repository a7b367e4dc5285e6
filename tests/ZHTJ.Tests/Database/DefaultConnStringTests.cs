using System;
using System.Data;
using RALVAZA.Base;
using RALVAZA.Base.Exceptions;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>
    /// 无参数的 Database()（异常字典、导航）取程序设置的 Database.DefaultConnString；
    /// 与客户端测试（同样设置它）同在一个集合里，不并行
    /// </summary>
    [Collection("LoginUser")]
    public class DefaultConnStringTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        public void Dispose() { seed.Dispose(); }

        [Fact]
        public void ParameterlessDatabaseUsesTheDefaultStringTheProgramSets()
        {
            string old = RALVAZA.Base.DataAccess.Database.DefaultConnString;
            RALVAZA.Base.DataAccess.Database.DefaultConnString = seed.ConnString;
            try
            {
                using (var db = new RALVAZA.Base.DataAccess.Database())
                    Assert.Equal(17, db.ExecuteScalar("select count(*) from Sys_BizNavigation"));
            }
            finally { RALVAZA.Base.DataAccess.Database.DefaultConnString = old; }
        }

        [Fact]
        public void ParameterlessNavigationReadsEveryRowThroughTheDefaultString()
        {
            string old = RALVAZA.Base.DataAccess.Database.DefaultConnString;
            RALVAZA.Base.DataAccess.Database.DefaultConnString = seed.ConnString;
            try
            {
                string err;
                DataTable nav = BizNavigation.getECABizNavigation(out err);
                Assert.Equal("", err);
                Assert.Equal(17, nav.Rows.Count);
            }
            finally { RALVAZA.Base.DataAccess.Database.DefaultConnString = old; }
        }

        [Fact]
        public void ExceptionTextsComeFromTheDictionaryOrAreUnknown()
        {
            string old = RALVAZA.Base.DataAccess.Database.DefaultConnString;
            RALVAZA.Base.DataAccess.Database.DefaultConnString = seed.ConnString;
            try
            {
                var known = new ExBusiness("00002", "视图 7 不存在", null);
                Assert.Equal("业务视图读取失败", known.Name);
                Assert.Equal("业务视图定义不存在或无法读取", known.Cause);
                Assert.Equal("检查业务视图定义及数据库连接", known.Solution);
                var unknown = new ExPermission("09999", "无", null);
                Assert.Equal("未知", unknown.Name);
                Assert.Equal("未知", unknown.Code);
            }
            finally { RALVAZA.Base.DataAccess.Database.DefaultConnString = old; }
        }
    }
}
