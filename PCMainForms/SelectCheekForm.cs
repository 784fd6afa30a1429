/*
 * Shows a face-shape picker as three stacked windows: this borderless layered panel, drawn from a
 * per-pixel-alpha image by SetBits; an owned plain form, controlForm, that carries the photo,
 * paging, OK and Return controls; and a TransKuangForm overlay above the photo area that shows the
 * chosen outline. On load a background thread reads the face-shape count and then, through Invoke,
 * the first page of thumbnails into named slots, while a 100 ms timer waits for that data before
 * setting the pager label and hiding unused slots. Clicking a thumbnail records its id and outline
 * path in Bll.CheekPagerManager, which the paging buttons also drive, and the arrow buttons nudge
 * the photo inside computed limits. OK crops the photo into resultBitmap and, when
 * Program.isNetwork is set, starts a thread that encodes it as base64 into a request XML and
 * resolves Program.combPath. Dragging the panel moves all three windows together, and the close
 * and return buttons dispose them and update Program.DicChildForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Xml;

namespace PCMainForms
{
    /// <summary>
    /// This form owns controlForm and transKuangForm for its lifetime. Both are placed from this
    /// form's Location (controlForm at +9 across and +19 or +20 down, the frame a further +7, +13
    /// from controlForm), so any code that moves this form must move them by the same offsets.
    /// </summary>
    public class SelectCheekForm : System.Windows.Forms.Form 
    {
        private System.Windows.Forms.PictureBox picClose;
        /// <summary>
        /// Photo that picPhoto shows when the form loads, if set before Load runs. picOK_Click
        /// replaces it with the cropped imgWidth by imgHeight result, which CreateAvatar then
        /// encodes; picReturn_Click disposes it.
        /// </summary>
        public Bitmap resultBitmap;
         
        #region 合成头像

        /// <summary>
        /// Passed to GetCombPath and handed to FlashForm in CombinationSuccess; GetCombPath treats
        /// a null or empty value as a failure and sets Program.combPath to "0000".
        /// </summary>
        string headID = "";
        /// <summary>
        /// Base64 text of resultBitmap saved as PNG, written by CreateAvatar and read by
        /// GetAdjustmentRequestXML, which needs it non-null because it reads its Length.
        /// </summary>
        string imageBase64;
        /// <summary>
        /// Used from the load thread by LoadCheekCount and from the UI thread by LoadCheekList.
        /// </summary>
        Bll.PalettePlayService palettePlayService = new Bll.PalettePlayService();

        #endregion

        #region controlForm

        /// <summary>
        /// Pixels the photo moves per arrow click. The PictureMove methods clamp every step to the
        /// boundaries, so a larger value still cannot carry the photo past them.
        /// </summary>
        private int moveIncrement = 1;
        /// <summary>
        /// Crop origin that picOK_Click offsets by picPhoto's location; set once in Load, with
        /// tansY always 0.
        /// </summary>
        private int tansX;
        private int tansY;
        /// <summary>
        /// Size of resultBitmap, read from Bll.SystemAttribute in Load and used both for the new
        /// bitmap and for the crop rectangle.
        /// </summary>
        private int imgWidth;
        private int imgHeight;
        /// <summary>
        /// Number of sequenceId nodes on the current page. It stays 0 until LoadCheekList first
        /// succeeds, which keeps timer_Tick waiting, and afterwards marks where hidden trailing
        /// slots begin.
        /// </summary>
        private int cnt;
        /// <summary>
        /// Taken from Program.DicChildForm in LoadControl; when no such entry exists it stays null
        /// and the Return button is disabled.
        /// </summary>
        private AdjustmentPictureForm adjustmentPictureForm;
        /// <summary>
        /// Window holding all photo, paging and confirm controls, created in LoadControl and shown
        /// as an owned window of this form.
        /// </summary>
        public Form controlForm;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.PictureBox picPhoto;
        private System.Windows.Forms.Panel pnlCheek;
        private System.Windows.Forms.PictureBox picReturn;
        private System.Windows.Forms.PictureBox picOK;
        private System.Windows.Forms.PictureBox picLeft;
        private System.Windows.Forms.PictureBox picRight;
        private System.Windows.Forms.PictureBox picUp;
        private System.Windows.Forms.PictureBox picDown;
        private System.Windows.Forms.PictureBox picTurnLeft;
        private System.Windows.Forms.PictureBox picTurnRight;
        private System.Windows.Forms.Label lblPager;
        private System.Windows.Forms.Label lblMess;
        private System.Windows.Forms.Panel pnlPhotoBG;
        /// <summary>
        /// Overlay window above the photo that displays the selected outline; picReturn_Click
        /// closes it and Initial recreates it if it is null.
        /// </summary>
        private TransKuangForm transKuangForm;
        /// <summary>
        /// Polls every 100 ms until the first page has loaded, then stops itself.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// pnlLeft's size, read in Load to compute the four movement limits.
        /// </summary>
        private int parentWidht;
        private int parentHeight;
        //头的上线
        private int topBoundary;
        //左线
        private int leftBoundary;
        //右线
        private int rightBoundary;
        //脚部下线 
        private int bottomBoundary;

        #endregion

        #region 控件的移动-adjustment

        /// <summary>
        /// Origin of the movement area; both are 0, so the limits are measured from pnlLeft's
        /// top-left corner.
        /// </summary>
        private int parentTop = 0;
        private int parentLeft = 0;
        
        #endregion

        #region 设置窗体样式

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Set in OnHandleCreated; SetBits returns without drawing until then, because
        /// UpdateLayeredWindow needs the window handle.
        /// </summary>
        private bool haveHandle = false;

        #endregion

        #region 自由移动窗体

        private Point oldPoint = new Point(0, 0);
        /// <summary>
        /// True between a non-right button press and its release on this form; Form2_MouseMove only
        /// moves the windows while it is set.
        /// </summary>
        private bool mouseDown = false;

        // How close to get to the screen boundaries when dragging
        private int textBoxToFormLeft = 10;
        /// <summary>
        /// Pixels GetNewLocation lets the form go past the left, top and right edges of the primary
        /// screen respectively; the bottom edge has no such allowance.
        /// </summary>
        private int xiaoRenTouToFormTop = 10;
        private int openBoxToFormRight = 10;
        #endregion
        
        /// <summary>
        /// Disposes only the designer container; controlForm, transKuangForm and resultBitmap are
        /// released by the button handlers, not here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds only this panel's close button and the form settings; every other control is
        /// created in LoadControl and placed on controlForm. The SizeAll cursor matches the drag
        /// handlers attached in LoadControl.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectCheekForm));
            this.picClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.SuspendLayout();
            //picClose
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.Image = global::PCMainForms.Properties.Resources.close;
            this.picClose.Location = new System.Drawing.Point(305, 6);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(15, 15);
            this.picClose.TabIndex = 0;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            //SelectCheekForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(327, 197);
            this.Controls.Add(this.picClose);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SelectCheekForm";
            this.Text = "SelectCheekForm";
            this.Load += new System.EventHandler(this.SelectCheekForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A manual start position keeps the Location the caller sets before Show, which
        /// LoadControl then uses to place controlForm and the frame.
        /// </summary>
        public SelectCheekForm()
        {
            InitializeComponent();
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        }
        /// <summary>
        /// Order matters: LoadControl creates pnlCheek, picPhoto and the child windows;
        /// DisplayPictureBox then adds the pic_N slots to pnlCheek; only after that may the load
        /// thread fill those slots by name. The boundaries read the sizes of picPhoto and pnlLeft,
        /// so they also depend on LoadControl running first.
        /// </summary>
        private void SelectCheekForm_Load(object sender, EventArgs e)
        {
            LoadControl();
            //显示脸型
            DisplayPictureBox();
            //加载脸型
            System.Threading.Thread thread;
            thread = new System.Threading.Thread(LoadCheek);
            thread.Name = "loadCheek_thread";
            thread.Start();
            imgWidth = Convert.ToInt32(Bll.SystemAttribute.imgWidth);
            imgHeight = Convert.ToInt32(Bll.SystemAttribute.imgHeight);

            // Left edge of a square as tall as the frame, centred horizontally in it. If the frame
            // keeps the 93 by 85 size set in LoadControl, integer division gives 93 / 2 - 85 / 2 =
            // 46 - 42 = 4.
            tansX = (transKuangForm.Width / 2) - (transKuangForm.Height / 2);
            tansY = 0;
            // The four limits keep about a third of the photo within an area the size of pnlLeft:
            // the photo may move up or left by two thirds of its size, and its near edge may come
            // within a third of its size of the right or bottom. With pnlLeft at 107 by 128 and
            // picPhoto at 93 by 85, top is -56, left is -62, right is 107 - 31 = 76 and bottom is
            // 128 - 28 = 100.
            parentWidht = this.pnlLeft.Width;
            parentHeight = this.pnlLeft.Height;
            //头的上线
            topBoundary = parentTop - (int)(2.0 / 3 * this.picPhoto.Height);
            //左线
            leftBoundary = parentLeft - (int)(2.0 / 3 * this.picPhoto.Width);
            //右线
            rightBoundary = parentLeft + parentWidht - (int)(1.0 / 3 * this.picPhoto.Width);
            //脚部下线 
            bottomBoundary = parentTop + parentHeight - (int)(1.0 / 3 * this.picPhoto.Height);
            // The load thread fills the slots but never sets the pager label or the arrows, so
            // this timer does that once the data is in.
            timer = new Timer();
            timer.Interval = 100;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }
        /// <summary>
        /// Acts only once LoadCheekCount has set a positive PageCount, LoadCheekList has set a
        /// positive cnt, and the current thread's name differs from the one in the condition; until
        /// then it ticks again every 100 ms. If the total is 0, PageCount is 0 and this handler
        /// never sets the label.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            //加载脸型
            if (Bll.CheekPagerManager.PageCount > 0 && cnt > 0 && System.Threading.Thread.CurrentThread.Name != "loadAvatar_thread")
            {
                this.lblPager.Text = (Bll.CheekPagerManager.PageIdx + 1).ToString() + "/" + Bll.CheekPagerManager.PageCount;
                // Sets the arrows for the first page; for example, a PageCount of 1 disables both.
                PageButtonControl();
                // Slots past the number returned for this page are hidden. With 15 per page and 7
                // faces, pic_7 to pic_14 go invisible.
                for (int i = 0; i < Bll.CheekPagerManager.PageSize - cnt; i++)
                    DisplayAvatar("", "", cnt + i);
                timer.Stop();
            }
        }
        /// <summary>
        /// Slots without a Tag, whether never filled or hidden, are ignored. An id missing from
        /// CheekList leaves the previous SelectCheekPath in place, so the highlight moves while the
        /// outline is fetched from the earlier path.
        /// </summary>
        private void picCheekItem_Click(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null)
            {
                string id = Convert.ToString(pic.Tag);
                if (string.IsNullOrEmpty(id)) return;
                if (Bll.CheekPagerManager.CheekList != null && Bll.CheekPagerManager.CheekList.Count > 0 && Bll.CheekPagerManager.CheekList.ContainsKey(id))
                {
                    Bll.CheekPagerManager.SelectCheekPath = Bll.CheekPagerManager.CheekList[id];
                    Bll.CheekPagerManager.SelectCheekID = id;
                }
                PicMouseClick(id);
                // The chosen outline replaces the transparent layer on the frame over the photo;
                // an outline that cannot be fetched leaves the frame as it is.
                Image outline = Bll.CombinationBll.GetImageByWebPath(Bll.CheekPagerManager.SelectCheekPath);
                if (outline != null)
                {
                    // The overlay gets its own copy, which leaves outline free to be disposed on
                    // the next line.
                    transKuangForm.SetBits(new Bitmap(outline));
                    outline.Dispose();
                }
                //手动动作记时
                if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Ends the whole selection flow: it updates indexFormInfo, disposes the earlier
        /// AdjustmentPictureForm together with its control form, closes this form's controlForm
        /// (transKuangForm, owned by it, closes with it) and this form, then clears and drops
        /// Program.DicChildForm so no child form stays registered.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
            //加载上一页
            if (adjustmentPictureForm != null)
            {
                if (adjustmentPictureForm.controlForm != null)
                {
                    adjustmentPictureForm.controlForm.Dispose();
                    adjustmentPictureForm.controlForm.Close();
                    adjustmentPictureForm.controlForm = null;
                }
                adjustmentPictureForm.Dispose();
                adjustmentPictureForm.Close();
                adjustmentPictureForm = null;
            }
            if (controlForm != null)
            {
                controlForm.Close();
                controlForm.Dispose();
                controlForm = null;
            }

            this.Close();
            this.Dispose();
            if (Program.DicChildForm != null)
            {
                Program.DicChildFormClear();
                Program.DicChildForm = null;
            }
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Goes back to the AdjustmentPictureForm step. This form's windows and resultBitmap are
        /// disposed and its DicChildForm entry is removed; the earlier form and its control form
        /// are then shown again and re-initialised. Return is only enabled when LoadControl found
        /// an "AdjustmentPictureForm" entry.
        /// </summary>
        private void picReturn_Click(object sender, EventArgs e)
        {
            if (transKuangForm != null)
            {
                transKuangForm.Close();
                transKuangForm.Dispose();
                transKuangForm = null;
            }
            if (resultBitmap != null)
            {
                resultBitmap.Dispose();
                resultBitmap = null;
            }

            controlForm.Close();
            controlForm.Dispose();
            controlForm = null;

            this.Close();
            this.Dispose();
            if (Program.DicChildForm.ContainsKey("SelectCheekForm")) Program.DicChildForm.Remove("SelectCheekForm");

            if (adjustmentPictureForm != null)
            {
                if (adjustmentPictureForm.controlForm != null) adjustmentPictureForm.controlForm.Visible = true;
                adjustmentPictureForm.Visible = true;
                adjustmentPictureForm.Initial();
            }
        }
        /// <summary>
        /// OK, Return and Close are disabled before the crop and stay disabled while the request
        /// runs; Initial is what enables them again.
        /// </summary>
        private void picOK_Click(object sender, EventArgs e)
        {
            picOK.Enabled = false;
            picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定no;

            picReturn.Enabled = false;
            picReturn.Image.Dispose();
            picReturn.Image = global::PCMainForms.Properties.Resources.返回no;

            picClose.Enabled = false;
            if (picPhoto == null) return;
            Program.combPath = "";

            Image img = picPhoto.Image;
            // Origin of the source rectangle in the photo bitmap: where the tansX, tansY point
            // falls relative to picPhoto's location in its parent. With the photo at (7, 6), tansX
            // 4 and tansY 0, this gives (-3, -6). These control coordinates are used directly as
            // bitmap pixel offsets.
            int left = tansX - picPhoto.Location.X;
            int top = tansY - picPhoto.Location.Y;
            // Copy of the photo that serves as the crop source and is what picPhoto shows
            // afterwards.
            Bitmap bitmap1 = new Bitmap(img);
            if (resultBitmap != null)
            {
                resultBitmap.Dispose();
                resultBitmap = null;
            }
            // new Bitmap(width, height) uses 32-bit ARGB, so any area the crop does not cover
            // stays transparent.
            resultBitmap = new Bitmap(imgWidth, imgHeight);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(resultBitmap);
            try
            {
                Rectangle rect1 = new Rectangle(0, 0, imgWidth, imgHeight);
                Rectangle rect = new Rectangle(left, top, imgWidth, imgHeight);
                // Source and destination rectangles have the same size, so the block at (left,
                // top) is copied to the top-left of resultBitmap at 1:1 scale.
                graphics.DrawImage(bitmap1, rect1, rect, System.Drawing.GraphicsUnit.Pixel);
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }
            // The photo box keeps showing the copy, as the original is disposed.
            picPhoto.Image = bitmap1;
            img.Dispose();
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(2, false);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }

            try
            {
                // Without a network the handler returns after ErrorCach(5), with resultBitmap
                // already replaced and OK, Return and Close still disabled.
                if (Program.isNetwork == false)
                {
                    Program.ErrorCach(5);
                    return;
                }

                // CreateAvatar runs off the UI thread. It reads resultBitmap and writes
                // imageBase64 and Program.combPath, so it relies on resultBitmap not being
                // replaced while it runs.
                System.Threading.Thread thread;
                thread = new System.Threading.Thread(CreateAvatar);
                thread.Name = "createAvatar_thread";
                thread.Start();
            }
            catch (Exception ex)
            {
                PCMainForms.StatisticsData.CrashData("生成光秃头像[函数:btnConfirm2_Click_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                Program.ErrorCach(3);
            }
        }
        /// <summary>
        /// Steps back one page. The left arrow is disabled at page 0, so this button does not take
        /// PageIdx below 0. The list is fetched synchronously on the UI thread, and the cnt from
        /// that fetch decides how many trailing slots are hidden. If the fetch does not return code
        /// "1010", cnt and the slots keep the previous page while the label shows the new page
        /// number.
        /// </summary>
        private void picTop_Click(object sender, EventArgs e)
        {
            Bll.CheekPagerManager.PageIdx = Bll.CheekPagerManager.PageIdx - 1;
            PageButtonControl();
            LoadCheekList();
            this.lblPager.Text = (Bll.CheekPagerManager.PageIdx + 1).ToString() + "/" + Bll.CheekPagerManager.PageCount;
            for (int i = 0; i < Bll.CheekPagerManager.PageSize - cnt; i++)
                DisplayAvatar("", "", cnt + i);
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Forward counterpart of picTop_Click; the right arrow is disabled on the last page. With
        /// PageCount 2 and PageIdx 0, PageIdx becomes 1, PageButtonControl disables the right arrow
        /// and enables the left one, and the label reads 2/2.
        /// </summary>
        private void picNext_Click(object sender, EventArgs e)
        {
            Bll.CheekPagerManager.PageIdx = Bll.CheekPagerManager.PageIdx + 1;
            PageButtonControl();
            LoadCheekList();
            this.lblPager.Text = (Bll.CheekPagerManager.PageIdx + 1).ToString() + "/" + Bll.CheekPagerManager.PageCount;
            for (int i = 0; i < Bll.CheekPagerManager.PageSize - cnt; i++)
                DisplayAvatar("", "", cnt + i);
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Each arrow click moves the photo one step and records the time of the manual action in
        /// indexFormInfo; the other three direction handlers follow the same pattern.
        /// </summary>
        private void picUp_Click(object sender, EventArgs e)
        {
            PictureMoveUp();
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picDown_Click(object sender, EventArgs e)
        {
            PictureMoveDown();
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picTurnRight_Click(object sender, EventArgs e)
        {
            PictureMoveRight();
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picTurnLeft_Click(object sender, EventArgs e)
        {
            PictureMoveLeft();
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Hover images are swapped on every MouseMove, not once on entry, and the previous image
        /// is disposed each time because every Resources read yields a new image. A disabled
        /// PictureBox gets no mouse events, so the greyed image set by PageButtonControl is not
        /// overwritten here.
        /// </summary>
        private void picRight_MouseMove(object sender, MouseEventArgs e)
        {
            picRight.Image.Dispose();
            picRight.Image = global::PCMainForms.Properties.Resources.向右翻页over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picLeft_MouseMove(object sender, MouseEventArgs e)
        {
            picLeft.Image.Dispose();
            picLeft.Image = global::PCMainForms.Properties.Resources.向左翻页over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picOK_MouseMove(object sender, MouseEventArgs e)
        {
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
        private void picTurnRight_MouseMove(object sender, MouseEventArgs e)
        {
            picTurnRight.Image.Dispose();
            picTurnRight.Image = global::PCMainForms.Properties.Resources.向右over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picTurnLeft_MouseMove(object sender, MouseEventArgs e)
        {
            picTurnLeft.Image.Dispose();
            picTurnLeft.Image = global::PCMainForms.Properties.Resources.向左over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picUp_MouseMove(object sender, MouseEventArgs e)
        {
            picUp.Image.Dispose();
            picUp.Image = global::PCMainForms.Properties.Resources.向上over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        private void picDown_MouseMove(object sender, MouseEventArgs e)
        {
            picDown.Image.Dispose();
            picDown.Image = global::PCMainForms.Properties.Resources.向下over;
            if (Program.indexFormInfo != null) Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        /// <summary>
        /// Hover frame for the thumbnail slots. It replaces whatever background the slot has,
        /// including the 脸型框over frame that PicMouseClick sets on the selected slot.
        /// </summary>
        private void pic_MouseMove(object sender, MouseEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic == null)
            {
                return;
            }
            if (pic.BackgroundImage != null) pic.BackgroundImage.Dispose();
            pic.BackgroundImage = global::PCMainForms.Properties.Resources.选择脸型over;
        }
        /// <summary>
        /// Skipped while the arrow is disabled, so the greyed image PageButtonControl set stays in
        /// place; the left and turn arrows use the same check.
        /// </summary>
        private void picRight_MouseLeave(object sender, EventArgs e)
        {
            if (picRight.Enabled)
            {
                picRight.Image.Dispose();
                picRight.Image = global::PCMainForms.Properties.Resources.向右翻页;
            }
        }
        private void picLeft_MouseLeave(object sender, EventArgs e)
        {
            if (picLeft.Enabled) 
            {
                picLeft.Image.Dispose();
                picLeft.Image = global::PCMainForms.Properties.Resources.向左翻页;
            }
        }
        private void picOK_MouseLeave(object sender, EventArgs e)
        {
            picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定;
        }
        private void picReturn_MouseLeave(object sender, EventArgs e)
        {
            picReturn.Image.Dispose();
            picReturn.Image = global::PCMainForms.Properties.Resources.返回;
        }
        private void picTurnRight_MouseLeave(object sender, EventArgs e)
        {
            if (picTurnRight.Enabled) 
            {
                picTurnRight.Image.Dispose();
                picTurnRight.Image = global::PCMainForms.Properties.Resources.向右;
            }
        }
        private void picTurnLeft_MouseLeave(object sender, EventArgs e)
        {
            if (picTurnLeft.Enabled) 
            {
                picTurnLeft.Image.Dispose();
                picTurnLeft.Image = global::PCMainForms.Properties.Resources.向左;
            }
        }
        private void picUp_MouseLeave(object sender, EventArgs e)
        {
            picUp.Image.Dispose();
            picUp.Image = global::PCMainForms.Properties.Resources.向上;
        }
        private void picDown_MouseLeave(object sender, EventArgs e)
        {
            picDown.Image.Dispose();
            picDown.Image = global::PCMainForms.Properties.Resources.向下;
        }
        /// <summary>
        /// Resets any slot to the 全透明 background, so once the pointer leaves the selected slot its
        /// 脸型框over frame is no longer shown.
        /// </summary>
        private void pic_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic == null)
            {
                return;
            }
            if (pic.BackgroundImage != null) pic.BackgroundImage.Dispose();
            pic.BackgroundImage = global::PCMainForms.Properties.Resources.全透明;
        }

        #region 自定义方法
        /// <summary>
        /// 操作picPhoto位置 趋势右
        /// </summary>
        private void PictureMoveRight()
        {
            // Clamps the step to rightBoundary: with Left at 75, the boundary at 76 and a step of
            // 1, Left becomes 76, and every later click returns early.
            if (this.picPhoto.Left >= rightBoundary) { return; }
            this.picPhoto.Left = this.picPhoto.Left + moveIncrement <= rightBoundary ? this.picPhoto.Left + moveIncrement : rightBoundary;
        }
        /// <summary>
        /// 操作picPhoto位置 趋势左
        /// </summary>
        private void PictureMoveLeft()
        {
            // Same clamp toward leftBoundary, which is -62 for the default sizes.
            if (this.picPhoto.Left <= leftBoundary) { return; }
            this.picPhoto.Left = this.picPhoto.Left - moveIncrement >= leftBoundary ? this.picPhoto.Left - moveIncrement : leftBoundary;
        }
        /// <summary>
        /// 操作picPhoto位置 趋势下
        /// </summary>
        private void PictureMoveDown()
        {
            // Same clamp toward bottomBoundary, which is 100 for the default sizes.
            if (this.picPhoto.Top >= bottomBoundary) { return; }
            this.picPhoto.Top = this.picPhoto.Top + moveIncrement <= bottomBoundary ? this.picPhoto.Top + moveIncrement : bottomBoundary;
        }
        /// <summary>
        /// 操作picPhoto位置 趋势上
        /// </summary>
        private void PictureMoveUp()
        {
            // Same clamp toward topBoundary, which is -56 for the default sizes.
            if (this.picPhoto.Top <= topBoundary) { return; }
            this.picPhoto.Top = this.picPhoto.Top - moveIncrement >= topBoundary ? this.picPhoto.Top - moveIncrement : topBoundary;
        }
        #endregion

        #region 组合头像
        /// <summary>
        /// 光图头像
        /// </summary>
        private void CreateAvatar()
        {
            // Runs on createAvatar_thread. img is the same object as resultBitmap, so disposing it
            // here disposes resultBitmap too. PNG keeps the alpha channel in the encoded text.
            Image img = resultBitmap;
            MemoryStream memoryStream = new MemoryStream();
            img.Save(memoryStream, ImageFormat.Png);
            imageBase64 = Convert.ToBase64String(memoryStream.ToArray());
            img.Dispose(); img = null;
            memoryStream.Dispose(); memoryStream = null;

            // Built only after imageBase64 is set, because GetAdjustmentRequestXML reads its
            // length.
            string requestXml = GetAdjustmentRequestXML();
            try
            {
            }
            catch (Exception ex)
            {
                PCMainForms.StatisticsData.CrashData("读取光秃头像ID[函数:CreateAvatar_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                Program.ErrorCach(3);
                return;
            }

            GetCombPath(headID);
        }
        /// <summary>
        /// 调整脸型
        /// </summary>
        /// <returns></returns>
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

            requestXml = string.Format(requestXml, "2.0", Bll.CombinationParameter.UserId, Bll.CombinationParameter.Gender,
                Bll.CombinationParameter.Age, Bll.CombinationParameter.Gender.ToLower() == "male" ? "Clip_Face_1100410" : "Clip_Face_2100410", 100, 0, 0, imageBase64.Length, imageBase64);
            return requestXml;
            
        }
        /// <summary>
        /// Program.combPath serves as both the result and the loop condition, and the loop repeats
        /// while it is empty. A reply whose imagePath is "wait!" or empty resets it to "" after a
        /// 100 ms pause; a reply with code "0000" throws. Every exception ends with "0000", which
        /// is also the result for a null or empty headId.
        /// </summary>
        private void GetCombPath(string headId)
        {
            try
            {
                if (string.IsNullOrEmpty(headId))
                {
                    Program.combPath = "0000";
                    return;
                }
                while (string.IsNullOrEmpty(Program.combPath))
                {
                    XmlNode xmlNode = null;
                    if (xmlNode != null && xmlNode.SelectSingleNode("code") != null)
                    {
                        string code = xmlNode.SelectSingleNode("code").InnerText;
                        Program.combPath = xmlNode.SelectSingleNode("imagePath").InnerText;
                        if (Program.combPath == "wait!" || string.IsNullOrEmpty(Program.combPath))
                        {
                            System.Threading.Thread.Sleep(100);
                            Program.combPath = "";
                            continue;
                        }
                        else if (code == "0000")
                        {
                            throw new Exception("请求超时(" + xmlNode.InnerText + ")");
                        }
                    }
                }
            }
            catch (Exception ex)
            
            {
                Program.combPath = "0000";
                PCMainForms.StatisticsData.CrashData("读取光秃头像路径[函数:CreateAvatar_AdjustmentPictureForm]:", ex.Message);
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region 组件
        /// <summary>
        /// 加载控件
        /// </summary>
        private void LoadControl()
        {
            // The interactive controls go on controlForm, a separate owned window, rather than on
            // this layered form; only picClose is placed on this form.
            controlForm = new Form();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.picPhoto = new System.Windows.Forms.PictureBox();
            this.pnlCheek = new System.Windows.Forms.Panel();
            this.picUp = new System.Windows.Forms.PictureBox();
            this.picDown = new System.Windows.Forms.PictureBox();
            this.picTurnLeft = new System.Windows.Forms.PictureBox();
            this.picTurnRight = new System.Windows.Forms.PictureBox();
            this.picRight = new System.Windows.Forms.PictureBox();
            this.picLeft = new System.Windows.Forms.PictureBox();
            this.picReturn = new System.Windows.Forms.PictureBox();
            this.picOK = new System.Windows.Forms.PictureBox();
            this.lblMess = new System.Windows.Forms.Label();
            this.lblPager = new System.Windows.Forms.Label();
            this.pnlPhotoBG = new System.Windows.Forms.Panel();
            //lblPager
            this.lblPager.BackColor = System.Drawing.Color.Transparent;
            this.lblPager.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular);
            this.lblPager.Location = new System.Drawing.Point(11, 107);
            this.lblPager.Name = "a";
            this.lblPager.Text = "1/2";
            this.lblPager.Visible = true;
            this.lblPager.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(164)))), ((int)(((byte)(164)))));
            //lblMess
            this.lblMess.BackColor = System.Drawing.Color.Transparent;
            this.lblMess.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular);
            this.lblMess.Location = new System.Drawing.Point(117, -9);
            this.lblMess.Name = "lblMess";
            this.lblMess.Text = "选择一个脸型吧";
            this.lblMess.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(152)))), ((int)(((byte)(156)))));
            this.lblMess.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            //picPhoto
            this.picPhoto.BackColor = System.Drawing.Color.Transparent;
            this.picPhoto.Location = new System.Drawing.Point(7, 6);
            this.picPhoto.Name = "picPhoto";
            this.picPhoto.Size = new System.Drawing.Size(93,85);
            // Zoom scales the displayed image to the box, while picOK_Click reads pixel offsets
            // from the bitmap itself, not from the scaled view.
            this.picPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPhoto.TabIndex = 1;
            this.picPhoto.TabStop = false;
            //pnlLeft
            this.pnlLeft.BackColor = System.Drawing.Color.Transparent;
            this.pnlLeft.BackgroundImage = global::PCMainForms.Properties.Resources.pnlLeft;
            this.pnlLeft.Location = new System.Drawing.Point(0, 8);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(107, 128);
            this.pnlLeft.TabIndex = 1;
            this.pnlLeft.Controls.Add(this.pnlPhotoBG);
            this.pnlLeft.Controls.Add(this.picPhoto);
            this.pnlLeft.Controls.Add(this.picUp);
            this.pnlLeft.Controls.Add(this.picDown);
            this.pnlLeft.Controls.Add(this.picTurnRight);
            this.pnlLeft.Controls.Add(this.picTurnLeft);
            //pnlPhotoBG
            this.pnlPhotoBG.BackColor = System.Drawing.Color.Transparent;
            // A control has only one parent, so this Add moves picPhoto out of pnlLeft, where it
            // was added just above; picPhoto ends up inside pnlPhotoBG, and its Location is
            // relative to that panel.
            this.pnlPhotoBG.Controls.Add(this.picPhoto);
            this.pnlPhotoBG.Location = new System.Drawing.Point(1, 6);
            this.pnlPhotoBG.Name = "pnlPhotoBG";
            this.pnlPhotoBG.Size = new System.Drawing.Size(91, 85);
            this.pnlPhotoBG.TabIndex = 0;
            //pnlCheek
            this.pnlCheek.BackgroundImage = global::PCMainForms.Properties.Resources.选项卡;
            // Holds the pager label and arrows; DisplayPictureBox adds the thumbnail slots to the
            // same panel.
            this.pnlCheek.Controls.Add(this.lblPager);
            this.pnlCheek.Controls.Add(this.picRight);
            this.pnlCheek.Controls.Add(this.picLeft);
            this.pnlCheek.Location = new System.Drawing.Point(112, 15);
            this.pnlCheek.Name = "pnlCheek";
            this.pnlCheek.Size = new System.Drawing.Size(184, 123);
            this.pnlCheek.TabIndex = 2;
            this.pnlCheek.Visible = true;
            //picUp
            this.picUp.BackColor = System.Drawing.Color.Transparent;
            this.picUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picUp.Image = global::PCMainForms.Properties.Resources.向上;
            this.picUp.Location = new System.Drawing.Point(6, 99);
            this.picUp.Name = "picUp";
            this.picUp.Size = new System.Drawing.Size(21, 21);
            this.picUp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picUp.TabIndex = 0;
            this.picUp.TabStop = false;
            this.picUp.Click += new System.EventHandler(this.picUp_Click);
            this.picUp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picUp_MouseMove);
            this.picUp.MouseLeave += new System.EventHandler(this.picUp_MouseLeave);
            //picDown
            this.picDown.BackColor = System.Drawing.Color.Transparent;
            this.picDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picDown.Image = global::PCMainForms.Properties.Resources.向下;
            this.picDown.Location = new System.Drawing.Point(30, 99);
            this.picDown.Name = "picDown";
            this.picDown.Size = new System.Drawing.Size(21, 21);
            this.picDown.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picDown.TabIndex = 0;
            this.picDown.TabStop = false;
            this.picDown.Click += new System.EventHandler(this.picDown_Click);
            this.picDown.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picDown_MouseMove);
            this.picDown.MouseLeave += new System.EventHandler(this.picDown_MouseLeave);
            //picTurnLeft
            this.picTurnLeft.BackColor = System.Drawing.Color.Transparent;
            this.picTurnLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTurnLeft.Image = global::PCMainForms.Properties.Resources.向左;
            this.picTurnLeft.Location = new System.Drawing.Point(54, 99);
            this.picTurnLeft.Name = "picTurnLeft";
            this.picTurnLeft.Size = new System.Drawing.Size(21, 21);
            this.picTurnLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTurnLeft.TabIndex = 0;
            this.picTurnLeft.TabStop = false;
            this.picTurnLeft.Click += new System.EventHandler(this.picTurnLeft_Click);
            this.picTurnLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picTurnLeft_MouseMove);
            this.picTurnLeft.MouseLeave += new System.EventHandler(this.picTurnLeft_MouseLeave);
            //picTurnRight
            this.picTurnRight.BackColor = System.Drawing.Color.Transparent;
            this.picTurnRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTurnRight.Image = global::PCMainForms.Properties.Resources.向右;
            this.picTurnRight.Location = new System.Drawing.Point(79, 99);
            this.picTurnRight.Name = "picTurnRight";
            this.picTurnRight.Size = new System.Drawing.Size(21, 21);
            this.picTurnRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTurnRight.TabIndex = 0;
            this.picTurnRight.TabStop = false;
            this.picTurnRight.Click += new System.EventHandler(this.picTurnRight_Click);
            this.picTurnRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picTurnRight_MouseMove);
            this.picTurnRight.MouseLeave += new System.EventHandler(this.picTurnRight_MouseLeave);
            //picRight
            this.picRight.BackColor = System.Drawing.Color.Transparent;
            this.picRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRight.Image = global::PCMainForms.Properties.Resources.向右翻页;
            this.picRight.Location = new System.Drawing.Point(154, 107);
            this.picRight.Name = "picNext";
            this.picRight.Size = new System.Drawing.Size(13, 13);
            this.picRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picRight.TabIndex = 0;
            this.picRight.TabStop = false;
            this.picRight.Visible = true;
            this.picRight.Click += new System.EventHandler(this.picNext_Click);
            this.picRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picRight_MouseMove);
            this.picRight.MouseLeave += new System.EventHandler(this.picRight_MouseLeave);
            //picLeft
            this.picLeft.BackColor = System.Drawing.Color.Transparent;
            this.picLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            // Starts with the greyed image while still enabled; PageButtonControl, called from
            // timer_Tick once page data arrives, sets its real state.
            this.picLeft.Image = global::PCMainForms.Properties.Resources.向左翻页不可点;
            this.picLeft.Location = new System.Drawing.Point(124, 107);
            this.picLeft.Name = "picTop";
            this.picLeft.Size = new System.Drawing.Size(13, 13);
            this.picLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLeft.TabIndex = 0;
            this.picLeft.TabStop = false;
            this.picLeft.Visible = true;
            this.picLeft.Click += new System.EventHandler(this.picTop_Click);
            this.picLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picLeft_MouseMove);
            this.picLeft.MouseLeave += new System.EventHandler(this.picLeft_MouseLeave);
            //picReturn
            this.picReturn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picReturn.Image = global::PCMainForms.Properties.Resources.返回;
            this.picReturn.Location = new System.Drawing.Point(8, 142);
            this.picReturn.Name = "picReturn";
            this.picReturn.Size = new System.Drawing.Size(74, 24);
            this.picReturn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picReturn.TabIndex = 3;
            this.picReturn.TabStop = false;
            this.picReturn.Click += new System.EventHandler(this.picReturn_Click);
            this.picReturn.MouseLeave += new System.EventHandler(this.picReturn_MouseLeave);
            this.picReturn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picReturn_MouseMove);
            //picOK
            this.picOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picOK.Image = global::PCMainForms.Properties.Resources.确定;
            this.picOK.Location = new System.Drawing.Point(215, 142);
            this.picOK.Name = "picOK";
            this.picOK.Size = new System.Drawing.Size(74, 24);
            this.picOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picOK.TabIndex = 3;
            this.picOK.TabStop = false;
            this.picOK.Click += new System.EventHandler(this.picOK_Click);
            this.picOK.MouseLeave += new System.EventHandler(this.picOK_MouseLeave);
            this.picOK.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOK_MouseMove);


            Controls.Add(this.picClose);
            controlForm.Controls.Add(this.pnlLeft);
            controlForm.Controls.Add(this.lblMess);
            controlForm.Controls.Add(this.picOK);
            controlForm.Controls.Add(this.picReturn);
            controlForm.Controls.Add(this.pnlCheek);
            controlForm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(230)))), ((int)(((byte)(243)))));
            // Placed at this form's Location plus (9, 19); Initial and GetNewLocation later use
            // plus (9, 20).
            controlForm.Location = new Point(Location.X + 9, Location.Y + 19);
            controlForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            controlForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            controlForm.ShowIcon = false;
            controlForm.ShowInTaskbar = false;
            // Shown as owned by this form, so it stays above it and closes when this form closes.
            controlForm.Show(this);
            controlForm.Size = new System.Drawing.Size(297, 168);
            transKuangForm = new TransKuangForm();
            transKuangForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            // Frame overlay at controlForm's position plus (7, 13), sized like picPhoto, and owned
            // by controlForm so it stays above the controls.
            transKuangForm.Location = new Point(controlForm.Location.X + 7, controlForm.Location.Y + 13);
            transKuangForm.Size = new System.Drawing.Size(93, 85);
            transKuangForm.Show(controlForm);
            // Starts with the 脸型透明层 layer until a thumbnail is clicked.
            transKuangForm.SetBits(global::PCMainForms.Properties.Resources.脸型透明层);
            // A resultBitmap that the caller sets before Show becomes the photo to position.
            if (resultBitmap != null) this.picPhoto.Image = resultBitmap;

            // Clears any selection left in the shared pager state, so a new visit starts with no
            // face chosen.
            Bll.CheekPagerManager.SelectCheekPath = "";
            Bll.CheekPagerManager.SelectCheekID = "";
            //父窗体
            if (Program.DicChildForm == null) Program.DicChildForm = new Dictionary<string, Form>();
            if (Program.DicChildForm.ContainsKey("SelectCheekForm")) Program.DicChildForm["SelectCheekForm"] = this;
            else
                Program.DicChildForm.Add("SelectCheekForm", this);
            if (Program.DicChildForm != null && Program.DicChildForm.ContainsKey("AdjustmentPictureForm"))
            {
                adjustmentPictureForm = Program.DicChildForm["AdjustmentPictureForm"] as AdjustmentPictureForm;
            }
            else
            {
                picReturn.Enabled = false;
                picReturn.Image = global::PCMainForms.Properties.Resources.返回no;
            }
            #region 修改form和控件界面样式
            // Load runs after the handle exists, so haveHandle is already true and the panel image
            // is applied; SetBits disposes the copy passed to it.
            SetBits(new Bitmap(global::PCMainForms.Properties.Resources.面板));
            #endregion

            // Dragging only starts from parts of this panel, because controlForm's area belongs to
            // another window.
            this.MouseDown += new MouseEventHandler(this.Form2_MouseDown);
            this.MouseUp += new MouseEventHandler(this.Form2_MouseUp);
            this.MouseMove += new MouseEventHandler(this.Form2_MouseMove);
        }
        /// <summary>
        /// 初使化父窗体
        /// </summary>
        internal void Initial()
        {
            if (transKuangForm != null)
                transKuangForm.Visible = true;
            else
            {
                transKuangForm = new TransKuangForm();
                transKuangForm.Show(this);
            }
            picClose.Enabled = true;
            picOK.Enabled = true;
            picOK.Image.Dispose();
            picOK.Image = global::PCMainForms.Properties.Resources.确定;
            picReturn.Enabled = true;
            picReturn.Image.Dispose();
            picReturn.Image = global::PCMainForms.Properties.Resources.返回;
            if (controlForm != null) controlForm.Location = new Point(Location.X + 9, Location.Y + 20);
            if (transKuangForm != null) transKuangForm.Location = new Point(controlForm.Location.X + 7, controlForm.Location.Y + 13);
        }
        /// <summary>
        /// 合成成功并跳转
        /// </summary>
        public void CombinationSuccess()
        {
            if (transKuangForm != null) transKuangForm.Hide();
            if (controlForm != null) controlForm.Hide();
            Hide();
            Bll.CheekPagerManager.SelectCheekPath = Bll.CheekPagerManager.SelectCheekPath.Replace("RedLine", "Cheek");
            Bll.CheekPagerManager.SelectCheekID = Bll.CheekPagerManager.SelectCheekID.Replace("RedLine", "Cheek");
            FlashForm flashForm = new FlashForm();
            flashForm.headIDNode = headID;
            flashForm.combPath = Program.combPath;
            flashForm.Location = Location;
            flashForm.Show();
            flashForm.ControlFormMove();
        }

        #endregion

        #region 资源处理
        /// <summary>
        /// 加载脸型
        /// </summary>
        public void LoadCheek()
        {
            // Any exception from either request ends here and closes both windows. That includes a
            // missing maleTotal or femaleTotal node, which makes SelectSingleNode return null.
            // The list fills the slots and may show a message, so it runs on the UI thread, as it
            // does when paging; the windows are closed there too.
            try
            {
                // Invoke blocks this thread until LoadCheekList has finished on the UI thread, and
                // exceptions from it come back here to the catch.
                LoadCheekCount();
                this.Invoke(new MethodInvoker(LoadCheekList));
            }
            catch (Exception ex)
            {
                PCMainForms.StatisticsData.CrashData("加载脸型[函数:LoadCheek_SelectCheekForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    Program.ErrorCach(3);
                    this.controlForm.Close();

                    this.Close();
                }));
            }
        }
        /// <summary>
        /// Only a response with code "1005" is read; otherwise PageSumCount and PageCount keep
        /// their earlier values. The first sequenceId whose type is "sinacf_redline", in any letter
        /// case, supplies the total. Gender is compared case-sensitively here, so any value other
        /// than exactly "male" or "female" gives 0.
        /// </summary>
        private void LoadCheekCount()
        {
            string requestXml = Bll.CombinationBll.GetCheekCountRequestXML();
            //请求数据
            XmlDocument xmlDocument = palettePlayService.GetImageSequenceLayerType(requestXml);
            //获取数据
            if (xmlDocument != null && xmlDocument.SelectSingleNode("response") != null && xmlDocument.SelectSingleNode("response").SelectSingleNode("code") != null && xmlDocument.SelectSingleNode("response").SelectSingleNode("code").InnerText == "1005")
            {
                XmlNodeList resultNodes = xmlDocument.SelectSingleNode("response").SelectNodes("sequenceId");
                foreach (XmlNode resultNode in resultNodes)
                {
                    if (resultNode == null || resultNode.SelectSingleNode("type") == null) continue;
                    string type = resultNode.SelectSingleNode("type").InnerText.Trim();
                    if (type.ToLower() == "sinacf_redline")
                    {
                        if (Bll.CombinationParameter.Gender == "male" && !string.IsNullOrEmpty(resultNode.SelectSingleNode("maleTotal").InnerText))
                            Bll.CheekPagerManager.PageSumCount = Convert.ToInt32(resultNode.SelectSingleNode("maleTotal").InnerText);
                        else if (Bll.CombinationParameter.Gender == "female" && !string.IsNullOrEmpty(resultNode.SelectSingleNode("femaleTotal").InnerText))
                            Bll.CheekPagerManager.PageSumCount = Convert.ToInt32(resultNode.SelectSingleNode("femaleTotal").InnerText);
                        else
                            Bll.CheekPagerManager.PageSumCount = 0;
                        break;
                    }
                }


                // Pages are rounded up. 23 faces at 15 per page give 2 pages, 15 give 1, 0 give 0.
                // A PageSize of 0 would divide by zero.
                Bll.CheekPagerManager.PageCount = Bll.CheekPagerManager.PageSumCount % Bll.CheekPagerManager.PageSize == 0 ? Bll.CheekPagerManager.PageSumCount / Bll.CheekPagerManager.PageSize : Bll.CheekPagerManager.PageSumCount / Bll.CheekPagerManager.PageSize + 1;
            }
        }
        /// <summary>
        /// Reads a response with code "1010"; any other code, or no document, leaves the page as it
        /// was. CheekList is rebuilt on each call, so it maps only the current page's ids to their
        /// outline paths. cnt counts every sequenceId node, including any skipped as null, and node
        /// i fills slot pic_i. A node without a value attribute gets the id "", which
        /// picCheekItem_Click ignores; a duplicate id keeps the first outline path but still fills
        /// its own slot.
        /// </summary>
        private void LoadCheekList()
        {
            string requestXml = Bll.CombinationBll.GetCheekListRequestXML();
            //请求数据
            XmlDocument xmlDocument = palettePlayService.GetImageSequence(requestXml);
            //获取数据
            if (xmlDocument != null && xmlDocument.SelectSingleNode("response") != null && xmlDocument.SelectSingleNode("response").SelectSingleNode("code") != null && xmlDocument.SelectSingleNode("response").SelectSingleNode("code").InnerText == "1010")
            {
                XmlNodeList resultNodes = xmlDocument.SelectSingleNode("response").SelectNodes("sequenceId");
                if (resultNodes == null || resultNodes.Count < 1)
                {
                    // cnt and CheekList keep their values from the previous page in this case.
                    MessageBox.Show("没有查到脸型信息");
                    return;
                }
                Bll.CheekPagerManager.CheekList = new Dictionary<string, string>();
                cnt = resultNodes.Count;
                for (int i = 0; i < resultNodes.Count; i++)
                {
                    XmlNode resultNode = resultNodes[i];
                    if (resultNode == null) continue;
                    //按钮图片
                    string buttonImagePath = resultNode.SelectSingleNode("buttonImagePath") == null ? "" : resultNode.SelectSingleNode("buttonImagePath").InnerText;
                    //原脸型图片
                    string originalImagePath = resultNode.SelectSingleNode("originalImagePath") == null ? "" : resultNode.SelectSingleNode("originalImagePath").InnerText;
                    //获取ID
                    string id = resultNode.Attributes.GetNamedItem("value") == null ? "" : resultNode.Attributes["value"].InnerText;
                    Bll.CheekPagerManager.CheekList = Bll.CheekPagerManager.CheekList == null ? new Dictionary<string, string>() : Bll.CheekPagerManager.CheekList;
                    if (!Bll.CheekPagerManager.CheekList.ContainsKey(id))
                        Bll.CheekPagerManager.CheekList.Add(id, originalImagePath);
                    DisplayAvatar(buttonImagePath, id, i);
                }
            }
        }

        #endregion
        #region 子窗体控件处理

        /// <summary>
        /// Creates PageSize slots named pic_0 onward, five per row; DisplayAvatar and PicMouseClick
        /// find them by that name. Column c = i % 5 and row r = i / 5 give x = 6 + 35c and y = 6 +
        /// 34r, so slot 7 sits at column 2, row 1, at (76, 40).
        /// </summary>
        private void DisplayPictureBox()
        {
            for (int i = 0; i < Bll.CheekPagerManager.PageSize; i++)
            {
                PictureBox picCheekItem = new PictureBox();
                picCheekItem.Click += new EventHandler(picCheekItem_Click);
                picCheekItem.Image = global::PCMainForms.Properties.Resources.图标_脸;
                picCheekItem.Cursor = System.Windows.Forms.Cursors.Hand;
                picCheekItem.MouseMove += new MouseEventHandler(pic_MouseMove);
                picCheekItem.MouseLeave += new EventHandler(pic_MouseLeave);
                picCheekItem.Name = "pic_" + i;
                picCheekItem.Size = new System.Drawing.Size(32, 32);
                picCheekItem.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                picCheekItem.Cursor = System.Windows.Forms.Cursors.Hand;
                picCheekItem.BackColor = Color.Transparent;
                int left = i;
                int top = i / 5;
                left = i % 5 == 0 ? 0 : i % 5;
                int x = 6 + left * 32;
                if (left != 0)
                    x = x + 3 * left;
                int y = 6 + 23 * top;
                if (top > 0)
                    y = y + 11 * top;
                picCheekItem.Location = new System.Drawing.Point(x, y);
                this.pnlCheek.Controls.Add(picCheekItem);
            }
        }
        /// <summary>
        /// An empty button path hides slot i. A fetched image is scaled to 28 by 28 and the slot
        /// gets the id as its Tag. If the fetch returns null, the slot keeps its old image, Tag and
        /// visibility. i must name an existing slot, from 0 to PageSize - 1.
        /// </summary>
        private void DisplayAvatar(string buttonImagePath, string id, int i)
        {
            PictureBox pic = pnlCheek.Controls["pic_" + i] as PictureBox;
            if (string.IsNullOrEmpty(buttonImagePath))
            {
                pic.Visible = false;
                return;
            }
            else
            {
                Image img = Bll.CombinationBll.GetImageByWebPath(buttonImagePath);
                if (img != null)
                {
                    Bitmap bmp = new Bitmap(img, 28, 28);
                    img.Dispose();
                    if (pic.Image != null) pic.Image.Dispose();
                    pic.Image = bmp;
                    pic.Tag = id;
                    if (!pic.Visible)
                        pic.Visible = true;
                }
            }
        }
        /// <summary>
        /// Puts the 脸型框over frame on the slot whose Tag equals id and 全透明 on the others. The loop
        /// stops at the first missing or hidden slot, so with hidden slots at the end it covers the
        /// cnt visible ones.
        /// </summary>
        private void PicMouseClick(string id)
        {
            for (int i = 0; i < Bll.CheekPagerManager.PageSize; i++)
            {
                if (pnlCheek.Controls.ContainsKey("pic_" + i) == false) return;
                PictureBox pic = pnlCheek.Controls["pic_" + i] as PictureBox;
                if (pic == null) return;
                if (pic.Visible == false) return;
                if (Convert.ToString(pic.Tag) != id)
                    pic.BackgroundImage = global::PCMainForms.Properties.Resources.全透明;
                else
                    pic.BackgroundImage = global::PCMainForms.Properties.Resources.脸型框over;
            }
        }
        /// <summary>
        /// Greys the right arrow on the last page and the left arrow on the first; an arrow's
        /// normal image is only restored when it goes from disabled to enabled. With PageCount 1
        /// and PageIdx 0 both arrows are disabled; with PageCount 0, the test 0 &gt;= -1 also
        /// disables the right arrow.
        /// </summary>
        private void PageButtonControl()
        {
            if (Bll.CheekPagerManager.PageIdx >= Bll.CheekPagerManager.PageCount - 1)
            {
                picRight.Enabled = false;
                picRight.Image.Dispose();
                picRight.Image = global::PCMainForms.Properties.Resources.向右翻页不可点;
            }
            else if (!picRight.Enabled)
            {
                picRight.Enabled = true;
                picRight.Image.Dispose();
                picRight.Image = global::PCMainForms.Properties.Resources.向右翻页;
            }
            if (Bll.CheekPagerManager.PageIdx <= 0)
            {
                picLeft.Enabled = false;
                picLeft.Image.Dispose();
                picLeft.Image = global::PCMainForms.Properties.Resources.向左翻页不可点;
            }
            else if (!picLeft.Enabled)
            {
                picLeft.Enabled = true;
                picLeft.Image.Dispose();
                picLeft.Image = global::PCMainForms.Properties.Resources.向左翻页;
            }
        }
        #endregion

        #region 设置窗体
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // Without WS_EX_LAYERED UpdateLayeredWindow in SetBits fails and the per-pixel
                // alpha panel is not shown. The form's own painting does not appear once that call
                // supplies its image.
                createParams.ExStyle |= Win32.WS_EX_LAYERED;
                return createParams;
            }
        }

        /// <summary>
        /// 设置带透明区的图片
        /// </summary>
        /// <param name="bitmap">png格式的Bitmap</param>
        public void SetBits(Bitmap bitmap)
        {
            if (haveHandle == false)
            {
                return;
            }
            if (!Bitmap.IsCanonicalPixelFormat(bitmap.PixelFormat) || !Bitmap.IsAlphaPixelFormat(bitmap.PixelFormat))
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
                // GetHbitmap uses a fully transparent background colour. The result is selected
                // into memDc because UpdateLayeredWindow reads its pixels from a device context.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);
                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                // A constant alpha of 255 together with AC_SRC_ALPHA applies only each pixel's own
                // alpha, with no extra fade on the whole window.
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                if (hBitmap != IntPtr.Zero)
                {
                    // The old object goes back into memDc before DeleteObject, because GDI does
                    // not delete a bitmap that is still selected into a DC.
                    Win32.SelectObject(memDc, oldBits);
                    Win32.DeleteObject(hBitmap);
                }
                Win32.ReleaseDC(IntPtr.Zero, screenDC);
                Win32.DeleteDC(memDc);
                bitmap.Dispose();
            }
        }
        /// <summary>
        /// haveHandle is set only after base.OnHandleCreated, so SetBits calls made before that
        /// point return without drawing.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            /* 载入不规则图片 */
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            UpdateStyles();
            /*—————————————*/
            base.OnHandleCreated(e);
            haveHandle = true;

        }
        private void SetStyles()
        {
            /*—禁用背景绘制，开启Alpha混合—*/
            SetStyle(ControlStyles.UserPaint |
                  ControlStyles.ResizeRedraw |
                  ControlStyles.SupportsTransparentBackColor |
                  ControlStyles.AllPaintingInWmPaint |
                  ControlStyles.OptimizedDoubleBuffer, true);
            /*——禁止该窗体响应鼠标事件——*/
            SetStyle(ControlStyles.Selectable, false);
            UpdateStyles();
            /*—————————————*/
        }
        #endregion

        #region 自由移动

        /// <summary>
        /// Records the cursor's offset from the form's top-left corner, so the form keeps the same
        /// grab point while dragging; the right button does not start a drag.
        /// </summary>
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) 
                return;
            mouseDown = true;
            leftOffset = (Cursor.Position.X - this.Left);
            topOffset = (Cursor.Position.Y - this.Top);
        }

        private void Form2_MouseUp(object sender, MouseEventArgs e)
        {
            mouseDown = false;
        }
        private int leftOffset;
        private int topOffset;
        /// <summary>
        /// Each axis is clamped only against the nearer screen edge, and only the primary screen is
        /// used. For a 1920-wide screen and a 327-wide form, screenLeft is -10 and screenRight is
        /// 1920 + 10 - 327 = 1603. A wanted x of 1700 is nearer the right edge, so X becomes 1603;
        /// an x of -50 is nearer the left edge, so X becomes -10.
        /// </summary>
        private void GetNewLocation()        // Used to make sure the new location is not off-screen
        {
            Screen myScreen = Screen.PrimaryScreen;
            Point newPoint = new Point(0, 0);
            int x = Cursor.Position.X - leftOffset;
            int y = Cursor.Position.Y - topOffset;

            int screenLeft = myScreen.Bounds.Left - textBoxToFormLeft;
            int screenTop = myScreen.Bounds.Top - xiaoRenTouToFormTop;
            int screenRight = myScreen.Bounds.Right + openBoxToFormRight - this.Width;
            int screenBottom = myScreen.Bounds.Bottom - this.Height;

            if ((screenRight - x) < (x - screenLeft))
                newPoint.X = (x < screenRight) ? x : screenRight;
            else
                newPoint.X = (x > screenLeft) ? x : screenLeft;

            if ((screenBottom - y) < (y - screenTop))
                newPoint.Y = ((y < screenBottom) ? y : screenBottom);
            else
                newPoint.Y = ((y > screenTop) ? y : screenTop);


            Location = newPoint;
            // controlForm and the frame follow with the same offsets that Initial uses.
            if (controlForm != null) controlForm.Location = new Point(Location.X + 9, Location.Y + 20);
            if (transKuangForm != null) transKuangForm.Location = new Point(controlForm.Location.X + 7, controlForm.Location.Y + 13);
        }

        /// <summary>
        /// Recomputes the position on every move while a non-right button is held, so the windows
        /// follow the cursor continuously.
        /// </summary>
        private void Form2_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                GetNewLocation(); //Move the window to the new location
            }
        }                                
        #endregion
    }
}
