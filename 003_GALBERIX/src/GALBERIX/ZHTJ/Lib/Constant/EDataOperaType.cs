namespace GALBERIX.ZHTJ.Lib.Constant
{
    /// <summary>
    /// 数据操作类型
    /// 数据更新窗口(FormDataUpdate)按此类型开启相应的工作线程；
    /// 各功能窗口传入的类型名是窗口调度开关中类型的别名
    /// </summary>
    public enum EDataOperaType
    {
        #region 数据更新窗口的调度类型
        /// <summary>联网导入</summary>
        WebDataImport = 1,
        /// <summary>自动导入</summary>
        WebDataImportAuto = 2,
        /// <summary>文件导入</summary>
        FileImport = 3,
        /// <summary>文件导入(强制写入)</summary>
        FileImportWrite = 4,
        /// <summary>催办消息导入</summary>
        OnLineMSGImport = 5,
        /// <summary>催办消息上传</summary>
        OnLineMSGUpLoad = 6,
        /// <summary>导出任务(发送到上级)</summary>
        FileExportTask = 7,
        /// <summary>导出任务数据(发送到上级)</summary>
        FileExportTaskData = 8,
        /// <summary>生成配置文件</summary>
        FileExportConfigFile = 9,
        /// <summary>离线导出任务</summary>
        FileExportTask2Client2Local = 10,
        /// <summary>离线导出数据</summary>
        FileExportTaskData2Client2Local = 11,
        /// <summary>按配置文件导出数据</summary>
        FileExportTaskDataFile = 12,
        /// <summary>登录更新</summary>
        Login = 13,
        /// <summary>上传全部(任务数据与催办消息)</summary>
        UpLoadAll = 14,
        #endregion

        #region 任务导入窗口
        /// <summary>网络自动同步</summary>
        NET_Task_Synch = WebDataImportAuto,
        /// <summary>网络选择同步</summary>
        LOCAL_Task_Synch = WebDataImport,
        /// <summary>文件强制导入</summary>
        LOCAL_Task_ImportForce = FileImportWrite,
        /// <summary>文件非强制导入</summary>
        LOCAL_Task_ImportUnForce = FileImport,
        /// <summary>离线导入(普通)</summary>
        Task_Import_Offline_Normal = FileImport,
        /// <summary>离线导入(强制)</summary>
        Task_Import_Offline_Force = FileImportWrite,
        #endregion

        #region 任务导出窗口
        /// <summary>选择任务，任务定义发送到上级库</summary>
        SelectTask_Class_TaskInfo_Data_2_DB = FileExportTask,
        /// <summary>选择任务，任务数据发送到上级库</summary>
        SelectTask_Class_TaskData_2_DB = FileExportTaskData,
        /// <summary>选择任务，任务定义导出到文件</summary>
        SelectTask_Class_TaskInfo_Data_ToFile = FileExportTask2Client2Local,
        /// <summary>选择任务，任务数据导出到文件</summary>
        SelectTask_Class_TaskData_ToFile = FileExportTaskData2Client2Local,
        /// <summary>按配置文件导出任务定义</summary>
        UserConf_Class_TaskInfo_Data_ToFile = FileExportConfigFile,
        /// <summary>按配置文件导出任务数据</summary>
        UserConf_Class_TaskData_ToFile = FileExportTaskDataFile,
        /// <summary>在线上报</summary>
        LogicSet = UpLoadAll,
        #endregion

        #region 催办消息
        /// <summary>接收消息</summary>
        ReceiveMsg = OnLineMSGImport,
        /// <summary>上传消息</summary>
        UploadMsg = OnLineMSGUpLoad,
        /// <summary>消息上传</summary>
        消息上传 = OnLineMSGUpLoad,
        #endregion

        #region 启动时的更新选项
        /// <summary>主动更新(任务与消息)</summary>
        主动更新 = Login,
        /// <summary>主动消息更新</summary>
        主动消息更新 = OnLineMSGImport,
        /// <summary>主动任务表更新</summary>
        主动任务表更新 = WebDataImportAuto
        #endregion
    }
}
