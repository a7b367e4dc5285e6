/*
 * Serializable package carried between client and server for data updates. It holds table data
 * keyed by table name, task numbers with their states, message lines, accepting organization IDs,
 * a data type code and the client's info. Clone goes through SerializableClassTools.
 */
using System;
using System.Collections.Generic;
using RALVAZA.Base.Tools;


namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
	/// <summary>
	/// 用于在客户端与服务器端之间传输数据的数据包，其中的数据基本上就是数据库中的数据
	/// </summary>
	[Serializable]
    public class DataPackage
    {
        #region 声明变量

        /// <summary>
        /// 数据包里包含的任务信息列表
        /// key－－任务编号
        /// value－－任务状态
        /// </summary>
        private Dictionary<string, int> _tasks = new Dictionary<string, int>();

        /// <summary>
        /// 通用的消息文本框
        /// </summary>
        private List<string> _Msg = new List<string>();

        /// <summary>
        /// 数据包里的各个表对象
        /// key－－表名
        /// value－－数据对象集合
        /// </summary>
        private Dictionary<string, TableInfo> _tables = new Dictionary<string, TableInfo>();

        /// <summary>
        /// IDs of the organizations that receive the package. It is exposed without a setter, so
        /// callers change the list itself instead of replacing it.
        /// </summary>
        private List<int> _AcceptOrgs = new List<int>();


        /// <summary>
        /// 数据类型
        /// </summary>
        private int _DataType = 0;

        /// <summary>
        /// 当前被更新的客户端信息
        /// </summary>
        private ClientInfo _UserInfo = new ClientInfo();
        #endregion

        #region 构造函数

        /// <summary>
        /// Keeps the caller's ClientInfo in place of the default new instance.
        /// </summary>
        public DataPackage(ClientInfo info)
        {
            this._UserInfo = info;
        }

        public DataPackage()
        {
        }

        #endregion // 构造函数

        #region 属性
        /// <summary>
        /// 值用于在网络端和本地端的输出信息
        /// </summary>
        public List<string> Msg
        {
            // Read-only like AcceptOrgs: messages are added to this one list.
            get { return _Msg; }
        }

        /// <summary>
        /// 需要进一步处理的数据表
        /// </summary>
        public Dictionary<string, TableInfo> Tables
        {
            // Tables and Tasks can be replaced as whole dictionaries, and the setters accept null.
            get { return _tables; }
            set { _tables = value; }
        }

        /// <summary>
        /// 数据包里包含的任务信息列表
        /// </summary>
        public Dictionary<string, int> Tasks
        {
            get { return this._tasks; }
            set { this._tasks = value; }
        }

        public List<int> AcceptOrgs
        {
            get { return _AcceptOrgs; }
        }

        /// <summary>
        /// 上传的数据类型
        /// </summary>
        public int DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// 客户端信息
        /// </summary>
        public ClientInfo UserInfo
        {
            get { return _UserInfo; }
            set { _UserInfo = value; }
        }

        #endregion

        #region Public Function

        public DataPackage Clone()
        {
            // Copies the whole package, including every table and task entry, through
            // SerializableClassTools.
            SerializableClassTools<DataPackage> tools = new SerializableClassTools<DataPackage>();
            return tools.Clone(this);
        }
        #endregion
    }
}
