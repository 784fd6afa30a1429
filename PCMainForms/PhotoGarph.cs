/*
 * A photo window: a layered, borderless form paints its own background while a separate owned
 * form, controlForm, carries the live preview panel and the buttons, and a third overlay form,
 * transphoto, shows countdown images. Load builds the controls in code and starts a background
 * thread that finds a camera through the dynamically loaded VedioCapture library, starts the
 * preview into pnlPhone's window, enables the buttons and then polls until paiWanYiZhang is set.
 * Clicking picGarph starts a one-second timer whose fourth tick brightens the screen gamma, grabs
 * a frame into picDisplay and restores the saved ramp. picOK hands the picture to a
 * SelectPictureForm, while closing tears down every child form. The UI thread and the worker share
 * paiWanYiZhang, isClose, camerah and pnlHandle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Bll;

namespace PCMainForms
{
    public partial class PhotoGarph : Form
    {
        /// <summary>
        /// Set by the worker thread just before it posts CloseForm; CloseForm calls Close only
        /// while this is true and clears it first.
        /// </summary>
        private bool isClose = false;
        /// <summary>
        /// Matches the GDI gamma ramp layout: for each channel, 256 input levels each map to a
        /// 16-bit output, marshalled inline so the struct is 3 × 256 × 2 = 1536 bytes.
        /// </summary>
        public struct RAMP
        {
            /// <summary>
            /// SizeConst makes the marshaller copy exactly 256 entries, so each array must hold at
            /// least that many before the struct is passed.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Red;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Green;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public UInt16[] Blue;
        }
        /// <summary>
        /// Fills lpRamp with the ramp currently used by the device context; Load uses it to
        /// snapshot originRamp.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceGammaRamp(
            IntPtr hDC,
            ref RAMP lpRamp
        );

        /// <summary>
        /// Replaces the device's ramp; with the screen DC from GetDC(IntPtr.Zero) this changes the
        /// whole display, not just this window.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int SetDeviceGammaRamp(
            IntPtr hDC,
            ref RAMP lpRamp
        );

        /// <summary>
        /// Passing IntPtr.Zero returns the DC of the entire screen, which every caller here
        /// releases again with Win32.ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        /// <summary>
        /// Static scratch ramp rebuilt by every SetGamma call.
        /// </summary>
        private static RAMP ramp = default(RAMP);
        /// <summary>
        /// Screen ramp saved in Load's finally block and written back after each capture and in
        /// PaiZhao's error path, so the brightened ramp never stays in place.
        /// </summary>
        private static RAMP originRamp = default(RAMP);

        /// <summary>
        /// Handle returned by StartCamera; PaiZhao captures only while it is non-zero, and
        /// CloseGarph passes it to CloseCamera.
        /// </summary>
        private IntPtr camerah = IntPtr.Zero;
        /// <summary>
        /// Index handed to SetCameraID; the code shown here never changes it from 0.
        /// </summary>
        private int camereID = 0;
        /// <summary>
        /// Set by picOK_Click; CloseGarph calls CloseCamera only while this is true and then clears
        /// it, so the camera is closed at most once per accepted photo.
        /// </summary>
        private bool flag = false;
        /// <summary>
        /// Read on the UI thread in Load so the worker thread can give the preview window to
        /// StartCamera without touching the control across threads.
        /// </summary>
        private IntPtr pnlHandle = IntPtr.Zero;
        /// <summary>
        /// Volatile because the UI thread writes it while the worker reads it in a 10 ms polling
        /// loop; setting it true ends that loop and the thread.
        /// </summary>
        public volatile bool paiWanYiZhang = false;
        /// <summary>
        /// Countdown state for tmrCountdown_Tick: starts at 4, drops by one per tick and is reset
        /// to 4 after the tick that finds it at 0.
        /// </summary>
        private int i = 4;
        private Thread openCameraThread;
        /// <summary>
        /// Last captured frame; the final timer tick attaches picOK's handlers only when this is
        /// non-null.
        /// </summary>
        private Image image;
        private const int MAX_BRIGHTNESS = 3;
        /// <summary>
        /// Each native call goes through LoadFun, then Invoke, then UnLoadDll, so the library is
        /// loaded again for every call.
        /// </summary>
        private DllManager dllManager = new DllManager();
        #region 实例化调色板

        /// <summary>
        /// Lets EnableBtnPai re-invoke itself on the UI thread.
        /// </summary>
        private delegate void OpenCameraCallBack();

        /// <summary>
        /// The worker treats any non-zero return as a failure to open the device.
        /// </summary>
        [DllImport("VedioCapture.dll")]
        private static extern int SetCameraID(int value);

        /// <summary>
        /// Called with the camera handle and "-1"; the returned value is used as a GDI bitmap
        /// handle.
        /// </summary>
        [DllImport("VedioCapture.dll")]
        private static extern IntPtr SaveBmp(IntPtr hWndC, string cFileName);

        #endregion 实例化调色板

        #region 构造函数

        public PhotoGarph()
        {
            InitializeComponent();
            // Manual placement keeps the Location set by the caller, and LoadControl offsets
            // controlForm from that Location.
            this.StartPosition = FormStartPosition.Manual;
        }

        #endregion 构造函数

        #region 窗体的Load事件

        /// <summary>
        /// Order matters: LoadControl must create the controls before pnlPhone.Handle is read and
        /// before the worker thread needs that handle; SetBits works here because OnHandleCreated
        /// has already set haveHandle.
        /// </summary>
        private void PhotoGarph_Load(object sender, EventArgs e)
        {
            try
            {
                LoadControl();
                // SetBits disposes whatever bitmap it receives, so a new copy of the resource is
                // passed rather than a shared instance.
                this.SetBits(new Bitmap(Properties.Resources.photo_back));

                // Reading Handle on the UI thread creates the panel's window if it does not exist
                // yet, so the worker gets a valid handle.
                pnlHandle = this.pnlPhone.Handle;

                paiWanYiZhang = false;
                Common.logManager.AddLog("照相", "开启摄像头进程");
                pnlPhone.Enabled = false;
                // Camera detection and start-up include sleeps and native calls, so they run off
                // the UI thread; the buttons stay disabled until EnableBtnPai runs.
                openCameraThread = new Thread(OpenCameraThreadRun);
                // A background thread does not keep the process alive if the form goes away while
                // it is still polling.
                openCameraThread.IsBackground = true;
                openCameraThread.Start();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show("打开摄像头设备失败,请重重新试试看!");
                Common.logManager.AddLog("照相", ex.Message);
                this.Close();
            }
            finally
            {
                // Runs even when setup failed, so originRamp always holds the screen's ramp before
                // any SetGamma call can change it.
                Common.logManager.AddLog("照相loding方法finally", "进入finally");
                IntPtr hDC = GetDC(IntPtr.Zero);
                GetDeviceGammaRamp(hDC, ref originRamp);
                Win32.ReleaseDC(IntPtr.Zero, hDC);
            }
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(4, true);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        #endregion 窗体的Load事件
        /// <summary>
        /// Builds a power curve with exponent gamma × 0.1 and applies it to the whole screen. With
        /// gamma 3 the exponent is 0.3: entry 127 gets (128/256)^0.3 × 65535 ≈ 0.812 × 65535 ≈
        /// 53231, where a linear ramp would give about 32768, so mid tones are brightened.
        /// </summary>
        private static void SetGamma(int gamma)
        {

            ramp.Red = new UInt16[256];
            ramp.Green = new UInt16[256];
            ramp.Blue = new UInt16[256];

            // Entry 0 keeps the 0 of the freshly created array; entry i uses (i + 1)/256, so entry
            // 255 reaches 1.0 and maps to 65535.
            for (int i = 1; i < 256; i++)
            {
                // The +0.5 rounds to the nearest value, and the clamp keeps the result within the
                // 0–65535 range of a UInt16.
                ramp.Red[i] = ramp.Green[i] = ramp.Blue[i] =
                 (ushort)Math.Min(65535, Math.Max(0,
                  Math.Pow((i + 1) / 256.0, gamma * 0.1) * 65535 + 0.5));
            }

            IntPtr hDC = GetDC(IntPtr.Zero);
            SetDeviceGammaRamp(hDC, ref ramp);//修改系统 LUT
            Win32.ReleaseDC(IntPtr.Zero, hDC);

        }
        #region 线程开启
        /// <summary>
        /// Worker thread body. Every failure path sets isClose and posts CloseForm with BeginInvoke
        /// so the form is closed on the UI thread; on success the thread stays in the polling loop
        /// until paiWanYiZhang becomes true.
        /// </summary>
        private void OpenCameraThreadRun()
        {
            MethodInvoker methodInvokerCallCloseForm = new MethodInvoker(CloseForm);
            try
            {
                Common.logManager.AddLog("照相", "进入摄像头线程");
                // Asks the library for its camera list; false means the list was empty, had fewer
                // than two parts or the call threw.
                bool camerStat = HasCamera();
                if (!camerStat)
                {
                    isClose = true;
                    MessageBox.Show("没有检测到有效地摄像头设备");
                    Common.logManager.AddLog("照相", "没有检测到有效地摄像头设备");
                    // Set before posting the close so the flag already reads as finished when
                    // CloseForm runs.
                    paiWanYiZhang = true;
                    this.BeginInvoke(methodInvokerCallCloseForm);
                    return;
                }
                Common.logManager.AddLog("照相", "SetCameraID（" + camereID + "）");
                int wl = SetCameraID(camereID);
                if (wl != 0)
                {
                    isClose = true;
                    MessageBox.Show("摄像头设备打开失败");
                    Common.logManager.AddLog("照相", "摄像头设备打开失败");
                    this.BeginInvoke(methodInvokerCallCloseForm);
                    return;
                }
                Thread.Sleep(200);
                Common.logManager.AddLog("照相", "StartCamera（" + pnlHandle + "）");

                // StartCamera takes the preview window handle by value and returns the camera
                // handle; camerah.GetType() supplies typeof(IntPtr) as the expected return type.
                var obj = new object[] { pnlHandle };
                var types = new Type[1] { pnlHandle.GetType() };
                var modePass = new DllManager.ModePass[1] { DllManager.ModePass.ByValue };
                var typeReturn = camerah.GetType();
                dllManager.LoadFun("VedioCapture", "StartCamera");
                var result = dllManager.Invoke(obj, types, modePass, typeReturn, "StartCamera");
                camerah = (IntPtr)result;
                // The library is unloaded straight after the call; camerah is kept and later
                // passed to SaveBmp and CloseCamera.
                dllManager.UnLoadDll();
                Application.DoEvents();
                Common.logManager.AddLog("照相", "恢复按钮");
                // EnableBtnPai uses the synchronous Invoke, so this thread waits until the buttons
                // are enabled on the UI thread.
                EnableBtnPai();
                camerStat = true;
                // Checks every 10 ms that the camera is still present; picOK_Click,
                // picReturn_Click and CloseForm end the loop by setting paiWanYiZhang.
                while (!paiWanYiZhang)
                {
                    Thread.Sleep(10);
                    if (!Common.CheckCamera())
                    {
                        isClose = true;
                        Common.logManager.AddLog("照相", "摄像头已拔出");
                        MessageBox.Show("摄像头已拔出");
                        paiWanYiZhang = true;
                        this.BeginInvoke(methodInvokerCallCloseForm);
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                StatisticsData.CrashData("拍照[函数:PaiZhao_PhotoGarphForm]:", e.Message);
                Common.logManager.AddLog("照相", e.Message);
                Console.WriteLine(e.Message);
                MessageBox.Show("拍照出现错误!请关闭后重试!");
                isClose = true;
                this.BeginInvoke(methodInvokerCallCloseForm);
            }
        }
        #endregion 线程开启
        #region 恢复按钮
        /// <summary>
        /// When called from the worker, InvokeRequired is true and the same method is rerun through
        /// Invoke on the UI thread, where the else branch changes the controls.
        /// </summary>
        private void EnableBtnPai()
        {
            if (picGarph.InvokeRequired)
            {
                OpenCameraCallBack callback = new OpenCameraCallBack(EnableBtnPai);
                this.Invoke(callback, new object[] { });
            }
            else
            {
                picGarph.Enabled = true;
                // Properties.Resources getters build a new Bitmap on each access, so the previous
                // picture is disposed before being replaced; the hover and timer handlers follow
                // the same pattern.
                if (picGarph.Image != null) picGarph.Image.Dispose();
                picGarph.Image = global::PCMainForms.Properties.Resources.拍照;
                picClose.Enabled = true;
                picReturn.Enabled = true;
                picReturn.Image = global::PCMainForms.Properties.Resources.返回;
            }
        }
        #endregion 恢复按钮

        #region 辨别摄像头设备
        /// <summary>
        /// Returns true only for a non-empty list that splits on '|' into at least two parts:
        /// "cam0|" gives ["cam0", ""] and passes, while "cam0" gives one part and fails.
        /// </summary>
        private bool HasCamera()
        {
            string ids = "";
            Thread.Sleep(100);
            try
            {
                // ids is still a string here, so this is typeof(string), which tells Invoke how to
                // convert the native return value.
                var type = ids.GetType();

                dllManager.LoadFun("VedioCapture", "GetCameraList");
                var result = dllManager.Invoke(new object[] { }, new Type[] { }, new DllManager.ModePass[] { }, type, "GetCameraList");
                ids = (string)result;
                dllManager.UnLoadDll();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                dllManager.UnLoadDll();
                return false;
            }
            if (string.IsNullOrEmpty(ids))
            {
                return false;
            }
            else
            {
                if (ids.Split('|') == null || ids.Split('|').Length < 2)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion 辨别摄像头设备

        #region 拍照方法
        /// <summary>
        /// Takes one frame into a GDI bitmap, copies it to a managed Bitmap and shows it in
        /// picDisplay in place of the live preview panel. When camerah is zero nothing happens and
        /// image keeps its earlier value.
        /// </summary>
        private void PaiZhao()
        {
            try
            {
                if (camerah != IntPtr.Zero)
                {
                    IntPtr result = SaveBmp(camerah, "-1");
                    Bitmap bm = Image.FromHbitmap(result);
                    // FromHbitmap copies the picture, so the handle is deleted at once.
                    Win32.DeleteObject(result);
                    // Kept in a field so the last timer tick can tell whether a picture was taken.
                    image = bm;
                    pnlPhone.Visible = false;
                    picDisplay.Image = image;
                    picDisplay.SizeMode = PictureBoxSizeMode.Zoom;
                    picDisplay.Visible = true;
                }
            }
            catch (Exception e)
            {
                // This runs inside the capture tick after SetGamma(3), so the timer is stopped and
                // the saved ramp written back before the form closes.
                if (tmrCountdown != null) tmrCountdown.Stop();
                IntPtr hDC = GetDC(IntPtr.Zero);
                SetDeviceGammaRamp(hDC, ref originRamp);
                Win32.ReleaseDC(IntPtr.Zero, hDC);
                StatisticsData.CrashData("拍照[函数:PaiZhao_PhotoGarphForm]:", e.Message);
                Console.WriteLine(e.Message);
                Close();
                Program.ErrorCach(3);
            }
        }
        #endregion 拍照方法

        #region 拍照按钮
        /// <summary>
        /// Works in two modes: while a picture is shown, the click returns to the live preview for
        /// a retake; otherwise it disables every button and starts the countdown.
        /// </summary>
        private void picGarph_Click(object sender, EventArgs e)
        {
            // picDisplay is visible only after a successful PaiZhao, so this branch means a photo
            // is waiting to be accepted or retaken.
            if (picDisplay.Visible)//重拍
            {
                picDisplay.Visible = false;
                pnlPhone.Visible = true;
                lblCountdown.Text = "看镜头哦";
                pnlTime.Visible = true;
                picOK.Enabled = false;

                if (picOK.Image != null) picOK.Image.Dispose();
                picOK.Image = global::PCMainForms.Properties.Resources.确定no;
                picReturn.Enabled = true;
                if (picReturn != null) picReturn.Image.Dispose();
                picReturn.Image = global::PCMainForms.Properties.Resources.返回;
            }
            else
            {
                picOK.Enabled = false;
                if (picOK.Image != null) picOK.Image.Dispose();
                picOK.Image = global::PCMainForms.Properties.Resources.确定no;
                picGarph.Enabled = false;
                if (picGarph != null) picGarph.Image.Dispose();
                picGarph.Image = global::PCMainForms.Properties.Resources.拍照no;
                picReturn.Enabled = false;
                if (picReturn != null) picReturn.Image.Dispose();
                picReturn.Image = global::PCMainForms.Properties.Resources.返回no;
                picClose.Enabled = false;
                // picOK_Click and CloseForm dispose the timer and set it to null, so it is rebuilt
                // here with the same one-second interval and handler.
                if (tmrCountdown == null)
                {
                    tmrCountdown = new System.Windows.Forms.Timer();
                    tmrCountdown.Interval = 1000;
                    tmrCountdown.Tick += new System.EventHandler(this.tmrCountdown_Tick);
                }
                tmrCountdown.Start();
            }
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion 拍照按钮

        #region 倒数计时器事件
        /// <summary>
        /// With i starting at 4 the ticks run 4→3→2→1→0: the first three show 倒数3, 倒数2 and 倒数1, the
        /// fourth shows 倒数0 and captures, and the fifth resets the state and re-enables the
        /// buttons, so the frame is grabbed about four seconds after the click.
        /// </summary>
        private void tmrCountdown_Tick(object sender, EventArgs e)
        {
            if (i >= 1)
            {
                // The overlay is realigned on every tick so it follows controlForm if the window
                // has been dragged.
                transphoto.Location = new Point(controlForm.Location.X, controlForm.Location.Y + 1);
                transphoto.Visible = true;
                if (i == 4)
                {
                    // Each call passes a new Bitmap because SetBits disposes its argument.
                    transphoto.SetBits(new Bitmap(Properties.Resources.倒数3));
                }
                else if (i == 3)
                {
                    transphoto.SetBits(new Bitmap(Properties.Resources.倒数2));
                }
                else if (i == 2)
                {
                    transphoto.SetBits(new Bitmap(Properties.Resources.倒数1));
                }
                else
                {
                    transphoto.SetBits(new Bitmap(Properties.Resources.倒数0));
                    // The screen is brightened only around the capture: the ramp is raised, the
                    // frame taken, and originRamp restored after a 100 ms pause that blocks the UI
                    // thread.
                    SetGamma(3);
                    PaiZhao();//拍照
                    Thread.Sleep(100);
                    IntPtr hDC = GetDC(IntPtr.Zero);
                    SetDeviceGammaRamp(hDC, ref originRamp);
                    Win32.ReleaseDC(IntPtr.Zero, hDC);
                    // A failed capture has closed the form, and transphoto with it.
                    if (transphoto != null) transphoto.Hide();
                }
                // Reached by all four non-final ticks, including the capture tick.
                i--;
            }
            else
            {
                // i is 0 here, so this is the tick after the capture; resetting i to 4 lets the
                // next click start a full countdown again.
                lblCountdown.Visible = false;
                i = 4;
                tmrCountdown.Stop();
                // Handlers are removed before being added again so that repeated photos never
                // stack duplicate handlers on picOK.
                if (image != null)
                {
                    picOK.Enabled = true;
                    picOK.Image.Dispose();
                    picOK.Image = global::PCMainForms.Properties.Resources.确定;
                    // Detached first, so each photo leaves one handler of each.
                    picOK.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.picOK_MouseMove);
                    picOK.MouseLeave -= new System.EventHandler(this.picOK_MouseLeave);
                    picOK.Click -= new System.EventHandler(this.picOK_Click);
                    picOK.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOK_MouseMove);
                    picOK.MouseLeave += new System.EventHandler(this.picOK_MouseLeave);
                    picOK.Click += new System.EventHandler(this.picOK_Click);
                }
                // The buttons are restored whether or not the capture produced an image.
                picOK.Enabled = true;
                if (picOK.Image != null) picOK.Image.Dispose();
                picOK.Image = global::PCMainForms.Properties.Resources.确定;
                picReturn.Enabled = true;
                if (picReturn.Image != null) picReturn.Image.Dispose();
                picReturn.Image = global::PCMainForms.Properties.Resources.返回;
                picGarph.Enabled = true;
                if (picGarph.Image != null) picGarph.Image.Dispose();
                picClose.Enabled = true;
                picGarph.Image = global::PCMainForms.Properties.Resources.拍照;
            }
        }
        #endregion 倒数计时器事件

        #region 确定按钮click
        /// <summary>
        /// Accepts the photo: ends the worker loop, sets flag so CloseGarph will close the camera,
        /// hides this window with its helper forms, disposes the timer and passes the shown picture
        /// to a SelectPictureForm.
        /// </summary>
        private void picOK_Click(object sender, EventArgs e)
        {
            picDisplay.Visible = false;
            pnlPhone.Visible = true;
            paiWanYiZhang = true;
            flag = true;
            if (controlForm != null) controlForm.Hide();
            if (transphoto != null) transphoto.Hide();
            Hide();
            if (tmrCountdown != null)
            {
                tmrCountdown.Stop();
                tmrCountdown.Dispose();
                tmrCountdown = null;
            }
            // An existing SelectPictureForm registered in Program.DicChildForm is reused before a
            // new one is made.
            if (spf == null && Program.DicChildForm != null && Program.DicChildForm.ContainsKey("SelectPictureForm"))
                spf = Program.DicChildForm["SelectPictureForm"] as SelectPictureForm;
            // A new form is shown once so its window exists, then kept hidden until it has been
            // placed and given the image.
            if (spf == null || spf.IsDisposed)
            {
                spf = new SelectPictureForm();
                spf.Show();
                spf.Visible = false;
            }

            // Placed at an offset of (230, 65) from the main form.
            spf.Location = new System.Drawing.Point(Program.indexFormInfo.Location.X + 230, Program.indexFormInfo.Location.Y + 65);
            spf.SetImage(picDisplay.Image);
            spf.Visible = true;
            if (spf.controlForm != null) spf.controlForm.Visible = true;
            spf.ControlFormMove(spf.Location.X, spf.Location.Y);
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(1, true);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        #endregion 确定按钮click
        /// <summary>
        /// Registers this form under "PhotoGarph" in Program.DicChildForm and creates in code the
        /// controls whose fields the designer file only declares. picClose goes on this layered
        /// form, while the preview panel, picture box, label and buttons go on controlForm, which
        /// is kept at an offset of (16, 19) from this form by MoveContorl and the drag handler.
        /// </summary>
        private void LoadControl()
        {
            if (Program.DicChildForm == null) Program.DicChildForm = new Dictionary<string, Form>();
            // The key is added only when missing, so reopening never throws on a duplicate key.
            if (!Program.DicChildForm.ContainsKey("PhotoGarph")) Program.DicChildForm.Add("PhotoGarph", this);
            lblCountdown = new System.Windows.Forms.Label();
            lblCountdown.Visible = false;
            lblCountdown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            lblCountdown.AutoSize = false;
            lblCountdown.BackColor = System.Drawing.Color.White;
            lblCountdown.Font = new System.Drawing.Font("黑体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lblCountdown.ForeColor = System.Drawing.Color.Silver;
            lblCountdown.Location = new System.Drawing.Point(9, 336);
            lblCountdown.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            lblCountdown.Name = "lblCountdown";
            lblCountdown.Size = new System.Drawing.Size(150, 32);
            lblCountdown.TabIndex = 29;
            lblCountdown.Text = "看镜头哦";
            lblCountdown.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            pnlPhone = new System.Windows.Forms.Panel();
            // Opaque light gray (alpha 255, RGB 204, 204, 204), shared with picDisplay so preview
            // and photo sit on the same background.
            pnlPhone.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            pnlPhone.Location = new System.Drawing.Point(-1, -1);
            pnlPhone.Margin = new System.Windows.Forms.Padding(2);
            pnlPhone.Name = "pnlPhone";
            pnlPhone.Size = new System.Drawing.Size(407, 305);
            pnlPhone.TabIndex = 27;


            picDengDai = new System.Windows.Forms.PictureBox();
            picDengDai.Image = global::PCMainForms.Properties.Resources.摄像头等待;
            picDengDai.Size = new System.Drawing.Size(407, 305);
            picDengDai.Location = new System.Drawing.Point(-1, -1);

            pnlTime = new System.Windows.Forms.Panel();
            pnlTime.BackColor = System.Drawing.Color.Transparent;
            pnlTime.Location = new System.Drawing.Point(28, 20);
            pnlTime.Margin = new System.Windows.Forms.Padding(2);
            pnlTime.Name = "pnlTime";
            pnlTime.Size = new System.Drawing.Size(405, 60);
            pnlTime.TabIndex = 0;


            picDisplay = new System.Windows.Forms.PictureBox();
            picDisplay.Visible = false;
            picDisplay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            picDisplay.Location = new System.Drawing.Point(1, 1);
            picDisplay.Margin = new System.Windows.Forms.Padding(2);
            picDisplay.Name = "picDisplay";
            picDisplay.Size = new System.Drawing.Size(405, 303);

            picClose = new System.Windows.Forms.PictureBox();
            picClose.BackgroundImage = global::PCMainForms.Properties.Resources.close;
            picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            picClose.Image = global::PCMainForms.Properties.Resources.close;
            picClose.Location = new System.Drawing.Point(422, 5);
            picClose.Name = "picClose";
            picClose.Size = new System.Drawing.Size(20, 20);
            picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picClose.TabIndex = 34;
            picClose.TabStop = false;
            picClose.Click += new System.EventHandler(this.picClose_Click);
            // picClose, picGarph and picReturn start disabled; EnableBtnPai turns them on once the
            // camera is running.
            picClose.Enabled = false;

            picGarph = new System.Windows.Forms.PictureBox();
            picGarph.BackColor = System.Drawing.Color.Transparent;
            picGarph.Cursor = System.Windows.Forms.Cursors.Hand;
            picGarph.Image = global::PCMainForms.Properties.Resources.拍照no;
            picGarph.Location = new System.Drawing.Point(175, 308);
            picGarph.Name = "picGarph";
            picGarph.Size = new System.Drawing.Size(74, 75);
            picGarph.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picGarph.TabIndex = 35;
            picGarph.TabStop = false;
            picGarph.Tag = "拍照";
            picGarph.Click += new System.EventHandler(this.picGarph_Click);
            picGarph.MouseLeave += new System.EventHandler(this.picGarph_MouseLeave);
            picGarph.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picGarph_MouseMove);
            picGarph.Enabled = false;

            picReturn = new PictureBox();
            picReturn.Cursor = System.Windows.Forms.Cursors.Hand;
            picReturn.BackColor = System.Drawing.Color.Transparent;
            picReturn.Image = global::PCMainForms.Properties.Resources.返回no;
            picReturn.Location = new System.Drawing.Point(2, 322);
            picReturn.Name = "picReturn";
            picReturn.Size = new System.Drawing.Size(114, 30);
            picReturn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picReturn.TabIndex = 36;
            picReturn.TabStop = false;
            picReturn.Click += new System.EventHandler(this.picReturn_Click);
            picReturn.MouseLeave += new System.EventHandler(this.picReturn_MouseLeave);
            picReturn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picReturn_MouseMove);
            picReturn.Enabled = false;


            // picOK gets no Click or hover handlers here; the final countdown tick attaches them
            // after a capture.
            picOK = new AbnormityPictureBox();
            picOK.Cursor = System.Windows.Forms.Cursors.Hand;
            picOK.BackColor = System.Drawing.Color.Transparent;
            picOK.Image = global::PCMainForms.Properties.Resources.确定no;
            picOK.Location = new System.Drawing.Point(330, 322);
            picOK.Name = "picOK";
            picOK.Size = new System.Drawing.Size(114, 30);
            picOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            picOK.TabIndex = 37;
            picOK.TabStop = false;

            this.Controls.Add(this.picClose);
            this.controlForm = new System.Windows.Forms.Form();
            this.controlForm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(254)))), ((int)(((byte)(230)))), ((int)(((byte)(243)))));
            this.controlForm.Controls.Add(this.lblCountdown);
            this.controlForm.Controls.Add(this.pnlPhone);
            this.controlForm.Controls.Add(this.picDisplay);
            this.controlForm.Controls.Add(this.picGarph);
            this.controlForm.Controls.Add(this.picReturn);
            this.controlForm.Controls.Add(this.picOK);

            this.controlForm.ShowIcon = false;
            this.controlForm.ShowInTaskbar = false;
            this.controlForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.controlForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.controlForm.Location = new System.Drawing.Point(this.Location.X + 16, this.Location.Y + 19);
            // Shown with this form as owner, so controlForm stays above it and is minimised and
            // closed along with it; the size is set after Show.
            this.controlForm.Show(this);
            this.controlForm.Size = new System.Drawing.Size(409, 356);

            // The countdown overlay is owned by controlForm so it stacks above the preview; it is
            // created and shown once, then hidden until a countdown tick makes it visible.
            this.transphoto = new TransPhotoForm();
            this.transphoto.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.transphoto.Location = new System.Drawing.Point(controlForm.Location.X, controlForm.Location.Y + 1);
            this.transphoto.ShowIcon = false;
            this.transphoto.ShowInTaskbar = false;
            this.transphoto.Show(this.controlForm);
            this.transphoto.Visible = false;

            // Dragging is wired here because this form has no border to drag by.
            this.MouseDown += Form2_MouseDown;
            this.MouseUp += Form2_MouseUp;
            this.MouseMove += Form2_MouseMove;
        }
        #region 初始化

        /// <summary>
        /// Puts picOK back into its disabled look, as used before a photo exists.
        /// </summary>
        public void Initial()
        {
            if (picOK.Image != null) picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定no;
            picOK.Enabled = false;
        }

        #endregion 初始化
        #region 移动辅助窗体
        /// <summary>
        /// Realigns controlForm to the (16, 19) offset and the overlay one pixel below controlForm
        /// after this form has moved, and hides the overlay.
        /// </summary>
        internal void MoveContorl()
        {
            this.controlForm.Location = new System.Drawing.Point(this.Location.X + 16, this.Location.Y + 19);
            if (transphoto != null) transphoto.Location = new System.Drawing.Point(controlForm.Location.X, controlForm.Location.Y + 1);
            transphoto.Visible = false;
        }

        private TransPhotoForm transphoto;
        /// <summary>
        /// Shared with the SelectPictureForm entry in Program.DicChildForm; CloseForm closes and
        /// disposes it together with its own controlForm.
        /// </summary>
        public SelectPictureForm spf;
        #endregion 移动辅助窗体

        #region 拍照界面关闭事件
        /// <summary>
        /// Tears down timer, SelectPictureForm, controlForm, overlay and waiting image, then
        /// disposes this form. When isClose is true, it is cleared and Close raises FormClosing,
        /// which calls CloseForm again with isClose false; that nested call does the teardown, and
        /// the outer call then finds the fields null and its null checks skip them.
        /// </summary>
        public void CloseForm()
        {
            if (isClose)
            {
                isClose = false;
                this.Close();
            }
            // Also ends the worker's polling loop if the thread is still running.
            paiWanYiZhang = true;
            if (tmrCountdown != null)
            {
                tmrCountdown.Stop();
                tmrCountdown.Dispose();
                tmrCountdown = null;
            }
            //关闭form
            if (spf != null && !spf.IsDisposed)
            {
                if (spf.controlForm != null && !spf.controlForm.IsDisposed)
                {
                    spf.controlForm.Close();
                    spf.controlForm.Dispose();
                    spf.controlForm = null;
                }
                spf.Close();
                spf.Dispose();
                spf = null;
            }
            // Child controls are cleared before the form is closed, and the background image is
            // disposed separately.
            if (controlForm != null && !controlForm.IsDisposed)
            {
                if (controlForm.Controls != null)
                {
                    controlForm.Controls.Clear();
                }
                if (controlForm.BackgroundImage != null)
                {
                    controlForm.BackgroundImage.Dispose();
                    controlForm.BackgroundImage = null;
                }
                controlForm.Close();
                controlForm.Dispose();
                controlForm = null;
            }
            if (transphoto != null && !transphoto.IsDisposed)
            {
                transphoto.Close();
                transphoto.Dispose();
                transphoto = null;
            }
            if (picDengDai != null && picDengDai.Image != null)
            {
                picDengDai.Image.Dispose();
                picDengDai.Image = null;
            }

            // Disposes this form directly, so a call from the worker path leaves it unusable
            // afterwards.
            base.Dispose();
            GC.Collect();
        }
        #endregion 拍照界面关闭事件

        #region 退出事件
        /// <summary>
        /// Notifies the main form, tears everything down through CloseForm, then empties
        /// Program.DicChildForm and sets it to null so the next LoadControl starts with a new
        /// dictionary.
        /// </summary>
        private void PhotoGarph_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
            CloseForm();
            if (Program.DicChildForm != null)
            {
                Program.DicChildFormClear();
                Program.DicChildForm = null;
            }
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion 退出事件

        #region 窗体的VisibleChanged事件
        /// <summary>
        /// Restarts the camera only when the window is shown again after its previous worker has
        /// ended, as happens after picOK_Click or picReturn_Click set paiWanYiZhang and hid the
        /// form; the buttons are disabled until the new thread re-enables them.
        /// </summary>
        private void PhotoGarph_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (openCameraThread != null && !openCameraThread.IsAlive)
                {
                    paiWanYiZhang = false;
                    picClose.Enabled = false;
                    picGarph.Enabled = false;
                    if (picGarph.Image != null) picGarph.Image.Dispose();
                    picGarph.Image = global::PCMainForms.Properties.Resources.拍照no;
                    openCameraThread.Abort();
                    openCameraThread = null;
                    // The new thread is not marked as background, unlike the one started in Load.
                    openCameraThread = new Thread(OpenCameraThreadRun);
                    openCameraThread.Start();
                }
            }

        }
        #endregion 窗体的VisibleChanged事件

        #region 退回到挑照片的画面
        /// <summary>
        /// Returns to picture selection without accepting a photo: ends the worker loop and hides
        /// this window, but leaves flag unchanged and passes no image.
        /// </summary>
        private void picReturn_Click(object sender, EventArgs e)
        {
            paiWanYiZhang = true;

            picDisplay.Visible = false;
            pnlPhone.Visible = true;
            transphoto.Visible = false;
            if (controlForm != null) controlForm.Hide();
            Hide();

            if (spf == null && Program.DicChildForm != null && Program.DicChildForm.ContainsKey("SelectPictureForm"))
                spf = Program.DicChildForm["SelectPictureForm"] as SelectPictureForm;
            // A form created here gets its position but is made visible directly, without the
            // Show-then-hide step used in picOK_Click.
            if (spf == null || spf.IsDisposed)
            {
                spf = new SelectPictureForm();
                spf.Location = new System.Drawing.Point(Program.indexFormInfo.Location.X + 230, Program.indexFormInfo.Location.Y + 65);
            }
            spf.Visible = true;
            if (spf.controlForm != null) spf.controlForm.Visible = true;
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(1, true);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        #endregion 退回到挑照片的画面

        #region 内存优化
        /// <summary>
        /// The hover handlers swap each button between its normal and "over" pictures; movement
        /// over a button also refreshes lastManagerTime.
        /// </summary>
        private void picGarph_MouseMove(object sender, MouseEventArgs e)
        {
            if (picGarph.Image != null) picGarph.Image.Dispose();
            picGarph.Image = global::PCMainForms.Properties.Resources.拍照over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picOK_MouseMove(object sender, MouseEventArgs e)
        {
            // No null check is made because this handler is attached only after the final
            // countdown tick has set picOK.Image.
            picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picReturn_MouseMove(object sender, MouseEventArgs e)
        {
            picReturn.Image.Dispose();
            picReturn.Image = global::PCMainForms.Properties.Resources.返回over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picGarph_MouseLeave(object sender, EventArgs e)
        {
            if (picGarph.Image != null) picGarph.Image.Dispose();
            picGarph.Image = global::PCMainForms.Properties.Resources.拍照;
        }

        private void picOK_MouseLeave(object sender, EventArgs e)
        {
            if (picOK.Image != null) picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定;
        }

        private void picReturn_MouseLeave(object sender, EventArgs e)
        {
            if (picReturn.Image != null) picReturn.Image.Dispose();
            picReturn.Image = global::PCMainForms.Properties.Resources.返回;
        }
        #endregion 内存优化


        #region 关闭
        /// <summary>
        /// Notifies the main form before closing; Close raises FormClosing, which runs the full
        /// teardown.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
            this.Close();
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion 关闭
        #region 释放摄像头
        /// <summary>
        /// Closes the camera through the dynamically loaded library only when flag is set; a null
        /// return type is passed because the result is ignored.
        /// </summary>
        public void CloseGarph()
        {
            if (flag)
            {
                var obj = new object[] { camerah };
                var types = new Type[1] { camerah.GetType() };
                var modePass = new DllManager.ModePass[1] { DllManager.ModePass.ByValue };
                dllManager.LoadFun("VedioCapture", "CloseCamera");
                dllManager.Invoke(obj, types, modePass, null, "CloseCamera");
                dllManager.UnLoadDll();
                flag = false;
            }
        }
        #endregion 释放摄像头

        #region 构建父子关系,实现连分层窗口
        /// <summary>
        /// WS_EX_LAYERED makes the window take its pixels from UpdateLayeredWindow in SetBits
        /// instead of from normal painting.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var param = base.CreateParams;
                param.ExStyle |= Win32.WS_EX_LAYERED; //注册当前窗体为分层窗体
                return param;
            }
        }
        /// <summary>
        /// 设置分层窗体的图像内容。此图像必须是32位的位图。
        /// 图像中Alpha值为0所在的区域将忽略鼠标消息，由其下方的窗体或程序捕捉。
        /// </summary>
        /// <param name="bitmap">图像</param>
        public void SetBits(Bitmap bitmap)
        {
            // Returns before a handle exists, since UpdateLayeredWindow needs a valid window
            // handle.
            if (!haveHandle)
                return;
            // Only canonical pixel formats that carry alpha are accepted, such as 32-bit ARGB; any
            // other format throws, and in Load that exception leads to the form being closed.
            if (!Image.IsCanonicalPixelFormat(bitmap.PixelFormat) || !Image.IsAlphaPixelFormat(bitmap.PixelFormat))
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");

            var oldBits = IntPtr.Zero;
            var screenDC = Win32.GetDC(IntPtr.Zero);
            var hBitmap = IntPtr.Zero;
            var memDc = Win32.CreateCompatibleDC(screenDC);
            try
            {
                var topLoc = new Win32.Point(Left, Top);
                var bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
                var blendFunc = new Win32.BLENDFUNCTION();
                var srcLoc = new Win32.Point(0, 0);

                // A fully transparent background colour is used for the GDI bitmap so pixels keep
                // their own alpha.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                // The old object is kept so it can be selected back into the memory DC before the
                // bitmap is deleted.
                oldBits = Win32.SelectObject(memDc, hBitmap);

                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                // A constant alpha of 255 adds no extra fade, so only the per-pixel alpha
                // (AC_SRC_ALPHA) applies.
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                // Moves the window to (Left, Top), sizes it to the bitmap and blends it using
                // per-pixel alpha, so pixels with alpha 0 are see-through and let mouse input
                // reach what lies beneath.
                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                // A bitmap still selected into a DC cannot be deleted, so the old object is
                // restored first.
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                // The passed bitmap is always disposed here once the try block has started, so
                // callers must not use it afterwards.
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// haveHandle is set only after base processing, so SetBits becomes active once the window
        /// exists.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
            base.OnHandleCreated(e);
            haveHandle = true;
        }

        /// <summary>
        /// Turns on user painting, redraw on resize, transparent back colour and double buffering,
        /// and makes the form non-selectable.
        /// </summary>
        private void SetStyles()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            UpdateStyles();
        }


        /// <summary>
        /// Client-area position where the left button went down; moves are measured against it.
        /// </summary>
        private Point oldPoint = new Point(0,0);
        private bool mouseDown = false;
        /// <summary>
        /// Last screen position reached by dragging, stored as floats.
        /// </summary>
        private float left = 0.0f;
        private float top = 0.0f;
        /// <summary>
        /// Set in OnHandleCreated; SetBits does nothing until it is true.
        /// </summary>
        private bool haveHandle = false;
        //鼠标按下时,记录老的鼠标弹下位置在graphics内的坐标(以graphics控件左上角为原点
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            // Only non-right buttons start a drag.
            if (e.Button == MouseButtons.Right)
                return;
            oldPoint = e.Location;
            mouseDown = true;
        }
        //鼠标放开
        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
        //鼠标拖动
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                // The form moves with the cursor, so the offset is measured from the original
                // press point: pressing at (50, 40) and moving to (53, 38) shifts the form by +3
                // horizontally and −2 vertically.
                this.Left += (e.X - oldPoint.X);        //当前窗体新的位置等于当前窗体当前的位置加上鼠标拖动的位移
                this.Top += (e.Y - oldPoint.Y);
                left = this.Left;
                top = this.Top;
                // Visible helper forms follow the drag at the same offsets that LoadControl and
                // MoveContorl use.
                if (controlForm != null && controlForm.Visible) controlForm.Location = new System.Drawing.Point(this.Location.X + 16, this.Location.Y + 19);
                if (transphoto != null && transphoto.Visible) transphoto.Location = new System.Drawing.Point(controlForm.Location.X, controlForm.Location.Y + 1);
            }
        }

        #endregion 构建父子关系,实现连分层窗口
    }
}
