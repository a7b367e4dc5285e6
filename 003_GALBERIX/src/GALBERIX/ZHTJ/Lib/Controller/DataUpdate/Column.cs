/*
 * Wraps a column's ColumnInfo. The Info setter stores the result of value.Clone() rather than the
 * given object, so assigning null throws a NullReferenceException.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class Column
    {
        private ColumnInfo _Info;

        public ColumnInfo Info
        {
            set { _Info = (ColumnInfo)value.Clone(); }
            get { return _Info; }
        }

        AbstractTable Owner;

        public Column(AbstractTable owner)
        {
        }

        public Column(AbstractTable owner, Column info)
        {
        }
    }
}
