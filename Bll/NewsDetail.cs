/*
 * Serializable record for one news detail entry: ids for the entry and its news item, a date split
 * into separate Year, Month and Day integers, two text fields, an hour pair and an insert time.
 * Being only auto-properties, nothing here checks that the date parts form a real date.
 */
using System;

namespace Bll
{
    /// <summary>
    /// NewsDetail 的摘要说明
    /// </summary>
    [Serializable]
    public class NewsDetail
    {
        public int Ndid
        {
            get;
            set;
        }
        public int NewsId
        {
            get;
            set;
        }
        public int Year
        {
            get;
            set;
        }
        public int Month
        {
            get;
            set;
        }
        public int Day
        {
            get;
            set;
        }
        public String Sentence
        {
            get;
            set;
        }
        public String Suggestion
        {
            get;
            set;
        }
        public int FirstHour
        {
            get;
            set;
        }
        public int LastHour
        {
            get;
            set;
        }
        public DateTime InsertTime
        {
            get;
            set;
        }
    }
}
