using System;

namespace RALVAZA.Data.SqlClient
{
    /// <summary>
    /// 页面打开数据事件参数(FormPagebase.BeforeOpen/AfterOpen)
    /// </summary>
    public class OpenEventsArgs : EventArgs
    {
    }

    /// <summary>
    /// 页面保存数据事件参数(FormPagebase.BeforeSave/AfterSave)
    /// </summary>
    public class SaveEventsArgs : EventArgs
    {
    }
}
