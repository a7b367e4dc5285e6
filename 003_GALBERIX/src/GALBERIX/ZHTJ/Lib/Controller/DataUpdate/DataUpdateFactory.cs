/*
 * Maps a numeric client type to its IDataUpdate implementation; 1 and 4 match
 * ClientType.ApplyClient and ClientType.AppClient. Any value outside 1 to 4 returns null, so
 * callers must check before use.
 */
namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 数据交互客户端工厂
    /// </summary>
    public class DataUpdateFactory
    {
        /// <summary>
        /// 按客户端类型创建数据交互客户端
        /// 1-网络服务端/SQL Server库(ClientType.ApplyClient) 2-中央管理端(ClientType.ManageClient)
        /// 3-省级用户端 4-Access本地库(ClientType.AppClient)
        /// </summary>
        public static IDataUpdate CreateUpdateModule(int winType)
        {
            switch (winType)
            {
                case 1:
                    return new WebSrvDataUpdate();
                case 2:
                    return new CentralDataUpdate();
                case 3:
                    return new ProvinceDataUpdate();
                case 4:
                    return new CountryDataUpdate();
                default:
                    return null;
            }
        }
    }
}
