/*
 * Runs the program's own web service wrappers against a local server process. StubServerFixture
 * launches StubServer.exe under mono with the web and FTP ports taken from the client's settings
 * and a fresh temporary data folder. It waits for the server to print "listening", then has
 * Common.GetServiceUrl load the service addresses from it. The "Server" collection shares that one
 * fixture across every ServerTests instance, and each instance makes its own user id, stored in
 * the static CombinationParameter.UserId. Helpers page the avatar list, upload JPEG photos and
 * read single values out of XML answers.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Bll;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in server (stubs/server) with a fresh data folder on the ports named by the
    /// client's settings in tests/App.config (Mono can't reload app settings, so they are fixed there,
    /// away from the hand-started server's), and loads the service list from it.
    /// </summary>
    public class StubServerFixture : IDisposable
    {
        private Process server;
        /// <summary>
        /// The GUID in the name gives each fixture its own empty data folder, so the server starts
        /// with no data from an earlier run; Dispose deletes it.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "stubserver-" + Guid.NewGuid().ToString("N"));
        public readonly string WebPath;

        public StubServerFixture()
        {
            // Mono's System.Web loads its own configuration on its first URL-encoding, and from then on serves
            // the test host's app settings in place of tests/App.config; an encoder set beforehand keeps it out.
            Type encoder = Type.GetType("System.Web.Util.HttpEncoder, System.Web, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", true);
            encoder.GetProperty("Current").SetValue(null, Activator.CreateInstance(encoder));
            WebPath = SystemAttribute.webPath;
            // as Program.Main sets it, before anything reads SystemSetting (whose strip paths are built from it)
            SystemAttribute.imageFolder = "SimsTalkResource";
            if (!WebPath.StartsWith("http://127.0.0.1:"))
                throw new Exception("tests/App.config's settings are not in effect (System.Web's configuration took over before this fixture)");
            try
            {
                Start();
                // Reads the service list from the server just started; the check below confirms
                // that UserinfoWebServiceUrl now lies under WebPath.
                Common.GetServiceUrl();
                if (!WebServiceUrl.UserinfoWebServiceUrl.StartsWith(WebPath))
                    throw new Exception("service list not taken from the stand-in");
            }
            catch (Exception)
            {
                // An object whose constructor throws is never handed to anyone who could dispose
                // it, so the process and folder are cleaned up here before the exception goes on.
                Dispose();
                throw;
            }
        }

        public void Start()
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StubServer.exe");
            string ports = new Uri(WebPath).Port + " " + SystemAttribute.ftpPath.Split(':')[1];
            // The exe path and data folder are quoted so paths with spaces stay one argument each;
            // the two ports follow as separate words.
            server = new Process { StartInfo = new ProcessStartInfo("mono", $"\"{exe}\" {ports} \"{data}\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            StringBuilder output = new StringBuilder();
            ManualResetEvent ready = new ManualResetEvent(false);
            // Both output streams feed one log, which goes into the exception if startup fails;
            // the first line containing "listening" marks the server ready, and the null Data sent
            // when a stream closes is only appended.
            DataReceivedEventHandler log = (s, e) => { lock (output) output.AppendLine(e.Data); if (e.Data != null && e.Data.Contains("listening")) ready.Set(); };
            server.OutputDataReceived += log;
            server.ErrorDataReceived += log;
            server.EnableRaisingEvents = true;
            // An exit also sets the event, so a server that dies at startup is noticed at once
            // instead of after 30 seconds; HasExited below tells the two cases apart.
            server.Exited += (s, e) => ready.Set();
            server.Start();
            // Without these calls the handlers above never run and "listening" is never seen.
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            if (!ready.WaitOne(30000) || server.HasExited)
                throw new Exception("stand-in server did not start: " + output);
        }

        public void Stop()
        {
            if (!server.HasExited)
                server.Kill();
            // Waiting for the exit makes sure the process is gone before the data folder is
            // deleted.
            server.WaitForExit();
        }

        public void Dispose()
        {
            // server is still null if the constructor failed before Start assigned it.
            if (server != null)
                Stop();
            if (Directory.Exists(data))
                Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// xUnit creates the fixture once for the whole collection and runs the collection's tests one
    /// after another, which these tests need because they set static state such as
    /// CombinationParameter and AvatarPagerManager.
    /// </summary>
    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<StubServerFixture>
    {
    }

    /// <summary>The program's web service jobs, through its own wrappers, against the stand-in server.</summary>
    [Collection("Server")]
    public class ServerTests
    {
        private readonly StubServerFixture server;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test uploads and pages avatars as a
        /// user of its own.
        /// </summary>
        private readonly string user = "SimsTalk_PC_" + Guid.NewGuid().ToString("N");

        public ServerTests(StubServerFixture server)
        {
            this.server = server;
            CombinationParameter.UserId = user;
        }

        [Fact]
        public void LogInTakesOnlyTheRightPassword()
        {
            // Needs the user test/test123 in the server's data; the UserId from the login must
            // fetch the same user by id.
            XmlDocument right = LogIn("test", "test123");
            Assert.Equal("test", Text(right, "response/Userinfo/Username"));
            Assert.Equal("test", Text(new UserinfoWebService().GetUserInfoByXmlId(Text(right, "response/Userinfo/UserId")), "response/Username"));

            // The quote in the name exercises LogIn's escaping: the query still runs and only
            // finds no user, so a response comes back without Userinfo.
            XmlDocument wrong = LogIn("te'st", "wrong");
            Assert.NotNull(wrong.SelectSingleNode("response"));
            Assert.Null(wrong.SelectSingleNode("response/Userinfo"));
        }

        [Fact]
        public void NewestMessageComesFirst()
        {
            // The condition is appended to the server's query: newest first, at most one row.
            XmlDocument doc = new MessageInfoWebService().GetMessageInfoByXmlCondition(" ORDER BY insertTime DESC LIMIT 0,1;");
            Assert.Equal(1, doc.SelectNodes("response/MessageInfo").Count);
            Assert.Equal("小人儿说有新头像啦，快去头像里看看吧。", Text(doc, "response/MessageInfo/Mess_Content"));
        }

        [Fact]
        public void PhrasesFillTheSentenceList()
        {
            // Cleared first, so the assertions show that SetTxtList filled the list and not an
            // earlier test.
            SystemSetting.Sentence = null;
            new NewDetailManager().SetTxtList();
            Assert.Contains("下班啦", SystemSetting.Sentence);
            // Sentence and Suggestion are read as parallel arrays, one suggestion per phrase.
            Assert.Equal(SystemSetting.Sentence.Length, SystemSetting.Suggestion.Length);
        }

        [Fact]
        public void SentenceComesBackAsAPicture()
        {
            // The first avatar on page 0 supplies the head; its original image path goes into the
            // request.
            CombinationParameter.Head = Text(Page(0)[0], "originalImagePath");
            CombinationParameter.Sentence = "今天心情不错";
            XmlDocument added = new ResultManagerWebService().AddResult(CombinationBll.GetCombinationRequestXML());
            // "1000" is the success code of these services; the answer's sentenceId is then used
            // to fetch the finished picture.
            Assert.Equal("1000", Text(added, "response/code"));

            XmlDocument done = new ResultManagerWebService().GetResultPathByID("<request><sentenceId>" + Text(added, "response/sentenceId") + "</sentenceId></request>");
            Assert.Equal("1000", Text(done, "response/code"));
            string path = Text(done, "response/imagePath");
            // A picture of one colour throughout would mean nothing was drawn; the watermarked
            // copy sits beside it, so "result/7.jpg" gives "result/7_watermark.jpg".
            Assert.False(Blank(CombinationBll.GetImageByWebPath(path)));
            Assert.NotNull(CombinationBll.GetImageByWebPath(path.Substring(0, path.LastIndexOf('.')) + "_watermark.jpg"));
        }

        [Fact]
        public void AvatarsArePagedAndUploadedOnesDeleted()
        {
            // With three uploads, page 0 holds 8 heads: the uploads newest first, with non-numeric
            // ids, then system heads with numeric ids; page 1 holds one more, so the server has 6
            // system heads.
            string[] uploaded = { Upload(Color.Red), Upload(Color.Green), Upload(Color.Blue) };
            XmlNodeList first = Page(0);
            Assert.Equal(8, first.Count);
            Assert.Equal(uploaded.Reverse(), first.Cast<XmlNode>().Take(3).Select(n => n.Attributes["value"].Value));
            Assert.All(uploaded, id => Assert.False(int.TryParse(id, out _)));
            Assert.All(first.Cast<XmlNode>().Skip(3), n => int.Parse(n.Attributes["value"].Value));
            Assert.Equal(1, Page(1).Count);
            // The smaller 36_36 version is found by swapping the size in the button image path.
            Assert.NotNull(CombinationBll.GetImageByWebPath(Text(first[0], "buttonImagePath").Replace("50_50", "36_36")));

            PalettePlayService service = new PalettePlayService();
            // The first delete of an upload gives "1000"; deleting it again, or deleting the
            // system head with id 1, gives "0000".
            Assert.Equal("1000", Text(service.UpdateIsDelByID("<request><id>" + uploaded[1] + "</id></request>"), "response/code"));
            Assert.Equal("0000", Text(service.UpdateIsDelByID("<request><id>" + uploaded[1] + "</id></request>"), "response/code"));
            Assert.Equal("0000", Text(service.UpdateIsDelByID("<request><id>1</id></request>"), "response/code"));
            Assert.DoesNotContain(uploaded[1], Page(0).Cast<XmlNode>().Select(n => n.Attributes["value"].Value));
        }

        [Fact]
        public void UploadedPhotoBecomesTheNewHead()
        {
            byte[] sent;
            string id = Upload(user, Photo(Color.Orange), out sent);
            XmlDocument made = new WebAdapterService().FileExistsInterface(" <request><userId>" + user + "</userId><id>" + id + "</id></request>");
            // Right after the upload the server answers "wait!" as imagePath; three seconds later
            // the head is ready and downloads as exactly the bytes that were sent.
            Assert.Equal("wait!", Text(made, "root/imagePath"));
            Thread.Sleep(3000);
            made = new WebAdapterService().FileExistsInterface(" <request><userId>" + user + "</userId><id>" + id + "</id></request>");
            Assert.Equal("1000", Text(made, "root/code"));
            Assert.Equal(sent, new WebClient().DownloadData(Text(made, "root/imagePath")));
            // The new head is first on page 0.
            Assert.Equal(id, Page(0)[0].Attributes["value"].Value);
        }

        [Fact]
        public void PictureIsPostedToTheOfficialSite()
        {
            // The picture URL lies under WebPath; M_Time is DateTime.Now written in the current
            // culture's format.
            string xml = string.Format("<request><M_Desc>欢迎使用小人儿说_PC版</M_Desc><M_FrameType>CreatePlay</M_FrameType><M_Named>小人儿说_PC版制作</M_Named><M_PicID>0</M_PicID><M_PicUrl>{0}</M_PicUrl><M_Time>{1}</M_Time><M_UID>12844</M_UID><from>PC</from></request>",
                server.WebPath + "result/1.jpg", DateTime.Now);
            Assert.Equal("1000", Text(new ManShowWebService().AddManShowXml(xml), "response/code"));
        }

        [Fact]
        public void StatisticsAreTakenIn()
        {
            CrashInfoUploadWebService service = new CrashInfoUploadWebService();
            // Every statistics method gets the same request, whose content holds an escaped
            // ampersand, so XML escaping is exercised too.
            foreach (Func<string, XmlDocument> add in new Func<string, XmlDocument>[] { service.AddLogin, service.AddWord, service.AddHead, service.AddPhotoTransmittedInfo, service.AddCrash })
                Assert.Equal("1000", Text(add("<request><userId>" + user + "</userId><content>统计 &amp; 日志</content></request>"), "response/code"));
        }

        [Fact]
        public void OfflinePictureIsUploadedByFtpAndServed()
        {
            // A fresh folder is passed to SaveImageAndUpload and deleted after the check.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (Bitmap picture = Solid(Color.Purple, 200, 150))
            using (Bitmap watermark = Solid(Color.White, 40, 20))
            {
                string url = CombinationBll.SaveImageAndUpload(picture, watermark, folder);
                Assert.StartsWith(server.WebPath + "CombinationResult/", url);
                // The served image must keep the 200-pixel width of the picture that was uploaded.
                Assert.Equal(200, CombinationBll.GetImageByWebPath(url).Width);
            }
            Directory.Delete(folder, true);
        }

        private static XmlDocument LogIn(string name, string pass)
        {
            // as UserInfoManager.GetUserByNameAndPass builds it
            Func<string, string> esc = v => v.Replace("\\", "\\\\").Replace("'", "''");
            // The password goes through Translation.Encode first; both values then have
            // backslashes doubled and quotes doubled, so "te'st" becomes "te''st".
            return new UserinfoWebService().GetUserInfoByXmlCondition(" AND `username`='" + esc(name) + "' AND `password`='" + esc(PCMainForms.Translation.Encode(pass)) + "'");
        }

        /// <summary>One page of the avatar list, paged as AvatarForm pages it.</summary>
        private XmlNodeList Page(int page)
        {
            XmlDocument count = new PalettePlayService().GetHeadSumCount("<request><userId>" + user + "</userId><version>2</version></request>");
            Assert.Equal("1000", Text(count, "response/code"));
            AvatarPagerManager.SysHeadSumNum = int.Parse(Text(count, "response/systemHeadNum"));
            AvatarPagerManager.UploadHeadSumNum = int.Parse(Text(count, "response/uploadHeadNum"));
            // The page count rounds up to whole pages of 8: 9 heads give (9 + 7) / 8 = 2 pages.
            AvatarPagerManager.PageCount = (AvatarPagerManager.SysHeadSumNum + AvatarPagerManager.UploadHeadSumNum + 7) / 8;
            AvatarPagerManager.PageIdx = page;
            XmlDocument list = new PalettePlayService().GetSysAndUpload(CombinationBll.GetAvatarListRequestXML());
            // The list answer reports success as "1001", not "1000".
            Assert.Equal("1001", Text(list, "response/code"));
            return list.SelectNodes("response/sequenceId");
        }

        private string Upload(Color color)
        {
            byte[] sent;
            return Upload(user, Photo(color), out sent);
        }

        /// <summary>A photo with something in it: a light face on a coloured ground.</summary>
        internal static Bitmap Photo(Color color)
        {
            Bitmap photo = Solid(color, 120, 100);
            using (Graphics g = Graphics.FromImage(photo))
                g.FillEllipse(Brushes.White, 30, 20, 60, 60);
            return photo;
        }

        /// <summary>Uploads a photo as AdjustmentPictureForm.CreateAvatar does; gives the new head id.</summary>
        internal static string Upload(string user, Bitmap photo, out byte[] sent)
        {
            MemoryStream ms = new MemoryStream();
            // The using disposes the photo the caller passed in, so callers must not use it
            // afterwards.
            using (photo)
                photo.Save(ms, ImageFormat.Jpeg);
            // GetBuffer hands back the stream's own array; the same bytes are both sent and
            // returned through sent.
            sent = ms.GetBuffer();
            string base64 = Convert.ToBase64String(sent);
            // The whole answer's InnerText is the new head's id; base64Length carries the length
            // of the encoded text.
            string id = new WebAdapterService().UserPictureUploadInterface(string.Format(
                "\r\n <stream><ClipVersion>2.0</ClipVersion><userId>{0}</userId><gender>male</gender><ageGroup>2</ageGroup><faceType>Clip_Face_1100420</faceType><eyesLine>100</eyesLine><correctX>0</correctX><correctY>0</correctY><base64Length>{1}</base64Length><base64>{2}</base64> </stream>",
                user, base64.Length, base64)).InnerText;
            Assert.NotEqual("", id);
            return id;
        }

        internal static Bitmap Solid(Color color, int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
                g.Clear(color);
            return bmp;
        }

        private static bool Blank(Image image)
        {
            Bitmap bmp = (Bitmap)image;
            // Samples every third pixel in both directions against the top-left one; for example,
            // a 200 by 150 image is checked at 67 by 50 points.
            for (int x = 0; x < bmp.Width; x += 3)
                for (int y = 0; y < bmp.Height; y += 3)
                    if (bmp.GetPixel(x, y) != bmp.GetPixel(0, 0))
                        return false;
            return true;
        }

        private static string Text(XmlNode node, string path)
        {
            // A null node and a missing path both give null, so assertions can compare the result
            // directly.
            XmlNode found = node == null ? null : node.SelectSingleNode(path);
            return found == null ? null : found.InnerText;
        }
    }
}
