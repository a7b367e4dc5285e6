/*
 * Builds a run-time form from one Form element of the design XML, creating a control for each Item
 * and copying its name, position, size and text. Buttons are configured by YuanziButton from the
 * same Item. Other kinds come from a fixed list.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using RALVAZA.Windows.FormDesign.Controls.DesignControl;

namespace RALVAZA.Windows.FormDesign.Controls.RunTimeNewControl
{
    /// <summary>
    /// 运行时表单：按表单设计 XML 的一个 &lt;Form&gt; 节点生成控件。
    /// 节点下每个 &lt;Item Name="控件类别" ID="控件名"&gt; 带 Left/Top/Width/Height/Text 子节点；
    /// 录入控件的 ID 为所绑定的字段名
    /// </summary>
    public class FormUserCtrl : UserControl
    {
        public FormUserCtrl()
        {
            // AutoScroll adds scroll bars when created controls lie outside the visible area.
            AutoScroll = true;
        }

        /// <summary>
        /// 按 &lt;Form&gt; 节点生成控件
        /// </summary>
        public void ReadInfoForXmlNode(XmlNode Node)
        {
            SuspendLayout();
            // Earlier controls are removed, so a second call replaces the form rather than adding
            // to it.
            Controls.Clear();
            if (Node["Text"] != null)
                Text = Node["Text"].InnerText;
            // ".//Item" matches Items at any depth, and each one is added directly to this
            // control, so nesting in the XML is not kept.
            foreach (XmlNode item in Node.SelectNodes(".//Item"))
            {
                if (item.Attributes.GetNamedItem("Name") == null)
                    continue;
                Control ctrl = CreateControl(item);
                if (ctrl != null)
                    Controls.Add(ctrl);
            }
            ResumeLayout(false);
        }

        private static Control CreateControl(XmlNode item)
        {
            string strKind = item.Attributes.GetNamedItem("Name").InnerText;
            if (strKind == "Button")
            {
                Button b = new Button();
                new YuanziButton(b).ReadInfoForXmlNode(item);
                return b;
            }
            Control ctrl;
            switch (strKind)
            {
                case "Label": ctrl = new Label(); break;
                case "TextBox": ctrl = new TextBox(); break;
                case "ComboBox": ctrl = new ComboBox(); break;
                case "CheckBox": ctrl = new CheckBox(); break;
                case "DateTimePicker": ctrl = new DateTimePicker(); break;
                case "GroupBox": ctrl = new GroupBox(); break;
                // Unknown kinds return null and are skipped by the caller.
                default: return null;
            }
            if (item.Attributes.GetNamedItem("ID") != null)
                ctrl.Name = item.Attributes.GetNamedItem("ID").InnerText;
            // A missing element keeps the control's default. Non-numeric text makes int.Parse
            // throw, which stops the whole build.
            if (item["Left"] != null) ctrl.Left = int.Parse(item["Left"].InnerText);
            if (item["Top"] != null) ctrl.Top = int.Parse(item["Top"].InnerText);
            if (item["Width"] != null) ctrl.Width = int.Parse(item["Width"].InnerText);
            if (item["Height"] != null) ctrl.Height = int.Parse(item["Height"].InnerText);
            if (item["Text"] != null) ctrl.Text = item["Text"].InnerText;
            return ctrl;
        }
    }
}
