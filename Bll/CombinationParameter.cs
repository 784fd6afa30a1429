/*
 * Shared static state for the current combine request: other code sets these values, and
 * CombinationBll reads them to build requests.
 */
namespace Bll
{
    /// <summary>
    /// 当前合成请求的参数
    /// </summary>
    public static class CombinationParameter
    {
        public static string UserId { get; set; }
        //male/female
        public static string Gender { get; set; }
        public static string Age { get; set; }
        //头像原图地址
        public static string Head { get; set; }
        public static string Sentence { get; set; }
    }
}
