/*
 * Holds a reference description, its owner and child tables, and a column-to-column map; the
 * constructors take the owner, optionally with a ReferenceInfo.
 */
using System.Collections.Generic;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class Reference
    {
        private ReferenceInfo Info;
        private AbstractTable Owner;
        private AbstractTable ChildTable;
        private Dictionary<Column, Column> RefCols;

        public Reference(AbstractTable owner)
        {
        }

        public Reference(AbstractTable owner, ReferenceInfo info)
        {
        }
    }
}
