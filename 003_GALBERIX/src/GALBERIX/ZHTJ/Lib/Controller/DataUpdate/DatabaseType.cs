namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 数据交换所用的数据库类型，数值与 Database.DataBaseType 相同(0:Access 1:SqlServer)
    /// </summary>
    public enum DatabaseType
    {
        Access = 0,
        SqlServer = 1
    }
}
