/*
 * Fills the inherited code and name lookups with three sort options: ascending, descending and no
 * sorting. Each entry is registered under both its code and its display name.
 */
using RALVAZA.Dict;

namespace RALVAZA.Lib.QueryDesigner
{
    public class SortTypeDict : AbstractDict
    {
        public override int Init()
        {
            BaseDictInfo dicInfo = new BaseDictInfo("ASC", "升序");
            this._codeObjs.Add(dicInfo.DicCode, dicInfo);
            this._nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new BaseDictInfo("DESC", "降序");
            this._codeObjs.Add(dicInfo.DicCode, dicInfo);
            this._nameObjs.Add(dicInfo.DicName, dicInfo);

            dicInfo = new BaseDictInfo("", "不排序");
            this._codeObjs.Add(dicInfo.DicCode, dicInfo);
            this._nameObjs.Add(dicInfo.DicName, dicInfo);

            return 0;
        }
    }
}
