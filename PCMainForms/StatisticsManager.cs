using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using Bll;

namespace PCMainForms
{
    /// <summary>
    /// 统计信息上传：退出时把StatisticsData收集的数据传给CrashInfoUploadWebService，上传成功的数据清空
    /// </summary>
    public class StatisticsManager
    {
        private CrashInfoUploadWebService crashInfoUploadWebService = new CrashInfoUploadWebService();

        /// <summary>
        /// 上传统计信息（在addlogThread线程中运行，不抛出异常）
        /// </summary>
        public void AddLog()
        {
            try
            {
                // This fragment is shared by all five requests. Each text value goes through
                // Escape, so characters such as < and & cannot break the XML.
                string user = "<userId>" + Escape(CombinationParameter.UserId) + "</userId><version>" + Escape(SystemAttribute.VersionCode) + "</version>";
                // Data is cleared only when the service returns non-null, so a null result keeps
                // it for the next upload. An exception skips the remaining blocks and leaves their
                // data in place.
                if (StatisticsData.loginLogEntity != null
                    && crashInfoUploadWebService.AddLogin("<request>" + user + "<loginTime>" + Escape(StatisticsData.loginLogEntity.LoginTime) + "</loginTime><logoutTime>" + Escape(StatisticsData.loginLogEntity.LogoutTime) + "</logoutTime></request>") != null)
                    StatisticsData.loginLogEntity = null;
                if (StatisticsData.headLogEntity != null
                    && crashInfoUploadWebService.AddHead("<request>" + user + "<success>" + StatisticsData.headLogEntity.Success + "</success><total>" + StatisticsData.headLogEntity.Total + "</total></request>") != null)
                    StatisticsData.headLogEntity = null;
                // A null or empty list sends nothing.
                if (StatisticsData.wordLogEntityList != null && StatisticsData.wordLogEntityList.Count > 0
                    && crashInfoUploadWebService.AddWord(ListXml(user, StatisticsData.wordLogEntityList, w => "<word>" + Escape(w.Word) + "</word>")) != null)
                    StatisticsData.wordLogEntityList = null;
                if (StatisticsData.photoTransmittedLogEntityList != null && StatisticsData.photoTransmittedLogEntityList.Count > 0
                    && crashInfoUploadWebService.AddPhotoTransmittedInfo(ListXml(user, StatisticsData.photoTransmittedLogEntityList, p => "<photo><to>" + Escape(p.To) + "</to><resultId>" + Escape(p.ResultId) + "</resultId><timeStamp>" + p.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss") + "</timeStamp></photo>")) != null)
                    StatisticsData.photoTransmittedLogEntityList = null;
                if (StatisticsData.crashLogEntityList != null && StatisticsData.crashLogEntityList.Count > 0
                    && crashInfoUploadWebService.AddCrash(ListXml(user, StatisticsData.crashLogEntityList, c => "<crash><title>" + Escape(c.Title) + "</title><content>" + Escape(c.Content) + "</content></crash>")) != null)
                    StatisticsData.crashLogEntityList = null;
            }
            catch (Exception ex)
            {
                // Only the message is logged. Blocks that already succeeded stay cleared.
                Common.logManager.AddLog("统计信息上传", ex.Message);
            }
        }

        /// <summary>
        /// Builds one request from the user fragment plus one element per entry. Entries are read
        /// in list order from a copy of the list.
        /// </summary>
        private static string ListXml<T>(string user, IList<T> list, Func<T, string> item)
        {
            StringBuilder xml = new StringBuilder("<request>" + user);
            foreach (T entity in new List<T>(list))
                xml.Append(item(entity));
            return xml.Append("</request>").ToString();
        }

        /// <summary>
        /// Null becomes an empty string, so the element is still written, just empty.
        /// </summary>
        private static string Escape(string value)
        {
            return value == null ? "" : SecurityElement.Escape(value);
        }
    }
}
