/*
 * Queries message records from a remote service: the condition string is sent to the
 * GetMessageInfoByXmlCondition operation through a helper built from the message service URL, and
 * the reply is parsed with Common.HtmlToXml.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// MessageInfoWebService 的摘要说明
    /// </summary>
    [Serializable]
    public class MessageInfoWebService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.MessageInfoWebServiceUrl);
        /// <summary>
        /// 根据条件获取消息信息 
        /// </summary>
        /// <param name="whereStr"></param>
        /// <returns></returns>
        public XmlDocument GetMessageInfoByXmlCondition(string whereStr)
        {
            try
            {
                string[] paraValue = { "condition=" + whereStr };
                string result = helper.Invoke("GetMessageInfoByXmlCondition", paraValue);
                return Common.HtmlToXml(result);
            }
            catch (Exception e)
            {
                Common.logManager.AddLog("\r\n\r\n*MessageInfoWebService异常","[GetMessageInfoByXmlCondition]" + e.Message);
                // Failures are logged under this service's heading and reported as null instead of
                // being rethrown.
                return null;
            }
        }

    }
}
