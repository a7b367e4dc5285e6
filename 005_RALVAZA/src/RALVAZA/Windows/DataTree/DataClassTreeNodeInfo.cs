/*
 * Describes one node type of a data-driven tree: which table and key columns feed it, how its
 * label, sort and filter are built, when and how deeply its children are filled, and how it looks
 * and is permission-checked. Nodes nest through ChildInfo, so one root object holds the whole tree
 * layout, and Clone copies it through a serialization helper. The Category, DisplayName,
 * Description and Browsable attributes shape how a PropertyGrid lists or hides each member.
 * Setters store the value with no event or validation; where a setter compares first, the
 * comparison changes nothing, since an equal value would be stored anyway.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RALVAZA.Windows.Module.ClassTree.Functions;
using System.Windows.Forms;
using RALVAZA.Base.Tools;
using RALVAZA.Windows;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// Marked serializable so Clone, which hands this object to a serialization helper, can process
    /// it.
    /// </summary>
    [Serializable]
    public class DataClassTreeNodeInfo
    {
        public DataClassTreeNodeInfo()
        {
        }
        /// <summary>
        /// Use this to get a separate node with its children; assigning the object or its ChildInfo
        /// list to another node only shares references.
        /// </summary>
        public DataClassTreeNodeInfo Clone() 
        {
            SerializableClassTools<DataClassTreeNodeInfo> ct = new SerializableClassTools<DataClassTreeNodeInfo>();
            return ct.Clone(this);
        }
        private int _TreeID;
        [Category("节点基本信息")]
        [Description("节点ID")]
        [DisplayName("节点ID")]
        public int ID
        {
            set
            {
                if (_TreeID != value)
                    _TreeID = value;
            }
            get { return _TreeID; }
        }


        /// <summary>
        /// Zero is the default; nothing here checks that a positive depth matches how far the node
        /// sits in the ChildInfo nesting.
        /// </summary>
        private int _ClassDeep = 0;
        [Category("节点基本信息")]
        [Description("节点深度，如果非分类表，设为0")]
        [DisplayName("节点深度")]
        public int ClassDeep
        {
            set
            {
                if (_ClassDeep != value)
                    _ClassDeep = value;
            }
            get { return _ClassDeep; }
        }

        private int _BizNavID = 0;
        /// <summary>
        /// Hidden from the property grid, so only code sets it; it starts at 0.
        /// </summary>
        [Browsable(false)]
        [DisplayName("导航ID")]
        [Description("导航ID")]
        [Category("节点基本信息")]
        public int BizNavID
        {
            set
            {
                if (_BizNavID != value)
                    _BizNavID = value;
            }
            get { return _BizNavID; }
        }

        /// <summary>
        /// With no initializer, this starts at the enum's zero value.
        /// </summary>
        private TreeNodeType _TreeTypeID;
        [Category("节点基本信息")]
        [Description("节点类别")]
        [DisplayName("节点类别")]
        public TreeNodeType TypeID
        {
            set
            {
                if (_TreeTypeID != value)
                    _TreeTypeID = value;
            }
            get { return _TreeTypeID; }
        }

        private string _TreeName = "";
        [Category("节点基本信息")]
        [Description("表名")]
        [DisplayName("表名")]
        public string TableName
        {
            set
            {
                if (_TreeName != value)
                    _TreeName = value;
            }
            get { return _TreeName; }
        }
        /// <summary>
        /// PrimaryKey and ForeignKey default to empty strings rather than null, so callers can
        /// concatenate them without null checks but must test for empty to know whether a key was
        /// configured.
        /// </summary>
        private string _PrimaryKey = "";
        [Category("节点基本信息")]
        [DisplayName("主键名称")]
        [Description("主键名称")]
        public string PrimaryKey 
        {
            get { return _PrimaryKey; }
            set { _PrimaryKey = value; }
        }
        private string _ForeignKey = "";
        /// <summary>
        /// 外键，用于做子级的过滤主键
        /// </summary>
        [Category("节点基本信息")]
        [DisplayName("外键名称")]
        [Description("外键名称")]
        public string ForeignKey
        {
            get { return _ForeignKey; }
            set {_ForeignKey= value ; }
        }
        /// <summary>
        /// Names the column whose value becomes the node text, while Lable holds fixed text; both
        /// are stored independently and nothing here chooses between them.
        /// </summary>
        private string _LableNameField="";
        /// <summary>
        /// 显示为节点名称的字段名
        /// </summary>
        [DisplayName("显示为节点名称的字段名")]
        [Category("节点基本信息")]
        [Description("显示为节点名称的字段名")]
        public string LableNameField 
        {
            get { return _LableNameField; }
            set { _LableNameField = value; }
        }
        
        /// <summary>
        /// Starts with non-empty default text, so a node has a label even when nothing was
        /// configured.
        /// </summary>
        private string _TreeLable = "名称";
        [Description("标签名(显示名),直接显示在节点的名称")]
        [DisplayName("标签名(显示名)")]
        [Category("节点基本信息")]
        public string Lable
        {
            set
            {
                if (_TreeLable != value)
                    _TreeLable = value;
            }
            get { return _TreeLable; }
        }
        private string _Memo ="";
        [Description("说明")]
        [DisplayName("说明")]
        [Category("节点基本信息")]
        public string Memo
        {
            set
            {
                if (_Memo != value)
                    _Memo = value;
            }
            get { return _Memo; }
        }

        private int _OrderNr = 0;
        [Description("排序号")]
        [DisplayName("排序号")]
        [Category("节点基本信息")]
        public int OrderNr
        {
            set
            {
                if (_OrderNr != value)
                    _OrderNr = value;
            }
            get { return _OrderNr; }
        }
 
 
        /// <summary>
        /// Combines two choices, filling at load or on click and filling the next level only or
        /// every level below; the four members cover each pairing.
        /// </summary>
        public enum FillType
        {
            /// <summary>
            /// 程序装载时填充下级
            /// </summary>
            OnLoadFillNextNode,
            /// <summary>
            /// 程序装载时填充所有结点
            /// </summary>
            OnLoadFillAllNode,
            /// <summary>
            /// 鼠标点击时填充下级结点
            /// </summary>
            OnClickFillNextNode,
            /// <summary>
            /// 鼠标点击时填充所有结点
            /// </summary>
            OnClickFillAllNode
        };

        /// <summary>
        /// By default one level is filled at load.
        /// </summary>
        FillType _FillType = FillType.OnLoadFillNextNode;
        /// <summary>
        /// 指定树的填充方式
        /// </summary>
        [Description("指定树的填充方式")]
        [DisplayName("填充方式")]
        [Category("树的填充方式")]
        public FillType TreeFillType
        {
            get { return _FillType; }
            set { _FillType = value; }
        }
        /// <summary>
        /// IsSort and SortField are separate; a SortField string is kept even when IsSort is false,
        /// and nothing here validates its a./b. prefix form.
        /// </summary>
        private bool _IsSort= false ;
        /// <summary>
        /// 是否排序
        /// </summary>
        [Category("显示样式")]
        [Description("是否排序")]
        public bool IsSort 
        {
            get { return _IsSort; }
            set { _IsSort = value; }
        }

        string _SortField = "";
        [DisplayName("排序字段")]
        [Category("显示样式")]
        [Description("排序字段，必须是可以排序时且排序字段格式为：a.字段 或b.字段,其中当为本表时为a,外表时为b")]
        public string SortField
        {
            set 
            {
                _SortField =value;
            }
            get 
            {
                return _SortField;
            }
        }

        
        /// <summary>
        /// Stored independently of IsCheckBoxs; nothing here enforces the dependency the
        /// description names, so whatever builds the tree must check both.
        /// </summary>
        private bool _IsCheckChild=false;
        /// <summary>
        /// 是否选中子结点
        /// </summary>
        [Category("显示样式")]
        [Description("是否选中子结点,必须在IsCheckBox有效时才生效")]
        public bool IsCheckChild
        {
            set
            {
                _IsCheckChild = value;
            }
            get
            {
                return _IsCheckChild;
            }
        }

        private bool _IsExpand;
        /// <summary>
        /// 是否默认展开
        /// </summary>
        [Category("显示样式")]
        [Description("打开是否默认展开")]
        public bool IsExpand
        {
            set
            {
                if (_IsExpand != value)
                    _IsExpand = value;
            }
            get
            {
                return _IsExpand;
            }
        }
        string _PopupMenuName = "";
        /// <summary>
        /// 此节点的右键信息
        /// </summary>
        [Category("显示样式")]
        [Description("树结点对应的右键菜单")]
        public string PopupMenuName
        {
            set
            {
                if (_PopupMenuName != value)
                    _PopupMenuName = value;
            }
            get
            {
                return _PopupMenuName;
            }
        }

        /// <summary>
        /// Holds a type name as text; no type lookup happens here, so a wrong name only surfaces in
        /// whatever code resolves it.
        /// </summary>
        private string _TagName = "";
        [Description("对应控制类对象类名(全名，命名空间+类名)")]
        [DisplayName("对应控制类对象类名")]
        [Category("扩展信息")]
        public string TagObjectName
        {
            set
            {
                if (_TagName != value)
                    _TagName = value;
            }
            get
            {
                return _TagName;
            }
        }

        private bool _IsCheckBoxs;
        /// <summary>
        /// 是否显示CheckBox
        /// </summary>
        [Category("显示样式")]
        [Description("是否显示CheckBox")]
        public bool IsCheckBoxs
        {
            set
            {
                if (_IsCheckBoxs != value)
                    _IsCheckBoxs = value;
            }
            get
            {
                return _IsCheckBoxs;
            }
        }

        private string _DataWinName = "";
        [DisplayName("对应数据窗体名称")]
        [Description("对应数据窗体名称")]
        [Category("扩展信息")]
        public string DataWinName 
        {
            set
            {
                _DataWinName = value;
            }
            get
            {
                return _DataWinName;
            }
        }


        /// <summary>
        /// Each entry is itself a full node description, so children can have children of their own
        /// to any depth. The list starts empty, but the setter accepts null, so readers cannot
        /// assume it is non-null after an assignment.
        /// </summary>
        private List<DataClassTreeNodeInfo> _ChildInfo = new List<DataClassTreeNodeInfo>();
        /// <summary>
        /// 子级标签
        /// </summary>
        [DisplayName("子结点信息")]
        [Description("子结点信息")]
        [Category("扩展信息")]
        public List<DataClassTreeNodeInfo> ChildInfo
        {
            set
            {
                if (_ChildInfo != value)
                    _ChildInfo = value;
            }
            get
            {
                return _ChildInfo; ;
            }
        }

        /// <summary>
        /// Starts as a new instance so DataInfo is usable right after construction, unless a caller
        /// later assigns null.
        /// </summary>
        private DataContentInfo _DataInfo = new DataContentInfo();
        [DisplayName("数据内容信息")]
        [Description("数据内容信息,用于设置控件个数等")]
        [Category("扩展信息")]
        public DataContentInfo DataInfo
        {
            set
            {
                if (_DataInfo != value)
                    _DataInfo = value;
            }
            get
            {
                return _DataInfo; ;
            }
        }

        
        /// <summary>
        /// Like DataInfo, starts as a new instance; hidden from the grid, so only code assigns it.
        /// </summary>
        private TreeClassInfo _LevelInfo = new TreeClassInfo();
        /// <summary>
        /// 树中的分布信息
        /// </summary>
        [Browsable(false)]
        [Description("节点的分类信息，自动从数据库中填充，不需要设置")]
        [Category("扩展信息")]
        public TreeClassInfo ClassInfo
        {
            set
            {
                _LevelInfo =value ;
            }
            get
            {
                return _LevelInfo;
            }
        }

        /// <summary>
        /// An index into an image list kept outside this class; with both this and
        /// SelectedImageIndex at their default 0, normal and selected states use the same index.
        /// </summary>
        private int _ImageIndex = 0;
        [Category("显示样式")]
        [Description("图片索引")]
        public int ImageIndex
        {
            get { return _ImageIndex; }
            set { if (_ImageIndex != value)
                _ImageIndex = value; 
            }
        }

        private int _SelectedImageIndex = 0;
        [Category("显示样式")]
        [Description("选中后的图片索引")]
        public int SelectedImageIndex
        {
            get { return _SelectedImageIndex; }
            set
            {
                if (_SelectedImageIndex != value)
                    _SelectedImageIndex = value;
            }
        }

        /// <summary>
        /// With -1 as the default, a node is exempt from permission checks unless a group type is
        /// set; PermID is stored separately and hidden from the grid.
        /// </summary>
        private int _PermType = -1;
        [Description("权限类型，不需要权限认证的选择-1,数值对应的是权限分组类型: BIZNAV= 1//导航,  BIZTYPE=3//业务类型 ,REPORT=4//报表 , FORM= 5//表单,BIZVIEW=6//视图")]
        [DisplayName("权限类型")]
        [Category("扩展信息")]
        public int PermType 
        {
            get { return _PermType; }
            set { _PermType = value; }
        }


        /// <summary>
        /// Stored as given; the a/b aliasing and the no-leading-AND rule concern whatever builds
        /// SQL from it, and nothing here checks the string.
        /// </summary>
        private string _WhereStr = "";
        [Description("Sql过滤条件，不包含where关键字，前后不要出现AND等连接符，本表名称使用a,关联表使用b,形式为:a.Field1=1 AND a.Field2=2 或 a.Field1=b.Field2(其中b指上级树的表)")]
        [DisplayName("过滤条件")]
        [Category("扩展信息")]
        public string WhereStr
        {
            get { return _WhereStr; }
            set { _WhereStr = value; }

        }

        /// <summary>
        /// Starts empty; like ChildInfo, the setter accepts any list, including null.
        /// </summary>
        private List<int> _SynchronizationNavID = new List<int>();
        [Description(" 同步的导航ID")]
        [DisplayName("同步的导航ID")]
        [Category("扩展信息")]
        public List<int> SynchronizationNavID 
        {
            get { return _SynchronizationNavID; }
            set { _SynchronizationNavID = value ; }
        }

        private string _NavigateUrl = "";
        [Description("导航链接地址(web使用),以根目录为相对路径")]
        [DisplayName("导航链接地址")]
        [Category("扩展信息")]
        public string NavigateUrl
        {
            get { return _NavigateUrl; }
            set { _NavigateUrl = value; }

        }

        /// <summary>
        /// Defaults to 0 and is hidden from the grid, so only code sets it; nothing links it to
        /// PermType.
        /// </summary>
        private int _PermID = 0;
        /// <summary>
        /// 权限ID
        /// </summary>
         [Browsable(false)]
        public int PermID
        {
            set
            {
                    _PermID = value;
            }
            get
            {
                return _PermID;
            }
        }


        /// <summary>
        /// 当树存在多层时，树的层数
        /// </summary>
        private int  _CurTreeLevel= 0;
        /// <summary>
        /// Hidden from the grid and starts at 0; it is a plain stored number, not computed from the
        /// ChildInfo nesting.
        /// </summary>
        [Browsable(false)]
        public int CurTreeLevel
        {
            get { return _CurTreeLevel; }
            set { _CurTreeLevel = value; }
        }
      
    }
}
