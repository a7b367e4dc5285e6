/*
 * Task subclass that only stores the table processor given to its internal constructor in the
 * inherited TableProcessor member.
 */
using GALBERIX.ZHTJ.Lib.Entity;
using RALVAZA.Windows.DataAccess;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class ProvTask : AbstracTask
    {
        #region 构造函数
        internal ProvTask(AbstractTableProcessor tableProcessor)
        {
            this.TableProcessor = tableProcessor;
        }
        #endregion
    }
}
