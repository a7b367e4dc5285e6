using System.Drawing.Design;

namespace RALVAZA.Windows.FormDesign.Module.Editor
{
    /// <summary>
    /// 属性表中编辑控件事件脚本的编辑器（YuanziButton.OnClick 的 Editor 特性指向它；程序中没有属性表用到它）
    /// </summary>
    public class UIFormScriptEditor : UITypeEditor
    {
    }
}
