/*
 * Builds the XML request bodies sent to the web services, and moves images over the network. It
 * downloads pictures by URL, and it saves a locally composed picture as a JPEG before pushing it
 * over FTP. The request builders read the shared static values in CombinationParameter. The paged
 * lists also read static paging values on AvatarPagerManager and CheekPagerManager. Each builder
 * escapes its string values through Escape before formatting. The two image methods catch every
 * exception, log it through Common.logManager and return null or an empty string instead of
 * throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security;

namespace Bll
{
    /// <summary>
    /// 合成相关的请求与图片上传下载
    /// </summary>
    public static class CombinationBll
    {
        /// <summary>
        /// 合成请求(AddResult)
        /// </summary>
        public static string GetCombinationRequestXML()
        {
            // Each field is escaped, so a null parameter becomes an empty element such as
            // <gender></gender> rather than failing.
            return string.Format("<request><userId>{0}</userId><gender>{1}</gender><ageGroup>{2}</ageGroup><head>{3}</head><sentence>{4}</sentence></request>",
                Escape(CombinationParameter.UserId), Escape(CombinationParameter.Gender), Escape(CombinationParameter.Age),
                Escape(CombinationParameter.Head), Escape(CombinationParameter.Sentence));
        }

        /// <summary>
        /// 当前页头像列表请求(GetSysAndUpload)，分页参数由AvatarPagerManager算出
        /// </summary>
        public static string GetAvatarListRequestXML()
        {
            // The pager call runs before the format call, because the format reads
            // AvatarPagerManager's static values. Reversing the two would send whatever those
            // values held before. Only the user ID and head type are strings and get escaped. The
            // four counts go in as numbers, and the version element is fixed at 2.
            new AvatarPagerManager().SetingAvatarPagerParameter();
            return string.Format("<request><userId>{0}</userId><headType>{1}</headType><uploadFirstNum>{2}</uploadFirstNum><uploadTotalNum>{3}</uploadTotalNum><sysHeadFirstNum>{4}</sysHeadFirstNum><sysHeadTotalNum>{5}</sysHeadTotalNum><version>2</version></request>",
                Escape(CombinationParameter.UserId), Escape(AvatarPagerManager.HeadType), AvatarPagerManager.uploadFirstNum,
                AvatarPagerManager.uploadTotalNum, AvatarPagerManager.sysHeadFirstNum, AvatarPagerManager.sysHeadTotalNum);
        }

        /// <summary>
        /// 脸型各类型数量请求(GetImageSequenceLayerType)
        /// </summary>
        public static string GetCheekCountRequestXML()
        {
            return string.Format("<request><userId>{0}</userId></request>", Escape(CombinationParameter.UserId));
        }

        /// <summary>
        /// 当前页脸型列表请求(GetImageSequence)，分页参数由CheekPagerManager算出
        /// </summary>
        public static string GetCheekListRequestXML()
        {
            // Same order rule as the avatar list: the pager call comes first, then its static
            // FirstNum and TotalNum are read. The type element is a fixed literal.
            new CheekPagerManager().SetingCheekPagerParameter();
            return string.Format("<request><type>SinaCF_RedLine</type><gender>{0}</gender><firstNum>{1}</firstNum><totalNum>{2}</totalNum></request>",
                Escape(CombinationParameter.Gender), CheekPagerManager.FirstNum, CheekPagerManager.TotalNum);
        }

        /// <summary>
        /// Makes a value fit to put between XML tags. Null becomes an empty string, and
        /// SecurityElement.Escape replaces &lt;, &gt;, &amp;, quote and apostrophe with entities,
        /// so "a&lt;b" is sent as a&amp;lt;b.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : SecurityElement.Escape(value);
        }

        /// <summary>
        /// 下载网络图片
        /// </summary>
        /// <returns>图片，失败返回null</returns>
        public static Image GetImageByWebPath(string url)
        {
            try
            {
                // A null or malformed url makes WebRequest.Create throw, which ends in the catch
                // and a null result.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = 10000;
                using (WebResponse res = req.GetResponse())
                using (Stream stream = res.GetResponseStream())
                using (MemoryStream ms = new MemoryStream())
                {
                    // The body is buffered into memory because Image.FromStream needs its stream
                    // to stay open for the image's lifetime. Copying into a new Bitmap gives an
                    // image that no longer depends on the stream, so the usings can dispose it.
                    // The caller owns the returned bitmap.
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    using (Image img = Image.FromStream(ms))
                    {
                        return new Bitmap(img);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*CombinationBll异常", "[GetImageByWebPath]" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 给本地合成的图片加水印，保存为jpg并通过ftp上传
        /// </summary>
        /// <returns>图片的网络地址，失败返回""</returns>
        public static string SaveImageAndUpload(Image image, Image watermark, string startupPath)
        {
            try
            {
                // The name is a timestamp to the millisecond, so saves at least a millisecond
                // apart get distinct names. The same name is used for the local file, the FTP path
                // and the returned address.
                string name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_Xrs_PC.jpg";
                string folder = Path.Combine(startupPath, "CombinationResult");
                // CreateDirectory does nothing when the folder already exists, so it can run on
                // every save.
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, name);
                using (Bitmap bmp = new Bitmap(image.Width, image.Height))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        // JPEG has no alpha channel, so the canvas is filled white first and any
                        // transparent pixels of the image come out white.
                        g.Clear(Color.White);
                        g.DrawImage(image, 0, 0, image.Width, image.Height);
                        // The watermark is pinned to the bottom-right corner at its own size. For
                        // example, on a 300×300 image an 80×30 watermark is drawn at (220, 270).
                        if (watermark != null)
                            g.DrawImage(watermark, image.Width - watermark.Width, image.Height - watermark.Height, watermark.Width, watermark.Height);
                    }
                    EncoderParameters parameters = new EncoderParameters(1);
                    // JPEG quality 90 on the 0–100 scale.
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 90L);
                    bmp.Save(file, Common.GetEncoder(ImageFormat.Jpeg), parameters);
                }

                // ftpResultFolder is joined straight to the file name with no separator added, and
                // the same prefix builds the returned web address.
                FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create("ftp://" + SystemAttribute.ftpPath + "/" + SystemAttribute.ftpResultFolder + name);
                ftp.Method = WebRequestMethods.Ftp.UploadFile;
                ftp.Credentials = new NetworkCredential(SystemAttribute.ftpUser, SystemAttribute.ftpPass);
                ftp.UseBinary = true;
                ftp.Timeout = 20000;
                // The file just written is read back whole and sent as one write on the request
                // stream.
                byte[] data = File.ReadAllBytes(file);
                using (Stream stream = ftp.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // Getting the response ends the FTP exchange, so a server-side failure surfaces
                // here as an exception and an empty result rather than a returned address.
                using (ftp.GetResponse())
                {
                }
                return SystemAttribute.webPath + SystemAttribute.ftpResultFolder + name;
            }
            catch (Exception ex)
            {
                // On failure the local JPEG, if already written, stays in the CombinationResult
                // folder.
                Common.logManager.AddLog("\r\n\r\n*CombinationBll异常", "[SaveImageAndUpload]" + ex.Message);
                return "";
            }
        }
    }
}
