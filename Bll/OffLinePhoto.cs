/*
 * Composes a 300×300 picture locally from three parts: a background tinted by gender, the head
 * image downloaded from its URL when online, and the sentence centered beneath it. Download and
 * drawing errors are logged and yield null. The caller owns the returned bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace Bll
{
    /// <summary>
    /// 离线合成：不经服务器，在本地把头像和文字画成一张图
    /// </summary>
    public class OffLinePhoto
    {
        public OffLinePhoto(string startupPath)
        {
        }

        /// <summary>
        /// 本地合成
        /// </summary>
        /// <param name="gender">头像性别，可为null</param>
        /// <param name="head">头像原图地址，联网时才画上</param>
        /// <param name="sentence">文字，可为空</param>
        /// <returns>合成图，失败返回null</returns>
        public Image SearchAndDraw(string gender, string head, string sentence, string startupPath, bool isNetwork)
        {
            try
            {
                Bitmap bmp = new Bitmap(300, 300);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // Only the exact string "female" picks the pink tint; null, "male" or anything
                    // else gets the blue one.
                    g.Clear(gender == "female" ? Color.MistyRose : Color.AliceBlue);
                    g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    // When offline or without a head URL, no download is tried and the picture
                    // holds only background and text.
                    if (isNetwork && !string.IsNullOrEmpty(head))
                    {
                        using (Image headImage = CombinationBll.GetImageByWebPath(head))
                        {
                            // A failed download returns null, so the head area is left blank;
                            // using accepts a null and skips disposal.
                            if (headImage != null)
                                g.DrawImage(headImage, 75, 20, 150, 150);
                        }
                    }
                    if (!string.IsNullOrEmpty(sentence))
                    {
                        using (Font font = new Font("黑体", 20f))
                        using (StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        {
                            // The text box spans x 10–290 and y 180–290, below the head, which
                            // ends at y 170. The text is centered on both axes.
                            g.DrawString(sentence, font, Brushes.Black, new RectangleF(10, 180, 280, 110), format);
                        }
                    }
                }
                return bmp;
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*OffLinePhoto异常", "[SearchAndDraw]" + ex.Message);
                return null;
            }
        }
    }
}
