/*
 * Static helpers shared across the Bll layer: SMTP sending of an HTML code notice, XML parsing
 * with external resolution turned off, machine identification, text sanitizing, camera and network
 * probes, DES file encryption and decryption, and loading service endpoints. Every encrypt and
 * decrypt call goes through Des, which reads and closes the input stream and derives an 8-byte key
 * and IV from a SHA-1 hash of the key string, so the same key string always gives the same pair.
 * The static cs field holds the current CryptoStream for those calls, and logManager is the
 * LogManager that several helpers here and the web-service wrappers log to. GetServiceUrl fills
 * WebServiceUrl from a remote XML list and falls back to built-in defaults on any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Management;
using AForge.Video.DirectShow;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Xml;
using System.Net;
using System.Net.Mail;

namespace Bll
{
    public class Common
    {
        //发送验证码邮件
        public static bool SendEmail(string userEmail, string content,string subject)
        {
            // Every failure is swallowed and reported only as false, so callers cannot tell the
            // causes apart: a malformed address rejected by a MailAddress constructor, an
            // unreachable host or a refused login.
            try
            {
                // All sender settings come from SystemAttribute: sendMail is the From address,
                // sendMailTitle its display name, sendMaiLService the SMTP host, and the user ID
                // and password form the login credential.
                string senderServerIP = SystemAttribute.sendMail; //你的邮件服务器
                string strFrom = SystemAttribute.sendMailTitle; //你发送邮箱的 
                string MailServer = SystemAttribute.sendMaiLService; //发送服务器*/
                string userID = SystemAttribute.sendMailUserID;//发送服务器邮箱
                string userPassWord = SystemAttribute.sendMailPassWord;//发送服务器密码
                // UTF-8 is applied to the display names, subject and body so that Chinese text is
                // carried intact.
                Encoding encoding = Encoding.GetEncoding("utf-8");
                MailAddress from = new MailAddress(senderServerIP, strFrom, encoding);
                // The recipient display name is fixed; only the address changes from call to call.
                MailAddress to = new MailAddress(userEmail, "用户", encoding); ;//收件人

                MailMessage oMail = new MailMessage(from, to);
                oMail.SubjectEncoding = encoding;
                // The body must be sent as HTML because GetEmailContent builds a styled div
                // layout.
                oMail.IsBodyHtml = true; //是否是HTML
                oMail.Priority = MailPriority.Normal;
                oMail.Subject = subject;
                oMail.BodyEncoding = encoding;
                oMail.Body = content;

                // Both the message and the client are disposed when the block exits, even if Send
                // throws; the catch below still turns that throw into false.
                using (oMail)
                using (SmtpClient smtp = new SmtpClient(MailServer))
                {
                    smtp.Credentials = new NetworkCredential(userID, userPassWord);
                    smtp.Send(oMail);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        //验证码邮件
        public static string GetEmailContent(string userName, string code)
        {
            // In the template, {0} is the user name, {1} the code and {2} the local send time as
            // yyyy-MM-dd HH:mm:ss. The template has no other braces, so string.Format accepts it;
            // any literal brace or CSS rule added here must be doubled as {{ }}, or Format throws
            // FormatException.
            string content = string.Format(@"<div class='body_Big' style='color:#0066CC; margin:100px auto; width:900px; height:auto;border:1px solid #000000;'>
                    <div class='body_Big_title' style='width:900px;height:18px;text-align:center;font-family:nSimSun;font-size:18px;color:#000;margin:30px 0px 0px 0px;'><b>通知书</b></div>
                    <div class='body_Big_title_word' style='width:850px;height:18px;font-family:nSimSun;font-size:18px;color:#000;margin:30px 0px 0px 50px;'>
                    尊敬的用户{0} 您好：
                    </div>
                    <div class='body_Big_title_word_title' style='width:775px;height:auto;font-family:nSimSun;font-size:14px;
                    color:#000;margin:10px 0px 0px 80px;'>您获取邀请码成功 </div>
                    <div class='body_Big_title_word_title_word' style='width:775px;height:auto;font-family:nSimSun;font-size:18px;color:#000;margin:10px 0px 0px 80px;	'><b>邀请码如下:</b></div>
                    <div class='body_Big_title_word_title_word2' style='width:775px;height:auto;font-family:nSimSun;font-size:14px;color:#000;margin:10px 0px 0px 80px;	'>{1}</div>
                    <div class='body_Big_title_word_title_word2_title' style='width:775px;height:auto;font-family:nSimSun;font-size:14px;text-align:right;color:#000;margin:10px 0px 0px 80px;'>通知人：小人儿说官方</div>
                    <div class='body_Big_title_word_title_word2_title2' style='width:775px;height:auto;font-family:nSimSun;font-size:14px;text-align:right;color:#000;margin:10px 0px 0px 80px;'>{2}</div>
                    <div class='body_Big_title_word_title_word2_title2_from' style='width:775px;height:50px;font-family:nSimSun;font-size:14px;text-align:right;color:#000;margin:10px 0px 0px 80px;'></div>
                    </div>
                    ", userName, code, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            return content;
        }

        //获取配置文件之解密
        public static void GetConfigDecryptPath(string path, string fullPath)
        {
            // FileShare.ReadWrite lets the file be opened while another process still holds it
            // open for writing. DecryptFile reads and closes this stream itself.
            FileStream configxmlfs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] configbyteArray = Common.DecryptFile(configxmlfs, "CONFIG_DECRYPT_KEY_PLACEHOLDER");
            // DecryptFile returns null on any failure, so a failed decryption writes nothing and
            // leaves any existing fullPath as it was; on success fullPath is overwritten in full.
            if (configbyteArray != null)
            {
                File.WriteAllBytes(fullPath, configbyteArray);
            }
        }
        /// <summary>
        /// Despite its name, this parses an XML string. With XmlResolver set to null, DTDs and
        /// external entities are not fetched. A parse error is logged under a fixed heading and
        /// rethrown as a plain Exception that carries the parser's message, so a caller that
        /// catches only XmlException will not see it.
        /// </summary>
        public static XmlDocument HtmlToXml(string xmlObj)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            try
            {
                xmldoc.LoadXml(xmlObj);
            }
            catch (Exception ex)
            {
                logManager.AddLog("\r\n\r\n*登陆service返回值处理异常", "[ObjToXml]" + ex.Message);
                throw new Exception("xml加载失败:" + ex.Message);
            }
            return xmldoc;
        }

        /// <summary>
        /// Parses the same way as HtmlToXml, but a failure is only rethrown and is not logged.
        /// </summary>
        public static XmlDocument StringToXml(string xmlString)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            try
            {
                xmldoc.LoadXml(xmlString);
            }
            catch (Exception ex)
            {
                throw new Exception("xml加载失败:" + ex.Message);
            }
            return xmldoc;
        }

        /// <summary>
        /// 机器码获取
        /// </summary>
        /// <returns>返回机器码（包含Mac地址）</returns>
        public static string GetMAC()
        {
            // Queries WMI for every network adapter configuration. The loop keeps overwriting mac,
            // so the result is the MAC of the last IP-enabled adapter in enumeration order.
            string mac = "";
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
                if ((bool)mo["IPEnabled"])
                    mac = mo["MacAddress"].ToString();
                mo.Dispose();
            }
            // Colons are removed and a fixed prefix is added, so 00:1A:2B:3C:4D:5E becomes the
            // prefix followed by 001A2B3C4D5E. If no adapter is IP-enabled, the result is the
            // prefix alone.
            mac = "wordToImage_Bramelia_PC_" + mac.Replace(":", "");

            return mac.ToString();
        }
        /// <summary>
        /// 文字进行过滤
        /// </summary>
        /// <returns></returns>
        public static string TextFilter(string sourceText)
        {
            // The first stage maps ASCII markup and punctuation to full-width look-alikes, e.g.
            // <b>a=1</b> becomes ＜b＞a＝1＜／b＞. A null sourceText throws on the first Replace.
            string _temp = sourceText;

            //参考RichEdit2.0编辑器的的文本特征项，将文本中 '<'，'>'等文本进行转译
            _temp = _temp.Replace(">", "＞");
            _temp = _temp.Replace("<", "＜");
            _temp = _temp.Replace("'", "＇");
            _temp = _temp.Replace("\"", "＂");
            _temp = _temp.Replace("%", "％");
            _temp = _temp.Replace("&", "＆");
            _temp = _temp.Replace("*", "＊");
            _temp = _temp.Replace("!", "！");
            _temp = _temp.Replace("`", "｀");
            _temp = _temp.Replace("<", "＜");
            _temp = _temp.Replace("=", "＝");
            _temp = _temp.Replace("-", "－");
            _temp = _temp.Replace("/", "／");
            _temp = _temp.Replace("<", "＜");
            _temp = _temp.Replace(".", "．");
            _temp = _temp.Replace("~", "～");
            _temp = _temp.Replace("(", "（");
            _temp = _temp.Replace(")", "）");
            _temp = _temp.Replace("+", "＋");

            //过滤掉不能显示的unicode字符，简单来说就是一些隐藏字符
            System.Text.StringBuilder _sb = new StringBuilder();
            char _ch;
            // The second stage drops every character for which char.IsControl is true, which
            // includes tab, CR and LF, so multi-line input comes back as a single line.
            for (int i = 0; i < _temp.Length; i++)
            {
                _ch = _temp[i];
                // The listed values all fall in U+200C–U+200F, U+202A–U+202E and U+206A–U+206F.
                // These are invisible zero-width and direction format characters (category Cf),
                // which IsControl does not match.
                IList<int> ctlList = new List<int>() { 8206, 8207, 8205, 8204, 8234, 8235, 8237, 8238, 8236, 8302, 8303, 8299, 8298, 8301 };
                if (!char.IsControl(_ch) && !ctlList.Contains((int)_ch))
                {
                    _sb.Append(_ch);
                }
            }
            return _sb.ToString();
        }

        /// <summary>
        /// 检测可用摄像头。
        /// </summary>
        /// <returns>返回值是ture(有)false(没有)。</returns>
        public static bool CheckCamera()
        {
            FilterInfoCollection videoDevices;//摄像头
            try
            {
                // Enumerates DirectShow video input devices. A count of zero is turned into an
                // ApplicationException only to reach the false branch; since only
                // ApplicationException is caught, any other exception from the enumeration reaches
                // the caller.
                videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                if (videoDevices.Count == 0)
                    throw new ApplicationException();
                return true;
            }
            catch (ApplicationException)
            {
                videoDevices = null;
                return false;
            }
        }
        /// <summary>
        /// 根据图像格式查找相应的编码对象
        /// </summary>
        /// <param name="format">图片格式值，表示图片的类型</param>
        /// <returns>图片编码对象</returns>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Returns the first codec whose FormatID equals the format's Guid, or null if none
            // matches, so callers must check for null before using the result.
            ImageCodecInfo[] codes = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo encoder in codes)
            {
                if (encoder.FormatID == format.Guid)
                {
                    return encoder;
                }
            }
            return null;
        }
        /// <summary>
        /// ping网络，返回是否能够连接网络的boolean值
        /// </summary>
        /// <returns>是否能够连接网络的boolean值</returns>
        public static bool CheckNetwork(string ip)
        {
            bool result = false;
            PingReply pr = null;
            byte[] buff = null;
            PingOptions po = null;
            Ping ping = null;
            try
            {
                // Sends one ICMP echo with an empty payload and DontFragment set, and waits at
                // most 1200 ms for the reply.
                ping = new Ping();
                po = new PingOptions();
                po.DontFragment = true;
                string data = "";
                buff = System.Text.Encoding.UTF8.GetBytes(data);
                int timeOut = 1200;
                pr = ping.Send(ip, timeOut, buff, po);
                // Comparing the status name with "Success" matches IPStatus.Success. A timeout or
                // an unreachable host gives another status and therefore false, while a null or
                // unresolvable ip throws and is logged in the catch.
                if (pr.Status.ToString() == "Success")
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logManager.AddLog("CheckNetwork", ex.Message);
                return false;
            }
            finally
            {
                // The finally block runs even after the catch returns, so the Ping is disposed on
                // every path.
                if (ping != null)
                    ping.Dispose();
                ping = null;
                po = null;
                buff = null;
                pr = null;
            }
            return result;
        }
        /// <summary>
        /// ping网络，返回是否能够连接网络的boolean值
        /// </summary>
        /// <returns>是否能够连接网络的boolean值</returns>
        public static bool CheckNetwork(string ip, int timeout)
        {
            // Works the same as the one-argument overload, except that the timeout in milliseconds
            // comes from the caller. Ping.Send throws on a negative value, and the catch logs that
            // and returns false.
            bool result = false;
            PingReply pr = null;
            byte[] buff = null;
            PingOptions po = null;
            Ping ping = null;
            try
            {
                ping = new Ping();
                po = new PingOptions();
                po.DontFragment = true;
                string data = "";
                buff = System.Text.Encoding.UTF8.GetBytes(data);
                pr = ping.Send(ip, timeout, buff, po);
                if (pr.Status.ToString() == "Success")
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                logManager.AddLog("CheckNetwork", ex.Message);
                return false;
            }
            finally
            {
                if (ping != null)
                    ping.Dispose();
                ping = null;
                po = null;
                buff = null;
                pr = null;
            }
            return result;
        }

       
        /// <summary>
        /// Asks WinINet whether the system has an Internet connection. Only the return value is
        /// used, not the flags written to dwFlag.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);//有网络返回TRUE，无网络返回FALSE
        /// <summary>
        /// These are the flag bits WinINet can set in dwFlag for modem and LAN connections;
        /// CheckNetwork() does not test them.
        /// </summary>
        private const int INTERNET_CONNECTION_MODEM = 1;
        private const int INTERNET_CONNECTION_LAN = 2;

        /// <summary>
        /// Unlike the overloads above, this sends no packet, so it reports the local connection
        /// state rather than whether any given host can be reached.
        /// </summary>
        public static bool CheckNetwork()
        {
            bool result = false;
            int dwFlag = 0;
            if (InternetGetConnectedState(ref dwFlag, 0))
                result = true;

            return result;
        }

        /// <summary>
        /// 加密解密类型的空间
        /// </summary>
        static CryptoStream cs;
        /// <summary>
        /// Captured once, when the Common type is initialized, as eight digits; a process that
        /// keeps running into a new day keeps the earlier date.
        /// </summary>
        public static string date = System.DateTime.Now.ToString("yyyyMMdd");
        #region 加密|解密
        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="fs">原文件流</param>
        /// <param name="savePath">加密后保存路径</param>
        public static void EncryptFile(FileStream fs, string savePath, string keyStr)
        {
            DESCryptoServiceProvider des;
            byte[] inputByteArray;

            MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                // The key string is not used directly. Its UTF-8 bytes are Base64-encoded and that
                // text is what Des hashes, e.g. "ab" becomes "YWI=". DecryptFile repeats the same
                // steps, so only the identical keyStr reverses the encryption.
                byte[] secretKey = Encoding.UTF8.GetBytes(keyStr);
                string Password = Convert.ToBase64String(secretKey);
                // Des reads all of fs into inputByteArray and closes it, which is why fs can be
                // reassigned to the output file below.
                Des(fs, Password, out des, out inputByteArray);

                cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block, so the output length is the next
                // multiple of 8 above the input length: 13 bytes give 16 and 16 give 24. Without
                // this call the final block would be lost.
                cs.FlushFinalBlock();

                // File.Create truncates any existing file at savePath, and the ciphertext is then
                // copied from the memory buffer one byte at a time.
                fs = File.Create(savePath);
                foreach (var b in ms.ToArray())
                {
                    fs.WriteByte(b);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                // If the write was reached, fs is the output file. If an exception came earlier,
                // fs is still the input stream, and closing a stream Des already closed has no
                // further effect.
                fs.Close();
                if (cs != null) cs.Close();
                ms.Close();
            }
        }
        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="fs">原文件流</param>
        /// <param name="savePath">解密后保存路径</param>
        public static void DecryptFile(FileStream fs, string savePath, string keyStr)
        {
            DESCryptoServiceProvider des;
            byte[] inputByteArray;

            MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                byte[] secretKey = Encoding.UTF8.GetBytes(keyStr);
                string Password = Convert.ToBase64String(secretKey);
                Des(fs, Password, out des, out inputByteArray);

                ms.Position = 0;
                cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Input that was encrypted with a different key, or whose length is not a multiple
                // of 8, normally fails here with a CryptographicException. The exception is
                // printed and rethrown, and savePath is not created.
                cs.FlushFinalBlock();

                fs = File.Create(savePath);
                foreach (var b in ms.ToArray())
                {
                    fs.WriteByte(b);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
            finally
            {
                fs.Close();
                if (cs != null) cs.Close();
                ms.Close();
            }
        }
        /// <summary>
        /// 解密文件，返回byte[]
        /// </summary>
        /// <param name="fs">原文件流</param>
        //返回解密后的数组
        public static byte[] DecryptFile(FileStream fs, string keyStr)
        {
            DESCryptoServiceProvider des;
            byte[] inputByteArray;

            MemoryStream ms = new System.IO.MemoryStream();
            try
            {
                byte[] secretKey = Encoding.UTF8.GetBytes(keyStr);
                string Password = Convert.ToBase64String(secretKey);
                Des(fs, Password, out des, out inputByteArray);

                cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();

                byte[] byteArr = ms.ToArray();
                return byteArr;
            }
            catch (Exception ex)
            {
                // Unlike the other overloads, this one never throws: any exception is printed,
                // logged and turned into null, which GetConfigDecryptPath relies on to skip
                // writing.
                Console.WriteLine(ex.Message);
                logManager.AddLog("common解密[DecryptFile]", ex.Message);
                return null;
            }
            finally
            {
                // Cleanup disposes the static cs and sets it back to null, and also closes fs,
                // which Des has normally closed already.
                if (cs != null)
                {
                    cs.Close();
                    cs.Dispose();
                    cs = null;
                }
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                    ms = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
            }
        }
        /// <summary>
        /// Shared setup for every encrypt and decrypt call: loads the input file, closes it, and
        /// derives a deterministic DES key and IV from keyStr.
        /// </summary>
        private static void Des(FileStream fs, string keyStr, out DESCryptoServiceProvider des, out byte[] inputByteArray)
        {
            des = new DESCryptoServiceProvider();
            // The length is cast to int and read with a single Read call, so the whole file is
            // held in memory at once.
            inputByteArray = new byte[fs.Length];
            fs.Read(inputByteArray, 0, (int)fs.Length);
            fs.Close();

            byte[] keyBytes = System.Text.Encoding.Default.GetBytes(keyStr);//keyStr可以等管理端有了秘钥以后相应更改

            SHA1 sha1 = new SHA1Managed();

            //密钥和初始向量都是通过对密钥字节数组进行SHA1哈希得到的
            byte[] hash = sha1.ComputeHash(keyBytes);

            //des加解密的秘钥是由SHA-1根据自定义字节数组生成的20字节散列值中的前8字节得到的
            byte[] desKey = new byte[8];
            //根据自定义字节数组生成的20字节中的第9到第16字节得到的
            byte[] iv = new byte[8];

            // Bytes 16–19 of the 20-byte hash are not used. Because the key and IV both come from
            // one hash, equal keyStr values always yield an equal key and IV, which is what lets
            // DecryptFile reverse EncryptFile.
            for (int i = 0; i < 8; i++)
                desKey[i] = hash[i];
            for (int i = 8; i < 16; i++)
                iv[i - 8] = hash[i];

            des.Key = desKey;
            des.IV = iv;//参数向量在这里手动设置没有想要的那么随机
        }
        #endregion

        /// <summary>
        /// Downloads the service list from SystemAttribute.serviceUrlGetPath and copies each
        /// recognized entry into WebServiceUrl. It must run before wrappers such as
        /// CrashInfoUploadWebService are constructed, because they read their URL when created.
        /// </summary>
        public static void GetServiceUrl()
        {
            HttpWebRequest req = null;
            HttpWebResponse res = null;
            XmlDocument xmldoc = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(SystemAttribute.serviceUrlGetPath);
                // The timeout is 30 seconds, given in milliseconds. A timeout, a DNS failure or an
                // HTTP error status makes GetResponse throw WebException, which ends in the
                // fallback below.
                req.Timeout = 30000;
                res = (HttpWebResponse)req.GetResponse();
                HttpStatusCode status = res.StatusCode;
                if (status == HttpStatusCode.OK)
                {
                    System.IO.Stream stream = res.GetResponseStream();
                    if (stream == null)
                        throw new Exception("响应为空");
                    xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(stream);
                    if (xmldoc == null)
                        throw new Exception("响应为空");
                    // The expected shape is a ServiceInfo root holding Service elements with name
                    // and url attributes; for example, <ServiceInfo><Service name='PingIP'
                    // url='x'/></ServiceInfo> sets WebServiceUrl.PingIP to x.
                    XmlNode root = xmldoc.SelectSingleNode("ServiceInfo");
                    if (root == null)
                        throw new Exception("响应为空");
                    XmlNodeList subnodes = root.SelectNodes("Service");
                    if (subnodes == null || subnodes.Count < 1)
                        throw new Exception("响应为空");
                    string name = "";
                    string url = "";
                    // A missing attribute becomes an empty string, so a Service that has a known
                    // name but no url clears that setting. Unknown names are ignored, and when a
                    // name repeats, the last one wins.
                    foreach (XmlNode subnode in subnodes)
                    {
                        if (subnode == null) { continue; }
                        name = subnode.Attributes["name"] == null ? "" : subnode.Attributes["name"].Value;
                        url = subnode.Attributes["url"] == null ? "" : subnode.Attributes["url"].Value;
                        switch (name)
                        {
                            case "ResultManagerWebServiceUrl":
                                WebServiceUrl.ResultManagerWebServiceUrl = url;
                                break;
                            case "UploadImageWebServicesUrl":
                                WebServiceUrl.UploadImageWebServicesUrl = url;
                                break;
                            case "HeadAlbumWebService":
                                WebServiceUrl.HeadAlbumWebService = url;
                                break;
                            case "WebAdapterServiceUrl":
                                WebServiceUrl.WebAdapterServiceUrl = url;
                                break;
                            case "PalettePlayServiceUrl":
                                WebServiceUrl.PalettePlayServiceUrl = url;
                                break;
                            case "ManShowWebServiceUrl":
                                WebServiceUrl.ManShowWebServiceUrl = url;
                                break;
                            case "MessageInfoWebServiceUrl":
                                WebServiceUrl.MessageInfoWebServiceUrl = url;
                                break;
                            case "CrashInfoUploadWebServiceUrl":
                                WebServiceUrl.CrashInfoUploadWebServiceUrl = url;
                                break;
                            case "NewsDetailWebServiceUrl":
                                WebServiceUrl.NewsDetailWebServiceUrl = url;
                                break;
                            case "InviteWebServiceUrl":
                                WebServiceUrl.InviteWebServiceUrl = url;
                                break;
                            case "UserinfoWebServiceUrl":
                                WebServiceUrl.UserinfoWebServiceUrl = url;
                                break;
                            case "PingIP":
                                WebServiceUrl.PingIP = url;
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    // Any status other than 200 that GetResponse returns without throwing is also
                    // treated as failure.
                    throw new Exception(status.ToString());
                }
            }
            catch (Exception exp)
            {
                Common.logManager.AddLog("GetServiceUrl", exp.Message);
                // DefaultServiceUrl fills only properties that are still null or empty, so entries
                // copied before the failure are kept. After a successful download it is not
                // called, and services missing from the response stay unset.
                WebServiceUrl.DefaultServiceUrl();
            }
            finally
            {
                if (xmldoc != null)
                    xmldoc = null;
                // Closing the response also releases its connection; this runs on every path,
                // including after the fallback.
                if (res != null)
                {
                    res.Close();
                    res = null;
                }
                if (req != null)
                    req = null;
            }
        }

        /// <summary>
        /// 日志记录
        /// </summary>
        public static LogManager logManager = new LogManager();

    }
}
