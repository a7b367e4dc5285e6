namespace GALBERIX.ZHTJ.Lib.Constant
{
    /// <summary>
    /// 客户端类型
    /// 数值即数据交互模块的类型号(DataUpdateFactory)：SQL Server 库为1，Access 库为4
    /// </summary>
    public enum ClientType
    {
        /// <summary>申报端(SQL Server 库)</summary>
        ApplyClient = 1,
        /// <summary>管理端(SQL Server 库)</summary>
        ManageClient = 2,
        /// <summary>应用端(Access 本地库)</summary>
        AppClient = 4,

        /// <summary>SQL Server 库</summary>
        Sqlserver = ApplyClient,
        /// <summary>远程库(SQL Server)</summary>
        Remote = ApplyClient,
        /// <summary>Access 库</summary>
        Access = AppClient,
        /// <summary>本地库(Access)</summary>
        LocalDB = AppClient
    }

    /// <summary>
    /// 任务下发类型(tbTaskSendTypeDic.SendTypeID)
    /// </summary>
    public enum ETaskSendType
    {
        /// <summary>全部任务</summary>
        AllTask = 0
    }

    /// <summary>
    /// 催办消息状态
    /// </summary>
    public enum EMessageState
    {
        /// <summary>未读</summary>
        Unread = 0,
        /// <summary>已读</summary>
        Read = 1,
        /// <summary>全部</summary>
        All = 2
    }
}
