/*
 * Wraps the remote GetInvite operation: the caller's XML goes out as one xmlString name=value
 * argument through a WebServiceHelper bound to the invite service URL, and the reply text is
 * turned into an XmlDocument by Common.HtmlToXml.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// InviteWebservice 的摘要说明
    /// </summary>
    [Serializable]
    public class InviteWebservice
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.InviteWebServiceUrl);
        /// <summary>
        /// 获取 点击邀请 /标记来时信息
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public XmlDocument GetInvite(String xml)
        {
            try
            {
                string[] paraValue = { "xmlString=" + xml };
                string result = helper.Invoke("GetInvite", paraValue);
                return Common.HtmlToXml(result);
            }
            catch (Exception e)
            {
                Common.logManager.AddLog("\r\n\r\n*InviteWebservice异常", "[GetInvite]" + e.Message);
                // Any exception from the call or the conversion is logged and becomes null, so
                // callers must check for null.
                return null;
            }
        }
    }
}
