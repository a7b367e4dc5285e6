using System;

using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

using RALVAZA.Base.DataAccess;
using System.Data.OleDb;



using ADODB; //引用Microsoft ActiveX Data Object 2.8 Library
using ADOX;  //引用Microsoft ADO Ext. for DDL and Security;

using RALVAZA.Tools;

namespace RALVAZA.Lib
{
}
