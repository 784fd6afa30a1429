/*
 * Lets the user pick a picture from disk or from a camera form, previews it, and then either
 * passes it on to AdjustmentPictureForm or goes back to AvatarForm. The window is a layered,
 * borderless form whose look comes from a 32-bit alpha bitmap sent through SetBits. The buttons
 * and preview sit on a second borderless form, controlForm, which this form owns and keeps at an
 * offset of (+10, +20), including while it is dragged. Every path that replaces showPicture
 * disposes the old image, and OK hands the next form a copy of it. Program.DicChildForm is a
 * shared, name-keyed registry used to reuse one live instance of each related form, and most user
 * actions refresh Program.indexFormInfo.lastManagerTime.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using PCMainForms.Properties;
namespace PCMainForms
{
    public class SelectPictureForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The image now in the preview, owned by this form: it is disposed whenever it is replaced
        /// and when the form goes back or closes.
        /// </summary>
        public Image showPicture;
        /// <summary>
        /// File name of the last picture chosen from disk; SetImage leaves it unchanged, so it can
        /// stay "" or refer to an earlier file.
        /// </summary>
        public string path = "";
        private PictureBox pbShowPicture;

        private Label label1;
        /// <summary>
        /// Created in LoadControl and shown with this form as owner; it carries every visible
        /// button and the preview.
        /// </summary>
        public Form controlForm;
        private PictureBox picReturn;
        private PictureBox picOK;
        private PictureBox WordTip;
        private PictureBox picClose;
        private Panel pnlImage;
        private PictureBox picShootPicture;
        private PictureBox picLocalPicture;
        /// <summary>
        /// Cached AvatarForm reference; it is looked up in Program.DicChildForm before a new one is
        /// created.
        /// </summary>
        private AvatarForm avatarForm = null;
        private AdjustmentPictureForm apf = null;

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set only by the close button, so the FormClosing handler does not repeat the main-form
        /// restore that picClose_Click already does.
        /// </summary>
        private bool isClose = false;
        /// <summary>
        /// Set in OnHandleCreated; until then SetBits returns without drawing anything.
        /// </summary>
        private bool haveHandle = false;
        private Bitmap tempBitmap;
        private Point oldPoint = new Point(0, 0);
        /// <summary>
        /// Drag state: mouseDown is true between a non-right-button press and its release, and the
        /// two offsets hold the cursor position relative to the window's top-left at the press.
        /// </summary>
        private bool mouseDown = false;
        private int leftOffset;
        private int topOffset;
        /// <summary>
        /// Margins used by GetNewLocation: the window may extend 10 px past the left, top and right
        /// edges of the primary screen, but not past the bottom.
        /// </summary>
        private int textBoxToFormLeft = 10;
        private int xiaoRenTouToFormTop = 10;
        private int openBoxToFormRight = 10;

        /// <summary>
        /// Manual start position overrides the CenterScreen set in InitializeComponent, so a
        /// Location a caller assigns before Show is kept.
        /// </summary>
        public SelectPictureForm()
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.Manual;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the base window is set up here; LoadControl later changes ClientSize to 323x191 and
        /// builds all the controls and controlForm.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPictureForm));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(486, 298);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SelectPictureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "选择照片窗体";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectPictureForm_FormClosing);
            this.Load += new System.EventHandler(this.SelectPictureForm_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Load runs after the handle exists, which the SetBits call inside LoadControl needs. Any
        /// earlier picture is released and the preview starts from Resources.标准照片 before the
        /// controls are built.
        /// </summary>
        private void SelectPictureForm_Load(object sender, EventArgs e)
        {
            if (showPicture != null)
                showPicture.Dispose();
            showPicture = Resources.标准照片;
            LoadControl();
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        #region 控件
        /// <summary>
        /// Opens a file dialog limited to common image types and, on OK, makes the chosen file the
        /// preview.
        /// </summary>
        private void btnLocalPicture_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofdlg = new OpenFileDialog())
            {
                ofdlg.Filter = "图片文件|*.jpg;*.png;*.jpeg;*.gif;*.bmp;*.tif";
                if (ofdlg.ShowDialog() == DialogResult.OK)
                {
                    // Image.FromFile keeps the file locked until the image is disposed. The file
                    // name is kept in path for the adjustment step. A file that is no picture is
                    // refused and the shown picture kept.
                    Image picture;
                    try
                    {
                        picture = Image.FromFile(ofdlg.FileName);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("照片不符合要求,请重新选择!");
                        return;
                    }
                    // The earlier preview is released before the new image takes its place in both
                    // showPicture and the picture box.
                    if (showPicture != null)
                        showPicture.Dispose();
                    showPicture = picture;
                    if (pbShowPicture.Image != null)
                        pbShowPicture.Image.Dispose();
                    pbShowPicture.Image = showPicture;
                    path = ofdlg.FileName;
                    WordTip.Visible = false;
                    if (pbShowPicture.Image != null)
                        picOK.Enabled = true;
                }
                ofdlg.Dispose();
                GC.Collect();
                //跳入超时处理中,最大限度简化PC客户端的开发!
                if (Program.indexFormInfo != null)
                    Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Without a camera only a message is shown. Otherwise both windows of this form are hidden
        /// and a registered, undisposed PhotoGarph is reused, or a new one is made.
        /// </summary>
        private void btnShootPicture_Click(object sender, EventArgs e)
        {
            if (!Bll.Common.CheckCamera())
            {
                MessageBox.Show("没有检测到摄像头!安装后再来试吧! ^_^ ");
            }
            else
            {
                controlForm.Hide();//添加了一个控制窗体
                this.Hide();
                //更改判断方式,保持同一个窗体
                PhotoGarph photoGarph = null;
                if (Program.DicChildForm != null && Program.DicChildForm.ContainsKey("PhotoGarph"))
                    photoGarph = Program.DicChildForm["PhotoGarph"] as PhotoGarph;
                if (photoGarph == null || photoGarph.IsDisposed)
                    photoGarph = new PhotoGarph();

                Rectangle rect = System.Windows.Forms.Screen.GetWorkingArea(this);
                // Centres the photo form across the working area, then shifts it 65 px right; for
                // example a 1920 px wide area and an 800 px wide form give (1920 - 800) / 2 + 65 =
                // 625, at top 0.
                int leftValue = (rect.Width - photoGarph.Width) / 2+65;
                photoGarph.Location = new Point(leftValue, 0);

                photoGarph.TopMost = true;
                photoGarph.Show();
                photoGarph.MoveContorl();
                photoGarph.controlForm.Show();
                photoGarph.Initial();
                //跳入超时处理中,最大限度简化PC客户端的开发!
                if (Program.indexFormInfo != null)
                    Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        #endregion
        #region 加载控件
        /// <summary>
        /// The form is registered under "SelectPictureForm" only when the key is absent, so an
        /// entry already there is kept. A new controlForm and new controls are created on every
        /// call.
        /// </summary>
        private void LoadControl()//初始化按钮位置和窗体位置
        {
            if (Program.DicChildForm == null)
                Program.DicChildForm = new Dictionary<string, Form>();
            if (!Program.DicChildForm.ContainsKey("SelectPictureForm"))
                Program.DicChildForm.Add("SelectPictureForm", this);
            controlForm = new System.Windows.Forms.Form();
            label1 = new Label();
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.ForeColor = ColorTranslator.FromHtml("#b8afb2");
            label1.Font = new Font("黑体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            label1.Location = new Point(162, 29);
            label1.Name = "label1";
            label1.Size = new Size(0, 8);
            label1.TabIndex = 2;
            label1.Text = "上传照片:";
            picOK = new PictureBox();
            picOK.BackColor = Color.Transparent;
            picOK.Cursor = Cursors.Hand;
            picOK.Image = Resources.确定;
            picOK.Location = new Point(215, 143);
            picOK.Name = "picOK";
            picOK.Size = new Size(114, 30);
            picOK.SizeMode = PictureBoxSizeMode.AutoSize;
            picOK.TabIndex = 6;
            picOK.TabStop = false;
            picOK.MouseMove += new MouseEventHandler(picOK_MouseMove);
            picOK.MouseLeave += new EventHandler(picOK_MouseLeave);
            picOK.Click += new EventHandler(picOK_Click);
            picReturn = new PictureBox();
            picReturn.BackColor = Color.Transparent;
            picReturn.Cursor = Cursors.Hand;
            picReturn.Image = Resources.返回;
            picReturn.Location = new Point(8, 143);
            picReturn.Name = "picReturn";
            picReturn.Size = new Size(114, 30);
            picReturn.SizeMode = PictureBoxSizeMode.AutoSize;
            picReturn.TabIndex = 5;
            picReturn.TabStop = false;
            picReturn.MouseLeave += new EventHandler(picReturn_MouseLeave);
            picReturn.MouseMove += new MouseEventHandler(picReturn_MouseMove);
            picReturn.Click += new EventHandler(picReturn_Click);
            pbShowPicture = new PictureBox();
            pbShowPicture.Location = new Point(2, 0);
            pbShowPicture.Name = "pbShowPicture";
            pbShowPicture.Size = new Size(125, 131);
            pbShowPicture.TabIndex = 0;
            pbShowPicture.TabStop = false;
            pbShowPicture.SizeMode = PictureBoxSizeMode.Zoom;//按比例填满pictureBox
            // The preview box shares the showPicture instance set in Load rather than a copy of
            // it.
            pbShowPicture.Image = showPicture;//修改照片显示信息

            pbShowPicture.BackColor = Color.Transparent;
            picClose = new PictureBox();
            picReturn.Cursor = Cursors.Hand;
            picClose.BackColor = Color.Transparent;
            picClose.BackgroundImage = Resources.close;
            picClose.Cursor = Cursors.Hand;
            picClose.Image = Resources.close;
            picClose.Location = new Point(300, 0);
            picClose.Name = "picClose";
            picClose.Size = new Size(20, 20);
            picClose.SizeMode = PictureBoxSizeMode.AutoSize;
            picClose.TabIndex = 35;
            picClose.TabStop = false;
            picClose.Click += new EventHandler(picClose_Click);
            pnlImage = new Panel();
            pnlImage.BackColor = Color.Transparent;
            pnlImage.Controls.Add(pbShowPicture);
            pnlImage.Location = new Point(2, 2);
            pnlImage.Name = "pnlImage";
            pnlImage.Size = new Size(131, 131);
            pnlImage.TabIndex = 36;
            picShootPicture = new PictureBox();
            picShootPicture.BackColor = Color.Transparent;
            picShootPicture.Cursor = Cursors.Hand;
            picShootPicture.Image = Resources.拍摄照片;
            picShootPicture.Location = new Point(155, 93);
            picShootPicture.Name = "picShootPicture";
            picShootPicture.Size = new Size(113, 29);
            picShootPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            picShootPicture.TabIndex = 37;
            picShootPicture.TabStop = false;
            picShootPicture.Click += new EventHandler(btnShootPicture_Click);
            picShootPicture.MouseMove += new MouseEventHandler(picShootPicture_MouseMove);
            picShootPicture.MouseLeave += new EventHandler(picShootPicture_MouseLeave);
            picLocalPicture = new PictureBox();
            picLocalPicture.BackColor = Color.Transparent;
            picLocalPicture.Cursor = Cursors.Hand;
            picLocalPicture.Image = Resources.本地图片;
            picLocalPicture.Location = new Point(155, 53);
            picLocalPicture.Name = "picLocalPicture";
            picLocalPicture.Size = new Size(112, 29);
            picLocalPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            picLocalPicture.TabIndex = 37;
            picLocalPicture.TabStop = false;
            picLocalPicture.Click += new EventHandler(btnLocalPicture_Click);
            picLocalPicture.MouseMove += new MouseEventHandler(picLocalPicture_MouseMove);
            picLocalPicture.MouseLeave += new EventHandler(picLocalPicture_MouseLeave);
            WordTip = new PictureBox();
            WordTip.BackColor = Color.Transparent;
            WordTip.Image = Resources.上传头像文字;
            WordTip.Location = new Point(16, 11);
            WordTip.Name = "wordTip";
            WordTip.Size = new Size(114, 30);
            WordTip.SizeMode = PictureBoxSizeMode.AutoSize;
            WordTip.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(323, 191);
            this.Controls.Add(this.picClose);
            this.controlForm.BackColor = ColorTranslator.FromHtml("#fde1f0");
            this.controlForm.BackgroundImage = Resources.上传照片面板;
            this.controlForm.Controls.Add(this.picLocalPicture);
            this.controlForm.Controls.Add(this.picShootPicture);
            this.controlForm.Controls.Add(this.pnlImage);
            this.controlForm.Controls.Add(this.picOK);
            this.controlForm.Controls.Add(this.picReturn);
            this.controlForm.Controls.Add(this.label1);
            this.controlForm.Controls.Add(WordTip);
            this.controlForm.ShowIcon = false;
            this.controlForm.ShowInTaskbar = false;
            this.controlForm.FormBorderStyle = FormBorderStyle.None;
            this.controlForm.Size = new Size(290, 166);
            this.controlForm.StartPosition = FormStartPosition.Manual;
            // The same (+10, +20) offset is used in ControlFormMove and GetNewLocation; all three
            // must agree, or the panel drifts away from the background.
            this.controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 20);
            // Showing with this form as owner keeps controlForm above it.
            this.controlForm.Show(this);
            // WordTip was added last, which puts it at the back of the z-order. BringToFront lifts
            // it over pnlImage, which it overlaps: (16, 11) lies inside the panel's 2..133 square.
            WordTip.BringToFront();
            // SetBits takes over the new Bitmap and disposes it when done.
            SetBits(new Bitmap(Resources.面板));
            // 注册头窗体拖动事件
            this.MouseDown += new MouseEventHandler(Form2_MouseDown);
            this.MouseUp += new MouseEventHandler(Form2_MouseUp);
            this.MouseMove += new MouseEventHandler(Form2_MouseMove);
        }
        #endregion

        #region 调整窗体相关
        /// <summary>
        /// The x and y arguments are not used; the position always comes from this form's current
        /// Location.
        /// </summary>
        public void ControlFormMove(int x, int y)
        {
            if (this.controlForm != null)
                this.controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 20); ;
        }

        /// <summary>
        /// Disposes each control's image and then the control, and nulls the field so the null
        /// checks make a second call do nothing.
        /// </summary>
        private void DisposeControl()
        {
            if (picClose != null)
            {
                if (picClose.Image != null)
                    picClose.Image.Dispose();
                picClose.Dispose();
                picClose = null;
            }
            if (picLocalPicture != null)
            {
                if (picLocalPicture.Image != null)
                    picLocalPicture.Image.Dispose();
                picLocalPicture.Dispose();
                picLocalPicture = null;
            }
            if (picOK != null)
            {
                if (picOK.Image != null)
                    picOK.Image.Dispose();
                picOK.Dispose();
                picOK = null;
            }
            if (picReturn != null)
            {
                if (picReturn.Image != null)
                    picReturn.Image.Dispose();
                picReturn.Dispose();
                picReturn = null;
            }
            if (WordTip != null)
            {
                if (WordTip.Image != null)
                    WordTip.Image.Dispose();
                WordTip.Dispose();
                WordTip = null;
            }
            if (picShootPicture != null)
            {
                if (picShootPicture.Image != null)
                    picShootPicture.Image.Dispose();
                picShootPicture.Dispose();
                picShootPicture = null;
            }
            if (pbShowPicture != null)
            {
                if (pbShowPicture.Image != null)
                    pbShowPicture.Image.Dispose();
                pbShowPicture.Dispose();
                pbShowPicture = null;
            }
            if (label1 != null)
            {
                label1.Dispose();
                label1 = null;
            }
            if (pnlImage != null)
            {
                pnlImage.Dispose();
                pnlImage = null;
            }
            GC.Collect();
            GC.SuppressFinalize(this);
            GC.WaitForPendingFinalizers();
        }
        /// <summary>
        /// A null image is ignored. Passing the image already shown does not dispose it, since the
        /// guard compares references. Neither path nor picOK is changed here.
        /// </summary>
        public void SetImage(Image garphImg)
        {
            if (garphImg != null)
            {
                // The picture shown before, such as a chosen file, is released.
                if (showPicture != null && showPicture != garphImg)
                    showPicture.Dispose();
                pbShowPicture.Image = garphImg;
                showPicture = garphImg;
                WordTip.Visible = false;
            }
        }
        #region 鼠标处理()
        /// <summary>
        /// Runs on every mouse move over the button, so the hover image is swapped in again and
        /// again, and the current image is disposed before each swap. The other three hover
        /// handlers follow the same pattern.
        /// </summary>
        private void picOK_MouseMove(object sender, MouseEventArgs e)
        {
            this.picOK.Image.Dispose();
            this.picOK.Image = Resources.确定over;
            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picReturn_MouseMove(object sender, MouseEventArgs e)
        {
            this.picReturn.Image.Dispose();
            this.picReturn.Image = Resources.返回over;
            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picShootPicture_MouseMove(object sender, MouseEventArgs e)
        {
            this.picShootPicture.Image.Dispose();
            this.picShootPicture.Image = Resources.拍摄照片over;
            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        private void picLocalPicture_MouseMove(object sender, MouseEventArgs e)
        {
            this.picLocalPicture.Image.Dispose();
            this.picLocalPicture.Image = Resources.本地图片over;
            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion

        #region 鼠标离开
        /// <summary>
        /// Restores the normal image when the cursor leaves. Unlike the hover handlers, the leave
        /// handlers do not refresh lastManagerTime.
        /// </summary>
        private void picOK_MouseLeave(object sender, EventArgs e)
        {
            this.picOK.Image.Dispose();
            this.picOK.Image = Resources.确定;
        }

        private void picReturn_MouseLeave(object sender, EventArgs e)
        {
            this.picReturn.Image.Dispose();
            this.picReturn.Image = Resources.返回;
        }

        private void picShootPicture_MouseLeave(object sender, EventArgs e)
        {
            this.picShootPicture.Image.Dispose();
            this.picShootPicture.Image = Resources.拍摄照片;
        }

        private void picLocalPicture_MouseLeave(object sender, EventArgs e)
        {
            this.picLocalPicture.Image.Dispose();
            this.picLocalPicture.Image = Resources.本地图片;
        }
        #endregion
        #endregion

        #region 按钮操作
        //返回
        private void picReturn_Click(object sender, EventArgs e)
        {
            // A new AvatarForm is shown and then hidden straight away, so it is created before it
            // is moved to this form's position and made visible.
            if (avatarForm == null && Program.DicChildForm != null && Program.DicChildForm.ContainsKey("AvatarForm"))
                avatarForm = Program.DicChildForm["AvatarForm"] as AvatarForm;
            if (avatarForm == null || avatarForm.IsDisposed)
            {
                avatarForm = new AvatarForm();
                avatarForm.Show();
                avatarForm.Visible = false;
            }
            avatarForm.Location = this.Location;
            avatarForm.Visible = true;
            if (avatarForm.controlForm != null)
                avatarForm.controlForm.Visible = true;//添加了一个控制窗体;
            // Realigns AvatarForm's own control form with its new location.
            avatarForm.ControlFormMove(avatarForm.Location.X, avatarForm.Location.Y);
            //clear

            if (showPicture != null)
            {
                // The preview image is released before this form and controlForm are disposed,
                // since nothing holds it after this form goes away.
                showPicture.Dispose();
                showPicture = null;
            }
            if (tempBitmap != null)
            {
                tempBitmap.Dispose();
                tempBitmap = null;
            }
            this.controlForm.Dispose();
            this.controlForm.Close();
            this.controlForm = null;


            this.Dispose();
            this.Close();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The registry entry is disposed and removed, so the next LoadControl registers a
            // fresh instance.
            if (Program.DicChildForm != null && Program.DicChildForm.ContainsKey("SelectPictureForm"))
            {
                if (Program.DicChildForm["SelectPictureForm"] != null)
                {
                    Program.DicChildForm["SelectPictureForm"].Dispose();
                    Program.DicChildForm["SelectPictureForm"] = null;
                }
                Program.DicChildForm.Remove("SelectPictureForm");
            }

            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        //确定
        private void picOK_Click(object sender, EventArgs e)
        {
            // Both windows are hidden first and shown again only if the hand-over below fails.
            this.controlForm.Hide();//添加了一个控制窗体
            this.Hide();//隐藏

            GC.SuppressFinalize(this);
            GC.WaitForPendingFinalizers();
            GC.Collect();
            //进入第二步操作头像过程
            try
            {
                //更改判断方式,保持同一个窗体
                if (apf == null && Program.DicChildForm != null && Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
                    apf = Program.DicChildForm["AdjustmentPictureForm"] as AdjustmentPictureForm;
                if (apf == null || apf.IsDisposed)
                    apf = new AdjustmentPictureForm();

                if (apf.apfShowPicture != null)
                    apf.apfShowPicture.Dispose();
                // The adjustment form gets its own Bitmap copy, so disposing showPicture here
                // cannot affect it; if showPicture is null or already disposed, making the copy
                // throws and the catch runs.
                apf.apfShowPicture = new Bitmap(showPicture);

                // The path may be "" or an older file name when the picture came from SetImage or
                // is the placeholder.
                apf.apfPath = path;
                apf.Location = this.Location;
                apf.TopMost = true;
                Program.indexFormInfo.TopMost = true;
                apf.Show();
                apf.Initial();
            }
            catch (Exception ex)
            {
                Bll.Common.logManager.AddLog("[selectPictureForm.picOK_Click]", ex.Message);
                MessageBox.Show("照片不符合要求,请重新选择!");
                controlForm.Visible = true;//添加了一个控制窗体
                Visible = true;
            }
            //跳入超时处理中,最大限度简化PC客户端的开发!
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        //关闭窗体 
        private void picClose_Click(object sender, EventArgs e)
        {
            // isClose is set before Close so that the FormClosing handler skips its restore; this
            // method restores the main form itself right after.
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

        #region 
        //关闭用的
        public void CloseForm()
        {
            // Closes the dependent forms first, then releases the images, the controls and
            // controlForm, and finally this form.
            if (avatarForm != null && !avatarForm.IsDisposed)
            {
                // Cleared before the call: AvatarForm.CloseForm closes this form in turn.
                AvatarForm af = avatarForm;
                avatarForm = null;
                af.CloseForm();
                af.Close();
                af.Dispose();
            }
            if (tempBitmap != null)
            {
                tempBitmap.Dispose();
                tempBitmap = null;
            }
            if (apf != null && !apf.IsDisposed)
            {
                // apf is nulled after CloseFrom, so a repeated CloseForm skips it.
                apf.CloseFrom();
                apf = null;
            }
            if (showPicture != null)
            {
                showPicture.Dispose();
                showPicture = null;
            }
            DisposeControl();
            if (controlForm != null)
            {
                if (controlForm.Controls != null)
                {
                    // The controls were already disposed by DisposeControl; clearing detaches them
                    // before controlForm itself is disposed.
                    controlForm.Controls.Clear();
                }
                if (controlForm.BackgroundImage != null)
                {
                    controlForm.BackgroundImage.Dispose();
                    controlForm.BackgroundImage = null;
                }
                controlForm.Dispose();
                controlForm.Close();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            this.Dispose();
            GC.Collect();
        }

        private void SelectPictureForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close runs CloseForm, then clears the whole shared registry and sets it to
            // null; LoadControl creates a new one next time.
            CloseForm();
            if (Program.DicChildForm != null)
            {
                Program.DicChildFormClear();
                Program.DicChildForm = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // Closing by any route other than the close button restores the main form here, so the
            // restore happens once per close.
            if (Program.indexFormInfo != null && !isClose)
            {
                //跳入超时处理中,最大限度简化PC客户端的开发!
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
        }
        #endregion
        ///
        /// 透明窗体
        ///
        protected override CreateParams CreateParams
        {
            // WS_EX_LAYERED is what lets SetBits draw the window through UpdateLayeredWindow.
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= Win32.WS_EX_LAYERED;//窗体要求参数
                return cp;
            }
        }

        ///
        ///对窗体设置背景图片,此段从网上找的
        ///
        ///用指定的透明背景色作为背景图片
        public void SetBits(Bitmap bitmap)
        {
            // Before the handle exists nothing happens, and the caller's bitmap is not disposed on
            // this path.
            if (!haveHandle) return;

            // Only a canonical format with an alpha channel is accepted, since the blend below
            // uses per-pixel alpha.
            if (!Image.IsCanonicalPixelFormat(bitmap.PixelFormat) || !Image.IsAlphaPixelFormat(bitmap.PixelFormat))
                throw new ApplicationException("图片必须是32位带Alhpa通道的图片。");

            IntPtr oldBits = IntPtr.Zero;
            IntPtr screenDC = Win32.GetDC(IntPtr.Zero);
            IntPtr hBitmap = IntPtr.Zero;
            IntPtr memDc = Win32.CreateCompatibleDC(screenDC);

            try
            {
                Win32.Point topLoc = new Win32.Point(this.Left, this.Top);
                Win32.Size bitMapSize = new Win32.Size(bitmap.Width, bitmap.Height);
                Win32.BLENDFUNCTION blendFunc = new Win32.BLENDFUNCTION();
                Win32.Point srcLoc = new Win32.Point(0, 0);

                // The HBITMAP must be selected into the memory DC before UpdateLayeredWindow can
                // read from it.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);

                blendFunc.BlendOp = Win32.AC_SRC_OVER;//只能使用AC_SRC_OVER
                // 255 adds no extra fading, so each pixel's own alpha alone decides its
                // transparency.
                blendFunc.SourceConstantAlpha = 255;  //透明度，255为不透明
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;//AC_SRC_ALPHA只能用于32位真彩图片。
                blendFunc.BlendFlags = 0;
                // Places the window at the form's current Left/Top with the bitmap's width and
                // height, taking the pixels from (0, 0) of the memory DC.
                Win32.UpdateLayeredWindow(this.Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);//ULW_ALPHA只能用于32位真彩图片。
            }
            finally
            {
                if (hBitmap != IntPtr.Zero)
                {
                    // The old object is selected back before the bitmap is deleted, because a GDI
                    // bitmap still selected into a DC should not be deleted.
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                // The bitmap passed in is disposed here, so callers must not use it after the
                // call.
                bitmap.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
            base.OnHandleCreated(e);
            // haveHandle is set after base.OnHandleCreated, once the native window exists.
            haveHandle = true;
        }

        private void SetStyles()
        {
            this.SetStyle(ControlStyles.UserPaint |
                        ControlStyles.ResizeRedraw |
                        ControlStyles.SupportsTransparentBackColor |
                        ControlStyles.AllPaintingInWmPaint |
                        ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();
        }

        #region 窗体拖动
        // 鼠标点下
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-button presses do not start a drag. For example, the cursor at (500, 300) over
            // a form at (400, 250) gives offsets (100, 50).
            if (e.Button == MouseButtons.Right) return;
            mouseDown = true;
            leftOffset = Cursor.Position.X - this.Left;
            topOffset = Cursor.Position.Y - this.Top;
        }
        // 鼠标弹起
        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
        //计算窗口位置
        private void GetNewLocation()
        {
            // Clamps the dragged position to the primary screen only. For X, the code picks the
            // nearer side and applies that side's limit. For example, with a 1920x1080 screen and
            // a 323 px wide window, the right limit is 1920 + 10 - 323 = 1607, so formX 1700
            // becomes 1607. The left limit is -10, so formX -50 becomes -10. Y works the same way,
            // with top limit -10 and bottom limit 1080 minus the height.
            int textBoxToForm_left = textBoxToFormLeft;
            int xiaoRenTouToForm_top = xiaoRenTouToFormTop;
            int openBoxToForm_right = openBoxToFormRight;
            Screen screen = Screen.PrimaryScreen;
            Point tempPoint = new Point(0, 0);
            int formX = Cursor.Position.X - leftOffset;
            int formY = Cursor.Position.Y - topOffset;
            int leftOffsetToFormX = screen.Bounds.Left - textBoxToForm_left;
            int topOffsetToFormY = screen.Bounds.Top - xiaoRenTouToForm_top;
            int rightOffsetToFormX = screen.Bounds.Right + openBoxToForm_right - this.Width;
            int bottomOffsetToFormY = screen.Bounds.Bottom - this.Height;
            if (rightOffsetToFormX - formX < formX - leftOffsetToFormX)
                tempPoint.X = formX < rightOffsetToFormX ? formX : rightOffsetToFormX;
            else
                tempPoint.X = formX > leftOffsetToFormX ? formX : leftOffsetToFormX;
            if (bottomOffsetToFormY - formY < formY - topOffsetToFormY)
                tempPoint.Y = formY < bottomOffsetToFormY ? formY : bottomOffsetToFormY;
            else
                tempPoint.Y = formY > topOffsetToFormY ? formY : topOffsetToFormY;
            this.Location = tempPoint;
            // controlForm follows at the same (+10, +20) offset so the two windows move as one.
            this.controlForm.Location = new Point(this.Location.X + 10, this.Location.Y + 20); ;
        }
        //鼠标移动
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            // The window moves only while a drag started by Form2_MouseDown is under way.
            if (mouseDown)
            {
                GetNewLocation();
            }
        }
        #endregion
    }
}
