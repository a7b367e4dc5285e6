/*
 * Drives data exchange between the local database and a remote web service, export files and
 * import files, through one IDataUpdate implementation held by a process-wide instance. Each
 * public exchange method runs the same staged pipeline. It builds a DataPackage stamped with the
 * client's org and user IDs and lets dataUpdate fill or consume it. It then compresses it with
 * DataPackageToBytes or restores it with BytesToDataPackage, and sends it through the static
 * IWebData service or writes it to disk. Each stage runs only while the failure count is still
 * zero, and progress goes out through the BeforUpdate, OnUpdate and AfterUpdate handler fields.
 * CreateWebClient or CreateWinClient must run before any other member, because they set the static
 * fields that everything else reads.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using System.Web.Services;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using RALVAZA.Base;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 信息数据交互客户端的数据更新包装类
    /// </summary>
   public sealed class DataUpdateModule
    {
       //标准数据更新模块
       private IDataUpdate dataUpdate = null;
       /// <summary>
       /// Static and shared by every instance; each factory call overwrites it, and sysTables reads
       /// it when it first fills its cache.
       /// </summary>
       internal static Database database = null;
       /// <summary>
       /// Assigned only in CreateWinClient, so AutoUpdate, OnlineUpdate, SendTaskData and SendTask
       /// need that factory to have run first.
       /// </summary>
       private static IWebData webSrv = null;

       /// <summary>
       /// Org and user IDs as text, copied from the User passed to a factory; every package built
       /// by CreateDataPackage carries this object.
       /// </summary>
       ClientInfo userInfo = null;

       /// <summary>
       /// 数据更新包装类为单一实例(用于保存程序的系统表信息)
       /// </summary>
       private static DataUpdateModule singleMoudle = null;
       /// <summary>
       /// Guards the first construction in CreateWinClient so concurrent callers cannot each build
       /// an instance.
       /// </summary>
       private static readonly object objLock = new object();

       /// <summary>
       /// Private, so instances come only from CreateWebClient or CreateWinClient, which set
       /// dataUpdate and userInfo.
       /// </summary>
       private DataUpdateModule()
       {
       }

       /// <summary>
       /// 创建系统级数据交互接口
       /// </summary>
       /// <param name="database"></param>
       /// <param name="userInfo"></param>
       /// <returns></returns>
       public static DataUpdateModule CreateWebClient(Database database, RALVAZA.Base.User userInfo)
       {
           //初始化系统信息
           DataUpdateModule.database = database;
           //创建数据交互客户端

           DataUpdateModule obj = new DataUpdateModule();

           //创建用户信息
           obj.userInfo = new ClientInfo();
           // ClientInfo keeps the IDs as strings; sysTables later parses OrgID back with
           // int.Parse, so it must stay a plain integer.
           obj.userInfo.OrgID = userInfo.OrganID.ToString();
           obj.userInfo.UserID = userInfo.UserID.ToString();
           // Static, so the most recent web client replaces the user seen by the rest of the
           // module.
           LocalUser = userInfo;
           //创建单一实例
           obj.dataUpdate = DataUpdateFactory.CreateUpdateModule(1);
           // Unlike CreateWinClient, this replaces any existing instance on every call, so the
           // last web client created is the one sysTables takes its OrgID from.
           singleMoudle = obj;
           return obj;
       }


       /// <summary>
       /// Static copy of the User from the latest factory call that built an instance.
       /// </summary>
       internal static User LocalUser = null;
       /// <summary>
       /// 创建客户端数据交互接口
       /// </summary>
       /// <param name="database"></param>
       /// <param name="winType"></param>
       /// <param name="webSrv"></param>
       /// <param name="userInfo"></param>
       /// <returns></returns>
       public static DataUpdateModule CreateWinClient(Database database,int winType,IWebData webSrv,
           RALVAZA.Base.User userInfo)
       {
           //赋值初始化系统信息
           DataUpdateModule.database = database;
           // Both statics are overwritten on every call, even when the instance already exists, so
           // a later call points the existing instance at another database or service.
           DataUpdateModule.webSrv = webSrv;

           // Double-checked locking: the outer test skips the lock once the instance exists, and
           // the inner test stops a thread that waited on the lock from building a second one.
           if (singleMoudle == null)
           {
               lock (objLock)
               {
                   if (singleMoudle == null)
                   {
                       singleMoudle = new DataUpdateModule();

                       // winType and userInfo take effect only on the first call; later calls
                       // return the first instance unchanged apart from the two statics set above.
                       singleMoudle.dataUpdate = DataUpdateFactory.CreateUpdateModule(winType);

                       singleMoudle.userInfo = new ClientInfo();
                       singleMoudle.userInfo.OrgID = userInfo.OrganID.ToString();
                       singleMoudle.userInfo.UserID = userInfo.UserID.ToString();
                       LocalUser = userInfo;
                   }
               }
           }

           // The same object is returned to every caller after the first.
           return singleMoudle;
       }
       public DataPackage CreateDataPackage()
       {
           // Every package this class builds starts here, stamped with this instance's userInfo.
           return new DataPackage (userInfo);
       } 

       /// <summary>
       /// 自动更新(未指定导入前的数据过滤规则)
       /// </summary>
       /// <returns></returns>
       public int AutoUpdate()
       {
           // result counts failures: each failed stage adds 1 and each dataUpdate call adds its
           // own return value, so only 0 means success and later stages run only while it is 0.
           // For example, a failed export adds 1, the send and import blocks are skipped, and
           // AfterUpdate reports failure with a return of 1.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           // BeforUpdate fires once per operation, before any work; the step messages below go to
           // OnUpdate.
           BeforUpdateEvent("准备自动更新", 0);
           try
           {
               DataPackage data = this.CreateDataPackage();
               // DataType 5 is one of the two values (with 0) that WebImport passes straight to
               // ExportTaskData without cloning the package.
               data.DataType = 5;
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               // Passed by ref, so ExportLocInfo may fill or replace the package; its return joins
               // the failure count.
               result += dataUpdate.ExportLocInfo(ref data);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包",0);
               // DataPackageToBytes rethrows on failure, and the catch below turns that into a
               // single failure.
               SendBytes = this.DataPackageToBytes(data);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息", false);
               OnUpdateEvent("发送本地信息失败,原因:" + exp.Message, 0);
               result++;
           }
           // Communication is attempted only when packing succeeded, so SendBytes is never sent
           // half-built.
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("连接网络服务器", 0);
                   OnUpdateEvent("获取网络服务器数据包,时间可能较长,请等候", 0);
                   // Blocking round trip: the compressed request goes out and the server's
                   // compressed reply comes back as bytes.
                   GetBytes =
                       webSrv.DataUpdate(SendBytes);

                   OnUpdateEvent("数据包获取完毕", 0);

                   // An empty reply or a non-empty error text from the service both count as
                   // failure. The method returns here with 1, before the AfterUpdate notice at the
                   // end.
                   if (GetBytes.Length == 0 || !string.IsNullOrEmpty(webSrv.GetErrMsg()))
                   {
                       OnUpdateEvent("获取网络服务器数据包异常:"+webSrv.GetErrMsg(), 0);
                       result++;
                       return result;
                   }
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "接收信息", false);
                   OnUpdateEvent("与服务器通讯失败，原因:" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("反序列化数据包",0);
                   // BytesToDataPackage logs a bad reply and returns null instead of throwing.
                   DataPackage dpk = this.BytesToDataPackage(GetBytes);
                   OnUpdateEvent("更新本地数据,时间可能较长,请等候", 0);
                   OnUpdateEvent("验证导入本地数据包有效性",0);
                   if (IsCheckImport(dpk))
                   {
                       OnUpdateEvent("验证完毕，开始导入数据", 0);
                       // false is the same flag Import passes through as IsRewrite; ImportData's
                       // return joins the failure count.
                       result +=dataUpdate.ImportData(dpk, false);
                   }
                   else
                   {
                       OnUpdateEvent("验证导入本地数据包异常:无效的数据包", 0);
                   }


               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "更新本地内容", false);
                   OnUpdateEvent("更新本地数据失败！原因:" + exp.Message, 0);
                   result++;
               }
           }
           // The final status reaches only AfterUpdate listeners, so callers should also check the
           // returned count.
           if (result == 0)
               AfterUpdateEvent("更新完毕", 0);
           else
               AfterUpdateEvent("更新失败", 0);
           return result;
       }
       /// <summary>
       /// 在线更新
       /// </summary>
       /// <param name="data">外部提供的有效数据包</param>
       /// <returns></returns>
       public int OnlineUpdate(DataPackage data)
       {
           // Same pipeline as AutoUpdate, except the caller supplies the package, so its DataType
           // and any selection it holds come from the caller, not from this method.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           BeforUpdateEvent("准备自动更新", 0);
           try
           {
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               // This ref updates only the local parameter; the caller's own variable is not
               // passed by ref and keeps its original object reference.
               result += dataUpdate.ExportLocInfo(ref data);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包", 0);
               SendBytes = this.DataPackageToBytes(data);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息", false);
               OnUpdateEvent("发送本地信息失败,原因:" + exp.Message, 0);
               result++;
           }
           // Reached only if exporting and serializing both succeeded.
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("连接网络服务器", 0);
                   OnUpdateEvent("获取网络服务器数据包,时间可能较长,请等候", 0);
                   GetBytes =
                     webSrv.DataUpdate(SendBytes);
                   OnUpdateEvent("数据包获取完毕", 0);

                   // Same failure test and early return as in AutoUpdate.
                   if (GetBytes.Length == 0 || !string.IsNullOrEmpty(webSrv.GetErrMsg()))
                   {
                       OnUpdateEvent("获取网络服务器数据包异常:" + webSrv.GetErrMsg(), 0);
                       result++;
                       return result;
                   }
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "接收信息", false);
                   OnUpdateEvent("与服务器通讯失败，原因:" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("反序列化数据包", 0);
                   DataPackage dpk = this.BytesToDataPackage(GetBytes);
                   OnUpdateEvent("更新本地数据,时间可能较长,请等候", 0);
                   OnUpdateEvent("验证导入本地数据包有效性", 0);
                   if (IsCheckImport(dpk))
                   {
                       OnUpdateEvent("验证完毕，开始导入数据", 0);
                       result += dataUpdate.ImportData(dpk,false);
                   }
                   else
                   {
                       OnUpdateEvent("验证导入本地数据包异常:无效的数据包", 0);
                   }
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "更新本地内容", false);
                   OnUpdateEvent("更新本地数据失败！原因:" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
               AfterUpdateEvent("更新完毕", 0);
           else
               AfterUpdateEvent("更新失败", 0);
           return result;
       }
       /// <summary>
       /// 发送任务数据
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
       public int SendTaskData(DataPackage data)
       {
           // One-way upload of task data: the tasks named in data are marked first, and the
           // server's reply is not imported; only the service's error text is checked.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           string taskList = "";
           BeforUpdateEvent("准备自动更新", 0);
           try
           {
               // Task keys become a comma-separated list, or "-1" when there are none, for
               // WriteTaskStatus.
               taskList = PhaseDPKtoList(data);
               // Marks the tasks before anything is sent. WriteTaskStatus raises its own
               // AfterUpdate messages, so listeners see AfterUpdate in the middle of this run as
               // well as at its end.
               WriteTaskStatus(taskList, true);
               DataPackage data1 =this.CreateDataPackage();
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               // dataUpdate reads the task selection from data and writes the outgoing content
               // into the fresh data1.
               result += dataUpdate.SendTaskData(data, ref data1);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化数据包", 0);
               SendBytes = this.DataPackageToBytes(data1);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("发送本地数据失败,原因:" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("连接网络服务器", 0);
                   OnUpdateEvent("正在与服务器通讯中...", 0);
                   // The reply bytes are kept but never deserialized on this path.
                   GetBytes = webSrv.DataUpdate(SendBytes);
                   // Only the error text decides failure here; an empty reply is not treated as an
                   // error, unlike in AutoUpdate.
                   if (!string.IsNullOrEmpty(webSrv.GetErrMsg()))
                   {
                       result ++;
                       OnUpdateEvent(webSrv.GetErrMsg(), 0);
                   }
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "接收信息", false);
                   OnUpdateEvent("与服务器通讯失败,原因:" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
           {
               AfterUpdateEvent("上传数据完毕!",0);
           }
           else
           {
               // Any failure after marking rolls the status back. If PhaseDPKtoList itself threw,
               // taskList is still "", which WriteTaskStatus turns into "-1" so that no row
               // matches.
               WriteTaskStatus(taskList, false);
               AfterUpdateEvent("上传数据失败！", 0);
           }
           return result;
       }


    
       /// <summary>
       /// 发送任务
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
       public int SendTask(DataPackage data)
       {
           // Request-and-reply task exchange: exports the selected tasks, sends them, then imports
           // the tasks the server sends back through ImportTask.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           BeforUpdateEvent("准备自动更新", 0);
           try
           {
               DataPackage data1 = this.CreateDataPackage();
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               dataUpdate.ExportTask(data,ref data1);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化数据包", 0);
               SendBytes = this.DataPackageToBytes(data1);
             
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("发送本地数据失败,原因:" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("连接网络服务器", 0);
                   OnUpdateEvent("发送数据,并获取网络服务器数据,时间可能较长,请等候", 0);
                   // Failure is judged from GetErrMsg only, as in SendTaskData.
                   GetBytes = webSrv.DataUpdate(SendBytes);
                   if (!string.IsNullOrEmpty(webSrv.GetErrMsg()))
                   {
                       result ++;
                       OnUpdateEvent(webSrv.GetErrMsg(), 0);
                   }
                  
                       OnUpdateEvent("发送并获取网络服务器返回数据完毕", 0);
                  
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "接收信息", false);
                   OnUpdateEvent("与服务器通讯失败,原因:" + exp.Message, 0);
                   result++;
               }
           }
           // The reply is decoded and imported only when the exchange itself raised no error.
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("反序列化数据包", 0);
                   DataPackage  dpk = this.BytesToDataPackage(GetBytes);
                   OnUpdateEvent("更新本地数据,时间可能较长,请等候", 0);
                   // ImportTask's return joins the failure count; this path has no IsCheckImport
                   // step.
                   result += dataUpdate.ImportTask(dpk);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "更新本地内容", false);
                   OnUpdateEvent("更新本地数据失败,原因:" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
               AfterUpdateEvent("更新完毕", 0);
           else
               AfterUpdateEvent("更新失败", 0);
           return result;
       }
        /// <summary>
        /// 导出任务(海量)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="OutFileName"></param>
        /// <returns></returns>
       public int ExportTask(DataPackage data, string OutFileName)
       {
           // Writes the exported tasks to OutFileName instead of sending them. The file holds
           // exactly the compressed serialized bytes, in the same format the file-reading
           // ExportTask, ExportTaskData and Import overloads decode.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           BeforUpdateEvent("准备导出任务", 0);

           try
           {
               // A fresh package receives the export, while data only supplies the selection.
               DataPackage data1 = this.CreateDataPackage();
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               result += dataUpdate.ExportTask(data, ref data1);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包", 0);
               SendBytes = this.DataPackageToBytes(data1);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败,原因:\n\t" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("准备将数据写入文件", 0);
                   //写入文件
                   System.IO.FileStream fs = new System.IO.FileStream(OutFileName, System.IO.FileMode.Create);
                   // FileMode.Create creates the file or truncates an existing one; the writer is
                   // closed before the stream it wraps.
                   System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                   bw.Write(SendBytes);
                   bw.Close();
                   fs.Close();
                   OnUpdateEvent("写入完毕", 0);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "导出任务(海量)", false);
                   OnUpdateEvent("写入文件数据失败，请检查该文件是否被其它程序使用！原因:\n\t" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
               AfterUpdateEvent("导出完毕", 0);
           else
               AfterUpdateEvent("导出失败", 0);
           return result;
       }

       /// <summary>
       /// In-memory variant: the exported package stays in SendDataPack, unserialized, for the
       /// caller. It is created only when the caller passes null; a non-null package is handed to
       /// dataUpdate as given.
       /// </summary>
       public int ExportTask(DataPackage data, ref DataPackage SendDataPack)
       {
           int result = 0;
           byte[] SendBytes = new byte[0];
           BeforUpdateEvent("准备导出任务", 0);

           try
           {
               // A non-null package passed in by the caller is used as it is, not replaced.
               if (SendDataPack == null) SendDataPack = this.CreateDataPackage();
               result += dataUpdate.ExportTask(data, ref SendDataPack);
               // This second notice goes to BeforUpdate even though the export has already run.
               BeforUpdateEvent("导出中", 0);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败,原因:\n\t" + exp.Message, 0);
               result++;
           }
           if (result == 0)
               AfterUpdateEvent("导出完毕", 0);
           else
               AfterUpdateEvent("导出失败", 0);
           return result;
       }


       /// <summary>
       /// Reads a previously written package file from ImportFileName, uses it as the task
       /// selection, and writes the new export to OutFileName.
       /// </summary>
       public int ExportTask(string ImportFileName,string OutFileName)
       {
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           BeforUpdateEvent("准备导出任务", 0);
           // Starting with an empty package means data holds a value even when the file cannot be
           // read.
           DataPackage data = this.CreateDataPackage();
           try
           {
               OnUpdateEvent("解析配置文件", 0);
               //解析文件
               System.IO.FileStream fs = new System.IO.FileStream(ImportFileName, System.IO.FileMode.Open);
               System.IO.BinaryReader br = new System.IO.BinaryReader ( fs);
               // The buffer is sized from fs.Length, but ReadBytes returns a new array that
               // replaces it, shorter if the file ends early.
               SendBytes = new byte[fs.Length];
               SendBytes = br.ReadBytes(SendBytes.Length);
               fs.Close();
               br.Close();
               OnUpdateEvent("反序列化数据包", 0);
               data=BytesToDataPackage(SendBytes);
           }
           catch (Exception exp)
           {
               // A read failure is reported here but not added to result, so the export stage
               // below still runs.
               OnUpdateEvent("客户端文件数据读取失败,原因:\n\t" + exp.Message, 0);
           }


           // This stage runs regardless of the read outcome.
           try
           {
               DataPackage dData = this.CreateDataPackage();
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               result += dataUpdate.ExportTask(data, ref dData);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包", 0);
               SendBytes = this.DataPackageToBytes(dData);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败,原因:\n\t" + exp.Message, 0);
               result++;
           }


           // The file is written only when exporting and serializing both succeeded.
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("准备将数据写入文件", 0);
                   //写入文件
                   System.IO.FileStream fs = new System.IO.FileStream(OutFileName, System.IO.FileMode.Create);
                   System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                   bw.Write(SendBytes);
                   bw.Close();
                   fs.Close();
                   OnUpdateEvent("写入完毕", 0);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "导出任务(海量)", false);
                   OnUpdateEvent("写入文件数据失败，请检查该文件是否被其它程序使用,原因:\n\t" + exp.Message, 0);
                   result++;
               }
           }
           if (result == 0)
               AfterUpdateEvent("导出完毕", 0);
           else
               AfterUpdateEvent("导出失败", 0);
           return result;
       }
    
   
       /// <summary>
       /// 导出任务内容
       /// </summary>
       /// <param name="data">数据包装类(确定需要导出的数据)</param>
       /// <param name="OutFileName">输出文件名</param>
       /// <returns></returns>
       public int ExportTaskData(DataPackage data, string OutFileName)
       {
           // Like ExportTask to a file, but calls ExportTaskData and marks the selected tasks
           // first, rolling the marks back if packing or writing fails.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           string exportTaskList="";
           BeforUpdateEvent("准备导出任务", 0);

           try
           {
               // The keys are taken before the export, so the rollback below uses the same list
               // even if dataUpdate changes data.
               exportTaskList = PhaseDPKtoList(data);
               WriteTaskStatus(exportTaskList, true);
               DataPackage data1 = this.CreateDataPackage();
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               // ExportTaskData reads the selection from data and fills data1; its return joins
               // the failure count.
               result += dataUpdate.ExportTaskData(data,ref data1);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包", 0);
               SendBytes = this.DataPackageToBytes(data1);

           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败:" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("准备将数据写入文件", 0);
                   //写入文件
                   System.IO.FileStream fs = new System.IO.FileStream(OutFileName, System.IO.FileMode.Create);
                   System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                   bw.Write(SendBytes);
                   bw.Close();
                   fs.Close();
                   OnUpdateEvent("写入完毕", 0);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "导出任务(海量)", false);
                   OnUpdateEvent("写入文件数据失败，请检查该文件是否被其它程序使用！", 0);
                   result++;
               }
           }
           if (result == 0)
           {
               AfterUpdateEvent("导出完毕", 0);
           }
           else
           {
               // Reverses only the marks made above, and only for rows still in the marked status.
               WriteTaskStatus(exportTaskList, false);
               AfterUpdateEvent("导出失败", 0);
           }
           return result;
       }

       /// <summary>
       /// In-memory ExportTaskData: marks the tasks, fills SendDataPack (created if null) and
       /// reverts the marks on failure; nothing is serialized or written.
       /// </summary>
       public int ExportTaskData(DataPackage data, ref DataPackage SendDataPack)
       {
           int result = 0;
           byte[] SendBytes = new byte[0];

           string exportTaskList = "";
           try
           {
               exportTaskList = PhaseDPKtoList(data);
               WriteTaskStatus(exportTaskList, true);
               if (SendDataPack == null) SendDataPack = this.CreateDataPackage();
               // BeforUpdate is raised only after marking here, so WriteTaskStatus's AfterUpdate
               // messages reach listeners before it.
               BeforUpdateEvent("准备导出任务", 0);
               OnUpdateEvent("导出数据中", 0);
               result += dataUpdate.ExportTaskData(data, ref SendDataPack);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败,原因:\n\t" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               AfterUpdateEvent("导出完毕", 0);
           }
           else
           {
               // Any exception from ExportTaskData leads here and restores the previous status.
               WriteTaskStatus(exportTaskList, false);
               AfterUpdateEvent("导出失败", 0);
           }
           return result;
       
       }
       /// <summary>
       /// File-to-file ExportTaskData: the package read from ImportFileName supplies the task keys
       /// for both marking and export.
       /// </summary>
       public int ExportTaskData(string ImportFileName, string OutFileName)
       {
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           BeforUpdateEvent("准备导出任务", 0);
          DataPackage data = this.CreateDataPackage();
          string exportTaskList = "";
           try
           {
               OnUpdateEvent("解析配置文件", 0);
               //解析文件
               System.IO.FileStream fs = new System.IO.FileStream(ImportFileName, System.IO.FileMode.Open);
               System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
               SendBytes = new byte[fs.Length];
               SendBytes = br.ReadBytes(SendBytes.Length);
               fs.Close();
               br.Close();
               // If the bytes cannot be decoded, BytesToDataPackage returns null; PhaseDPKtoList
               // then yields "-1", so no status rows change.
               data = BytesToDataPackage(SendBytes);
               OnUpdateEvent("解析完毕", 0);

           }
           catch
           {
               OnUpdateEvent("客户端文件数据读取失败",0);
           }
           try
           {

               // Marking happens in the second stage, after the file read, so a failed read still
               // goes through marking with whatever keys data holds.
               exportTaskList=PhaseDPKtoList(data);
               WriteTaskStatus(exportTaskList, true);
               
               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               DataPackage data1 = this.CreateDataPackage();
               result += dataUpdate.ExportTaskData(data,ref data1);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包", 0);
               SendBytes = this.DataPackageToBytes(data1);

           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息数据", false);
               OnUpdateEvent("打包本地信息数据失败,原因:\n\t" + exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   OnUpdateEvent("准备将数据写入文件", 0);
                   //写入文件
                   System.IO.FileStream fs = new System.IO.FileStream(OutFileName, System.IO.FileMode.Create);
                   System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                   bw.Write(SendBytes);
                   bw.Close();
                   fs.Close();
                   OnUpdateEvent("写入完毕", 0);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "导出任务(海量)", false);
                   OnUpdateEvent("写入文件数据失败，请检查该文件是否被其它程序使用！", 0);
                   result++;
               }
           }
           if (result == 0)
           {
               AfterUpdateEvent("导出完毕", 0);
           }
           else
           {
               WriteTaskStatus(exportTaskList, false);
               AfterUpdateEvent("导出失败", 0);
           }
           return result;

       }
       

       /// <summary>
       /// 根据导出的记录改变指标状态
       /// </summary>
       /// <param name="TaskInfoIDList"></param>
       /// <param name="isReported"></param>
       private void WriteTaskStatus(string TaskInfoIDList,bool isReported)
       {
           // Moves AcceptStatusNum on every tbTaskOrganInfo row linked to the listed TaskInfoIDs
           // from one value to another, and only on rows that currently hold the expected source
           // value. The two templates are identical text; they differ only in the values formatted
           // in below, which gives two separate transitions.
           string sqlUpdate = " UPDATE tbTaskOrganInfo SET AcceptStatusNum = {0} " +
                              " WHERE (TaskOrganID IN " +
                              "       (SELECT DISTINCT tbTaskOrganInfo.TaskOrganID FROM tbTaskOrganInfo LEFT OUTER JOIN " +
                              "                tbTaskInfo ON tbTaskOrganInfo.TaskInfoID = tbTaskInfo.TaskInfoID " +
                              "          WHERE (tbTaskInfo.TaskInfoID IN ({1}))) AND (tbTaskOrganInfo.AcceptStatusNum = {2}) " +
                              "         )";
						  
						  

           string sqlUpadateOp = " UPDATE tbTaskOrganInfo SET AcceptStatusNum = {0} " +
                              " WHERE (TaskOrganID IN " +
                              "       (SELECT DISTINCT tbTaskOrganInfo.TaskOrganID FROM tbTaskOrganInfo LEFT OUTER JOIN " +
                              "                tbTaskInfo ON tbTaskOrganInfo.TaskInfoID = tbTaskInfo.TaskInfoID " +
                              "          WHERE (tbTaskInfo.TaskInfoID IN ({1}))) AND (tbTaskOrganInfo.AcceptStatusNum = {2}) " +
                              "         )";

           //只保留数字编号，防止拼接进SQL语句的内容被篡改
           string safeIDList = "";
           // Only entries that parse as long survive; a null list is treated as empty.
           foreach (string id in (TaskInfoIDList ?? "").Split(','))
           {
               long idValue;
               if (long.TryParse(id.Trim(), out idValue)) safeIDList += idValue + ",";
           }
           // Example: " 12, x,7" keeps 12 and 7 and becomes "12,7". A list with no numbers becomes
           // "-1", which keeps the IN clause syntactically valid.
           TaskInfoIDList = safeIDList.Length > 0 ? safeIDList.Substring(0, safeIDList.Length - 1) : "-1";

           string opInfo ="";
           // Marking maps 4 to 7 and 6 to 8, and restoring maps 7 back to 4 and 8 back to 6.
           // Because each update matches only its source value, rows in any other status are left
           // alone, and repeating a call changes nothing further.
           if (isReported)
           {
               opInfo = "修改";
               sqlUpdate = string.Format(sqlUpdate,
                                     7,
                                     TaskInfoIDList,
                                     4);

               sqlUpadateOp = string.Format(sqlUpadateOp,
                                       8,
                                       TaskInfoIDList,
                                       6);
           }
           else
           {
               opInfo = "恢复";
               // Arguments are swapped relative to the marking branch, so the new value and the
               // expected old value trade places.
               sqlUpdate = string.Format(sqlUpdate,
                                     4,
                                     TaskInfoIDList,
                                     7);

               sqlUpadateOp = string.Format(sqlUpadateOp,
                                       6,
                                       TaskInfoIDList,
                                       8);
           
           }
           // Status progress goes out through AfterUpdate, not OnUpdate.
           AfterUpdateEvent( string.Format("{0}导出任务的状态",opInfo),0);
           Database db = null;
           try
           {
               // Opens its own connection from the logged-in user's connection string rather than
               // using the static database field.
               db = ConnectionPool.getBaseInstance(RALVAZA.Windows.Controller.LoginUser.CreateInstance().DbConnString);
               // The first statement handles the 4/7 pair and the second the 6/8 pair; both use
               // the same ID list.
               db.ExecuteNonQuery(sqlUpdate);
               db.ExecuteNonQuery(sqlUpadateOp);
               AfterUpdateEvent(string.Format("{0}导出任务的状态完毕", opInfo), 0);
           }
           catch (Exception exp)
           {
               // Failures are reported with msgType 1 and swallowed, so a caller's return value
               // does not show that the status write failed.
               AfterUpdateEvent("改写任务状态失败,原因:" + exp.Message,1);
           
           }
           finally
           {
               // Disposes the connection whether or not the updates succeeded.
               if (db != null) db.Dispose();
           }
       
       }

       /// <summary>
       /// 提取分离摘要
       /// </summary>
       /// <param name="dpk"></param>
       /// <returns></returns>
       private string PhaseDPKtoList(DataPackage dpk)
       {
           // Joins the Tasks dictionary keys with commas; keys "3" and "9" give "3,9".
           string result = "";
           // A null package or null Tasks gives "-1", the same marker an empty dictionary yields
           // below.
           if (dpk == null || dpk.Tasks == null) return "-1";
           foreach(string key in dpk.Tasks.Keys)
           {
               result += key +",";
           }
           // Drops the trailing comma added by the loop.
           if (result.Length > 0) result = result.Substring(0, result.Length - 1);else result="-1";
           return result;
       }
       /// <summary>
       /// 导出本地信息
       /// </summary>
       /// <param name="outFileName"></param>
       /// <returns></returns>
       public int ExportLocInfo(string outFileName)
       {
           // Writes only the local info package to outFileName, with no network step.
           int result = 0;
           byte[] SendBytes = new byte[0];
           DataPackage data =this.CreateDataPackage();
           // DataType 5, as in AutoUpdate, so a file written here matches what AutoUpdate would
           // send.
           data.DataType = 5;
           BeforUpdateEvent("导出本地信息", 0);
           try
           {

               OnUpdateEvent("准备导出本地信息数据，请等候", 0);
               result += dataUpdate.ExportLocInfo(ref data);
               OnUpdateEvent("导出本地信息数据完毕", 0);
               OnUpdateEvent("序列化信息包",0);
           }
           catch ( Exception exp)
           {
               ErrProcessor.WriteLog(exp, "打包本地信息", false);
               OnUpdateEvent("发送本地信息失败,原因:\n\t"+exp.Message, 0);
               result++;
           }
           if (result == 0)
           {
               // Covers an ExportLocInfo that leaves the ref package null, which counts as a
               // failure.
               if (data != null)
               {
                   try
                   {
                       OnUpdateEvent("序列化数据包", 0);
                       SendBytes = this.DataPackageToBytes(data);

                   }
                   catch (Exception exp)
                   {
                       result ++;
                       OnUpdateEvent("压缩转换任务数据失败,原因:\n\t" + exp.Message, 0);
                   }
               }
               else
               {
                   result++;
                   OnUpdateEvent("没有可以导出的任务数据！", 0);
               }
           }
           // Writing happens only when serialization produced bytes; otherwise the target file is
           // not touched.
           if (result == 0 && SendBytes.Length > 0)
           {
               try
               {
                   OnUpdateEvent("准备将数据写入文件", 0);
                   //写入文件
                   System.IO.FileStream fs = new System.IO.FileStream(outFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);
                   // The stream above is opened with FileShare.Write, so other handles may write
                   // to the same file while it is open.
                   System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                   bw.Write(SendBytes);
                   bw.Close();
                   fs.Close();
                   OnUpdateEvent("写入完毕", 0);
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "本地信息数据写入！", false);
                   OnUpdateEvent("本地信息数据写入文件失败,原因:\n\t" + exp.Message, 0);
                   result++;
               }
           }

           if (result == 0)
               AfterUpdateEvent("导出完毕", 0);
           else
               AfterUpdateEvent("导出失败,无可供导出的数据！", 0);
           return result;
       }


       #region 导入(有效数据导入)

       /// <summary>
       /// 导入任务数据
       /// </summary>
       /// <param name="fileName">需要导入的文件名</param>
       /// <param name="IsRewrite">强制覆盖导入(不覆盖则跳过已经存在的数据)</param>
       /// <returns></returns>
       public int Import(string fileName, bool IsRewrite)
       {
           // Reads a package file, then imports its tasks followed by its data, summing both
           // returns into result.
           int result = 0;
           byte[] SendBytes = new byte[0];
           byte[] GetBytes = new byte[0];
           DataPackage data = this.CreateDataPackage();
           BeforUpdateEvent("准备导入任务", 0);

           try
           {
               OnUpdateEvent("解析配置文件", 0);
               //解析文件
               System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open,System.IO.FileAccess.Read, System.IO.FileShare.Read);
               System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
               SendBytes = new byte[fs.Length];
               SendBytes = br.ReadBytes(SendBytes.Length);
               br.Close();
               fs.Close();
               OnUpdateEvent("解析完毕", 0);
               // Decoding failures return null rather than throwing, so this block can complete
               // with data set to null.
               data = BytesToDataPackage(SendBytes);
               OnUpdateEvent("解压转换导入文件数据", 0);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "数据读取！", false);
               OnUpdateEvent("数据读取失败！", 0);
               result++;
           }
           if (result == 0)
           {
               try
               {
                   if (IsCheckImport(data))
                   {
                       //验证通过
                       result += dataUpdate.ImportTask(data);
                       OnUpdateEvent("导入任务数据", 0);
                       // ImportTask runs before ImportData, and IsRewrite is passed through
                       // unchanged.
                       result += dataUpdate.ImportData(data, IsRewrite);
                       OnUpdateEvent("导入指标数据", 0);
                   }
                   else
                   {
                       OnUpdateEvent("无效的数据包", 0);
                   }
               }
               catch (Exception exp)
               {
                   ErrProcessor.WriteLog(exp, "导入数据处理！", false);
                   OnUpdateEvent("导入数据处理失败！", 0);
                   result++;
               }
           }
           else
           {
               // This branch adds a second failure on top of the read failure, so an unreadable
               // file returns 2.
               result++;
               OnUpdateEvent("没有读取到有效数据！", 0);
           
           }
           if (result == 0)
               AfterUpdateEvent("导入完毕", 0);
           else
               AfterUpdateEvent("导入失败,无有效的导入数据！", 0);
           return result;
       }

       /// <summary>
       /// WEB端导入
       /// </summary>
       /// <param name="data"></param>
       /// <param name="sendData"></param>
       /// <returns></returns>
       public int WebImport(byte[] data,out  byte[] sendData)
       {
           // Server-side entry point: decodes the incoming bytes, acts on DataType, and returns
           // any reply package as compressed bytes in sendData. sendData stays an empty array when
           // there is nothing to send back.
           int result = 0;
           sendData = new byte[0];
           DataPackage dp = this.CreateDataPackage();
           DataPackage dp1 = this.CreateDataPackage();
           //接受数据
           try
           {
               // A decode failure is logged inside BytesToDataPackage and comes back as null
               // rather than as an exception.
               dp = BytesToDataPackage(data);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "接收数据解析失败！", false);
               result++;
           }
           //导入数据
           try
           {
               //导入数据
               //如果是发送类型的，可以进行导出交互操作
               DataPackage fliterDp = null;
               // Routing depends only on the DataType set by whoever built the package, for
               // example 5 from AutoUpdate and ExportLocInfo.
               switch (dp.DataType)
               {
                   // DataType 3 packages go to AcceptTaskData and get no reply.
                   case 3:
                       result += dataUpdate.AcceptTaskData(dp);
                       break;
                   // 0 and 5 are exported directly from the received package.
                   case 0:
                   case 5:
                       result += dataUpdate.ExportTaskData(dp, ref dp1);
                       sendData = DataPackageToBytes(dp1);
                       break;
                   // Any other type is exported from dp.Clone() rather than from dp itself.
                   default:
                       fliterDp = dp.Clone();
                       result += dataUpdate.ExportTaskData(fliterDp, ref dp1);
                       sendData = DataPackageToBytes(dp1);
                       break;
               }
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "接收数据解析失败！", false);
               result++;
           }
           return result;
       }

       /// <summary>
       /// 导入验证
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
       private bool IsCheckImport(DataPackage data)
       {
           //此处判断数据合法永远返回TRUE
           return true;
       }

       #endregion

       /// <summary>
       /// 事件，触发信息
       /// </summary>
       public EventHandler BeforUpdate;
       /// <summary>
       /// The handlers are plain public delegate fields, so callers assign or combine them
       /// directly. Each raise builds a MsgArg holding the message and type, and nothing happens
       /// when no handler is attached.
       /// </summary>
       private void BeforUpdateEvent(string Msg,int msgType)
       {
           if (BeforUpdate != null)
           {
               MsgArg e = new MsgArg(Msg, msgType);
               BeforUpdate(this, e);
           }
       }

       /// <summary>
       /// Raised for each progress step; every call site in this class passes msgType 0.
       /// </summary>
       public EventHandler OnUpdate;
       private void OnUpdateEvent(string Msg, int msgType)
       {
           if ( OnUpdate != null)
           {
               MsgArg e = new MsgArg(Msg, msgType);
               OnUpdate(this, e);
           }
       }

       /// <summary>
       /// Raised at the end of each operation and also by WriteTaskStatus, which uses msgType 1 for
       /// its failure message.
       /// </summary>
       public EventHandler AfterUpdate;
       private void AfterUpdateEvent(string Msg, int msgType)
       {
           if (AfterUpdate != null)
           {
               MsgArg e = new MsgArg(Msg, msgType);
               AfterUpdate(this, e);
           }
       }

       
       /// <summary>
       /// 数据包转换为字节 
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
       private byte[] DataPackageToBytes(DataPackage data)
       {
           // Serializes the whole object graph with BinaryFormatter, then compresses it at
           // Deflater.BEST_SPEED; BytesToDataPackage reverses both steps in the opposite order.
           byte[] result = new byte[0];
           System.IO.MemoryStream MS = null;
           try
           {
               System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bff = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
               MS = new System.IO.MemoryStream();
               bff.Serialize(MS, data);
               // BEST_SPEED favours speed over size, which affects network payloads and file sizes
               // alike.
               result = RALVAZA.Tools.ZipLib.ZipTool.CompressBytes(MS.ToArray(), ICSharpCode.SharpZipLib.Zip.Compression.
                                    Deflater.BEST_SPEED);
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp, "", false);
               // The original exception is logged and replaced by one with a fixed message, so
               // callers' catches see only that message.
               throw new Exception("本地数据压缩错误！");
           }
           finally
           {
               if (MS!=null) MS.Close();
           }
           return result;
       }

       /// <summary>
       /// 字节转换数据包
       /// </summary>
       /// <param name="data"></param>
       /// <returns></returns>
       private DataPackage BytesToDataPackage(byte[] data)
       {
           // Returns a fresh empty DataPackage for an empty array, and null when decompression or
           // deserialization fails; errors are logged and never thrown.
           DataPackage result = null;
           System.IO.MemoryStream MS =null;
           try
           {

               if (data.Length > 0)
               {
                   // Decompression comes first, so the bytes must be what DataPackageToBytes
                   // produced.
                   byte[] UnZipData = RALVAZA.Tools.ZipLib.ZipTool.DecompressBytes(data);
                   MS = new System.IO.MemoryStream(UnZipData);
                   System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bff = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                   // The binder limits which types the stream may contain; a disallowed type makes
                   // Deserialize throw, which ends in a null result.
                   bff.Binder = new DataPackageBinder();
                   result = (DataPackage)bff.Deserialize(MS);
               }
               else
                   result = new DataPackage();
           }
           catch (Exception exp)
           {
               ErrProcessor.WriteLog(exp,"",false);
           }
           finally
           { 
               if (MS!=null) MS.Close(); 
           }
           // Callers must be ready for null here, since the catch above leaves result unset.
           return result;
       }

       /// <summary>
       /// 数据包反序列化时只允许的类型
       /// </summary>
       private sealed class DataPackageBinder : System.Runtime.Serialization.SerializationBinder
       {
           /// <summary>
           /// Resolves the assembly-qualified name and rejects it unless IsAllowed accepts the
           /// resolved type.
           /// </summary>
           public override Type BindToType(string assemblyName, string typeName)
           {
               // Passing false makes GetType return null instead of throwing for an unknown name,
               // so both cases end in the same SerializationException.
               Type type = Type.GetType(typeName + ", " + assemblyName, false);
               if (type == null || !IsAllowed(type))
                   throw new System.Runtime.Serialization.SerializationException("不支持的数据类型:" + typeName);
               return type;
           }

           private static bool IsAllowed(Type type)
           {
               // An array is judged by its element type: string[] passes, while an array of a
               // rejected type fails.
               if (type.IsArray) return IsAllowed(type.GetElementType());
               // Every generic argument must pass before the open definition is checked. For
               // example, List<string> passes because string is allowed and List<> sits in
               // System.Collections.Generic; Dictionary<string, System.IO.FileInfo> fails on
               // FileInfo.
               if (type.IsGenericType)
               {
                   foreach (Type arg in type.GetGenericArguments())
                       if (!IsAllowed(arg)) return false;
                   type = type.GetGenericTypeDefinition();
               }
               // Nullable<> matches the open definition produced above, so Nullable<int> passes
               // through its int argument. The serialization holder is matched by FullName rather
               // than by a typeof reference.
               if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                   || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                   || type == typeof(DBNull) || type == typeof(Nullable<>) || type.FullName == "System.UnitySerializationHolder") return true;
               // Any type from the assembly that defines DataPackage is accepted.
               if (type.Assembly == typeof(DataPackage).Assembly) return true;
               // Any remaining type passes only if its namespace is exactly one of these three;
               // sub-namespaces do not match.
               string ns = type.Namespace;
               return ns == "System.Collections" || ns == "System.Collections.Generic" || ns == "System.Data";
           }
       }

       #region :系统表信息

       /// <summary>
       /// Static cache keyed by string and shared by all instances.
       /// </summary>
       private static Dictionary<string, Entity.DataUpdate.TableInfo> _sysTables = new Dictionary<string, GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo>();
       /// <summary>
       /// 系统表信息
       /// </summary>
       internal static Dictionary<string, Entity.DataUpdate.TableInfo> sysTables
       {
           get 
           {
               // Filled on first access and again after any clear. The fill needs database and
               // singleMoudle set by a factory call, and OrgID must parse as int. A fill that
               // yields no entries leaves the count at 0, so the next access tries again.
               if (_sysTables.Count == 0)
               {
                   //初始化系统表文件
                   Controller.DataUpdate.SytemTableDB.FillBase(database, ref _sysTables, int.Parse(singleMoudle.userInfo.OrgID));
               }
               return _sysTables;
           }
       }

       /// <summary>
       /// 清除系统表信息
       /// </summary>
       internal static void ClearSysTablesCache()
       {
           // The next read of sysTables reloads from the database.
           _sysTables.Clear();
       }

       /// <summary>
       /// 远端清除数据交换模块的本地缓存
       /// </summary>
       public static void RemoteClearSysTablesCache()
       {
           // Public entry point for outside callers, with the same effect as ClearSysTablesCache.
           ClearSysTablesCache();
       }
       #endregion
    }
}
