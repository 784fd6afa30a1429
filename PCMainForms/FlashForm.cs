/*
 * Shows the avatar the server generated from an uploaded photo and lets the user accept or dismiss
 * it. Each time the form becomes visible, it registers itself in Program.DicChildForm and builds a
 * separate owned control form with the image and buttons when needed. It then downloads the image
 * at combPath and positions the control form over itself. Both OK and Close return to the main
 * form through BackToIndexForm; OK first makes combPath the current head in CombinationParameter
 * and Register.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Bll;
using PCMainForms.Properties;

namespace PCMainForms
{
    /// <summary>
    /// 头像生成结果窗体：显示服务器生成的头像，确定后设为当前头像
    /// </summary>
    public class FlashForm : TransKuangForm
    {
        //上传照片返回的头像ID
        public string headIDNode;
        //生成的头像地址
        public string combPath;
        /// <summary>
        /// A separate form holding the controls, kept at an offset over this one by
        /// ControlFormMove. picHead lives on it and exists only after LoadControl.
        /// </summary>
        public Form controlForm;
        public AdjustmentPictureForm scf;
        private PictureBox picHead;

        public FlashForm()
        {
            Name = "FlashForm";
            backImage = Resources.面板;
            VisibleChanged += new EventHandler(FlashForm_VisibleChanged);
        }

        /// <summary>
        /// 每次显示时登记窗体、显示新头像，主窗体退出等待状态
        /// </summary>
        private void FlashForm_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the form also raises VisibleChanged; only showing it does the work below.
            if (!Visible)
                return;
            if (Program.DicChildForm == null)
                Program.DicChildForm = new Dictionary<string, Form>();
            if (!Program.DicChildForm.ContainsKey("FlashForm"))
                Program.DicChildForm.Add("FlashForm", this);
            // Rebuilt whenever absent or disposed, which also creates picHead before it is read
            // next.
            if (controlForm == null || controlForm.IsDisposed)
                LoadControl();
            // The previous download is disposed before replacement. A failed download leaves the
            // box empty, since GetImageByWebPath returns null.
            if (picHead.Image != null)
                picHead.Image.Dispose();
            picHead.Image = CombinationBll.GetImageByWebPath(combPath);
            controlForm.Visible = true;
            ControlFormMove();
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(1, true);
                Program.indexFormInfo.lastManagerTime = DateTime.Now;
            }
        }

        private void LoadControl()
        {
            controlForm = new Form();
            Label lblTip = new Label();
            lblTip.AutoSize = true;
            lblTip.Font = new Font("黑体", 10F);
            lblTip.Location = new Point(150, 30);
            lblTip.Text = "您的新头像:";
            picHead = new PictureBox();
            picHead.Location = new Point(10, 10);
            picHead.Size = new Size(131, 131);
            picHead.SizeMode = PictureBoxSizeMode.Zoom;
            picHead.Name = "picHead";
            PictureBox picOK = ImageButton("picOK", Resources.确定, new Point(150, 110), new EventHandler(picOK_Click));
            PictureBox picClose = ImageButton("picClose", Resources.close, new Point(268, 0), new EventHandler(picClose_Click));
            LoadControlForm(controlForm, lblTip, picHead, picOK, picClose);
            // Show(this) makes this form its owner, so the control form stays above it and is
            // minimized and closed with it.
            controlForm.Show(this);
        }

        /// <summary>
        /// 控制窗体跟随本窗体
        /// </summary>
        public void ControlFormMove()
        {
            if (controlForm != null && !controlForm.IsDisposed)
                controlForm.Location = new Point(Location.X + 10, Location.Y + 20);
        }

        /// <summary>
        /// 确定：新头像设为当前头像，关闭制作头像的窗体
        /// </summary>
        private void picOK_Click(object sender, EventArgs e)
        {
            // Gender is read before BackToIndexForm and written back after it.
            // CombinationParameter.Gender therefore ends as it was when OK was clicked, whatever
            // that call path does to it.
            string gender = CombinationParameter.Gender;
            CombinationParameter.Head = combPath;
            Register.SelectedHead = combPath;
            Register.SelectedHeadGender = gender;
            StatisticsData.HeadData(1, -1);
            if (Program.indexFormInfo != null)
                Program.indexFormInfo.isNewAvatar = true;
            BackToIndexForm();
            CombinationParameter.Gender = gender;
        }

        private void picClose_Click(object sender, EventArgs e)
        {
            BackToIndexForm();
        }

        private void BackToIndexForm()
        {
            Program.DicChildFormClear();
            if (Program.indexFormInfo != null)
            {
                Program.indexFormInfo.SettingForm(3, false);
                Program.indexFormInfo.OpenControls();
            }
        }

        /// <summary>
        /// 关闭窗体并释放资源（不改动Program.DicChildForm）
        /// </summary>
        public void CloseFunction()
        {
            if (picHead != null && picHead.Image != null)
            {
                picHead.Image.Dispose();
                picHead.Image = null;
            }
            if (controlForm != null)
            {
                controlForm.Close();
                controlForm.Dispose();
                controlForm = null;
            }
            Close();
            Dispose();
        }
    }
}
