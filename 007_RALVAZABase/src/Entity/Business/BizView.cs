/*
 * Describes one business view as mutable properties: numeric IDs for the view, its class and its
 * data source, a name, an alias, and a SELECT statement held as text. Five untyped collections are
 * exposed directly: a record table, join definitions, field names, field attributes and lookup
 * keys. They start null, and this class never fills, copies or checks them. The Serializable mark
 * means every value stored in those collections must itself be serializable.
 */
#region Using Directives

using System;
using System.Collections;


#endregion
namespace RALVAZA.Base.Entity.Business
{
    /// <summary>
    /// BizView Entity
    /// </summary>
    [Serializable()]
    public class BizView 
    {
        #region Propertys

        private int m_iBizViewID;
        private int m_iBizViewClassID;
        private string m_strBizViewName;
        private string m_strSelectSQL;
        private string m_strAliasName;
        private int m_iDataSourceID;
        private Hashtable m_hashRecord;
        private ArrayList m_altViewJoinDef;
        private ArrayList m_altFieldNames;
        private Hashtable m_hashFieldAttr;
        private Hashtable m_hashLookupKey;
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

        public int BizViewClassID
        {
            get
            {
                return this.m_iBizViewClassID;
            }
            set
            {
                this.m_iBizViewClassID = value;
            }
        }

        public int DataSourceID
        {
            get
            {
                return this.m_iDataSourceID;
            }
            set
            {
                this.m_iDataSourceID = value;
            }
        }

        public string BizViewName
        {
            get
            {
                return this.m_strBizViewName;
            }
            set
            {
                this.m_strBizViewName = value;
            }
        }

        /// <summary>
        /// Kept as a plain string; this class neither parses nor checks it, so the code that builds
        /// or runs the statement is responsible for its content.
        /// </summary>
        public string SelectSQL
        {
            get
            {
                return this.m_strSelectSQL;
            }
            set
            {
                this.m_strSelectSQL = value;
            }
        }

        public string AliasName
        {
            get
            {
                return this.m_strAliasName;
            }
            set
            {
                this.m_strAliasName = value;
            }
        }

        /// <summary>
        /// The getter returns the stored table itself, so a change made through it is seen by every
        /// holder of this BizView.
        /// </summary>
        public Hashtable Record
        {
            get
            {
                return this.m_hashRecord;
            }
            set
            {
                this.m_hashRecord = value;
            }
        }

        public ArrayList ViewJoinDef
        {
            get
            {
                return this.m_altViewJoinDef;
            }
            set
            {
                this.m_altViewJoinDef = value;
            }
        }

        /// <summary>
        /// FieldNames and FieldAttr are separate, untyped collections; nothing here ties a name in
        /// the list to a key in the table, so the code that fills them keeps them consistent.
        /// </summary>
        public ArrayList FieldNames
        {
            get
            {
                return this.m_altFieldNames;
            }
            set
            {
                this.m_altFieldNames = value;
            }
        }

        public Hashtable FieldAttr
        {
            get
            {
                return this.m_hashFieldAttr;
            }
            set
            {
                this.m_hashFieldAttr = value;
            }
        }

        public Hashtable LookupKey
        {
            get
            {
                return this.m_hashLookupKey;
            }
            set
            {
                this.m_hashLookupKey = value;
            }
        }
        #endregion
    }
}
