/*
 * Wraps the service's asmx methods for avatar and face lists. Each method passes its request XML
 * as the single form field xmlString through one shared WebServiceHelper and returns the parsed
 * reply. Failures do not throw: InvokeXml logs them and returns null, so callers must check the
 * result.
 */
using System;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// PalettePlayService 头像、脸型列表
    /// </summary>
    [Serializable]
    public class PalettePlayService
    {
        /// <summary>
        /// Created with the instance, so the URL is read from WebServiceUrl when each
        /// PalettePlayService is constructed. The first argument of each call below only labels log
        /// entries.
        /// </summary>
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.PalettePlayServiceUrl);

        /// <summary>
        /// 删除上传的头像
        /// </summary>
        public XmlDocument UpdateIsDelByID(string requestXML)
        {
            return helper.InvokeXml("PalettePlayService", "UpdateIsDelByID", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 系统头像、上传头像的数量
        /// </summary>
        public XmlDocument GetHeadSumCount(string requestXML)
        {
            return helper.InvokeXml("PalettePlayService", "GetHeadSumCount", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 一页的系统头像和上传头像
        /// </summary>
        public XmlDocument GetSysAndUpload(string requestXML)
        {
            return helper.InvokeXml("PalettePlayService", "GetSysAndUpload", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 脸型各类型的数量
        /// </summary>
        public XmlDocument GetImageSequenceLayerType(string requestXML)
        {
            return helper.InvokeXml("PalettePlayService", "GetImageSequenceLayerType", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 一页的脸型
        /// </summary>
        public XmlDocument GetImageSequence(string requestXML)
        {
            return helper.InvokeXml("PalettePlayService", "GetImageSequence", new string[] { "xmlString=" + requestXML });
        }
    }
}
