using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PCMainForms.Properties;

namespace PCMainForms
{
    partial class AvatarForm
    {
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.picClose = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.SuspendLayout();
            
            //控制按钮
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.Image = Properties.Resources.close;
            this.picClose.Location = new System.Drawing.Point(300, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(21, 21);
            this.picClose.TabIndex = 18;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // AvatarForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 191);
            this.Controls.Add(this.picClose);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AvatarForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "AvatarForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AvatarForm_FormClosing);
            this.Load += new System.EventHandler(this.AvatarForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
