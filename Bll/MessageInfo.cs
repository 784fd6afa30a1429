/*
 * Serializable data holder for one message, with an id, a user id, text content, an insert time
 * and a deletion flag, all plain auto-properties with no logic.
 */
using System;

namespace Bll
{
    /// <summary>
    /// MessageInfo 的摘要说明
    /// </summary>
    [Serializable]
    public class MessageInfo
    {
        public int Mess_ID
        {
            get;
            set;
        }

        public int Mess_UId
        {
            get;
            set;
        }

        public string Mess_Content
        {
            get;
            set;
        }

        public DateTime InsertTime
        {
            get;
            set;
        }

        public bool IsDel
        {
            get;
            set;
        } 
    }
}
