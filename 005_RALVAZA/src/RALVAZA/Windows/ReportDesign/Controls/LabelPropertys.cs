/*
 * Holds a field definition as a set of mutable settings: name and display name, default value,
 * field type, data type, an optional formula expression, optional lookup settings (key, name,
 * table) and a special-group flag. Every property just reads or writes its backing field, except
 * that setting IsFormulaField to false also clears FormulaExpression. DataField adds only a
 * constructor that sets FieldType from its argument. The base constructor leaves FieldType as
 * DataBound and FieldDataType as CharacterString.
 */
using System;
using System.Windows.Forms;

namespace RALVAZA.Windows.ReportDesign.Controls
{
    #region Field Definition
    /// <summary>
    /// Field Definition
    /// </summary>
    public class Field
    {
        #region "Private variables"

        /// <summary>
        /// The strings start as empty strings, not null, so a new Field returns "" from its text
        /// getters until a setter assigns another value, which may itself be null.
        /// </summary>
        String m_strName = "";
        String m_strShowName = "";
        String m_strDefaultValue = "";
        FieldType m_FieldType = FieldType.DataBound;
        DataType m_DataType = DataType.CharacterString;
        Boolean m_IsFormulaField = false;
        String m_strFormulaExpression = "";

        /// <summary>
        /// The lookup settings are stored independently of each other, and nothing here checks that
        /// LookupKey, LookupName or LookupTable are filled in when HashLookup is true.
        /// </summary>
        bool m_IsHashLookup = false;
        String m_strLookupKey = "";
        String m_strLookupName = "";
        String m_strLookupTable = "";

        bool m_IsSpecialGroupField = false;

        #endregion

        #region "Public Methods"
        public Field()
        {
        }

        public bool IsSpecialGroupField
        {
            get
            {
                return m_IsSpecialGroupField;
            }
            set
            {
                m_IsSpecialGroupField = value;
            }
        }

        public bool HashLookup
        {
            get
            {
                return m_IsHashLookup;
            }
            set
            {
                m_IsHashLookup = value;
            }
        }

        public String LookupKey
        {
            get
            {
                return m_strLookupKey;
            }
            set
            {
                m_strLookupKey = value;
            }
        }
        public String LookupName
        {
            get
            {
                return m_strLookupName;
            }
            set
            {
                m_strLookupName = value;
            }
        }
        public String LookupTable
        {
            get
            {
                return m_strLookupTable;
            }
            set
            {
                m_strLookupTable = value;
            }
        }

        public String ShowName
        {
            get
            {
                return m_strShowName;
            }
            set
            {
                m_strShowName = value;
            }
        }

        public String Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                m_strName = value;
            }
        }

        public String DefaultValue
        {
            get
            {
                return m_strDefaultValue;
            }
            set
            {
                m_strDefaultValue = value;
            }
        }
        public DataType FieldDataType
        {
            get
            {
                return m_DataType;
            }
            set
            {
                m_DataType = value;
            }
        }
        public FieldType FieldType
        {
            get
            {
                return m_FieldType;
            }
            set
            {
                m_FieldType = value;
            }
        }
        public Boolean IsFormulaField
        {
            get
            {
                return m_IsFormulaField;
            }
            set
            {
                m_IsFormulaField = value;
                // Only the false direction clears the expression, and setting the flag to true
                // keeps whatever expression is there. The FormulaExpression setter does not check
                // this flag, so an expression assigned after the flag is turned off stays
                // non-empty.
                if (!m_IsFormulaField)
                    m_strFormulaExpression = "";
            }
        }
        public String FormulaExpression
        {
            get
            {
                return m_strFormulaExpression;
            }
            set
            {
                m_strFormulaExpression = value;
            }
        }
        #endregion
    }

    public class DataField : Field
    {
        /// <summary>
        /// Assigns through the FieldType property after the base constructor has already set its
        /// defaults.
        /// </summary>
        public DataField(FieldType tempFieldType)
        {
            FieldType = tempFieldType;
        }
    }
    #endregion
}
