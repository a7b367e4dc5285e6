/*
 * Concrete task whose internal constructor supplies the table processor used by the inherited
 * import and export logic.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.TaskHandle;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class CentralTask:AbstracTask
    {
        internal CentralTask(AbstractTableProcessor tableProcessor) 
        {
            this.TableProcessor = tableProcessor;
        }
    }
}
