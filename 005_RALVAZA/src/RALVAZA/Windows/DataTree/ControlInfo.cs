/*
 * Holds the identity, display text, ordering, image and grouping settings of one generic control
 * as a plain property bag. The System.ComponentModel attributes give each property the category,
 * display name and description that a property grid shows. [Serializable] lets the whole object go
 * through binary serialization.
 */
using System;
using System.Windows.Forms;

using RALVAZA.Base;

namespace RALVAZA.Windows.DataTree
{
    /// <summary>
    /// 通用控件属性
    /// </summary>
    [Serializable()]
    public class ControlInfo
    {
        public ControlInfo() { }
        /// <summary>
        /// Starts at 0. The attribute text says this number is tied to permission checks and must
        /// not repeat, but nothing in this class checks uniqueness, so callers have to keep IDs
        /// distinct.
        /// </summary>
        private int _ID;

        /// <summary>
        /// 控件ID(非常重要，需要维护，关系到权限认证）
        /// </summary>
        [System.ComponentModel.Category("基本信息"), System.ComponentModel.DisplayName("控件编号"), System.ComponentModel.Description("控件编号,与权限认证有关，不能重复")]
        public int ID 
        {
            get {return _ID;}

            // The comparison only skips rewriting an equal value. No notification follows a
            // change, so this setter acts like a plain assignment, and the same holds for the
            // other comparing setters below.
            set { if (this._ID != value) { this._ID = value;}}
        }


        /// <summary>
        /// The string fields start as empty strings rather than null. Reading Lable, LableName,
        /// Memo or Message on a new object therefore returns an empty string until a caller assigns
        /// something else.
        /// </summary>
        private string _Lable = "";
        /// <summary>
        /// 标签(显示的名称)
        /// </summary>
        [System.ComponentModel.Description("标签名称，既显示在界面上的名称"), System.ComponentModel.DisplayName("标签名称"), System.ComponentModel.Category("基本信息")]
        public string Lable
        {
            get{return this._Lable;}

            set { if (this._Lable != value) {this._Lable = value;}}

        }
       
        private string _LableName = "";
        /// <summary>
        /// 标签name(控件的名称)
        /// </summary>
        [System.ComponentModel.DisplayName("控件名称(代码)"), System.ComponentModel.Description("控件名称，创建时使用的，不能重复"), System.ComponentModel.Category("基本信息")]
        public string LableName 
        {
            get{return this._LableName;}
            set{if (this._LableName != value) {this._LableName = value;}}
        }

        private string _Memo = "";
        /// <summary>
        /// 备注
        /// </summary>
        [System.ComponentModel.Description("说明,用于手工读取XML时注释用"), System.ComponentModel.DisplayName("其他信息)")]
        public string Memo 
        {
            get{return this._Memo;}

            set { if (this._Memo != value) {this._Memo = value;}}

        }

        /// <summary>
        /// Its description says items are created in ascending order of this number. Every item
        /// defaults to 0, so items that never get a number tie with each other.
        /// </summary>
        private int _OrderNr = 0;
        /// <summary>
        /// 排序号
        /// </summary>
        [System.ComponentModel.Category("基本信息"), System.ComponentModel.Description("排序号,创建时按从小到大排序"), System.ComponentModel.DisplayName("排序号")]
        public int OrderNr 
        {
            get{return this._OrderNr;}

            set{ if(this._OrderNr != value){this._OrderNr = value;}}
        }
      
        /// <summary>
        /// Its description says a non-empty text is shown as a confirmation before the operation
        /// runs. The default is empty.
        /// </summary>
        private string _Message = "";
        /// <summary>
        /// 执行该控件需要提示操作
        /// </summary>
        [System.ComponentModel.DisplayName("提示信息"), System.ComponentModel.Description("操作时的提示信息,如果有操作前会确认是否进行此操作")]
        public string Message 
        {
            get{return this._Message;}

            set{if (this._Message != value) {this._Message = value;}}

        }

        /// <summary>
        /// Unlike the properties above, the image and group setters assign without comparing first,
        /// which gives the same result.
        /// </summary>
        private int _ImgIndex = 0;
        /// <summary>
        /// 图片索引
        /// </summary>
        [System.ComponentModel.DisplayName("图片索引"), System.ComponentModel.Description("图片索引")]
        public int ImageIndex 
        {
            get{return this._ImgIndex;}

            set{this._ImgIndex = value;}
        }

        /// <summary>
        /// Per its description, the name is stored without a file extension.
        /// </summary>
        private string _ImgageName = "";
        /// <summary>
        /// 图片名称
        /// </summary>
        [System.ComponentModel.DisplayName("图片名称"), System.ComponentModel.Description("图片名称,不带后缀")]
        public string ImgageName
        {
            get{return this._ImgageName;}

            set{ this._ImgageName = value;}

        }
      
        
        /// <summary>
        /// Its description says true puts a separator in front of the button. The default is false.
        /// </summary>
        private bool _IsBeginGroup = false;
        /// <summary>
        /// 是否分组（既在按钮前有个分隔符）
        /// </summary>
        [System.ComponentModel.Description("是否分组，既在按钮前有个分隔符"), System.ComponentModel.Category("外观"), System.ComponentModel.DisplayName("是否分组")]
        public bool IsBeginGroup 
        {
            get { return _IsBeginGroup; }
            set{_IsBeginGroup = value;}
        }


    }

   
}
