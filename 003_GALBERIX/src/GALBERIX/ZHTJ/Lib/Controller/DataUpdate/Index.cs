/*
 * Models an index that belongs to an AbstractTable and exposes its IndexInfo; neither constructor
 * stores its arguments.
 */
using System;
using System.Data.OleDb;
using ADOX;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class Index
    {
        private AbstractTable Owner;

        public Index(AbstractTable owner)
        {
        }
        public Index(AbstractTable owner, IndexInfo info)
        {
        }

        public IndexInfo Info
        {
            // Always returns null, whatever was assigned through the setter.
            get {
                return null; 
            }
            set {
            }
        }
    }
}
