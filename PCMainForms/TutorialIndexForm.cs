/*
 * Plays a three-stage sprite animation in a borderless, topmost window with per-pixel alpha, then
 * hands over to an IndexForm. Load places the window near the lower right of the working area and
 * starts stage 0. imageType holds the stage (0 box appears, 1 character, 2 tutorial), and
 * MainSetting loads that stage's strip and frame settings into the shared fields. Timer ticks draw
 * frames through CurrentFrameImage and SetBits, and at each strip's end they move the stage from 0
 * to 1 and from 1 to 2. Stage 2 stops the timer and is stepped with two buttons until next passes
 * the last frame, which shows IndexForm and hides this window, while a drag with any button but
 * the right moves the window within margins of the primary screen.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace PCMainForms
{
    public partial class TutorialIndexForm : Form
    {
        /// <summary>
        /// Created on load and reused when the tutorial ends; 教程播放完毕后 makes a new one only if this
        /// is null.
        /// </summary>
        private IndexForm indexForm;
        /// <summary>
        /// Drives stages 0 and 1. It is disposed and set to null when the tutorial hands over,
        /// after which no more frames play.
        /// </summary>
        private System.Windows.Forms.Timer timerSpeed;
        /// <summary>
        /// Current stage: 0 box appears, 1 character, 2 tutorial. The tick handler and the buttons
        /// branch on it, and MainSetting reads it to choose a stage's settings.
        /// </summary>
        private int imageType;
        /// <summary>
        /// 上一个按钮
        /// </summary>
        private Button pre;
        /// <summary>
        /// 下一个按钮
        /// </summary>
        private Button next;
        private Rectangle ScreenArea;
        
        /// <summary>
        /// Last strip decoded by GetImageDecryptPath; the method returns this same object, and
        /// MainSetting stores it in FullImage.
        /// </summary>
        private Image img = null;
        /// <summary>
        /// SetBits draws nothing while this is false; it is set by OnHandleCreated and by
        /// MainSetting.
        /// </summary>
        private bool haveHandle = false;

        /// <summary>
        /// Drag margins used by GetNewLocation: the form may go 395 px past the left edge, 155 px
        /// above the top and 95 px past the right edge, while the bottom edge has none.
        /// </summary>
        private int textBoxToFormLeft = 395;
        private int xiaoRenTouToFormTop = 155;
        private int openBoxToFormRight = 95;

        /// <summary>
        /// Whole strip of the current stage, reached through FullImage. It is null when a stage
        /// ended without looping or its image could not be read, and frames are then drawn blank.
        /// </summary>
        private Image fullImage;
        int frameCount = 0;                              // 图片帧数
        int frame = 0;                                   // 当前帧（索引）
        int frameWidth = 0;                              // 帧宽度
        int frameHeight = 0;                             // 帧高度
        /// <summary>
        /// Read at the end of a strip: when false, the timer stops and the strip is disposed, but
        /// the move to the next stage happens either way.
        /// </summary>
        private bool isLoop = false;

        int leftOffset;                                  // 窗体与鼠标x坐标偏移量（需要换算为窗体实际偏移量）
        int topOffset;                                   // 窗体与鼠标y座标偏移量（需要换算为窗体实际偏移量）
        /// <summary>
        /// //转变坐标点
        /// </summary>
        private Point oldPoint = new Point(0, 0);
        /// <summary>
        /// True from a press of any button but the right until its release; while true, mouse moves
        /// drag the window.
        /// </summary>
        private bool mouseDown = false;

        public TutorialIndexForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once on load. The IndexForm made here is shown later, when the tutorial ends, and
        /// this instance is published through Program.TutorialIndexFormInfo.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            indexForm = new IndexForm();
            LoadFunction();
            Program.TutorialIndexFormInfo = this;
        }
        private void LoadFunction()
        {
            // The timer must exist before MainSetting runs, because MainSetting sets its Interval
            // and Enabled.
            timerSpeed = new System.Windows.Forms.Timer();
            ScreenArea = Screen.GetWorkingArea(this);

            // Places the window 30 px from the right and 20 px from the bottom of the working
            // area: a 1920x1040 area and the 800x400 form give left 1090, top 620.
            int intLeft = ScreenArea.Width - this.Width - 30;
            int intTop = ScreenArea.Height - this.Height - 20;
            this.Location = new Point(intLeft, intTop);

            timerSpeed.Tick += this.timerSpeed_Tick;
            this.MouseDown += new MouseEventHandler(this.Form2_MouseDown);
            this.MouseUp += new MouseEventHandler(this.Form2_MouseUp);
            this.MouseMove += new MouseEventHandler(this.Form2_MouseMove);

            // Starts at stage 0. Frames appear only after the first tick fires, one Interval
            // later.
            imageType = 0;
            MainSetting();

            // Previous and next buttons for stepping the tutorial, placed side by side at y 308
            // with a 7 px gap between them.
            pre = new Button();
            pre.Cursor = Cursors.Hand;
            pre.Location = new Point(522, 308);
            pre.Name = "picReturn";
            pre.Size = new System.Drawing.Size(49, 26);
            pre.TabIndex = 5;
            pre.TabStop = false;
            pre.Click += pre_click;

            next = new Button();
            next.Cursor = Cursors.Hand;
            next.Location = new Point(578, 308);
            next.Size = new System.Drawing.Size(49, 26);
            next.Name = "picReturn";
            next.TabIndex = 5;
            next.TabStop = false;
            next.Click += next_click;


            this.Controls.Add(pre);
            this.Controls.Add(next);
            pre.Show();
            next.Show();
        }

        /// <summary>
        /// 上一个按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pre_click(object sender, EventArgs e)
        {
            //教程 (the buttons step the tutorial stage only)
            if (imageType == 2 && frame > 0)
            {
                // Steps back one frame; the check above keeps frame 0 as the lower limit. The
                // tutorial settings are read again before drawing.
                frame--;
                frameCount = Bll.SystemSetting.TutorialFrameCount;
                frameWidth = Bll.SystemSetting.TutorialFrameWidth;
                frameHeight = Bll.SystemSetting.TutorialFrameHeight;
                isLoop = Bll.SystemSetting.TutorialIsLoop;
                CurrentFrameImage();
            }
        }
        /// <summary>
        /// 下一个按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void next_click(object sender, EventArgs e)
        {
            //教程 (the buttons step the tutorial stage only)
            if (imageType != 2)
                return;
            // With 5 frames, clicks move frame up to 4, and a click on frame 4 ends the tutorial
            // instead.
            if (frame < frameCount - 1)
            {
                frame++;
                frameCount = Bll.SystemSetting.TutorialFrameCount;
                frameWidth = Bll.SystemSetting.TutorialFrameWidth;
                frameHeight = Bll.SystemSetting.TutorialFrameHeight;
                isLoop = Bll.SystemSetting.TutorialIsLoop;
                CurrentFrameImage();
            }
            else
            {
                教程播放完毕后();
            }
        }
        /// <summary>
        /// 初始化 设置参数
        /// </summary>
        private void MainSetting()
        {
            // Lets SetBits draw, which stage 2 needs because it draws a frame right away here.
            haveHandle = true;
            frame = 0;
            // Frees the previous stage's strip before the next one is loaded.
            if (FullImage != null)
            {
                FullImage.Dispose();
                FullImage = null;
            }
            switch (imageType)
            {
                case 0://出箱
                    timerSpeed.Interval = Bll.SystemSetting.BoxAppearInterval;
                    FullImage = GetImageDecryptPath(Bll.SystemSetting.BoxAppearImagePath);

                    frameCount = Bll.SystemSetting.BoxAppearFrameCount;
                    frameWidth = Bll.SystemSetting.BoxAppearFrameWidth;
                    frameHeight = Bll.SystemSetting.BoxAppearFrameHeight;
                    isLoop = Bll.SystemSetting.BoxAppearIsLoop;
                    // Stages 0 and 1 are animated by the timer, and their first frame is drawn on
                    // the first tick.
                    this.timerSpeed.Enabled = true;
                    break;
                case 1://小人

                    timerSpeed.Interval = Bll.SystemSetting.MainInterval;
                    FullImage = GetImageDecryptPath(Bll.SystemSetting.MainImagePath);

                    frameCount = Bll.SystemSetting.MainFrameCount;
                    frameWidth = Bll.SystemSetting.MainFrameWidth;
                    frameHeight = Bll.SystemSetting.MainFrameHeight;
                    isLoop = Bll.SystemSetting.MainIsLoop;
                    this.timerSpeed.Enabled = true;
                    break;
                case 2://教程

                    timerSpeed.Interval = Bll.SystemSetting.TutorialInterval;
                    FullImage = GetImageDecryptPath(Bll.SystemSetting.TutorialImagePath);

                    frameCount = Bll.SystemSetting.TutorialFrameCount;
                    frameWidth = Bll.SystemSetting.TutorialFrameWidth;
                    frameHeight = Bll.SystemSetting.TutorialFrameHeight;
                    isLoop = Bll.SystemSetting.TutorialIsLoop;
                    // The tutorial stage stops the timer, which a looping character stage leaves
                    // running. It shows frame 0 and is then stepped with the buttons.
                    this.timerSpeed.Enabled = false;
                    CurrentFrameImage();
                    break;
            }
        }
        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private System.Drawing.Image GetImageDecryptPath(string path)
        {
            // A missing path gives null without touching img, so that stage's frames are drawn
            // blank.
            if (string.IsNullOrEmpty(path)) return null;
            System.IO.FileStream fil = null;
            System.IO.MemoryStream mems = null;
            try
            {
                // The setting is appended to the startup folder by plain string concatenation,
                // with no separator added.
                string newPath = Application.StartupPath + path;
                fil = new System.IO.FileStream(newPath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                byte[] data = Bll.Common.DecryptFile(fil, "YOUR_RESOURCE_KEY");
                    if (data != null)
                    {
                        mems = new System.IO.MemoryStream(data);
                        // The loaded strip is also kept in img and is disposed on the next load,
                        // so each load replaces the previous strip. It is a copy, because an image
                        // read from a stream needs that stream for its whole life.
                        if (img != null)
                        {
                            img.Dispose();
                            img = null;
                        }
                        using (Image loaded = Image.FromStream(mems))
                            img = new Bitmap(loaded);
                    }
                    else
                        img = null;
            }
            catch (Exception ex)
            {
                // A strip that cannot be read gives null, not the previous, disposed strip.
                img = null;
                // On failure the message is printed, recorded through StatisticsData.CrashData and
                // passed to Program.ErrorCach, and the method returns null.
                System.Console.WriteLine(ex.Message);
                StatisticsData.CrashData("图片解密[函数:GetImageDecryptPath_IndexForm]:", ex.Message);
                Program.ErrorCach(3);
            }
            finally
            {
                // Both streams are closed whatever happens; the copied bitmap no longer depends on
                // them.
                if (mems != null)
                {
                    mems.Close();
                    mems.Dispose();
                    mems = null;
                }
                if (fil != null)
                {
                    fil.Close();
                    fil.Dispose();
                    fil = null;
                }
            }
            return img;
        }

        /// <summary>
        /// Hands over to IndexForm at this window's position with isOpenTutorial set, then stops
        /// the animation for good: the timer is disposed and nulled, the window is hidden and the
        /// strip is freed. next_click calls this after the last tutorial frame, and so does the
        /// tick handler at the end of stage 2.
        /// </summary>
        private void 教程播放完毕后()
        {
            if (indexForm == null)
            {
                indexForm = new IndexForm();
            }
            indexForm.StartPosition = FormStartPosition.Manual;
            indexForm.Location = this.Location;
            indexForm.isOpenTutorial = true;
            indexForm.Show();

            if (timerSpeed != null)
            {
                timerSpeed.Dispose();
                timerSpeed = null;
            }
            this.Hide();

            if (FullImage != null) FullImage.Dispose();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // UpdateLayeredWindow in SetBits needs WS_EX_LAYERED; without it nothing is drawn.
                cp.ExStyle |= Win32.WS_EX_LAYERED;
                return cp;
            }
        }
        /// <summary>
        /// Puts a bitmap on screen as the window's whole image through UpdateLayeredWindow, at the
        /// window's current Left and Top, with per-pixel alpha and constant alpha 255. The bitmap
        /// is disposed in finally, so the caller must not use it afterwards.
        /// </summary>
        public void SetBits(Bitmap bitmap)
        {
            if (!haveHandle) return;
            // Needs 32-bit pixels with alpha. The new Bitmap(width, height) from CurrentFrameImage
            // is 32bpp ARGB by default, so it passes.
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
                Win32.BLENDFUNCTION blendFunc = new Win32.BLENDFUNCTION();
                Win32.Point srcLoc = new Win32.Point(0, 0);
                // GDI copy of the bitmap, selected into the memory DC as the source of the update.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);
                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;
                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref
                blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                if (hBitmap != IntPtr.Zero)
                {
                    // The old object is selected back before the GDI bitmap is deleted, because an
                    // object still selected into a DC should not be deleted; both DCs are then
                    // released.
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                bitmap.Dispose();
            }
        }
        /// <summary>
        /// Turns on user painting and marks the handle as present, so SetBits may draw.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            UpdateStyles();
            base.OnHandleCreated(e);
            haveHandle = true;
        }

        void SetStyles()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            UpdateStyles();
        }
        /// <summary>
        /// 获取新的坐标
        /// </summary>
        private void GetNewLocation() //根据鼠标，得到窗体应该出现的位置
        {
            // Clamps against the primary screen's bounds, whichever screen the window is on.
            Screen myscreen = Screen.PrimaryScreen;
            Point p = new Point(0, 0);

            // The cursor minus the grab offset is where the form's top-left should go, so the
            // grabbed point stays under the cursor.
            int mouseX = Cursor.Position.X - leftOffset;

            int mouseY = Cursor.Position.Y - topOffset;

            // Allowed range for the form's top-left. With a 1920x1080 primary screen and the
            // 800x400 form, x runs from -395 to 1215 and y from -155 to 680.
            int myLeft = myscreen.Bounds.Left - textBoxToFormLeft;
            int myTop = myscreen.Bounds.Top - xiaoRenTouToFormTop;
            int myRight = myscreen.Bounds.Right + openBoxToFormRight - this.Width;
            int myBottom = myscreen.Bounds.Bottom - this.Height;


            // Only the nearer limit is applied. At mouseX 1300 the right side is nearer (-85
            // against 1695), so x becomes 1215; at -500 the left side is nearer, so x becomes
            // -395.
            if ((myRight - mouseX) < (mouseX - myLeft))
                p.X = mouseX < myRight ? mouseX : myRight;
            else
                p.X = mouseX > myLeft ? mouseX : myLeft;

            // The same rule sets y between myTop and myBottom.
            if ((myBottom - mouseY) < (mouseY - myTop))
                p.Y = mouseY < myBottom ? mouseY : myBottom;
            else
                p.Y = mouseY > myTop ? mouseY : myTop;

            this.Location = p;
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            // The right button does not start a drag.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            oldPoint = e.Location;
            mouseDown = true;
            // Offset of the cursor from the form's top-left, in screen coordinates; it stays fixed
            // while dragging.
            leftOffset = Cursor.Position.X - this.Left;
            topOffset = Cursor.Position.Y - this.Top;
        }
        /// <summary>
        /// 鼠标松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                GetNewLocation();
            }
        }
        /// <summary>
        /// Draws the current frame, then advances. Because frame is raised after drawing, a 3-frame
        /// strip shows 0, 1 and 2, and the third tick wraps frame to 0 and ends the strip.
        /// </summary>
        private void timerSpeed_Tick(object sender, EventArgs e)
        {
            CurrentFrameImage();
            frame++;

            if (frame >= frameCount)
            {
                frame = 0;
                // A non-looping strip stops the timer and is freed; MainSetting below restarts the
                // timer for stage 1 and loads the next strip.
                if (!isLoop)
                {
                    timerSpeed.Enabled = false;
                    if (FullImage != null)
                    {
                        FullImage.Dispose(); FullImage = null;
                    }
                }

                // The stage moves on at the end of every strip, looping or not: 0 goes to 1 and 1
                // goes to 2.
                if (imageType == 0)//出箱
                {
                    imageType = 1;
                    MainSetting();
                }
                else if (imageType == 1)//小人
                {
                    imageType = 2;
                    MainSetting();
                }
                else if (imageType == 2)//教程
                {
                    教程播放完毕后();
                }
            }

        }


        /// <summary>
        /// 显示当前帧 生成状态图片
        /// </summary>
        private void CurrentFrameImage()
        {
            // A new bitmap is made on each call, and SetBits disposes it.
            Bitmap bm2 = new Bitmap(frameWidth, frameHeight);
            using (Graphics g2 = Graphics.FromImage(bm2))
            {
                // Frames sit side by side in one strip, and frame n starts at x = frameWidth * n.
                // With width 200, frame 3 reads x 600 to 799. The target is the same size, so it
                // copies 1:1. A strip that could not be loaded leaves the frame blank.
                if (FullImage != null)
                    g2.DrawImage(FullImage,
                                new Rectangle(0, 0, bm2.Width, bm2.Height),
                                new Rectangle(frameWidth * frame, 0, frameWidth, frameHeight),
                                GraphicsUnit.Pixel);
            }
            SetBits(bm2);
        }
        private Image FullImage
        {
            get { return fullImage; }
            set { fullImage = value; }
        }
        private void TutorialIndexForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing this window disposes it and exits the whole application.
            this.Dispose();
            Application.Exit();
        }
    }
}
