namespace PCMainForms
{
    partial class AdjustmentPictureForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdjustmentPictureForm));
            this.pnlAdjustment = new System.Windows.Forms.Panel();
            this.picOK = new System.Windows.Forms.PictureBox();
            this.picReturn = new System.Windows.Forms.PictureBox();
            this.picRight = new System.Windows.Forms.PictureBox();
            this.picLeft = new System.Windows.Forms.PictureBox();
            this.picJian = new System.Windows.Forms.PictureBox();
            this.picJia = new System.Windows.Forms.PictureBox();
            this.pbHeadPicture = new System.Windows.Forms.PictureBox();
            this.picClose = new System.Windows.Forms.PictureBox();
            this.pnlGender2 = new System.Windows.Forms.Panel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.picGenderOK = new System.Windows.Forms.PictureBox();
            this.picGenderReturn = new System.Windows.Forms.PictureBox();
            this.picFemale = new System.Windows.Forms.PictureBox();
            this.picMale = new System.Windows.Forms.PictureBox();
            this.pnlPhotoBG = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReturn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJian)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJia)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGenderOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGenderReturn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFemale)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMale)).BeginInit();
            this.pnlPhotoBG.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAdjustment
            // 
            this.pnlAdjustment.Location = new System.Drawing.Point(0, 0);
            this.pnlAdjustment.Name = "pnlAdjustment";
            this.pnlAdjustment.Size = new System.Drawing.Size(200, 100);
            this.pnlAdjustment.TabIndex = 0;
            // 
            // picOK
            // 
            this.picOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picOK.Location = new System.Drawing.Point(215, 145);
            this.picOK.Name = "picOK";
            this.picOK.Size = new System.Drawing.Size(75, 24);
            this.picOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picOK.TabIndex = 16;
            this.picOK.TabStop = false;
            this.picOK.Click += new System.EventHandler(this.btnConfirm_Click);
            this.picOK.MouseLeave += new System.EventHandler(this.picOK_MouseLeave);
            this.picOK.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picOK_MouseMove);
            // 
            // picReturn
            // 
            this.picReturn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picReturn.Location = new System.Drawing.Point(8, 145);
            this.picReturn.Name = "picReturn";
            this.picReturn.Size = new System.Drawing.Size(75, 24);
            this.picReturn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picReturn.TabIndex = 16;
            this.picReturn.TabStop = false;
            this.picReturn.Click += new System.EventHandler(this.btnReturn_Click);
            this.picReturn.MouseLeave += new System.EventHandler(this.picReturn_MouseLeave);
            this.picReturn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picReturn_MouseMove);
            // 
            // picRight
            // 
            this.picRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picRight.Location = new System.Drawing.Point(110, 106);
            this.picRight.Name = "picRight";
            this.picRight.Size = new System.Drawing.Size(27, 27);
            this.picRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picRight.TabIndex = 16;
            this.picRight.TabStop = false;
            this.picRight.MouseLeave += new System.EventHandler(this.picRight_MouseLeave);
            this.picRight.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picRight_MouseMove);
            // 
            // picLeft
            // 
            this.picLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLeft.Location = new System.Drawing.Point(77, 106);
            this.picLeft.Name = "picLeft";
            this.picLeft.Size = new System.Drawing.Size(27, 27);
            this.picLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLeft.TabIndex = 16;
            this.picLeft.TabStop = false;
            this.picLeft.MouseLeave += new System.EventHandler(this.picLeft_MouseLeave);
            this.picLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picLeft_MouseMove);
            // 
            // picJian
            // 
            this.picJian.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picJian.Location = new System.Drawing.Point(43, 106);
            this.picJian.Name = "picJian";
            this.picJian.Size = new System.Drawing.Size(27, 27);
            this.picJian.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picJian.TabIndex = 16;
            this.picJian.TabStop = false;
            this.picJian.MouseLeave += new System.EventHandler(this.picJian_MouseLeave);
            this.picJian.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picJian_MouseMove);
            // 
            // picJia
            // 
            this.picJia.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picJia.Location = new System.Drawing.Point(12, 106);
            this.picJia.Name = "picJia";
            this.picJia.Size = new System.Drawing.Size(27, 27);
            this.picJia.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picJia.TabIndex = 20;
            this.picJia.TabStop = false;
            this.picJia.MouseLeave += new System.EventHandler(this.picJia_MouseLeave);
            this.picJia.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picJia_MouseMove);
            // 
            // pbHeadPicture
            // 
            this.pbHeadPicture.BackColor = System.Drawing.SystemColors.Window;
            this.pbHeadPicture.Location = new System.Drawing.Point(0, 0);
            this.pbHeadPicture.Name = "pbHeadPicture";
            this.pbHeadPicture.Size = new System.Drawing.Size(120, 91);
            this.pbHeadPicture.TabIndex = 18;
            this.pbHeadPicture.TabStop = false;
            this.pbHeadPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbHeadPicture_MouseDown);
            this.pbHeadPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbHeadPicture_MouseMove);
            this.pbHeadPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbHeadPicture_MouseUp);
            // 
            // picClose
            // 
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.BackgroundImage = PCMainForms.Properties.Resources.close;
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.Image = ((System.Drawing.Image)(resources.GetObject("picClose.Image")));
            this.picClose.Location = new System.Drawing.Point(300, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(41, 36);
            this.picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picClose.TabIndex = 16;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            // 
            // pnlGender2
            // 
            this.pnlGender2.Location = new System.Drawing.Point(0, 0);
            this.pnlGender2.Name = "pnlGender2";
            this.pnlGender2.Size = new System.Drawing.Size(200, 100);
            this.pnlGender2.TabIndex = 0;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblMessage.ForeColor = System.Drawing.Color.FromArgb(184, 175, 178);
            this.lblMessage.Location = new System.Drawing.Point(15, 7);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(88, 16);
            this.lblMessage.TabIndex = 19;
            this.lblMessage.Text = "请选择性别：";
            // 
            // picGenderOK
            // 
            this.picGenderOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picGenderOK.Image = PCMainForms.Properties.Resources.确定;
            this.picGenderOK.Location = new System.Drawing.Point(215, 145);
            this.picGenderOK.Name = "picGenderOK";
            this.picGenderOK.Size = new System.Drawing.Size(74, 24);
            this.picGenderOK.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picGenderOK.TabIndex = 16;
            this.picGenderOK.TabStop = false;
            this.picGenderOK.Click += new System.EventHandler(this.btnConfirm2_Click);
            this.picGenderOK.MouseLeave += new System.EventHandler(this.picGenderOK_MouseLeave);
            this.picGenderOK.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picGenderOK_MouseMove);
            // 
            // picGenderReturn
            // 
            this.picGenderReturn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picGenderReturn.Image = PCMainForms.Properties.Resources.返回;
            this.picGenderReturn.Location = new System.Drawing.Point(8, 145);
            this.picGenderReturn.Name = "picGenderReturn";
            this.picGenderReturn.Size = new System.Drawing.Size(74, 24);
            this.picGenderReturn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picGenderReturn.TabIndex = 16;
            this.picGenderReturn.TabStop = false;
            this.picGenderReturn.Click += new System.EventHandler(this.btnReturnGender_Click);
            this.picGenderReturn.MouseLeave += new System.EventHandler(this.picGenderReturn_MouseLeave);
            this.picGenderReturn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picGenderReturn_MouseMove);
            // 
            // picFemale
            // 
            this.picFemale.BackColor = System.Drawing.Color.Transparent;
            this.picFemale.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picFemale.Image = PCMainForms.Properties.Resources.female;
            this.picFemale.Location = new System.Drawing.Point(160, 30);
            this.picFemale.Name = "picFemale";
            this.picFemale.Size = new System.Drawing.Size(100, 100);
            this.picFemale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picFemale.TabIndex = 17;
            this.picFemale.TabStop = false;
            this.picFemale.Click += new System.EventHandler(this.btnFemale_Click);
            this.picFemale.MouseLeave += new System.EventHandler(this.picFemale_MouseLeave);
            this.picFemale.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picFemale_MouseMove);
            // 
            // picMale
            // 
            this.picMale.BackColor = System.Drawing.Color.Transparent;
            this.picMale.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMale.Image = PCMainForms.Properties.Resources.male;
            this.picMale.Location = new System.Drawing.Point(35, 30);
            this.picMale.Name = "picMale";
            this.picMale.Size = new System.Drawing.Size(100, 100);
            this.picMale.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMale.TabIndex = 17;
            this.picMale.TabStop = false;
            this.picMale.Click += new System.EventHandler(this.btnMale_Click);
            this.picMale.MouseLeave += new System.EventHandler(this.picMale_MouseLeave);
            this.picMale.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picMale_MouseMove);
            // 
            // pnlPhotoBG
            // 
            this.pnlPhotoBG.BackColor = System.Drawing.Color.Transparent;
            this.pnlPhotoBG.Controls.Add(this.pbHeadPicture);
            this.pnlPhotoBG.Location = new System.Drawing.Point(28, 13);
            this.pnlPhotoBG.Name = "pnlPhotoBG";
            this.pnlPhotoBG.Size = new System.Drawing.Size(91, 85);
            this.pnlPhotoBG.TabIndex = 0;
            // 
            // AdjustmentPictureForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = PCMainForms.Properties.Resources.面板;
            this.ClientSize = new System.Drawing.Size(325, 190);
            this.Controls.Add(this.picClose);
            this.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AdjustmentPictureForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "调整相片窗体";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AdjustmentPictureForm_FormClosing);
            this.Load += new System.EventHandler(this.AdjustmentPictureForm_Load);
            this.Click += new System.EventHandler(this.AdjustmentPictureForm_Click);
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReturn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJian)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picJia)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeadPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGenderOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picGenderReturn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFemale)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMale)).EndInit();
            this.pnlPhotoBG.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox picJiaoCheng;
        private System.Windows.Forms.PictureBox pbHeadPicture;
        private System.Windows.Forms.PictureBox picClose;
        private System.Windows.Forms.PictureBox picJia;
        private System.Windows.Forms.PictureBox picJian;
        private System.Windows.Forms.PictureBox picLeft;
        private System.Windows.Forms.PictureBox picRight;
        private System.Windows.Forms.PictureBox picOK;
        private System.Windows.Forms.PictureBox picReturn;
        private System.Windows.Forms.PictureBox picMale;
        private System.Windows.Forms.PictureBox picFemale;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.PictureBox picGenderOK;
        private System.Windows.Forms.PictureBox picGenderReturn;
        private System.Windows.Forms.Panel pnlPhotoBG;
    }
}
