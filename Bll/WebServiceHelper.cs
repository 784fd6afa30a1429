/*
 * Calls asmx web methods by plain HTTP POST instead of SOAP. Invoke form-encodes the name=value
 * pairs, posts them to the service URL plus the method name and returns the reply text. If the
 * service wrapped an XML payload inside a string element, Invoke returns the unwrapped payload.
 * InvokeXml is the entry point the service classes use: it turns that text into an XmlDocument and
 * converts any exception into a log entry and a null.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// WebService调用帮助类：以HTTP POST(name=value)方式调用asmx方法，返回应答的xml文本
    /// </summary>
    [Serializable]
    public class WebServiceHelper
    {
        //service地址，如 http://host/UserinfoWebService.asmx
        private string url;

        public WebServiceHelper(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// 调用service方法
        /// </summary>
        /// <param name="methodName">asmx方法名</param>
        /// <param name="paraValue">参数，每项为"参数名=值"，值不需要编码</param>
        /// <returns>应答文本；asmx的string外壳包着xml时返回里面的xml</returns>
        public string Invoke(string methodName, string[] paraValue)
        {
            StringBuilder body = new StringBuilder();
            foreach (string para in paraValue)
            {
                // Each entry is split at its first '=', so the value may contain further '='
                // characters; an entry with no '=' makes Substring throw. Name and value are
                // URL-encoded as UTF-8, so "xmlString=<a/>" is sent as xmlString=%3ca%2f%3e.
                int idx = para.IndexOf('=');
                if (body.Length > 0)
                    body.Append('&');
                body.Append(HttpUtility.UrlEncode(para.Substring(0, idx), Encoding.UTF8));
                body.Append('=');
                body.Append(HttpUtility.UrlEncode(para.Substring(idx + 1), Encoding.UTF8));
            }
            byte[] data = Encoding.UTF8.GetBytes(body.ToString());

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url.TrimEnd('/') + "/" + methodName);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            req.ContentLength = data.Length;
            req.Timeout = 20000;
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            string result;
            // A non-success HTTP status or a timeout throws from GetResponse, and Invoke does not
            // catch it.
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            using (StreamReader reader = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
            {
                result = reader.ReadToEnd();
            }

            //asmx返回string时为 <string xmlns="http://tempuri.org/">&lt;response&gt;...</string>
            XmlDocument xmldoc;
            try
            {
                // Text that does not parse as XML is returned unchanged.
                xmldoc = Common.StringToXml(result);
            }
            catch (Exception)
            {
                return result;
            }
            string inner = xmldoc.DocumentElement.InnerText.Trim();
            // Only a string root whose text starts with '<' is unwrapped. A string root holding
            // plain text, such as an ID, returns the whole reply, wrapper included.
            return xmldoc.DocumentElement.LocalName == "string" && inner.StartsWith("<") ? inner : result;
        }

        /// <summary>
        /// 调用service方法并转为XmlDocument；出错时记录日志并返回null
        /// </summary>
        public XmlDocument InvokeXml(string serviceName, string methodName, string[] paraValue)
        {
            try
            {
                return Common.HtmlToXml(Invoke(methodName, paraValue));
            }
            catch (Exception e)
            {
                Common.logManager.AddLog("\r\n\r\n*" + serviceName + "异常", "[" + methodName + "]" + e.Message);
                return null;
            }
        }
    }
}
