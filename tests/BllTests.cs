/*
 * Exercises the Bll layer with no windows: the two pagers, text filtering, the read-message list,
 * file encryption, both password encoders and the combination requests. The pagers and
 * CombinationParameter keep their inputs and results in static fields, so each test writes every
 * input it relies on and reads the results from the same fields. The assembly attribute turns off
 * parallel runs so no two tests touch that state at once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Bll;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PagerTests
    {
        /// <summary>
        /// Every case fits eight heads per page, uploads first. With 20 uploads and 10 system
        /// heads, page 0 is uploads 0–7. Page 2 mixes the last 4 uploads (16–19) with system heads
        /// 0–3, and page 3 holds system heads 4–9. Indexes 5 and -2 must first be clamped into
        /// range.
        /// </summary>
        [Theory]
        // uploads, systems, page count, page: type, upload first/count, system first/count
        [InlineData(20, 10, 4, 0, "upload", 0, 8, -1, -1)]
        [InlineData(20, 10, 4, 2, "sum", 16, 4, 0, 4)]
        [InlineData(20, 10, 4, 3, "system", -1, -1, 4, 6)]
        [InlineData(20, 2, 3, 2, "sum", 16, 4, 0, 2)]
        [InlineData(0, 3, 1, 5, "system", -1, -1, 0, 3)]
        [InlineData(3, 10, 2, -2, "sum", 0, 3, 0, 5)]
        public void AvatarPagesSplitUploadsAndSystemHeads(int uploads, int systems, int pages, int page, string type, int upFirst, int upTotal, int sysFirst, int sysTotal)
        {
            AvatarPagerManager.UploadHeadSumNum = uploads;
            AvatarPagerManager.SysHeadSumNum = systems;
            AvatarPagerManager.PageCount = pages;
            AvatarPagerManager.PageIdx = page;
            // Seeding the results with -1 lets a case expect -1 for a part its page does not use,
            // so a value left over from an earlier case cannot pass.
            AvatarPagerManager.uploadFirstNum = AvatarPagerManager.uploadTotalNum = -1;
            AvatarPagerManager.sysHeadFirstNum = AvatarPagerManager.sysHeadTotalNum = -1;

            new AvatarPagerManager().SetingAvatarPagerParameter();

            Assert.Equal(type, AvatarPagerManager.HeadType);
            Assert.Equal(upFirst, AvatarPagerManager.uploadFirstNum);
            Assert.Equal(upTotal, AvatarPagerManager.uploadTotalNum);
            Assert.Equal(sysFirst, AvatarPagerManager.sysHeadFirstNum);
            Assert.Equal(sysTotal, AvatarPagerManager.sysHeadTotalNum);
            Assert.InRange(AvatarPagerManager.PageIdx, 0, pages - 1);
        }

        /// <summary>
        /// The cases fit fifteen cheeks per page. Page 1 of 40 starts at 15 with 15 items. Page 7
        /// of 3 is clamped to page 2, which starts at 30 and holds the last 10. No pages, or a
        /// negative index, falls back to page 0.
        /// </summary>
        [Theory]
        [InlineData(1, 3, 40, 1, 15, 15)]
        [InlineData(7, 3, 40, 2, 30, 10)]
        [InlineData(0, 0, 0, 0, 0, 0)]
        [InlineData(-1, 1, 7, 0, 0, 7)]
        public void CheekPagesAreClampedAndSized(int page, int pages, int sum, int idx, int first, int total)
        {
            CheekPagerManager.PageIdx = page;
            CheekPagerManager.PageCount = pages;
            CheekPagerManager.PageSumCount = sum;

            new CheekPagerManager().SetingCheekPagerParameter();

            Assert.Equal(idx, CheekPagerManager.PageIdx);
            Assert.Equal(first, CheekPagerManager.FirstNum);
            Assert.Equal(total, CheekPagerManager.TotalNum);
        }
    }

    public class RuleTests
    {
        [Fact]
        public void TextFilterTurnsMarkupToFullWidthAndDropsHiddenCharacters()
        {
            // Markup and punctuation become their full-width forms, Chinese text is kept, and the
            // left-to-right mark and the tab are removed.
            Assert.Equal("＜b＞你好＆＇x＇＝1！", Common.TextFilter("<b>你好&'x'=1!\u200E\t"));
        }

        [Fact]
        public void MessageIsNewOnlyOnce()
        {
            // A null title is never new, a title is new only the first time, and each new one is
            // appended at the end of HaveReadMessage.
            MessageBll bll = new MessageBll();
            Assert.False(bll.HaveReadMessageAdd(null));
            Assert.True(bll.HaveReadMessageAdd("系统维护通知"));
            Assert.False(bll.HaveReadMessageAdd("系统维护通知"));
            Assert.True(bll.HaveReadMessageAdd("新版本"));
            Assert.Equal("新版本", bll.HaveReadMessage[bll.HaveReadMessage.Count - 1]);
        }

        [Fact]
        public void EncryptedFileDecryptsToTheSameBytesOverALongerFile()
        {
            string plain = Path.GetTempFileName(), secret = Path.GetTempFileName(), back = Path.GetTempFileName();
            byte[] data = new byte[1000];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(plain, data);
            // Both output files start as 3000 zero bytes, longer than the 1000-byte input, so
            // getting back exactly the input shows that the old tail is not carried along.
            File.WriteAllBytes(secret, new byte[3000]);
            File.WriteAllBytes(back, new byte[3000]);

            Common.EncryptFile(new FileStream(plain, FileMode.Open), secret, "YOUR_RESOURCE_KEY");

            Assert.NotEqual(data, File.ReadAllBytes(secret));
            Assert.Equal(data, Common.DecryptFile(new FileStream(secret, FileMode.Open), "YOUR_RESOURCE_KEY"));
            Common.DecryptFile(new FileStream(secret, FileMode.Open), back, "YOUR_RESOURCE_KEY");
            Assert.Equal(data, File.ReadAllBytes(back));
        }
    }

    public class PasswordTests
    {
        [Fact]
        public void PasswordHashesAgreeWhenMadeOnSeveralThreads()
        {
            // Each encoder's sequential output is the reference; four threads then encode the same
            // 300 words at once and must match it exactly.
            string[] words = Enumerable.Range(0, 300).Select(i => "test" + i).ToArray();
            foreach (Func<string, string> encode in new Func<string, string>[] { PCMainForms.Translation.Encode, global::Translation.Encode })
            {
                string[] alone = words.Select(encode).ToArray();
                string[][] together = new string[4][];
                // Each thread fills only together[t], since t is the Select parameter and not a
                // shared loop variable.
                Thread[] threads = Enumerable.Range(0, 4).Select(t => new Thread(() => together[t] = words.Select(encode).ToArray())).ToArray();
                foreach (Thread thread in threads) thread.Start();
                foreach (Thread thread in threads) thread.Join();
                foreach (string[] hashes in together)
                    Assert.Equal(alone, hashes);
            }
        }
    }

    public class CombinationTests
    {
        [Fact]
        public void CombinationRequestEscapesTheValues()
        {
            // A null Gender must come out as an empty element, and the & and < in Head and
            // Sentence must be escaped, since LoadXml rejects them raw and InnerText returns the
            // unescaped text.
            CombinationParameter.UserId = "SimsTalk_PC_1";
            CombinationParameter.Gender = null;
            CombinationParameter.Age = "public";
            CombinationParameter.Head = "http://h/a.png?x=1&y=2";
            CombinationParameter.Sentence = "<今天>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(CombinationBll.GetCombinationRequestXML());

            Assert.Equal("<今天>", doc.SelectSingleNode("request/sentence").InnerText);
            Assert.Equal("http://h/a.png?x=1&y=2", doc.SelectSingleNode("request/head").InnerText);
            Assert.Equal("", doc.SelectSingleNode("request/gender").InnerText);
        }

        [Fact]
        public void ListRequestsTakeThePagingFromTheManagers()
        {
            // The request builders work out the paging themselves. Page 0 holds the 3 uploads and
            // system heads 0–4, so page 1 is all system heads from 5. For cheeks, page 1 of 20
            // starts at 15.
            AvatarPagerManager.UploadHeadSumNum = 3;
            AvatarPagerManager.SysHeadSumNum = 9;
            AvatarPagerManager.PageCount = 2;
            AvatarPagerManager.PageIdx = 1;
            XmlDocument avatars = new XmlDocument();
            avatars.LoadXml(CombinationBll.GetAvatarListRequestXML());
            Assert.Equal("system", avatars.SelectSingleNode("request/headType").InnerText);
            Assert.Equal("5", avatars.SelectSingleNode("request/sysHeadFirstNum").InnerText);

            CheekPagerManager.PageIdx = 1;
            CheekPagerManager.PageCount = 2;
            CheekPagerManager.PageSumCount = 20;
            XmlDocument cheeks = new XmlDocument();
            cheeks.LoadXml(CombinationBll.GetCheekListRequestXML());
            Assert.Equal("15", cheeks.SelectSingleNode("request/firstNum").InnerText);
        }

        [Fact]
        public void ImageFromAnAddressThatFailsIsNull()
        {
            // A refused connection on loopback port 1 and a string that is no address both yield
            // null, not an exception.
            Assert.Null(CombinationBll.GetImageByWebPath("http://127.0.0.1:1/none.png"));
            Assert.Null(CombinationBll.GetImageByWebPath("not an address"));
        }

        [Fact]
        public void OfflinePictureHoldsTheSentence()
        {
            OffLinePhoto photo = new OffLinePhoto(Path.GetTempPath());
            using (Bitmap blank = (Bitmap)photo.SearchAndDraw("male", "", "", Path.GetTempPath(), false))
            using (Bitmap said = (Bitmap)photo.SearchAndDraw("male", "", "放假喽", Path.GetTempPath(), false))
            {
                int differing = 0;
                // Every second pixel in each direction is sampled at the same spot in both
                // bitmaps; more than 20 differing samples means the sentence was drawn.
                for (int x = 0; x < said.Width; x += 2)
                    for (int y = 0; y < said.Height; y += 2)
                        if (said.GetPixel(x, y) != blank.GetPixel(x, y))
                            differing++;
                Assert.True(differing > 20);
            }
        }
    }
}
