/*
 * Carries the brush, font, background, text and top-left text position that
 * NewDetailManager.DrawWord uses to draw one string.
 */
using System.Drawing;

namespace Bll
{
    /// <summary>
    /// 在背景图上写字的参数
    /// </summary>
    public class DrawWordEntity
    {
        public Brush b { get; set; }
        public Image backImage { get; set; }
        public Font f { get; set; }
        public int txtX { get; set; }
        public int txtY { get; set; }
        public string word { get; set; }
    }
}
