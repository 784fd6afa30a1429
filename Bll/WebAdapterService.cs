/*
 * Calls the adapter service's two asmx methods: one uploads a photo for a new avatar, the other
 * asks whether the generated image exists. Both send the request XML as form field xmlString
 * through a per-instance WebServiceHelper. A failed call is logged and returns null.
 */
using System;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// WebAdapterService 上传照片生成头像
    /// </summary>
    [Serializable]
    public class WebAdapterService
    {
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.WebAdapterServiceUrl);

        /// <summary>
        /// 上传照片，应答的文本为新头像ID
        /// </summary>
        public XmlDocument UserPictureUploadInterface(string requestXML)
        {
            return helper.InvokeXml("WebAdapterService", "UserPictureUploadInterface", new string[] { "xmlString=" + requestXML });
        }

        /// <summary>
        /// 查询光头图是否生成，返回 root/code、root/imagePath
        /// </summary>
        public XmlDocument FileExistsInterface(string requestXML)
        {
            return helper.InvokeXml("WebAdapterService", "FileExistsInterface", new string[] { "xmlString=" + requestXML });
        }
    }
}
