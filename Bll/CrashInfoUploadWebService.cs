/*
 * Wraps five operations of the service at WebServiceUrl.CrashInfoUploadWebServiceUrl. Each sends
 * one xmlString argument through WebServiceHelper, parses the reply with Common.HtmlToXml, and
 * returns the document or null. The helper is bound to the URL's value when the instance is
 * created, so that URL must already be set, and later changes to it do not reach an existing
 * instance.
 */
using System;
using System.Xml;

namespace Bll
{
    [Serializable]
    public class CrashInfoUploadWebService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.CrashInfoUploadWebServiceUrl);
        public XmlDocument AddLogin(string xmlString)
        {
            try
            {
                // The argument is packed as a single name=value string, and xmlString is joined
                // exactly as given.
                string[] data = { "xmlString=" + xmlString };
                string result = helper.Invoke("AddLogin", data);

                // A reply that is not well-formed XML is logged by HtmlToXml, rethrown, and logged
                // again by the catch below before null is returned.
                return Common.HtmlToXml(result); 
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*CrashInfoUploadWebService异常", "[AddLogin]" + ex.Message);
                return null;
            }
        }
        public XmlDocument AddWord(string xmlString)
        {
            try
            {
                string[] data = { "xmlString=" + xmlString };
                string result = helper.Invoke("AddWord", data);

                return Common.HtmlToXml(result); 
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*CrashInfoUploadWebService异常", "[AddWord]" + ex.Message);
                return null;
            }
        }
        public XmlDocument AddHead(string xmlString)
        {
            try
            {
                string[] data = { "xmlString=" + xmlString };
                string result = helper.Invoke("AddHead", data);

                return Common.HtmlToXml(result); 
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*CrashInfoUploadWebService异常", "[AddHead]" + ex.Message);
                return null;
            }
        }
        public XmlDocument AddPhotoTransmittedInfo(string xmlString)
        {
            try
            {
                string[] data = { "xmlString=" + xmlString };
                string result = helper.Invoke("AddPhotoTransmittedInfo", data);

                return Common.HtmlToXml(result); 
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*CrashInfoUploadWebService异常", "[AddPhotoTransmittedInfo]" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 闪退信息上传
        /// </summary>
        /// <param name="xmlString">所有闪退信息xml</param>
        /// <returns>XmlDocument</returns>
        public XmlDocument AddCrash(string xmlString)
        {
            try
            {
                string[] data = { "xmlString=" + xmlString };
                string result = helper.Invoke("AddCrash", data);

                return Common.HtmlToXml(result);
            }
            catch (Exception ex)
            {
                // Callers must treat null as failure; the exception itself appears only in the
                // log.
                Common.logManager.AddLog("\r\n\r\n*CrashInfoUploadWebService异常", "[AddCrash]" + ex.Message);
                return null;
            }
        }
    }
}
