namespace RALVAZA.Windows.FormDesign.Controls.DesignControl
{
    /// <summary>
    /// 表单设计器中可设计控件的接口（YuanziButton 实现它；没有调用方经由接口使用其成员）
    /// </summary>
    public interface IDesignControl
    {
    }
}
