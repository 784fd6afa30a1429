namespace PCMainForms
{
    partial class PhotoGarph
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PhotoGarph));
            this.tmrCountdown = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // tmrCountdown
            // 
            this.tmrCountdown.Interval = 1000;
            this.tmrCountdown.Tick += new System.EventHandler(this.tmrCountdown_Tick);
            // 
            // PhotoGarph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::PCMainForms.Properties.Resources.photo_back;
            this.ClientSize = new System.Drawing.Size(585, 388);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PhotoGarph";
            this.Text = "拍照";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PhotoGarph_FormClosing);
            this.Load += new System.EventHandler(this.PhotoGarph_Load);
            this.VisibleChanged += new System.EventHandler(this.PhotoGarph_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblCountdown;
        private System.Windows.Forms.Panel pnlPhone;
        private System.Windows.Forms.PictureBox picDengDai;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.PictureBox picGarph;
        private System.Windows.Forms.PictureBox picReturn;
        private System.Windows.Forms.PictureBox picDisplay;
        private System.Windows.Forms.Panel pnlTime;
        private AbnormityPictureBox picOK;
        public System.Windows.Forms.Form controlForm;
        private System.Windows.Forms.Timer tmrCountdown;
    }
}
