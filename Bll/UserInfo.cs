/*
 * Serializable record of one user account: identity and login fields, profile details, invite and
 * score counters, registration and last-login times, and a deletion flag. Every member is a plain
 * auto-property, so no validation applies and unset members keep their type's default values.
 */
using System;

namespace Bll
{
    /// <summary>
    /// UserInfo 的摘要说明
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public int UserId
        {
            get;
            set;
        }
        public string Username
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
        public int InviteFrom
        {
            get;
            set;
        }
        public string Gender
        {
            get;
            set;
        }
        /// <summary>
        /// Birthday is held as a string, not a DateTime, so its format is whatever the source
        /// supplies.
        /// </summary>
        public string Birthday
        {
            get;
            set;
        }
        public string TrueName
        {
            get;
            set;
        }
        public string Email
        {
            get;
            set;
        }
        public string Phone
        {
            get;
            set;
        }
        public int Score
        {
            get;
            set;
        }
        public int InvitedNum
        {
            get;
            set;
        }
        public int RemainderInvite
        {
            get;
            set;
        }
        public string From
        {
            get;
            set;
        }
        public DateTime RegisterTime
        {
            get;
            set;
        }
        public DateTime LastLoginTime
        {
            get;
            set;
        }
        /// <summary>
        /// IsDel only marks the record; this class removes nothing.
        /// </summary>
        public bool IsDel
        {
            get;
            set;
        } 
    }
}
