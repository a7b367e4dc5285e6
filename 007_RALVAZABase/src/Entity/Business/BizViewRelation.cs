/*
 * Links a parent view to a sub view by storing the ID and the name of each, an int Depend setting
 * and a list of join definitions. All members are plain read/write properties, and the join list
 * starts null until it is assigned.
 */
#region Using Directives

using System;
using System.Collections;


#endregion
namespace RALVAZA.Base.Entity.Business
{
    [Serializable()]
    public class BizViewRelation
    {
        #region Propertys

        private int m_iViewRelationID;
        /// <summary>
        /// Each side is stored twice, as an ID and as a name; this class does not keep the pair in
        /// step with each other or with any BizView object.
        /// </summary>
        private int m_iParentViewID;
        private string m_strParentViewName;
        private int m_iSubViewID;
        private string m_strSubViewName;
        private int m_iDepend;
        private ArrayList m_altBizViewRelationJoinDef;

        public int ViewRelationID
        {
            get
            {
                return this.m_iViewRelationID;
            }
            set
            {
                this.m_iViewRelationID = value;
            }
        }

        public int ParentViewID
        {
            get
            {
                return this.m_iParentViewID;
            }
            set
            {
                this.m_iParentViewID = value;
            }
        }

        public string ParentViewName
        {
            get
            {
                return this.m_strParentViewName;
            }
            set
            {
                this.m_strParentViewName = value;
            }
        }

        public int SubViewID
        {
            get
            {
                return this.m_iSubViewID;
            }
            set
            {
                this.m_iSubViewID = value;
            }
        }

        public string SubViewName
        {
            get
            {
                return this.m_strSubViewName;
            }
            set
            {
                this.m_strSubViewName = value;
            }
        }

        public int Depend
        {
            get
            {
                return this.m_iDepend;
            }
            set
            {
                this.m_iDepend = value;
            }
        }

        /// <summary>
        /// Returned as the live list, so items added through the getter change this relation for
        /// every holder.
        /// </summary>
        public ArrayList BizViewRelationJoinDef
        {
            get
            {
                return this.m_altBizViewRelationJoinDef;
            }
            set
            {
                this.m_altBizViewRelationJoinDef = value;
            }
        }
        #endregion
    }
}
