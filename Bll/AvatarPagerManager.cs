using System.Collections;
using System.Collections.Generic;

namespace Bll
{
    //头像分页管理类
    public class AvatarPagerManager
    {
        //头像列表，id:int,content:HeadEntity's xml
        public static IDictionary<string, string> HeadList { get; set; }

       //头像图片Id,Img Bytes, Img Path
        public static IDictionary<string, string> HeadImgList { get; set; }
        //当前页头像类型：upload(上传)、system(系统)、sum(上传+系统)
        public static string HeadType { get; set; }
        //system head total num 
        public static int SysHeadSumNum { get; set; }
        //upload total num
        public static int UploadHeadSumNum { get; set; }   

        //first upload num
        public static int uploadFirstNum { get; set; }
        //读取上传头像的总数量
        public static int uploadTotalNum { get; set; }

        //first systemHead num
        public static int sysHeadFirstNum { get; set; }
        //读取系统头像的总数
        public static int sysHeadTotalNum { get; set; }

        //the Index of Page
        public static int PageIdx { get; set; }
        //all page count
        public static int PageSumCount { get; set; }
        //每页加载头像的数量
        public static int PageSize
        {
            get
            {
                return 8;

            }
        }
        //单页加载总数量
        public static int PageCount { get; set; }

        /// <summary>
        /// Uploaded avatars take the first UploadHeadSumNum slots and system avatars follow them.
        /// This sets the start index and count of each kind for PageIdx. In the "upload" case the
        /// sysHead fields keep their previous values.
        /// </summary>
        public void SetingAvatarPagerParameter()
        {
            // Clamp above the last page first, then below zero, so PageIdx stays 0 when PageCount is 0.
            if (PageIdx > (PageCount - 1)) PageIdx = PageCount - 1;
            if (PageIdx < 0) PageIdx = 0;
            if (UploadHeadSumNum > PageSize * PageIdx) //开始加载上传的头像
            {
                // Example: 20 uploads on page 2 gives temp 20-16=4. That is a "sum" page with
                // uploads from 16 (count 4) and system avatars from 0 (count 4).
                int temp = UploadHeadSumNum - PageSize * PageIdx;
                if (temp >= PageSize)
                {
                    HeadType = "upload";
                    uploadFirstNum = PageSize * PageIdx;
                    uploadTotalNum = PageSize;
                }
                else
                {
                    uploadFirstNum = PageSize * PageIdx;
                    uploadTotalNum = temp;

                    HeadType = "sum";
                    sysHeadFirstNum = 0;

                    sysHeadTotalNum = (PageSize - temp) < SysHeadSumNum ? (PageSize - temp) : SysHeadSumNum;
                }

            }
            else //开始加载系统的头像
            {
                HeadType = "system";
                // Example: 20 uploads on page 3 gives a system start of 24-20=4. The count is
                // PageSize or the system avatars left after the start, whichever is smaller.
                sysHeadFirstNum = PageSize * PageIdx - UploadHeadSumNum;
                sysHeadTotalNum = SysHeadSumNum - sysHeadFirstNum >= PageSize ? PageSize : SysHeadSumNum - sysHeadFirstNum;
            }
        }
    }
}
