/*
 * Holds application-wide static state shared by the forms (current login, index and tutorial
 * forms, the child-form dictionary, the network flag and the combination path), starts the program
 * and recovers from failures. Main sets up logging, reads the service address and registry, and
 * uses a named mutex so a second copy exits at once. It then runs either the login form or the
 * index form, depending on the stored user ID. ErrorCach turns numeric error codes into prompts,
 * reading combPath and isNetwork set elsewhere. Both global exception handlers close every child
 * form through DicChildFormClear and then return the user to the index form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using SimsTalk.DataEntity;
using Bll;
using PCMainForms.Properties;
using PCMainForms;


namespace PCMainForms
{
    /// <summary>
    /// 启动窗体类
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 用于报错的提示框
        /// </summary>
        public static SysPrompt sp;


        /// <summary>
        /// 临时性别
        /// </summary>
        static public string tempGender = null;

        /// <summary>
        /// 获得或设置是否联网
        /// true：联网 false：没有联网
        /// </summary>
        private static bool _isNetWork;
        /// <summary>
        /// Main sets this to true before any form runs; ErrorCach code 4 reads it to choose the
        /// timeout message.
        /// </summary>
        public static bool isNetwork
        {
            get { return _isNetWork; }
            set { _isNetWork = value; }
        }

        /// <summary>
        /// 开始创建组合的时间
        /// </summary>
        private static DateTime _StartCombinationTime;
        public static DateTime StartCombinationTime
        {
            get { return _StartCombinationTime; }
            set { _StartCombinationTime = value; }
        }

        /// <summary>
        /// 获得或设置：是否显示QQ帐户
        /// </summary>
        private static bool _isShowQQ = false;
        public static bool isShowQQ
        {
            get { return _isShowQQ; }
            set { _isShowQQ = value; }
        }

        /// <summary>
        /// 获得或设置：是否显示MSN帐户
        /// </summary>
        private static bool _isShowMSN = false;
        public static bool isShowMSN
        {
            get { return _isShowMSN; }
            set { _isShowMSN = value; }
        }
        

        /// <summary>
        /// 获得或设置：当前资源Id
        /// </summary>
        private static string _CurrentResultId;
        public static string CurrentResultID
        {
            get { return _CurrentResultId; }
            set { _CurrentResultId = value; }
        }

        /// <summary>
        /// 获得或设置：教程子窗体
        /// </summary>
        private static TutorialIndexForm _TutorialIndexFormInfo = null;
        public static TutorialIndexForm TutorialIndexFormInfo
        {
            get { return _TutorialIndexFormInfo; }
            set { _TutorialIndexFormInfo = value; }
        }

        /// <summary>
        /// 获取并设置：登录窗体
        /// </summary>
        private static LoginForm _loginFormInfo =null;
        public static LoginForm loginFormInfo
        {
            get { return _loginFormInfo; }
            set { _loginFormInfo = value; }
        }

        /// <summary>
        /// 获取并设置：主窗体
        /// </summary>
        private static IndexForm _indexFormInfo =null;
        public static IndexForm indexFormInfo
        {
            get { return _indexFormInfo; }
            set { _indexFormInfo = value; }
        }

        /// <summary>
        /// 获取并设置：组合路径
        /// </summary>
        private static string _combPath = null;
        /// <summary>
        /// ErrorCach code 4 compares this against "404" and "4001" to pick which prompt to show, so
        /// these exact strings must stay in step with whoever assigns it.
        /// </summary>
        internal static string combPath
        {
            get { return _combPath; }
            set { _combPath = value; }
        }

        /// <summary>
        /// 获取并设置：窗体字典
        /// </summary>
        private static IDictionary<string, Form> _DicChildForm;
        /// <summary>
        /// The global exception handlers set this to null after clearing it, so code that adds
        /// forms must check for null and create a new dictionary first.
        /// </summary>
        internal static IDictionary<string, Form> DicChildForm
        {
            get { return _DicChildForm; }
            set { _DicChildForm = value; }
        }

        /// <summary>
        /// Closes each stored child form and then empties the dictionary. For each entry it skips
        /// null values and switches on the form's Name property, not on the key. Nested forms
        /// (selectPictureForm, scf, controlForm) are closed first and their references nulled so
        /// they are not reached again. Forms whose Name matches no case stay open but are still
        /// removed by the final Clear. A null or empty dictionary closes nothing, and a null one is
        /// left null.
        /// </summary>
        internal static void DicChildFormClear()
        {
            if (Program.DicChildForm != null && Program.DicChildForm.Count > 0)
            {
                foreach (KeyValuePair<string, Form> kvp in Program.DicChildForm)
                {
                    if (kvp.Value == null)
                        continue;
                    string typeName = kvp.Value.Name;
                    // A form whose Name differs from these strings falls to default and is only
                    // dropped from the dictionary, not closed.
                    switch (typeName)
                    {
                        case "PhotoGarph":
                            PhotoGarph pf = kvp.Value as PhotoGarph;
                            pf.CloseForm();
                            pf = null;
                            break;
                        case "AdjustmentPictureForm":
                            AdjustmentPictureForm apf = kvp.Value as AdjustmentPictureForm;
                            if (apf.selectPictureForm != null && !apf.selectPictureForm.IsDisposed)
                            {
                                apf.selectPictureForm.CloseForm();
                                apf.selectPictureForm = null ;
                            }
                            apf.CloseFrom();
                            apf = null;
                            break;
                        case "FlashForm":
                            FlashForm ff = kvp.Value as FlashForm;
                            if (ff.scf != null)
                            {
                                ff.scf.CloseFrom();
                                ff.scf = null;
                            }
                            ff.CloseFunction();
                            ff = null;
                            break;
                        case "SelectPictureForm":
                            SelectPictureForm spf = kvp.Value as SelectPictureForm;
                            spf.CloseForm();
                            spf = null;
                            break;
                        case "SelectCheekForm":
                            SelectCheekForm scf = kvp.Value as SelectCheekForm;
                            // SelectCheekForm has no custom close call here; its control form and
                            // then the form itself are disposed and closed directly.
                            if (scf.controlForm != null)
                            {
                                scf.controlForm.Dispose();
                                scf.controlForm.Close();
                                scf.controlForm = null;
                            }
                            scf.Dispose();
                            scf.Close();
                            scf = null;
                            break;
                        default:
                            break;
                    }
                    // Runs once per entry, after each form is released, rather than once after the
                    // loop.
                    GC.Collect();
                }
            }
            if(DicChildForm!=null)
                DicChildForm.Clear();
        }


        /// <summary>
        /// Reports a failure by code and resets the index form. Every code except 4 first calls
        /// SettingForm(3, false) and OpenControls on the index form, when one exists. Codes 1, 2, 3
        /// and 5 show a message box; code 4 shows a prompt window instead. An unlisted code such as
        /// 0 or 6 still resets the index form but shows nothing.
        /// </summary>
        internal static void ErrorCach(int intType)
        {
            if (intType != 4)
            {
                if (indexFormInfo != null)
                {
                    indexFormInfo.SettingForm(3, false);
                    indexFormInfo.OpenControls();
                }
            }
            switch (intType)
            {
                case 1:
                    MessageBox.Show("网络不通畅,或网速太低,制作超时,请重新制作吧!^_^", "温馨提示");
                    break;
                case 2:
                    MessageBox.Show("操作有误");
                    break;
                case 3:
                    MessageBox.Show("服务器繁忙!重新启动使用会更流畅!", "温馨提示");
                    break;
                case 4:
                    if (indexFormInfo != null)
                        indexFormInfo.SettingForm(1, true);
                    // For example, combPath "404" or isNetwork false gives the timeout box;
                    // otherwise combPath "4001" shows one resource in the prompt and any other
                    // value shows the other.
                    if (combPath == "404" || !isNetwork)
                        MessageBox.Show("请求超时,请检查您的网络是否通畅!", "温馨提示");
                    else
                    {
                        // The prompt is kept in sp and reused, being recreated only when null or
                        // disposed. It is shown only if not already visible, so repeated code-4
                        // errors update one window instead of opening several.
                        if (sp == null || sp.IsDisposed)
                            sp = new SysPrompt();
                        if (combPath == "4001")
                            sp.IsFlash(Resources.照片太黑提示);
                        else
                            sp.IsFlash(Resources.正确提示);
                        sp.Text = "系统提示:照片没有通过审核";
                        sp.TopMost = true;
                        if (!sp.Visible) sp.Show();
                    }
                    break;
                case 5:
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                    break;

            }

        }

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The logger is created first because every later step, including the catch block
            // below, writes to it.
            Common.logManager = new LogManager();
            CombinationParameter.Age = "public";
            Common.logManager.OpenLogFile(Application.StartupPath + "\\SimsTalkLog.txt");
            Common.logManager.AddLog("main", "程序开启");


            try
            {
                // Any exception from here through Application.Run lands in the catch below, which
                // logs it, shows a busy message, closes the log and exits.
                Common.GetServiceUrl();
                Common.logManager.AddLog("main", "获取注册表");
                RegisterOperator.getRegister();
                isNetwork = true;
                SystemAttribute.imageFolder = "SimsTalkResource";

               
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                bool ret;
                // The mutex is named after the product, so ret is true only for the process that
                // created it. A second running copy gets false and leaves through the else branch.
                System.Threading.Mutex mutex = new System.Threading.Mutex(true, Application.ProductName, out ret);
                if (ret)
                {//全局异常捕获
                    // CatchException sends UI-thread exceptions to Form_UIThreadException instead
                    // of the default dialog, and the AppDomain handler covers other threads. Both
                    // are attached before Application.Run so they cover every form.
                    Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                    Application.ThreadException += new ThreadExceptionEventHandler(Form_UIThreadException);
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    // An empty user ID or "-1" means no stored login. Otherwise the ID is
                    // prefixed, so ID "42" becomes UserId "SimsTalk_PC_42", and the index form
                    // opens directly.
                    if (string.IsNullOrEmpty(Register.CurrentUserID) || Register.CurrentUserID == "-1")
                    {
                        Common.logManager.AddLog("main", "进入登录窗体");
                        Application.Run(new LoginForm());
                    }
                    else
                    {
                        Common.logManager.AddLog("main", "进入indexform");
                        CombinationParameter.UserId = "SimsTalk_PC_" + Register.CurrentUserID;
                        Application.Run(new IndexForm());
                    }
                    // Application.Run blocks until its form closes, so the mutex is released only
                    // when the program is finishing.
                    mutex.ReleaseMutex();
                }
                else
                {
                    Application.Exit();
                    return;
                }
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("main异常", ex.Message);
                MessageBox.Show("服务器繁忙,请您稍后再试!");
                Common.logManager.CloseLogFile();
                Application.Exit();
            }

        }
        /// <summary>
        /// Records the crash, logs it, closes all child forms and sets the dictionary to null. It
        /// then makes the index form visible, creating a new one if the stored one is null or
        /// disposed. Finally it applies the same SettingForm(3, false) and OpenControls reset that
        /// ErrorCach uses.
        /// </summary>
        public static void Form_UIThreadException(Object sender, ThreadExceptionEventArgs ex)
        {
            //异常首先记录日志
            StatisticsData.CrashData("窗体异常[函数:Program_Form_UIThreadException]:", ex.Exception.Message);
            if (Common.logManager != null) Common.logManager.AddLog("全局ui异常", ex.Exception.Message);
            Console.WriteLine(ex.Exception.Message);


            //错误产生，关闭子窗体并回到主窗体
            Program.DicChildFormClear();
            Program.DicChildForm = null;

            if (Program.indexFormInfo == null || Program.indexFormInfo.IsDisposed) Program.indexFormInfo = new IndexForm();
            Program.indexFormInfo.Visible = true;
            Program.indexFormInfo.SettingForm(3, false);
            Program.indexFormInfo.OpenControls();
        }

        /// <summary>
        /// Applies the same recovery as Form_UIThreadException for exceptions raised off the UI
        /// thread, taking the exception from ExceptionObject.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception ex = (Exception)e.ExceptionObject;
            StatisticsData.CrashData("窗体异常[函数:Program_Form_UIThreadException]:", ex.Message);
            if (Common.logManager != null) Common.logManager.AddLog("全局notui异常", ex.Message);
            Console.WriteLine(ex.Message);
           
            //错误产生，关闭子窗体并回到主窗体
            Program.DicChildFormClear();
            Program.DicChildForm = null;
            if (Program.indexFormInfo == null || Program.indexFormInfo.IsDisposed) Program.indexFormInfo = new IndexForm();
            Program.indexFormInfo.Visible = true;
            Program.indexFormInfo.SettingForm(3, false);
            Program.indexFormInfo.OpenControls();
        }
    }
}
