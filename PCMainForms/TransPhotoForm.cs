namespace PCMainForms
{
    /// <summary>
    /// 拍照倒计时透明层：只用SetBits显示倒数图片的透明框窗体
    /// </summary>
    public class TransPhotoForm : TransKuangForm
    {
    }
}
