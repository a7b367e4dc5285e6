/*
 * Carries settings for one view of a business type as plain read/write properties, with no checks
 * or logic. IDs and flags are ints and GUID and PGUID are strings. The add, view and edit form IDs
 * start at -1, and every other int starts at 0. The report list and report table start null and
 * are only replaced whole through their setters, so the getters return the live collections.
 * Because the class is Serializable, every object placed in those collections must also be
 * serializable for the entity as a whole to serialize.
 */
#region Using Directives

using System;
using System.Collections;

#endregion
namespace RALVAZA.Base.Entity.Business
{
    /// <summary>
    /// BizType Entity
    /// </summary>
    [Serializable()]
    public class BizTypeDetail
    {
        #region Propertys
        private int m_iBizViewID;
        private string m_strGUID;
        private int m_iDataViewLevel;
        private int m_IsBomDetail;
        private string m_strPGUID;
        private int m_iReserved;

        public int BizViewID
        {
            get
            {
                return this.m_iBizViewID;
            }
            set
            {
                this.m_iBizViewID = value;
            }
        }

        public string GUID
        {
            get
            {
                return this.m_strGUID;
            }
            set
            {
                this.m_strGUID = value;
            }
        }


        /// <summary>
        /// 视图数据，用于区别master视图分别对应哪些下层明细
        /// </summary>
        public int DataViewLevel
        {
            get
            {
                return this.m_iDataViewLevel;
            }
            set
            {
                this.m_iDataViewLevel = value;
            }
        }

        public int IsBomDetail
        {
            get
            {
                return this.m_IsBomDetail;
            }
            set
            {
                this.m_IsBomDetail = value;
            }
        }

        public string PGUID
        {
            get
            {
                return this.m_strPGUID;
            }
            set
            {
                this.m_strPGUID = value;
            }
        }

        public int Reserved
        {
            get
            {
                return this.m_iReserved;
            }
            set
            {
                this.m_iReserved = value;
            }
        }

        /// <summary>
        /// 新增窗体ID
        /// </summary>
        private int m_iAddFormID = -1;
        /// <summary>
        /// Reads -1 until a value is assigned, as do ViewFormID and EditFormID, while the other int
        /// properties read 0.
        /// </summary>
        public int AddFormID
        {
            get
            {
                return this.m_iAddFormID;
            }
            set
            {
                this.m_iAddFormID = value;
            }
        }
        /// <summary>
        /// 查看窗体ID
        /// </summary>
        private int m_iViewFormID = -1;
        public int ViewFormID
        {
            get
            {
                return this.m_iViewFormID;
            }
            set
            {
                this.m_iViewFormID = value;
            }
        }
        /// <summary>
        /// 编辑窗体ID
        /// </summary>
        private int m_iEditFormID = -1;
        public int EditFormID
        {
            get
            {
                return this.m_iEditFormID;
            }
            set
            {
                this.m_iEditFormID = value;
            }
        }

        /// <summary>
        /// Null until a list is assigned; nothing here creates one, so callers check for null or
        /// set a list before adding to it.
        /// </summary>
        private ArrayList m_altReportIDs;
        public ArrayList ReportIDs
        {
            get
            {
                return this.m_altReportIDs;
            }
            set
            {
                this.m_altReportIDs = value;
            }
        }

        /// <summary>
        /// Also null until assigned; keys and values are untyped objects, and nothing here relates
        /// them to the entries in ReportIDs.
        /// </summary>
        private Hashtable m_hashReports;
        public Hashtable Reports
        {
            get
            {
                return this.m_hashReports;
            }
            set
            {
                this.m_hashReports = value;
            }
        }
        #endregion


    }
}
