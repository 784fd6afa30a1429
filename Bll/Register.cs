/*
 * Plain static properties with no logic of their own. Nothing here reads or writes the registry,
 * and every value stays in memory until code elsewhere sets or saves it. Most flags are held as
 * strings, while the window position uses ints.
 */
namespace Bll
{
    /// <summary>
    /// 注册表中保存的用户设置（HKCU\Software\XRS），由RegisterOperator读写
    /// </summary>
    public static class Register
    {
        public static string Version { get; set; }
        public static string LoginTime { get; set; }
        public static string LogoutTime { get; set; }
        //选中的头像（原图地址）及其性别
        public static string SelectedHead { get; set; }
        public static string SelectedHeadGender { get; set; }
        //主窗口位置
        public static int Coordinate_x { get; set; }
        public static int Coordinate_y { get; set; }
        public static string SaidTime { get; set; }
        public static string IsOpenTutorial { get; set; }
        //最后读过的系统消息
        public static string LastMessage { get; set; }
        public static string IsSendPromptMsn { get; set; }
        public static string IsSendPromptQQ { get; set; }
        //提示气泡是否还显示
        public static string IsAvaterMessForm { get; set; }
        public static string IsCopyImgMessForm { get; set; }
        public static string IsCheekMessForm { get; set; }
        public static string IsHairMessForm { get; set; }
        //当前登录用户，空或"-1"为未登录
        public static string CurrentUserID { get; set; }
    }
}
