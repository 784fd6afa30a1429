/*
 * Checks the main window's remaining features, each on a program started through MainWindow().
 * They cover the right-click picture menu with its copy, prompt and share entries, the system
 * message bubble, today's phrases, the network check, typing and idle animations, the one-time
 * tips and exit while offline. Private members are read by reflection through Get, Program and the
 * helpers below. The shared stub server is stopped inside try/finally where a test needs a locally
 * drawn picture, and later steps rely on it running again.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bll;
using PCMainForms;
using Xunit;
using static Tests.ProgramDriver;

namespace Tests
{
    /// <summary>The main window's other jobs: picture menu and sharing, messages, phrases, network, idle, tips, exit.</summary>
    [Collection("Server")]
    public class MainWindowTests
    {
        private readonly StubServerFixture server;

        public MainWindowTests(StubServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Opens the menu with a right-button press on picBox and reads it back from picMenuForm;
        /// tests open it afresh before each entry.
        /// </summary>
        private static PicMenuForm PictureMenu(ProgramDriver app)
        {
            app.Call(app.Index, "picBox_MouseDown", Get(app.Index, "picBox"), new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
            return (PicMenuForm)Get(app.Index, "picMenuForm");
        }

        /// <summary>
        /// Clears Program's static isNetwork flag and runs the action in the same UI-thread call,
        /// so the action sees the program as offline.
        /// </summary>
        private static void Offline(ProgramDriver app, Action action)
        {
            app.Ui(() => { Program.GetProperty("isNetwork").SetValue(null, false); action(); });
        }

        /// <summary>
        /// Reads a private static field of StatisticsData, a type reached by name through
        /// reflection.
        /// </summary>
        private static object Statistics(string field)
        {
            return typeof(IndexForm).Assembly.GetType("PCMainForms.StatisticsData").GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>
        /// Returns the text the shared log manager has collected in its private wrongText field,
        /// used to check that a share was logged.
        /// </summary>
        private static string Log()
        {
            return (string)Get(Common.logManager, "wrongText");
        }

        [Fact]
        public void PictureMenuCopiesPromptsSharesAndPosts()
        {
            using (ProgramDriver app = MainWindow())
            {
                app.Say("今天心情不错");
                string path = (string)Get(app.Index, "combinationPath");
                PicMenuForm menu = PictureMenu(app);
                // Clearing the clipboard first means ContainsImage can only be true if the copy
                // entry put the picture there.
                app.Ui(() => Clipboard.Clear());
                app.Call(menu, "clipLbl_MouseClick", null, Left);
                Assert.True(app.Ui(() => Clipboard.ContainsImage()));

                menu = PictureMenu(app);
                app.Call(menu, "lblOpenQQ_MouseClick", null, Left);
                SysPrompt prompt = app.Index.sp;
                Assert.True(prompt.Visible);
                // Ticking no-more and pressing OK turns isShowQQ off, so the next QQ entry shows
                // no prompt; the old prompt may be disposed or just hidden.
                app.Ui(() => ((CheckBox)Get(prompt, "chkNoMore")).Checked = true);
                app.Call(Get(prompt, "btnOK"), "OnClick", EventArgs.Empty);
                Assert.False((bool)Program.GetProperty("isShowQQ").GetValue(null));
                menu = PictureMenu(app);
                app.Call(menu, "lblOpenQQ_MouseClick", null, Left);
                Assert.True(app.Index.sp.IsDisposed || !app.Index.sp.Visible);

                menu = PictureMenu(app);
                app.Call(menu, "lblSina_MouseClick", null, Left);
                WaitFor(() => app.Index.sendType == -1);
                // The watermark file sits beside the picture: a path ending in result/abc.png
                // gives result/abc_watermark.jpg, the text before the last dot plus the suffix.
                Assert.Equal(path.Substring(0, path.LastIndexOf('.')) + "_watermark.jpg", Get(app.Index, "combPathWatermark"));
                Assert.Contains("推送Send", Log());

                menu = PictureMenu(app);
                app.Call(menu, "lblGuanWang_MouseClick", null, Left);
                Assert.Equal("发送成功,一起去看一看吧? ^_^", app.Message());

                app.Call(app.Index, "SysMenu");
                SysMenuForm sysMenu = (SysMenuForm)Get(app.Index, "sysMenuForm");
                app.Call(sysMenu, "lblExit_MouseClick", sysMenu, Left);
                WaitFor(() => !app.Running);
            }
            // These are read after the program has exited: the QQ choice was saved as False, and
            // the photo share statistics are no longer held in memory.
            Assert.Equal("False", Saved("IsSendPromptQQ"));
            Assert.Null(Statistics("photoTransmittedLogEntityList"));
        }

        [Fact]
        public void APictureMadeLocallyIsUploadedBeforeItIsSharedAndNothingIsSharedOffline()
        {
            using (ProgramDriver app = MainWindow())
            {
                // Stopping the server only while the sentence is sent makes the picture local,
                // with no server path.
                server.Stop();
                try
                {
                    app.Say("放假喽");
                }
                finally
                {
                    server.Start();
                }
                Assert.Equal("", Get(app.Index, "combinationPath"));
                // Offline, sharing the local picture is refused with the network message, nothing
                // is uploaded, and the path stays empty.
                Offline(app, () => app.Call(PictureMenu(app), "lblrenren_MouseClick", null, Left));
                Assert.StartsWith("您的网络未连接", app.Message());
                Assert.Equal("", Get(app.Index, "combinationPath"));

                Program.GetProperty("isNetwork").SetValue(null, true);
                // Back online, the same entry first uploads the local picture. Afterwards the path
                // points to a CombinationResult/ address carrying _Xrs_PC, and that address can be
                // fetched.
                app.Call(PictureMenu(app), "lblrenren_MouseClick", null, Left);
                WaitFor(() => app.Index.sendType == -1);
                string url = (string)Get(app.Index, "combinationPath");
                Assert.StartsWith(SystemAttribute.webPath + "CombinationResult/", url);
                Assert.Contains("_Xrs_PC", url);
                Assert.NotNull(CombinationBll.GetImageByWebPath(url));
            }
        }

        [Fact]
        public void TheNewestSystemMessageIsShownOnceAlsoAfterARestart()
        {
            using (ProgramDriver app = MainWindow())
            {
                Form bubble = null;
                // The newest system message appears once in the sysMessForm bubble; after a click
                // hides it, a second call must not show it again.
                app.Call(app.Index, "MessManager");
                bubble = (Form)Get(app.Index, "sysMessForm");
                Assert.True(bubble.Visible);
                app.Call(app.Index, "sysMessForm_Click", bubble, EventArgs.Empty);
                Assert.False(bubble.Visible);
                app.Call(app.Index, "MessManager");
                Assert.False(bubble.Visible);
            }
            // The shown message is saved as LastMessage, so a restarted program never creates the
            // bubble for it.
            Assert.False(string.IsNullOrEmpty(Saved("LastMessage")));
            using (ProgramDriver app = new ProgramDriver())
            {
                app.Idle(17);
                app.Call(app.Index, "MessManager");
                Assert.Null(Get(app.Index, "sysMessForm"));
            }
        }

        [Fact]
        public void TodaysPhrasesFromTheServerAreInTheTextBox()
        {
            using (ProgramDriver app = MainWindow())
            {
                TextBox txt = (TextBox)((Form)Get(app.Index, "wordForm")).Controls["txtWord"];
                // The phrase list comes from the stub server at start-up, and the text box shows
                // its first entry.
                Assert.Equal("今天心情不错", SystemSetting.Sentence[0]);
                Assert.Equal(SystemSetting.Sentence[0], app.Ui(() => txt.Text));
            }
        }

        [Fact]
        public void TheNetworkCheckGoesOfflineAndBackOnline()
        {
            using (ProgramDriver app = MainWindow())
            {
                // an address nothing answers on this machine (0.0.0.0/8 is never routed)
                WebServiceUrl.PingIP = "0.0.0.1";
                try
                {
                    // The longer limit gives the periodic check time to notice the failing ping
                    // before the offline behaviour is tested.
                    WaitFor(() => !(bool)Program.GetProperty("isNetwork").GetValue(null), 20);
                    app.Call(app.Index, "picXiaoRenTouClick", Left);
                    Assert.StartsWith("您的网络未连接", app.Message());
                    app.Say("放假喽");
                    Assert.Equal("", Get(app.Index, "combinationPath"));
                    Assert.NotNull(Get(app.Index, "combinationImage"));
                }
                finally
                {
                    // The ping address is restored in finally, so the check can set isNetwork
                    // again for this test and later ones.
                    WebServiceUrl.PingIP = "127.0.0.1";
                }
                WaitFor(() => (bool)Program.GetProperty("isNetwork").GetValue(null), 10);
            }
        }

        [Fact]
        public void TypingTipsAndIdleSleep()
        {
            using (ProgramDriver app = MainWindow())
            {
                TextBox txt = (TextBox)((Form)Get(app.Index, "wordForm")).Controls["txtWord"];
                app.Ui(() => txt.Text = "打字");
                Assert.Equal(8, (int)Get(app.Index, "imageType"));
                app.Idle(8);

                // pictures made locally (the stand-in stopped): in a test process Mono hands the
                // completion of a picture loaded from an address only to the first run's window
                server.Stop();
                try
                {
                    app.Say("今天心情不错");
                    // The copy and avatar tips each appear with the first picture. Closing them
                    // stores "false" in their registry flags, and the copy tip is disposed after
                    // the second sentence.
                    Form copyTip = (Form)Get(app.Index, "copyImgMessForm");
                    Assert.True(copyTip.Visible);
                    app.Call(app.Index, "CopyImgMessFormClose_Click", null, EventArgs.Empty);
                    Form avatarTip = (Form)Get(app.Index, "avaterMessForm");
                    Assert.True(avatarTip.Visible);
                    app.Call(app.Index, "AvaterMessFormClose_Click", null, EventArgs.Empty);
                    Assert.Equal("false", Register.IsCopyImgMessForm);
                    Assert.Equal("false", Register.IsAvaterMessForm);
                    app.Say("放假喽");
                    Assert.True(((Form)Get(app.Index, "copyImgMessForm")).IsDisposed);
                }
                finally
                {
                    server.Start();
                }

                app.Call(app.Index, "picClose_Click", null, EventArgs.Empty);
                app.Idle(4);
                Assert.True(((Timer)Get(app.Index, "timerManager")).Enabled);
                // Backdating lastManagerTime by 31 seconds lets one timer tick switch to imageType
                // 15 without a real wait; a mouse move over the window then brings it back to 4.
                Set(app.Index, "lastManagerTime", DateTime.Now.AddSeconds(-31));
                app.Call(app.Index, "timerManager_Elapsed", null, EventArgs.Empty);
                WaitFor(() => (int)Get(app.Index, "imageType") == 15);
                app.Call(app.Index, "IndexForm_MouseMove", app.Index, new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
                Assert.Equal(4, (int)Get(app.Index, "imageType"));
            }
        }

        [Fact]
        public void OfflineTheSuggestionPageIsRefusedAndExitStillEndsTheProgram()
        {
            using (ProgramDriver app = MainWindow())
            {
                app.Call(app.Index, "SysMenu");
                SysMenuForm menu = (SysMenuForm)Get(app.Index, "sysMenuForm");
                // Offline, the suggestion entry is refused with the network message. Exit still
                // ends the program, saves a logout time and keeps user id 1.
                Offline(app, () => app.Call(menu, "lblReport_MouseClick", menu, Left));
                Assert.StartsWith("您的网络未连接", app.Message());

                app.Call(app.Index, "SysMenu");
                Offline(app, () => app.Call(menu, "lblExit_MouseClick", menu, Left));
                WaitFor(() => !app.Running);
                Assert.NotNull(Saved("LogoutTime"));
                Assert.Equal("1", Saved("currentUserID"));
            }
        }
    }
}
