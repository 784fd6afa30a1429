/*
 * Fetches news details by date from a remote service: the request XML is sent as the xmlString
 * argument of GetNewsDetailByDate, and the returned text is parsed with Common.HtmlToXml.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// NewsDetailWebService 的摘要说明
    /// </summary>
    [Serializable]
    public class NewsDetailWebService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.NewsDetailWebServiceUrl);

        /// <summary>
        /// 根据时间获取新闻
        /// </summary>
        /// <param name="requestXML"></param>
        /// <returns></returns>
        public XmlDocument GetNewsDetailByDate(string requestXML)
        {
            try
            {
                string[] paraValue = { "xmlString=" + requestXML };
                string result = helper.Invoke("GetNewsDetailByDate", paraValue);
                return Common.HtmlToXml(result);
            }
            catch (Exception e)
            {
                Common.logManager.AddLog("\r\n\r\n*NewsDetailWebService异常", "[GetNewsDetailByDate]" + e.Message);
                // On any exception the message is logged and null is returned instead of throwing,
                // so callers must test the result for null.
                return null;
            }
        }

    }
}
