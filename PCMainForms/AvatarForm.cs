/*
 * Shows an avatar picker made of two windows: this borderless layered window, which only displays
 * a panel bitmap through UpdateLayeredWindow, and an owned overlay form, controlForm, which holds
 * a four-wide grid of avatar slots, paging arrows, a create button and a hover delete button. On
 * load, a background thread asks the service for the head count and then marshals LoadAvatarList
 * onto the UI thread, while a 100 ms UI timer waits for PageCount to become positive before it
 * fills the pager label and arrow states. Head keys of the form "id&gender", with their original
 * image paths and thumbnail URLs, are cached in static AvatarPagerManager dictionaries, so paging
 * reads the cache when it covers the page and otherwise asks the server again. Clicking a slot
 * stores its original path in CombinationParameter and Bll.Register; a delete drops both caches
 * and reloads. CloseForm and FormClosing tear down the thread, the timer, the overlay and the
 * shared pager state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Bll;
using System.Xml;
using System.Collections;
using Microsoft.Win32;
using PCMainForms.Properties;
using System.Runtime.InteropServices;

namespace PCMainForms
{
    public partial class AvatarForm : Form
    {
        public int controlFormX = 0;
        public int controlFormY = 0; 
        /// <summary>
        /// Background thread running LoadAvatar; the paging handlers check IsAlive to block paging
        /// while it runs, and closing aborts it.
        /// </summary>
        private Thread t;
        /// <summary>
        /// UI timer that waits for the page count; a new one is created on each load and on each
        /// delete.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Created on first use by LoadAvatar and then used by picDelete_Click and LoadAvatarList;
        /// it is null until the first loader thread runs.
        /// </summary>
        private PalettePlayService palettePlayService = null;
        /// <summary>
        /// Scratch values for the leave handlers' cursor test: xcha and ycha record whether the
        /// cursor lies outside the delete button horizontally or vertically, and locx and locy hold
        /// the button's screen corner.
        /// </summary>
        private bool xcha = false;
        private bool ycha = false;
        private int locx = 0;
        private int locy = 0;
        /// <summary>
        /// Picker form, found or created on the first click of the create button, reused afterwards
        /// and closed by CloseForm.
        /// </summary>
        private SelectPictureForm selectPictureForm = null;

        #region 控件
        private Label lblPager;
        private Label lblMess;
        /// <summary>
        /// Borderless overlay form created in LoadControl that carries all interactive controls;
        /// handlers that hide this form hide it too.
        /// </summary>
        public Form controlForm;
        private PictureBox picRight;
        private PictureBox picLeft;
        private PictureBox picCreateAvatar;
        private PictureBox picDelete;
        /// <summary>
        /// Holds the slot grid, the arrows, the pager label and the delete button; its location is
        /// part of the delete button's screen position in the leave handlers.
        /// </summary>
        private Panel pnlList;
        private PictureBox picGuangGao;
        private PictureBox picClose;
        #endregion


        public AvatarForm()
        {
            InitializeComponent();
            // With Manual, the Location assigned before Show is kept; LoadControl reads it to
            // place the overlay at an offset of (10, 17).
            this.StartPosition = FormStartPosition.Manual;
        }

        

        #region Form事件
        /// <summary>
        /// LoadControl must run first, because DisplayPictureBox adds the slot boxes to pnlList,
        /// which LoadControl creates.
        /// </summary>
        private void AvatarForm_Load(object sender, EventArgs e)
        {
            this.LoadControl();
            this.DisplayPictureBox();
            // When offline, a message is shown and Program.ErrorCach(5) is called, and nothing is
            // loaded: the slots keep their default icons and both arrows stay disabled.
            if (!Program.isNetwork)
            {
                MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                Program.ErrorCach(5);
            }
            else
            {
                // LoadAvatar blocks on network calls, so it runs on a background thread, and
                // IsBackground keeps that thread from holding the process open. The thread name is
                // what timer_Tick compares against.
                this.t = new Thread(new ThreadStart(this.LoadAvatar));
                this.t.Name = "loadAvatar_thread";
                this.t.IsBackground = true;
                this.t.Start();

                // A WinForms timer ticks on the UI thread, so timer_Tick can touch lblPager and
                // the arrows directly; it polls every 100 ms until LoadAvatarCount has set a
                // positive PageCount.
                this.timer = new System.Windows.Forms.Timer();
                this.timer.Interval = 100;
                this.timer.Tick += new EventHandler(timer_Tick);
                this.timer.Start();
            }
            // Most handlers here stamp lastManagerTime on Program.indexFormInfo whenever the user
            // does something in this form.
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        
        /// <summary>
        /// Stops itself on the first tick that sees PageCount above zero and shows the page number
        /// one-based: PageIdx 0 of 3 pages gives "1/3". If the count request fails or reports no
        /// heads, PageCount stays 0 and the timer keeps ticking until FormClosing or CloseForm
        /// disposes it.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Tick handlers run on the UI thread, whose name is not the loader's, so this name
            // test passes there.
            if (AvatarPagerManager.PageCount > 0 && Thread.CurrentThread.Name != "loadAvatar_thread")
            {
                this.lblPager.Text = (AvatarPagerManager.PageIdx + 1) + "/" + AvatarPagerManager.PageCount;
                if (this.timer != null)
                {
                    this.timer.Stop();
                }
                this.PageButtonControl();
            }
        }

        /// <summary>
        /// Hides the form instead of closing it, so the form, the overlay and the cached pages
        /// survive until the form is shown again; the index form is then called through
        /// SettingForm(3, false), OpenControls and ControlFormMove.
        /// </summary>
        private void picClose_Click(object sender, EventArgs e)
        {
            if (controlForm != null)
                controlForm.Hide();
            this.Hide();

            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
                Program.indexFormInfo.ControlFormMove();
            }
        }

        /// <summary>
        /// 窗体关闭后释放线程和Timer
        /// </summary>
        private void AvatarForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Abort raises ThreadAbortException inside LoadAvatar, and that method catches it
            // without reporting anything.
            if (this.t != null && this.t.IsAlive)
            {
                this.t.Abort();
                this.t = null;
            }
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }
            // The overlay is owned by this form but is a separate window, so it is disposed here
            // explicitly.
            if (this.controlForm != null && !this.controlForm.IsDisposed)
            {
                this.controlForm.Dispose();
                this.controlForm.Close();
                this.controlForm = null;
            }
            // Clears the shared child-form registry that LoadControl added this form to; setting
            // it to null makes the next LoadControl create a new dictionary.
            if (Program.DicChildForm != null)
            {
                Program.DicChildFormClear();
                Program.DicChildForm = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            this.Dispose();
            GC.Collect();
        }
        #endregion

        #region 控件事件

        //删除当前图片
        private void picDelete_Click(object sender, EventArgs e)
        {
            // pic_MouseMove set this tag to the hovered slot's "id&gender" key, so the id is
            // idArry[0]; a tag without '&' is sent whole as the id.
            string idStr = this.picDelete.Tag.ToString();
            string[] idArry = idStr.Split('&');
            try
            {
                if (idArry.Length < 2)
                    idArry = new string[] { this.picDelete.Tag.ToString() };
                //修改isdel
                string updateXml = "<request><id>" + idArry[0] + "</id></request>";
                // The service call runs synchronously on the UI thread. Any exception from here
                // on, including the one thrown for a rejected response, ends in the catch below,
                // which only logs, so the grid and the caches stay as they were.
                XmlDocument doc = this.palettePlayService.UpdateIsDelByID(updateXml);
                if (doc == null || doc.SelectSingleNode("response") == null || doc.SelectSingleNode("response").SelectSingleNode("code") == null || doc.SelectSingleNode("response").SelectSingleNode("code").InnerText == "0000")
                    throw new Exception("修改isDel失败:" + doc.SelectSingleNode("response").SelectSingleNode("message").InnerText);
                //将已选择图片置为空
                if (AvatarPagerManager.HeadList != null)
                {
                    // HeadList maps each key to its original image path, and Register.SelectedHead
                    // holds such a path, so the current selection is cleared only when it is the
                    // deleted head.
                    if (AvatarPagerManager.HeadList.ContainsKey(this.picDelete.Tag.ToString()) && AvatarPagerManager.HeadList[this.picDelete.Tag.ToString()] == Bll.Register.SelectedHead)
                    {
                        Bll.Register.SelectedHead = string.Empty;
                        Bll.Register.SelectedHeadGender = string.Empty;
                    }
                    // Both caches are dropped entirely instead of being edited: with HeadList
                    // null, LoadAvatarList takes its server branch and rebuilds them, and
                    // LoadAvatar also recounts the pages before that.
                    AvatarPagerManager.HeadList.Clear();
                    AvatarPagerManager.HeadList = null;
                }
                if (AvatarPagerManager.HeadImgList != null)
                {
                    AvatarPagerManager.HeadImgList.Clear();
                    AvatarPagerManager.HeadImgList = null;
                }
                //重新加载头像
                this.t = new Thread(new ThreadStart(this.LoadAvatar));
                // Repeats the start-up sequence of AvatarForm_Load; the new timer updates the
                // pager label and the arrows once the new count arrives.
                this.t.Name = "loadAvatar_thread";
                this.t.IsBackground = true;
                this.t.Start();

                this.timer = new System.Windows.Forms.Timer();
                this.timer.Interval = 100;
                this.timer.Tick += new EventHandler(timer_Tick);
                this.timer.Start();

                // Hidden because its tag still names the deleted head; pic_MouseMove places it and
                // shows it again over another deletable slot.
                this.picDelete.Visible = false;
            }
            catch (Exception ex)
            {
                Bll.Common.logManager.AddLog("删除头像[AvatarForm.picDelete_Click]", ex.Message);
                StatisticsData.CrashData("删除头像[AvatarForm.picDelete_Click]:", ex.Message);
            }
        }

        /// <summary>
        /// 上传头像
        /// </summary> 
        private void picCreateAvatar_Click(object sender, EventArgs e)
        {
            #region 判断是否安装Flash Player

            try
            {
                // Flash counts as installed only if SafeVersions lists a value named "10.0" or
                // "11.0". A missing Software key makes the next call throw, and the catch shows the
                // same download prompt.
                RegistryKey software = Registry.LocalMachine.OpenSubKey("Software");
                bool flag = false;
                RegistryKey macromedia = software.OpenSubKey("Macromedia");
                if (null != macromedia)
                {
                    RegistryKey flashPlayer = macromedia.OpenSubKey("FlashPlayer");
                    if (null != flashPlayer)
                    {
                        RegistryKey safeVersions = flashPlayer.OpenSubKey("SafeVersions");
                        if (null != safeVersions)
                        {
                            string[] strSafeVersions = safeVersions.GetValueNames();
                            // The key is closed right after its value names are read, because the
                            // loop only needs the returned array.
                            safeVersions.Close();
                            foreach (string v in strSafeVersions)
                            {
                                if (v == "10.0" || v == "11.0")
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        flashPlayer.Close();
                    }
                    macromedia.Close();
                }
                software.Close();

                // The negative check and the catch give the same OK/Cancel prompt, and both leave
                // without opening the picker.
                if (!flag)
                {
                    if (MessageBox.Show("您需要FlashPlayer来运行,是否下载?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        System.Diagnostics.Process.Start("http://www.adobe.com/go/getflash");
                    }
                    return;
                }
            }
            catch (Exception)
            {
                if (MessageBox.Show("您需要FlashPlayer来运行,是否下载?", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    System.Diagnostics.Process.Start("http://www.adobe.com/go/getflash");
                }
                return;
            }

            #endregion

            /********判断是否点击右键*********/
            MouseEventArgs mouse = e as MouseEventArgs;
            // The player check above runs before this test, so a right click can still bring up
            // the download prompt; only the picker itself is skipped on a right click.
            if (mouse != null && mouse.Button == MouseButtons.Right) return;


            // On first use the picker is looked up in Program.DicChildForm, and a new one is made
            // only if none is found or the one held is disposed, so one instance is reused across
            // clicks.
            if (this.selectPictureForm == null && Program.DicChildForm != null && Program.DicChildForm.ContainsKey("SelectPictureForm"))
                this.selectPictureForm = Program.DicChildForm["SelectPictureForm"] as SelectPictureForm;
            if (this.selectPictureForm == null || this.selectPictureForm.IsDisposed)
                this.selectPictureForm = new SelectPictureForm();
            // The picker opens at this form's position, and once Show has run its controlForm is
            // set 10 pixels right and 20 pixels down of it.
            this.selectPictureForm.Location = this.Location;
            this.selectPictureForm.TopMost = true;
            this.selectPictureForm.Show();
            this.selectPictureForm.controlForm.Location = new Point(this.selectPictureForm.Location.X + 10, this.selectPictureForm.Location.Y + 20);

            // This form and its overlay are hidden, not closed, so coming back from the picker
            // finds the same pages.
            controlForm.Hide();
            this.Hide();
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(1, true);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }
        
        //选择图片
        private void picAvatarItem_Click(object sender, EventArgs e)
        {
            //判断是否点击右键
            MouseEventArgs mouse = e as MouseEventArgs;
            // Right clicks are ignored, so only a left click selects a head.
            if (mouse != null && mouse.Button == MouseButtons.Right) return;
            //判断网络状况
            if (!Program.isNetwork)
            {
                MessageBox.Show("您的网络未连接或网速过低,请在网络通畅后在尝试使用个人头像吧!^_^.", "温馨提示");
                return ;
            }
            PictureBox pic = sender as PictureBox;
            if (pic != null)
            {
                // Slots carry either "nullImg" when empty or an "id&gender" key; only keys that
                // split into exactly two parts are handled, e.g. "12&1" gives id "12" and gender
                // "1".
                string idAndGender = Convert.ToString(pic.Tag);
                if (idAndGender == "nullImg") return;
                string[] idAndGenderArry = idAndGender.Split('&');
                if (idAndGenderArry != null && idAndGenderArry.Length == 2)
                {
                    string id = idAndGenderArry[0];
                    string gender = idAndGenderArry[1];

                    // The selection stores the original image path from HeadList, not the 36 by 36
                    // thumbnail, in both CombinationParameter and Bll.Register; a key missing from
                    // HeadList selects nothing but still hides the picker below.
                    if (AvatarPagerManager.HeadList != null && AvatarPagerManager.HeadList.Count > 0 && AvatarPagerManager.HeadList.ContainsKey(idAndGender))
                    {
                        CombinationParameter.Head = AvatarPagerManager.HeadList[idAndGender];
                        CombinationParameter.Gender = gender;
                        Bll.Register.SelectedHead = CombinationParameter.Head;
                        Bll.Register.SelectedHeadGender = CombinationParameter.Gender;
                    }

                    // The form and its overlay are hidden only when the index form exists, which
                    // is then called with SettingForm(6, false).
                    if (Program.indexFormInfo != null)
                    {
                        Program.indexFormInfo.SettingForm(6, false);
                        controlForm.Visible = false;
                        this.Visible = false;
                        Program.indexFormInfo.lastManagerTime = DateTime.Now;
                    }
                }
            }
        }
        #region 鼠标事件
        /// <summary>
        /// Swaps in the hover image on every mouse move and disposes the image it replaces each
        /// time, so repeated swaps do not pile up undisposed bitmaps.
        /// </summary>
        private void picRight_MouseMove(object sender, MouseEventArgs e)
        {
            this.picRight.Image.Dispose();
            picRight.Image = Resources.向右翻页over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Works the same way as picRight_MouseMove, for the left arrow.
        /// </summary>
        private void picLeft_MouseMove(object sender, MouseEventArgs e)
        {
            this.picLeft.Image.Dispose();
            picLeft.Image = Resources.向左翻页over;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Same hover swap as the arrows, for the create button.
        /// </summary>
        private void picCreateAvatar_MouseMove(object sender, MouseEventArgs e)
        {
            this.picCreateAvatar.Image.Dispose();
            picCreateAvatar.Image = Resources.btn_createAvatarOver;
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Moves the single shared delete button over the hovered slot. Nothing happens while the
        /// button is already visible, so it stays on its slot until a leave handler hides it.
        /// </summary>
        private void pic_MouseMove(object sender, MouseEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (picDelete.Visible || pic == null) return;
            string idAndGender = Convert.ToString(pic.Tag);
            // Empty slots ("nullImg") and "oneImg" slots never get a delete button.
            if (idAndGender == "nullImg" || idAndGender == "oneImg") return;
            string[] idAndGenderArry = idAndGender.Split('&');
            if (idAndGenderArry != null && idAndGenderArry.Length == 2)
            {
                // The tag is stored before the id check, so picDelete.Tag can name a slot even
                // when the button stays hidden.
                picDelete.Tag = idAndGender;
                int id = 0;
                // An id that parses as an int returns here, so the button appears only for heads
                // whose id part is not an integer: "12&1" keeps it hidden, while "u12&1" shows it.
                if (int.TryParse(idAndGenderArry[0], out id))
                    return;
                // Placed on the slot's top edge, 15 pixels in from its right edge; the slot and
                // the button both use pnlList's coordinates.
                picDelete.Location = new Point(pic.Location.X + pic.Width - 15, pic.Location.Y);
                picDelete.Visible = true;
            }
        }

        /// <summary>
        /// Restores the normal image only while the arrow is enabled, so a disabled arrow keeps the
        /// greyed image set by PageButtonControl.
        /// </summary>
        private void picRight_MouseLeave(object sender, EventArgs e)
        {
            if (this.picRight.Enabled)
            {
                this.picRight.Image.Dispose();
                picRight.Image = Resources.向右翻页;
            }
        }

        /// <summary>
        /// Same rule as picRight_MouseLeave, for the left arrow.
        /// </summary>
        private void picLeft_MouseLeave(object sender, EventArgs e)
        {
            if (this.picLeft.Enabled)
            {
                this.picLeft.Image.Dispose();
                picLeft.Image = Resources.向左翻页;
            }
        }

        /// <summary>
        /// Unlike the arrows, the create button has no disabled state, so its normal image is
        /// always restored.
        /// </summary>
        private void picCreateAvatar_MouseLeave(object sender, EventArgs e)
        {
            this.picCreateAvatar.Image.Dispose();
            picCreateAvatar.Image = Resources.btn_createAvatar;
        }

        /// <summary>
        /// Hides the delete button only once the cursor has left the button's screen rectangle. The
        /// corner is the sum of controlForm's location, pnlList's offset and the button's offset,
        /// e.g. (500, 300) + (127, 55) + (60, 8) gives x 687 and y 363; this sum equals the screen
        /// position because controlForm has no border.
        /// </summary>
        private void picDelete_MouseLeave(object sender, EventArgs e)
        {
            locx = this.controlForm.Location.X + this.pnlList.Location.X + this.picDelete.Location.X;
            locy = this.controlForm.Location.Y + this.pnlList.Location.Y + this.picDelete.Location.Y;
            Console.WriteLine(Cursor.Position.X);
            xcha = Cursor.Position.X > locx + picDelete.Width || Cursor.Position.X < locx;
            Console.WriteLine(Cursor.Position.Y);
            ycha = Cursor.Position.Y > locy + picDelete.Height || Cursor.Position.Y < locy;
            if (xcha || ycha) this.picDelete.Visible = false;
        }

        /// <summary>
        /// Uses the same test as picDelete_MouseLeave: leaving a slot onto the delete button keeps
        /// the button visible, because the cursor is then inside its rectangle, while leaving
        /// anywhere else hides it.
        /// </summary>
        private void pic_MouseLeave(object sender, EventArgs e)
        {
            locx = this.controlForm.Location.X + this.pnlList.Location.X + this.picDelete.Location.X;
            locy = this.controlForm.Location.Y + this.pnlList.Location.Y + this.picDelete.Location.Y;
            Console.WriteLine(Cursor.Position.X);
            xcha = Cursor.Position.X > locx + picDelete.Width || Cursor.Position.X < locx;
            Console.WriteLine(Cursor.Position.Y);
            ycha = Cursor.Position.Y > locy + picDelete.Height || Cursor.Position.Y < locy;
            if (xcha || ycha) this.picDelete.Visible = false;
        }
        #endregion

        //翻页按钮事件
        private void picRight_Click(object sender, EventArgs e)
        {
            // Ignored while the loader thread is alive, because LoadAvatar is still filling the
            // caches and the page count.
            if (t != null && t.IsAlive) return;
            AvatarPagerManager.PageIdx++;
            // Both arrows are disabled before loading, so PageButtonControl finds them disabled
            // and puts back their normal images through its enable branches.
            this.picLeft.Enabled = false;
            this.picRight.Enabled = false;
            // Runs on the UI thread and can block on image downloads, or on a server request when
            // the cache does not cover the new page.
            LoadAvatarList();
            lblPager.Text = (AvatarPagerManager.PageIdx + 1) + "/" + AvatarPagerManager.PageCount;
            PageButtonControl();
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }

        /// <summary>
        /// Mirrors picRight_Click; the button cannot move PageIdx below 0, because
        /// PageButtonControl disables it on the first page.
        /// </summary>
        private void picLeft_Click(object sender, EventArgs e)
        {
            if (t != null && t.IsAlive) return;
            AvatarPagerManager.PageIdx--;
            this.picLeft.Enabled = false;
            this.picRight.Enabled = false;
            LoadAvatarList();
            lblPager.Text = (AvatarPagerManager.PageIdx + 1) + "/" + AvatarPagerManager.PageCount;
            PageButtonControl();
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 加载头像列表
        /// </summary>
        public void LoadAvatar()
        {
            try
            {
                // The service is created once and kept; picDelete_Click and LoadAvatarList use it
                // later, and CloseForm drops it.
                this.palettePlayService = this.palettePlayService == null ? new PalettePlayService() : this.palettePlayService;
                // The count must be loaded first, because LoadAvatarList uses PageSumCount and
                // PageCount to decide between cache and server. The list fills the slots and may
                // show a message, so it runs on the UI thread, as it does when paging.
                LoadAvatarCount();//头像数量
                this.Invoke(new MethodInvoker(LoadAvatarList));//头像列表
            }
            catch (ThreadAbortException)
            {
                // Closing the form aborts this thread; that is no failure.
            }
            catch (Exception ex)
            {
                StatisticsData.CrashData("加载头像[函数:LoadAvatar_AvatarForm]:", ex.Message);
                Console.WriteLine(ex.Message);
                // Any failure while loading closes both this form and its overlay, on the UI thread.
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    Program.ErrorCach(3);
                    if (this.controlForm != null) this.controlForm.Close();
                    this.Close();
                }));
            }
        }
        /// <summary>
        /// Builds the visible UI at runtime: a plain borderless form, controlForm, holds the
        /// labels, the buttons and the slot panel, and is shown as an owned window over this
        /// layered form. A window drawn through UpdateLayeredWindow shows only the bitmap given to
        /// SetBits, so controls placed on it directly would not appear. The form registers itself
        /// in Program.DicChildForm under "AvatarForm"; an existing entry is kept.
        /// </summary>
        private void LoadControl()
        {
            if (Program.DicChildForm == null)
                Program.DicChildForm = new Dictionary<string, Form>();
            if (!Program.DicChildForm.ContainsKey("AvatarForm"))
                Program.DicChildForm.Add("AvatarForm", this);
            controlForm = new Form();
            this.picGuangGao = new PictureBox();
            this.pnlList = new Panel();
            this.lblMess = new Label();
            this.lblMess.BackColor = Color.Transparent;
            this.lblMess.Font = new Font("黑体", 8f, FontStyle.Regular);
            this.lblMess.Location = new Point(133, 40);
            this.lblMess.Height = 12;
            this.lblMess.Name = "lblMess";
            this.lblMess.Text = "已有头像:";
            this.lblMess.ForeColor = Color.FromArgb(157, 152, 156);
            this.lblMess.TextAlign = ContentAlignment.BottomLeft;

            this.lblPager = new Label();
            lblPager.Name = "lblPager";
            lblPager.BackColor = Color.Transparent;
            lblPager.Location = new Point(14, 93);
            lblPager.Font = new Font("黑体", 8f, FontStyle.Regular);
            lblPager.ForeColor = Color.FromArgb(164, 164, 164);
            lblPager.Text = "";

            this.picLeft = new PictureBox();
            picLeft.Name = "picLeft";
            picLeft.Click += new EventHandler(picLeft_Click);
            picLeft.MouseMove += new MouseEventHandler(picLeft_MouseMove);
            picLeft.MouseLeave += new EventHandler(picLeft_MouseLeave);
            // Both arrows start disabled with their greyed images; PageButtonControl enables them
            // once the page count is known.
            picLeft.Image = Resources.向左翻页不可点;
            picLeft.BackColor = Color.Transparent;
            picLeft.SizeMode = PictureBoxSizeMode.AutoSize;
            picLeft.Cursor = Cursors.Hand;
            picLeft.Location = new Point(122, 92);
            picLeft.Enabled = false;

            this.picRight = new PictureBox();
            picRight.Name = "picRight";
            picRight.Click += new EventHandler(picRight_Click);
            picRight.MouseMove += new MouseEventHandler(picRight_MouseMove);
            picRight.MouseLeave += new EventHandler(picRight_MouseLeave);
            picRight.Image = Resources.向右翻页不可点;
            picRight.BackColor = Color.Transparent;
            picRight.SizeMode = PictureBoxSizeMode.AutoSize;
            picRight.Cursor = Cursors.Hand;
            picRight.Location = new Point(143, 92);
            picRight.Enabled = false;

            this.picCreateAvatar = new PictureBox();
            picCreateAvatar.Name = "picCreateAvatar";                     
            picCreateAvatar.Click += new EventHandler(picCreateAvatar_Click);
            picCreateAvatar.MouseMove += new MouseEventHandler(picCreateAvatar_MouseMove);
            picCreateAvatar.MouseLeave += new EventHandler(picCreateAvatar_MouseLeave);
            picCreateAvatar.Image = Resources.btn_createAvatar;
            picCreateAvatar.BackColor = Color.Transparent;
            picCreateAvatar.SizeMode = PictureBoxSizeMode.AutoSize;
            picCreateAvatar.Cursor = Cursors.Hand;
            picCreateAvatar.Location = new Point(132, 5);

            // The single delete button inside pnlList; pic_MouseMove moves it onto the hovered
            // slot and sets its Tag to that slot's key.
            this.picDelete = new PictureBox();
            picDelete.Name = "picDelete";           
            picDelete.Click += new EventHandler(picDelete_Click);
            picDelete.MouseLeave += new EventHandler(picDelete_MouseLeave);
            picDelete.Image = Resources.删除;
            picDelete.BackColor = Color.Transparent;
            picDelete.SizeMode = PictureBoxSizeMode.AutoSize;
            picDelete.Cursor = Cursors.Hand;
            picDelete.Visible = false;
            
            // 
            // picGuangGao
            // 
            this.picGuangGao.Image = Resources.头像列表广告;
            this.picGuangGao.Location = new Point(0, 0);
            this.picGuangGao.Name = "picGuangGao";
            this.picGuangGao.Size = new Size(120, 163);
            this.picGuangGao.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picGuangGao.TabIndex = 19;
            this.picGuangGao.TabStop = false;
            // 
            // pnlList
            // 
            this.pnlList.BackgroundImage = Resources.头像列表背景;
            this.pnlList.Location = new Point(127, 55);
            this.pnlList.Name = "pnlList";
            this.pnlList.Size = new Size(173, 107);
            this.pnlList.TabIndex = 20;
            this.pnlList.BackColor = Color.Transparent;
            // These controls are added before DisplayPictureBox adds the slots, and in WinForms
            // controls added earlier sit higher in z-order, so the delete button is drawn above
            // the slots.
            this.pnlList.Controls.Add(this.picLeft);
            this.pnlList.Controls.Add(this.picRight);
            this.pnlList.Controls.Add(this.lblPager);
            this.pnlList.Controls.Add(this.picDelete);
            // 
            // controlForm
            // 
            this.controlForm.Controls.Add(this.lblMess);
            this.controlForm.Controls.Add(this.picCreateAvatar);
            this.controlForm.Controls.Add(this.pnlList);
            this.controlForm.Controls.Add(this.picGuangGao);
            this.controlForm.BackgroundImage = Resources.选择头像面板;
            this.controlForm.ShowIcon = false;
            this.controlForm.ShowInTaskbar = false;
            this.controlForm.FormBorderStyle = FormBorderStyle.None;
            this.controlForm.StartPosition = FormStartPosition.Manual;
            // Minimum and maximum equal the size, which fixes the overlay at 299 by 164.
            this.controlForm.Size = new Size(299, 164);
            this.controlForm.MinimumSize = new Size(299, 164);
            this.controlForm.MaximumSize = new Size(299, 164);
            // Offset (10, 17) from this form's top-left corner, the same offset that
            // ControlFormMove keeps.
            this.controlForm.Location = new Point(this.Location.X+10,this.Location.Y+17);
            // Show(this) makes the overlay an owned window, so it stays above this form.
            this.controlForm.Show(this);
            // SetBits disposes the bitmap it is given, so a new Bitmap copy of the resource is
            // passed; by Load the handle exists, so the panel image is drawn.
            this.SetBits(new Bitmap(Resources.面板));
        }

        //释放内存
        internal void CloseForm()
        {
            // Full teardown used instead of hiding: it stops the loader and the timer, destroys
            // the overlay, closes the picker, disposes every control and resets the static
            // AvatarPagerManager state.
            if (this.t != null)
            {
                this.t.Abort();
                this.t = null;
            }
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer.Dispose();
                this.timer = null;
            }
            if (this.palettePlayService != null) this.palettePlayService = null;
            if (this.controlForm != null && !this.controlForm.IsDisposed)
            {
                if (this.controlForm.Controls != null)
                {
                    this.controlForm.Controls.Clear();
                }
                if (this.controlForm.BackgroundImage != null)
                {
                    this.controlForm.BackgroundImage.Dispose();
                    this.controlForm.BackgroundImage = null;
                }
                this.controlForm.Close();
                this.controlForm.Dispose();
                this.controlForm = null;
            }
            if (this.selectPictureForm != null && !this.selectPictureForm.IsDisposed)
            {
                // Cleared before the call: SelectPictureForm.CloseForm closes this form in turn.
                SelectPictureForm spf = this.selectPictureForm;
                this.selectPictureForm = null;
                spf.CloseForm();
            }
            // HeadImgList is cleared here and set to null below, after DisposeControl.
            if (AvatarPagerManager.HeadImgList != null)
            {
                AvatarPagerManager.HeadImgList.Clear();
            }
            this.DisposeControl();
            // These values are static and shared by every AvatarForm, so resetting them makes the
            // next form open on page 0 and, with HeadList null, fetch the list from the server.
            AvatarPagerManager.PageCount = 0;
            AvatarPagerManager.PageIdx = 0;
            AvatarPagerManager.PageSumCount = 0;
            AvatarPagerManager.HeadImgList = null;
            AvatarPagerManager.HeadList = null;
            this.Dispose();
        }

        /// <summary>
        /// 释放控件
        /// </summary>
        private void DisposeControl()
        {
            // Disposes each control's image before the control itself and then nulls the field, so
            // a second call skips those controls.
            if (this.picClose != null)
            {
                if (this.picClose.Image != null)
                    this.picClose.Image.Dispose();
                this.picClose.Dispose();
                this.picClose = null;
            }

            if (this.picCreateAvatar != null)
            {
                if (this.picCreateAvatar.Image != null)
                {
                    this.picCreateAvatar.Image.Dispose();
                    this.picCreateAvatar.Image = null;
                }

                this.picCreateAvatar.Dispose();
                this.picCreateAvatar = null;
            }
            if (this.picDelete != null)
            {
                if (this.picDelete.Image != null)
                {
                    this.picDelete.Image.Dispose();
                    this.picDelete.Image = null;
                }

                this.picDelete.Dispose();
                this.picDelete = null;
            }
            if (this.picGuangGao != null)
            {
                if (this.picGuangGao.Image != null)
                {
                    this.picGuangGao.Image.Dispose();
                    this.picGuangGao.Image = null;
                }

                this.picGuangGao.Dispose();
                this.picGuangGao = null;
            }
            if (this.picLeft != null)
            {
                if (this.picLeft.Image != null)
                {
                    this.picLeft.Image.Dispose();
                    this.picLeft.Image = null;
                }
                this.picLeft.Dispose();
                this.picLeft = null;
            }
            if (this.picRight != null)
            {
                if (this.picRight.Image != null)
                {
                    this.picRight.Image.Dispose();
                    this.picRight.Image = null;
                }
                this.picRight.Dispose();
                this.picRight = null;
            }
            if (this.pnlList != null)
            {
                if (this.pnlList.BackgroundImage != null)
                {
                    this.pnlList.BackgroundImage.Dispose();
                    this.pnlList.BackgroundImage = null;
                }

                this.pnlList.Dispose();
                this.pnlList = null;
            }
            if (this.lblMess != null)
            {
                this.lblMess.Dispose();
                this.lblMess = null;
            }
            if (this.lblPager != null)
            {
                this.lblPager.Dispose();
                this.lblPager = null;
            }
            //gc回收
            GC.Collect();
            GC.SuppressFinalize(this);
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Keeps the overlay at the (10, 17) offset LoadControl uses: a new top-left of (200, 100)
        /// puts controlForm at (210, 117). It does nothing once CloseForm has cleared controlForm.
        /// </summary>
        public void ControlFormMove(int x, int y)
        {
            if (controlForm != null)
                controlForm.Location = new Point(x + 10, y + 17);
        }

        /// <summary>
        /// 加载头像数量
        /// </summary>
        private void LoadAvatarCount()
        {
            //计算分页总数
            XmlDocument dStrSum = this.palettePlayService.GetHeadSumCount("<request><userId>" + CombinationParameter.UserId + "</userId><version>2</version></request>");
            // Only response code "1000" counts as success; otherwise the pager fields keep
            // whatever values they had, and timer_Tick stops only once PageCount is positive.
            if (dStrSum != null && dStrSum.SelectSingleNode("response") != null
                && dStrSum.SelectSingleNode("response").SelectSingleNode("code") != null
                && dStrSum.SelectSingleNode("response").SelectSingleNode("code").InnerText == "1000")
            {
                //此处问题：当前服务器返回的数量统计是总数，特色头像总数和上传头像总数
                //特色头像数量
                AvatarPagerManager.SysHeadSumNum = dStrSum.SelectSingleNode("response").SelectSingleNode("systemHeadNum") == null ? 0 : Convert.ToInt32(dStrSum.SelectSingleNode("response").SelectSingleNode("systemHeadNum").InnerText);
                //上传头像数量
                AvatarPagerManager.UploadHeadSumNum = dStrSum.SelectSingleNode("response").SelectSingleNode("uploadHeadNum") == null ? 0 : Convert.ToInt32(dStrSum.SelectSingleNode("response").SelectSingleNode("uploadHeadNum").InnerText);
                // PageSumCount is the total number of heads of both kinds, not a page count. A
                // missing systemHeadNum or uploadHeadNum counts as 0, and a non-numeric value
                // makes Convert.ToInt32 throw into LoadAvatar's catch, which closes the form.
                AvatarPagerManager.PageSumCount = AvatarPagerManager.SysHeadSumNum + AvatarPagerManager.UploadHeadSumNum;
                // Ceiling division: 13 heads with a page size of 8 give 13 / 8 + 1 = 2 pages, 16
                // heads give exactly 2, and 0 heads give 0 pages.
                AvatarPagerManager.PageCount = AvatarPagerManager.PageSumCount % AvatarPagerManager.PageSize == 0 ? AvatarPagerManager.PageSumCount / AvatarPagerManager.PageSize : AvatarPagerManager.PageSumCount / AvatarPagerManager.PageSize + 1;
            }
        }
        /// <summary>
        /// 加载列表
        /// </summary>
        private void LoadAvatarList()
        {
            // Fills the PageSize slots for AvatarPagerManager.PageIdx, from the caches when they
            // hold enough keys and otherwise from one server request. count is the number of slots
            // either branch handles, and it decides how many trailing slots the end of the method
            // marks empty.
            int i = 0;
            int count = 0;
            //判断缓存中是否有头像数据
            if (AvatarPagerManager.HeadList != null && (AvatarPagerManager.HeadList.Count >= AvatarPagerManager.PageSize * (AvatarPagerManager.PageIdx + 1) || AvatarPagerManager.HeadList.Count == AvatarPagerManager.PageSumCount))
            {
                // The cache is used when HeadList holds keys through the end of the current page,
                // or holds every head; keys are then taken by position from its key collection.
                ICollection<string> keys = AvatarPagerManager.HeadList.Keys;
                string[] keysArry = new string[keys.Count];
                keys.CopyTo(keysArry, 0);
                i = AvatarPagerManager.PageSize * AvatarPagerManager.PageIdx;
                // The last page shows only the remainder: with 13 heads, a page size of 8 and
                // PageIdx 1, i starts at 8 and count is 13 - 8 = 5, filling pic_0 to pic_4, and
                // the final loop marks pic_5 to pic_7 empty.
                count = (AvatarPagerManager.PageCount == AvatarPagerManager.PageIdx + 1 ? AvatarPagerManager.PageSumCount - i : AvatarPagerManager.PageSize);
                // A start index outside the keys returns before any slot is touched, and this also
                // skips the empty-slot loop.
                if (i < 0 || i > keysArry.Length - 1) return;
                for (int j = 0; j < count; j++)
                {
                    string key = keysArry[i];
                    // A key without a cached thumbnail URL is skipped; slot j keeps its old
                    // content while i still advances.
                    if (AvatarPagerManager.HeadImgList == null || !AvatarPagerManager.HeadImgList.ContainsKey(key))
                    {
                        i++;
                        continue;
                    }
                    PictureBox pic = this.pnlList.Controls["pic_" + j] as PictureBox;
                    pic.Image = null;
                    string imgUrl = AvatarPagerManager.HeadImgList[key];
                    // URLs without "50_50", which include every URL DisplayAvatar caches after
                    // rewriting one, are fetched through CombinationBll.GetImageByWebPath and
                    // scaled to 36 by 36; others go through ImageLocation.
                    if (imgUrl.IndexOf("50_50") < 0)
                    {
                        Image tmpImg = CombinationBll.GetImageByWebPath(imgUrl);
                        if (tmpImg != null)
                        {
                            Bitmap tmpBitmap = new Bitmap(tmpImg, 36, 36);
                            if (pic.Image != null) pic.Image.Dispose();
                            pic.Image = tmpBitmap;
                            pic.Tag = key;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(imgUrl))
                            pic.ImageLocation = AvatarPagerManager.HeadList[key];
                        else pic.ImageLocation = imgUrl;
                    }
                    pic.Tag = key;
                    i++;
                }
            }
            else
            {
                // The server branch needs the network flag; without it a message is shown and the
                // method returns with the slots unchanged.
                if (!Program.isNetwork)
                {
                    MessageBox.Show("您的网络未连接或网速过低,网络稳定使用会更流畅哦!^_^.", "温馨提示");
                    return;
                }
                // Only response code "1001" is accepted; any other reply leaves count at 0, so the
                // final loop marks every slot empty.
                string param = CombinationBll.GetAvatarListRequestXML();
                XmlDocument doc = this.palettePlayService.GetSysAndUpload(param);
                if (doc != null && doc.SelectSingleNode("response") != null
                    && doc.SelectSingleNode("response").SelectSingleNode("code") != null
                    && doc.SelectSingleNode("response").SelectSingleNode("code").InnerText == "1001")
                {
                    // Each sequenceId element describes one head: a value attribute for the id,
                    // plus child elements for the thumbnail path, the original path and the
                    // gender.
                    XmlNodeList xmlNodeList = doc.SelectSingleNode("response").SelectNodes("sequenceId");
                    if (xmlNodeList == null || xmlNodeList.Count < 1)
                    {
                        MessageBox.Show("没有查到头像信息");
                        return;
                    }
                    i = 0;
                    count = xmlNodeList.Count;
                    for (; i < count; i++)
                    {
                        XmlNode node = xmlNodeList[i];
                        if (node == null)
                            continue;
                        string buttonImagePath = node.SelectSingleNode("buttonImagePath") == null ? "" : node.SelectSingleNode("buttonImagePath").InnerText;
                        string originalImagePath = node.SelectSingleNode("originalImagePath") == null ? "" : node.SelectSingleNode("originalImagePath").InnerText;
                        string id = node.Attributes.GetNamedItem("value") == null ? "" : node.Attributes["value"].InnerText;
                        string gender = node.SelectSingleNode("gender") == null ? "" : node.SelectSingleNode("gender").InnerText;
                        // Keys join id and gender with '&', so id "7" and gender "1" give "7&1",
                        // the format that the click and delete handlers split.
                        string idAndGender = id + "&" + gender;
                        AvatarPagerManager.HeadList = AvatarPagerManager.HeadList == null ? new Dictionary<string, string>() : AvatarPagerManager.HeadList;
                        // A duplicate key keeps its first original path, but DisplayAvatar is
                        // still called for the duplicate's position.
                        if (!AvatarPagerManager.HeadList.ContainsKey(idAndGender))
                            AvatarPagerManager.HeadList.Add(idAndGender, originalImagePath);
                        // The reply holds the whole list, and each item is drawn into slot pic_i
                        // by its position in the reply.
                        DisplayAvatar(buttonImagePath, idAndGender, i);
                    }
                }
            }
            // Slots past count get the "nullImg" tag and the Resources.全透明 image, and the click
            // and hover handlers ignore that tag.
            if (count < AvatarPagerManager.PageSize)
            {
                for (int j = 0; j < AvatarPagerManager.PageSize - count; j++)
                    DisplayAvatar("null", "nullImg", count + j);
            }
        }
        /// <summary>
        /// 翻页按钮控制
        /// </summary>
        private void PageButtonControl()
        {
            // The right arrow is enabled only while a later page exists, and the left only after
            // the first page: PageIdx 1 of 2 pages disables right and enables left. Disabling
            // always swaps in the greyed image, while enabling swaps images only when the arrow
            // was disabled.
            if (!(AvatarPagerManager.PageIdx < AvatarPagerManager.PageCount - 1))
            {
                this.picRight.Enabled = false;
                this.picRight.Image.Dispose();
                picRight.Image = Resources.向右翻页不可点;
            }
            else if (!this.picRight.Enabled)
            {
                this.picRight.Enabled = true;
                this.picRight.Image.Dispose();
                picRight.Image = Resources.向右翻页;
            }
            if (AvatarPagerManager.PageIdx > 0)
            {
                if (!this.picLeft.Enabled)
                {
                    this.picLeft.Enabled = true;
                    this.picLeft.Image.Dispose();
                    picLeft.Image = Resources.向左翻页;
                }
            }
            else
            {
                this.picLeft.Enabled = false;
                this.picLeft.Image.Dispose();
                picLeft.Image = Resources.向左翻页不可点;
            }

        }

        /// <summary>
        /// 生成头像框
        /// </summary>
        private void DisplayPictureBox()
        {
            // Creates PageSize AbnormityPictureBox slots named pic_0 onward in a grid four wide;
            // LoadAvatarList and DisplayAvatar look them up by these names.
            for (int i = 0; i < AvatarPagerManager.PageSize; i++)
            {
                AbnormityPictureBox pic = new AbnormityPictureBox();
                pic.BackgroundImage = Resources.白;
                pic.Image = Properties.Resources.tubiao;
                pic.ErrorImage = Properties.Resources.tubiao;
                pic.Cursor = Cursors.Hand;
                pic.Name = "pic_" + i;
                pic.Size = new Size(40, 40);
                pic.BackColor = Color.Transparent;
                pic.SizeMode = PictureBoxSizeMode.CenterImage;
                // Every slot shares the same click, move and leave handlers, which tell the slots
                // apart by Tag.
                pic.Click += new EventHandler(picAvatarItem_Click);
                pic.MouseMove += new MouseEventHandler(pic_MouseMove);
                pic.MouseLeave += new EventHandler(pic_MouseLeave);
                int col = i;
                int row = i/4;                          
                col = i % 4 == 0 ? 0 : i % 4;
                // Slots are 40 pixels square on a 38-pixel column pitch plus one pixel per column,
                // and 40-pixel rows plus one pixel per row: slot 5 is at row 1, column 1, so x = 6
                // + 38 + 1 = 45 and y = 8 + 40 + 1 = 49.
                int locX = 6 + col * 38;
                if (col != 0) locX = locX + col;
                int locY = 8 + 40 * row;
                if (row > 0) locY = locY + row;
                pic.Location = new Point(locX, locY);
                this.pnlList.Controls.Add(pic);
            }
        }

        /// <summary>
        /// 显示头像
        /// </summary>
        /// <param name="buttonImagePath"></param>
        /// <param name="idAndGender"></param>
        /// <param name="i"></param>
        private void DisplayAvatar(string buttonImagePath, string idAndGender, int i)
        {
            // An empty path returns before the slot is touched; the empty-slot call passes "null"
            // so that it gets past this check.
            if (string.IsNullOrEmpty(buttonImagePath)) return;
            // pic is null when i is not below PageSize, because only pic_0 up to pic_(PageSize -
            // 1) exist; its first use below then throws into the catch.
            PictureBox pic = this.pnlList.Controls["pic_" + i] as PictureBox;
            try
            {
                if (idAndGender == "nullImg")
                {
                    pic.Image = Resources.全透明;
                    pic.Tag = "nullImg";
                }
                else if (idAndGender != "oneImg")
                {
                    // The first time a key is seen, its thumbnail URL is worked out and cached in
                    // HeadImgList; later calls reuse the cached URL through ImageLocation.
                    if (AvatarPagerManager.HeadImgList == null || !AvatarPagerManager.HeadImgList.ContainsKey(idAndGender))
                    {
                        string newImageLocatin = buttonImagePath;
                        if (buttonImagePath.IndexOf("50_50") > -1)//下载服务器端图片
                        {
                            // A path such as "img/a50_50.jpg" loses "50_50" and becomes
                            // "img/a.jpg", and then "36_36" goes before the last dot: "img/a" +
                            // "36_36" + ".jpg" = "img/a36_36.jpg". Exactly four characters from
                            // the last dot are kept, so a shorter tail throws into the catch.
                            buttonImagePath = buttonImagePath.Replace("50_50", "");
                            newImageLocatin = buttonImagePath.Substring(0, buttonImagePath.LastIndexOf("."));
                            newImageLocatin = newImageLocatin + "36_36" + buttonImagePath.Substring(buttonImagePath.LastIndexOf("."), 4);
                            pic.ImageLocation = newImageLocatin;
                        }
                        else
                        {
                            // Other paths are fetched at once and scaled to 36 by 36, and the
                            // cached URL is then the original path.
                            Image tmpImg = CombinationBll.GetImageByWebPath(buttonImagePath);
                            if (tmpImg != null)
                            {
                                Bitmap tmpBitmap = new Bitmap(tmpImg, 36, 36);
                                if (pic.Image != null) pic.Image.Dispose();
                                pic.Image = tmpBitmap;
                                pic.Tag = idAndGender;
                            }
                        }
                        pic.Tag = idAndGender;
                        AvatarPagerManager.HeadImgList = AvatarPagerManager.HeadImgList == null ? new Dictionary<string, string>() : AvatarPagerManager.HeadImgList;
                        // Add throws on a duplicate key, but the check above lets a key reach this
                        // line only when it is absent.
                        AvatarPagerManager.HeadImgList.Add(idAndGender, newImageLocatin);
                    }
                    else
                    {
                        pic.ImageLocation = AvatarPagerManager.HeadImgList[idAndGender];
                        pic.Tag = idAndGender;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the slot keeps whatever was set
                // before the failure.
                Console.WriteLine(ex.Message);
            }
        }

        #endregion


        #region 图片抗锯齿
        /// <summary>
        /// 用来实现动画效果[阴影/淡入淡出] 和 透明效果 的接口函数UpdateLayeredWindow
        /// 函数解释 http://msdn.microsoft.com/library/default.asp?url=/library/en-us/winui/winui/windowsuserinterface/windowing/layeredwindows.asp
        /// </summary>
        /// <param name="bitmap">32位带Alpha通道的图片</param>
        public void SetBits(Bitmap bitmap)
        {
            // Returns silently until the window handle exists, because UpdateLayeredWindow needs
            // Handle and the layered style added in CreateParams.
            if (!haveHandle) return;

            // Only canonical formats with an alpha channel are accepted, because ULW_ALPHA blends
            // using each pixel's alpha.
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

                // The background colour given to GetHbitmap has zero alpha, so transparent pixels
                // stay transparent; the GDI bitmap is selected into a screen-compatible memory DC,
                // because UpdateLayeredWindow reads its source from a DC.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
                oldBits = Win32.SelectObject(memDc, hBitmap);

                blendFunc.BlendOp = Win32.AC_SRC_OVER;
                // A SourceConstantAlpha of 255 adds no extra fading, so the visible opacity comes
                // only from each pixel's alpha.
                blendFunc.SourceConstantAlpha = 255;
                blendFunc.AlphaFormat = Win32.AC_SRC_ALPHA;
                blendFunc.BlendFlags = 0;

                // The same call also moves the layered window to this form's Left and Top and
                // sizes it to the bitmap.
                Win32.UpdateLayeredWindow(Handle, screenDC, ref topLoc, ref bitMapSize, memDc, ref srcLoc, 0, ref blendFunc, Win32.ULW_ALPHA);
            }
            finally
            {
                // The previous object is selected back before the bitmap is deleted, because GDI
                // should not delete a bitmap that is still selected into a DC; the bitmap passed
                // in is disposed, so callers must not use it afterwards.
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
        /// WS_EX_LAYERED must already be set when the window is created for UpdateLayeredWindow in
        /// SetBits to work.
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
        /// haveHandle is set only after base.OnHandleCreated, and SetBits checks it before using
        /// Handle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.UpdateStyles();
            base.OnHandleCreated(e);
            this.haveHandle = true;
        }

        private bool haveHandle = false;

        /// <summary>
        /// Nothing here assigns it, so it stays null and the Dispose override skips its Dispose
        /// call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void SetStyles()
        {
            this.SetStyle(
              ControlStyles.UserPaint |
              ControlStyles.ResizeRedraw |
              ControlStyles.SupportsTransparentBackColor |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.OptimizedDoubleBuffer,
              true);
            this.SetStyle(ControlStyles.Selectable, false);
            this.UpdateStyles();
        }
        #endregion
    }
}
