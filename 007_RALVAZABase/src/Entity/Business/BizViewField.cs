/*
 * Describes one field of a business view as plain properties: IDs for the field and its table,
 * display, alias and raw names, lookup settings, type details, a default value and a sort number.
 * Every yes/no setting, such as visible, required, key, updatable, public or lookup, is stored as
 * an int rather than a bool, and no value is checked against any other. Some properties are backed
 * by fields with different names, for example IsLookup by m_iHasLookup and Prec by m_iPrecision.
 * The Serializable mark lets the whole object be serialized along with its strings and ints.
 */
#region Using Directives

using System;


#endregion

namespace RALVAZA.Base.Entity.Business
{
    /// <summary>
    /// BizViewField Entity
    /// </summary>
    [Serializable()]
    public class BizViewField
    {
        #region Propertys

        private int m_iBizFieldID;
        private int m_iBizTableID;
        private int m_iFieldID;
        private string m_strShowName;
        private string m_strAliasName;
        private int m_iLKBizTableID;
        private string m_strLKFieldName;
        private string m_strLKValueFieldName;
        private int m_iHasLookup;
        private int m_iVisible;
        private int m_iBizKey;
        private int m_iUpdate;
        private int m_iPublic;
        private int m_iRequired;
        private string m_strDefault;
        private int m_iPrecision;
        private int m_iLength;
        private string m_strDataType;
        private int m_iSortNum;
        private int m_iInputLength;

        public int BizFieldID
        {
            get
            {
                return this.m_iBizFieldID;
            }
            set
            {
                this.m_iBizFieldID = value;
            }
        }

        public int BizTableID
        {
            get
            {
                return this.m_iBizTableID;
            }
            set
            {
                this.m_iBizTableID = value;
            }
        }

        public int FieldID
        {
            get
            {
                return this.m_iFieldID;
            }
            set
            {
                this.m_iFieldID = value;
            }
        }

        public string ShowName
        {
            get
            {
                return this.m_strShowName;
            }
            set
            {
                this.m_strShowName = value;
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
        /// LKBizTableID, LKFieldName and LKValueFieldName together name a table and two of its
        /// columns. Nothing here makes sure they are set together or that IsLookup agrees with
        /// them.
        /// </summary>
        public int LKBizTableID
        {
            get
            {
                return this.m_iLKBizTableID;
            }
            set
            {
                this.m_iLKBizTableID = value;
            }
        }

        public string LKFieldName
        {
            get
            {
                return this.m_strLKFieldName;
            }
            set
            {
                this.m_strLKFieldName = value;
            }
        }

        public string LKValueFieldName
        {
            get
            {
                return this.m_strLKValueFieldName;
            }
            set
            {
                this.m_strLKValueFieldName = value;
            }
        }

        /// <summary>
        /// Like the other Is* properties this is an int with no range check. Callers that test == 1
        /// and callers that test != 0 disagree for a value such as 2, so every reader of the flag
        /// has to use the same test.
        /// </summary>
        public int IsLookup
        {
            get
            {
                return this.m_iHasLookup;
            }
            set
            {
                this.m_iHasLookup = value;
            }
        }

        public int IsVisible
        {
            get
            {
                return this.m_iVisible;
            }
            set
            {
                this.m_iVisible = value;
            }
        }

        public int IsBizKey
        {
            get
            {
                return this.m_iBizKey;
            }
            set
            {
                this.m_iBizKey = value;
            }
        }

        public int IsUpdate
        {
            get
            {
                return this.m_iUpdate;
            }
            set
            {
                this.m_iUpdate = value;
            }
        }

        public int IsPublic
        {
            get
            {
                return this.m_iPublic;
            }
            set
            {
                this.m_iPublic = value;
            }
        }

        public int IsRequired
        {
            get
            {
                return this.m_iRequired;
            }
            set
            {
                this.m_iRequired = value;
            }
        }

        /// <summary>
        /// Held as a string whatever DataType says; converting it to the field's real type is left
        /// to whoever reads it.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.m_strDefault;
            }
            set
            {
                this.m_strDefault = value;
            }
        }

        /// <summary>
        /// Prec and Length are plain ints; nothing here checks them against DataType or against
        /// each other.
        /// </summary>
        public int Prec
        {
            get
            {
                return this.m_iPrecision;
            }
            set
            {
                this.m_iPrecision = value;
            }
        }

        public int Length
        {
            get
            {
                return this.m_iLength;
            }
            set
            {
                this.m_iLength = value;
            }
        }

        public string DataType
        {
            get
            {
                return this.m_strDataType;
            }
            set
            {
                this.m_strDataType = value;
            }
        }

        /// <summary>
        /// Stored apart from Length, so the two can differ, and nothing here keeps one within the
        /// other.
        /// </summary>
        public int InputLength
        {
            get
            {
                return this.m_iInputLength;
            }
            set
            {
                this.m_iInputLength = value;
            }
        }

        /// <summary>
        /// Only a stored number; this class does no sorting, and duplicate or negative values are
        /// accepted.
        /// </summary>
        public int SortNum
        {
            get
            {
                return this.m_iSortNum;
            }
            set
            {
                this.m_iSortNum = value;
            }
        }

        /// <summary>
        /// Name and TableName come after the other fields and stand apart from ShowName and
        /// AliasName, so one field can carry several names. None of them is derived from another
        /// here.
        /// </summary>
        private string m_strName;

        public string Name
        {
            get
            {
                return this.m_strName;
            }
            set
            {
                this.m_strName = value;
            }
        }

        private string m_strTableName;

        public string TableName
        {
            get
            {
                return this.m_strTableName;
            }
            set
            {
                this.m_strTableName = value;
            }
        }
        #endregion
    }
}
