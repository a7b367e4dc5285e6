/*
 * Offline implementation of IWebData: DataUpdate never contacts a server and always returns an
 * empty array, first storing the message that GetErrMsg returns.
 */
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 单机(离线)数据交换通道
    /// 文件导入导出不经网络；需要网络服务的交换在此返回空包和错误信息
    /// </summary>
    public class DeskClient : IWebData
    {
        /// <summary>
        /// Stays empty until DataUpdate is first called.
        /// </summary>
        private string m_ErrMsg = "";

        public DeskClient() { }

        #region IWebData 成员

        public byte[] DataUpdate(byte[] sendData)
        {
            m_ErrMsg = "单机方式不能与服务器交换数据，请使用文件导入导出";
            return new byte[0];
        }

        public string GetErrMsg()
        {
            return m_ErrMsg;
        }

        #endregion
    }
}
