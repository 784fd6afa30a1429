// Stand-in for the program's ASMX web services (UserinfoWebService, MessageInfoWebService,
// NewsDetailWebService, ResultManagerWebService, PalettePlayService, WebAdapterService,
// ManShowWebService, CrashInfoUploadWebService): each method takes the form fields the client posts
// and gives the XML text that goes into the ASMX string envelope, in the shape the client parses.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace StubServer
{
    public class Services
    {
        private const string UserSelect = "SELECT UserId, Username, Password, TrueName, Gender, Birthday, Email, Phone, \"From\", InvitedNum, InviteFrom, RemainderInvite, Score, IsDel, RegisterTime, LastLoginTime FROM userinfo";

        private readonly Db db;
        private readonly string www;
        private readonly string baseUrl;
        private readonly int port;

        public Services(Db db, string www, int port)
        {
            this.db = db;
            this.www = www;
            this.port = port;
            baseUrl = "http://127.0.0.1:" + port + "/";
        }

        /// <summary>The reply text of Service.Method, or null when the stand-in has no such method.</summary>
        public string Call(string service, string method, NameValueCollection form)
        {
            string xml = form["xmlString"];
            switch (service + "." + method)
            {
                case "UserinfoWebService.GetUserInfoByXmlCondition":
                    // the client's SQL fragment is appended as the real service did
                    return Reply("response", db.Rows(UserSelect + " WHERE IsDel = 0" + form["condition"]).Select(r => new XElement("Userinfo", Fields(r))));
                case "UserinfoWebService.GetUserInfoByXmlId":
                    return Reply("response", db.Rows(UserSelect + " WHERE UserId = @id", "@id", form["id"]).Take(1).SelectMany(Fields));
                case "MessageInfoWebService.GetMessageInfoByXmlCondition":
                    return Reply("response", db.Rows("SELECT Mess_ID, Mess_UId, Mess_Content, InsertTime, IsDel FROM messageinfo WHERE IsDel = 0" + form["condition"]).Select(r => new XElement("MessageInfo", Fields(r))));
                case "NewsDetailWebService.GetNewsDetailByDate":
                    return NewsDetail(Parse(xml));
                case "ResultManagerWebService.AddResult":
                    return AddResult(Parse(xml));
                case "ResultManagerWebService.GetResultPathByID":
                    return GetResultPath(Parse(xml));
                case "PalettePlayService.GetHeadSumCount":
                    return HeadSumCount(Parse(xml));
                case "PalettePlayService.GetSysAndUpload":
                    return SysAndUpload(Parse(xml));
                case "PalettePlayService.UpdateIsDelByID":
                    return db.Execute("UPDATE head SET IsDel = 1 WHERE Id = @id AND UserId IS NOT NULL AND IsDel = 0", "@id", Val(Parse(xml), "id")) == 1
                        ? Code("response", "1000") : Code("response", "0000", "没有这个上传的头像");
                case "WebAdapterService.UserPictureUploadInterface":
                    return UploadHead(Parse(xml));
                case "WebAdapterService.FileExistsInterface":
                    return HeadExists(Parse(xml));
                case "ManShowWebService.AddManShowXml":
                    return Keep(service, method, form["xmlstring"]);
                case "CrashInfoUploadWebService.AddLogin":
                case "CrashInfoUploadWebService.AddWord":
                case "CrashInfoUploadWebService.AddHead":
                case "CrashInfoUploadWebService.AddPhotoTransmittedInfo":
                case "CrashInfoUploadWebService.AddCrash":
                    return Keep(service, method, xml);
                default:
                    return null;
            }
        }

        private string NewsDetail(XElement req)
        {
            DateTime now = DateTime.Now;
            var rows = db.Rows("SELECT Ndid, NewsId, Year, Month, Day, Sentence, Suggestion, FirstHour, LastHour, InsertTime FROM newsdetail" +
                " WHERE Year IN (0, @y) AND Month IN (0, @m) AND Day IN (0, @d) AND @h BETWEEN FirstHour AND LastHour ORDER BY Ndid",
                "@y", Int(req, "year", now.Year), "@m", Int(req, "month", now.Month), "@d", Int(req, "day", now.Day), "@h", Int(req, "hour", now.Hour));
            return Reply("response", rows.Select(r => new XElement("NewsDetail", Fields(r))));
        }

        private string AddResult(XElement req)
        {
            string sentence = Val(req, "sentence");
            if (sentence == "")
                return Code("response", "0000", "没有句子");
            long id = db.Insert("INSERT INTO result (UserId, Gender, AgeGroup, Head, Sentence, InsertTime) VALUES (@u, @g, @a, @h, @s, @t)",
                "@u", Val(req, "userId"), "@g", Val(req, "gender"), "@a", Val(req, "ageGroup"), "@h", Val(req, "head"), "@s", sentence, "@t", Db.Now());
            using (Image head = HeadImage(Val(req, "head")))
                Pictures.Compose(head, sentence, Path.Combine(www, "result", id + ".jpg"));
            return Reply("response", new XElement("code", "1000"), new XElement("sentenceId", id));
        }

        private string GetResultPath(XElement req)
        {
            long id;
            if (!long.TryParse(Val(req, "sentenceId"), out id) || !File.Exists(Path.Combine(www, "result", id + ".jpg")))
                return Code("response", "0000", "没有这个合成结果");
            return Reply("response", new XElement("code", "1000"), new XElement("imagePath", baseUrl + "result/" + id + ".jpg"));
        }

        private string HeadSumCount(XElement req)
        {
            return Reply("response", new XElement("code", "1000"),
                new XElement("systemHeadNum", db.Scalar("SELECT COUNT(*) FROM head WHERE UserId IS NULL AND IsDel = 0")),
                new XElement("uploadHeadNum", db.Scalar("SELECT COUNT(*) FROM head WHERE UserId = @u AND IsDel = 0", "@u", Val(req, "userId"))));
        }

        /// <summary>One page of heads: the user's uploaded heads (newest first), then the system heads.</summary>
        private string SysAndUpload(XElement req)
        {
            string type = Val(req, "headType");
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            if (type == "upload" || type == "sum")
                rows.AddRange(db.Rows("SELECT Id, Gender, Ext FROM head WHERE UserId = @u AND IsDel = 0 ORDER BY No DESC LIMIT @n OFFSET @f",
                    "@u", Val(req, "userId"), "@n", Math.Max(0, Int(req, "uploadTotalNum", 0)), "@f", Math.Max(0, Int(req, "uploadFirstNum", 0))));
            if (type == "system" || type == "sum")
                rows.AddRange(db.Rows("SELECT Id, Gender, Ext FROM head WHERE UserId IS NULL AND IsDel = 0 ORDER BY No LIMIT @n OFFSET @f",
                    "@n", Math.Max(0, Int(req, "sysHeadTotalNum", 0)), "@f", Math.Max(0, Int(req, "sysHeadFirstNum", 0))));
            return Reply("response", new object[] { new XElement("code", "1001") }.Concat(rows.Select(r => new XElement("sequenceId",
                new XAttribute("value", r["Id"]),
                new XElement("buttonImagePath", HeadUrl(r, "_50_50")),
                new XElement("originalImagePath", HeadUrl(r, "")),
                new XElement("gender", r["Gender"])))));
        }

        /// <summary>Keeps the sent photo as the user's new uploaded head; the reply text is its id ("" when the photo is no image).</summary>
        private string UploadHead(XElement req)
        {
            byte[] data;
            try
            {
                data = Convert.FromBase64String(Val(req, "base64"));
            }
            catch (FormatException)
            {
                return "";
            }
            using (Image photo = Pictures.Load(data))
                if (photo == null)
                    return "";
            string gender = Val(req, "gender").ToLowerInvariant() == "male" ? "male" : "female";
            long no = db.Insert("INSERT INTO head (UserId, Gender, Ext, InsertTime) VALUES (@u, @g, 'jpg', @t)", "@u", Val(req, "userId"), "@g", gender, "@t", Db.Now());
            string id = "u" + no;
            // the "bald head" the real service renders is here the uploaded photo as sent
            string file = Path.Combine(www, "head", id + ".jpg");
            File.WriteAllBytes(file, data);
            Pictures.Thumbnails(file);
            db.Execute("UPDATE head SET Id = @id WHERE No = @no", "@id", id, "@no", no);
            return id;
        }

        /// <summary>
        /// The head made from an uploaded photo: "wait!" while it is being made (3 s), then the
        /// review of the photo: 4001 too dark, 4025 nothing in it (one flat colour), else 1000.
        /// </summary>
        private string HeadExists(XElement req)
        {
            var rows = db.Rows("SELECT Id, Ext, InsertTime FROM head WHERE Id = @id AND UserId = @u AND IsDel = 0", "@id", Val(req, "id"), "@u", Val(req, "userId"));
            if (rows.Count == 0)
                return Reply("root", new XElement("code", "0000"), new XElement("imagePath", "0000"), new XElement("message", "没有这个头像"));
            if (DateTime.Now - DateTime.Parse(Convert.ToString(rows[0]["InsertTime"])) < TimeSpan.FromSeconds(3))
                return Reply("root", new XElement("code", "1000"), new XElement("imagePath", "wait!"));
            string code = Pictures.Review(Path.Combine(www, "head", rows[0]["Id"] + "." + rows[0]["Ext"]));
            return Reply("root", new XElement("code", code), new XElement("imagePath", HeadUrl(rows[0], "")));
        }

        /// <summary>Keeps what was sent (posts to the official site, statistics).</summary>
        private string Keep(string service, string method, string xml)
        {
            db.Insert("INSERT INTO received (Service, Method, Xml, InsertTime) VALUES (@s, @m, @x, @t)", "@s", service, "@m", method, "@x", xml, "@t", Db.Now());
            return Code("response", "1000");
        }

        /// <summary>An avatar image by its URL: read from this server's files, else downloaded; null when there is none.</summary>
        private Image HeadImage(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsLoopback && uri.Port == port)
                {
                    string file = Program.LocalFile(www, uri.AbsolutePath);
                    return file == null || !File.Exists(file) ? null : Pictures.Load(File.ReadAllBytes(file));
                }
                HttpWebRequest web = (HttpWebRequest)WebRequest.Create(uri);
                web.Timeout = 5000;
                using (WebResponse res = web.GetResponse())
                using (MemoryStream ms = new MemoryStream())
                {
                    res.GetResponseStream().CopyTo(ms);
                    return Pictures.Load(ms.ToArray());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string HeadUrl(Dictionary<string, object> head, string suffix)
        {
            return baseUrl + "head/" + head["Id"] + suffix + "." + head["Ext"];
        }

        private static IEnumerable<XElement> Fields(Dictionary<string, object> row)
        {
            // IsDel as "true"/"false", which the client reads with Convert.ToBoolean
            return row.Select(c => new XElement(c.Key, c.Key == "IsDel" ? (Convert.ToInt64(c.Value) != 0 ? "true" : "false") : Convert.ToString(c.Value)));
        }

        private static XElement Parse(string xml)
        {
            return XElement.Parse((xml ?? "").Trim());
        }

        private static string Val(XElement req, string name)
        {
            XElement e = req.Element(name);
            return e == null ? "" : e.Value.Trim();
        }

        private static int Int(XElement req, string name, int fallback)
        {
            int n;
            return int.TryParse(Val(req, name), out n) ? n : fallback;
        }

        private static string Code(string root, string code, string message = null)
        {
            return Reply(root, new XElement("code", code), message == null ? null : new XElement("message", message));
        }

        private static string Reply(string root, params object[] content)
        {
            return new XElement(root, content).ToString(SaveOptions.DisableFormatting);
        }
    }
}
