/*
 * Shows a borderless, topmost popup menu for a picture. The form itself is a layered window
 * painted from a background image with per-pixel alpha, and a second borderless form, controlForm,
 * owned by it, holds seven stacked labels that act on the picture. A label click copies the
 * picture, calls tuisong.JumpToWindow, or sets Program.indexFormInfo.sendType and restarts its
 * shared 200 ms timer, then hides or disposes both forms. A hidden WebBrowser loads LIB\Share.html
 * with this form as its scripting object, so page script can call JSCall, the two flag setters and
 * LocateForm. Callers set pic and position the menu with LocateForm; moving the pointer out of
 * controlForm's bounds or pressing a key hides it.
 */
namespace PCMainForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using PCMainForms.Properties;

    /// <summary>
    /// ComVisible(true) is what lets this instance be assigned to wbSend.ObjectForScripting, so
    /// page script can reach its public methods.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust"), ComVisible(true)]
    public class PicMenuForm : Form
    {
        /// <summary>
        /// A 20x20 browser whose page talks back to this form through ObjectForScripting; every
        /// LoadMenuLabel call sets its Url again.
        /// </summary>
        private System.Windows.Forms.WebBrowser wbSend;
        /// <summary>
        /// Companion form that holds the menu labels. Each LoadMenuLabel call rebuilds it and shows
        /// it as an owned window 1 px right of and 2 px below this form's top-left corner.
        /// </summary>
        public System.Windows.Forms.Form controlForm;
        /// <summary>
        /// The picture the menu acts on. The copy row puts it on the clipboard directly, while
        /// KeyDown and the two JumpToWindow rows skip the copy when it is null.
        /// </summary>
        private Image _pic;
        private string _picWebUrl;
        private IContainer components = null;
        /// <summary>
        /// SetBits draws this image as the layered window's whole surface during Load.
        /// </summary>
        private Image menuBackImage = Resources.菜单背景;
        /// <summary>
        /// Shown behind a label while the pointer is over it.
        /// </summary>
        private Image itemSelectedImage = Resources.菜单按钮over;
        private 推送功能 tuisong = new 推送功能();
        /// <summary>
        /// Set in OnHandleCreated. SetBits returns early until then, because UpdateLayeredWindow
        /// needs the window handle.
        /// </summary>
        private bool haveHandle = false;

        public PicMenuForm()
        {
            this.InitializeComponent();
            // A manual start position lets the Location given by LocateForm take effect instead of
            // a position chosen by the system.
            base.StartPosition = FormStartPosition.Manual;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.wbSend = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wbSend
            // 
            this.wbSend.Location = new System.Drawing.Point(12, 50);
            this.wbSend.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbSend.Name = "wbSend";
            this.wbSend.Size = new System.Drawing.Size(20, 20);
            this.wbSend.TabIndex = 2;
            // 
            // PicMenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(95, 82);
            this.Controls.Add(this.wbSend);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PicMenuForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PicMenuForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.PicMenuForm_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PicMenuForm_KeyDown);
            this.MouseLeave += new System.EventHandler(this.PicMenuForm_MouseLeave);
            this.ResumeLayout(false);

        }

        public Image pic
        {
            get
            {
                return this._pic;
            }
            set
            {
                this._pic = value;
            }
        }

        public string PicWebUrl
        {
            get
            {
                return this._picWebUrl;
            }
            set
            {
                this._picWebUrl = value;
            }
        }

        private void PicMenuForm_Load(object sender, EventArgs e)
        {
            this.Size = new Size(121, 75);
            // new Bitmap(...) hands SetBits a 32bpp ARGB copy, which SetBits disposes, so the
            // shared menuBackImage field survives. UpdateLayeredWindow then sizes the window to
            // that bitmap, so the final size follows the image rather than the 121x75 set just
            // above.
            this.SetBits(new Bitmap(this.menuBackImage));
            this.LoadMenuLabel();
        }

        /// <summary>
        /// Disposes any previous controlForm and builds a new one, so calling this again gives a
        /// fresh menu rather than duplicate labels. Rows are 18 px tall: the copy row sits at y = 0
        /// and the others at y = 18*i + 1, which gives 19, 37, 55, 73, 91 and 109. The last row
        /// ends at 127, exactly the fixed 18*7+1 height.
        /// </summary>
        public void LoadMenuLabel()
        {
            if (controlForm != null)
            {
                this.controlForm.Dispose();
                this.controlForm.Close();
                this.controlForm = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            controlForm = new Form();
            Label lblClip = new Label();
            lblClip.Text = "    复制   Ctrl+C";
            lblClip.Font = new Font("微软雅黑", 8);
            lblClip.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblClip.AutoSize = false;
            lblClip.Size = new Size(91, 18);
            // Each label is 91 px wide at x = -8 inside a 75 px form, so it spans -8..83 and is
            // clipped on both sides; the leading spaces in the text keep the words clear of the
            // left edge.
            lblClip.Location = new Point(-8, 0);
            lblClip.MouseClick += new MouseEventHandler(this.clipLbl_MouseClick);
            lblClip.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblClip.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblClip.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblClip);

            Label lblGuanWang = new Label();
            lblGuanWang.Text = "    官方网站";
            lblGuanWang.Font = new Font("微软雅黑", 8);
            lblGuanWang.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblGuanWang.AutoSize = false;
            lblGuanWang.Size = new Size(91, 18);
            // This row sits in the bottom slot at 18*6+1 = 109 even though it is added second; the
            // on-screen order follows Location, not the order of the Controls collection.
            lblGuanWang.Location = new Point(-8, 18 * 6 + 1);
            lblGuanWang.MouseClick += new MouseEventHandler(this.lblGuanWang_MouseClick);
            lblGuanWang.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblGuanWang.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblGuanWang.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblGuanWang);

            Label lblOpenQQ = new Label();
            lblOpenQQ.Text = "    QQ";
            lblOpenQQ.Font = new Font("微软雅黑", 8);
            lblOpenQQ.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblOpenQQ.AutoSize = false;
            lblOpenQQ.Size = new Size(91, 18);
            lblOpenQQ.Location = new Point(-8, 18+1);
            lblOpenQQ.MouseClick += new MouseEventHandler(this.lblOpenQQ_MouseClick);
            lblOpenQQ.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblOpenQQ.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblOpenQQ.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblOpenQQ);

            Label lblMSN = new Label();
            lblMSN.Text = "    MSN";
            lblMSN.Font = new Font("微软雅黑", 8);
            lblMSN.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblMSN.AutoSize = false;
            lblMSN.Size = new Size(91, 18);
            lblMSN.Location = new Point(-8, 18*2 +1);
            lblMSN.MouseClick += new MouseEventHandler(this.lblMSN_MouseClick);
            lblMSN.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblMSN.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblMSN.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblMSN);

            Label lblSina = new Label();
            lblSina.Text = "    新浪微博";
            lblSina.Font = new Font("微软雅黑", 8);
            lblSina.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblSina.AutoSize = false;
            lblSina.Size = new Size(91, 18);
            lblSina.Location = new Point(-8, 18*3+1);
            lblSina.MouseClick += new MouseEventHandler(this.lblSina_MouseClick);
            lblSina.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblSina.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblSina.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblSina);

            Label lblQQ = new Label();
            lblQQ.Text = "    腾讯微博";
            lblQQ.Font = new Font("微软雅黑", 8);
            lblQQ.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblQQ.AutoSize = false;
            lblQQ.Size = new Size(91, 18);
            lblQQ.Location = new Point(-8, 18*4+1);
            lblQQ.MouseClick += new MouseEventHandler(this.lblQQ_MouseClick);
            lblQQ.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblQQ.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblQQ.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblQQ);

            Label lblrenren = new Label();
            lblrenren.Text = "    人人网";
            lblrenren.Font = new Font("微软雅黑", 8);
            lblrenren.ForeColor = ColorTranslator.FromHtml("#e52686");
            lblrenren.AutoSize = false;
            lblrenren.Size = new Size(91, 18);
            lblrenren.Location = new Point(-8, 18 * 5 + 1);
            lblrenren.MouseClick += new MouseEventHandler(this.lblrenren_MouseClick);
            lblrenren.MouseLeave += new EventHandler(this.lbl_MouseLeave);
            lblrenren.MouseEnter += new EventHandler(this.lbl_MouseEnter);
            lblrenren.TextAlign = ContentAlignment.MiddleLeft;
            this.controlForm.Controls.Add(lblrenren);
            this.controlForm.BackColor = Color.FromArgb(255, 253, 240, 247);
            this.controlForm.ShowIcon = false;
            this.controlForm.ShowInTaskbar = false;
            this.controlForm.FormBorderStyle = FormBorderStyle.None;
            // Equal minimum, maximum and current size pin controlForm at 75x127.
            this.controlForm.MinimumSize = new Size(75, 18 * 7 + 1);
            this.controlForm.MaximumSize = new Size(75, 18 * 7 + 1);
            this.controlForm.Size = new Size(75, 18 * 7 + 1);
            // Show(this) makes controlForm an owned window of this form, so it stays above it.
            this.controlForm.Show(this);
            // Location is set after Show, because with the default start position a Location
            // assigned before the first Show is ignored.
            this.controlForm.Location = new Point(Location.X + 1, Location.Y + 2);
            // Both forms share this handler, so leaving either one runs the same bounds test
            // against controlForm.
            this.controlForm.MouseLeave += new EventHandler(this.PicMenuForm_MouseLeave);

            // The page is loaded again on each call. With ObjectForScripting set to this, script
            // calls made through window.external reach this instance.
            this.wbSend.Url = new Uri(System.Windows.Forms.Application.StartupPath + @"\LIB\Share.html");
            this.wbSend.ObjectForScripting = this;
        }

        private void lbl_MouseLeave(object sender, EventArgs e)
        {
            Label selectLabel = (Label)sender;
            selectLabel.Image = null;
            selectLabel.ForeColor = ColorTranslator.FromHtml("#e52686");
        }

        /// <summary>
        /// Hover swaps in itemSelectedImage and white text, and lbl_MouseLeave puts back the
        /// #e52686 text and clears the image. Only labels built in LoadMenuLabel subscribe to these
        /// handlers, so the casts hold.
        /// </summary>
        private void lbl_MouseEnter(object sender, EventArgs e)
        {
            Label selectLabel = (Label)sender;
            selectLabel.Image = this.itemSelectedImage;
            selectLabel.ForeColor = Color.White;
        }

        /// <summary>
        /// A left click copies pic and then disposes both forms instead of hiding them, so this
        /// menu instance cannot be shown again. Other buttons do nothing.
        /// </summary>
        private void clipLbl_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Windows.Forms.Clipboard.SetImage(pic);
                controlForm.Dispose();
                this.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Any key hides both forms, and only Ctrl+C copies first. Control.ModifierKeys reads the
        /// live keyboard state rather than the modifier flags carried by the event.
        /// </summary>
        private void PicMenuForm_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) != 0 && e.KeyCode == Keys.C)
            {
               if(pic!=null)  Clipboard.SetImage(pic);
            }
            this.controlForm.Hide();
            this.Hide();
        }

        /// <summary>
        /// When online, a left click puts pic on the clipboard before tuisong.JumpToWindow("msn")
        /// runs. It then shows SysPrompt only while Program.isShowMSN is true, a flag that script
        /// sets through MyMSNMessageBox. When offline it only warns, and both paths hide the menu.
        /// </summary>
        private void lblMSN_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Program.isNetwork)
                {
                    if (pic != null) Clipboard.SetImage(pic);
                    tuisong.JumpToWindow("msn");
                    if (Program.isShowMSN)
                    {
                        // A closed form is disposed, so the shared Program.indexFormInfo.sp prompt
                        // is rebuilt when it is null or disposed, and Show is skipped if it is
                        // already visible.
                        if (Program.indexFormInfo.sp == null || Program.indexFormInfo.sp.IsDisposed) Program.indexFormInfo.sp = new SysPrompt();
                        Program.indexFormInfo.sp.IsMSN();
                        if(!Program.indexFormInfo.sp.Visible)
                        Program.indexFormInfo.sp.Show();
                    }
                }
                else
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                }
                this.controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Same flow as lblMSN_MouseClick, using "qq", IsQQ and Program.isShowQQ.
        /// </summary>
        private void lblOpenQQ_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Program.isNetwork)
                {
                    if (pic != null) Clipboard.SetImage(pic);
                    tuisong.JumpToWindow("qq");

                    if (Program.isShowQQ)
                    {
                        if (Program.indexFormInfo.sp == null || Program.indexFormInfo.sp.IsDisposed) Program.indexFormInfo.sp = new SysPrompt();
                        Program.indexFormInfo.sp.IsQQ();
                        if (!Program.indexFormInfo.sp.Visible)
                        Program.indexFormInfo.sp.Show();
                    }
                }
                else
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                }
                this.controlForm.Hide();
                this.Hide();
            }
        }

        private void lblSina_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {

                // Offline only warns; nothing is shared.
                if (!Program.isNetwork)
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                }
                else if (Program.indexFormInfo != null)
                {
                    // The sharing rows differ only in the sendType they store before restarting
                    // the timer: 1 here, 0 for lblQQ, 2 for lblrenren, 3 for lblsouhu and 4 for
                    // lblGuanWang.
                    Program.indexFormInfo.sendType = 1;
                    Program.indexFormInfo.GetWatermarkPath();
                    // The timer is created and its Tick handler attached only once, so repeated
                    // clicks reuse one timer with one subscription.
                    if (Program.indexFormInfo.uploadWatermarkTimer == null)
                    {
                        Program.indexFormInfo.uploadWatermarkTimer = new Timer();
                        Program.indexFormInfo.uploadWatermarkTimer.Interval = 200;
                        Program.indexFormInfo.uploadWatermarkTimer.Tick += new System.EventHandler(Program.indexFormInfo.tempTimer_Tick);
                    }
                    // Start does nothing on a timer that is already running, so Stop comes first
                    // to restart the 200 ms countdown. A second click 150 ms after the first
                    // therefore moves the tick to 200 ms after the second click.
                    Program.indexFormInfo.uploadWatermarkTimer.Stop();
                    Program.indexFormInfo.uploadWatermarkTimer.Start();
              
                }
                this.controlForm.Hide();
                this.Hide();
               
            }
        }

        /// <summary>
        /// Same flow as lblSina_MouseClick with sendType 0.
        /// </summary>
        private void lblQQ_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {

                if (!Program.isNetwork)
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                }
                else if (Program.indexFormInfo != null)
                {
                    Program.indexFormInfo.sendType = 0;
                    Program.indexFormInfo.GetWatermarkPath();
                    if (Program.indexFormInfo.uploadWatermarkTimer == null)
                    {
                        Program.indexFormInfo.uploadWatermarkTimer = new Timer();
                        Program.indexFormInfo.uploadWatermarkTimer.Interval = 200;
                        Program.indexFormInfo.uploadWatermarkTimer.Tick += new System.EventHandler(Program.indexFormInfo.tempTimer_Tick);
                    }

                    Program.indexFormInfo.uploadWatermarkTimer.Stop();
                    Program.indexFormInfo.uploadWatermarkTimer.Start();
         
                }
                this.controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Same flow as lblSina_MouseClick with sendType 3.
        /// </summary>
        private void lblsouhu_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                
                if (!Program.isNetwork)
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                } 
                else if (Program.indexFormInfo != null)
                {
                    Program.indexFormInfo.sendType = 3;

                    Program.indexFormInfo.GetWatermarkPath();

                    if (Program.indexFormInfo.uploadWatermarkTimer == null)
                    {
                        Program.indexFormInfo.uploadWatermarkTimer = new Timer();
                        Program.indexFormInfo.uploadWatermarkTimer.Interval = 200;
                        Program.indexFormInfo.uploadWatermarkTimer.Tick += new System.EventHandler(Program.indexFormInfo.tempTimer_Tick);
                    }
                    Program.indexFormInfo.uploadWatermarkTimer.Stop();
                    Program.indexFormInfo.uploadWatermarkTimer.Start();
                }
                this.controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Same flow as lblSina_MouseClick with sendType 2.
        /// </summary>
        private void lblrenren_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!Program.isNetwork)
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                }
                else if (Program.indexFormInfo != null)
                {
                    Program.indexFormInfo.sendType = 2;
                    Program.indexFormInfo.GetWatermarkPath();
                    if (Program.indexFormInfo.uploadWatermarkTimer == null)
                    {
                        Program.indexFormInfo.uploadWatermarkTimer = new Timer();
                        Program.indexFormInfo.uploadWatermarkTimer.Interval = 200;
                        Program.indexFormInfo.uploadWatermarkTimer.Tick += new System.EventHandler(Program.indexFormInfo.tempTimer_Tick);
                    }

                    Program.indexFormInfo.uploadWatermarkTimer.Stop();
                    Program.indexFormInfo.uploadWatermarkTimer.Start();
               
                }
                this.controlForm.Hide();
                this.Hide();
            }
        }

        private void lblGuanWang_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the right button is ignored; left and middle both act. Offline ends after the
            // warning without scheduling anything.
            if (e.Button == MouseButtons.Right) return;
            if (!Program.isNetwork)
            {
                MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                controlForm.Hide();
                this.Hide();
            }
            else
            {
                if (Program.indexFormInfo != null)
                {
                    // sendType 4 follows the same timer flow as the other sharing rows.
                    Program.indexFormInfo.sendType = 4;
                    Program.indexFormInfo.GetWatermarkPath();
                    if (Program.indexFormInfo.uploadWatermarkTimer == null)
                    {
                        Program.indexFormInfo.uploadWatermarkTimer = new Timer();
                        Program.indexFormInfo.uploadWatermarkTimer.Interval = 200;
                        Program.indexFormInfo.uploadWatermarkTimer.Tick += new System.EventHandler(Program.indexFormInfo.tempTimer_Tick);
                    }

                    Program.indexFormInfo.uploadWatermarkTimer.Stop();
                    Program.indexFormInfo.uploadWatermarkTimer.Start();

                }
                if (controlForm != null)
                    controlForm.Hide();
                this.Hide();
            }
        }

        /// <summary>
        /// Called from page script. Only absolute http or https URIs are opened, through the
        /// shell's default handler. A string with no scheme fails TryCreate, and a file: URI fails
        /// the scheme check, so both return without doing anything.
        /// </summary>
        public void JSCall(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return;
            System.Diagnostics.Process.Start(uri.AbsoluteUri);
        }

        public void MyQQMessageBox(string jsID)
        {
            // "2" turns the prompt off; any other value, null included, turns it back on.
            // lblOpenQQ_MouseClick reads this flag.
            if (jsID == "2") Program.isShowQQ = false;
            else Program.isShowQQ = true;
        }

        public void MyMSNMessageBox(string jsID)
        {
            // Same rule for Program.isShowMSN, which lblMSN_MouseClick reads.
            if (jsID == "2") Program.isShowMSN = false;
            else Program.isShowMSN = true;
        }

        /// <summary>
        /// Moves the menu and keeps controlForm at the same +1, +2 offset that LoadMenuLabel uses.
        /// If controlForm has not been built yet, only this form moves.
        /// </summary>
        public void LocateForm(int x, int y)
        {
            Location = new Point(x, y);
            if(controlForm!=null)
            controlForm.Location = new Point(Location.X + 1, Location.Y + 2);
        }

        /// <summary>
        /// Adds WS_EX_LAYERED, which UpdateLayeredWindow in SetBits needs before it can draw the
        /// window.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cparams = base.CreateParams;
                // 扩展样式参考 http://msdn.microsoft.com/en-us/library/windows/desktop/ff700543(v=vs.85).aspx
                cparams.ExStyle |= Win32.WS_EX_LAYERED;
                return cparams;
            }
        }

        /// <summary>
        /// Paints the bitmap as the whole window with per-pixel alpha and disposes it afterwards,
        /// so callers hand over ownership. It does nothing before a handle exists.
        /// </summary>
        public void SetBits(Bitmap bitmap)
        {
            if (!haveHandle) return;
            // Both checks must pass, so the bitmap needs a 32-bit format with an alpha channel;
            // any other format throws before any device context is acquired.
            if (!Image.IsCanonicalPixelFormat(bitmap.PixelFormat) ||
                !Image.IsAlphaPixelFormat(bitmap.PixelFormat))
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");


            IntPtr oldBits = IntPtr.Zero;
            IntPtr screenDC = Win32.GetDC(IntPtr.Zero);
            IntPtr hBitmap = IntPtr.Zero;
            // A memory DC compatible with the screen receives the bitmap as the source for
            // UpdateLayeredWindow.
            IntPtr memDc = Win32.CreateCompatibleDC(screenDC);

            try
            {
                // The window keeps its current screen position, and the source is read from the
                // bitmap's top-left corner.
                Win32.Point topLoc = new Win32.Point(Left, Top);
                Win32.Size bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
                Win32.BLENDFUNCTION blendFunc = new Win32.BLENDFUNCTION();
                Win32.Point srcLoc = new Win32.Point(0, 0);

                // Fully transparent black is the background colour GetHbitmap uses, so the alpha
                // values carry through to the GDI bitmap.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);

                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                // 255 applies no extra fade over the whole window, and AC_SRC_ALPHA makes each
                // pixel's own alpha decide its opacity.
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                // Moves the window to topLoc, resizes it to the bitmap and blends it in one call.
                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                // The original object is put back into memDc before the bitmap is deleted, because
                // a GDI bitmap still selected into a DC should not be deleted.
                if (hBitmap != IntPtr.Zero)
                {
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                bitmap.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// haveHandle is set only after base.OnHandleCreated, and Load runs later, so its SetBits
        /// call goes through.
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
        /// Turns on double-buffered user painting with transparent back colours and makes the form
        /// not selectable.
        /// </summary>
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

        /// <summary>
        /// Hides both forms only when the cursor is outside controlForm's rectangle, so moving from
        /// this form onto the labels keeps the menu open. With controlForm at (101, 202) and size
        /// 75x127, a cursor at (150, 300) keeps it open, while one at (180, 300) closes it because
        /// 101 + 75 = 176 &lt; 180. The edges count as inside.
        /// </summary>
        private void PicMenuForm_MouseLeave(object sender, EventArgs e)
        {
            bool isLocateX = controlForm.Location.X + controlForm.Width < Cursor.Position.X || controlForm.Location.X > Cursor.Position.X;
            bool isLocateY = controlForm.Location.Y + controlForm.Height < Cursor.Position.Y || controlForm.Location.Y > Cursor.Position.Y;

            if (isLocateX || isLocateY)
            {
                controlForm.Hide();
                this.Hide();
            }
        }
    }
}
