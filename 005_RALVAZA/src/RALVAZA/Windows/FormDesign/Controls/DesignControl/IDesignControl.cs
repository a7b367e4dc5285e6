using System.Windows.Forms;
using System.Xml;

namespace RALVAZA.Windows.FormDesign.Controls.DesignControl
{
    /// <summary>
    /// 表单设计器中可设计控件的接口：包装一个运行控件，提供属性编辑与 XML 存取
    /// </summary>
    public interface IDesignControl
    {
        #region 属性
        /// <summary>
        /// 嵌套的主体控件
        /// </summary>
        Control ControlSite { get; }
        /// <summary>
        /// 控件标识
        /// </summary>
        string ID { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        string Text { get; set; }
        string ToolTip { get; set; }
        /// <summary>
        /// B/S 端宽度与高度
        /// </summary>
        string BSWidth { get; set; }
        string BSHeight { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 把控件设计信息写入 XML 节点(TopNode 为 null 时新建)
        /// </summary>
        void SaveXmlNode(XmlDocument doc, ref XmlNode TopNode);
        /// <summary>
        /// 从 XML 节点读出控件设计信息
        /// </summary>
        void ReadInfoForXmlNode(XmlNode Node);
        /// <summary>
        /// 生成代码时的字段声明
        /// </summary>
        string GetTypeDeclare(string strSpace);
        #endregion
    }
}
