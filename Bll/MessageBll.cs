/*
 * Keeps a per-instance, in-memory list of messages already read, in the order they were first
 * added, and rejects blanks and repeats.
 */
using System.Collections.Generic;

namespace Bll
{
    /// <summary>
    /// 系统消息逻辑类：记住已读的消息
    /// </summary>
    public class MessageBll
    {
        private IList<string> haveReadMessage = new List<string>();
        //已读消息，最后一条在末尾
        public IList<string> HaveReadMessage
        {
            get { return haveReadMessage; }
        }

        /// <summary>
        /// 加入已读消息
        /// </summary>
        /// <returns>新消息返回true，空消息或已读过返回false</returns>
        public bool HaveReadMessageAdd(string message)
        {
            // Contains is a linear scan with exact, case-sensitive comparison, so "Hi" and "hi"
            // count as different messages.
            if (string.IsNullOrEmpty(message) || haveReadMessage.Contains(message))
                return false;
            haveReadMessage.Add(message);
            return true;
        }
    }
}
