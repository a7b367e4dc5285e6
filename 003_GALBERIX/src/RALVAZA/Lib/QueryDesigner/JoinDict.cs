/*
 * Fills this dictionary's code and name lookups with three logical connectors: AND, OR and an
 * entry whose code and name are both empty.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Dict;
using RALVAZA.Windows.DataAccess;


namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 逻辑连接关系字典
    /// </summary>
    public class JoinDict : AbstractDict
    {
        /// <summary>
        /// 逻辑连接关系Code、Name字典的初始化
        /// </summary>
        /// <returns></returns>
        public override int Init()
        {

            // Each entry is indexed by code in _codeObjs and by display name in _nameObjs, so it
            // can be looked up either way.
            IDicInfo item = new BaseDictInfo("AND", "并且");
            _codeObjs.Add(item.DicCode, item);
            _nameObjs.Add(item.DicName, item);

            item = new BaseDictInfo("OR", "或者");
            _codeObjs.Add(item.DicCode, item);
            _nameObjs.Add(item.DicName, item);

            item = new BaseDictInfo("", "");
            _codeObjs.Add(item.DicCode, item);
            _nameObjs.Add(item.DicName, item);

            return 0;
        }

    }
}
