/*
 * Client for the remote user service with two lookups, one by a condition string and one by user
 * id. Each builds a single name=value argument, calls the named operation through a shared
 * WebServiceHelper created from the user service URL when the object is constructed, parses the
 * reply with Common.HtmlToXml, and logs and returns null on any exception.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// UserinfoWebService 的摘要说明
    /// </summary>
    [Serializable]
    public class UserinfoWebService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.UserinfoWebServiceUrl);
        /// <summary>
        /// 根据条件获取用户信息 
        /// </summary>
        /// <param name="whereStr"></param>
        /// <returns></returns>
        public XmlDocument GetUserInfoByXmlCondition(string whereStr)
        {
            try
            {
                string[] paraValue = { "condition=" + whereStr };
                // The helper is recreated from the same URL if the field is null;
                // GetUserInfoByXmlId does not repeat this check.
                if (helper == null)
                    helper = new WebServiceHelper(WebServiceUrl.UserinfoWebServiceUrl);
                string result = helper.Invoke("GetUserInfoByXmlCondition", paraValue);
                return Common.HtmlToXml(result);
            }
            catch (Exception e)
            {
                Common.logManager.AddLog("\r\n\r\n*UserinfoWebService异常", "[GetUserInfoByXmlCondition]" + e.Message);
                return null;
            }
        }

        /// <summary>
        /// 根据XMLId获取用户信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public XmlDocument GetUserInfoByXmlId(string userId)
        {
            try
            {
                string[] paraValue = { "id=" + userId };
                string result = helper.Invoke("GetUserInfoByXmlId", paraValue);
                return Common.HtmlToXml(result);
            }
            catch (Exception e)
            {
                // The log heading here lacks the 异常 suffix used by the condition lookup above.
                Common.logManager.AddLog("\r\n\r\n*UserinfoWebService","[GetUserInfoByXmlId]" + e.Message);
                return null;
            }
        }
    }
}
