/*
 * Holds the client's service endpoints as static settable properties, so every caller in the
 * process sees the same values. Common.GetServiceUrl fills them from the downloaded service list,
 * and DefaultServiceUrl supplies built-in fallbacks; until one of those runs, each property is
 * null.
 */
namespace Bll
{
    public class WebServiceUrl
    {
        /// <summary>
        /// 分享结果图
        /// </summary>
        public static string ResultManagerWebServiceUrl { get; set; }
        /// <summary>
        /// 绑家UploadImage
        /// </summary>
        public static string UploadImageWebServicesUrl { get; set; }
        /// <summary>
        /// 头像相册
        /// </summary>
        public static string HeadAlbumWebService { get; set; }
        /// <summary>
        /// 表情上传，壁纸密友
        /// </summary>
        public static string WebAdapterServiceUrl { get; set; }
        /// <summary>
        /// 页面音效播放
        /// </summary>
        public static string PalettePlayServiceUrl { get; set; }
        /// <summary>
        /// 后台相册
        /// </summary>
        public static string ManShowWebServiceUrl { get; set; }
        /// <summary>
        /// 签到，成就，角色解锁
        /// </summary>
        public static string MessageInfoWebServiceUrl { get; set; }
        /// <summary>
        /// 上传闪退信息
        /// </summary>
        public static string CrashInfoUploadWebServiceUrl { get; set; }
        /// <summary>
        /// 新闻
        /// </summary>
        public static string NewsDetailWebServiceUrl { get; set; }
        /// <summary>
        /// 邀请公测
        /// </summary>
        public static string InviteWebServiceUrl { get; set; }
        /// <summary>
        /// 点赞
        /// </summary>
        public static string UserinfoWebServiceUrl { get; set; }

        /// <summary>
        /// 网络检测连接IP
        /// </summary>
        public static string PingIP { get; set; }
        
        /// <summary>
        /// 无法加载所有service地址时，给默认地址赋值
        /// </summary>
        internal static void DefaultServiceUrl()
        {
            #region resultManager.exe 配置
            // Each property keeps any non-empty value and takes the built-in address only when it
            // is null or empty. A partial download therefore ends up as a mix of downloaded and
            // default values, and a second call changes nothing.
            ResultManagerWebServiceUrl = string.IsNullOrEmpty(ResultManagerWebServiceUrl) ?
                "http://203.0.113.10/ResultManagerWebService.asmx"
                : ResultManagerWebServiceUrl;
            #endregion

            #region login.exe 配置
            // The defaults in this region point at more than one host and port, so each entry has
            // to be edited on its own.
            UploadImageWebServicesUrl = string.IsNullOrEmpty(UploadImageWebServicesUrl) ?
                "http://api.service.example:82/UploadImageWebServices.asmx"
                : UploadImageWebServicesUrl;
            HeadAlbumWebService = string.IsNullOrEmpty(HeadAlbumWebService) ?
                "http://api.service.example:82/HeadAlbumWebService.asmx"
                : HeadAlbumWebService;
            WebAdapterServiceUrl = string.IsNullOrEmpty(WebAdapterServiceUrl) ?
                "http://203.0.113.20/WebAdapterService.asmx"
                : WebAdapterServiceUrl;
            PalettePlayServiceUrl = string.IsNullOrEmpty(PalettePlayServiceUrl) ?
                "http://api.service.example:83/PalettePlayService.asmx"
                : PalettePlayServiceUrl;
            ManShowWebServiceUrl = string.IsNullOrEmpty(ManShowWebServiceUrl) ?
                "http://api.service.example:82/ManShowWebService.asmx"
                : ManShowWebServiceUrl;
            MessageInfoWebServiceUrl = string.IsNullOrEmpty(MessageInfoWebServiceUrl) ?
                "http://203.0.113.10/MessageInfoWebService.asmx"
                : MessageInfoWebServiceUrl;
            // This fallback is the address CrashInfoUploadWebService gets when it is constructed
            // after a failed download.
            CrashInfoUploadWebServiceUrl = string.IsNullOrEmpty(CrashInfoUploadWebServiceUrl) ?
                "http://api.service.example:81/CrashInfoUploadWebService.asmx"
                : CrashInfoUploadWebServiceUrl;
            NewsDetailWebServiceUrl = string.IsNullOrEmpty(NewsDetailWebServiceUrl) ?
                "http://203.0.113.10/NewsDetailWebService.asmx"
                : NewsDetailWebServiceUrl;
            InviteWebServiceUrl = string.IsNullOrEmpty(InviteWebServiceUrl) ?
                "http://203.0.113.10/InviteWebService.asmx"
                : InviteWebServiceUrl;
            UserinfoWebServiceUrl = string.IsNullOrEmpty(UserinfoWebServiceUrl) ?
                "http://203.0.113.10/UserinfoWebService.asmx"
                : UserinfoWebServiceUrl;
            #endregion

            #region 网络检测
            // Unlike the other entries, PingIP defaults to a bare address with no scheme or path,
            // which is the host form Ping.Send accepts.
            PingIP = string.IsNullOrEmpty(PingIP) ?
                "203.0.113.10"
                : PingIP;
            #endregion
        }

    }

}
