/*
 * Fetches today's tip sentences from a web service into the shared SystemSetting arrays, and draws
 * text onto copies of images. SetTxtList sends the current date and hour and keeps only entries
 * with a non-blank Sentence. It replaces the stored arrays only when at least one entry survives.
 * The two drawing overloads share one path: the string overload supplies a fixed font, brush and
 * 10-pixel offset and defers to the entity overload, which copies the background and returns the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace Bll
{
    /// <summary>
    /// 每日提示语与在图片上写字
    /// </summary>
    public class NewDetailManager
    {
        /// <summary>
        /// 取今天的提示语放入SystemSetting.Sentence/Suggestion；网络不通或出错时保留默认值
        /// </summary>
        public void SetTxtList()
        {
            try
            {
                DateTime now = DateTime.Now;
                string requestXML = string.Format("<request><year>{0}</year><month>{1}</month><day>{2}</day><hour>{3}</hour></request>", now.Year, now.Month, now.Day, now.Hour);
                XmlDocument xmlReturn = new NewsDetailWebService().GetNewsDetailByDate(requestXML);
                // A null reply, or one without a response root, leaves the existing arrays
                // untouched.
                if (xmlReturn == null || xmlReturn.SelectSingleNode("response") == null)
                    return;
                List<string> sentence = new List<string>();
                List<string> suggestion = new List<string>();
                foreach (XmlNode node in xmlReturn.SelectSingleNode("response").SelectNodes("NewsDetail"))
                {
                    XmlNode sentenceNode = node.SelectSingleNode("Sentence");
                    // An entry with an empty Sentence is skipped whole, so sentences and
                    // suggestions stay index-aligned. A missing Suggestion is stored as an empty
                    // string to keep the pairing.
                    if (sentenceNode == null || sentenceNode.InnerText.Trim() == "")
                        continue;
                    XmlNode suggestionNode = node.SelectSingleNode("Suggestion");
                    sentence.Add(sentenceNode.InnerText.Trim());
                    suggestion.Add(suggestionNode == null ? "" : suggestionNode.InnerText.Trim());
                }
                if (sentence.Count > 0)
                {
                    SystemSetting.Suggestion = suggestion.ToArray();
                    SystemSetting.Sentence = sentence.ToArray();
                }
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*NewDetailManager异常", "[SetTxtList]" + ex.Message);
            }
        }

        /// <summary>
        /// 在背景图的副本上写字
        /// </summary>
        /// <returns>新的图片，出错返回null</returns>
        public Image DrawWord(DrawWordEntity drawWordEntity)
        {
            try
            {
                // Drawing goes onto a copy, leaving the caller's background unchanged; the caller
                // owns the returned bitmap.
                Bitmap bmp = new Bitmap(drawWordEntity.backImage);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    // The text box runs from the given point to the bottom edge and stops 10
                    // pixels short of the right edge. For example, a 200×80 background with the
                    // point at (10, 10) gives a 180×70 box, and DrawString wraps the text inside
                    // it.
                    RectangleF rect = new RectangleF(drawWordEntity.txtX, drawWordEntity.txtY, bmp.Width - drawWordEntity.txtX - 10, bmp.Height - drawWordEntity.txtY);
                    g.DrawString(drawWordEntity.word, drawWordEntity.f, drawWordEntity.b, rect);
                }
                return bmp;
            }
            catch (Exception ex)
            {
                Common.logManager.AddLog("\r\n\r\n*NewDetailManager异常", "[DrawWord]" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 在提示气泡上写字
        /// </summary>
        public Image DrawWord(string word, Image backImage)
        {
            // The font and brush are disposed only after DrawWord returns, by which time the text
            // is already drawn into the new bitmap.
            using (Font font = new Font("黑体", 10f))
            using (Brush brush = new SolidBrush(Color.Black))
            {
                return DrawWord(new DrawWordEntity() { b = brush, backImage = backImage, f = font, txtX = 10, txtY = 10, word = word });
            }
        }
    }
}
