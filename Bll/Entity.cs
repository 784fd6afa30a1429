/*
 * Sends a caller-supplied XML string to a remote service and returns the reply as an XmlDocument,
 * and defines a serializable record of an uploaded picture with its owner, title, description,
 * visibility, upload time and frame type. Any failure during the call is logged and becomes a null
 * result.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Bll
{
    //ManShow
    [Serializable]
    public class ManShowWebService
    {
        public XmlDocument AddManShowXml(string requestXML)
        {
            try
            {
                // The whole request travels as one name=value argument named xmlstring, and the
                // reply string is passed through Common.HtmlToXml before being returned.
                string result = helper.Invoke("AddManShowXml", new string[] { "xmlstring=" + requestXML });
                return Common.HtmlToXml(result);

            }
            catch (Exception ex)
            {
                // Exceptions from the call or the conversion are logged with the method name and
                // turned into a null return, so callers must check for null rather than catch.
                Common.logManager.AddLog("\r\n\r\n*ManShowWebService异常", "[AddManShowXml]" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The field initializer binds each instance's helper to the service URL at construction,
        /// before any call to AddManShowXml can use it.
        /// </summary>
        WebServiceHelper helper = new WebServiceHelper(WebServiceUrl.ManShowWebServiceUrl);
    }

    //ManShow
    [Serializable]
    public class ManShow
    {
        //图片编号
        int _M_ID;
        //图片编号
        public int M_ID
        {
            get { return _M_ID; }
            set { _M_ID = value; }
        }

        //图片地址
        string _M_PicUrl;
        //图片地址
        public string M_PicUrl
        {
            get { return _M_PicUrl; }
            set { _M_PicUrl = value; }
        }

        //是否公开
        bool _M_IsPublic;
        //是否公开
        public bool M_IsPublic
        {
            get { return _M_IsPublic; }
            set { _M_IsPublic = value; }
        }

        //标题
        string _M_Named;
        //标题
        public string M_Named
        {
            get { return _M_Named; }
            set { _M_Named = value; }
        }

        //描述
        string _M_Desc;
        //描述
        public string M_Desc
        {
            get { return _M_Desc; }
            set { _M_Desc = value; }
        }

        //用户编号
        int _M_UID;
        //用户编号
        public int M_UID
        {
            get { return _M_UID; }
            set { _M_UID = value; }
        }

        //上传图片时间
        DateTime _M_Time;
        //上传图片时间
        public DateTime M_Time
        {
            get { return _M_Time; }
            set { _M_Time = value; }
        }
        //图片编号
        string _M_PicID;
        //图片编号
        public string M_PicID
        {
            // M_PicID is a string and is stored separately from the integer M_ID, though both
            // carry the same comment.
            get { return _M_PicID; }
            set { _M_PicID = value; }
        }

        //结果版框类型
        string _M_FrameType;
        //结果版框类型
        public string M_FrameType {
            get { return _M_FrameType; }
            set { _M_FrameType = value; }
        }
    }
}
