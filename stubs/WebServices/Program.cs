// 替身：DataUpdateServer.asmx 与 LoginService.asmx 所在的网站服务器（原为 IIS）。
// Mono 自带的 System.Web 经 ApplicationHost.CreateApplicationHost 承载本目录下的 .asmx；
// HttpListener 在 ASP.NET 应用域之外监听 127.0.0.1，把每个请求交给应用域内的 AspHost。
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Hosting;

namespace ZHTJ.WebServices
{
    public static class Program
    {
        /// <summary>
        /// 启动：WebServices.exe [Port=端口] [ServerDb=服务端库文件] [SchemaFile=表结构文件] [ClientConnString=返回给应用端的连接串]
        /// 未给出的取 WebServices.exe.config 的 appSettings
        /// </summary>
        public static int Main(string[] args)
        {
            NameValueCollection settings = new NameValueCollection(ConfigurationManager.AppSettings);
            foreach (string arg in args)
            {
                int i = arg.IndexOf('=');
                if (i > 0) settings[arg.Substring(0, i)] = arg.Substring(i + 1);
            }
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            settings["ServerDb"] = Path.GetFullPath(settings["ServerDb"]);
            ServerDatabase.Prepare(settings);
            WebHost host = new WebHost(AppDomain.CurrentDomain.BaseDirectory, settings);
            host.Start();
            Console.WriteLine("http://127.0.0.1:" + host.Port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }

    /// <summary>
    /// 监听 127.0.0.1 的网站宿主（ASP.NET 应用域之外）
    /// </summary>
    public class WebHost
    {
        private readonly string physicalDir;
        private readonly NameValueCollection settings;
        private HttpListener listener;
        private AspHost aspHost;
        public int Port;

        public WebHost(string physicalDir, NameValueCollection settings)
        {
            this.physicalDir = physicalDir;
            this.settings = settings;
            this.Port = int.Parse(settings["Port"]);
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// 应用域（web.config 或程序集变动时 ASP.NET 会卸载它）不在时重新建立
        /// </summary>
        private AspHost GetAspHost()
        {
            lock (this)
            {
                if (aspHost == null)
                {
                    CopyToBin();
                    aspHost = (AspHost)ApplicationHost.CreateApplicationHost(typeof(AspHost), "/", physicalDir);
                    aspHost.Init(settings);
                }
                return aspHost;
            }
        }

        /// <summary>
        /// ASP.NET 应用域只在网站的 bin 目录里找程序集：把本目录的程序集（及其 dllmap 配置）复制过去
        /// </summary>
        private void CopyToBin()
        {
            string bin = Path.Combine(physicalDir, "bin");
            Directory.CreateDirectory(bin);
            foreach (string f in Directory.GetFiles(physicalDir))
            {
                if (!(f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".dll.config"))) continue;
                string to = Path.Combine(bin, Path.GetFileName(f));
                if (!File.Exists(to) || File.GetLastWriteTimeUtc(to) != File.GetLastWriteTimeUtc(f) || new FileInfo(to).Length != new FileInfo(f).Length)
                {
                    File.Copy(f, to, true);
                    File.SetLastWriteTimeUtc(to, File.GetLastWriteTimeUtc(f));
                }
            }
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Serve(ctx); });
            }
        }

        private void Serve(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse resp = ctx.Response;
            try
            {
                byte[] body = new byte[0];
                if (req.HasEntityBody)
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        req.InputStream.CopyTo(ms);
                        body = ms.ToArray();
                    }
                }
                string[] headers = new string[req.Headers.Count * 2];
                for (int i = 0; i < req.Headers.Count; i++)
                {
                    headers[2 * i] = req.Headers.GetKey(i);
                    headers[2 * i + 1] = req.Headers.Get(i);
                }
                AspResponse r;
                try
                {
                    r = GetAspHost().ProcessRequest(req.HttpMethod, req.Url.AbsolutePath, req.Url.Query.TrimStart('?'), headers, body);
                }
                catch (AppDomainUnloadedException)
                {
                    lock (this) aspHost = null;
                    r = GetAspHost().ProcessRequest(req.HttpMethod, req.Url.AbsolutePath, req.Url.Query.TrimStart('?'), headers, body);
                }
                resp.StatusCode = r.Status;
                for (int i = 0; i < r.Headers.Length; i += 2)
                {
                    string name = r.Headers[i];
                    if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                        || name.Equals("Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) resp.ContentType = r.Headers[i + 1];
                    else resp.AddHeader(name, r.Headers[i + 1]);
                }
                resp.ContentLength64 = r.Body.Length;
                resp.OutputStream.Write(r.Body, 0, r.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { resp.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { resp.Close(); } catch (Exception) { }
            }
        }
    }
}
