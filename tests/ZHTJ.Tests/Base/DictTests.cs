/*
 * Checks the query designer's operator and sort-order dictionaries. Asking the manager twice for
 * one dictionary must give the same instance, and codes and names map both ways; FromCode also
 * matches the lower-case "like" to the LIKE entry. A miss behaves differently per call: FromCode
 * gives an entry whose code and name are empty, FromName gives null, and GetName and GetCode throw
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using RALVAZA.Dict;
using RALVAZA.Lib.QueryDesigner;
using Xunit;

namespace ZHTJ.Tests.Base
{
    // 查询设计器的运算符与排序字典，经 TaskQueryDict.Dicts（AbstractDictMan）取得
    public class DictTests
    {
        [Fact]
        public void DictManBuildsEachDictOnceAndLooksUpByCodeAndName()
        {
            CondOpDict ops = TaskQueryDict.Dicts.Dict<CondOpDict>();
            Assert.Same(ops, TaskQueryDict.Dicts.Dict<CondOpDict>());
            Assert.Equal("大于等于", ops.GetName(">="));
            Assert.Equal("LIKE", ops.GetCode("包含"));
            Assert.Equal("包含", ops.FromCode("like").DicName);
            Assert.Equal("降序", TaskQueryDict.Dicts.Dict<SortTypeDict>().FromCode("DESC").DicName);
            Assert.Equal("DESC", TaskQueryDict.Dicts.Dict<SortTypeDict>().FromName<BaseDictInfo>("降序").DicCode);
        }

        [Fact]
        public void MissesGiveAnEmptyEntryOrNullButGetNameThrows()
        {
            CondOpDict ops = TaskQueryDict.Dicts.Dict<CondOpDict>();
            IDicInfo none = ops.FromCode("BETWEEN");
            Assert.Equal("", none.DicCode);
            Assert.Equal("", none.DicName);
            Assert.Null(ops.FromName<BaseDictInfo>("介于"));
            Assert.Throws<KeyNotFoundException>(() => ops.GetName("BETWEEN"));
            Assert.Throws<KeyNotFoundException>(() => ops.GetCode("介于"));
        }
    }
}
