/*
 * Fetches task and message lists from the data update web service and uploads messages to it.
 * Progress goes to the caller through three delegate fields. Each public method gets the user from
 * LoginUser, and each network path runs the same sequence. NetworkCheck points a fresh
 * DataUpdateServer at the user's server, and a client RSA key pair is made. Its public key is
 * swapped for the server's via PKExchange2, then the NetWorkPackage is encrypted with the server
 * key, compressed and sent; any reply is decompressed and then decrypted with the client private
 * key.
 */
using System;
using System.Collections;
using System.Data;
using System.Net;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Controller;
using GALBERIX.ZHTJ.Lib;
using GALBERIX.ZHTJ.Lib.Entity;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.AppClient.DataUpdate;
using Tools = RALVAZA.Tools.ZipLib.ZipTool;


namespace GALBERIX.ZHTJ.AppClient.Module
{

	public class CustomDataUpMoudle
	{
		/// <summary>
		/// Holds the error text from the last DataUpdate or DataUpdate_Msg call;
		/// DataUpdate_MsgUpLoad reports through its own out parameter instead.
		/// </summary>
		public string ErrMassge;

		/// <summary>
		/// 更新开始前事件
		/// </summary>
		public EventHandler BeforUpdate;

		/// <summary>
		/// 更新中事件（向调用者报告进度）
		/// </summary>
		public EventHandler OnUpdate;

		/// <summary>
		/// 更新结束事件
		/// </summary>
		public EventHandler AfterUpdate;

		public CustomDataUpMoudle()
		{
			
		}
		#region 数据交换相关接口
		/// <summary>
		/// Fires BeforUpdate once and lets GetTaskList report each step through OnUpdate. It fires
		/// AfterUpdate once GetTaskList returns, whether or not the fetch worked. The cast of
		/// TransportData to DataSet sits outside any try, so a reply carrying another type throws
		/// InvalidCastException to the caller; a null package returns null with the reason left in
		/// ErrMassge.
		/// </summary>
		public DataSet DataUpdate()
		{
			WinUser user = LoginUser.CreateInstance();

			byte[] outPackage = new byte[]{};
			BeforUpdateEvent("准备连接服务器，获取任务列表", 1);
			NetWorkPackage package=GetTaskList(ref user, out ErrMassge);
			AfterUpdateEvent("网络数据获取完毕", 1);
			if (package!=null)
				return (DataSet)package.TransportData;
			else
				return null;
		}
		/// <summary>
		/// Same flow as DataUpdate, but LocalMsgList is sent as the request payload through
		/// GetMsgList and the reply is the message list.
		/// </summary>
		public DataSet DataUpdate_Msg(string LocalMsgList)
		{
			WinUser user = LoginUser.CreateInstance();

			byte[] outPackage = new byte[]{};
			BeforUpdateEvent("准备连接服务器，获取消息列表", 1); 
			NetWorkPackage package=GetMsgList(ref user,LocalMsgList,out ErrMassge);
				AfterUpdateEvent("网络数据获取完毕", 1);
			if (package!=null)
				return (DataSet)package.TransportData;
			else
				return null;
		}
		/// <summary>
		/// Returns true only when WebImportMsg leaves strErrMsg empty after trimming; a failed
		/// network check, a failed key exchange, a server message or any exception returns false.
		/// BeforUpdate fires at the start, but no AfterUpdate is fired here, so the end of the
		/// upload shows only through OnUpdate.
		/// </summary>
		public bool DataUpdate_MsgUpLoad(DataSet msgInfoDS,DataSet msgDetailInfo, out string strErrMsg)
		{
			//初始化
			WinUser user = LoginUser.CreateInstance();
			DataUpdateServer Service = new DataUpdateServer();

			BeforUpdateEvent("准备连接服务器，准备上传消息", 1);

			try
			{
				// NetworkCheck sets the service Url and optional proxy, so it has to run before
				// the service calls below, which use that Url.
				bool blCheck = NetworkCheck(user,ref Service,out strErrMsg);
				if(!blCheck)  //串连检查不成功
					return false;

				//客户端产生密钥，将公钥发送至服务器
				RALVAZA.Base.Utility.RSAserver clientRSA = new RALVAZA.Base.Utility.RSAserver();
				// The client's own public key goes to the server as bytes in the key exchange
				// below.
				byte[] bytClientPPublicKey = clientRSA.StrToByteArray(clientRSA.PublicKey);
				string strClientPrivateKey = clientRSA.PrivateKey;

				// 准备发送数据包对象  历史信息对象 消息详细信息对象
				OnUpdateEvent("打包上传数据", 1);
				NetWorkPackage package = new NetWorkPackage();
				ArrayList al = new ArrayList();
				// TransportData is an ArrayList with a single element: a two-item DataSet array
				// holding message info first and message detail second.
				al.Add(new DataSet[] {msgInfoDS,msgDetailInfo});
				package.UserSerialNum = user.UserName; //用户登陆名
				package.PassWord = user.KeySerialNum; //用户密码
				package.TransportData = al; //传输数据
				OnUpdateEvent("打包完毕", 1);

				#region //密钥交换
				OnUpdateEvent("连接服务器,获取服务器数据加密密钥", 1);
				//调用密钥交换协议,客户端将公钥发送到服务器
				byte[] bytServerPublicKey = null;//指定null，否则服务器端返回错误
				// The same package.SessionGUID is passed here and again to WebImportMsg below.
				Service.PKExchange2(package.SessionGUID, bytClientPPublicKey, out bytServerPublicKey, out strErrMsg);
				// Counts as failure only when the server sent both a non-empty message and an
				// empty key; a message that comes with a key lets the upload go on.
				if((strErrMsg.Trim() != "")&&(bytServerPublicKey.Length == 0))
				{
					OnUpdateEvent("获取密钥失败！原因：" + strErrMsg, 2);
					return false;
				}
				OnUpdateEvent("获取完毕", 1);
				#endregion

				#region 加密数据
				OnUpdateEvent("使用服务器密钥加密发送数据", 1);
				// From here this object encrypts with the server's public key, not with the
				// client's own.
				clientRSA.PublicKey = clientRSA.ByteArrayToStr(bytServerPublicKey);
				//客户端使用服务器公钥加密对象
				byte[] encryptPackage = clientRSA.Encrypt(package);
				OnUpdateEvent("加密完毕", 1);
				#endregion

				#region 压缩发送数据
				OnUpdateEvent("压缩发送数据", 1);
				// Compression follows encryption, so the reply path and the server side decompress
				// before decrypting.
				encryptPackage = Tools.CompressBytes(encryptPackage);
				OnUpdateEvent("压缩完毕", 1);
				#endregion

				#region 通过WEB服务上传数据
				OnUpdateEvent("发送数据,等待服务器返回信息", 1);
				//客户端和服务器端交换加密的对象
				Service.WebImportMsg(package.SessionGUID, encryptPackage,  out strErrMsg);
				OnUpdateEvent("返回信息获取完毕", 1);
				#endregion

				if(strErrMsg.Trim() == "")//无信息返回 返回true
				{
					OnUpdateEvent("上传消息成功", 1);
					return true;
				}
				else
				{
					// A non-empty reply is a server message, shown at level 1 and returned as
					// false.
					OnUpdateEvent("服务器返回信息:\n\t" + strErrMsg, 1);
					return false;
				}
			}
			catch(Exception e)
			{
				// Replaces any message set earlier and reports the exception text at level 2.
				strErrMsg = "上传消息出现异常！原因:\n\t" + e.Message;
				OnUpdateEvent(strErrMsg, 2);
				return false;
			}
			finally
			{
				// Runs on every return path, including the early returns after NetworkCheck or the
				// key exchange.
				Service.Dispose();
				Service = null;
			}
		}

		#endregion

		#region Private
		/// <summary>
		///与服务器交互的数据交换协议
		/// </summary>
		/// <param name="user"></param>
		/// <param name="strErrMsg"></param>
		/// <returns></returns>
		private NetWorkPackage GetTaskList(ref WinUser user, out string strErrMsg)
		{
			strErrMsg = "";
			// A fresh proxy for each call, released in the finally block.
			DataUpdateServer Service = new DataUpdateServer();

			try
			{
				bool blCheck = NetworkCheck(user,ref Service,out strErrMsg);
				if(!blCheck)  //串连检查不成功
					return null;

				//客户端产生密钥，将公钥发送至服务器
				RALVAZA.Base.Utility.RSAserver clientRSA = new RALVAZA.Base.Utility.RSAserver();
				// The private key string is saved now because the reply is decrypted by a new
				// RSAserver that is given only this key.
				byte[] bytClientPPublicKey = clientRSA.StrToByteArray(clientRSA.PublicKey);
				string strClientPrivateKey = clientRSA.PrivateKey;

				// 准备发送数据包对象
				NetWorkPackage package = new NetWorkPackage();
				package.UserSerialNum = user.UserName;
				package.PassWord = user.KeySerialNum;

				#region //密钥交换
				OnUpdateEvent("连接服务器,获取服务器数据加密密钥", 1);
				//调用密钥交换协议,客户端将公钥发送到服务器
				byte[] bytServerPublicKey = null;//指定null，否则服务器端返回错误
				Service.PKExchange2(package.SessionGUID, bytClientPPublicKey, out bytServerPublicKey, out strErrMsg);
				// Same failure rule as the upload: a message and an empty key are both needed to
				// stop here.
				if((strErrMsg.Trim() != "")&&(bytServerPublicKey.Length == 0))
				{
					OnUpdateEvent("获取密钥失败！原因：" + strErrMsg, 2);
					return null;
				}
				OnUpdateEvent("获取完毕", 1);
				#endregion

				#region 加密数据
				OnUpdateEvent("使用服务器密钥加密发送数据", 1);
				clientRSA.PublicKey = clientRSA.ByteArrayToStr(bytServerPublicKey);
				//客户端使用服务器公钥加密对象
				byte[] encryptPackage = clientRSA.Encrypt(package);
				OnUpdateEvent("加密完毕", 1);
				#endregion

				#region 压缩发送数据
				OnUpdateEvent("压缩发送数据", 1);
				encryptPackage = Tools.CompressBytes(encryptPackage);
				OnUpdateEvent("压缩完毕", 1);
				#endregion

				#region 通过WEB服务请求最新数据
				OnUpdateEvent("发送数据,等待服务器返回数据", 1);
				//客户端和服务器端交换加密的对象
				byte[] encrtptOut;
				// Sends the encrypted request and receives the encrypted task list in encrtptOut.
				Service.GetPublishTasks(package.SessionGUID, encryptPackage, out encrtptOut, out strErrMsg);
				OnUpdateEvent("数据获取完毕", 1);
				#endregion

				if(strErrMsg.Trim() == "")//无错误信息返回
				{
					//解压缩
					OnUpdateEvent("解压缩返回数据", 1);
					// Reverses the request order: decompress first, then decrypt.
					encrtptOut = Tools.DecompressBytes(encrtptOut);

					//解密
					OnUpdateEvent("解密返回数据", 1);
					//客户端产生RSA对象[使用自己的私钥解密信息]
					clientRSA = new RALVAZA.Base.Utility.RSAserver();
					clientRSA.PrivateKey = strClientPrivateKey; //客户端私钥
					package = (NetWorkPackage)clientRSA.DecryptObject(encrtptOut);
					OnUpdateEvent("解密完毕", 1);
					// This package's TransportData is what DataUpdate casts to DataSet.
					return package;
				}
				else
				{
					// A server message ends in null, with the text left in strErrMsg for the
					// caller.
					OnUpdateEvent("数据获取出现异常！原因:\n\t" + strErrMsg, 1);
					return null;
				}
			}
			catch(Exception e)
			{
				strErrMsg = "服务器出现异常！原因:\n\t" + e.Message;
				OnUpdateEvent(strErrMsg, 2);
				return null;
			}
			finally
			{
				Service.Dispose();
				Service = null;
			}
		}
		
		/// <summary>
		/// Same steps as GetTaskList, except that LocalMsgList travels as TransportData and the
		/// request goes to GetClientMsg.
		/// </summary>
		private NetWorkPackage GetMsgList(ref WinUser user,string LocalMsgList, out string strErrMsg)
		{
			strErrMsg = "";
			DataUpdateServer Service = new DataUpdateServer();

			try
			{
				bool blCheck = NetworkCheck(user,ref Service,out strErrMsg);
				if(!blCheck)  //串连检查不成功
					return null;

				//客户端产生密钥，将公钥发送至服务器
				RALVAZA.Base.Utility.RSAserver clientRSA = new RALVAZA.Base.Utility.RSAserver();
				byte[] bytClientPPublicKey = clientRSA.StrToByteArray(clientRSA.PublicKey);
				string strClientPrivateKey = clientRSA.PrivateKey;

				// 准备发送数据包对象
				NetWorkPackage package = new NetWorkPackage();
				package.UserSerialNum = user.UserName;
				package.PassWord = user.KeySerialNum;
				package.TransportData = LocalMsgList;
				#region //密钥交换
				OnUpdateEvent("连接服务器,获取服务器数据加密密钥", 1);
				//调用密钥交换协议,客户端将公钥发送到服务器
				byte[] bytServerPublicKey =null;
				Service.PKExchange2(package.SessionGUID, bytClientPPublicKey, out bytServerPublicKey, out strErrMsg);
				if((strErrMsg.Trim() != "")&&(bytServerPublicKey.Length == 0))
				{
					OnUpdateEvent("获取密钥失败！原因：" + strErrMsg, 2);
					return null;
				}
				OnUpdateEvent("获取完毕", 1);
				#endregion

				#region 加密数据
				OnUpdateEvent("使用服务器密钥加密发送数据", 1);
				clientRSA.PublicKey = clientRSA.ByteArrayToStr(bytServerPublicKey);
				//客户端使用服务器公钥加密对象
				byte[] encryptPackage = clientRSA.Encrypt(package);
				OnUpdateEvent("加密完毕", 1);
				#endregion

				#region 压缩发送数据
				OnUpdateEvent("压缩发送数据", 1);
				encryptPackage = Tools.CompressBytes(encryptPackage);
				OnUpdateEvent("压缩完毕", 1);
				#endregion

				#region 通过WEB服务请求最新数据
				OnUpdateEvent("发送数据,等待服务器返回数据", 1);
				//客户端和服务器端交换加密的对象
				byte[] encrtptOut;
				Service.GetClientMsg(package.SessionGUID, encryptPackage, out encrtptOut, out strErrMsg);
				OnUpdateEvent("数据获取完毕", 1);
				#endregion

				if(strErrMsg.Trim() == "")//无错误信息返回
				{
					//解压缩
					OnUpdateEvent("解压缩返回数据", 1);
					encrtptOut = Tools.DecompressBytes(encrtptOut);

					//解密
					OnUpdateEvent("解密返回数据", 1);
					//客户端产生RSA对象[使用自己的私钥解密信息]
					clientRSA = new RALVAZA.Base.Utility.RSAserver();
					clientRSA.PrivateKey = strClientPrivateKey; //客户端私钥
					package = (NetWorkPackage)clientRSA.DecryptObject(encrtptOut);
					OnUpdateEvent("解密完毕", 1);
					return package;
				}
				else
				{
					OnUpdateEvent("数据获取出现异常！原因:\n\t" + strErrMsg, 1);
					return null;
				}
			}
			catch(Exception e)
			{
				strErrMsg = "服务器出现异常！原因:\n\t" + e.Message;
				OnUpdateEvent(strErrMsg, 2);
				return null;
			}
			finally
			{
				Service.Dispose();
				Service = null;
			}
		}

		/// <summary>
		/// 串连网络服务器检查
		/// </summary>
		/// <param name="user">用户</param>
		/// <param name="service">网络对象</param>
		/// <param name="strErrMsg">出错信息</param>
		/// <returns>检查是否通过</returns>
		private bool NetworkCheck(WinUser user,ref DataUpdateServer service,out string strErrMsg)
		{
			OnUpdateEvent("检查服务器IP地址有效性", 1);
			string url ="";
			strErrMsg = "";
			if (user.ServerIP != null)
			{
				url = user.ServerIP;
				if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
					&& !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					url = "http://" + url;
				}
				if (!url.EndsWith("/"))
				{
					url += "/";
				}
				url += "DataUpdateServer.asmx";
				service.Url = url;
			}
			else
			{
				strErrMsg = "服务器地址错误";
				OnUpdateEvent(strErrMsg, 2);
				return false;
			}
			// A proxy is set only when ServerProxy differs from the empty string; otherwise the
			// service's Proxy is left as it is.
			if (user.ServerProxy != "")
			{
				service.Proxy = new WebProxy(user.ServerProxy);
			}
			OnUpdateEvent("检查完毕", 1);
			return true;
		}
		#endregion

		#region  Event Trigger
		/// <summary>
		/// 向调用者报告开始进度
		/// </summary>
		/// <param name="Msg">信息文本</param>
		/// <param name="msgType">信息级别。1：普通信息，给用户看的。2：程序级别的日志信息,给管理员看</param>
		private void BeforUpdateEvent(string Msg, int msgType)
		{
			// The null check is needed because the delegates are plain public fields that callers
			// may leave unset. The MsgArg travels as EventArgs, so handlers cast it to read the
			// text and level.
			if (this.BeforUpdate != null)
			{
				MsgArg e = new MsgArg(Msg, msgType);
				this.BeforUpdate(this, e);
			}
		}

		/// <summary>
		/// 向调用者报告当前更新进度
		/// </summary>
		/// <param name="Msg">信息文本</param>
		/// <param name="msgType">信息级别。1：普通信息，给用户看的。2：程序级别的日志信息,给管理员看</param>
		private void OnUpdateEvent(string Msg, int msgType)
		{
			if (this.OnUpdate != null)
			{
				MsgArg e = new MsgArg(Msg, msgType);
				this.OnUpdate(this, e);
			}
		}

		/// <summary>
		/// 向调用者报告结束进度
		/// </summary>
		/// <param name="Msg">信息文本</param>
		/// <param name="msgType">信息级别。1：普通信息，给用户看的。2：程序级别的日志信息,给管理员看</param>
		private void AfterUpdateEvent(string Msg, int msgType)
		{
			if (this.AfterUpdate != null)
			{
				MsgArg e = new MsgArg(Msg, msgType);
				this.AfterUpdate(this, e);
			}
		}
		#endregion
	}

}
