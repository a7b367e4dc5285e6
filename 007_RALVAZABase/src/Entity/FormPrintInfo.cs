/*
 * Carries, as plain get/set properties with no checks, the client-side values a form print or
 * export needs, from session and form identifiers to file paths and extra replacement fields. It
 * is marked Serializable, so binary serialization works only if everything assigned to it, the
 * Hashtable's keys and values included, is serializable too.
 */
namespace RALVAZA.Base.Entity
{
	
	using System;
    using System.Collections;
	/// <summary>
	/// 用于给空间打印保存提供客户端数据
	/// </summary>
	[Serializable()]
    public class FormPrintInfo
    {
        private string m_strSessionGUID;
        /// <summary>
        /// 所有表单RTF模板输出图纸时共用的PackID
        /// 当前客户端会话标识
        /// </summary>
        public string SessionGUID
        {
            get { return m_strSessionGUID; }
            set { m_strSessionGUID = value; }
        }
        private int m_iFormID;
        /// <summary>
        /// 导出的图纸编号(cut 表示剪裁 out 表示直接)
        /// </summary>
        public int FormID
        {
            get { return m_iFormID; }
            set { m_iFormID = value; }
        }
        private string m_strExportFileName;
        /// <summary>
        /// 导出到客户端的文件名
        /// Client.exe?PackID=xyz12&FileName=273f6e2f-e054-4311-9f09-39ccd711b2c7(剪裁文件).shp&FileName=cf7a6a28-4b1b-45a9-8924-ca1236b127a0(直接截取).shp
        /// </summary>
        public string ExportFileName
        {
            get { return m_strExportFileName; }
            set { m_strExportFileName = value; }
        }
        private string m_strTemplateFilePath;
        /// <summary>
        /// 模板文件全路径
        /// </summary>
        public string TemplateFilePath
        {
            get { return m_strTemplateFilePath; }
            set { m_strTemplateFilePath = value; }
        }

        /// <summary>
        /// Null until assigned. The getter returns this same Hashtable, so changes a caller makes
        /// to it are seen by every holder of the object.
        /// </summary>
        private Hashtable m_hashAddReplaceField;
        /// <summary>
        /// 附加的替换域HashTable
        /// </summary>
        public Hashtable AddReplaceField {
            set { m_hashAddReplaceField = value; }
            get { return m_hashAddReplaceField; }
        }
    }
}
