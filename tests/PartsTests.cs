/*
 * Checks the pieces the windows depend on. Statistics are kept until the server can take them,
 * DllManager loads and calls a native export, and Program's ErrorCach raises error prompts.
 * Private members are reached by reflection, and the shared stub server is stopped inside
 * try/finally so later tests find it running.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using PCMainForms;
using Xunit;
using static Tests.ProgramDriver;

namespace Tests
{
    /// <summary>The rules and error paths the windows' jobs rest on.</summary>
    [Collection("Server")]
    public class PartsTests
    {
        private static readonly Type Data = typeof(IndexForm).Assembly.GetType("PCMainForms.StatisticsData");
        private readonly StubServerFixture server;

        public PartsTests(StubServerFixture server)
        {
            this.server = server;
        }

        private static object Statistics(string field)
        {
            return Data.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        [Fact]
        public void StatisticsAreKeptWhileTheServerIsDownThenUploadedOnce()
        {
            // One login record and one crash record are queued; the crash text contains markup
            // characters.
            Data.GetMethod("LoginData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { DateTime.Now, 0 });
            Data.GetMethod("CrashData", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "测试", "<异常> & 信息" });
            server.Stop();
            try
            {
                // While the server is down, AddLog must keep both records for a later attempt.
                new StatisticsManager().AddLog();
                Assert.NotNull(Statistics("loginLogEntity"));
                Assert.Single((ICollection)Statistics("crashLogEntityList"));
            }
            finally
            {
                server.Start();
            }
            // Once the server is back, one AddLog sends everything and clears both fields to null.
            new StatisticsManager().AddLog();
            Assert.Null(Statistics("loginLogEntity"));
            Assert.Null(Statistics("crashLogEntityList"));
        }

        [Fact]
        public void DllManagerCallsAnExportOfTheWindowsApiStandIn()
        {
            DllManager dll = new DllManager();
            dll.LoadFun("libwin32stub.so", "GetDC");
            // GetDC takes one IntPtr by value and returns an IntPtr; a non-zero handle shows the
            // call reached the library.
            object dc = dll.Invoke(new object[] { IntPtr.Zero }, new[] { typeof(IntPtr) }, new[] { DllManager.ModePass.ByValue }, typeof(IntPtr), "GetDC");
            Assert.NotEqual(IntPtr.Zero, (IntPtr)dc);
            Assert.Throws<EntryPointNotFoundException>(() => dll.LoadFun("libwin32stub.so", "NoSuchFunction"));
            dll.UnLoadDll();
            Assert.Throws<DllNotFoundException>(() => new DllManager().LoadFun("NoSuchLibrary", "GetDC"));
        }

        [Fact]
        public void RejectedPhotoShowsThePromptPictureAndATimeoutShowsAMessage()
        {
            SavedUser("1");
            using (ProgramDriver app = new ProgramDriver())
            {
                PropertyInfo combPath = Program.GetProperty("combPath", BindingFlags.Static | BindingFlags.NonPublic);
                MethodInfo errorCach = Program.GetMethod("ErrorCach", BindingFlags.Static | BindingFlags.NonPublic);
                app.Idle(17);
                // ErrorCach reads the code stored in combPath. With 4001 it shows the
                // rejected-photo prompt; with 404 it shows the timeout message instead.
                combPath.SetValue(null, "4001");
                app.Ui(() => errorCach.Invoke(null, new object[] { 4 }));
                SysPrompt prompt = (SysPrompt)Program.GetField("sp").GetValue(null);
                Assert.True(prompt.Visible);
                Assert.Equal("系统提示:照片没有通过审核", prompt.Text);
                object picture = Program.Assembly.GetType("PCMainForms.Properties.Resources").GetProperty("照片太黑提示", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                // The prompt's client area takes the width of its resource picture.
                Assert.Equal(((System.Drawing.Image)picture).Width, prompt.ClientSize.Width);

                combPath.SetValue(null, "404");
                app.Ui(() => errorCach.Invoke(null, new object[] { 4 }));
                Assert.Equal("请求超时,请检查您的网络是否通畅!", app.Message());
            }
        }
    }
}
