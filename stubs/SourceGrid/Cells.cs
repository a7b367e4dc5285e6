// 代替 SourceGrid 库的单元格类型：SourceGrid.Cells.Cell、Cells.Views.Cell、Cells.Editors.*、Cells.Controllers.*。
// 单元格保存值、显示样式与编辑器；编辑器是一个 WinForms 控件，由 Grid 放到单元格上编辑。
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SourceGrid.Cells
{
    /// <summary>
    /// 表格的一个单元格：没有编辑器时只读（如标题），有编辑器时可编辑
    /// </summary>
    public class Cell
    {
        private object m_Value;
        private Views.Cell m_View = Views.Cell.Default;
        private readonly ArrayList m_Controllers = new ArrayList();

        public Cell() { }
        public Cell(object p_Value) { m_Value = p_Value; }
        public Cell(object p_Value, Type p_Type) : this(p_Value, new Editors.TextBox(p_Type)) { }
        public Cell(object p_Value, Editors.EditorBase p_Editor)
        {
            m_Value = p_Value;
            Editor = p_Editor;
        }

        /// <summary>所在的表格（放进表格后才有）</summary>
        public Grid Grid { get; internal set; }
        /// <summary>在表格中的位置</summary>
        public Position Position { get; internal set; }

        public Editors.EditorBase Editor { get; set; }

        public Views.Cell View
        {
            get { return m_View; }
            set { m_View = value ?? Views.Cell.Default; Invalidate(); }
        }

        /// <summary>值改变时通知各控制器（如 BindProperty 把值写回对象属性）</summary>
        public object Value
        {
            get { return m_Value; }
            set
            {
                if (Equals(m_Value, value))
                    return;
                m_Value = value;
                foreach (Controllers.IController c in m_Controllers)
                    c.OnValueChanged(this, EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>显示的文本：有编辑器时由编辑器格式化</summary>
        public string DisplayText
        {
            get { return Editor != null ? Editor.ValueToDisplayString(m_Value) : Convert.ToString(m_Value); }
        }

        public void AddController(Controllers.IController p_Controller)
        {
            m_Controllers.Add(p_Controller);
        }

        private void Invalidate()
        {
            if (Grid != null)
                Grid.InvalidateCell(Position);
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// 单元格的显示样式，可由多个单元格共用
    /// </summary>
    public class Cell
    {
        public static readonly Cell Default = new Cell();

        public Color BackColor { get; set; } = SystemColors.Window;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public Font Font { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }
}

namespace SourceGrid.Cells.Editors
{
    /// <summary>
    /// 编辑器：提供编辑用的控件，并在值与控件、显示文本之间转换
    /// </summary>
    public abstract class EditorBase
    {
        private Control m_Control;

        protected EditorBase(Type p_ValueType)
        {
            ValueType = p_ValueType;
            EnableEdit = true;
        }

        public Type ValueType { get; set; }
        public bool EnableEdit { get; set; }

        /// <summary>编辑控件（第一次用到时创建）</summary>
        public Control Control
        {
            get { return m_Control ?? (m_Control = CreateControl()); }
        }

        protected abstract Control CreateControl();
        /// <summary>把值放进编辑控件</summary>
        public abstract void SetEditValue(object p_Value);
        /// <summary>从编辑控件取出值，转成 ValueType</summary>
        public abstract object GetEditedValue();

        public virtual string ValueToDisplayString(object p_Value)
        {
            return Convert.ToString(p_Value);
        }

        /// <summary>按 ValueType 转换文本；空文本给 null（值类型给默认值）</summary>
        protected object ConvertText(string p_Text)
        {
            if (ValueType == null || ValueType == typeof(string) || ValueType == typeof(object))
                return p_Text;
            if (string.IsNullOrEmpty(p_Text))
                return ValueType.IsValueType ? Activator.CreateInstance(ValueType) : null;
            return TypeDescriptor.GetConverter(ValueType).ConvertFromString(p_Text);
        }
    }

    /// <summary>文本框编辑器</summary>
    public class TextBox : EditorBase
    {
        public TextBox(Type p_Type) : base(p_Type) { }

        protected override Control CreateControl()
        {
            return new System.Windows.Forms.TextBox { BorderStyle = BorderStyle.None };
        }
        public override void SetEditValue(object p_Value)
        {
            Control.Text = Convert.ToString(p_Value);
        }
        public override object GetEditedValue()
        {
            return ConvertText(Control.Text);
        }
    }

    /// <summary>日期编辑器；Control.CustomFormat（Format 为 Custom 时）也用于显示</summary>
    public class DateTimePicker : EditorBase
    {
        public DateTimePicker() : base(typeof(DateTime)) { }

        public new System.Windows.Forms.DateTimePicker Control
        {
            get { return (System.Windows.Forms.DateTimePicker)base.Control; }
        }

        protected override Control CreateControl()
        {
            return new System.Windows.Forms.DateTimePicker();
        }
        public override void SetEditValue(object p_Value)
        {
            DateTime d = p_Value is DateTime ? (DateTime)p_Value : DateTime.Today;
            if (d < Control.MinDate || d > Control.MaxDate)
                d = DateTime.Today;
            Control.Value = d;
        }
        public override object GetEditedValue()
        {
            return Control.Value;
        }
        public override string ValueToDisplayString(object p_Value)
        {
            if (!(p_Value is DateTime))
                return Convert.ToString(p_Value);
            DateTime d = (DateTime)p_Value;
            switch (Control.Format)
            {
                case DateTimePickerFormat.Custom: return d.ToString(Control.CustomFormat);
                case DateTimePickerFormat.Long: return d.ToLongDateString();
                case DateTimePickerFormat.Time: return d.ToLongTimeString();
                default: return d.ToShortDateString();
            }
        }
    }

    /// <summary>下拉列表编辑器；StandardValuesExclusive 时只能从列表中选</summary>
    public class ComboBox : EditorBase
    {
        public ComboBox(Type p_Type) : this(p_Type, null, false) { }
        public ComboBox(Type p_Type, ICollection p_StandardValues, bool p_StandardValuesExclusive) : base(p_Type)
        {
            StandardValues = p_StandardValues;
            StandardValuesExclusive = p_StandardValuesExclusive;
        }

        public ICollection StandardValues { get; set; }
        public bool StandardValuesExclusive { get; set; }

        public new System.Windows.Forms.ComboBox Control
        {
            get { return (System.Windows.Forms.ComboBox)base.Control; }
        }

        protected override Control CreateControl()
        {
            return new System.Windows.Forms.ComboBox();
        }
        public override void SetEditValue(object p_Value)
        {
            System.Windows.Forms.ComboBox cbo = Control;
            cbo.DropDownStyle = StandardValuesExclusive ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            cbo.Items.Clear();
            if (StandardValues != null)
                foreach (object o in StandardValues)
                    cbo.Items.Add(o);
            int i = p_Value == null ? -1 : cbo.Items.IndexOf(p_Value);
            cbo.SelectedIndex = i;
            if (i < 0 && !StandardValuesExclusive)
                cbo.Text = Convert.ToString(p_Value);
        }
        public override object GetEditedValue()
        {
            System.Windows.Forms.ComboBox cbo = Control;
            if (cbo.SelectedIndex >= 0)
                return cbo.SelectedItem;
            if (StandardValuesExclusive)
                return null;
            // 输入的文本与列表中某项的显示文本相同时取该项
            foreach (object o in cbo.Items)
                if (Convert.ToString(o) == cbo.Text)
                    return o;
            return ConvertText(cbo.Text);
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>单元格事件的接收者</summary>
    public interface IController
    {
        void OnValueChanged(Cell sender, EventArgs e);
    }

    /// <summary>把单元格的值写回某个对象的属性</summary>
    public class BindProperty : IController
    {
        private readonly PropertyInfo m_Property;
        private readonly object m_Instance;

        public BindProperty(PropertyInfo p_Property, object p_Instance)
        {
            m_Property = p_Property;
            m_Instance = p_Instance;
        }

        public void OnValueChanged(Cell sender, EventArgs e)
        {
            m_Property.SetValue(m_Instance, sender.Value, null);
        }
    }
}
