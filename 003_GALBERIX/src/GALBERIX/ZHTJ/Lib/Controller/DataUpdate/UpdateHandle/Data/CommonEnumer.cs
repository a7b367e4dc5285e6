namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.Data
{
    /// <summary>
    /// 数据交换的公用常量
    /// </summary>
    public class CommonEnumer
    {
        /// <summary>
        /// 数据包类型(DataPackage.DataType)
        /// </summary>
        public static class DataType
        {
            /// <summary>无类型(不做任何处理)</summary>
            public const int Null = -1;
            /// <summary>按版本获取全部数据(联网选择任务导入)</summary>
            public const int GetAllData = 0;
            /// <summary>分布更新(下发任务定义)</summary>
            public const int DownJoinTask = 1;
            /// <summary>写入更新任务(任务导出后的数据包)</summary>
            public const int WriteDataUpdateTask = 2;
            /// <summary>任务数据(上报中心库的数据包)</summary>
            public const int TaskData = 3;
            /// <summary>继续报送(上报任务数据)</summary>
            public const int KillingTask = 4;
            /// <summary>获取版本信息(本地信息包，自动更新)</summary>
            public const int GetVerInfo = 5;
            /// <summary>获取单个任务的最新版本数据</summary>
            public const int GetTaskData = 6;
        }
    }

    /// <summary>
    /// 任务单位的接收状态(tbTaskOrganInfo.AcceptStatusNum, tbTaskAcceptStatusDic)
    /// 待上报(4)、待回退上报(6)上报后分别为 7、8
    /// </summary>
    public enum AcceptStatus
    {
        /// <summary>已发布(已被接收单位接收)</summary>
        Send = 2,
        /// <summary>撤销</summary>
        Repeal = 3,
        /// <summary>待上报</summary>
        Waiting = 4,
        /// <summary>已退回</summary>
        Rejected = 5,
        /// <summary>退回后待重新上报</summary>
        BackWait = 6,
        /// <summary>已上报(报送途中)</summary>
        StartSend = 7
    }
}
