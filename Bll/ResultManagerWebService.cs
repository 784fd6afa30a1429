/*
 * Calls the result service's two asmx methods: AddResult starts a combine job, and
 * GetResultPathByID looks up the finished image. Each sends its request XML as form field
 * xmlString. A failed call is logged and returns null rather than throwing.
 */
using System;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// ResultManagerWebService 合成结果图
    /// </summary>
    [Serializable]
    public class ResultManagerWebService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.ResultManagerWebServiceUrl);

        /// <summary>
        /// 添加合成任务，返回 response/code、response/sentenceId
        /// </summary>
        public XmlDocument AddResult(string requestXML)
        {
            return helper.InvokeXml("ResultManagerWebService", "AddResult", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 根据任务ID获取结果图地址，返回 response/code、response/imagePath
        /// </summary>
        public XmlDocument GetResultPathByID(string requestXML)
        {
            return helper.InvokeXml("ResultManagerWebService", "GetResultPathByID", new string[] { "xmlString=" + requestXML });
        }
    }
}
