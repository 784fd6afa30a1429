/*
 * Drives the whole program through its windows against the stub server: first login and tutorial,
 * start-up for a saved user, the main window, its system menu, logout and exit. Each test starts a
 * ProgramDriver inside using and reaches private controls and handlers by name through Get and
 * Call. It then checks both the windows and what was saved, through Saved and the registry. Tests
 * that stop the fixture's server restart it in finally, because the Server collection shares it
 * with the other test classes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Bll;
using Microsoft.Win32;
using PCMainForms;
using Xunit;
using static Tests.ProgramDriver;

namespace Tests
{
    /// <summary>The program's windows, started and driven as a user runs them, against the stand-in server.</summary>
    [Collection("Server")]
    public class FormsTests
    {
        private readonly StubServerFixture server;

        public FormsTests(StubServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void FirstStartLogsInThroughTheTutorial()
        {
            // With no saved user, the program opens at the login window instead of the main
            // window.
            SavedUser(null);
            using (ProgramDriver app = new ProgramDriver())
            {
                // The wait requires the form to be visible and its name box to exist before the
                // test acts on it.
                LoginForm login = WaitFor(() => Forms().OfType<LoginForm>().FirstOrDefault(f => f.Visible && Get(f, "txtUserName") != null));
                app.Call(login, "picLogin_Click", null, EventArgs.Empty);
                Assert.Equal("请输入用户名和密码!", app.Message());
                TextBox name = (TextBox)Get(login, "txtUserName"), pass = (TextBox)Get(login, "txtPassword");
                app.Ui(() => { name.Text = "test"; pass.Text = "wrong"; });
                app.Call(login, "picLogin_Click", null, EventArgs.Empty);
                Assert.StartsWith("用户名或密码错误", app.Message());
                Assert.Null(Saved("currentUserID"));

                app.Ui(() => pass.Text = "test123");
                // the tutorial's strip is missing: its pages are blank, with a message
                string strip = Application.StartupPath + SystemSetting.TutorialImagePath;
                // The strip is moved aside rather than deleted, and finally moves it back even if
                // the wait fails, so later tests find the tutorial intact.
                File.Move(strip, strip + ".away");
                TutorialIndexForm tutorial;
                try
                {
                    app.Call(login, "picLogin_Click", null, EventArgs.Empty);
                    tutorial = WaitFor(() => Forms().OfType<TutorialIndexForm>().FirstOrDefault(f => f.Visible));
                    WaitFor(() => (int)Get(tutorial, "imageType") == 2);
                }
                finally
                {
                    File.Move(strip + ".away", strip);
                }
                Assert.False(login.Visible);
                Assert.Equal("1", Saved("currentUserID"));
                Assert.Equal("SimsTalk_PC_1", CombinationParameter.UserId);

                Assert.Equal("服务器繁忙!重新启动使用会更流畅!", app.Message());
                Button next = (Button)Get(tutorial, "next");
                // One click per tutorial frame steps past the last page, which closes the tutorial
                // and shows the main window.
                for (int page = 0; page < SystemSetting.TutorialFrameCount; page++)
                    app.Ui(() => next.PerformClick());
                app.Idle(4, 5, 17, 21, 1);
                Assert.True(app.Index.Visible);
                Assert.False(tutorial.Visible);
            }
        }

        [Fact]
        public void NextStartOpensTheMainWindowForTheSavedUser()
        {
            // With user 1 saved, start-up skips the login window and goes straight to the main
            // window and its word form.
            SavedUser("1");
            using (ProgramDriver app = new ProgramDriver())
            {
                app.Idle(17);
                Assert.Equal("SimsTalk_PC_1", CombinationParameter.UserId);
                Assert.DoesNotContain(Forms(), f => f is LoginForm);
                Assert.True(((Form)Get(app.Index, "wordForm")).Visible);
            }
        }
    
        [Fact]
        public void MainWindowPlaysItsClipsAndIsDraggedMinimisedAndRestored()
        {
            using (ProgramDriver app = MainWindow())
            {
                IndexForm index = app.Index;
                Form word = (Form)Get(index, "wordForm");
                Assert.True(word.Visible);
                Assert.True(((NotifyIcon)Get(index, "notifyIcon1")).Visible);
                Assert.NotNull(Get(index, "picForm"));
                Assert.NotNull(Get(index, "messForm"));

                // The drag moves the real cursor between the handler calls. Pressing at (500, 200)
                // from the window corner and moving to (440, 170) is a move of (-60, -30), which
                // the window must follow.
                Point start = index.Location, pointer = Point.Empty;
                app.Ui(() => pointer = Cursor.Position);
                app.Ui(() => Cursor.Position = new Point(start.X + 500, start.Y + 200));
                app.Call(index, "Form2_MouseDown", index, Left);
                app.Ui(() => Cursor.Position = new Point(start.X + 440, start.Y + 170));
                app.Call(index, "Form2_MouseMove", index, Left);
                app.Call(index, "Form2_MouseUp", index, Left);
                // The real pointer goes back, so it rests over no later test's controls.
                app.Ui(() => Cursor.Position = pointer);
                Assert.Equal(new Point(start.X - 60, start.Y - 30), index.Location);
                // After the drag, the word form stays at a fixed offset of (393, 282) from the
                // main window.
                Assert.Equal(new Point(index.Left + 393, index.Top + 282), word.Location);

                app.Call(index, "SysMenu");
                SysMenuForm menu = (SysMenuForm)Get(index, "sysMenuForm");
                // The first minimise click hides the word form. Reopened, the menu must have
                // isExit set, and a second click on the same label brings the word form back.
                app.Call(menu, "lblMinization_MouseClick", menu, Left);
                app.Idle(10);
                Assert.False(word.Visible);
                app.Call(index, "SysMenu");
                Assert.True(menu.isExit);
                app.Call(menu, "lblMinization_MouseClick", menu, Left);
                app.Idle(1);
                // The restore may not be finished when the click returns, so the test waits and
                // reads Visible on the UI thread.
                WaitFor(() => app.Ui(() => word.Visible));
            }
        }

        [Fact]
        public void SentenceComesBackAsAPictureFromTheServerOrMadeLocally()
        {
            using (ProgramDriver app = MainWindow())
            {
                app.Say("今天心情不错");
                string path = (string)Get(app.Index, "combinationPath");
                // With the server up, the sentence becomes a picture under the server's result/
                // folder, which picBox loads by location.
                Assert.StartsWith(server.WebPath + "result/", path);
                Assert.Equal(path, ((PictureBox)Get(app.Index, "picBox")).ImageLocation);
                Assert.True(((Form)Get(app.Index, "picForm")).Visible);
                Assert.True(((Form)Get(app.Index, "messForm")).Visible);

                // With the server stopped, the picture is drawn locally: the path is empty and
                // picBox shows the very object held in combinationImage.
                server.Stop();
                try
                {
                    app.Say("放假喽");
                    Assert.Equal("", Get(app.Index, "combinationPath"));
                    Assert.Same(Get(app.Index, "combinationImage"), ((PictureBox)Get(app.Index, "picBox")).Image);
                    Assert.True(((Form)Get(app.Index, "picForm")).Visible);
                }
                finally
                {
                    server.Start();
                }
            }
        }

        [Fact]
        public void SystemMenuOpensHelpAndLogsOutToTheLoginWindow()
        {
            using (ProgramDriver app = MainWindow())
            {
                IndexForm index = app.Index;
                app.Call(index, "SysMenu");
                SysMenuForm menu = (SysMenuForm)Get(index, "sysMenuForm");
                app.Call(menu, "lblHelp_MouseClick", menu, Left);
                Assert.True(WaitFor(() => Forms().OfType<HelpForm>().Any(f => f.Visible)));

                // Opening the avatar picker fills AvatarPagerManager.HeadList, so the logout below
                // can be shown to clear it.
                app.Call(index, "picXiaoRenTouClick", Left);
                WaitFor(() => AvatarPagerManager.HeadList);
                app.Call(index, "SysMenu");
                app.Call(menu, "lblClose_MouseClick", menu, Left);
                WaitFor(() => Forms().OfType<LoginForm>().Any(f => f.Visible));
                Assert.False(index.Visible);
                // Logout saves -1 as the user id and drops the loaded head list.
                Assert.Equal("-1", Saved("currentUserID"));
                Assert.Null(AvatarPagerManager.HeadList);
            }
        }

        [Fact]
        public void ExitSavesTheSettingsAndEndsTheProgram()
        {
            using (ProgramDriver app = MainWindow())
            {
                IndexForm index = app.Index;
                app.Call(index, "SysMenu");
                SysMenuForm menu = (SysMenuForm)Get(index, "sysMenuForm");
                app.Call(menu, "lblExit_MouseClick", menu, Left);
                WaitFor(() => !app.Running);
                // Exit writes the window's left edge under Software\XRS in the current user's
                // registry and saves a logout time, but unlike logout it keeps user id 1.
                Assert.Equal(index.Left, (int)Registry.CurrentUser.OpenSubKey(@"Software\XRS").GetValue("Coordinate_x"));
                Assert.NotNull(Saved("LogoutTime"));
                Assert.Equal("1", Saved("currentUserID"));
            }
        }
    }
}
