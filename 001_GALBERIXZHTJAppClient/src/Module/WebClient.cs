/*
 * Implements IWebData by sending a byte package to the data update web service and returning the
 * server's reply bytes. DataUpdate gets the user from LoginUser and calls RemoteUpdate, which
 * builds the service URL and first tries the plain DataUpdate2 call through
 * RemoteUpdate_unEncrypt. Only when that call throws does it go on to an RSA key exchange with
 * PKExchange and an encrypted DataUpdate call. Error text is kept in ErrMassge and read back
 * through GetErrMsg.
 */
using System;
using System.Net;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Controller;
using GALBERIX.ZHTJ.Lib.Entity;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.AppClient.DataUpdate;


namespace GALBERIX.ZHTJ.AppClient.Module
{
	public class WebClient : IWebData
	{
		/// <summary>
		/// Starts empty and is overwritten by each DataUpdate call.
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

		public WebClient()
		{
			ErrMassge = string.Empty;
		}
		#region IWebData 成员

		/// <summary>
		/// The integer status from RemoteUpdate is dropped, so callers tell failure from success by
		/// reading GetErrMsg after this returns.
		/// </summary>
		public byte[] DataUpdate(byte[] sendData)
		{
			WinUser user = RALVAZA.Windows.Controller.LoginUser.CreateInstance();

			byte[] outPackage = new byte[]{};

			RemoteUpdate(ref user, sendData, out outPackage, out ErrMassge);

			return outPackage;
		}
		public string GetErrMsg()
		{
			return ErrMassge;
		}
		#endregion

		#region Private


		/// <summary>
		/// 与远程服务器交换信息，传输数据。
        /// 2008.9.16修改
		/// </summary>
		/// <param name="user">用户证书对象，包含用户名或密码等</param>
		/// <param name="inPackage">输入:发送至服务器的信息包</param>
		/// <param name="outPackage">输出:从服务器返回的信息包,内容与发送信息包相同</param>
		/// <param name="strErrMsg">输出:错误信息,如无错，返回空字符串。</param>
		/// <returns>返回值：用于判定程序执行完成的状态，
		/// 返回0:程序执行完成。返回1:程序未执行完成:返回信息丢失
		/// 返回2:程序未执行完成:返回输出包长度为0,返回3程序未执行完成:服务器连接失败</returns>
		private static int RemoteUpdate(ref WinUser user, byte[] inPackage, out byte[] outPackage, out string strErrMsg)
		{
			strErrMsg = "";
			outPackage=new byte[]{};
			DataUpdateServer Service = new DataUpdateServer();
			Service.Timeout = 1200000;
			// The Timeout in force is this later value: 600000 ms, ten minutes.
			Service.Timeout = 600000;
			string url ="";
			try
			{
				#region
				//计算IP地址是否有效
				if (user.ServerIP != null)
				{
					// Same URL rule as in CustomDataUpMoudle: a scheme is added when missing and
					// "DataUpdateServer.asmx" is appended after a slash. A null ServerIP returns
					// status 1.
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
					Service.Url = url;
				}
				else
				{
					strErrMsg = "服务器地址错误";
					return 1;
				}
				if (user.ServerProxy != "")
				{
					Service.Proxy = new WebProxy(user.ServerProxy);
				}
				#endregion

				//对于某些局部的方法（不牵涉到密钥的方法可以用非加密的方式，从而加快访问速度）,调用不加密的函数	
				if (RemoteUpdate_unEncrypt(ref user, Service, inPackage, out outPackage, out strErrMsg))
				{
					// RemoteUpdate_unEncrypt returns true whenever DataUpdate2 does not throw, so
					// the encrypted path below is reached only after that call raised an
					// exception.
					return 0;
				}

				#region 密钥交换
				//客户端产生密钥，将公钥发送至服务器
				RALVAZA.Base.Utility.RSAserver clientRSA = new RALVAZA.Base.Utility.RSAserver();

				// The private key string is saved for the fresh RSAserver that decrypts the reply.
				byte[] bytClientPPublicKey = clientRSA.StrToByteArray(clientRSA.PublicKey);
				string strClientPrivateKey = clientRSA.PrivateKey;
				
				//调用密钥交换协议,客户端将公钥发送到服务器
				byte[] bytServerPublicKey ;   //服务器公钥
				// Unlike PKExchange2, this exchange passes the user name and key serial number
				// instead of a session id.
				Service.PKExchange(user.UserName, user.KeySerialNum,bytClientPPublicKey, out bytServerPublicKey, out strErrMsg);
				//客户端得到服务器返回的公钥
				if((bytServerPublicKey.Length > 0) && (strErrMsg == ""))
				{
					// Reached only when a key came back and the message is exactly empty;
					// otherwise the method returns status 1 with the server text prefixed.
					clientRSA.PublicKey = clientRSA.ByteArrayToStr(bytServerPublicKey);
					#endregion

					#region  加密、交换、解密
					//客户端使用服务器公钥加密对象
					byte[] encryptPackage = clientRSA.Encrypt(inPackage);
					clientRSA = null;
					//客户端和服务器端交换加密的对象
					byte[] encrtptOut;
				 
					// Any server message from this call stays in strErrMsg, but the status
					// returned is 0 either way.
					Service.DataUpdate(user.UserName, user.KeySerialNum,encryptPackage, out encrtptOut, out strErrMsg);

					//客户端产生RSA对象[使用自己的私钥解密信息]
					clientRSA = new RALVAZA.Base.Utility.RSAserver();

					clientRSA.PrivateKey = strClientPrivateKey; //客户端私钥
					// The decrypted bytes go straight out; no decompression step is applied here.
					outPackage = clientRSA.Decrypt(encrtptOut);
			  
					return 0;
					#endregion
				}
				else
				{
					strErrMsg = "服务器交互失败！错误原因:\t" + strErrMsg;
					return 1;
				}

			}
			catch (Exception e)
			{
				// Exceptions return status 2, with any earlier message followed by the exception
				// text.
				strErrMsg = "服务器交互失败！错误原因:\t" + strErrMsg + e.Message;
				return 2;
			}
			finally
			{
				Service.Dispose();
				Service = null;
			}
		}
	

		/// <summary>
		/// 与远程服务器交换信息,传输数据(服务器端为处于校验状态,传递数据为未加密状态)
		/// </summary>
		/// <param name="user"></param>
		/// <param name="inPackage"></param>
		/// <param name="outPackage"></param>
		/// <param name="strErrMsg"></param>
		/// <returns></returns> 
		private static bool RemoteUpdate_unEncrypt(ref WinUser user, DataUpdateServer service, byte[] inPackage, out byte[] outPackage, out string strErrMsg)
		{
			strErrMsg = "";
			outPackage=new byte[]{};
			try
			{
				// The integer result is not inspected; only an exception makes this method return
				// false.
				int intOut=service.DataUpdate2(user.UserName, user.KeySerialNum,inPackage, out outPackage, out strErrMsg);
				return true;
			}
			catch (Exception e)
			{
				strErrMsg = "服务器交互失败！错误原因:\t" + strErrMsg + e.Message;
				return false;
			}
			finally
			{
				service.Dispose();
				service = null;
			}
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
			// The null check is needed because the delegates are public fields that callers may
			// leave unset.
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

		#region log
		/// <summary>
		/// 写日志，用于调试分析。
		/// </summary>
		/// <param name="data"></param>
		/// <param name="OutFileName"></param>
		private static void WriteLog(byte[] data, string OutFileName)
		{
			try
			{
				// FileMode.Create creates or truncates the file, so each call replaces earlier
				// output; any IO error is ignored by the empty catch.
				using (System.IO.FileStream stream = new System.IO.FileStream(OutFileName, System.IO.FileMode.Create))
				{
					System.IO.BinaryWriter w = new System.IO.BinaryWriter(stream);
					w.Write(data);
					w.Close();
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}

}
