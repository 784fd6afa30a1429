/*
 * Builds a small popup menu out of two windows: this form, a layered window drawn from a
 * per-pixel-alpha bitmap, and controlForm, a borderless owned form created in LoadMenuLabel that
 * holds the clickable rows and sits 2 pixels inside it. Loading the form builds controlForm and
 * paints the background through SetBits, which draws only after OnHandleCreated has set
 * bHaveHandle. Each attached click handler ignores right clicks, works on shared static state in
 * Program and Register, then hides or disposes both windows. Logout and exit share one release
 * sequence for the invite, help and sp forms but write different Register values. Moving the
 * cursor outside controlForm's rectangle hides the whole menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bll;
using SimsTalkBa.Model;
using System.Diagnostics;
using SocketCommunication.Common;
using SocketCommunication.Model;
using PCMainForms.Properties;


namespace PCMainForms
{
    public class SysMenuForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Kept as a field rather than a local so SettingText can relabel it after isExit changes.
        /// </summary>
        private Label Minimization = new Label();
        private Label lblExit = new Label();
        /// <summary>
        /// Reused across help clicks; logout and exit dispose it and set it to null, and the help
        /// handler then builds a new one.
        /// </summary>
        public HelpForm hf = new HelpForm();
        /// <summary>
        /// Holds the menu rows. Each handler hides or disposes it together with this form, because
        /// the two always appear as one menu.
        /// </summary>
        public Form controlForm;
        private InviteForm inviteForm;
        /// <summary>
        /// Chooses the Minimization row's text and the code its click passes to SettingForm: 9 when
        /// true, 5 when false.
        /// </summary>
        public bool isExit = false;
        /// <summary>
        /// Set only in OnHandleCreated, after the base call. Until then SetBits returns without
        /// drawing, because UpdateLayeredWindow needs a window handle.
        /// </summary>
        bool bHaveHandle = false;

        public SysMenuForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// By Load the handle exists, so the SetBits call at the end of LoadMenuLabel actually
        /// draws.
        /// </summary>
        private void SysMenuForm_Load(object sender, EventArgs e)
        {
            LoadMenuLabel();
        }

        #region //加载label
        /// <summary>
        /// Restores a row's idle colour. Disposing the hover image first releases the bitmap that
        /// lbl_MouseEnter assigned; the next entry fetches it from resources again.
        /// </summary>
        void lbl_MouseLeave(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            if (lbl.Image != null) lbl.Image.Dispose();
            lbl.Image = null;
            lbl.ForeColor = ColorTranslator.FromHtml("#e61982");
        }

        /// <summary>
        /// Shared hover handler for every row that has one. It swaps in the highlight image and a
        /// light text colour that lbl_MouseLeave undoes.
        /// </summary>
        void lbl_MouseEnter(object sender, EventArgs e)
        {
            Label lbl = (Label)sender;
            lbl.Image = Resources.系统菜单选中;
            lbl.ForeColor = ColorTranslator.FromHtml("#fef3f9");
        }

        /// <summary>
        /// Shows the help window centred on screen. It reuses hf unless logout or exit has disposed
        /// it or set it to null.
        /// </summary>
        void lblHelp_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;

            if (hf == null || hf.IsDisposed)
                hf = new HelpForm();
            hf.StartPosition = FormStartPosition.CenterScreen;
            hf.Show();
            // Records the time of this menu action on the main form, as most handlers here do when
            // it exists.
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            controlForm.Hide();
            this.Hide();

        }

        /// <summary>
        /// When Program.isNetwork is false, the menu reports error 5 through Program.ErrorCach
        /// instead of opening the browser. The menu hides in either case.
        /// </summary>
        void lblWeb_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;

            if (!Program.isNetwork)
                Program.ErrorCach(5);
            else
                System.Diagnostics.Process.Start("http://www.bramelia.example");

            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            controlForm.Hide();
            this.Hide();


        }

        void lblInvite_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;

            if (UserInfoManager.CurrentUser.RemainderInvite < 1)//剩余邀请次数
            {
                MessageBox.Show("非常抱歉!您的邀请机会已经用完!");
            }
            else
            {

                if (!Program.isNetwork)
                    Program.ErrorCach(5);
                else
                {
                    if (Program.indexFormInfo != null)
                    {
                        Program.indexFormInfo.SettingForm(1, true);
                        Program.indexFormInfo.lastManagerTime = DateTime.Now;
                    }
                    inviteForm = new InviteForm();
                    inviteForm.Location = new Point(Program.indexFormInfo.Location.X + 231, Program.indexFormInfo.Location.Y + 76);
                    inviteForm.Show();

                }
            }

            controlForm.Hide();
            this.Hide();
        }

        /// <summary>
        /// Logout. With a main form it clears shared state, releases the owned windows, disposes
        /// the menu and persists Register. Without one it only hides the menu.
        /// </summary>
        void lblClose_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;

            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.isZhuXiao = true;

                // Unlike exit, logout also sets the dictionary itself to null after clearing it.
                if (Program.DicChildForm != null)
                {
                    Program.DicChildFormClear();
                    Program.DicChildForm = null;
                }

                Program.indexFormInfo.promptCount = 1;
                Program.indexFormInfo.SettingForm(7, true);
                Register.LogoutTime = DateTime.Now.ToString();
                // Logout resets both prompt flags to "true", clears the saved head and last
                // message, and marks no saved login ("-1") so the next start shows LoginForm.
                // Exit instead keeps the current isShowMSN/isShowQQ values.
                Register.CurrentUserID = "-1";
                Register.IsSendPromptMsn = "true";
                Register.IsSendPromptQQ = "true";
                Register.SelectedHead = "";
                Register.SelectedHeadGender = "";
                Register.LastMessage = "";

                #region 释放一些资源

                // The release sequence checks each form for null and IsDisposed before closing it,
                // so a form the user already closed is skipped.
                if (inviteForm != null && !inviteForm.IsDisposed)
                {
                    inviteForm.Close();
                    inviteForm.Dispose();
                    inviteForm = null;
                }
                if (hf != null && !hf.IsDisposed)
                {
                    hf.Close();
                    hf.Dispose();
                    hf = null;
                }
                if (Program.indexFormInfo != null)
                {
                    if (Program.indexFormInfo.sp != null && !Program.indexFormInfo.sp.IsDisposed)
                    {
                        Program.indexFormInfo.sp.Close();
                        Program.indexFormInfo.sp.Dispose();
                        Program.indexFormInfo.sp = null;
                    }
                }
                // Program.sp is set to null outside the check, so a reference to an already
                // disposed form is dropped too.
                if (Program.sp != null && !Program.sp.IsDisposed)
                {
                    Program.sp.Close();
                    Program.sp.Dispose();
                }
                Program.sp = null;
                StatisticsData.LoginData(DateTime.Now, 1);
                if (Program.indexFormInfo != null)
                {
                    // Copies the main form's position into Register before setRegister persists
                    // it.
                    Register.Coordinate_x = Program.indexFormInfo.Location.X;
                    Register.Coordinate_y = Program.indexFormInfo.Location.Y;
                }
                #endregion
                // Disposing both menu windows ends this menu instance. The following lines touch
                // only static Program and Register state, so they still run.
                controlForm.Dispose();
                this.Dispose();
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
                // Runs last so that it persists every Register value assigned above, including the
                // coordinates.
                RegisterOperator.setRegister();
            }
            else
            {
                controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Exit. It releases the same resources as logout, keeps the prompt flags, stops the main
        /// form's timer and leaves isZhuXiao false.
        /// </summary>
        void lblExit_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (Program.indexFormInfo != null)
            {
                // An exception anywhere in this block is logged and the remaining steps are
                // skipped. The two assignments after the catch still run.
                try
                {
                    Program.DicChildFormClear();
                    Program.indexFormInfo.SettingForm(7, true);
                    Register.LogoutTime = DateTime.Now.ToString();
                    // bool.ToString yields "True" or "False", so exit stores capitalised values,
                    // while logout writes the literal "true".
                    Register.IsSendPromptMsn = Program.isShowMSN.ToString();
                    Register.IsSendPromptQQ = Program.isShowQQ.ToString();
                    StatisticsData.LoginData(DateTime.Now, 1);

                    #region 释放一些资源

                    if (inviteForm != null && !inviteForm.IsDisposed)
                    {
                        inviteForm.Close();
                        inviteForm.Dispose();
                        inviteForm = null;
                    }
                    if (hf != null && !hf.IsDisposed)
                    {
                        hf.Close();
                        hf.Dispose();
                        hf = null;
                    }
                    if (Program.indexFormInfo != null)
                    {
                        if (Program.indexFormInfo.sp != null && !Program.indexFormInfo.sp.IsDisposed)
                        {
                            Program.indexFormInfo.sp.Close();
                            Program.indexFormInfo.sp.Dispose();
                            Program.indexFormInfo.sp = null;
                        }
                    }
                    if (Program.sp != null && !Program.sp.IsDisposed)
                    {
                        Program.sp.Close();
                        Program.sp.Dispose();
                    }
                    Program.sp = null;
                    if (Program.indexFormInfo != null)
                    {
                        Register.Coordinate_x = Program.indexFormInfo.Location.X;
                        Register.Coordinate_y = Program.indexFormInfo.Location.Y;
                    }

                    #endregion
                    controlForm.Dispose();
                    this.Dispose();
                    // Stops the main form's timer only after the menu windows have been disposed.
                    Program.indexFormInfo.TimerStop();
                }
                catch (Exception ex)
                {
                    Bll.Common.logManager.AddLog("右键推出", ex.Message);
                }
                Program.indexFormInfo.isZhuXiao = false;
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
            else
            {
                controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Closes any open invite form first. It then tells the main form to minimise or restore,
        /// depending on isExit, hides the menu and clears the child forms.
        /// </summary>
        void lblMinization_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (inviteForm != null && !inviteForm.IsDisposed)
            {
                inviteForm.Close();
                inviteForm.Dispose();
                inviteForm = null;
            }
            if (Program.indexFormInfo != null)
            {
                if (!isExit)
                    Program.indexFormInfo.SettingForm(5, true);
                else
                    Program.indexFormInfo.SettingForm(9, true);
            }

            controlForm.Hide();
            this.Hide();
            // Child forms are cleared after the menu hides. The dictionary is kept, unlike in
            // logout.
            Program.DicChildFormClear();
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Same offline check as the web row, with the report page as the target.
        /// </summary>
        void lblReport_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                return;
            if (!Program.isNetwork)
                Program.ErrorCach(5);
            else
                System.Diagnostics.Process.Start("http://www.bramelia.example/Report.html");

            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            controlForm.Hide();
            this.Hide();
        }

        #endregion

        /// <summary>
        /// Call this after changing isExit, because LoadMenuLabel sets the Minimization text only
        /// once.
        /// </summary>
        public void SettingText()
        {
            if (isExit)
                Minimization.Text = "  最大化";
            else
                Minimization.Text = "  最小化";
        }
        /// <summary>
        /// Creates a new controlForm on each call and stacks the rows at y = 0, 17, 35, 53, 71 and
        /// 89, each 17 pixels tall. The last row ends at 89 + 17 = 106, the fixed height of
        /// controlForm.
        /// </summary>
        public void LoadMenuLabel()
        {
            controlForm = new Form();
            Label lblHelp = new Label();
            lblHelp.Text = "  帮助";
            lblHelp.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            lblHelp.ForeColor = ColorTranslator.FromHtml("#e61982");
            lblHelp.AutoSize = false;
            lblHelp.Size = new System.Drawing.Size(72, 17);
            // x = -4 with width 72 spans -4 to 68, so each row covers the full 63-pixel width of
            // controlForm and its hover image fills the row.
            lblHelp.Location = new Point(-4, 0);
            lblHelp.MouseClick += new MouseEventHandler(lblHelp_MouseClick);
            lblHelp.MouseLeave += lbl_MouseLeave;
            lblHelp.MouseEnter += lbl_MouseEnter;
            lblHelp.TextAlign = ContentAlignment.MiddleLeft;
            controlForm.Controls.Add(lblHelp);

            Label lblReport = new Label();
            lblReport.Text = "  建议";
            lblReport.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            lblReport.ForeColor = ColorTranslator.FromHtml("#e61982");
            lblReport.AutoSize = false;
            lblReport.Size = new System.Drawing.Size(72, 17);
            lblReport.Location = new Point(-4, 17);
            lblReport.MouseClick += new MouseEventHandler(lblReport_MouseClick);
            lblReport.MouseLeave += lbl_MouseLeave;
            lblReport.MouseEnter += lbl_MouseEnter;
            lblReport.TextAlign = ContentAlignment.MiddleLeft;
            controlForm.Controls.Add(lblReport);
            // Drawn in gray, with no hover or click handlers attached.
            Label lblInvite = new Label();
            lblInvite.Text = "  邀请码";
            lblInvite.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            lblInvite.ForeColor = System.Drawing.Color.Gray;
            lblInvite.AutoSize = false;
            lblInvite.Size = new System.Drawing.Size(72, 17);
            lblInvite.Location = new Point(-4, 35);
            lblInvite.TextAlign = ContentAlignment.MiddleLeft;
            controlForm.Controls.Add(lblInvite);
            Label lblClose = new Label();
            lblClose.Text = "  注销";
            lblClose.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            lblClose.ForeColor = ColorTranslator.FromHtml("#e61982");
            lblClose.AutoSize = false;
            lblClose.Size = new System.Drawing.Size(72, 17);
            lblClose.Location = new Point(-4, 53);
            lblClose.MouseLeave += lbl_MouseLeave;
            lblClose.MouseEnter += lbl_MouseEnter;
            lblClose.TextAlign = ContentAlignment.MiddleLeft;
            lblClose.MouseClick += new MouseEventHandler(lblClose_MouseClick);
            controlForm.Controls.Add(lblClose);
            // Same text rule as SettingText.
            if (isExit)
                Minimization.Text = "  最大化";
            else
                Minimization.Text = "  最小化";
            Minimization.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            Minimization.ForeColor = ColorTranslator.FromHtml("#e61982");
            Minimization.AutoSize = false;
            Minimization.Size = new System.Drawing.Size(72, 17);
            Minimization.Location = new Point(-4, 71);
            Minimization.MouseLeave += lbl_MouseLeave;
            Minimization.MouseEnter += lbl_MouseEnter;
            Minimization.TextAlign = ContentAlignment.MiddleLeft;
            Minimization.MouseClick += new MouseEventHandler(lblMinization_MouseClick);
            controlForm.Controls.Add(Minimization);



            lblExit.Text = "  退出";
            lblExit.Font = new Font("微软雅黑", 8F, System.Drawing.FontStyle.Regular);
            lblExit.ForeColor = ColorTranslator.FromHtml("#e61982");
            lblExit.AutoSize = false;
            lblExit.Size = new System.Drawing.Size(72, 17);
            lblExit.Location = new Point(-4, 89);
            lblExit.MouseLeave += lbl_MouseLeave;
            lblExit.MouseEnter += lbl_MouseEnter;
            lblExit.TextAlign = ContentAlignment.MiddleLeft;
            lblExit.MouseClick += new MouseEventHandler(lblExit_MouseClick);
            controlForm.Controls.Add(lblExit);
            controlForm.BackColor = ColorTranslator.FromHtml("#fef3f9");
            controlForm.ShowIcon = false;
            controlForm.ShowInTaskbar = false;
            controlForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            // Equal minimum, maximum and actual sizes pin controlForm at 63 by 106.
            controlForm.MinimumSize = new System.Drawing.Size(63, 106);
            controlForm.MaximumSize = new System.Drawing.Size(63, 106);
            controlForm.Size = new System.Drawing.Size(63, 106);
            // Showing it with this form as owner keeps it in front of the menu background. It is
            // then placed at the same (2, 2) offset that LocateForm maintains.
            controlForm.Show(this);
            controlForm.Location = new System.Drawing.Point(this.Location.X + 2, this.Location.Y + 2);
            // Leaving controlForm runs the same hit test as leaving this form, so the menu hides
            // whichever window the cursor leaves.
            controlForm.MouseLeave += new EventHandler(SysMenuForm_MouseLeave);

            this.Size = new System.Drawing.Size(66, 81);
            // SetBits disposes the bitmap it receives, so a new copy of the resource is passed.
            // UpdateLayeredWindow gives the window the bitmap's size, which replaces the size set
            // just above.
            SetBits(new Bitmap(Resources.菜单背景1));



        }

        /// <summary>
        /// Moves the menu and keeps controlForm 2 pixels right of and below this form's corner. For
        /// example, LocateForm(300, 400) places controlForm at (302, 402).
        /// </summary>
        public void LocateForm(int x, int y)
        {
            Location = new Point(x, y);
            if (controlForm != null)
            {
                controlForm.Location = new System.Drawing.Point(this.Location.X + 2, this.Location.Y + 2);
            }
        }

        /// <summary>
        /// WS_EX_LAYERED is added at window creation so that UpdateLayeredWindow in SetBits can
        /// supply the window's whole image, alpha included.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= Win32.WS_EX_LAYERED;
                return cp;
            }
        }

        /// <summary>
        /// Copies a 32-bit alpha bitmap into a memory DC and hands it to UpdateLayeredWindow at the
        /// form's current Left and Top. It takes ownership of the bitmap and disposes it in
        /// finally, whether or not the update succeeds.
        /// </summary>
        public void SetBits(Bitmap bitmap)
        {
            if (!bHaveHandle)
                return;
            // Accepts only formats that are both canonical and carry alpha. For example,
            // Format32bppArgb passes, while Format24bppRgb throws.
            if (!Bitmap.IsCanonicalPixelFormat(bitmap.PixelFormat) ||
                !Bitmap.IsAlphaPixelFormat(bitmap.PixelFormat))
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

                // Color.FromArgb(0) is fully transparent black, used as the background for the GDI
                // bitmap.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);

                // AC_SRC_ALPHA blends with the bitmap's own alpha channel, and a
                // SourceConstantAlpha of 255 leaves that per-pixel alpha unscaled.
                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                // The previous object is selected back before DeleteObject, because GDI will not
                // delete a bitmap that is still selected into a DC.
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
        /// Applies user-paint styles, then marks the handle as available only after
        /// base.OnHandleCreated has run.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            UpdateStyles(); 
            base.OnHandleCreated(e);
            bHaveHandle = true;
        }

        private void SetStyles()
        {
            SetStyle(ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Selectable, false);
            UpdateStyles(); 
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hides the menu when the cursor lies outside controlForm on either axis; the edges count
        /// as inside. For example, with controlForm at (100, 200) and size 63 by 106, a cursor at X
        /// = 170 exceeds 163 and hides it, while X = 163 does not.
        /// </summary>
        private void SysMenuForm_MouseLeave(object sender, EventArgs e)
        {
            bool x = controlForm.Location.X + controlForm.Width < Cursor.Position.X || controlForm.Location.X > Cursor.Position.X;
            bool y = controlForm.Location.Y + controlForm.Height < Cursor.Position.Y || controlForm.Location.Y > Cursor.Position.Y;
            if (x || y)
            {
                controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Makes the form borderless, topmost and absent from the taskbar. It wires Load and
        /// MouseLeave. The client size set here is replaced once SetBits sizes the window to its
        /// bitmap.
        /// </summary>
        void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SysMenuForm
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(136, 141);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SysMenuForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "PicMenuForm";
            TopMost = true;
            Load += new EventHandler(SysMenuForm_Load);
            MouseLeave += new EventHandler(SysMenuForm_MouseLeave);
            ResumeLayout(false);
        }
    }
}
