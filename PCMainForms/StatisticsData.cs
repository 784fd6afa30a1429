/*
 * Collects usage statistics in process-wide static fields: one login record, a running header
 * success/total tally, and lists of words, crashes and photo transfers. Each recorder creates its
 * target on first use, so a field stays null until its recorder is first called, and empty input
 * is dropped.
 */
using System;
using System.Collections.Generic;

namespace PCMainForms
{
    internal static class StatisticsData
    {
        #region 参数

        internal static LoginLogEntity loginLogEntity;

        internal static HeadLogEntity headLogEntity;

        internal static IList<WordLogEntity> wordLogEntityList;

        internal static IList<CrashLogEntity> crashLogEntityList;

        internal static IList<PhotoTransmittedLogEntity> photoTransmittedLogEntityList;

        #endregion

        #region 方法

        /// <summary>
        /// A typeInt of 0 stores the login time; any other value stores the logout time. Both are
        /// formatted with the current culture, and a later call overwrites the earlier value.
        /// </summary>
        internal static void LoginData(DateTime time, int typeInt)
        {
            if (loginLogEntity == null) loginLogEntity = new LoginLogEntity();
            if (typeInt == 0)
                loginLogEntity.LoginTime = time.ToString();
            else
                loginLogEntity.LogoutTime = time.ToString();
        }

        /// <summary>
        /// Only positive amounts are added, so HeadData(3, 0) raises Success by 3 and leaves Total
        /// alone, and negative values are ignored.
        /// </summary>
        internal static void HeadData(int success, int total)
        {
            if (headLogEntity == null) headLogEntity = new HeadLogEntity();
            if (success > 0)
                headLogEntity.Success += success;
            if (total > 0)
                headLogEntity.Total += total;
        }

        internal static void WordData(string word)
        {
            if (wordLogEntityList == null) wordLogEntityList = new List<WordLogEntity>();
            if (!string.IsNullOrEmpty(word))
                wordLogEntityList.Add(new WordLogEntity { Word = word });
        }

        internal static void CrashData(string title, string content)
        {
            if (crashLogEntityList == null) crashLogEntityList = new List<CrashLogEntity>();
            // A crash entry is kept when either its title or its content is non-empty.
            if (!string.IsNullOrEmpty(title)||!string.IsNullOrEmpty(content))
                crashLogEntityList.Add(new CrashLogEntity { Title = title, Content = content });
        }

        internal static void PhotoTransmittedData(string to, string resultId)
        {
            if (photoTransmittedLogEntityList == null) photoTransmittedLogEntityList = new List<PhotoTransmittedLogEntity>();
            // The timestamp is taken when the entry is recorded, and resultId may be null or
            // empty.
            if (!string.IsNullOrEmpty(to))
                photoTransmittedLogEntityList.Add(new PhotoTransmittedLogEntity { To = to, ResultId = resultId, TimeStamp = DateTime.Now });
        }
        #endregion
    }
}
