using System;
using System.Drawing;
using System.Windows.Forms;
using Bll;
using PCMainForms.Properties;

namespace PCMainForms
{
    /// <summary>
    /// 登录窗体：分层背景窗体 + 放输入框和按钮的controlForm
    /// </summary>
    public class LoginForm : TransKuangForm
    {
        /// <summary>
        /// 放输入控件的窗体
        /// </summary>
        public Form controlForm;
        private TextBox txtUserName;
        private TextBox txtPassword;

        public LoginForm()
        {
            Name = "LoginForm";
            Text = "小人儿说 登录";
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            backImage = Resources.面板;
            Program.loginFormInfo = this;
            VisibleChanged += new EventHandler(LoginForm_VisibleChanged);
        }

        private void LoginForm_VisibleChanged(object sender, EventArgs e)
        {
            // The form is rebuilt only when controlForm is missing, disposed or emptied, so hiding
            // and showing again keeps what was typed.
            if (Visible && (controlForm == null || controlForm.IsDisposed || controlForm.Controls.Count == 0))
                LoadControl();
        }

        /// <summary>
        /// 初始化（或重新生成）controlForm上的登录控件并显示
        /// </summary>
        public void LoadControl()
        {
            // An existing controlForm is reused and replaced only once it has been disposed.
            if (controlForm == null || controlForm.IsDisposed)
                controlForm = new Form();
            // Clearing first stops repeated calls from stacking duplicate controls. The
            // txtUserName and txtPassword fields point to new boxes after each call.
            controlForm.Controls.Clear();
            Label lblTitle = new Label();
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("黑体", 12F);
            lblTitle.ForeColor = ColorTranslator.FromHtml("#e61982");
            lblTitle.Location = new Point(20, 12);
            lblTitle.Text = "登录小人儿说";
            Label lblUserName = new Label();
            lblUserName.AutoSize = true;
            lblUserName.Location = new Point(20, 50);
            lblUserName.Text = "用户名:";
            txtUserName = new TextBox();
            txtUserName.Location = new Point(80, 47);
            txtUserName.Size = new Size(180, 21);
            txtUserName.Name = "txtUserName";
            Label lblPassword = new Label();
            lblPassword.AutoSize = true;
            lblPassword.Location = new Point(20, 85);
            lblPassword.Text = "密  码:";
            txtPassword = new TextBox();
            txtPassword.Location = new Point(80, 82);
            txtPassword.Size = new Size(180, 21);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.KeyDown += new KeyEventHandler(txtPassword_KeyDown);
            PictureBox picLogin = ImageButton("picLogin", Resources.确定, new Point(146, 120), new EventHandler(picLogin_Click));
            PictureBox picClose = ImageButton("picClose", Resources.close, new Point(268, 0), new EventHandler(picClose_Click));
            LoadControlForm(controlForm, lblTitle, lblUserName, txtUserName, lblPassword, txtPassword, picLogin, picClose);
            // This offset of (10, 20) from this form is applied only here, each time LoadControl
            // runs.
            controlForm.Location = new Point(Location.X + 10, Location.Y + 20);
            // Show(this) makes this form the owner of controlForm. The guard skips showing it
            // again when it is already visible.
            if (!controlForm.Visible)
                controlForm.Show(this);
            // Focus is set after Show, because an input box on a form that is not shown cannot
            // take focus.
            txtUserName.Focus();
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                picLogin_Click(sender, e);
        }

        /// <summary>
        /// 登录：保存用户，第一次登录打开教程，否则打开主窗体
        /// </summary>
        private void picLogin_Click(object sender, EventArgs e)
        {
            // Only the user name is trimmed. Spaces in the password count.
            if (txtUserName.Text.Trim() == "" || txtPassword.Text == "")
            {
                MessageBox.Show("请输入用户名和密码!", "温馨提示");
                return;
            }
            UserInfo user = new UserInfoManager().GetUserByNameAndPass(txtUserName.Text.Trim(), txtPassword.Text);
            // A null user covers both wrong credentials and network failure, so only the password
            // is cleared.
            if (user == null)
            {
                MessageBox.Show("用户名或密码错误,或网络未连接!", "温馨提示");
                txtPassword.Text = "";
                return;
            }
            Register.CurrentUserID = user.UserId.ToString();
            CombinationParameter.UserId = "SimsTalk_PC_" + Register.CurrentUserID;
            Register.LoginTime = DateTime.Now.ToString();
            Register.Version = SystemAttribute.VersionCode;
            StatisticsData.LoginData(DateTime.Now, 0);
            // Any value other than "false", including an unset one, counts as a first login. The
            // flag is cleared and saved before the tutorial opens, so it appears only once.
            bool isOpenTutorial = Register.IsOpenTutorial != "false";
            Register.IsOpenTutorial = "false";
            RegisterOperator.setRegister();
            txtPassword.Text = "";
            controlForm.Hide();
            Hide();
            if (isOpenTutorial)
                new TutorialIndexForm().Show();
            else
                new IndexForm().Show();
        }

        private void picClose_Click(object sender, EventArgs e)
        {
            // This exits the whole application, not just this form.
            Application.Exit();
        }
    }
}
