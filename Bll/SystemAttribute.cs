/*
 * Static store of application settings exposed as string properties. Four of them read appSettings
 * from the configuration file and fall back to a built-in value when the key is absent; most
 * others return fixed constants, and imageFolder, SystemVersionType and SystemVersion are writable
 * slots filled at run time. IP is computed on each read by fetching a remote page and parsing an
 * address out of it.
 */
using System;
using System.Configuration;

namespace Bll
{
    /// <summary>
    /// SystemAttribute 的摘要说明
    /// </summary>
    public class SystemAttribute
    {

        public static string uploadIamgeWebPath
        {

            get
            {
                // The ?? fallback applies only when AppSettings returns null, that is when the key
                // is absent from the configuration.
                return ConfigurationManager.AppSettings["uploadIamgeWebPath"] ?? "http://203.0.113.28/";   
               
            }
        }
        /// <summary>
        /// The mail settings below are compiled-in constants, so changing the sender, server or
        /// account needs a rebuild.
        /// </summary>
        public static string sendMail
        {
            get
            {
                return "reg_center@mailhost.example";
            }
        }

        public static string sendMaiLService
        {
            get
            {
                return "smtp.mailhost.example";
            }
        }

        public static string sendMailTitle
        {
            get
            {
                return "小人儿说 用户中心";
            }
        }

        public static string sendMailUserID
        {
            get
            {
                return "reg_center@mailhost.example";
            }
        }

        public static string sendMailPassWord
        {
            get
            {
                return "MAIL_PASSWORD_PLACEHOLDER";
            }
        }

        public static string isAddLog
        {
            get
            {
                return "true";
            }
        }

        public static string serviceUrlGetPath
        {
            get
            {
                return ConfigurationManager.AppSettings["serviceUrlGetPath"] ?? "http://203.0.113.28/ServiceInfo/ServiceUrl_SimsTalk_PC.xml";
            }
        }


        public static string scale
        {
            get
            {
                return "0.95";    
            }
        }

        public static string angles
        {
            get
            {
                return "1"; 
            }
        }

        public static string imgWidth
        {

            get
            {

                return "91";
            }
        }

        public static string imgHeight
        {

            get
            {
                return "85";
            }
        }

        public static string webPath
        {

            get
            {
                return ConfigurationManager.AppSettings["webPath"] ?? "http://203.0.113.171/";
            }
        }

        /// <summary>
        /// Unlike webPath, this fallback is a bare host with no scheme or trailing slash.
        /// </summary>
        public static string ftpPath
        {
            get
            {
                return ConfigurationManager.AppSettings["ftpPath"] ?? "203.0.113.171";
            }
        }

        public static string ftpResultFolder
        {
            get
            {
                return "CombinationResult/";
            }
        }

        public static string ftpUser
        {
            get
            {
                return "upload_user";
            }
        }

        public static string ftpPass
        {
            get
            {
                return "FTP_PASSWORD_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Auto-property with no initial value: it stays null until some code assigns it.
        /// </summary>
        public static string imageFolder
        {
            get;

            set;
        }

        public static string VersionCode
        {
            get
            {
                return "小人r说_v2.2.0";
            }
        }
        public static string Name
        {
            get
            {
                return "SimsTalk_PC";
            }
        }

        /// <summary>
        /// 系统版本类型用于区分是32位还是64为系统
        /// </summary>
        public static string SystemVersionType
        {
            get;

            set;
        }

        /// <summary>
        /// 系统版本xp等
        /// </summary>
        public static string SystemVersion
        {
            get;

            set;
        }

        /// <summary>
        /// Each read runs 上网IP again and makes a new web request, so reads can be slow and block
        /// the caller.
        /// </summary>
        public static string IP
        {
            get
            {
                return 上网IP();
            }
        }


        /// <summary>
        /// Downloads a lookup page, decodes it with the system default encoding and extracts the
        /// text after the first '[' character. Any exception, including network errors or a page
        /// too short to slice, is written to the console and an empty string is returned.
        /// </summary>
        private static string 上网IP()
        {
            try
            {
                string URL = "http://www.ip138.com/ip2city.asp";
                System.Uri geturi = new Uri(URL);
                System.Net.WebRequest wr = System.Net.WebRequest.Create(geturi);
                string all;
                // The nested using blocks release the response, stream and reader even if reading
                // throws.
                using (System.Net.WebResponse response = wr.GetResponse())
                using (System.IO.Stream s = response.GetResponseStream())
                using (System.IO.StreamReader sr = new System.IO.StreamReader(s, System.Text.Encoding.Default))
                {
                    all = sr.ReadToEnd(); //读取网站的数据
                }

                // If no '[' is present IndexOf gives -1, so start becomes 0 and the slice begins
                // at the page's first character.
                int start = all.IndexOf("[") + 1;
                // Fifteen characters covers the longest dotted IPv4 address; for shorter addresses
                // the slice also takes the following characters, which the Replace calls strip
                // when they are ']', spaces or '<'. Substring throws if fewer than 15 characters
                // remain, which lands in the catch.
                string tempresult = all.Substring(start, 15);
                string myIPtail = tempresult.Replace("]", "");
                string myIPhead = myIPtail.Replace(" ", "");

                string myIP = myIPhead.Replace("<", "");

                return myIP;

            }
            catch (Exception e)
            {        
                Console.WriteLine(e);
                return "";
            }
        }
    }
}
