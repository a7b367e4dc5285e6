// 代替 Microsoft.Data.ConnectionUI 库的 DataConnectionDialog、DataSource、DataProvider：
// 一个小对话框，从加入的数据源中选一个，填写它的连接属性，给出连接字符串。
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Data.ConnectionUI
{
    /// <summary>
    /// 数据提供程序（连接字符串的写法由它决定）
    /// </summary>
    public class DataProvider
    {
        public static readonly DataProvider SqlDataProvider = new DataProvider("System.Data.SqlClient", ".NET Framework Data Provider for SQL Server");
        public static readonly DataProvider OleDBDataProvider = new DataProvider("System.Data.OleDb", ".NET Framework Data Provider for OLE DB");
        public static readonly DataProvider OdbcDataProvider = new DataProvider("System.Data.Odbc", ".NET Framework Data Provider for ODBC");

        private DataProvider(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    /// <summary>
    /// 数据源：名称、可用的提供程序，以及对话框里要填写的连接属性
    /// </summary>
    public class DataSource
    {
        public static readonly DataSource SqlDataSource = new DataSource("MicrosoftSqlServer", "Microsoft SQL Server",
            DataProvider.SqlDataProvider, "", new[] { new Field("服务器名", "Data Source"), new Field("数据库名", "Initial Catalog"), new Field("用户名", "User ID"), new Field("密码", "Password", true) });
        public static readonly DataSource AccessDataSource = new DataSource("MicrosoftAccess", "Microsoft Access 数据库文件",
            DataProvider.OleDBDataProvider, "Microsoft.Jet.OLEDB.4.0", new[] { new Field("数据库文件名", "Data Source", false, true), new Field("用户名", "User ID"), new Field("密码", "Jet OLEDB:Database Password", true) });
        public static readonly DataSource OdbcDataSource = new DataSource("MicrosoftOdbcDsn", "Microsoft ODBC 数据源",
            DataProvider.OdbcDataProvider, "", new[] { new Field("数据源名(DSN)", "Dsn"), new Field("用户名", "Uid"), new Field("密码", "Pwd", true) });

        internal readonly string OleDbProvider;
        internal readonly Field[] Fields;

        private DataSource(string name, string displayName, DataProvider provider, string oleDbProvider, Field[] fields)
        {
            Name = name;
            DisplayName = displayName;
            DefaultProvider = provider;
            OleDbProvider = oleDbProvider;
            Fields = fields;
        }

        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        /// <summary>
        /// Each source here has exactly one provider and no Providers list; the library's data
        /// sources can list several providers, such as SQL Server through both SqlClient and OLE
        /// DB.
        /// </summary>
        public DataProvider DefaultProvider { get; private set; }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>由填写的属性值组成连接字符串；SQL Server 没填用户名时用 Windows 身份验证</summary>
        internal string BuildConnectionString(string[] values)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            if (OleDbProvider != "")
                b["Provider"] = OleDbProvider;
            for (int i = 0; i < Fields.Length; i++)
                if (!string.IsNullOrEmpty(values[i]))
                    b[Fields[i].Key] = values[i];
            if (this == SqlDataSource && string.IsNullOrEmpty(values[2]))
                b["Integrated Security"] = "True";
            return b.ConnectionString;
        }

        internal class Field
        {
            public readonly string Caption, Key;
            public readonly bool Password, File;

            public Field(string caption, string key, bool password = false, bool file = false)
            {
                Caption = caption;
                Key = key;
                Password = password;
                File = file;
            }
        }
    }

    /// <summary>
    /// 数据连接对话框：DataSources 中加入可选的数据源，Show 之后由 ConnectionString 取得连接字符串
    /// </summary>
    public class DataConnectionDialog : Form
    {
        private readonly List<DataSource> m_DataSources = new List<DataSource>();
        private readonly Dictionary<DataSource, string[]> m_Values = new Dictionary<DataSource, string[]>();
        private readonly ComboBox m_cboSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly TableLayoutPanel m_pnlFields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(0, 8, 0, 0) };
        private readonly List<TextBox> m_txtFields = new List<TextBox>();
        private DataSource m_SelectedDataSource;
        private DataProvider m_SelectedDataProvider;

        public DataConnectionDialog()
        {
            Text = "连接属性";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 200);
            Padding = new Padding(10);
            m_pnlFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            m_pnlFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            m_pnlFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // Only OK and Cancel are offered, so this dialog cannot test a connection or edit
            // further properties, unlike the library's dialog with its Test Connection and
            // Advanced buttons.
            Button btnOK = new Button { Text = "确定", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Label lblSource = new Label { Text = "数据源:", Dock = DockStyle.Top, Height = 18 };
            Controls.Add(m_pnlFields);
            Controls.Add(m_cboSource);
            Controls.Add(lblSource);
            Controls.Add(pnlButtons);
            m_cboSource.SelectedIndexChanged += (s, e) => SelectedDataSource = (DataSource)m_cboSource.SelectedItem;
        }

        /// <summary>可选的数据源</summary>
        public ICollection<DataSource> DataSources
        {
            get { return m_DataSources; }
        }

        /// <summary>选中的数据源；改选后提供程序换成该数据源的默认提供程序</summary>
        public DataSource SelectedDataSource
        {
            get { return m_SelectedDataSource; }
            set
            {
                if (m_SelectedDataSource == value)
                    return;
                SaveValues();
                m_SelectedDataSource = value;
                m_SelectedDataProvider = value == null ? null : value.DefaultProvider;
                if (m_cboSource.SelectedItem != value && m_cboSource.Items.Contains(value))
                    m_cboSource.SelectedItem = value;
                ShowFields();
            }
        }

        public DataProvider SelectedDataProvider
        {
            get { return m_SelectedDataProvider; }
            // The provider set here is stored but never used, because ConnectionString is built
            // only from the data source's own fields; in the library the selected provider decides
            // which connection properties apply.
            set { m_SelectedDataProvider = value; }
        }

        /// <summary>按选中的数据源与填写的属性组成的连接字符串</summary>
        public string ConnectionString
        {
            // Read-only in this stub, whereas the library's ConnectionString can also be set to
            // fill the dialog from an existing string.
            get
            {
                if (m_SelectedDataSource == null)
                    return "";
                SaveValues();
                return m_SelectedDataSource.BuildConnectionString(m_Values[m_SelectedDataSource]);
            }
        }

        /// <summary>以模式对话框显示</summary>
        public static DialogResult Show(DataConnectionDialog dialog)
        {
            dialog.m_cboSource.Items.Clear();
            foreach (DataSource ds in dialog.m_DataSources)
                dialog.m_cboSource.Items.Add(ds);
            if (dialog.m_SelectedDataSource == null && dialog.m_DataSources.Count > 0)
                dialog.SelectedDataSource = dialog.m_DataSources[0];
            else
                dialog.m_cboSource.SelectedItem = dialog.m_SelectedDataSource;
            return dialog.ShowDialog();
        }

        /// <summary>记下当前数据源已填写的属性值</summary>
        private void SaveValues()
        {
            if (m_SelectedDataSource == null || m_txtFields.Count == 0)
                return;
            m_Values[m_SelectedDataSource] = m_txtFields.ConvertAll(t => t.Text).ToArray();
        }

        /// <summary>为当前数据源排出属性输入框</summary>
        private void ShowFields()
        {
            m_pnlFields.Controls.Clear();
            m_txtFields.Clear();
            DataSource ds = m_SelectedDataSource;
            if (ds == null)
                return;
            string[] values;
            if (!m_Values.TryGetValue(ds, out values))
                m_Values[ds] = values = new string[ds.Fields.Length];
            for (int i = 0; i < ds.Fields.Length; i++)
            {
                DataSource.Field f = ds.Fields[i];
                TextBox txt = new TextBox { Text = values[i] ?? "", Dock = DockStyle.Fill, UseSystemPasswordChar = f.Password };
                m_txtFields.Add(txt);
                m_pnlFields.Controls.Add(new Label { Text = f.Caption + ":", AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                m_pnlFields.Controls.Add(txt, 1, i);
                if (f.File)
                {
                    Button btn = new Button { Text = "浏览...", AutoSize = true };
                    btn.Click += (s, e) =>
                    {
                        using (OpenFileDialog dlg = new OpenFileDialog { Filter = "Access 数据库文件(*.mdb)|*.mdb|所有文件(*.*)|*.*" })
                            if (dlg.ShowDialog(this) == DialogResult.OK)
                                txt.Text = dlg.FileName;
                    };
                    m_pnlFields.Controls.Add(btn, 2, i);
                }
            }
        }
    }
}
