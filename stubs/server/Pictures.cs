// Stand-in for the picture making of the program's web services: blank one-colour placeholder
// avatars, thumbnails, and a plain composed picture (the sentence and the avatar on a plain ground)
// in place of the real renderer.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace StubServer
{
    public static class Pictures
    {
        public const int HeadSize = 120;
        private static readonly object sync = new object();

        /// <summary>A blank one-colour square head.</summary>
        public static void Placeholder(string file, Color color)
        {
            using (Bitmap bmp = new Bitmap(HeadSize, HeadSize))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(color);
                Save(bmp, file);
            }
        }

        /// <summary>The review of an uploaded photo: "4001" too dark (mean brightness under 40), "4025" one flat colour, else "1000".</summary>
        public static string Review(string file)
        {
            lock (sync)
            using (Bitmap photo = new Bitmap(file))
            {
                double sum = 0, min = 255, max = 0;
                int n = 0;
                for (int x = 0; x < photo.Width; x += 4)
                    for (int y = 0; y < photo.Height; y += 4, n++)
                    {
                        double brightness = photo.GetPixel(x, y).GetBrightness() * 255;
                        sum += brightness;
                        min = Math.Min(min, brightness);
                        max = Math.Max(max, brightness);
                    }
                return sum / n < 40 ? "4001" : max - min < 8 ? "4025" : "1000";
            }
        }

        /// <summary>The 50_50 and 36_36 thumbnails beside a head file ("x.png" gives "x_50_50.png").</summary>
        public static void Thumbnails(string file)
        {
            lock (sync)
            using (Image source = Image.FromFile(file))
            {
                foreach (int size in new[] { 50, 36 })
                {
                    string name = Path.Combine(Path.GetDirectoryName(file),
                        Path.GetFileNameWithoutExtension(file) + "_" + size + "_" + size + Path.GetExtension(file));
                    using (Bitmap bmp = new Bitmap(source, size, size))
                        Save(bmp, name);
                }
            }
        }

        /// <summary>
        /// The composed picture: the sentence and the avatar (when there is one) on a plain ground,
        /// saved as JPEG, and its watermarked twin "&lt;name&gt;_watermark.jpg" beside it.
        /// </summary>
        public static void Compose(Image head, string sentence, string file)
        {
            lock (sync)
            using (Bitmap bmp = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font font = new Font(Family(), 20f))
                using (Brush ink = new SolidBrush(Color.FromArgb(60, 40, 30)))
                {
                    g.Clear(Color.FromArgb(255, 248, 231));
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillEllipse(Brushes.White, 200, 20, 185, 170);
                    g.DrawEllipse(Pens.Gray, 200, 20, 185, 170);
                    g.DrawString(sentence ?? "", font, ink, new RectangleF(220, 45, 150, 125));
                    if (head != null)
                        g.DrawImage(head, 30, 120, 150, 150);
                }
                Save(bmp, file);
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font font = new Font(Family(), 10f))
                    g.DrawString("小人儿说", font, Brushes.Gray, 320, 278);
                Save(bmp, Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_watermark.jpg"));
            }
        }

        /// <summary>An image from bytes as a detached bitmap; null when they are no image.</summary>
        public static Image Load(byte[] data)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                using (Image img = Image.FromStream(ms))
                    return new Bitmap(img);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static FontFamily Family()
        {
            try
            {
                return new FontFamily("WenQuanYi Zen Hei");
            }
            catch (ArgumentException)
            {
                return FontFamily.GenericSansSerif;
            }
        }

        private static void Save(Image img, string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            img.Save(file, ext == ".png" ? ImageFormat.Png : ImageFormat.Jpeg);
        }
    }
}
