/*
 * Lets the user fit a photo under a fixed crop frame by dragging it, nudging it with the arrow
 * keys, zooming and turning it, then pick a gender and send the crop off for processing. The
 * window is layered and shows a panel bitmap pushed by SetBits. The working controls sit on a
 * borderless controlForm at offset (10,18), with transKuangForm (the frame) and dengDaiForm (a
 * waiting overlay) on top, and dragging the window moves all of them. Each zoom or turn tick
 * redraws from apfShowPicture through Rotate, and the shared angle_turn, scale_turn, cen_* and
 * locate_* fields keep the pixel under the frame centre in place. btnConfirm_Click must fill
 * resultBitmap before btnConfirm2_Click starts thread t, which uploads the crop and polls until
 * Program.combPath is set; CombinationSuccess later hands headID and that path to FlashForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.IO;
using Bll;
using Bll.Model;
using System.Xml;

namespace PCMainForms
{
    public partial class AdjustmentPictureForm : Form
    {
        #region 变量
        /// <summary>
        /// Degrees added or removed per timer tick by TurnLeft and TurnRight; the same value is
        /// added back or subtracted to recover the angle the current image was drawn with.
        /// </summary>
        private const int angle_const = 1;
        /// <summary>
        /// Set by a gender click so that the MouseLeave that follows keeps the selected image
        /// instead of restoring the plain one; each MouseLeave resets it, so it covers one leave
        /// only.
        /// </summary>
        private bool isMouse = false;
        /// <summary>
        /// Source image that Zoom and Rotate redraw from on every tick. LoadControls disposes an
        /// assigned image larger than 900x840 and puts a reduced copy here, so an image passed in
        /// from outside may not survive loading.
        /// </summary>
        public Image apfShowPicture = null;//调整图图片
        /// <summary>
        /// Left edge of the crop frame in pnlPhotoBG coordinates; btnConfirm_Click subtracts the
        /// picture's location from it to find where the crop starts inside the picture.
        /// </summary>
        private int tansX; //截取的透明框的初始坐标
        private int tansY;
        public string apfPath = "";
        /// <summary>
        /// Crop size in source pixels: the configured SystemAttribute size multiplied by the
        /// source-to-display ratio computed in btnConfirm_Click.
        /// </summary>
        private int imgWidth;
        private int imgHeight;
        /// <summary>
        /// JPEG bytes of the crop as Base64 text. CreateAvatar fills it on the worker thread,
        /// GetAdjustmentRequestXML reads it, and GetCombPath clears it once the upload is done.
        /// </summary>
        private string imageBase64;
        /// <summary>
        /// CreateAvatar and then GetCombPath run on it; FormClosing, CloseFrom and picClose_Click
        /// abort it while it is alive.
        /// </summary>
        public Thread t = null;//生成光秃头像的线程
        /// <summary>
        /// Stays empty when the upload returned no document, in which case GetCombPath sets
        /// Program.combPath to "0000" without polling.
        /// </summary>
        public string headID = "";//后台生成光秃头像时返回的Id号
        /// <summary>
        /// Last code read while polling in GetCombPath; CombinationSuccess compares it with "5001"
        /// to decide whether to show the dark-photo prompt.
        /// </summary>
        private string code = "";//生成光秃头像时返回的code号
        /// <summary>
        /// True from a non-right button press on the picture until the left button is released; the
        /// picture follows the cursor only while it is set.
        /// </summary>
        private bool mouseflag = false;
        /// <summary>
        /// SetPictureBoundary keeps at least this many pixels of the picture inside pnlPhotoBG in
        /// each direction.
        /// </summary>
        private int showSize = 40;//截取的头像的大小
        /// <summary>
        /// Set when the picture is pressed and cleared by a click on the window;
        /// controlForm_KeyDown moves the picture with the arrow keys only while it is true.
        /// </summary>
        private bool isMovable = false;//是否允许移动p图
        private int parentWidht;
        private int parentHeight;
        private int moveIncrement = 1; //刚开始设计的是鼠标操作，后被方向键取代，为保险起见保留1个像素的移动值
        /// <summary>
        /// Limits for pbHeadPicture.Left and Top, written by SetPictureBoundary. They depend on the
        /// picture size, so they are recomputed after each zoom or turn button is released.
        /// </summary>
        private int topBoundary; //各个方向上的位移边界
        private int leftBoundary;
        private int rightBoundary;
        private int bottomBoundary;
        private int leftOffset; //鼠标的按下坐标与画布原点出的偏移值
        private int topOffset;
        /// <summary>
        /// Created on the worker thread the first time CreateAvatar needs it, then reused by
        /// GetCombPath for polling.
        /// </summary>
        private Bll.WebAdapterService webAdapterService = null;//调用接口以及存放数据共用的变量
        /// <summary>
        /// btnConfirm2_Click refuses to start until a gender picture has been clicked; Initial
        /// clears it again.
        /// </summary>
        private bool isGender = false;//判断性别是否已选
        private FlashForm flashForm = null; //合成3D光秃程序模型的程序
        private TransKuangForm transKuangForm = null;  //显示在头像上面透明框
        public Form controlForm = null; //光秃头像主窗体
        /// <summary>
        /// InitializeComponent creates this panel without adding it to the window; LoadControls
        /// fills it, adds pnlPhotoBG and the buttons, and puts it on controlForm.
        /// </summary>
        private Panel pnlAdjustment;
        private Panel pnlGender2;
        private TransKuangForm dengDaiForm = null;  //显示“正在制作光秃头像”的图片
        /// <summary>
        /// FormClosing restores the main form only while this is false; picClose_Click sets it
        /// because that handler restores the main form itself after Close.
        /// </summary>
        private bool isClose = false;    //标记当前是否在调整图片页面

        /// <summary>
        /// Offsets returned by face detection in LoadControls; the picture is placed at (-tempx +
        /// 13, -tempy) so that the detected point lines up with the panel.
        /// </summary>
        private int tempy = 0, tempx = 0;
        /// <summary>
        /// Location the zoom and turn code last gave the picture; comparing it with the current
        /// location shows how far the user dragged it since the last tick.
        /// </summary>
        private int locate_preX = 0, locate_preY = 0;  //图片左上角坐标
        /// <summary>
        /// Picture pixel under panel point (45,42), roughly the centre of the 91x85 pnlPhotoBG. In
        /// LoadControls the picture's left is 13 - tempx, so that panel x maps to 45 - (13 - tempx)
        /// = tempx + 32, which is the value stored; y works the same way with 42.
        /// </summary>
        private int cen_preX = 0, cen_preY = 0;  //矩形中心坐标
        /// <summary>
        /// Kept within -89..89 by TurnLeft and TurnRight.
        /// </summary>
        private int angle_turn = 0;   //图片的旋转角度
        /// <summary>
        /// Displayed width divided by apfShowPicture width; each zoom tick changes it by
        /// scale_const, and btnConfirm_Click uses it to map display coordinates back to the source.
        /// </summary>
        private double scale_turn = 0;  //当前图片的缩放比例
        private double scale_const = 0.01;  //放大或缩小图片的比例大小
        private Bitmap thumbnail = null;
        private Bitmap tempBitmap;
        private Bitmap dsImage = null;
        private Image img = null;
        private Bitmap resultBitmap = null;
        public SelectPictureForm selectPictureForm = null;
        /// <summary>
        /// Size of the scaled picture chosen at load; btnConfirm_Click recomputes the width from
        /// scale_turn before cropping.
        /// </summary>
        private int scaleWidth, scaleHeight;
        /// <summary>
        /// Tilt returned by face detection; it becomes the starting angle_turn so the picture opens
        /// already turned.
        /// </summary>
        private int angles;
        private int cen_nowX, cen_nowY;
        private int locate_nowX, locate_nowY;
        private int managerType = 0;//1：放大 2：缩小 3：左转 4：右转
        /// <summary>
        /// One 80 ms timer shared by the four zoom and turn buttons and created on the first press.
        /// SynchronizingObject is this form, so Elapsed runs on the UI thread and may touch
        /// controls.
        /// </summary>
        private System.Timers.Timer imgSizeTimer = null;
        /// <summary>
        /// Set after the handle exists; SetBits returns early before that, because
        /// UpdateLayeredWindow needs a real window handle.
        /// </summary>
        private bool haveHandle = false;//是否正常存在
        private int cnt = 0;
        #endregion

        #region 无边框窗体
        Point oldPoint = new Point(0, 0);
        /// <summary>
        /// True while the left button is held on the window or on dengDaiForm; Form2_MouseMove
        /// drags the window only while it is set.
        /// </summary>
        bool mouseDown = false;//鼠标是否按下
        float top = 0;//控制过格
        /// <summary>
        /// 重写使窗体成为分层窗体
        /// </summary>
        protected override CreateParams CreateParams
        {
            // WS_EX_LAYERED makes the window layered, which UpdateLayeredWindow in SetBits needs
            // before it can apply per-pixel alpha.
            get
            {
                const int WS_EX_LAYERED = 0x80000;
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_LAYERED;
                return cp;
            }
        }
        /// <summary>
        /// Shows a 32-bit ARGB bitmap as the whole window with per-pixel transparency, at the
        /// window's current Left and Top. It takes ownership of the bitmap and disposes it in
        /// finally, so callers pass a fresh copy, as LoadControls does with new Bitmap(resource).
        /// </summary>
        public void SetBits(Bitmap bitmap)
        {
            // Returns before the pixel-format check and without disposing the bitmap when no
            // window handle exists yet.
            if (!haveHandle) return;
            // Both tests must pass: Format32bppArgb passes both, while Format24bppRgb fails the
            // alpha test and throws before any GDI handle is taken.
            if (!Image.IsCanonicalPixelFormat(bitmap.PixelFormat) || !Image.IsAlphaPixelFormat(bitmap.PixelFormat))
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");
            IntPtr oldBits = IntPtr.Zero;
            IntPtr screenDC = Win32.GetDC(IntPtr.Zero);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr memDc = Win32.CreateCompatibleDC(screenDC);

            try
            {
                Win32.Point topLoc = new Win32.Point(Left, Top);
                Win32.Size bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
                Win32.BLENDFUNCTION blendFunc = default(Win32.BLENDFUNCTION);
                Win32.Point srcLoc = new Win32.Point(0, 0);

                // Makes a GDI bitmap from the pixels and selects it into the memory DC that
                // UpdateLayeredWindow reads from; the background colour ARGB 0 is passed as zero
                // alpha.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                // The previously selected object is kept so finally can select it back before
                // deleting hBitmap, because GDI should not delete a bitmap that is still selected
                // into a DC.
                oldBits = Win32.SelectObject(memDc, hBitmap);

                // AC_SRC_OVER with AC_SRC_ALPHA: blend with each pixel's own alpha, while
                // SourceConstantAlpha 255 adds no extra fading.
                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;

                blendFunc.BlendFlags = 0;

                // With ULW_ALPHA as the last argument the blend function applies and the colour
                // key 0 is ignored.
                Win32.UpdateLayeredWindow( //重置窗体样式
                     Handle, //窗体句柄-- 控制要分层显示的窗体的句柄
                     screenDC, //屏幕DC
                     ref topLoc,  //窗体原点
                     ref bitMapSize,  //分层窗体的大小
                     memDc,  //源图片的句柄
                     ref srcLoc, //分层窗体的坐标
                     0, //图片的颜色键的 COLORREF 值
                     ref blendFunc, //窗体的透明度及的 BLENDFUNCTION 结构
                     Win32.ULW_ALPHA); //要显示的颜色选项
            }
            finally
            {
                // Cleanup order matters: the original object is restored into memDc, then the
                // bitmap, the screen DC and the memory DC are released, so no GDI handle outlives
                // a call even when UpdateLayeredWindow throws.
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                bitmap.Dispose();
            }
        }

        /// <summary>
        /// haveHandle is set only after base.OnHandleCreated has finished, so SetBits calls made
        /// before that point do nothing.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            UpdateStyles();
            base.OnHandleCreated(e);
            haveHandle = true;
        }
        private void SetStyles() //保证键盘事件的响应
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();
        }
        #endregion

        #region 窗体加载以及关闭
        /// <summary>
        /// Switches the designer's CenterScreen to Manual so that a Location set by the caller
        /// before Show is kept.
        /// </summary>
        public AdjustmentPictureForm()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.Manual;
        }
        /// <summary>
        /// Copies the current gender to Program.tempGender first, so the closing, return and
        /// failure paths can put it back into CombinationParameter.Gender.
        /// </summary>
        private void AdjustmentPictureForm_Load(object sender, EventArgs e)
        {
            Program.tempGender = CombinationParameter.Gender;
            try
            {
                LoadControls();
                // Centres a square as wide as the frame's height inside the frame's width, then
                // moves it 3 px left; for a 100x80 frame that is 50 - 40 - 3 = 7.
                tansX = transKuangForm.Width / 2 - transKuangForm.Height / 2 - 3;
                tansY = 0;
                parentWidht = pnlPhotoBG.Width;
                parentHeight = pnlPhotoBG.Height;
                // Runs after LoadControls has sized pbHeadPicture, because the limits depend on
                // the picture size.
                SetPictureBoundary(showSize);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Common.logManager.AddLog("调整照片窗体加载", ex.Message);
                MessageBox.Show("服务器繁忙!重新启动使用会更流畅", "温馨提示");
                if (Program.indexFormInfo != null)
                {
                    Program.indexFormInfo.SettingForm(3, false);
                    Program.indexFormInfo.OpenControls();
                    Program.DicChildFormClear();
                }
            }
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Builds the working state in a fixed order: register the form, shrink a large photo,
        /// place it by face detection or a plain fallback, then build pnlAdjustment, pnlGender2,
        /// dengDaiForm, controlForm and transKuangForm. controlForm must be shown before
        /// transKuangForm, which is shown owned by it, and pnlPhotoBG must be sized first because
        /// the detection call reads its size.
        /// </summary>
        private void LoadControls()
        {
            // Registers this window under a fixed key so btnReturn_Click and other forms can find
            // it; an existing entry is left as it is.
            if (Program.DicChildForm == null)
                Program.DicChildForm = new Dictionary<string, Form>();
            if (!Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
                Program.DicChildForm.Add("AdjustmentPictureForm", this);
            if (apfShowPicture != null)
            {
                // Only photos wider than 900 or taller than 840 are reduced; smaller ones go
                // straight to face detection at their own size.
                int width = 900;
                int height = 840;
                if (apfShowPicture.Width > width || apfShowPicture.Height > height)
                {
                    if ((apfShowPicture.Width / apfShowPicture.Height) >= (width / height))
                        height = apfShowPicture.Height * width / apfShowPicture.Width;
                    if ((apfShowPicture.Height / apfShowPicture.Width) >= (height / width))
                        width = apfShowPicture.Width * (height) / apfShowPicture.Height;
                    thumbnail = new Bitmap(apfShowPicture, new Size(width, height));
                    // Lowers the DPI metadata by a fifth, for example 96 becomes 96 - 19.2 = 76.8;
                    // the pixels are not changed.
                    thumbnail.SetResolution(thumbnail.HorizontalResolution - thumbnail.HorizontalResolution / 10 * 2,
                        thumbnail.VerticalResolution - thumbnail.VerticalResolution / 10 * 2);
                    if (pbHeadPicture.Image != null)
                        pbHeadPicture.Image.Dispose();
                    pbHeadPicture.Image = thumbnail;
                    pbHeadPicture.Width = width;
                    pbHeadPicture.Height = height;
                    pbHeadPicture.SizeMode = PictureBoxSizeMode.AutoSize;
                    // The source is replaced by a copy of the reduced bitmap, so every later Zoom
                    // and Rotate works on the smaller image and scale_turn is relative to it.
                    if (apfShowPicture != null)
                        apfShowPicture.Dispose();
                    apfShowPicture = new Bitmap(thumbnail);
                    scaleWidth = width;
                    scaleHeight = height;
                }
                try
                {
                    Face_Detect faceDetect;
                    int[] center;
                    Point newPoint;
                    try
                    {
                        faceDetect = new Face_Detect();
                        // The result is read as five integers: x and y offsets, scaled width and
                        // height, and an angle. All five set to -1 is treated as failure.
                        center = faceDetect.CalculatePictureBoxLocation(0, 0, pnlPhotoBG.Width - 26, pnlPhotoBG.Height, 19, 43, 8, 43,
                            apfShowPicture);
                        if (center.Length == 5)
                        {
                            if (center[0] == -1 && center[1] == -1 && center[2] == -1 && center[3] == -1 && center[4] == -1)
                                throw new Exception("识别眼睛有误");
                            angles = center[4];
                            scaleWidth = center[2];
                            scaleHeight = center[3];
                            tempx = center[0];
                            tempy = center[1];
                            if (scaleHeight < 1 || scaleWidth < 1)
                                throw new Exception("识别眼睛有误");
                            if (img != null)
                            {
                                img.Dispose();
                                img = null;
                            }
                            // Draws the source at the detected size, turned by the detected angle,
                            // into a bitmap large enough for the turned rectangle.
                            img = Zoom(angles, scaleWidth, scaleHeight);
                            if (img == null)
                                throw new Exception("识别眼睛有误");
                            // The picture is moved by the negative detected offsets, shifted 13 px
                            // right, so the detected point lands near the panel centre.
                            newPoint = new Point(-tempx + 13, -tempy);
                            pbHeadPicture.Location = newPoint;
                            cen_preX = tempx + 32;
                            cen_preY = tempy + 42;
                            cen_nowX = tempx + 32;
                            cen_nowY = tempy + 42;
                            locate_preX = pbHeadPicture.Location.X;
                            locate_preY = pbHeadPicture.Location.Y;
                            angle_turn = angles;
                            // Displayed width over source width; for a 900-wide source shown 180
                            // wide this is 0.2.
                            scale_turn = 1.0 * scaleWidth / apfShowPicture.Width;
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        Common.logManager.AddLog("LoadControls", ex.Message);
                        int newWidth = 182;
                        int newHeight = 170;
                        // A photo smaller than 182x170 in either dimension is shown at its own
                        // size.
                        if (apfShowPicture.Width < newWidth || apfShowPicture.Height < newHeight) //p图太小
                        {
                            scaleWidth = apfShowPicture.Width;
                            scaleHeight = apfShowPicture.Height;
                            thumbnail = new Bitmap(apfShowPicture);
                        }
                        else if (apfShowPicture.Width > newWidth || apfShowPicture.Height > newHeight)
                        {
                            if ((apfShowPicture.Width / apfShowPicture.Height) >= (newWidth / newHeight))
                                newHeight = apfShowPicture.Height * newWidth / apfShowPicture.Width;
                            if ((apfShowPicture.Height / apfShowPicture.Width) >= (newHeight / newWidth))
                                newWidth = apfShowPicture.Width * (newHeight) / apfShowPicture.Height;
                            thumbnail = new Bitmap(apfShowPicture, new Size(newWidth, newHeight));
                            scaleWidth = newWidth;
                            scaleHeight = newHeight;
                        }
                        // Resets all transform state to match an unturned picture at location
                        // (0,0).
                        cen_preX = 32;
                        cen_preY = 42;
                        cen_nowX = 32;
                        cen_nowY = 42;
                        locate_preX = 0;
                        locate_preY = 0;
                        angle_turn = 0;
                        scale_turn = 1.0 * scaleWidth / apfShowPicture.Width;
                        if (img != null)
                        {
                            img.Dispose();
                            img = null;
                        }
                        img = thumbnail;
                    }
                }
                finally
                {
                    // Always runs, so pbHeadPicture gets its own copy of img, and img is disposed
                    // to leave the picture box as the only owner.
                    pbHeadPicture.SizeMode = PictureBoxSizeMode.AutoSize;
                    if (pbHeadPicture.Image != null)
                        pbHeadPicture.Image.Dispose();
                    pbHeadPicture.Image = new Bitmap(img, new Size(img.Width, img.Height));
                    if (img != null)
                    {
                        img.Dispose();
                        img = null;
                    }
                }
            }
            // Each read of a Properties.Resources image builds a new Bitmap, so the many places
            // below that dispose a button's old image before assigning another do not affect later
            // reads.
            picJia.Image = PCMainForms.Properties.Resources.加;
            picJian.Image = PCMainForms.Properties.Resources.减;
            picLeft.Image = PCMainForms.Properties.Resources.左转;
            picRight.Image = PCMainForms.Properties.Resources.右转;
            picOK.Image = PCMainForms.Properties.Resources.确定;
            picReturn.Image = PCMainForms.Properties.Resources.返回;
            pnlAdjustment.BackgroundImage = PCMainForms.Properties.Resources.调整位置截取;
            picJiaoCheng = new PictureBox();//教程
            picJiaoCheng.Name = "picJiaoCheng";
            picJiaoCheng.Image = PCMainForms.Properties.Resources.教程;
            picJiaoCheng.Size = new Size(139, 141);
            picJiaoCheng.Location = new Point(164, 4);
            pnlAdjustment.BackColor = Color.Transparent;
            // pnlPhotoBG, created but not added by InitializeComponent, joins pnlAdjustment at
            // (28,13); transKuangForm is later placed at that same offset from controlForm.
            pnlAdjustment.Controls.Add(pnlPhotoBG);
            pnlAdjustment.Controls.Add(picOK);
            pnlAdjustment.Controls.Add(picReturn);
            pnlAdjustment.Controls.Add(picRight);
            pnlAdjustment.Controls.Add(picLeft);
            pnlAdjustment.Controls.Add(picJian);
            pnlAdjustment.Controls.Add(picJia);
            pnlAdjustment.Controls.Add(picJiaoCheng);
            pnlAdjustment.Location = new Point(0, 0);
            pnlAdjustment.Name = "pnlAdjustment";
            pnlAdjustment.Size = new Size(295, 168);
            pnlAdjustment.TabIndex = 0;

            // The gender panel takes the same position and size as the adjustment panel and starts
            // hidden; btnConfirm_Click and btnReturnGender_Click switch between them.
            pnlGender2.BackColor = Color.FromArgb(252, 230, 243);
            pnlGender2.Controls.Add(lblMessage);
            pnlGender2.Controls.Add(picGenderOK);
            pnlGender2.Controls.Add(picGenderReturn);
            pnlGender2.Controls.Add(picFemale);
            pnlGender2.Controls.Add(picMale);
            pnlGender2.Location = new Point(0, 0);
            pnlGender2.Name = "pnlGender2";
            pnlGender2.Size = new Size(295, 168);
            pnlGender2.TabIndex = 15;
            pnlGender2.Visible = false;

            // The waiting overlay matches the window's size and position and uses the same drag
            // handlers, so dragging it moves the whole group while it is shown.
            dengDaiForm = new TransKuangForm();
            dengDaiForm.Size = new System.Drawing.Size(323, 191);
            dengDaiForm.Location = new Point(this.Location.X, this.Location.Y);
            dengDaiForm.StartPosition = FormStartPosition.Manual;
            dengDaiForm.MouseDown += new MouseEventHandler(Form2_MouseDown);
            dengDaiForm.MouseUp += new MouseEventHandler(Form2_MouseUp);
            dengDaiForm.MouseMove += new MouseEventHandler(Form2_MouseMove);
            dengDaiForm.Cursor = Cursors.SizeAll;

            // Borderless host for both panels at offset (10,18). Its fixed 295x168 size matches
            // the panels, and its KeyDown handler drives the arrow-key moves.
            controlForm = new Form();
            controlForm.Controls.Add(pnlAdjustment);
            controlForm.Controls.Add(pnlGender2);
            controlForm.BackColor = Color.FromArgb(252, 230, 243);
            controlForm.ShowIcon = false;
            controlForm.ShowInTaskbar = false;
            controlForm.KeyDown += new KeyEventHandler(controlForm_KeyDown);
            controlForm.FormBorderStyle = FormBorderStyle.None;
            controlForm.StartPosition = FormStartPosition.Manual;
            controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 18);
            controlForm.Size = new System.Drawing.Size(295, 168);
            controlForm.MinimumSize = new System.Drawing.Size(295, 168);
            controlForm.MaximumSize = new System.Drawing.Size(295, 168);
            // Shown owned by this window, so Windows keeps it above its owner and hides it when
            // the owner is minimised.
            controlForm.Show(this);

            // Placed at controlForm plus (28,13), which is pnlPhotoBG's offset inside
            // pnlAdjustment, so the frame lies exactly over the photo panel.
            transKuangForm = new TransKuangForm();
            transKuangForm.StartPosition = FormStartPosition.Manual;
            transKuangForm.Location = new Point(controlForm.Location.X + 28, controlForm.Location.Y + 13);
            transKuangForm.backImage = PCMainForms.Properties.Resources.trans;
            transKuangForm.Show(controlForm);
            // SetBits disposes what it is given, so it gets a new Bitmap rather than the resource
            // image itself.
            SetBits(new Bitmap(PCMainForms.Properties.Resources.面板));

            // Pressing anywhere on the layered window starts a window drag.
            this.MouseDown += new MouseEventHandler(Form2_MouseDown);
            this.MouseUp += new MouseEventHandler(Form2_MouseUp);
            this.MouseMove += new MouseEventHandler(Form2_MouseMove);

            // Holding a zoom or turn button starts the repeat timer and releasing it stops the
            // timer.
            picLeft.MouseDown += new MouseEventHandler(btnLeft_MouseDown);
            picLeft.MouseUp += new MouseEventHandler(btnLeft_MouseUp);
            picLeft.MouseLeave += new EventHandler(picLeft_MouseLeave);
            picRight.MouseDown += new MouseEventHandler(btnRight_MouseDown);
            picRight.MouseUp += new MouseEventHandler(btnRight_MouseUp);
            picRight.MouseLeave += new EventHandler(picRight_MouseLeave);
            picJia.MouseDown += new MouseEventHandler(btnJia_MouseDown);
            picJia.MouseUp += new MouseEventHandler(btnJia_MouseUp);
            picJia.MouseLeave += new EventHandler(picJia_MouseLeave);
            picJian.MouseDown += new MouseEventHandler(btnJian_MouseDown);
            picJian.MouseUp += new MouseEventHandler(btnJian_MouseUp);
            picJian.MouseLeave += new EventHandler(picJian_MouseLeave);
        }
        /// <summary>
        /// Stops the worker thread, restores the gender and frees everything through CloseFrom. It
        /// then closes SelectPictureForm, empties the form registry and, unless picClose_Click
        /// already did so, restores the main form.
        /// </summary>
        private void AdjustmentPictureForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (t != null && t.IsAlive)
                t.Abort();
            CombinationParameter.Gender = Program.tempGender;
            CloseFrom();
            if (selectPictureForm != null && !selectPictureForm.IsDisposed)
            {
                selectPictureForm.CloseForm();
                selectPictureForm = null;
            }
            if (Program.DicChildForm != null)
            {
                Program.DicChildFormClear();
                Program.DicChildForm = null;
            }
            if (Program.indexFormInfo != null && !isClose)
            {
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        public void CloseFrom()
        {
            // Releases every bitmap the adjustment code keeps, then the controls, the companion
            // windows and finally this form, so the form cannot be used after this call.
            // FormClosing, btnReturn_Click and the offline paths call it.
            System.GC.SuppressFinalize(this);
            if (t != null && t.IsAlive)
            {
                t.Abort();
                t = null;
            }
            if (thumbnail != null)
            {
                thumbnail.Dispose();
                thumbnail = null;
            }
            if (tempBitmap != null)
            {
                tempBitmap.Dispose();
                tempBitmap = null;
            }
            if (dsImage != null)
            {
                dsImage.Dispose();
                dsImage = null;
            }
            if (img != null)
            {
                img.Dispose();
                img = null;
            }
            // Controls and their images go first, so the Controls.Clear on controlForm below only
            // detaches panels that are already disposed.
            DisposeControl();
            // FlashForm is closed only while this form is not yet disposed.
            if (flashForm != null && !this.IsDisposed)
            {
                flashForm.CloseFunction();
                flashForm = null;
            }
            if (apfShowPicture != null)
            {
                apfShowPicture.Dispose();
                apfShowPicture = null;
            }
            if (transKuangForm != null)
            {
                transKuangForm.Dispose();
                transKuangForm.Close();
                transKuangForm = null;
            }
            if (controlForm != null)
            {
                // Detaching the panels before disposing controlForm keeps its Dispose from
                // reaching them again.
                if (controlForm.Controls != null)
                {
                    controlForm.Controls.Clear();
                }
                if (controlForm.BackgroundImage != null)
                {
                    controlForm.BackgroundImage.Dispose();
                    controlForm.BackgroundImage = null;
                }
                controlForm.Dispose();
                controlForm.Close();
                controlForm = null;
            }
            if (dengDaiForm != null)
            {
                dengDaiForm.Dispose();
                dengDaiForm.Close();
                dengDaiForm = null;
            }
            Dispose();
            GC.Collect();
        }
        /// <summary>
        /// Disposes each button's image and then the button, and nulls the field, so later handlers
        /// must not touch these controls once CloseFrom has run. A null check on every field lets a
        /// second call do nothing.
        /// </summary>
        private void DisposeControl()
        {
            if (picClose != null)
            {
                if (picClose.Image != null)
                {
                    picClose.Image.Dispose();
                    picClose.Image = null;
                }
                picClose.Dispose();
                picClose = null;
            }
            if (picFemale != null)
            {
                if (picFemale.Image != null)
                {
                    picFemale.Image.Dispose();
                    picFemale.Image = null;
                }
                picFemale.Dispose();
                picFemale = null;
            }
            if (picGenderOK != null)
            {
                if (picGenderOK.Image != null)
                {
                    picGenderOK.Image.Dispose();
                    picGenderOK.Image = null;
                }
                picGenderOK.Dispose();
                picGenderOK = null;
            }
            if (picGenderReturn != null)
            {
                if (picGenderReturn.Image != null)
                {
                    picGenderReturn.Image.Dispose();
                    picGenderReturn.Image = null;
                }
                picGenderReturn.Dispose();
                picGenderReturn = null;
            }
            if (picJia != null)
            {
                if (picJia.Image != null)
                {
                    picJia.Image.Dispose();
                    picJia.Image = null;
                }
                picJia.Dispose();
                picJia = null;
            }
            if (picJian != null)
            {
                if (picJian.Image != null)
                {
                    picJian.Image.Dispose();
                    picJian.Image = null;
                }
                picJian.Dispose();
                picJian = null;
            }
            if (picJiaoCheng != null)
            {
                if (picJiaoCheng.Image != null)
                {
                    picJiaoCheng.Image.Dispose();
                    picJiaoCheng.Image = null;
                }
                picJiaoCheng.Dispose();
                picJiaoCheng = null;
            }
            if (picLeft != null)
            {
                if (picLeft.Image != null)
                {
                    picLeft.Image.Dispose();
                    picLeft.Image = null;
                }
                picLeft.Dispose();
                picLeft = null;
            }
            if (picMale != null)
            {
                if (picMale.Image != null)
                {
                    picMale.Image.Dispose();
                    picMale.Image = null;
                }
                picMale.Dispose();
                picMale = null;
            }
            if (picOK != null)
            {
                if (picOK.Image != null)
                {
                    picOK.Image.Dispose();
                    picOK.Image = null;
                }
                picOK.Dispose();
                picOK = null;
            }
            if (picReturn != null)
            {
                if (picReturn.Image != null)
                {
                    picReturn.Image.Dispose();
                    picReturn.Image = null;
                }
                picReturn.Dispose();
                picReturn = null;
            }
            if (picRight != null)
            {
                if (picRight.Image != null)
                {
                    picRight.Image.Dispose();
                    picRight.Image = null;
                }
                picRight.Dispose();
                picRight = null;
            }

            if (pnlAdjustment != null)
            {
                if (pnlAdjustment.BackgroundImage != null)
                {
                    pnlAdjustment.BackgroundImage.Dispose();
                    pnlAdjustment.BackgroundImage = null;
                }
                pnlAdjustment.Dispose();
                pnlAdjustment = null;
            }
            if (pnlGender2 != null)
            {
                if (pnlGender2.BackgroundImage != null)
                {
                    pnlGender2.BackgroundImage.Dispose();
                    pnlGender2.BackgroundImage = null;
                }
                pnlGender2.Dispose();
                pnlGender2 = null;
            }
            if (pnlPhotoBG != null)
            {
                if (pnlPhotoBG.BackgroundImage != null)
                {
                    pnlPhotoBG.BackgroundImage.Dispose();
                    pnlPhotoBG.BackgroundImage = null;
                }
                pnlPhotoBG.Dispose();
                pnlPhotoBG = null;
            }
            if (lblMessage != null)
            {
                lblMessage.Dispose();
                lblMessage = null;
            }
            GC.Collect();
            GC.SuppressFinalize(this);
            GC.WaitForPendingFinalizers();
        }
        #endregion

        #region 性别
        /// <summary>
        /// Records "male" and shows the clicked image. Disabling the male picture and enabling the
        /// female one lets the user switch sides but not click the same side twice.
        /// </summary>
        private void btnMale_Click(object sender, EventArgs e)
        {
            CombinationParameter.Gender = "male";
            isGender = true;
            // The MouseLeave that follows the click sees isMouse and leaves the clicked image in
            // place.
            isMouse = true;
            picMale.Image.Dispose();
            picMale.Image = PCMainForms.Properties.Resources.maleClick;
            picFemale.Image.Dispose();
            picFemale.Image = PCMainForms.Properties.Resources.female;
            picFemale.Enabled = true;
            picMale.Enabled = false;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void btnFemale_Click(object sender, EventArgs e)
        {
            CombinationParameter.Gender = "female";
            isGender = true;
            isMouse = true;
            picFemale.Image.Dispose();
            picFemale.Image = PCMainForms.Properties.Resources.femaleClick;
            picMale.Image.Dispose();
            picMale.Image = PCMainForms.Properties.Resources.male;
            picFemale.Enabled = false;
            picMale.Enabled = true;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion

        #region 生成光秃头像并通知后台返回卡通脸的code值
        /// <summary>
        /// Second step: needs a gender chosen on this panel and the crop from btnConfirm_Click,
        /// then shows the waiting overlay, disables closing and starts the worker thread.
        /// </summary>
        private void btnConfirm2_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(CombinationParameter.Gender)
                || resultBitmap == null || !isGender)
            {
                MessageBox.Show("请选择性别!^_^");
                return;
            }

            // The overlay gets the in-progress image and is moved over the window before work
            // starts; picClose stays disabled until Initial runs.
            if (dengDaiForm.backImage != null)
                dengDaiForm.backImage.Dispose();
            dengDaiForm.backImage = PCMainForms.Properties.Resources.头像绘制中;
            dengDaiForm.Show(this);
            picClose.Enabled = false;
            dengDaiForm.Location = new Point(this.Location.X, this.Location.Y);
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(2, false);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
            try
            {
                // Offline: the window is torn down and error 5 reported without starting the
                // thread.
                if (Program.isNetwork == false)
                {
                    CloseFrom();
                    Program.ErrorCach(5);
                    Program.DicChildFormClear();
                    return;
                }
                StatisticsData.HeadData(-1, 1);
                // GetCombPath measures its 45-second limit from this moment.
                Program.StartCombinationTime = DateTime.Now;
                t = new Thread(new ThreadStart(CreateAvatar));
                t.Name = "createAvatar_thread";
                // A background thread does not keep the process alive if the application exits
                // while polling.
                t.IsBackground = true;
                t.Start();     //俗称当前线程主体生成光秃图
            }
            catch (Exception ex)
            {
                MessageBox.Show("制作头像有误");
                CombinationParameter.Gender = Program.tempGender;
                Initial();
                StatisticsData.CrashData("生成光秃头像[函数:btnConfirm2_Click_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Returns the first codec whose FormatID equals the format's Guid, or null when none
        /// matches.
        /// </summary>
        private System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
        {
            System.Drawing.Imaging.ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            foreach (System.Drawing.Imaging.ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
        /// <summary>
        /// Runs on thread t. It shrinks or grows the crop into 91..472 by 85..440, encodes it as
        /// JPEG at quality 80, uploads it as Base64 and then polls for the result through
        /// GetCombPath. A 500x60 crop, for example, becomes 472x85.
        /// </summary>
        private void CreateAvatar()
        {
            System.Drawing.Image oCreateImage = resultBitmap;
            int imageWidth = oCreateImage.Width > 472 ? 472 : (oCreateImage.Width < 91 ? 91 : oCreateImage.Width);
            int imageHeight = oCreateImage.Height > 440 ? 440 : (oCreateImage.Height < 85 ? 85 : oCreateImage.Height);
            try
            {
                tempBitmap = new System.Drawing.Bitmap(oCreateImage, imageWidth, imageHeight);
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                System.Drawing.Imaging.ImageCodecInfo codecInfo = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
                System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
                System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
                System.Drawing.Imaging.EncoderParameter encoderParam = new System.Drawing.Imaging.EncoderParameter(encoder, 80L);
                encoderParams.Param[0] = encoderParam;
                tempBitmap.Save(ms, codecInfo, encoderParams);
                imageBase64 = Convert.ToBase64String(ms.ToArray());
                tempBitmap.Dispose();
                tempBitmap = null;
                // oCreateImage is resultBitmap itself, so this disposes the crop made by
                // btnConfirm_Click.
                oCreateImage.Dispose();
                oCreateImage = null;
                ms.Dispose();
                ms = null;
                codecInfo = null;
                encoder = null;
                encoderParams.Dispose();
                encoderParams = null;
                encoderParam.Dispose();
                encoderParam = null;
                // The network flag is checked again after encoding, because it can change while
                // this thread runs. The windows are closed on the UI thread.
                if (Program.isNetwork == false)
                {
                    BeginInvoke(new MethodInvoker(delegate { CloseFrom(); Program.ErrorCach(5); }));
                    return;
                }
                // Reuses the service across attempts so GetCombPath polls through the same
                // instance.
                webAdapterService = webAdapterService == null ? new WebAdapterService() : webAdapterService;
                string xml = GetAdjustmentRequestXML();
                // The upload reply's whole inner text is taken as the id to poll for.
                XmlDocument xmlDoc = webAdapterService.UserPictureUploadInterface(xml);
                if (xmlDoc != null)
                    headID = xmlDoc == null ? "" : xmlDoc.InnerText;
                else
                    headID = "";
            }
            catch (Exception ex)
            {
                Program.combPath = "Error!";
                CombinationParameter.Gender = Program.tempGender;
                StatisticsData.CrashData("读取光秃头像ID[函数:CreateAvatar_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                return;
            }
            GetCombPath(headID);
        }
        /// <summary>
        /// Fills the ten placeholders with version, user, gender, age, a face model chosen by
        /// gender, fixed values 100, 0 and 0, and the Base64 length and text. Gender must be
        /// non-null because ToLower is called on it; btnConfirm2_Click checks this before the
        /// thread starts.
        /// </summary>
        public string GetAdjustmentRequestXML()
        {
            string requestXml = @"
                                            <stream>
                                            <ClipVersion>{0}</ClipVersion>
                                            <userId>{1}</userId>
                                            <gender>{2}</gender>
                                            <ageGroup>{3}</ageGroup>
					                     <faceType>{4}</faceType>
					                      <eyesLine>{5}</eyesLine>
						                 <correctX>{6}</correctX>
						                 <correctY>{7}</correctY>
				                          <base64Length>{8}</base64Length>
				                          <base64>{9}</base64> 
				                         </stream>
						                     ";

            return string.Format(requestXml,
                "2.0",
                CombinationParameter.UserId,
                CombinationParameter.Gender,
                CombinationParameter.Age,
                CombinationParameter.Gender.ToLower() == "male" ? "Clip_Face_1100420" : "Clip_Face_2100420",//cartoon Model
                100, //开眼度
                0,//尺寸bug值用于修正卡通脸坐标
                0,
                imageBase64.Length,
                imageBase64);
        }
        /// <summary>
        /// 根据头像Id获取光秃头像的路径。
        /// </summary>
        /// <param name="headId">头像Id</param>
        private void GetCombPath(string headId)
        {
            // Polls FileExistsInterface on the worker thread until Program.combPath becomes
            // non-empty, 45 seconds have passed since StartCombinationTime, or the network flag
            // drops. The result reaches other code only through Program.combPath.
            try
            {
                // The Base64 text is no longer needed after the upload, so it is released before
                // polling.
                imageBase64 = "";
                GC.Collect();
                // With no id there is nothing to poll for, so the path is set straight to "0000".
                if (string.IsNullOrEmpty(headId))
                {
                    Program.combPath = "0000";
                    return;
                }
                // Waits 2 s before the first poll.
                Thread.Sleep(2000);
                int cnts = 0;
                string xmlJson = " <request><userId>" + CombinationParameter.UserId + @"</userId><id>" +
                                 headId + @"</id></request>";
                XmlDocument xmlDoc = null;
                // btnConfirm_Click cleared Program.combPath, so the loop runs until something
                // below stores a non-empty value.
                while (string.IsNullOrEmpty(Program.combPath))
                {
                    TimeSpan s = DateTime.Now - Program.StartCombinationTime;
                    // On timeout the gender is restored and the loop ends with Program.combPath
                    // still empty.
                    if (s.TotalSeconds > 45)   //如果不成功则插为未制作。
                    {
                        CombinationParameter.Gender = Program.tempGender;
                        break;
                    }
                    if (Program.isNetwork == false)
                    {
                        BeginInvoke(new MethodInvoker(delegate { CloseFrom(); Program.ErrorCach(5); }));
                        return;
                    }
                    xmlDoc = webAdapterService.FileExistsInterface(xmlJson);
                    if (xmlDoc != null && xmlDoc.SelectSingleNode("root") != null
                        && xmlDoc.SelectSingleNode("root").SelectSingleNode("code") != null)
                    {
                        // A reply that has code but no imagePath throws here and lands in the
                        // catch, which stores "0000".
                        code = xmlDoc.SelectSingleNode("root").SelectSingleNode("code").InnerText;
                        Program.combPath = xmlDoc.SelectSingleNode("root").SelectSingleNode("imagePath").InnerText;
                        // "wait!" or an empty path means try again: sleep 1 s, clear the path so
                        // the loop condition holds, and poll again.
                        if (Program.combPath == "wait!" || string.IsNullOrEmpty(Program.combPath))
                        {
                            Thread.Sleep(1000);
                            Program.combPath = "";
                            continue;
                        }
                        // When this switch runs, Program.combPath already holds a non-empty
                        // imagePath, so the loop ends after it: "4001" replaces the path with
                        // "4001", "4025" goes to the catch as a rejected photo, and other codes
                        // keep the returned path.
                        switch (code)
                        {
                            case "4001": //调用失败
                                Program.combPath = "4001";
                                continue;
                            case "4025": //图片不符合要求
                                throw new Exception("照片没有通过审核");
                            case "0000":  //未制作
                                if (cnts > 0)
                                    Program.combPath = "404";
                                else
                                    Thread.Sleep(1000);
                                cnts++;
                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while polling stores "0000", restores the gender, records the crash
                // and logs the message.
                Program.combPath = "0000";   //如果不成功则插为未制作。
                CombinationParameter.Gender = Program.tempGender;
                StatisticsData.CrashData("读取光秃头像路径[函数:CreateAvatar_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                if (Program.sp == null)
                    Program.sp = new SysPrompt();
                Program.sp.Text = ex.Message;
                Common.logManager.AddLog("上传照片后获取卡通脸", ex.Message);
            }
            GC.Collect();
        }
        #endregion

        #region 截取图像
        /// <summary>
        /// 设置移动框可移动范围(相对于矩形左上角的偏移量)
        /// </summary>
        private void SetPictureBoundary(int size)
        {
            // Worked example with picture height 200, panel height 85 and size 40: Top may range
            // from -160 to 45, so at least 40 rows of the picture stay inside the panel either
            // way. Left uses widths the same way.
            topBoundary = -(pbHeadPicture.Height - size);//向上可移动范围
            bottomBoundary = pnlPhotoBG.Height - size;//往下
            leftBoundary = -(pbHeadPicture.Width - size);//向左
            rightBoundary = pnlPhotoBG.Width - size;//向右
        }

        /// <summary>
        /// Clicking the window leaves arrow-key mode.
        /// </summary>
        private void AdjustmentPictureForm_Click(object sender, EventArgs e)
        {
            isMovable = false;
        }
        /// <summary>
        /// Keys reach controlForm rather than this window, so the arrow keys are handled there.
        /// </summary>
        private void controlForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (isMovable)
                MovePicture(e.KeyCode);
        }
        /// <summary>
        /// 通过按键移动照片
        /// </summary>
        private void MovePicture(Keys keyCode)
        {
            // Keys other than the four arrows are ignored.
            switch (keyCode)
            {
                //上
                case Keys.Up:
                    PictureMoveUp();
                    break;
                //下
                case Keys.Down:
                    PictureMoveDown();
                    break;
                //左
                case Keys.Left:
                    PictureMoveLeft();
                    break;
                //右
                case Keys.Right:
                    PictureMoveRight();
                    break;
            }
        }
        /// <summary>
        /// Moves one step, clamped to the limit; with Left at 44 and rightBoundary 45 it stops at
        /// 45, and once there it returns at once.
        /// </summary>
        private void PictureMoveRight()
        {
            if (pbHeadPicture.Left >= rightBoundary)
                return;
            pbHeadPicture.Left = (pbHeadPicture.Left + moveIncrement) <= rightBoundary ? (pbHeadPicture.Left + moveIncrement) : rightBoundary;
        }
        private void PictureMoveLeft()
        {
            if (pbHeadPicture.Left <= leftBoundary)
                return;
            pbHeadPicture.Left = (pbHeadPicture.Left - moveIncrement) >= leftBoundary ? (pbHeadPicture.Left - moveIncrement) : leftBoundary;
        }
        private void PictureMoveDown()
        {
            if (pbHeadPicture.Top >= bottomBoundary)
                return;
            pbHeadPicture.Top = (pbHeadPicture.Top + moveIncrement) <= bottomBoundary ? (pbHeadPicture.Top + moveIncrement) : bottomBoundary;
        }
        private void PictureMoveUp()
        {
            if (pbHeadPicture.Top <= topBoundary)
                return;
            pbHeadPicture.Top = (pbHeadPicture.Top - moveIncrement) >= topBoundary ? (pbHeadPicture.Top - moveIncrement) : topBoundary;
        }
        /// <summary>
        /// 获取现在拖动的位置
        /// </summary>
        /// <returns>新的点</returns>
        private Point GetNewLocation(Control[] parents)
        {
            //获得鼠标位置
            int nowX = Cursor.Position.X;
            // Turns the cursor's screen position into pnlPhotoBG coordinates by subtracting each
            // container's Left and Top from the innermost outward. For example, cursor x 500,
            // controlForm 310, pnlAdjustment 0 and pnlPhotoBG 28 give 162.
            int nowY = Cursor.Position.Y;
            //获得父组件
            int parentCenterX, parentCenterY;
            if (parents == null)
            {
                Screen sc = Screen.PrimaryScreen;
                parentCenterX = sc.Bounds.Width / 2;
                parentCenterY = sc.Bounds.Height / 2;
            }
            else
            {
                for (int i = 0; i < parents.Length; i++)
                {
                    //获得父组件在屏幕上的位置
                    nowX -= parents[i].Left;
                    nowY -= parents[i].Top;
                }
                parentCenterX = parents[0].Width / 2;
                parentCenterY = parents[0].Height / 2;
            }
            //设置新点
            Point newPoint = new Point(0, 0);
            //需要减偏移值
            int controlX = nowX - leftOffset;
            // Removing the grab offset keeps the same picture pixel under the cursor throughout
            // the drag.
            int controlY = nowY - topOffset;
            //判断靠近哪个边界(左或右)
            if ((rightBoundary - controlX) < (controlX - leftBoundary))
            {
                //靠近右边界
                newPoint.X = (controlX) < rightBoundary ? (controlX) : rightBoundary;
                //判断靠近哪个边界(上或下)
                if ((bottomBoundary - controlY) < (controlY - top))
                    newPoint.Y = (controlY) < bottomBoundary ? (controlY) : bottomBoundary;
                else
                    newPoint.Y = (controlY) > topBoundary ? (controlY) : topBoundary;
            }
            else
            {
                //靠近左边界
                newPoint.X = (controlX) > leftBoundary ? (controlX) : leftBoundary;
                //判断靠近哪个边界(上或下)
                if ((bottomBoundary - controlY) < (controlY - top))
                    newPoint.Y = (controlY) < bottomBoundary ? (controlY) : bottomBoundary;
                else
                    newPoint.Y = (controlY) > topBoundary ? (controlY) : topBoundary;
            }
            // Horizontally the value is clamped at whichever limit is nearer, which keeps X
            // between leftBoundary and rightBoundary.
            return newPoint;
        }

        /// <summary>
        /// Any button arms arrow-key mode, but only a non-right button starts a drag.
        /// </summary>
        private void pbHeadPicture_MouseDown(object sender, MouseEventArgs e)
        {
            isMovable = true;
            if (e.Button == MouseButtons.Right)
                return;
            mouseflag = true;
            //计算相对与该组件的偏移值
            leftOffset = Cursor.Position.X - controlForm.Left - pnlAdjustment.Left - pnlPhotoBG.Left - pbHeadPicture.Left;
            topOffset = Cursor.Position.Y - controlForm.Top - pnlAdjustment.Top - pnlPhotoBG.Top - pbHeadPicture.Top;
        }
        /// <summary>
        /// Recomputes the picture's location from the cursor on every move while the drag is
        /// active.
        /// </summary>
        private void pbHeadPicture_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseflag)
            {
                pbHeadPicture.Location = GetNewLocation(new Control[] { pnlPhotoBG,
                                                                    pnlAdjustment,
                                                                    controlForm});
            }
        }
        /// <summary>
        /// Only a left-button release ends the drag.
        /// </summary>
        private void pbHeadPicture_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                mouseflag = false;
        }
        #endregion

        #region “返回”按钮调整图片窗体
        /// <summary>
        /// “返回”按钮。回到重选的图片。
        /// </summary>
        private void btnReturn_Click(object sender, EventArgs e)
        {
            // Going back to photo selection restores the gender saved at load.
            CombinationParameter.Gender = Program.tempGender;
            // Reuses the SelectPictureForm in the registry if there is one, otherwise creates one.
            if (selectPictureForm == null && Program.DicChildForm != null &&
                Program.DicChildForm.ContainsKey("SelectPictureForm"))
                selectPictureForm = Program.DicChildForm["SelectPictureForm"] as SelectPictureForm;
            if (selectPictureForm == null || selectPictureForm.IsDisposed)
                selectPictureForm = new SelectPictureForm();
            if (selectPictureForm == null || selectPictureForm.IsDisposed)
            {
                selectPictureForm = new SelectPictureForm();
                selectPictureForm.Show();
                selectPictureForm.Visible = false;
            }
            // SelectPictureForm opens where this window was and moves its own control window to
            // match, before this window is torn down.
            selectPictureForm.Location = this.Location;
            if (selectPictureForm.controlForm != null)
                selectPictureForm.controlForm.Visible = true;
            selectPictureForm.Visible = true;
            selectPictureForm.ControlFormMove(selectPictureForm.Location.X, selectPictureForm.Location.Y);
            // After CloseFrom has disposed this form, its registry entry is disposed, set to null
            // and removed.
            CloseFrom();
            if (Program.DicChildForm != null &&
                Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
            {
                if (Program.DicChildForm["AdjustmentPictureForm"] != null)
                {
                    Program.DicChildForm["AdjustmentPictureForm"].Dispose();
                    Program.DicChildForm["AdjustmentPictureForm"] = null;
                }
                Program.DicChildForm.Remove("AdjustmentPictureForm");
            }
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// “返回”按钮 返回性别选择界面。
        /// </summary>
        private void btnReturnGender_Click(object sender, EventArgs e)
        {
            // Back from the gender stage: the adjustment panel and frame show again, and all
            // companions are put back at their offsets from this window.
            pnlGender2.Visible = false;
            pnlAdjustment.Visible = true;
            transKuangForm.Visible = true;
            if (controlForm != null && controlForm.Visible)
                controlForm.Location = new System.Drawing.Point(this.Location.X + 10, this.Location.Y + 18);
            if (transKuangForm != null && transKuangForm.Visible)
                transKuangForm.Location = new Point(controlForm.Location.X + 28, controlForm.Location.Y + 13);
            if (dengDaiForm != null)
                dengDaiForm.Location = new Point(this.Location.X, this.Location.Y);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// 关闭窗体。
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            // isClose is set before Close so FormClosing does not restore the main form a second
            // time; this handler restores it after Close returns.
            if (t != null && t.IsAlive)
                t.Abort();
            CombinationParameter.Gender = Program.tempGender;
            isClose = true;
            this.Close();
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
        }
        #endregion
        #region 按钮事件
        /// <summary>
        /// MouseMove fires repeatedly while the pointer is over the button, so the hover image is
        /// reloaded on each move; it also counts as user activity for the main form.
        /// </summary>
        private void picOK_MouseMove(object sender, MouseEventArgs e)
        {
            if (picOK.Image != null)
                picOK.Image.Dispose();
            picOK.Image = PCMainForms.Properties.Resources.确定over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picReturn_MouseMove(object sender, MouseEventArgs e)
        {
            if (picReturn != null)
                picReturn.Image.Dispose();
            picReturn.Image = PCMainForms.Properties.Resources.返回over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picGenderOK_MouseMove(object sender, MouseEventArgs e)
        {
            picGenderOK.Image.Dispose();
            picGenderOK.Image = PCMainForms.Properties.Resources.确定over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picMale_MouseMove(object sender, MouseEventArgs e)
        {
            picMale.Image.Dispose();
            picMale.Image = PCMainForms.Properties.Resources.男over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picFemale_MouseMove(object sender, MouseEventArgs e)
        {
            picFemale.Image.Dispose();
            picFemale.Image = PCMainForms.Properties.Resources.女over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picGenderReturn_MouseMove(object sender, MouseEventArgs e)
        {
            picGenderReturn.Image.Dispose();
            picGenderReturn.Image = PCMainForms.Properties.Resources.返回over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picRight_MouseMove(object sender, MouseEventArgs e)
        {
            picRight.Image.Dispose();
            picRight.Image = PCMainForms.Properties.Resources.右转over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picLeft_MouseMove(object sender, MouseEventArgs e)
        {
            picLeft.Image.Dispose();
            picLeft.Image = PCMainForms.Properties.Resources.左转over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picJian_MouseMove(object sender, MouseEventArgs e)
        {
            picJian.Image.Dispose();
            picJian.Image = PCMainForms.Properties.Resources.缩小over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picJia_MouseMove(object sender, MouseEventArgs e)
        {
            picJia.Image.Dispose();
            picJia.Image = PCMainForms.Properties.Resources.放大over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Restores the plain image when the pointer leaves.
        /// </summary>
        private void picOK_MouseLeave(object sender, EventArgs e)
        {
            picOK.Image.Dispose();
            picOK.Image = PCMainForms.Properties.Resources.确定;
        }
        private void picReturn_MouseLeave(object sender, EventArgs e)
        {
            picReturn.Image.Dispose();
            picReturn.Image = PCMainForms.Properties.Resources.返回;
        }
        private void picGenderOK_MouseLeave(object sender, EventArgs e)
        {
            picGenderOK.Image.Dispose();
            picGenderOK.Image = PCMainForms.Properties.Resources.确定;
        }
        private void picGenderReturn_MouseLeave(object sender, EventArgs e)
        {
            picGenderReturn.Image.Dispose();
            picGenderReturn.Image = PCMainForms.Properties.Resources.返回;
        }
        /// <summary>
        /// Leaving a zoom or turn button stops the repeat timer, so dragging off a held button ends
        /// the action.
        /// </summary>
        private void picRight_MouseLeave(object sender, EventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            picRight.Image.Dispose();
            picRight.Image = PCMainForms.Properties.Resources.右转;
        }
        private void picLeft_MouseLeave(object sender, EventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            picLeft.Image.Dispose();
            picLeft.Image = PCMainForms.Properties.Resources.左转;
        }
        private void picJian_MouseLeave(object sender, EventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            picJian.Image.Dispose();
            picJian.Image = PCMainForms.Properties.Resources.减;
        }
        /// <summary>
        /// Right after a click the selected image stays; later leaves restore the plain image.
        /// </summary>
        private void picMale_MouseLeave(object sender, EventArgs e)
        {
            if (!isMouse)
            {
                picMale.Image.Dispose();
                picMale.Image = PCMainForms.Properties.Resources.male;
            }
            isMouse = false;
        }
        private void picFemale_MouseLeave(object sender, EventArgs e)
        {
            if (!isMouse)
            {
                picFemale.Image.Dispose();
                picFemale.Image = PCMainForms.Properties.Resources.female;
            }
            isMouse = false;
        }
        private void picJia_MouseLeave(object sender, EventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            picJia.Image.Dispose();
            picJia.Image = PCMainForms.Properties.Resources.加;
        }
        /// <summary>
        /// 通知光秃头像制作成功
        /// </summary>
        public void CombinationSuccess()
        {
            // Called once the result path is ready: both gender buttons are disabled with their
            // inactive images, and this window and its companions are hidden rather than closed.
            picGenderOK.Enabled = false;
            if (picGenderOK.Image != null) picGenderOK.Image.Dispose();
            picGenderOK.Image = PCMainForms.Properties.Resources.确定no;
            picGenderReturn.Enabled = false;
            if (picGenderReturn.Image != null)
                picGenderReturn.Image.Dispose();
            picGenderReturn.Image = PCMainForms.Properties.Resources.返回no;
            if (dengDaiForm != null)
                dengDaiForm.Hide();
            if (controlForm != null)
                controlForm.Hide();
            this.Hide();
            // Reuses the FlashForm in the registry when there is one and creates one otherwise,
            // then passes it the id and result path and shows it on top at this window's location.
            if (flashForm == null && Program.DicChildForm != null &&
                Program.DicChildForm.ContainsKey("FlashForm"))
                flashForm = Program.DicChildForm["FlashForm"] as FlashForm;
            if (flashForm == null || flashForm.IsDisposed)
                flashForm = new FlashForm();
            flashForm.headIDNode = headID;
            flashForm.combPath = Program.combPath;
            flashForm.Location = this.Location;
            flashForm.TopMost = true;
            Program.indexFormInfo.TopMost = true;
            if (flashForm != null && !flashForm.IsDisposed)
            {
                flashForm.Show();
                flashForm.ControlFormMove();
            }
            // The dark-photo prompt is shown on top as well, and shown again only when it is not
            // already visible.
            if (code == "5001")  //如果当前p图为较暗的图片
            {
                if (Program.sp == null || Program.sp.IsDisposed)
                    Program.sp = new SysPrompt();
                Program.sp.IsFlash(PCMainForms.Properties.Resources.照片太黑提示_通过);
                Program.sp.Text = "照片太黑导致效果不理想";
                Program.sp.TopMost = true;
                if (!Program.sp.Visible)
                    Program.sp.Show();
            }
        }

        #endregion
        internal void Initial()
        {
            // Restores the adjustment stage after a failed start: the overlay is hidden,
            // controlForm is shown or rebuilt if it was disposed, the gender choice is cleared and
            // the frame is shown.
            if (dengDaiForm != null)
                dengDaiForm.Hide();
            if (controlForm != null && !controlForm.IsDisposed)
                controlForm.Visible = true;
            else
            {
                controlForm = new Form();
                controlForm.Controls.Add(pnlAdjustment);
                controlForm.Controls.Add(pnlGender2);
                controlForm.BackColor = Color.FromArgb(252, 230, 243);
                controlForm.ShowIcon = false;
                controlForm.ShowInTaskbar = false;
                controlForm.KeyDown += new KeyEventHandler(controlForm_KeyDown);
                controlForm.FormBorderStyle = FormBorderStyle.None;
                controlForm.StartPosition = FormStartPosition.Manual;
                controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 18);
                controlForm.Size = new System.Drawing.Size(295, 168);
                controlForm.MinimumSize = new System.Drawing.Size(295, 168);
                controlForm.MaximumSize = new System.Drawing.Size(295, 168);
                controlForm.Show(this);
            }
            picClose.Enabled = true;
            pnlGender2.Visible = false;
            pnlAdjustment.Visible = true;
            if (picMale.Image != null)
                picMale.Image.Dispose();
            picMale.Image = PCMainForms.Properties.Resources.male;
            picMale.Enabled = true;
            if (picFemale.Image != null)
                picFemale.Image.Dispose();
            picFemale.Image = PCMainForms.Properties.Resources.female;
            picFemale.Enabled = true;
            isGender = false;
            pnlPhotoBG.Visible = true;
            if (transKuangForm != null)
                transKuangForm.Visible = true;
            else
            {
                // A recreated frame is not placed here; MoveControlForm at the end puts it at its
                // offset.
                transKuangForm = new TransKuangForm();
                transKuangForm.backImage = PCMainForms.Properties.Resources.trans;
                transKuangForm.Show(controlForm);
            }
            MoveControlForm();
        }
        #region 保存制作的光秃头像
        public void MoveControlForm()
        {
            // Keeps the fixed offsets: controlForm at (10,18) from this window and the frame at
            // (28,13) from controlForm.
            if (controlForm != null)
                controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 18);
            if (transKuangForm != null && controlForm != null)
                transKuangForm.Location = new System.Drawing.Point(controlForm.Location.X + 28, controlForm.Location.Y + 13);
        }
        /// <summary>
        /// 图像截取
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // First step: crops the photo under the frame, in source pixels, into resultBitmap,
            // then switches to the gender panel. Worked example: a 900-wide source shown at scale
            // 0.2 gives scaleWidth 180 and divide 5.00; frame left 7 and picture left -50 give a
            // crop x of (7 + 50) * 5 = 285.
            if (apfShowPicture == null)
                return;
            // Cleared so that GetCombPath's polling loop starts with an empty path.
            Program.combPath = "";
            scaleWidth = (int)(Math.Round(apfShowPicture.Width * scale_turn));
            double divide = Math.Round(Convert.ToDouble(apfShowPicture.Width) /
                Convert.ToDouble(scaleWidth), 2);
            imgWidth = Convert.ToInt32(SystemAttribute.imgWidth);
            imgHeight = Convert.ToInt32(SystemAttribute.imgHeight);
            imgWidth = Convert.ToInt32(imgWidth * divide);
            imgHeight = Convert.ToInt32(imgHeight * divide);
            double lastX = (tansX - pbHeadPicture.Location.X) * divide;  //在原图上截取的X开始位置
            double lastY = (tansY - pbHeadPicture.Location.Y) * divide;
            int resultX = Convert.ToInt32(lastX);
            int resultY = Convert.ToInt32(lastY);
            Image tempImage = null;
            try
            {
                #region P摸旋转图
                // Turns the full-size source by the current angle. Its bounding box is the
                // displayed one scaled by divide, so display offsets times divide land on the same
                // pixels.
                tempImage = Zoom(angle_turn, apfShowPicture.Width, apfShowPicture.Height);
                if (resultBitmap != null)
                {
                    resultBitmap.Dispose();
                    resultBitmap = null;
                }
                resultBitmap = new Bitmap(imgWidth, imgHeight);
                using (Graphics g = Graphics.FromImage(resultBitmap))
                {
                    g.ResetTransform();
                    g.DrawImage(tempImage, new Rectangle(0, 0, imgWidth, imgHeight)
                        , new Rectangle(resultX, resultY, imgWidth, imgHeight), GraphicsUnit.Pixel);
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("照片不符合要求,选择标准正面照效果会更好~");
                Console.WriteLine(ex.Message);
                // A crop that could not be drawn is dropped, so btnConfirm2_Click refuses it.
                if (resultBitmap != null)
                {
                    resultBitmap.Dispose();
                    resultBitmap = null;
                }
                return;
            }
            finally
            {
                // This block also runs after the catch has returned, so the gender stage opens
                // even when drawing the crop failed.
                if (tempImage != null)
                    tempImage.Dispose();
                tempImage = null;
                #region “下一步”页面切换
                pnlAdjustment.Visible = false;
                transKuangForm.Visible = false;
                pnlGender2.Visible = true;
                picGenderOK.Enabled = true;
                picGenderOK.Image.Dispose();
                picGenderOK.Image = PCMainForms.Properties.Resources.确定;
                picGenderReturn.Enabled = true;
                picGenderReturn.Image.Dispose();
                picGenderReturn.Image = PCMainForms.Properties.Resources.返回;
                #endregion
                if (Program.indexFormInfo != null)
                    Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        /// <summary>
        /// 计算旋转时图片的新中心点
        /// </summary>
        public void GetNewCenter(double angle, double scale, ref int cen_x, ref int cen_y)
        {
            // Undoes Rotate's forward mapping: from cen_nowX/Y in the turned bounding box it finds
            // the point in the unturned scaled image, then divides by scale to get source pixels.
            // At angle 0 the boxes coincide, so cen_nowX 45 at scale 0.5 gives 90.
            double radian = Math.PI * angle * 1.0 / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            int width = Convert.ToInt32(Math.Round(apfShowPicture.Width * scale));
            int height = Convert.ToInt32(Math.Round(apfShowPicture.Height * scale));
            int originWidth = width / 2;
            int originHeight = height / 2;
            // Bounding box of the turned rectangle; for 100x50 at 90 degrees it is 50 wide and 100
            // tall.
            int newWidth = (int)Math.Max(Math.Abs(width * cos - height * sin), Math.Abs(width * cos + height * sin));
            int newHeight = (int)Math.Max(Math.Abs(width * sin - height * cos), Math.Abs(width * sin + height * cos));
            int newCenX = newWidth / 2;
            int newCenY = newHeight / 2;
            double newA = (cen_nowX - newCenX);
            double newB = (cen_nowY - newCenY);
            // Solves a = u*cos - v*sin and b = u*sin + v*cos for v, with a and b measured from the
            // new centre and v from the old; the cosine in the denominator is why turning stops at
            // ±89.
            cen_y = Convert.ToInt32(Math.Round(
                ((newB - newA * sin / cos) / (sin * sin / cos + cos)) + originHeight));
            cen_x = Convert.ToInt32(Math.Round(originWidth + (newA + (cen_y - originHeight) * sin) / cos));
            //将坐标对应到原图片的坐标上
            cen_x = Convert.ToInt32(Math.Round(1.0 * cen_x / scale));
            cen_y = Convert.ToInt32(Math.Round(1.0 * cen_y / scale));
        }
        public Image Rotate(double scale, int cen_x, int cen_y)
        {
            // Draws apfShowPicture at the given scale and at angle_turn into a bitmap sized to the
            // turned bounds, stores it in dsImage and returns it, or returns null after logging a
            // drawing failure. It also moves cen_nowX/Y to where the source point (cen_x, cen_y)
            // lands, which the zoom and turn code uses to shift the picture back.
            Bitmap b = new Bitmap(apfShowPicture);
            if (b == null)
                return null;
            double radian = 1.0 * angle_turn * Math.PI / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            int width = Convert.ToInt32(Math.Round(b.Width * scale));
            int height = Convert.ToInt32(Math.Round(b.Height * scale));
            int originWidth = width / 2;
            int originHeight = height / 2;
            int newWidth = (int)Math.Max(Math.Abs(width * cos - height * sin), Math.Abs(width * cos + height * sin));
            int newHeight = (int)Math.Max(Math.Abs(width * sin - height * cos), Math.Abs(width * sin + height * cos));
            int newCenX = newWidth / 2;
            int newCenY = newHeight / 2;
            // Centres the unturned rectangle in the bounding box; a 100-wide image in a 112-wide
            // box starts at x 6.
            Point originPos = new Point((newWidth - width) / 2, (newHeight - height) / 2);
            Rectangle originDisplayRect = new Rectangle(originPos.X, originPos.Y, width, height);
            //当前位于旋转图片的中心
            Point originCen = new Point(originDisplayRect.X + originDisplayRect.Width / 2,
                originDisplayRect.Y + originDisplayRect.Height / 2);
            //将cen点映射到放大或缩小后的图上
            cen_x = Convert.ToInt32(Math.Round(cen_x * scale));
            cen_y = Convert.ToInt32(Math.Round(cen_y * scale));
            //计算cen点映射到旋转后的图上的点(先计算矩形图上的点，然后计算空白图上的点)
            cen_nowX = Convert.ToInt32(Math.Round((cen_x - originWidth) * cos - (cen_y - originHeight) * sin + newCenX));
            cen_nowY = Convert.ToInt32(Math.Round((cen_x - originWidth) * sin + (cen_y - originHeight) * cos + newCenY));
            Image showImg = new Bitmap(width, height);
            try
            {
                #region
                using (Graphics g = Graphics.FromImage(showImg))
                {
                    g.DrawImage(b, new Rectangle(0, 0, width, height),
                        new Rectangle(0, 0, b.Width, b.Height), GraphicsUnit.Pixel);
                }
                dsImage = new Bitmap(newWidth, newHeight);
                using (Graphics g2 = Graphics.FromImage(dsImage))
                {
                    g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                    g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Turning about the box centre rather than the origin keeps the image inside
                    // the bounding box.
                    g2.TranslateTransform(originCen.X, originCen.Y); //平移坐标点到图片中心
                    g2.RotateTransform(angle_turn); //旋转图片
                    g2.TranslateTransform(-originCen.X, -originCen.Y); //坐标平移回来
                    g2.DrawImage(showImg, originDisplayRect);
                    g2.ResetTransform();
                }
                #endregion
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("调整照片Rotate", ex.Message);
                dsImage = null;
            }
            finally
            {
                if (showImg != null)
                {
                    showImg.Dispose();
                    showImg = null;
                }
                if (b != null)
                {
                    b.Dispose();
                    b = null;
                }
            }
            return dsImage;
        }

        public Image Zoom(int angle, int w, int h)
        {
            // Like Rotate, but the angle and target size are parameters and no centre is tracked;
            // LoadControls uses it at the detected size and btnConfirm_Click at full source size.
            Bitmap img = new Bitmap(apfShowPicture);
            //计算新Bitmap的宽和高
            double radian = 1.0 * angle * Math.PI / 180;
            double cos = Math.Cos(radian);
            double sin = Math.Sin(radian);
            int newWidth = (int)Math.Max(Math.Abs(w * cos - h * sin), Math.Abs(w * cos + h * sin));
            int newHeight = (int)Math.Max(Math.Abs(w * sin - h * cos), Math.Abs(w * sin + h * cos));
            //获得显示Bitmap
            Point originPos = new Point((newWidth - w) / 2, (newHeight - h) / 2);
            Rectangle originDisplayRect = new Rectangle(originPos.X, originPos.Y, w, h);
            //当前位于旋转图片的中心
            Point originCen = new Point(originDisplayRect.X + originDisplayRect.Width / 2,
                originDisplayRect.Y + originDisplayRect.Height / 2);
            Image showImg = new Bitmap(w, h);
            try
            {
                using (Graphics g = Graphics.FromImage(showImg))
                {
                    g.DrawImage(img, new Rectangle(0, 0, w, h),
                        new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                }
                // The result is returned as the shared dsImage; a drawing failure sets it to null
                // and is logged.
                dsImage = new Bitmap(newWidth, newHeight);
                using (Graphics g2 = Graphics.FromImage(dsImage))
                {
                    g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                    g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    g2.TranslateTransform(originCen.X, originCen.Y); //平移坐标点到图片中心
                    g2.RotateTransform(angle); //旋转图片
                    g2.TranslateTransform(-originCen.X, -originCen.Y); //坐标平移回来
                    g2.DrawImage(showImg, originDisplayRect);
                    g2.ResetTransform();
                }
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("调整照片的截图Zoom", ex.Message);
                dsImage = null;
            }
            finally
            {
                showImg.Dispose();
                showImg = null;
                img.Dispose();
                img = null;
            }
            return dsImage;
        }
        #endregion

        #region 用计时器做的响应鼠标按下响应事件
        private void Amplification()
        {
            // One zoom-in tick, done so the pixel under the frame centre stays put: account for
            // any drag since the last tick, find that pixel in the source at the old scale, redraw
            // at the new scale, then shift the picture by however far the pixel moved.
            try
            {
                scale_turn += scale_const;
                locate_nowX = pbHeadPicture.Location.X;
                locate_nowY = pbHeadPicture.Location.Y;
                //计算中心点偏移值
                int offsetX = locate_nowX - locate_preX;
                int offsetY = locate_nowY - locate_preY;
                //截取的图放大(放大点是左上角点，坐标不会变，左上角要变,坐标都会变)
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                //左上角点动，中心点跟随，记录新的中心点
                cen_nowX = cen_preX - offsetX;
                cen_nowY = cen_preY - offsetY;
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                int center_x = 0;
                int center_y = 0;
                GetNewCenter(angle_turn, scale_turn - scale_const, ref center_x, ref center_y);
                Image newImg = Rotate(scale_turn, center_x, center_y);
                if (newImg != null)
                {
                    if (pbHeadPicture.Image != null)
                    {
                        pbHeadPicture.Image.Dispose();
                        pbHeadPicture.Image = null;
                    }
                    pbHeadPicture.Image = new Bitmap(newImg);
                    pbHeadPicture.Size = newImg.Size;
                    newImg.Dispose();
                    newImg = null;
                }
                //计算当前位置上由于放大中心点的偏移值
                int nowOffsetX = cen_nowX - cen_preX;
                int nowOffsetY = cen_nowY - cen_preY;
                //放大后偏移回来
                cen_preY = cen_nowY;
                cen_preX = cen_nowX;
                locate_nowX = locate_preX - nowOffsetX;
                locate_nowY = locate_preY - nowOffsetY;
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                pbHeadPicture.Location = new Point(locate_nowX, locate_nowY);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Common.logManager.AddLog("调整照片放大键", ex.Message);
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
            }
        }
        private void Narrow()
        {
            try
            {
                // Stops shrinking once the picture is under 60 px in either dimension, without
                // changing the scale.
                if (pbHeadPicture.Width < 60 || pbHeadPicture.Height < 60)
                    return;
                scale_turn -= scale_const;
                locate_nowX = pbHeadPicture.Location.X;
                locate_nowY = pbHeadPicture.Location.Y;
                //计算中心点偏移值
                int offsetX = locate_nowX - locate_preX;
                int offsetY = locate_nowY - locate_preY;
                //截取的图放大(放大点是左上角点，坐标不会变，左上角要变,坐标都会变)
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                //左上角点动，中心点跟随，记录新的中心点
                cen_nowX = cen_preX - offsetX;
                cen_nowY = cen_preY - offsetY;
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                int center_x = 0;
                int center_y = 0;
                GetNewCenter(angle_turn, scale_turn + scale_const, ref center_x, ref center_y);
                Image newImg = Rotate(scale_turn, center_x, center_y);
                if (newImg != null)
                {
                    if (pbHeadPicture.Image != null)
                    {
                        pbHeadPicture.Image.Dispose();
                        pbHeadPicture.Image = null;
                    }
                    pbHeadPicture.Image = new Bitmap(newImg);
                    pbHeadPicture.Size = newImg.Size;
                    newImg.Dispose();
                    newImg = null;
                }
                //计算当前位置上由于放大中心点的偏移值
                int nowOffsetX = cen_nowX - cen_preX;
                int nowOffsetY = cen_nowY - cen_preY;
                //放大后偏移回来
                cen_preY = cen_nowY;
                cen_preX = cen_nowX;
                locate_nowX = locate_preX - nowOffsetX;
                locate_nowY = locate_preY - nowOffsetY;
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                pbHeadPicture.Location = new Point(locate_nowX, locate_nowY);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Common.logManager.AddLog("调整照片缩小键", ex.Message);
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
            }
        }
        private void TurnRight()
        {
            // The check comes before the increment, so angle_turn stops at 89 here and -89 in
            // TurnLeft: GetNewCenter divides by the cosine, which is 0 at ±90. Each tick turns one
            // degree.
            if (angle_turn >= 89)
                return;
            try
            {
                // Changing the angle before reading positions means GetNewCenter below needs the
                // previous angle, given by angle_turn - angle_const.
                angle_turn += angle_const;
                locate_nowX = pbHeadPicture.Location.X;
                locate_nowY = pbHeadPicture.Location.Y;
                //计算中心点偏移值
                int offsetX = locate_nowX - locate_preX;
                int offsetY = locate_nowY - locate_preY;
                //截取的图放大(放大点是左上角点，坐标不会变，左上角要变,坐标都会变)
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                //左上角点动，中心点跟随，记录新的中心点
                cen_nowX = cen_preX - offsetX;
                cen_nowY = cen_preY - offsetY;
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                int center_x = 0;
                int center_y = 0;
                // angle_turn - angle_const is the angle the current image was drawn with, which
                // GetNewCenter needs to undo.
                GetNewCenter(angle_turn - angle_const, scale_turn, ref center_x, ref center_y);
                Image newImg = Rotate(scale_turn, center_x, center_y);
                if (newImg != null)
                {
                    if (pbHeadPicture.Image != null)
                    {
                        pbHeadPicture.Image.Dispose();
                        pbHeadPicture.Image = null;
                    }
                    pbHeadPicture.Image = new Bitmap(newImg);
                    pbHeadPicture.Size = newImg.Size;
                    newImg.Dispose();
                    newImg = null;
                }
                //计算当前位置上由于放大中心点的偏移值
                int nowOffsetX = cen_nowX - cen_preX;
                int nowOffsetY = cen_nowY - cen_preY;
                //放大后偏移回来
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                locate_nowX = locate_preX - nowOffsetX;
                locate_nowY = locate_preY - nowOffsetY;
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                pbHeadPicture.Location = new Point(locate_nowX, locate_nowY);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Common.logManager.AddLog("调整照片右转键", ex.Message);
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
            }
        }
        private void TurnLeft()
        {
            // Mirror of TurnRight: stops at -89 for the same cosine reason.
            if (-angle_turn >= 89)
                return;
            try
            {
                angle_turn -= angle_const;
                locate_nowX = pbHeadPicture.Location.X;
                locate_nowY = pbHeadPicture.Location.Y;
                //计算中心点偏移值
                int offsetX = locate_nowX - locate_preX;
                int offsetY = locate_nowY - locate_preY;
                //截取的图放大(放大点是左上角点，坐标不会变，左上角要变,坐标都会变)
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                //左上角点动，中心点跟随，记录新的中心点
                cen_nowX = cen_preX - offsetX;
                cen_nowY = cen_preY - offsetY;
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                int center_x = 0;
                int center_y = 0;
                // angle_turn + angle_const is the angle the current image was drawn with.
                GetNewCenter(angle_turn + angle_const, scale_turn, ref center_x, ref center_y);
                Image newImg = Rotate(scale_turn, center_x, center_y);
                if (newImg != null)
                {
                    if (pbHeadPicture.Image != null)
                    {
                        pbHeadPicture.Image.Dispose();
                        pbHeadPicture.Image = null;
                    }
                    pbHeadPicture.Image = new Bitmap(newImg);
                    pbHeadPicture.Size = newImg.Size;
                    newImg.Dispose();
                    newImg = null;
                }
                //计算当前位置上由于放大中心点的偏移值
                int nowOffsetX = cen_nowX - cen_preX;
                int nowOffsetY = cen_nowY - cen_preY;
                //放大后偏移回来
                cen_preX = cen_nowX;
                cen_preY = cen_nowY;
                locate_nowX = locate_preX - nowOffsetX;
                locate_nowY = locate_preY - nowOffsetY;
                locate_preX = locate_nowX;
                locate_preY = locate_nowY;
                pbHeadPicture.Location = new Point(locate_nowX, locate_nowY);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Common.logManager.AddLog("调整照片左转键", ex.Message);
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
            }
        }


        private void btnJia_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-button press does nothing; other presses select the action and start the
            // shared repeat timer.
            if (e.Button == MouseButtons.Right)
                return;
            try
            {
                managerType = 1;
                if (imgSizeTimer == null)
                {
                    // 80 ms gives about 12 ticks a second: about 0.12 of scale per second when
                    // zooming, or 12 degrees per second when turning.
                    imgSizeTimer = new System.Timers.Timer(80);   //实例化Timer类，设置间隔时间为80毫秒；   
                    imgSizeTimer.SynchronizingObject = this;
                    imgSizeTimer.Elapsed += new System.Timers.ElapsedEventHandler(imgSizeTimer_Elapsed);
                    //注册imgSizeTimer_Elapsed方法为Elapsed事件的处理程序，到达一次间隔所执行的程序
                }
                else
                {
                    // Stopping before Start restarts the interval, so a new press waits a full 80
                    // ms before its first tick.
                    imgSizeTimer.Stop();
                    cnt = 0;
                }
                imgSizeTimer.Start(); //开始运行程序
            }
            catch (Exception ex)
            {
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
                cnt = 0;
                Common.logManager.AddLog("缩放旋转[imgSizeTimer_Elapsed]", ex.Message);
            }
        }
        /// <summary>
        /// Stops the repeat and recomputes the drag limits, because the picture's size changed.
        /// </summary>
        private void btnJia_MouseUp(object sender, MouseEventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            cnt = 0;
            SetPictureBoundary(showSize);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void btnJian_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            try
            {
                managerType = 2;
                if (imgSizeTimer == null)
                {
                    imgSizeTimer = new System.Timers.Timer(80);   //实例化Timer类，设置间隔时间为80毫秒；   
                    imgSizeTimer.SynchronizingObject = this;
                    imgSizeTimer.Elapsed += new System.Timers.ElapsedEventHandler(imgSizeTimer_Elapsed);
                    //注册imgSizeTimer_Elapsed方法为Elapsed事件的处理程序
                }
                else
                {
                    imgSizeTimer.Stop();
                    cnt = 0;
                }
                imgSizeTimer.Start(); //开始运行程序
            }
            catch (Exception ex)
            {
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
                cnt = 0;
                Common.logManager.AddLog("缩放旋转[imgSizeTimer_Elapsed]", ex.Message);
            }
        }
        private void btnJian_MouseUp(object sender, MouseEventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            cnt = 0;
            SetPictureBoundary(showSize);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void btnLeft_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            try
            {
                managerType = 3;
                if (imgSizeTimer == null)
                {
                    imgSizeTimer = new System.Timers.Timer(80);   //实例化Timer类，设置间隔时间为80毫秒；   
                    imgSizeTimer.SynchronizingObject = this;
                    imgSizeTimer.Elapsed += new System.Timers.ElapsedEventHandler(imgSizeTimer_Elapsed);
                    //注册imgSizeTimer_Elapsed方法为Elapsed事件的处理程序
                }
                else
                {
                    imgSizeTimer.Stop();
                    cnt = 0;
                }
                imgSizeTimer.Start(); //开始运行程序
            }
            catch (Exception ex)
            {
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
                cnt = 0;
                Common.logManager.AddLog("缩放旋转[imgSizeTimer_Elapsed]", ex.Message);
            }
        }
        private void btnLeft_MouseUp(object sender, MouseEventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            cnt = 0;
            // Turning changes the picture's bounding box, so the drag limits are recomputed.
            SetPictureBoundary(showSize);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void btnRight_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            try
            {
                managerType = 4;
                if (imgSizeTimer == null)
                {
                    imgSizeTimer = new System.Timers.Timer(80);   //实例化Timer类，设置间隔时间为80毫秒；   
                    imgSizeTimer.SynchronizingObject = this;
                    imgSizeTimer.Elapsed += new System.Timers.ElapsedEventHandler(imgSizeTimer_Elapsed);
                    //注册imgSizeTimer_Elapsed方法为Elapsed事件的处理程序
                }
                else
                {
                    imgSizeTimer.Stop();
                    cnt = 0;
                }
                imgSizeTimer.Start(); //开始运行程序
            }
            catch (Exception ex)
            {
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
                Common.logManager.AddLog("缩放旋转[imgSizeTimer_Elapsed]", ex.Message);
            }
        }
        private void btnRight_MouseUp(object sender, MouseEventArgs e)
        {
            if (imgSizeTimer != null)
                imgSizeTimer.Stop();
            cnt = 0;
            SetPictureBoundary(showSize);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// 图片大小间隔时间到时执行
        /// </summary>
        private void imgSizeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // When Face_Detect.GetCurrentLeftMouseIsDowning() returns false the timer stops,
                // but this tick still performs its step.
                if (!Face_Detect.GetCurrentLeftMouseIsDowning()) imgSizeTimer.Stop();
                // managerType, set by the last button pressed, picks the action: 1 zoom in, 2 zoom
                // out, 3 turn left, 4 turn right.
                switch (managerType) //图片缩放
                {
                    case 1:  //放大
                        Amplification();
                        break;
                    case 2:  //缩小
                        Narrow();
                        break;
                    case 3:  //左转
                        TurnLeft();
                        break;
                    case 4:  //右转
                        TurnRight();
                        break;
                }
            }
            catch (Exception ex)
            {
                if (imgSizeTimer != null)
                    imgSizeTimer.Stop();
                cnt = 0;
                Common.logManager.AddLog("缩放旋转[imgSizeTimer_Elapsed]", ex.Message);
            }
        }
        #endregion

        public bool ThumbnailCallback()
        {
            return false; //固定写法
        }

        /// <summary>
        /// Starts a window drag, recording where inside the window the cursor was pressed;
        /// right-button presses are ignored.
        /// </summary>
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            mouseDown = true;
            leftOffsets = Cursor.Position.X - this.Left;
            topOffsets = Cursor.Position.Y - this.Top;
        }
        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
        /// <summary>
        /// Cursor position minus the window's Left and Top at the press, subtracted again while
        /// dragging.
        /// </summary>
        int leftOffsets, topOffsets; //鼠标按下时候 按下的坐标点X，Y 距离
        /// <summary>
        /// Margins that let the window go 10 px past the screen's left, top and right edges.
        /// </summary>
        int textBoxToFormLeft = 10;
        int xiaoRenTouToFormTop = 10;
        int openBoxToFormRight = 10;
        /// <summary>
        /// 获得目前窗体应有的位置
        /// </summary>
        private void GetNewLocation()
        {
            // Clamps the dragged window to the primary screen with the margins above. On a
            // 1920-wide screen the 325-wide window may range in x from -10 to 1920 + 10 - 325 =
            // 1605.
            int controlLeft = textBoxToFormLeft;
            int controlTop = xiaoRenTouToFormTop;
            int controlRight = openBoxToFormRight;
            Screen sc = Screen.PrimaryScreen;
            Point newPoint = new Point(0, 0);
            //获得相对距离值
            int controlX = Cursor.Position.X - leftOffsets;
            int controlY = Cursor.Position.Y - topOffsets;
            //判断X是否过界
            int leftBoundary = sc.Bounds.Left - controlLeft;
            int topBoundary = sc.Bounds.Top - controlTop;
            int rightBoundary = sc.Bounds.Right + controlRight - this.Width;
            int bottomBoundary = sc.Bounds.Bottom - this.Height;
            //判读靠近哪个边界(左 或 右)
            if ((rightBoundary - controlX) < ((controlX - leftBoundary)))
                //靠近右边界
                newPoint.X = (controlX) < rightBoundary ? (controlX) : rightBoundary;
            else
                newPoint.X = (controlX) > leftBoundary ? (controlX) : leftBoundary;
            //判读靠近哪个边界(上 或 下)
            if ((bottomBoundary - controlY) < ((controlY - topBoundary)))
                newPoint.Y = (controlY) < bottomBoundary ? (controlY) : bottomBoundary;
            else
                newPoint.Y = (controlY) > topBoundary ? (controlY) : topBoundary;
            // Companions follow at their fixed offsets: controlForm (10,18), the frame (28,13)
            // from controlForm, and the overlay at the window's own position.
            this.Location = newPoint;
            if (controlForm != null && controlForm.Visible)
                controlForm.Location = new System.Drawing.Point(this.Location.X + 10, this.Location.Y + 18);
            if (transKuangForm != null && transKuangForm.Visible)
                transKuangForm.Location = new Point(controlForm.Location.X + 28, controlForm.Location.Y + 13);
            if (dengDaiForm != null)
                dengDaiForm.Location = new Point(this.Location.X, this.Location.Y);
        }
        /// <summary>
        /// 鼠标移动---窗体
        /// </summary>
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            // Repositions only while a drag started by Form2_MouseDown is in progress.
            if (mouseDown)
            {
                GetNewLocation();
            }
        }
    }
}
