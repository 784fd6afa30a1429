using System;
using System.Drawing;
using System.Windows.Forms;

namespace PCMainForms
{
    /// <summary>
    /// 系统提示框：照片审核提示图片（IsFlash），QQ/MSN粘贴发送提示（IsQQ、IsMSN，可选择不再提示）
    /// </summary>
    public class SysPrompt : Form
    {
        private PictureBox picPrompt = new PictureBox();
        private Label lblPrompt = new Label();
        private CheckBox chkNoMore = new CheckBox();
        private Button btnOK = new Button();
        //提示类型：0图片 1QQ 2MSN
        private int promptType = 0;

        public SysPrompt()
        {
            picPrompt.Location = new Point(0, 0);
            picPrompt.SizeMode = PictureBoxSizeMode.AutoSize;
            lblPrompt.Location = new Point(12, 12);
            lblPrompt.Size = new Size(276, 60);
            lblPrompt.Font = new Font("黑体", 10F);
            chkNoMore.Text = "不再提示";
            chkNoMore.AutoSize = true;
            btnOK.Text = "确定";
            btnOK.Size = new Size(75, 24);
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(picPrompt);
            Controls.Add(lblPrompt);
            Controls.Add(chkNoMore);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "温馨提示";
            FormClosing += new FormClosingEventHandler(SysPrompt_FormClosing);
        }

        /// <summary>
        /// 显示提示图片（照片太黑、正确照片示例等），窗体大小随图片
        /// </summary>
        public void IsFlash(Image prompt)
        {
            promptType = 0;
            if (picPrompt.Image != null)
                picPrompt.Image.Dispose();
            picPrompt.Image = prompt;
            picPrompt.Visible = true;
            lblPrompt.Visible = false;
            chkNoMore.Visible = false;
            btnOK.Location = new Point(prompt.Width - 85, prompt.Height + 8);
            ClientSize = new Size(prompt.Width, prompt.Height + 40);
        }

        /// <summary>
        /// 图片已复制，提示在QQ聊天窗口中粘贴发送
        /// </summary>
        public void IsQQ()
        {
            ShowText(1, "图片已复制,请在QQ聊天窗口中按Ctrl+V粘贴发送!^_^");
        }

        /// <summary>
        /// 图片已复制，提示在MSN聊天窗口中粘贴发送
        /// </summary>
        public void IsMSN()
        {
            ShowText(2, "图片已复制,请在MSN聊天窗口中按Ctrl+V粘贴发送!^_^");
        }

        private void ShowText(int type, string text)
        {
            promptType = type;
            picPrompt.Visible = false;
            lblPrompt.Text = text;
            lblPrompt.Visible = true;
            chkNoMore.Checked = false;
            chkNoMore.Location = new Point(12, 84);
            chkNoMore.Visible = true;
            btnOK.Location = new Point(213, 80);
            ClientSize = new Size(300, 116);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 选了不再提示时关闭对应的QQ/MSN提示
        /// </summary>
        private void SysPrompt_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (chkNoMore.Checked && promptType == 1)
                Program.isShowQQ = false;
            if (chkNoMore.Checked && promptType == 2)
                Program.isShowMSN = false;
        }
    }
}
