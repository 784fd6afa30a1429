/*
 * Five plain data holders for usage statistics: login and logout times, avatar-making success and
 * total counts, spoken words, error details, and picture shares. They hold values only and have no
 * logic. The login times are strings, while the share record keeps a DateTime.
 */
using System;

namespace PCMainForms
{
    /// <summary>
    /// 登录统计：登录、注销时间
    /// </summary>
    public class LoginLogEntity
    {
        public string LoginTime { get; set; }
        public string LogoutTime { get; set; }
    }

    /// <summary>
    /// 头像制作统计：成功次数、总次数
    /// </summary>
    public class HeadLogEntity
    {
        public int Success { get; set; }
        public int Total { get; set; }
    }

    /// <summary>
    /// 说过的话
    /// </summary>
    public class WordLogEntity
    {
        public string Word { get; set; }
    }

    /// <summary>
    /// 异常信息
    /// </summary>
    public class CrashLogEntity
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// 图片分享统计
    /// </summary>
    public class PhotoTransmittedLogEntity
    {
        public string To { get; set; }
        public string ResultId { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
