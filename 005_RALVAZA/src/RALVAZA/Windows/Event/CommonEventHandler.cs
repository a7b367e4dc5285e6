namespace RALVAZA.Windows.Event
{
    /// <summary>
    /// 通用事件中心的事件委托
    /// </summary>
    public delegate void CommonEventHandler(object sender, CommonEventArgs e);
}
