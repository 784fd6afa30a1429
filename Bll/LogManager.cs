/*
 * Buffers log entries in memory and writes them to one file only when CloseLogFile runs, so
 * nothing reaches disk before that. OpenLogFile loads the existing file so that the final write
 * keeps the earlier content. Each method does nothing unless SystemAttribute.isAddLog is exactly
 * the lowercase string true.
 */
using System;

namespace Bll
{
   public class LogManager
    {
        string wrongText="";
        string filePath = "";
        /// <summary>
        /// 打开相应文件
        /// </summary>
        public bool OpenLogFile(string path)
        {
            try
            {
                if (SystemAttribute.isAddLog != "true")
                    return false;
                filePath = path;
                if (System.IO.File.Exists(path))
                    wrongText = System.IO.File.ReadAllText(path);
                else
                    System.IO.File.Create(path).Close();
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine("打开失败");
                return false;
            }
        }
        /// <summary>
        /// 加入到字符串中
        /// </summary>
        public void AddLog(string title, string content)
        {
            // Each entry starts with three CR LF pairs, followed by title:content, four spaces and
            // the local time in the current culture's default format.
            if (SystemAttribute.isAddLog == "true")
                wrongText += string.Format("\r\n\r\n\r\n{0}:{1}    {2}", title, content,DateTime.Now);
        }
        /// <summary>
        /// 关闭文件
        /// </summary>
        public void CloseLogFile()
        {
            try
            {
                // Entries are buffered even if OpenLogFile was never called. In that case filePath
                // is empty, WriteAllText throws, and the message is only printed.
                if (SystemAttribute.isAddLog == "true")
                    System.IO.File.WriteAllText(filePath, wrongText);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        } 
    }
}
