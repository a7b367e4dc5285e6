/*
 * A serializable record of eight values: an integer key, a view ID, a numeric type code, and five
 * strings (name, URL, XML text, GUID and group). Each value sits in a private field behind a plain
 * get/set property that stores and returns it unchanged, with no validation.
 */
using System;

namespace RALVAZA.Base.Entity
{
    /// <summary>
    /// The attribute lets binary formatters copy all eight private fields below.
    /// </summary>
    [Serializable]
    public class Form
    {
        /// <summary>
        /// Integers start at 0 and strings at null until set, so an unset key cannot be told apart
        /// from a key that is really 0.
        /// </summary>
        private int m_iFormID;
        private string m_strFormName;
        private int m_iViewID;
        /// <summary>
        /// Held as a bare integer; nothing in this class maps the number to the categories named in
        /// the property's summary.
        /// </summary>
        private int m_iFormType;
        private string m_strFormUrl;
        private string m_strFormXML;
        /// <summary>
        /// Kept as a plain string, so the property neither checks nor normalizes the GUID format.
        /// </summary>
        private string m_strFormGUID;
        private string m_strGroupName;

        /// <summary>
        /// 表单WinForm对象的ID
        /// 用于做性能超高的主键索引
        /// </summary>
        public int FormID
        {
            set { this.m_iFormID = value ; }
            get { return this.m_iFormID;  }
        }

        /// <summary>
        /// 表单WinForm的名称
        /// </summary>
        public string FormName
        {
            set { this.m_strFormName = value ; }
            get { return this.m_strFormName;  }
        }

        /// <summary>
        /// 当前窗体所在的视图ID
        /// </summary>
        public int ViewID
        {
            set { this.m_iViewID = value ; }
            get { return this.m_iViewID;  }
        }

        /// <summary>
        /// 表单的操作类型如：档案管理类、信息录入类、业务办理类、分析统计类等
        /// </summary>
        public int FormType
        {
            set { this.m_iFormType = value ; }
            get { return this.m_iFormType;  }
        }

        /// <summary>
        /// 菜单直接链接到的Url(暂时无用，只要是编写菜单的方式是直连Winform实例对象)
        /// </summary>
        public string FormUrl
        {
            set { this.m_strFormUrl = value ; }
            get { return this.m_strFormUrl;  }
        }

        /// <summary>
        /// 兼容升级性、向下兼容而设置(暂时无用)
        /// </summary>
        public string FormXML
        {
            set { this.m_strFormXML = value ; }
            get { return this.m_strFormXML;  }
        }

        /// <summary>
        /// 表单winform对象的唯一GUID,该GUID将在导航菜单的Page属性使用
        /// 恩，在菜单执行BeginForm时将通过反射获得
        /// </summary>
        public string FormGUID
        {
            set { this.m_strFormGUID = value ; }
            get { return this.m_strFormGUID;  }
        }

        /// <summary>
        /// WinForm的内存中的分组定义(无用)
        /// </summary>
        public string GroupName
        {
            set { this.m_strGroupName = value ; }
            get { return this.m_strGroupName;  }
        }
    }
}
