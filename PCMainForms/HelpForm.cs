/*
 * A fixed-size dialog with one static label of usage tips, filling the client area inside a
 * 12-pixel padding. The form cannot be resized, maximized or minimized.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PCMainForms
{
    /// <summary>
    /// 帮助窗体
    /// </summary>
    public class HelpForm : Form
    {
        public HelpForm()
        {
            Label lblHelp = new Label();
            lblHelp.Dock = DockStyle.Fill;
            lblHelp.Padding = new Padding(12);
            lblHelp.Font = new Font("黑体", 10F);
            // Lines are broken with CR-LF pairs, and the label wraps any longer line to the form's
            // width.
            lblHelp.Text = "小人儿说使用帮助\r\n\r\n"
                + "1. 在小人儿下方的输入框里写一句话，按回车或点击回车图标，小人儿就会把它画成图片。\r\n"
                + "2. 在图片上点右键：复制图片，发送到QQ、MSN，分享到新浪微博、腾讯微博、人人网或官方网站。\r\n"
                + "3. 点击小人儿头像按钮可以选择头像，也可以用照片制作自己的头像。\r\n"
                + "4. 在小人儿身上按住左键可以拖动，点右键打开系统菜单：帮助、建议、注销、最小化、退出。";
            Controls.Add(lblHelp);
            ClientSize = new Size(420, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            Text = "帮助";
        }
    }
}
