/*
 * A PictureBox clipped to the same rounded-corner shape as AbnormityForm, rebuilt whenever its
 * size changes.
 */
using System;
using System.Windows.Forms;

namespace PCMainForms
{
    /// <summary>
    /// 异形图片框：圆角的PictureBox
    /// </summary>
    public class AbnormityPictureBox : PictureBox
    {
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Region = AbnormityForm.RoundRegion(Size);
        }
    }
}
