/*
 * Adapts a WinForms Button to the form designer, exposing its ID, position, size, text, tooltip,
 * BS sizes and a click script as property-grid properties and saving or restoring them in an XML
 * design document. Each setter that accepts its value sets FormClass.IsEditedDesign, marking the
 * design as changed. Position and size setters keep the button inside a TableCell parent.
 * SaveXmlNode writes plain values as children of an Item node but puts the click script into a
 * shared Event section under the document root, and ReadInfoForXmlNode pairs scripts back by ID,
 * so ID is restored first.
 */
using System;
using System.Xml;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using RALVAZA.Windows.FormDesign.Controller;
using RALVAZA.Windows.FormDesign.Module.Editor;
namespace RALVAZA.Windows.FormDesign.Controls.DesignControl
{
    /// <summary>
    /// 按钮控件
    /// </summary>
    public class YuanziButton : IDesignControl
    {
        #region 私有成员
        /// <summary>
        /// All geometry, text and name properties read and write this button directly, so the
        /// constructor must receive a non-null button before any property is used.
        /// </summary>
        private System.Windows.Forms.Button m_button = null;
        /// <summary>
        /// BS sizes and the tooltip live only in these fields; nothing here applies them to the
        /// button, they only travel through SaveXmlNode and ReadInfoForXmlNode.
        /// </summary>
        private string m_strBSWidth = "";
        private string m_strBSHeight = "";
        private string m_strToolTip = "";
        //事件处理定义
        private EventScriptText m_EventScriptText = null;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public YuanziButton(System.Windows.Forms.Button b)
        {
            m_button = b;
        }
        #region IDesignControl 接口属性定义区
        //嵌套的主体控件
        [Browsable(false)]
        public Control ControlSite
        {
            // Hands the wrapped button itself to the designer; Browsable(false) keeps it out of
            // the property grid.
            get { return m_button; }
        }
        //控件属性定义区
        /// <summary>
        /// 控件标识
        /// </summary>
        [Category("基本属性")]
        [Description("控件标识")]
        public string ID
        {
            get { return m_button.Name; }
            set
            {
                // Checks run in order: blank after trimming, the reserved name DesignForm, then a
                // name clash among the top form's controls; any failure shows a warning and
                // returns with the name unchanged.
                if (value.Trim() == "")
                {
                    MessageBox.Show(null, "ID不能为空！", "表单设计器", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (value.Trim() == "DesignForm")
                {
                    MessageBox.Show(null, "ID不能设置为：DesignForm！", "表单设计器", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (FormClass.TestNameSame(FormClass.TopFormCtrl, m_button, value.Trim()) == true)
                {
                    MessageBox.Show(null, "当前表单中已经存在同名的控件，请重新命名当前控件！", "表单设计器", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // FormClass is told the old and new names while m_button.Name still holds the old
                // one, and the click script takes the new name too, because saving and loading
                // pair scripts with the control by this name.
                FormClass.ChangeCurrentControlName(m_button.Name, value);
                //修改关联事件名
                if (m_EventScriptText != null)
                    m_EventScriptText.Name = value;
                m_button.Name = value;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 左边位置
        /// </summary>
        [Category("基本属性")]
        [Description("左边位置")]
        public int Left
        {
            get { return m_button.Left; }
            set
            {
                // A negative value is ignored without a message, leaving the button in place.
                if (value < 0)
                    return;
                //判断是否父控件是tableCell控件
                if (m_button.Parent is NewControl.TableCell)
                {
                    //移动后如果超出了父控件宽度，就设置为 父控件width - 自身width - 1
                    if ((value + m_button.Width) >= (m_button.Parent.Width))
                        value = (m_button.Parent.Width - m_button.Width - 1);
                }
                // Value may already be clamped: in a TableCell 100 wide, a 30-wide button asked
                // for Left 80 has 80 + 30 >= 100, so Left becomes 100 - 30 - 1 = 69, keeping its
                // right edge one pixel inside.
                m_button.Left = value;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 顶边位置
        /// </summary>
        [Category("基本属性")]
        [Description("顶点位置")]
        public int Top
        {
            get { return m_button.Top; }
            set
            {
                if (value < 0)
                    return;
                //判断是否父控件是tableCell控件
                if (m_button.Parent is NewControl.TableCell)
                {
                    //移动后如果超出了父控件高度，就设置为 父控件Height - 自身Height - 1
                    if ((value + m_button.Height) >= (m_button.Parent.Height))
                        value = (m_button.Parent.Height - m_button.Height - 1);
                }
                // Same vertical clamp: in a cell 50 high, a 20-high button asked for Top 40 gets
                // 50 - 20 - 1 = 29.
                m_button.Top = value;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        [Category("基本属性")]
        [Description("宽度")]
        public int Width
        {
            get { return m_button.Width; }
            set
            {
                if (value < 0)
                    return;
                // Inside a TableCell the width is capped at the cell width minus 2, then the
                // button is shifted left if its right edge would reach the cell edge; cell 100,
                // Left 60, width 50 gives Left 100 - 50 - 1 = 49, and a width of 150 is first cut
                // to 98.
                int tmpWidth = value;
                if (m_button.Parent is NewControl.TableCell)
                {
                    if (tmpWidth >= m_button.Parent.Width)
                        tmpWidth = m_button.Parent.Width - 2;
                    if ((tmpWidth + m_button.Left) >= (m_button.Parent.Width))
                        m_button.Left = (m_button.Parent.Width - tmpWidth - 1);
                }
                m_button.Width = tmpWidth;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 高度
        /// </summary>
        [Category("基本属性")]
        [Description("高度")]
        public int Height
        {
            get { return m_button.Height; }
            set
            {
                if (value < 0)
                    return;
                // Mirrors Width: height is capped at the cell height minus 2 and Top is moved up
                // when the bottom edge would reach the cell edge.
                int tmpHeight = value;
                if (m_button.Parent is NewControl.TableCell)
                {
                    if (tmpHeight >= m_button.Parent.Height)
                        tmpHeight = m_button.Parent.Height - 2;
                    if ((tmpHeight + m_button.Top) >= (m_button.Parent.Height))
                        m_button.Top = (m_button.Parent.Height - tmpHeight - 1);
                }
                m_button.Height = tmpHeight;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 按钮文本
        /// </summary>
        [Category("基本属性")]
        [Description("文本")]
        public string Text
        {
            get { return m_button.Text; }
            set
            {
                m_button.Text = value;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// 鼠标悬停在控件上时显示的工具提示
        /// </summary>
        [Category("基本属性")]
        [Description("鼠标悬停在控件上时显示的工具提示")]
        public string ToolTip
        {
            get { return m_strToolTip; }
            set
            {
                m_strToolTip = value;
                FormClass.IsEditedDesign = true;
            }
        }

        /// <summary>
        /// BS宽度
        /// </summary>
        [Category("BS属性")]
        [Description("BS宽度")]
        public string BSWidth
        {
            get { return m_strBSWidth; }
            set
            {
                m_strBSWidth = value;
                FormClass.IsEditedDesign = true;
            }
        }
        
        /// <summary>
        /// BS高度
        /// </summary>
        [Category("BS属性")]
        [Description("BS高度")]
        public string BSHeight
        {
            get { return m_strBSHeight; }
            set
            {
                m_strBSHeight = value;
                FormClass.IsEditedDesign = true;
            }
        }

        //事件处理定义区

        /// <summary>
        /// 单击事件处理方法
        /// </summary>
        [Category("事件")]
        [Description("单击事件：单击控件时产生的动作")]
        [Editor(typeof(UIFormScriptEditor), typeof(UITypeEditor))]
        public EventScriptText OnClick
        {
            get
            {
                // The holder is created lazily with event id 1 and the button's current name, so
                // merely reading the property, as the grid does, creates it; SaveXmlNode still
                // writes nothing until its script text is non-blank.
                if (m_EventScriptText == null)
                {
                    m_EventScriptText = new EventScriptText(1);
                    m_EventScriptText.Name = m_button.Name;
                    m_EventScriptText.Description = "单击事件";
                }
                return m_EventScriptText;
            }
            set
            {
                // The given holder is stored as is; unlike the getter, this does not copy the
                // button name into it.
                m_EventScriptText = value;
                FormClass.IsEditedDesign = true;
            }
        }

        #endregion


        #region IDesignControl 接口方法定义区
        public void SaveXmlNode(System.Xml.XmlDocument doc, ref System.Xml.XmlNode TopNode)
        {
            System.Xml.XmlNode colNode;
            System.Xml.XmlAttribute xa;
            // TopNode is passed by ref: when null, a new Item element named Button is created and
            // handed back, and the caller must attach it to the document; an existing node is
            // updated in place.
            if (TopNode == null)
            {
                TopNode = doc.CreateElement("Item");
                xa = doc.CreateAttribute("Name");
                xa.InnerText = "Button";
                TopNode.Attributes.Append(xa);
            }
            if (TopNode.Attributes.GetNamedItem("ID") == null)
            {
                xa = doc.CreateAttribute("ID");
                TopNode.Attributes.Append(xa);
            }
            TopNode.Attributes.GetNamedItem("ID").InnerText = ID;

            // Each value uses get-or-create, so saving again into the same node overwrites the
            // children instead of adding duplicates.
            if (TopNode["Left"] == null)
            {
                colNode = doc.CreateElement("Left");
                TopNode.AppendChild(colNode);
            }
            TopNode["Left"].InnerText = Left.ToString();

            if (TopNode["Top"] == null)
            {
                colNode = doc.CreateElement("Top");
                TopNode.AppendChild(colNode);
            }
            TopNode["Top"].InnerText = Top.ToString();

            if (TopNode["Width"] == null)
            {
                colNode = doc.CreateElement("Width");
                TopNode.AppendChild(colNode);
            }
            TopNode["Width"].InnerText = Width.ToString();

            if (TopNode["Height"] == null)
            {
                colNode = doc.CreateElement("Height");
                colNode.InnerText = Height.ToString();
                TopNode.AppendChild(colNode);
            }
            TopNode["Height"].InnerText = Height.ToString();

            if (TopNode["Text"] == null)
            {
                colNode = doc.CreateElement("Text");
                TopNode.AppendChild(colNode);
            }
            TopNode["Text"].InnerText = Text;

            if (TopNode["ToolTip"] == null)
            {
                colNode = doc.CreateElement("ToolTip");
                TopNode.AppendChild(colNode);
            }
            TopNode["ToolTip"].InnerText = ToolTip;

            //B/S属性
            if (TopNode["BSWidth"] == null)
            {
                colNode = doc.CreateElement("BSWidth");
                TopNode.AppendChild(colNode);
            }
            // BS values come straight from the fields, which is what their properties return
            // anyway.
            TopNode["BSWidth"].InnerText = m_strBSWidth;
            if (TopNode["BSHeight"] == null)
            {
                colNode = doc.CreateElement("BSHeight");
                TopNode.AppendChild(colNode);
            }
            TopNode["BSHeight"].InnerText = m_strBSHeight;

            //事件处理
            XmlElement EventElement;
            XmlCDataSection cds;
            // The script is saved only when a holder exists with non-blank text; it goes into an
            // Event element under the document root, created on first use and shared by all
            // controls, and is tied back by a Name attribute equal to ID. doc.DocumentElement must
            // already exist.
            if ((m_EventScriptText != null) && (m_EventScriptText.ScriptText.Trim() != ""))
            {
                if (doc.DocumentElement["Event"] == null)
                    doc.DocumentElement.AppendChild(doc.CreateElement("Event"));
                EventElement = doc.CreateElement("Item");
                EventElement.SetAttribute("Name", ID);
                EventElement.SetAttribute("EventID", m_EventScriptText.EventID.ToString());
                EventElement.SetAttribute("Description", m_EventScriptText.Description);
                EventElement.SetAttribute("ControlList", m_EventScriptText.ControlList);

                //创建一个CData节点，把值放进去，这样在xml文本里脚本的文本就不会出现转义的字符了。便于读取脚本
                cds = doc.CreateCDataSection(m_EventScriptText.ScriptText);
                EventElement.AppendChild(cds);
                doc.DocumentElement["Event"].AppendChild(EventElement);
            }
        }

        public void ReadInfoForXmlNode(System.Xml.XmlNode Node)
        {
            // Only nodes whose Name attribute is Button are read. Values go through the property
            // setters, so ID checks, TableCell clamping and IsEditedDesign all take effect while
            // loading, and int.Parse throws on non-numeric text.
            if (Node.Attributes.GetNamedItem("Name").InnerText != "Button") return;
            if (Node.Attributes.GetNamedItem("ID") != null)
            {
                // ID is set before the event scan below because scripts are matched against it; if
                // the setter rejects the value, matching uses the button's previous name.
                ID = Node.Attributes.GetNamedItem("ID").InnerText;
            }
            if (Node["Left"] != null)
            {
                Left = int.Parse(Node["Left"].InnerText);
            }
            if (Node["Top"] != null)
            {
                Top = int.Parse(Node["Top"].InnerText);
            }
            if (Node["Width"] != null)
            {
                Width = int.Parse(Node["Width"].InnerText);
            }
            if (Node["Height"] != null)
            {
                Height = int.Parse(Node["Height"].InnerText);
            }
            if (Node["Text"] != null)
            {
                Text = Node["Text"].InnerText;
            }
            if (Node["ToolTip"] != null)
            {
                ToolTip = Node["ToolTip"].InnerText;
            }
            //B/S属性
            if (Node["BSWidth"] != null)
            {
                // These two bypass their setters, so they leave IsEditedDesign untouched.
                m_strBSWidth = Node["BSWidth"].InnerText;
            }
            if (Node["BSHeight"] != null)
            {
                m_strBSHeight = Node["BSHeight"].InnerText;
            }

            // Every Item under the root Event section whose Name equals ID fills the one holder,
            // so with several matches the last one's text and attributes win, while the event id
            // comes from whichever match created the holder.
            if (Node.OwnerDocument.DocumentElement["Event"] != null)
            {
                foreach (XmlNode ndItem in Node.OwnerDocument.DocumentElement["Event"].ChildNodes)
                {
                    if (ndItem.Attributes.GetNamedItem("Name").InnerText == ID)
                    {
                        if (m_EventScriptText == null)
                            m_EventScriptText = new EventScriptText(int.Parse(ndItem.Attributes.GetNamedItem("EventID").InnerText));
                        m_EventScriptText.Name = ID;
                        m_EventScriptText.Description = ndItem.Attributes.GetNamedItem("Description").InnerText;
                        m_EventScriptText.ScriptText = ndItem.InnerText;
                        m_EventScriptText.ControlList = ndItem.Attributes.GetNamedItem("ControlList").InnerText;
                    }
                }
            }
        }
        public string GetTypeDeclare(string strSpace)
        {
            // Emits one field declaration line ending in CRLF; with strSpace of four spaces and ID
            // btnOk it yields '    private System.Windows.Forms.Button  btnOk;' including the
            // double space.
            return strSpace + "private System.Windows.Forms.Button  " + ID + ";\r\n"; ;
        }
        #endregion

    }
}
