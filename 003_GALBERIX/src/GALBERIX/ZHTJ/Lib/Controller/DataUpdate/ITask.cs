/*
 * Declares task handling for data exchange: importing task definitions and data, automatic import
 * with or without a reply package, and exporting tasks, their data and version information into
 * DataPackage outputs.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 任务处理接口
    /// </summary>
    public interface ITask
    {
        int ImportTask(DataPackage data);
        int ImportTaskData(DataPackage data, bool IsRewrite);
        int AutoImportTaskData(DataPackage clientData, ref DataPackage outData);
        int AutoImportTaskData(DataPackage data);
        int ExportTask(DataPackage data, ref DataPackage outData);
        int ExportTaskData(DataPackage data, ref DataPackage outData);
        int ExportTaskVerInfo(ref DataPackage outData);
    }
}
