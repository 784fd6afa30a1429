using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Timer = System.Threading.Timer;
using System.Windows.Forms;
using Microsoft.Win32;
using PCMainForms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the program as a user does (Program.Main on a UI thread of its own) and drives its
    /// windows: reads their fields, calls their handlers on the UI thread, answers message boxes.
    /// </summary>
    public sealed class ProgramDriver : IDisposable
    {
        public static readonly Type Program = typeof(IndexForm).Assembly.GetType("PCMainForms.Program");
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly Thread thread;
        private readonly Queue<string> messages = new Queue<string>();

        [DllImport("__Internal")]
        private static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>
        /// The program finds its files beside Application.StartupPath, which Mono takes from the
        /// process's command line: make it the command line of `mono PCMainForms.exe` in this folder.
        /// </summary>
        static ProgramDriver()
        {
            mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PCMainForms.exe") });
        }

        /// <summary>The saved login in the registry: null for none, else the user id.</summary>
        public static void SavedUser(string id)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\XRS", false);
            if (id != null)
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\XRS"))
                {
                    key.SetValue("currentUserID", id);
                    key.SetValue("IsOpenTutorial", "false");
                }
        }

        public static string Saved(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\XRS"))
                return key == null ? null : (string)key.GetValue(name);
        }

        public ProgramDriver()
        {
            // a new process: none of the last run's windows or avatar pages
            foreach (string form in new[] { "indexFormInfo", "loginFormInfo", "TutorialIndexFormInfo", "DicChildForm" })
                Program.GetProperty(form, All).SetValue(null, null);
            typeof(IndexForm).GetField("newDetail").SetValue(null, null);
            Bll.SystemSetting.Sentence = Bll.SystemSetting.Suggestion = null;
            Bll.AvatarPagerManager.HeadList = Bll.AvatarPagerManager.HeadImgList = null;
            Bll.AvatarPagerManager.PageIdx = Bll.AvatarPagerManager.PageCount = Bll.AvatarPagerManager.PageSumCount = 0;
            thread = new Thread(() => Program.GetMethod("Main", All).Invoke(null, null)) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            WaitFor(() => AnyForm());
            Ui(() =>
            {
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 50 };
                answer.Tick += (s, e) =>
                {
                    foreach (Form box in Forms().Where(f => f.GetType().Name == "MessageBoxForm"))
                    {
                        lock (messages) messages.Enqueue((string)Get(box, "msgbox_text"));
                        box.Close();
                    }
                    foreach (Form dialog in Forms().Where(f => f.GetType().Name == "DialogForm" && f.Text == "Open" && FileToOpen != null))
                    {
                        dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = FileToOpen;
                        dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                        FileToOpen = null;
                    }
                };
                answer.Start();
            });
        }

        /// <summary>The file to choose in the next file dialog the program opens.</summary>
        public string FileToOpen;

        public IndexForm Index { get { return (IndexForm)Program.GetProperty("indexFormInfo").GetValue(null); } }

        public bool Running { get { return thread.IsAlive; } }

        /// <summary>The next message box the program showed (it is answered with its default button).</summary>
        public string Message()
        {
            WaitFor(() => { lock (messages) return messages.Count > 0; });
            lock (messages) return messages.Dequeue();
        }

        public static List<Form> Forms()
        {
            while (true)
                try { return Application.OpenForms.Cast<Form>().ToList(); }
                catch (InvalidOperationException) { }
        }

        private static Form AnyForm()
        {
            return Forms().FirstOrDefault(f => !f.IsDisposed && f.IsHandleCreated);
        }

        public void Ui(Action action)
        {
            Ui<object>(() => { action(); return null; });
        }

        public T Ui<T>(Func<T> func)
        {
            // bounded, so a program that stopped answering fails the test instead of hanging it
            Form form = AnyForm();
            if (!form.InvokeRequired)
                return func();
            IAsyncResult call = form.BeginInvoke(func);
            Assert.True(call.AsyncWaitHandle.WaitOne(60000), "the program's UI thread does not answer");
            return (T)form.EndInvoke(call);
        }

        /// <summary>Calls a handler or method of a window on the UI thread.</summary>
        public object Call(object target, string method, params object[] args)
        {
            return Ui(() => target.GetType().GetMethods(All).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args));
        }

        public static MouseEventArgs Left { get { return new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0); } }

        public static object Get(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, All);
                if (f != null)
                    return f.GetValue(target);
            }
            return target.GetType().GetProperty(field, All).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, All).SetValue(target, value);
        }

        public static T WaitFor<T>(Func<T> condition, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (true)
            {
                T value = condition();
                if (!Equals(value, default(T)))
                    return value;
                Assert.True(DateTime.Now < end, "timed out waiting");
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits until the main window is idle in one of the given states.</summary>
        public void Idle(params int[] states)
        {
            try
            {
                // read on the UI thread, so never in the middle of one of its handlers
                WaitFor(() => Index != null && Ui(() => states.Contains((int)Get(Index, "imageType")) && (int)Get(Index, "frame") >= (int)Get(Index, "frameCount")));
            }
            catch (Exception)
            {
                lock (messages)
                    Assert.Fail("main window not idle in " + string.Join(",", states) + ": state " + (Index == null ? "none" : Get(Index, "imageType") + " frame " + Get(Index, "frame") + "/" + Get(Index, "frameCount")) + "; messages: " + string.Join(" | ", messages));
            }
        }

        /// <summary>Starts the program for a saved user and waits for its main window.</summary>
        public static ProgramDriver MainWindow(string user = "1")
        {
            SavedUser(user);
            ProgramDriver app = new ProgramDriver();
            app.Idle(17);
            return app;
        }

        /// <summary>Types a sentence into the text box and sends it with Enter; waits for the picture.</summary>
        public void Say(string sentence)
        {
            TextBox txt = (TextBox)((Form)Get(Index, "wordForm")).Controls["txtWord"];
            Ui(() => txt.Text = sentence);
            WaitFor(() => Ui(() => (int)Get(Index, "frame") >= (int)Get(Index, "frameCount")));
            Call(Index, "txtWord_KeyUP", txt, new KeyEventArgs(Keys.Return));
            Idle(9);
        }

        public void Dispose()
        {
            IndexForm index = Index;
            // the child windows first, as the main window's closing does: Mono's Application.Exit
            // holds its forms lock while they close, and their GC.WaitForPendingFinalizers then waits for ever
            if (thread.IsAlive)
                Ui(() => { Program.GetMethod("DicChildFormClear", All).Invoke(null, null); Application.Exit(); });
            Assert.True(thread.Join(30000), "the program did not end");
            // the end of a process would stop the main window's network check too
            Timer networkCheck = index == null ? null : (Timer)Get(index, "checkNetworkTimer");
            if (networkCheck != null)
                networkCheck.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
