// RALVAZA.Windows(005) 中客户端不打开的对话框：按调用者的方式逐个打开(操作后确定)，并打印其结果。
// 由 Mono 的 csharp 在 001_GALBERIXZHTJAppClient/bin/Debug 中运行，命令见 README“005 库对话框示例”。
LoadAssembly("System.Data");
LoadAssembly("System.Windows.Forms");
LoadAssembly("System.Data.SQLite.dll");
// JetStandIn.dll supplies DatabaseFile.Create, which builds the example database below.
LoadAssembly("JetStandIn.dll");
LoadAssembly("RALVAZA.Base.dll");
LoadAssembly("RALVAZA.Windows.dll");
LoadAssembly("GALBERIX.ZHTJ.Lib.dll");
// The client executable is loaded so that FormLogin.Login can be called directly.
LoadAssembly("国土资源信息化建设情况统计网络直报系统应用端.exe");
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Event;
using RALVAZA.Windows.FormDesign.Controller;
using RALVAZA.Windows.FormDesign.Entity;
using RALVAZA.Windows.Module.CommonForm;
using RALVAZA.Windows.Module.SysManage;
using RALVAZA.Windows.ReportDesign;
using RALVAZA.Windows.ReportDesign.Controls;
// 窗体资源引用 System.Resources.Extensions 4.0.0.0：客户端靠 exe.config 的 bindingRedirect 换成旁边的 8.0.0.0，csharp 没有该配置，在此换
AppDomain.CurrentDomain.AssemblyResolve += (s, e) => e.Name.StartsWith("System.Resources.Extensions,") ? System.Reflection.Assembly.LoadFrom("System.Resources.Extensions.dll") : null;

// 示例库由 ZHTJ.sql 新建；登录用户与客户端相同：Program.ReadSettings 给连接串(不设服务器，只用本地库)，FormLogin.Login 登录
string file = System.IO.Path.GetFullPath("example.mdb");
// Any example.mdb left from an earlier run is removed, so each run starts from a database built
// fresh from the SQL script; File.Delete does nothing when the file is absent.
System.IO.File.Delete(file);
JetStandIn.DatabaseFile.Create(file, "../../Database/ZHTJ.sql");
// LoginUser is the single shared instance, and WinConnectionPool.getInstance() reads its
// DbConnString, so the library dialogs opened below use this file.
LoginUser user = LoginUser.CreateInstance();
user.DbConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file;
string err;
// If login fails, the error text is printed and the script exits with code 1 before any dialog
// opens.
if (!GALBERIX.ZHTJ.AppClient.FormLogin.Login(user, "1100001", "123456", out err)) { Console.WriteLine(err); Environment.Exit(1); }
// This must run before the helpers and using blocks below create Database objects without a
// connection string.
Database.DefaultConnString = user.DbConnString;
// Each call opens and disposes its own Database. OleDb binds parameters by position, so the single
// ? gets the value whatever the parameter is named. A null value sends no parameters.
Func<string, object, DataSet> query = (sql, value) => { using (Database db = new Database()) return db.ExecuteDataset(sql, value == null ? new IDataParameter[0] : new IDataParameter[] { db.MakeInParam("@UserID", OleDbType.Integer, 4, value) }); };
// Prints each result row on its own indented line, with the column values joined by " | ".
Action<string, object> rows = (sql, value) => { foreach (DataRow r in query(sql, value).Tables[0].Rows) Console.WriteLine("    " + string.Join(" | ", r.ItemArray)); };
Console.WriteLine("示例库 " + file + "，登录用户 " + user.UserID + "(机构 " + user.OrganID + ")");

// FormUserInfo：新增用户(选角色、所属机构)，再修改其名称
Console.WriteLine("1. new FormUserInfo()：" + new FormUserInfo().ShowDialog());
// The new user is taken to be the highest UserID; if the dialog was cancelled, this is simply the
// last existing user.
string id = query("select max(UserID) from Sys_UserDef", null).Tables[0].Rows[0][0].ToString();
// Prints the user row, then its organ link and its role link, so the effect of the dialog can be
// checked.
rows("select UserID,UserSerialNum,UserName,PassWD,KeySerialNum from Sys_UserDef where UserID=?", id);
rows("select 'organ',OrganClassID from Sys_UserOrganRelation where UserID=?", id);
rows("select 'role',RoleClassID from Sys_UserRoleRelation where UserID=?", id);
DataRow u = query("select * from Sys_UserDef where UserID=?", id).Tables[0].Rows[0];
// Passing the stored id, serial, name and password opens the dialog on that existing user.
Console.WriteLine("2. new FormUserInfo(id, serial, name, pwd)：" + new FormUserInfo(id, u["UserSerialNum"].ToString(), u["UserName"].ToString(), u["PassWD"].ToString()).ShowDialog());
rows("select UserID,UserName,PassWD from Sys_UserDef where UserID=?", id);

// FormUserOrgRelation：从该用户尚未归属的机构中选择，对话框返回所选机构的主键
FormUserOrgRelation rel = new FormUserOrgRelation(query("select OrganClassID,ClassName from Sys_OrganClass where OrganClassID not in (select OrganClassID from Sys_UserOrganRelation where UserID=?)", id));
// PKField names the column whose values are collected into PKValues.
rel.PKField = "OrganClassID";
Console.WriteLine("3. new FormUserOrgRelation(ds)：" + rel.ShowDialog() + " PKValues=" + rel.PKValues);

// SelectTreeForm：多选机构，结果由 CommonEventCenter.OnEventToSelectTreeForm 送出
CommonEventCenter.OnEventToSelectTreeForm += (s, e) => { foreach (KeyValuePair<string, DataRow> p in (Dictionary<string, DataRow>)e.EventParam) Console.WriteLine("    事件 OnEventToSelectTreeForm：" + p.Key + " " + p.Value["ClassName"]); };
Console.WriteLine("4. new SelectTreeForm(\"选择机构\", \"Sys_OrganClass\", true, false, \"OrganClassID\", \"CLASS\", false)：");
new SelectTreeForm("选择机构", "Sys_OrganClass", true, false, "OrganClassID", "CLASS", false).ShowDialog();

// ParamterFieldForm：新建一个报表参数字段，再编辑它
ArrayList fields = new ArrayList();
// Index -1 appends a new field to the list; the second dialog, which edits entry 0, opens only if
// the first one added something.
Console.WriteLine("5. new ParamterFieldForm(list, -1)：" + new ParamterFieldForm(fields, -1).ShowDialog() + "，new ParamterFieldForm(list, 0)：" + (fields.Count > 0 ? new ParamterFieldForm(fields, 0).ShowDialog().ToString() : ""));
foreach (ParamterField f in fields) Console.WriteLine("    " + f.Name + " | " + f.DefaultValue + " | " + f.FieldDataType);

// CustomFormEntityManager：保存自定义表单定义并读回
CustomFormEntity entity = new CustomFormEntity();
entity.FormName = "机构信息表";
entity.FormXML = "<root><Form><Width>400</Width><Height>300</Height></Form></root>";
CustomFormEntity loaded = null;
bool saved;
// The entity is passed by ref so the saved FormID comes back; each step uses its own Database.
using (Database db = new Database()) saved = CustomFormEntityManager.saveCustomFormEntity(db, ref entity, user.OrganID, out err);
if (saved)
    using (Database db = new Database()) saved = CustomFormEntityManager.creatCustomFormEntity(db, entity.FormID, out loaded, out err);
Console.WriteLine("6. saveCustomFormEntity → FORM_ID " + entity.FormID + "；creatCustomFormEntity → " + (saved ? loaded.FormName + " " + loaded.FormXML : err));

// FormUserUnAttach2Org：列出没有机构关联的用户并删除选定者；经 DBHelper 读写，其连接串(平时取自 NORVIRIA_ManageClient.xml)指向示例库
DBHelper.ConnectionString = user.DbConnString;
Console.WriteLine("7. new FormUserUnAttach2Org()：" + new FormUserUnAttach2Org().ShowDialog());
// Lists every remaining user so that any deletions made in the dialog can be seen.
rows("select UserID,UserName from Sys_UserDef", null);
