/*
 * Signs a user in or loads a user by id through a web service that answers in XML, maps one user
 * record onto a UserInfo, and stores it as the process-wide current user. Both lookups fill the
 * same fields with the same defaults when a node is absent: empty string, zero, false, or the
 * current time. They differ in where the record sits, under response/Userinfo for sign-in and
 * directly inside response for the id lookup. CurrentUser is static, so every instance of the
 * manager shares the result.
 */
using System;
using System.Linq;
using System.Xml;
using Bll;
namespace PCMainForms
{
    public class UserInfoManager
    {
        /// <summary>
        /// Shared by all instances and set only by the two lookups or by an explicit assignment to
        /// CurrentUser.
        /// </summary>
        private static UserInfo _currentUser;
        public static UserInfo CurrentUser
        {
            // Creates an empty UserInfo on first read, so callers get a blank user rather than
            // null before anyone has signed in, unless null was assigned.
            get
            {
                if (_currentUser == null)
                    _currentUser = new UserInfo();
                return _currentUser;
            }
            set
            {
                _currentUser = value;
            }
        }

        /// <summary>
        /// Each manager instance holds its own service client, while the user it loads goes into
        /// the shared static.
        /// </summary>
        public UserinfoWebService userinfoWebService = new UserinfoWebService();
        /// <summary>
        /// 根据用户名密码获取用户信息
        /// </summary>
        public UserInfo GetUserByNameAndPass(string userName, string pass)
        {
            // A null or empty name or password skips the service call entirely and returns null,
            // leaving CurrentUser unchanged.
            if (!String.IsNullOrEmpty(userName) && !String.IsNullOrEmpty(pass))
            {
                // The password is encoded before it goes into the condition, so the service
                // compares against the encoded form, not the typed text.
                pass = Translation.Encode(pass);
                // The condition is a text fragment beginning with " AND " that is passed to the
                // service as is. Both values go through EscapeSqlValue, so a name like O'Brien is
                // sent as O''Brien.
                var condition = " AND `username`='" + EscapeSqlValue(userName) + "' AND `password`='" + EscapeSqlValue(pass) + "'";//加如别的条件
                XmlDocument rtn = null;
                try
                {
                    rtn = userinfoWebService.GetUserInfoByXmlCondition(condition);
                }
                catch (Exception ex)
                {
                    // Logs the failure and then rethrows, so callers still receive the exception.
                    Common.logManager.AddLog("\r\n\r\n*登陆bll异常", "[GetUserByNameAndPass]" + ex.Message);
                    throw ex;
                }
                // A null document or one without a response element falls through to the final
                // return null.
                if (rtn != null && rtn.SelectSingleNode("response") != null)
                {
                    var xmlNodeList = rtn.SelectSingleNode("response").SelectNodes("Userinfo");
                    // Only the first Userinfo element is read; with none, the method returns null
                    // without touching CurrentUser.
                    if (xmlNodeList == null || xmlNodeList.Count < 1 || xmlNodeList[0] == null)
                        return null;
                    var item = xmlNodeList[0];
                    // A missing node gets its default, but a node whose text cannot be converted,
                    // such as an empty InvitedNum, makes Convert throw a FormatException that is
                    // not caught here.
                    var userInfo = new UserInfo
                    {
                        Birthday = item.SelectSingleNode("Birthday") == null ? "" : item.SelectSingleNode("Birthday").InnerText,
                        Email = item.SelectSingleNode("Email") == null ? "" : item.SelectSingleNode("Email").InnerText,
                        From = item.SelectSingleNode("From") == null ? "" : item.SelectSingleNode("From").InnerText,
                        Gender = item.SelectSingleNode("Gender") == null ? "" : item.SelectSingleNode("Gender").InnerText,
                        InvitedNum = item.SelectSingleNode("InvitedNum") == null ? 0 : Convert.ToInt32(item.SelectSingleNode("InvitedNum").InnerText),
                        InviteFrom = item.SelectSingleNode("InviteFrom") == null ? 0 : Convert.ToInt32(item.SelectSingleNode("InviteFrom").InnerText),
                        IsDel = item.SelectSingleNode("IsDel") == null ? false : Convert.ToBoolean(item.SelectSingleNode("IsDel").InnerText),
                        LastLoginTime = item.SelectSingleNode("LastLoginTime") == null ? DateTime.Now : Convert.ToDateTime(item.SelectSingleNode("LastLoginTime").InnerText),
                        Password = item.SelectSingleNode("Password") == null ? "" : item.SelectSingleNode("Password").InnerText,
                        Phone = item.SelectSingleNode("Phone") == null ? "" : item.SelectSingleNode("Phone").InnerText,
                        RegisterTime = item.SelectSingleNode("RegisterTime") == null ? DateTime.Now : Convert.ToDateTime(item.SelectSingleNode("RegisterTime").InnerText),
                        RemainderInvite = item.SelectSingleNode("RemainderInvite") == null ? 0 : Convert.ToInt32(item.SelectSingleNode("RemainderInvite").InnerText),
                        Score = item.SelectSingleNode("Score") == null ? 0 : Convert.ToInt32(item.SelectSingleNode("Score").InnerText),
                        TrueName = item.SelectSingleNode("TrueName") == null ? "" : item.SelectSingleNode("TrueName").InnerText,
                        UserId = item.SelectSingleNode("UserId") == null ? 0 : Convert.ToInt32(item.SelectSingleNode("UserId").InnerText),
                        Username = item.SelectSingleNode("Username") == null ? "" : item.SelectSingleNode("Username").InnerText
                    };
                    // CurrentUser is replaced only after a record was mapped in full.
                    CurrentUser = userInfo;
                    return userInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Doubles each backslash and each single quote, so a\b'c becomes a\\b''c. A null input is
        /// returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// The id is passed on unchecked, and service exceptions are not caught or logged here,
        /// unlike in the sign-in method.
        /// </summary>
        public UserInfo GetUserInfoByID(string userId)
        {
            var rtn = userinfoWebService.GetUserInfoByXmlId(userId);
            if (rtn == null || rtn.SelectSingleNode("response") == null)
                return null;
            var resNode = rtn.SelectSingleNode("response");
            if (resNode != null)
            {
                // The fields are read straight from the response element, not from a Userinfo
                // child as in the sign-in method.
                var userInfo = new UserInfo
                {
                    Birthday = resNode.SelectSingleNode("Birthday") == null ? "" : resNode.SelectSingleNode("Birthday").InnerText,
                    Email = resNode.SelectSingleNode("Email") == null ? "" : resNode.SelectSingleNode("Email").InnerText,
                    From = resNode.SelectSingleNode("From") == null ? "" : resNode.SelectSingleNode("From").InnerText,
                    Gender = resNode.SelectSingleNode("Gender") == null ? "" : resNode.SelectSingleNode("Gender").InnerText,
                    InvitedNum = resNode.SelectSingleNode("InvitedNum") == null ? 0 : Convert.ToInt32(resNode.SelectSingleNode("InvitedNum").InnerText),
                    InviteFrom = resNode.SelectSingleNode("InviteFrom") == null ? 0 : Convert.ToInt32(resNode.SelectSingleNode("InviteFrom").InnerText),
                    IsDel = resNode.SelectSingleNode("IsDel") == null ? false : Convert.ToBoolean(resNode.SelectSingleNode("IsDel").InnerText),
                    LastLoginTime = resNode.SelectSingleNode("LastLoginTime") == null ? DateTime.Now : Convert.ToDateTime(resNode.SelectSingleNode("LastLoginTime").InnerText),
                    Password = resNode.SelectSingleNode("Password") == null ? "" : resNode.SelectSingleNode("Password").InnerText,
                    Phone = resNode.SelectSingleNode("Phone") == null ? "" : resNode.SelectSingleNode("Phone").InnerText,
                    RegisterTime = resNode.SelectSingleNode("RegisterTime") == null ? DateTime.Now : Convert.ToDateTime(resNode.SelectSingleNode("RegisterTime").InnerText),
                    RemainderInvite = resNode.SelectSingleNode("RemainderInvite") == null ? 0 : Convert.ToInt32(resNode.SelectSingleNode("RemainderInvite").InnerText),
                    Score = resNode.SelectSingleNode("Score") == null ? 0 : Convert.ToInt32(resNode.SelectSingleNode("Score").InnerText),
                    TrueName = resNode.SelectSingleNode("TrueName") == null ? "" : resNode.SelectSingleNode("TrueName").InnerText,
                    UserId = resNode.SelectSingleNode("UserId") == null ? 0 : Convert.ToInt32(resNode.SelectSingleNode("UserId").InnerText),
                    Username = resNode.SelectSingleNode("Username") == null ? "" : resNode.SelectSingleNode("Username").InnerText
                };
                // Loading any user by id also makes that user the current user.
                CurrentUser = userInfo;
                return userInfo;
            }
            return null;
        }
    }
}
