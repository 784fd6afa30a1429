/*
 * A small fixed dialog showing the current user's remaining invitations and how many people were
 * invited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PCMainForms
{
    /// <summary>
    /// 邀请公测窗体：显示剩余的邀请机会
    /// </summary>
    public class InviteForm : Form
    {
        public InviteForm()
        {
            Label lblInvite = new Label();
            lblInvite.Dock = DockStyle.Fill;
            lblInvite.Padding = new Padding(12);
            lblInvite.Font = new Font("黑体", 10F);
            // The counts are read once, when the form is built, so an open form keeps showing
            // those values after they change.
            lblInvite.Text = "邀请公测\r\n\r\n您还有" + UserInfoManager.CurrentUser.RemainderInvite + "次邀请机会,已邀请" + UserInfoManager.CurrentUser.InvitedNum + "人。";
            Controls.Add(lblInvite);
            ClientSize = new Size(280, 120);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            // A manual start position means the form appears wherever the caller sets Location
            // before showing it.
            StartPosition = FormStartPosition.Manual;
            Text = "邀请码";
        }
    }
}
