// Stand-in for the program's web server: the service list (ServiceInfo/ServiceUrl_SimsTalk_PC.xml),
// the ASMX HTTP-POST binding (POST /<Service>.asmx/<Method>, form fields in, string envelope out) and
// the pictures it holds (GET).
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;

namespace StubServer
{
    public class HttpServer
    {
        // every name Common.GetServiceUrl() knows; each service is "<name without Url>.asmx"
        private static readonly string[] ServiceNames = {
            "ResultManagerWebServiceUrl", "UploadImageWebServicesUrl", "HeadAlbumWebService", "WebAdapterServiceUrl",
            "PalettePlayServiceUrl", "ManShowWebServiceUrl", "MessageInfoWebServiceUrl", "CrashInfoUploadWebServiceUrl",
            "NewsDetailWebServiceUrl", "InviteWebServiceUrl", "UserinfoWebServiceUrl" };

        private readonly HttpListener listener = new HttpListener();
        private readonly Services services;
        private readonly string www;
        private readonly string serviceList;

        public HttpServer(int port, Services services, string www, string pingIP)
        {
            this.services = services;
            this.www = www;
            string root = "http://127.0.0.1:" + port + "/";
            StringBuilder list = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<ServiceInfo>\r\n");
            foreach (string name in ServiceNames)
                list.AppendFormat("  <Service name=\"{0}\" url=\"{1}{2}.asmx\" />\r\n", name, root, name.EndsWith("Url") ? name.Substring(0, name.Length - 3) : name);
            list.AppendFormat("  <Service name=\"PingIP\" url=\"{0}\" />\r\n</ServiceInfo>\r\n", pingIP);
            serviceList = list.ToString();
            listener.Prefixes.Add(root);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            int status = 200;
            try
            {
                if (req.HttpMethod == "POST" && path.Contains(".asmx/"))
                {
                    string body;
                    using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    string service = path.Substring(1, path.IndexOf(".asmx/") - 1);
                    string reply = services.Call(service, path.Substring(path.IndexOf(".asmx/") + 6), HttpUtility.ParseQueryString(body, Encoding.UTF8));
                    if (reply == null)
                        Send(ctx, status = 500, "text/plain", "Unknown web method " + path);
                    else
                        Send(ctx, status, "text/xml; charset=utf-8", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<string xmlns=\"http://tempuri.org/\">" + SecurityElement.Escape(reply) + "</string>");
                }
                else if (path == "/ServiceInfo/ServiceUrl_SimsTalk_PC.xml")
                {
                    Send(ctx, status, "text/xml; charset=utf-8", serviceList);
                }
                else
                {
                    string file = Program.LocalFile(www, path);
                    if (req.HttpMethod != "GET" || file == null || !File.Exists(file))
                        Send(ctx, status = 404, "text/plain", "Not found");
                    else
                        Send(ctx, status, path.EndsWith(".png") ? "image/png" : path.EndsWith(".jpg") ? "image/jpeg" : "application/octet-stream", File.ReadAllBytes(file));
                }
            }
            catch (Exception e)
            {
                // an ASMX fault: the client's wrappers log it and give null
                try { Send(ctx, status = 500, "text/plain", e.Message); } catch (Exception) { }
            }
            Console.WriteLine("{0} {1} {2}", req.HttpMethod, path, status);
        }

        private static void Send(HttpListenerContext ctx, int status, string type, string text)
        {
            Send(ctx, status, type, Encoding.UTF8.GetBytes(text));
        }

        private static void Send(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }
}
