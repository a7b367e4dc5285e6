/*
 * Declares the two data-exchange contracts. IDataUpdate holds the import, export and send
 * operations on DataPackage objects, each returning an int. IWebData is the channel that swaps
 * serialized package bytes and reports the last transfer error.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 数据交互客户端接口
    /// </summary>
    public interface IDataUpdate
    {
        int ImportData(DataPackage data, bool IsRewrite);
        /// <summary>
        /// This overload also hands a reply package back through outdata.
        /// </summary>
        int ImportData(DataPackage data, ref DataPackage outdata);
        int ImportTask(DataPackage data);
        int ExportLocInfo(ref DataPackage outdata);
        int ExportTask(DataPackage data, ref DataPackage outdata);
        int ExportTaskData(DataPackage data, ref DataPackage outdata);
        int SendTaskData(DataPackage taskdata, ref DataPackage outdata);
        int AcceptTaskData(DataPackage data);
    }

    /// <summary>
    /// 数据交换的传输通道(网络服务或本地)
    /// </summary>
    public interface IWebData
    {
        /// <summary>
        /// 发送数据包字节，返回对方的数据包字节
        /// </summary>
        byte[] DataUpdate(byte[] sendData);
        /// <summary>
        /// 最近一次传输的错误信息，无错误时为空
        /// </summary>
        string GetErrMsg();
    }
}
