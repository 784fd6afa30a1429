using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using Bll;
using Microsoft.Win32;
using PCMainForms;
using Xunit;
using static Tests.ProgramDriver;

namespace Tests
{
    /// <summary>The avatar jobs, from the main window's avatar button, against the stand-in server.</summary>
    [Collection("Server")]
    public class AvatarTests
    {
        /// <summary>The main window of a new user who has uploaded the given number of heads (the server holds 6 system heads).</summary>
        private static ProgramDriver MainWindowOf(int uploads, out string[] uploaded)
        {
            // A random six-digit name keeps each test's uploads apart; uploads go to the name with
            // the SimsTalk_PC_ prefix, while MainWindow takes the bare number.
            string user = new Random().Next(100000, 999999).ToString();
            byte[] sent;
            // Upload n gets the colour (40·n, 90, 200), so three uploads have reds of 0, 40 and
            // 80. The ids are reversed so that uploaded[0] is the last one sent, which is the
            // order the tests expect on the first page.
            uploaded = Enumerable.Range(0, uploads).Select(n => ServerTests.Upload("SimsTalk_PC_" + user, ServerTests.Photo(Color.FromArgb(40 * n, 90, 200)), out sent)).Reverse().ToArray();
            ProgramDriver app = MainWindow(user);
            // Mono posts every SynchronizationContext callback (a list slot's finished download) to
            // one control made on the first UI thread: give this UI thread its own, as the only UI
            // thread of a process has
            app.Ui(() =>
            {
                // Made inside app.Ui so that the control belongs to this window's UI thread.
                // CreateControl makes its handle there, which must exist before callbacks can be
                // posted to it.
                Control marshal = new Control();
                marshal.CreateControl();
                // The field is private and static, so setting it by reflection affects every such
                // context in the process from then on.
                typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, marshal);
            });
            return app;
        }

        private static AvatarForm OpenAvatars(ProgramDriver app)
        {
            app.Call(app.Index, "picXiaoRenTouClick", Left);
            AvatarForm avatars = WaitFor(() => Forms().OfType<AvatarForm>().FirstOrDefault(f => f.Visible));
            // An empty pager label means no page has been drawn yet. Waiting also for thread t to
            // end makes sure the slots hold the finished page and not one still being filled.
            WaitFor(() => Pager(avatars) != "" && !((System.Threading.Thread)Get(avatars, "t")).IsAlive);
            return avatars;
        }

        private static string Pager(AvatarForm avatars)
        {
            return ((Label)Get(avatars, "lblPager")).Text;
        }

        private static PictureBox Slot(AvatarForm avatars, int i)
        {
            return (PictureBox)((Panel)Get(avatars, "pnlList")).Controls["pic_" + i];
        }

        private static string[] Ids(AvatarForm avatars)
        {
            // The head id is the part of a slot's Tag before the first '&'. A null Tag gives "",
            // since Convert.ToString of null is empty; the tests read unused slots as "nullImg".
            return Enumerable.Range(0, 8).Select(i => Convert.ToString(Slot(avatars, i).Tag).Split('&')[0]).ToArray();
        }

        [Fact]
        public void AvatarsArePagedByEightAndTheChosenOneMakesThePreview()
        {
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(3, out uploaded))
            {
                // With isNetwork false, the avatar button must only show the not-connected message
                // and open no avatar form.
                app.Ui(() => { Program.GetProperty("isNetwork").SetValue(null, false); app.Call(app.Index, "picXiaoRenTouClick", Left); });
                Assert.StartsWith("您的网络未连接", app.Message());
                Assert.DoesNotContain(Forms(), f => f is AvatarForm && f.Visible);
                // Restored before the next click; otherwise OpenAvatars would meet the same
                // refusal.
                Program.GetProperty("isNetwork").SetValue(null, true);

                // the load thread leaves the slots to the UI thread, as .NET checks in a debugger
                Control.CheckForIllegalCrossThreadCalls = true;
                AvatarForm avatars;
                try
                {
                    avatars = OpenAvatars(app);
                }
                finally
                {
                    // The flag is static, so it is reset in finally; otherwise later steps and
                    // tests would throw on any cross-thread access to a control.
                    Control.CheckForIllegalCrossThreadCalls = false;
                }
                // 3 uploads + 6 system heads = 9, which at eight a page makes two pages, hence
                // 1/2.
                Assert.Equal("1/2", Pager(avatars));
                string[] first = Ids(avatars);
                Assert.Equal(uploaded, first.Take(3));
                // int.Parse throws on an id that is not a number. So the five slots after the
                // uploads must hold system heads, not uploaded ones, whose ids start with u.
                Assert.All(first.Skip(3), id => int.Parse(id));

                app.Call(avatars, "picRight_Click", null, EventArgs.Empty);
                Assert.Equal("2/2", Pager(avatars));
                // Page 2 holds the ninth head in slot 0 and leaves slots 1 to 7 as nullImg.
                Assert.Equal(new[] { "nullImg" }, Ids(avatars).Skip(1).Distinct());
                app.Call(avatars, "picLeft_Click", null, EventArgs.Empty);
                Assert.Equal(first, Ids(avatars));

                PictureBox chosen = Slot(avatars, 3);
                // Slot 3 is the first system head on page 1. The choice must reach Register and
                // CombinationParameter as the HeadList entry for the slot's whole Tag, and it must
                // hide the avatar form.
                app.Call(avatars, "picAvatarItem_Click", chosen, Left);
                Assert.Equal(AvatarPagerManager.HeadList[(string)chosen.Tag], Register.SelectedHead);
                Assert.Equal(Register.SelectedHead, CombinationParameter.Head);
                Assert.False(avatars.Visible);
                app.Idle(9);
                Assert.NotNull(Get(app.Index, "combinationImage"));
                Assert.True(((Form)Get(app.Index, "picForm")).Visible);
            }
        }

        [Fact]
        public void AFirstPageOfSevenShowsAllSeven()
        {
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(1, out uploaded))
            {
                string[] ids = Ids(OpenAvatars(app));
                Assert.Equal(uploaded[0], ids[0]);
                // 1 upload + 6 system heads = 7, all on the first page: seven distinct filled ids,
                // and the eighth slot is empty.
                Assert.Equal(7, ids.Take(7).Distinct().Count(id => id != "nullImg" && id != ""));
                Assert.Equal("nullImg", ids[7]);
            }
        }

        [Fact]
        public void DeletingTheChosenUploadedHeadClearsTheChoice()
        {
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(2, out uploaded))
            {
                AvatarForm avatars = OpenAvatars(app);
                PictureBox head = Slot(avatars, 0);
                // Slot 0 holds uploaded[0], the newest upload, which becomes the chosen head
                // before the form is reopened.
                app.Call(avatars, "picAvatarItem_Click", head, Left);
                Assert.NotEqual("", Register.SelectedHead);
                app.Idle(9);
                avatars = OpenAvatars(app);

                // With two uploads, slots 0 and 1 are uploaded heads and slot 2 is the first
                // system head, over which the delete button must stay hidden.
                app.Call(avatars, "pic_MouseMove", Slot(avatars, 2), Left);
                Assert.False(((PictureBox)Get(avatars, "picDelete")).Visible);
                app.Call(avatars, "pic_MouseMove", head, Left);
                Assert.True(((PictureBox)Get(avatars, "picDelete")).Visible);
                app.Call(avatars, "picDelete_Click", null, EventArgs.Empty);
                // The page reloads on thread t. The reload is done once that thread has ended and
                // the older upload has moved up to slot 0.
                WaitFor(() => !((System.Threading.Thread)Get(avatars, "t")).IsAlive && Ids(avatars)[0] == uploaded[1]);
                Assert.DoesNotContain(uploaded[0], Ids(avatars));
                // Deleting the head that was chosen must clear Register.SelectedHead to empty.
                Assert.Equal("", Register.SelectedHead);
            }
        }

        [Fact]
        public void ACameraPhotoIsAdjustedUploadedAndBecomesTheChosenAvatar()
        {
            // The camera frame comes from this file, whose path is put in CAMERA_PICTURE. The
            // first round overwrites it with text, and it is then rewritten as a real PNG.
            string picture = Path.Combine(Path.GetTempPath(), "camera.png");
            using (Bitmap photo = ServerTests.Photo(Color.SteelBlue))
                photo.Save(picture, ImageFormat.Png);
            Environment.SetEnvironmentVariable("CAMERA_PICTURE", picture);
            // With a 10.0 value under SafeVersions, picCreateAvatar_Click goes on; the next test
            // shows that without it the client asks to download FlashPlayer.
            using (RegistryKey flashPlayer = Registry.LocalMachine.CreateSubKey(@"Software\Macromedia\FlashPlayer\SafeVersions"))
                flashPlayer.SetValue("10.0", "");
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(0, out uploaded))
            {
                // a frame the camera cannot hand out closes the camera with a message
                File.WriteAllText(picture, "no picture");
                AvatarForm avatars = OpenAvatars(app);
                app.Call(avatars, "picCreateAvatar_Click", null, Left);
                SelectPictureForm select = WaitFor(() => Forms().OfType<SelectPictureForm>().FirstOrDefault(f => f.Visible));
                app.Call(select, "btnShootPicture_Click", null, EventArgs.Empty);
                PhotoGarph camera = WaitFor(() => Forms().OfType<PhotoGarph>().FirstOrDefault(f => f.Visible));
                PictureBox shoot = (PictureBox)Get(camera, "picGarph");
                WaitFor(() => shoot.Enabled);
                app.Call(camera, "picGarph_Click", shoot, Left);
                Assert.Equal("服务器繁忙!重新启动使用会更流畅!", app.Message());
                WaitFor(() => camera.IsDisposed);
                app.Idle(3, 4, 17);
                using (Bitmap photo = ServerTests.Photo(Color.SteelBlue))
                    photo.Save(picture, ImageFormat.Png);

                avatars = OpenAvatars(app);
                app.Call(avatars, "picCreateAvatar_Click", null, Left);
                select = WaitFor(() => Forms().OfType<SelectPictureForm>().FirstOrDefault(f => f.Visible));
                app.Call(select, "btnShootPicture_Click", null, EventArgs.Empty);
                // The camera disposed in the first round may still be found, so only a live,
                // visible one is taken.
                camera = WaitFor(() => Forms().OfType<PhotoGarph>().FirstOrDefault(f => f.Visible && !f.IsDisposed));
                shoot = (PictureBox)Get(camera, "picGarph");
                PictureBox ok = (PictureBox)Get(camera, "picOK");
                WaitFor(() => shoot.Enabled);
                app.Call(camera, "picGarph_Click", shoot, Left);
                WaitFor(() => ok.Enabled);
                // A second shot while ok is enabled disables ok again; the third shot enables it
                // once more.
                app.Call(camera, "picGarph_Click", shoot, Left);
                Assert.False(ok.Enabled);
                app.Call(camera, "picGarph_Click", shoot, Left);
                WaitFor(() => ok.Enabled);
                // Reads ok's Click handlers from Control's private event list by the ClickEvent
                // key. After three shots exactly one handler must be attached, so the OnClick
                // below confirms the photo once.
                Delegate click = ((System.ComponentModel.EventHandlerList)Get(ok, "Events"))[typeof(Control).GetField("ClickEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)];
                Assert.Single(click.GetInvocationList());
                app.Call(ok, "OnClick", EventArgs.Empty);
                WaitFor(() => select.Visible);
                // The confirmed camera photo is shown in the picture form's preview at 120×100.
                Assert.Equal(new Size(120, 100), ((PictureBox)Get(select, "pbShowPicture")).Image.Size);

                app.Call(select, "picOK_Click", null, EventArgs.Empty);
                AdjustmentPictureForm adjust = WaitFor(() => Forms().OfType<AdjustmentPictureForm>().FirstOrDefault(f => f.Visible));
                PictureBox photoBox = (PictureBox)Get(adjust, "pbHeadPicture");
                Size fitted = photoBox.Size;
                // Amplification must enlarge the photo box beyond its fitted size. TurnLeft then
                // turns the photo before the two confirms, with male chosen between them.
                app.Call(adjust, "Amplification");
                Assert.True(photoBox.Width > fitted.Width);
                app.Call(adjust, "TurnLeft");
                app.Call(adjust, "btnConfirm_Click", null, EventArgs.Empty);
                app.Call(adjust, "btnMale_Click", null, EventArgs.Empty);
                app.Call(adjust, "btnConfirm2_Click", null, EventArgs.Empty);
                WaitFor(() => (int)Get(app.Index, "imageType") == 6);

                // The flash form gets a longer wait of 60, since it comes only after the upload
                // and the making of the head.
                FlashForm flash = WaitFor(() => Forms().OfType<FlashForm>().FirstOrDefault(f => f.Visible), 60);
                // Read through app.Ui so that picHead is only touched on the UI thread.
                WaitFor(() => app.Ui(() => ((PictureBox)Get(flash, "picHead")).Image));
                app.Call(flash, "picOK_Click", null, EventArgs.Empty);
                Assert.StartsWith(SystemAttribute.webPath + "head/", flash.combPath);
                // Confirming in the flash form makes the uploaded head the chosen one, with the
                // gender picked in the adjustment form.
                Assert.Equal(flash.combPath, Register.SelectedHead);
                Assert.Equal("male", Register.SelectedHeadGender);
                app.Idle(4);
                avatars = OpenAvatars(app);
                // When reopened, slot 0 shows the new upload, since uploaded heads come first.
                Assert.Equal(Register.SelectedHead, AvatarPagerManager.HeadList[(string)Slot(avatars, 0).Tag]);
            }
        }

        [Fact]
        public void PhotoSourcesRefuseWhatTheyCannotUse()
        {
            // CAMERA_PICTURE is cleared so that shooting finds no camera. The FlashPlayer value is
            // deleted (false: no error if it is absent) so that the Flash check refuses first.
            Environment.SetEnvironmentVariable("CAMERA_PICTURE", null);
            using (RegistryKey flashPlayer = Registry.LocalMachine.CreateSubKey(@"Software\Macromedia\FlashPlayer\SafeVersions"))
                flashPlayer.DeleteValue("10.0", false);
            string bad = Path.Combine(Path.GetTempPath(), "not-a-photo.jpg"), good = Path.Combine(Path.GetTempPath(), "photo.png");
            File.WriteAllText(bad, "not a picture");
            using (Bitmap photo = ServerTests.Photo(Color.Tan))
                photo.Save(good, ImageFormat.Png);
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(0, out uploaded))
            {
                AvatarForm avatars = OpenAvatars(app);
                app.Call(avatars, "picCreateAvatar_Click", null, Left);
                Assert.Equal("您需要FlashPlayer来运行,是否下载?", app.Message());
                Assert.DoesNotContain(Forms(), f => f is SelectPictureForm);
                using (RegistryKey flashPlayer = Registry.LocalMachine.CreateSubKey(@"Software\Macromedia\FlashPlayer\SafeVersions"))
                    flashPlayer.SetValue("10.0", "");
                app.Call(avatars, "picCreateAvatar_Click", null, Left);
                SelectPictureForm select = WaitFor(() => Forms().OfType<SelectPictureForm>().FirstOrDefault(f => f.Visible));

                app.Call(select, "btnShootPicture_Click", null, EventArgs.Empty);
                Assert.StartsWith("没有检测到摄像头", app.Message());
                // FileToOpen is set before each btnLocalPicture_Click. A text file under a .jpg
                // name is refused with a message; a real PNG fills the 120×100 preview.
                app.FileToOpen = bad;
                app.Call(select, "btnLocalPicture_Click", null, EventArgs.Empty);
                Assert.Equal("照片不符合要求,请重新选择!", app.Message());
                app.FileToOpen = good;
                app.Call(select, "btnLocalPicture_Click", null, EventArgs.Empty);
                Assert.Equal(new Size(120, 100), ((PictureBox)Get(select, "pbShowPicture")).Image.Size);

                // the network goes while the photo is uploaded
                app.Call(select, "picOK_Click", null, EventArgs.Empty);
                AdjustmentPictureForm adjust = WaitFor(() => Forms().OfType<AdjustmentPictureForm>().FirstOrDefault(f => f.Visible));
                app.Call(adjust, "btnConfirm_Click", null, EventArgs.Empty);
                app.Call(adjust, "btnMale_Click", null, EventArgs.Empty);
                ((System.Threading.Timer)Get(app.Index, "checkNetworkTimer")).Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                app.Call(adjust, "btnConfirm2_Click", null, EventArgs.Empty);
                Program.GetProperty("isNetwork").SetValue(null, false);
                Assert.StartsWith("您的网络未连接", app.Message());
                Assert.True(adjust.IsDisposed);
            }
        }

        [Fact]
        public void UploadedPhotosAreReviewedBeforeTheHeadIsMade()
        {
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(0, out uploaded))
            {
                string user = CombinationParameter.UserId;
                PropertyInfo combPath = Program.GetProperty("combPath", BindingFlags.Static | BindingFlags.NonPublic);
                // the upload thread's half of AdjustmentPictureForm, run on this thread as on its own
                object adjust = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(AdjustmentPictureForm));
                Set(adjust, "webAdapterService", new WebAdapterService());
                // The prompt is made on the UI thread and put in Program.sp, where its text is
                // read back after a refused photo.
                SysPrompt prompt = app.Ui(() => new SysPrompt());
                Program.GetField("sp").SetValue(null, prompt);
                // Before each GetCombPath call, made resets combPath to "" and
                // StartCombinationTime to now, so each result comes from that id's call alone.
                Func<string, string> made = id =>
                {
                    combPath.SetValue(null, "");
                    Program.GetProperty("StartCombinationTime").SetValue(null, DateTime.Now);
                    adjust.GetType().GetMethod("GetCombPath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(adjust, new object[] { id });
                    return (string)combPath.GetValue(null);
                };
                Func<Color, Color, string> upload = (ground, face) =>
                {
                    byte[] sent;
                    // A 120×100 ground with a 60×60 ellipse at (30, 20). The ellipse is centred,
                    // since 30 + 60 + 30 = 120 and 20 + 60 + 20 = 100.
                    Bitmap photo = ServerTests.Solid(ground, 120, 100);
                    using (Graphics g = Graphics.FromImage(photo))
                        g.FillEllipse(new SolidBrush(face), 30, 20, 60, 60);
                    return ServerTests.Upload(user, photo, out sent);
                };

                // A white face on steel blue passes, and combPath becomes the full-size head URL:
                // webPath + head/ + id + .jpg.
                string head = upload(Color.SteelBlue, Color.White);
                Assert.Equal(SystemAttribute.webPath + "head/" + head + ".jpg", made(head));
                Assert.Equal("4001", made(upload(Color.FromArgb(10, 10, 10), Color.FromArgb(40, 40, 40))));
                // A flat grey photo gives 0000 here and leaves the review-failed text in the
                // prompt.
                Assert.Equal("0000", made(upload(Color.Gray, Color.Gray)));
                Assert.Equal("照片没有通过审核", app.Ui(() => prompt.Text));
                // u0 is expected to match no head of this user, which gives 0000 as well.
                Assert.Equal("0000", made("u0"));
            }
        }
    }
}
