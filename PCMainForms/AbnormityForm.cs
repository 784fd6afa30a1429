/*
 * Gives a form rounded corners by clipping it to a rounded-rectangle region rebuilt on every size
 * change. The same region builder is shared with AbnormityPictureBox.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PCMainForms
{
    /// <summary>
    /// 异形窗体：圆角的图片面板
    /// </summary>
    public class AbnormityForm : Form
    {
        public AbnormityForm()
        {
            Size = new Size(150, 150);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Rebuilt each time because a region is fixed to the size it was built for.
            Region = RoundRegion(Size);
        }

        /// <summary>
        /// 圆角区域
        /// </summary>
        internal static Region RoundRegion(Size size)
        {
            // Diameter of each corner arc, giving an 8-pixel radius; the arcs are added clockwise
            // from the top-left corner.
            const int d = 16;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(0, 0, d, d, 180, 90);
                path.AddArc(size.Width - d, 0, d, d, 270, 90);
                path.AddArc(size.Width - d, size.Height - d, d, d, 0, 90);
                path.AddArc(0, size.Height - d, d, d, 90, 90);
                path.CloseFigure();
                return new Region(path);
            }
        }
    }
}
