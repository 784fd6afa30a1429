using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bll;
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
            string user = new Random().Next(100000, 999999).ToString();
            byte[] sent;
            uploaded = Enumerable.Range(0, uploads).Select(n => ServerTests.Upload("SimsTalk_PC_" + user, ServerTests.Photo(Color.FromArgb(40 * n, 90, 200)), out sent)).Reverse().ToArray();
            SavedUser(user);
            ProgramDriver app = new ProgramDriver();
            app.Idle(17);
            return app;
        }

        private static AvatarForm OpenAvatars(ProgramDriver app)
        {
            app.Call(app.Index, "picXiaoRenTouClick", Left);
            AvatarForm avatars = WaitFor(() => Forms().OfType<AvatarForm>().FirstOrDefault(f => f.Visible));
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
            return Enumerable.Range(0, 8).Select(i => Convert.ToString(Slot(avatars, i).Tag).Split('&')[0]).ToArray();
        }

        [Fact]
        public void AvatarsArePagedByEightAndTheChosenOneMakesThePreview()
        {
            string[] uploaded;
            using (ProgramDriver app = MainWindowOf(3, out uploaded))
            {
                app.Ui(() => { Program.GetProperty("isNetwork").SetValue(null, false); app.Call(app.Index, "picXiaoRenTouClick", Left); });
                Assert.StartsWith("您的网络未连接", app.Message());
                Assert.DoesNotContain(Forms(), f => f is AvatarForm && f.Visible);
                Program.GetProperty("isNetwork").SetValue(null, true);

                AvatarForm avatars = OpenAvatars(app);
                Assert.Equal("1/2", Pager(avatars));
                string[] first = Ids(avatars);
                Assert.Equal(uploaded, first.Take(3));
                Assert.All(first.Skip(3), id => int.Parse(id));

                app.Call(avatars, "picRight_Click", null, EventArgs.Empty);
                Assert.Equal("2/2", Pager(avatars));
                Assert.Equal(new[] { "nullImg" }, Ids(avatars).Skip(1).Distinct());
                app.Call(avatars, "picLeft_Click", null, EventArgs.Empty);
                Assert.Equal(first, Ids(avatars));

                PictureBox chosen = Slot(avatars, 3);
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
                app.Call(avatars, "picAvatarItem_Click", head, Left);
                Assert.NotEqual("", Register.SelectedHead);
                app.Idle(9);
                avatars = OpenAvatars(app);

                app.Call(avatars, "pic_MouseMove", Slot(avatars, 2), Left);
                Assert.False(((PictureBox)Get(avatars, "picDelete")).Visible);
                app.Call(avatars, "pic_MouseMove", head, Left);
                Assert.True(((PictureBox)Get(avatars, "picDelete")).Visible);
                app.Call(avatars, "picDelete_Click", null, EventArgs.Empty);
                WaitFor(() => !((System.Threading.Thread)Get(avatars, "t")).IsAlive && Ids(avatars)[0] == uploaded[1]);
                Assert.DoesNotContain(uploaded[0], Ids(avatars));
                Assert.Equal("", Register.SelectedHead);
            }
        }
    }
}
