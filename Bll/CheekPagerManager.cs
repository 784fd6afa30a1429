using System.Collections.Generic;

namespace Bll
{
    /// <summary>
    /// All paging state is static, so every instance and caller shares one current page and one
    /// selected cheek.
    /// </summary>
    public class CheekPagerManager
    {
        //皱纹字典
        private static IDictionary<string, string> cheekList;
        //皱纹字典
        public static IDictionary<string, string> CheekList
        {
            get { return CheekPagerManager.cheekList; }
            set { CheekPagerManager.cheekList = value; }
        }

        //当前的数据开始帐号
        private static int firstNum;
        //当前的数据开始帐号
        public static int FirstNum
        {
            get { return CheekPagerManager.firstNum; }
            set { CheekPagerManager.firstNum = value; }
        }
        //标识
        private static int totalNum;
        //标识
        public static int TotalNum
        {
            get { return CheekPagerManager.totalNum; }
            set { CheekPagerManager.totalNum = value; }
        }
        //当前页索引
        private static int pageIdx;
        //当前页索引
        public static int PageIdx
        {
            get { return CheekPagerManager.pageIdx; }
            set { CheekPagerManager.pageIdx = value; }
        }
        //分页的条目总数量
        private static int pageSumCount;
        //分页的条目总数量
        public static int PageSumCount
        {
            get { return CheekPagerManager.pageSumCount; }
            set { CheekPagerManager.pageSumCount = value; }
        }
        //分页的条目数
        public static int PageSize
        {
            // The page size is fixed at 15 and has no setter.
            get { return 15; }
        }
        //分页的页数
        private static int pageCount;
        //分页的页数
        public static int PageCount
        {
            get { return CheekPagerManager.pageCount; }
            set { CheekPagerManager.pageCount = value; }
        }
        //内存中的头像ID
        private static string selectCheekID;
        //内存中的头像ID
        public static string SelectCheekID
        {
            get { return CheekPagerManager.selectCheekID; }
            set { CheekPagerManager.selectCheekID = value; }
        }
        //内存中的头像URL
        private static string selectCheekPath;
        //内存中的头像URL
        public static string SelectCheekPath
        {
            get { return CheekPagerManager.selectCheekPath; }
            set { CheekPagerManager.selectCheekPath = value; }
        }

        /// <summary>
        /// Call this after setting PageIdx, PageCount and PageSumCount. It keeps the index in range
        /// and works out the item window from them.
        /// </summary>
        public void SetingCheekPagerParameter()
        {
                // Clamp above the last page first, then below zero, so an index past the end lands
                // on the last page (PageIdx 3 with PageCount 3 becomes 2) and an empty list gives 0.
                CheekPagerManager.PageIdx = CheekPagerManager.PageIdx > CheekPagerManager.PageCount - 1 ? CheekPagerManager.PageCount - 1 : CheekPagerManager.PageIdx;
                CheekPagerManager.PageIdx = CheekPagerManager.PageIdx < 0 ? 0 : CheekPagerManager.PageIdx;
                // This is the offset of the first item on the page. On page 2 with 15 items per
                // page, FirstNum is 30.
                CheekPagerManager.FirstNum = CheekPagerManager.PageSize * CheekPagerManager.PageIdx;
                // TotalNum is the smaller of the items left from FirstNum and 15. A PageSumCount
                // of 40 gives 15 on page 0 and 10 on page 2, and 7 gives 7.
                CheekPagerManager.TotalNum = CheekPagerManager.PageSumCount - CheekPagerManager.FirstNum >= CheekPagerManager.PageSize ? CheekPagerManager.PageSize : CheekPagerManager.PageSumCount - CheekPagerManager.FirstNum;
        }
    }
}
