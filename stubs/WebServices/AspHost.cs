// 替身的一部分：ASP.NET 应用域内接收请求的对象，及交给 HttpRuntime 的 HttpWorkerRequest。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace ZHTJ.WebServices
{
    /// <summary>
    /// 一次请求的应答：状态码、头（名、值相间）与内容
    /// </summary>
    [Serializable]
    public class AspResponse
    {
        public int Status = 200;
        public string[] Headers;
        public byte[] Body;
    }

    /// <summary>
    /// 应用域内的宿主对象
    /// </summary>
    public class AspHost : MarshalByRefObject
    {
        /// <summary>
        /// 服务器设置（端口、服务端库、返回给客户端的连接串），供各服务读取
        /// </summary>
        public static NameValueCollection Settings = new NameValueCollection();

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Init(NameValueCollection settings)
        {
            Settings = settings;
            // 无参数构造的 Database 用服务端库
            RALVAZA.Base.DataAccess.Database.DefaultConnString = ServerDatabase.ConnString(settings);
        }

        public AspResponse ProcessRequest(string method, string path, string query, string[] headers, byte[] body)
        {
            Worker wr = new Worker(method, path, query, headers, body);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne();
            AspResponse r = new AspResponse();
            r.Status = wr.Status;
            r.Headers = wr.ResponseHeaders.ToArray();
            r.Body = wr.Output.ToArray();
            return r;
        }
    }

    /// <summary>
    /// 把方法、路径、查询串、请求头和已读入的请求体交给 ASP.NET，并收下应答
    /// </summary>
    internal class Worker : SimpleWorkerRequest
    {
        private readonly string method;
        private readonly string path;
        private readonly string query;
        private readonly string[] headers;
        private readonly byte[] body;
        public int Status = 200;
        public List<string> ResponseHeaders = new List<string>();
        public MemoryStream Output = new MemoryStream();
        public ManualResetEvent Done = new ManualResetEvent(false);

        public Worker(string method, string path, string query, string[] headers, byte[] body)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            this.method = method;
            this.path = path;
            this.query = query;
            this.headers = headers;
            this.body = body;
        }

        /// <summary>
        /// SimpleWorkerRequest itself always reports GET. This returns the request's own method, so
        /// a POST to an .asmx reaches ASP.NET as a POST.
        /// </summary>
        public override string GetHttpVerbName() { return method; }
        public override string GetUriPath() { return path; }
        public override string GetRawUrl() { return query == "" ? path : path + "?" + query; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override int GetTotalEntityBodyLength() { return body.Length; }

        private string Header(string name)
        {
            for (int i = 0; i < headers.Length; i += 2)
                if (string.Equals(headers[i], name, StringComparison.OrdinalIgnoreCase)) return headers[i + 1];
            return null;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return Header(GetKnownRequestHeaderName(index));
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return Header(name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            List<string[]> list = new List<string[]>();
            for (int i = 0; i < headers.Length; i += 2)
                if (GetKnownRequestHeaderIndex(headers[i]) < 0) list.Add(new string[] { headers[i], headers[i + 1] });
            return list.ToArray();
        }

        /// <summary>
        /// SimpleWorkerRequest drops the status and response headers. Here they are kept, so that
        /// AspHost.ProcessRequest can return them.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

        public override void SendKnownResponseHeader(int index, string value)
        {
            ResponseHeaders.Add(GetKnownResponseHeaderName(index));
            ResponseHeaders.Add(value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            ResponseHeaders.Add(name);
            ResponseHeaders.Add(value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream f = File.OpenRead(filename))
            {
                f.Seek(offset, SeekOrigin.Begin);
                byte[] buf = new byte[length];
                int n = f.Read(buf, 0, buf.Length);
                Output.Write(buf, 0, n);
            }
        }

        public override void EndOfRequest() { Done.Set(); }
    }
}
