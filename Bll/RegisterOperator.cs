using System;
using Microsoft.Win32;
using System.Web;

namespace Bll
{
    public class RegisterOperator
    {
        public static void getRegister()
        {
            RegistryKey rk = Registry.CurrentUser;
            RegistryKey xrKey = rk.OpenSubKey("Software", true);
            // Under HKCU\Software, the XRS key is opened for writing and created on first use.
            RegistryKey aa = openKey(xrKey, "XRS", true);

            // Any value that is absent reads as null, so callers have to handle null for every
            // string setting.
            Register.Version = aa.GetValue("Version") != null ? aa.GetValue("Version").ToString() : null;
            Register.LoginTime = aa.GetValue("LoginTime") != null ? aa.GetValue("LoginTime").ToString() : null;
            Register.LogoutTime = aa.GetValue("LogoutTime") != null ? aa.GetValue("LogoutTime").ToString() : null;

            Register.SelectedHead = aa.GetValue("SelectedHead") != null ? aa.GetValue("SelectedHead").ToString() : null;
            Register.SelectedHeadGender = aa.GetValue("SelectedHeadGender") != null ? aa.GetValue("SelectedHeadGender").ToString() : null;

            // The coordinates are cast straight to int. This relies on setRegister having stored
            // them as boxed ints, which the registry keeps as DWORD values. A missing value reads
            // as 0.
            Register.Coordinate_x = aa.GetValue("Coordinate_x") != null ? (int)aa.GetValue("Coordinate_x") : 0;
            Register.Coordinate_y = aa.GetValue("Coordinate_y") != null ? (int)aa.GetValue("Coordinate_y") : 0;

            Register.SaidTime = aa.GetValue("SaidTime") != null ? aa.GetValue("SaidTime").ToString() : null;
            Register.IsOpenTutorial = aa.GetValue("IsOpenTutorial") != null ? aa.GetValue("IsOpenTutorial").ToString() : null;

            Register.LastMessage = aa.GetValue("LastMessage") != null ? aa.GetValue("LastMessage").ToString() : null;
            Register.IsSendPromptMsn = aa.GetValue("IsSendPromptMsn") != null ? aa.GetValue("IsSendPromptMsn").ToString() : null;
            Register.IsSendPromptQQ = aa.GetValue("IsSendPromptQQ") != null ? aa.GetValue("IsSendPromptQQ").ToString() : null;

            Register.IsAvaterMessForm = aa.GetValue("IsAvaterMessForm") != null ? aa.GetValue("IsAvaterMessForm").ToString() : null;
            Register.IsCopyImgMessForm = aa.GetValue("IsCopyImgMessForm") != null ? aa.GetValue("IsCopyImgMessForm").ToString() : null;
            Register.IsCheekMessForm = aa.GetValue("IsCheekMessForm") != null ? aa.GetValue("IsCheekMessForm").ToString() : null;
            Register.IsHairMessForm = aa.GetValue("IsHairMessForm") != null ? aa.GetValue("IsHairMessForm").ToString() : null;
            // The value name is "currentUserID" in lower camel case. Reads and writes must use
            // exactly this spelling.
            Register.CurrentUserID = aa.GetValue("currentUserID") != null ? aa.GetValue("currentUserID").ToString() : null;

            // Keys are closed child first, then the parent, then HKCU.
            aa.Close();
            aa = null;
            xrKey.Close();
            xrKey = null;
            rk.Close();
            rk = null;
        }

        /// <summary>
        /// Settings whose property is null are skipped, not deleted, so the registry keeps the
        /// value already stored there.
        /// </summary>
        public static void setRegister()
        {
            RegistryKey rk = Registry.CurrentUser;
            RegistryKey xrKey = rk.OpenSubKey("Software", true);
            RegistryKey aa = openKey(xrKey, "XRS", true);

            setValue(aa, "Version", Register.Version);
            setValue(aa, "LoginTime", Register.LoginTime);
            setValue(aa, "LogoutTime", Register.LogoutTime);

            setValue(aa, "SelectedHead", Register.SelectedHead);
            setValue(aa, "SelectedHeadGender", Register.SelectedHeadGender);

            // The coordinates are passed as int, so they are written as DWORD. This is what the
            // (int) cast in getRegister expects.
            setValue(aa, "Coordinate_x", Register.Coordinate_x);
            setValue(aa, "Coordinate_y", Register.Coordinate_y);

            setValue(aa, "SaidTime", Register.SaidTime);
            setValue(aa, "IsOpenTutorial", Register.IsOpenTutorial);

            setValue(aa, "LastMessage", Register.LastMessage);
            setValue(aa, "IsSendPromptQQ", Register.IsSendPromptQQ);
            setValue(aa, "IsSendPromptMsn", Register.IsSendPromptMsn);

            setValue(aa, "IsAvaterMessForm", Register.IsAvaterMessForm);
            setValue(aa, "IsCopyImgMessForm", Register.IsCopyImgMessForm);
            setValue(aa, "IsCheekMessForm", Register.IsCheekMessForm);

            setValue(aa, "IsHairMessForm", Register.IsHairMessForm);
            setValue(aa, "currentUserID", Register.CurrentUserID);
            aa.Close();
            aa = null;
            xrKey.Close();
            xrKey = null;
            rk.Close();
            rk = null;
        }

        /// <summary>
        /// Returns the subkey and creates it if it does not exist. CreateSubKey's own handle is
        /// closed; the key is opened again with the requested access.
        /// </summary>
        private static RegistryKey openKey(RegistryKey parentKey, string key,
             bool canWrite)
        {
            RegistryKey aKey = null;
            try
            {
                aKey = parentKey.OpenSubKey(key, canWrite);
                if (aKey == null)
                {
                    parentKey.CreateSubKey(key).Close();
                    aKey = parentKey.OpenSubKey(key, canWrite);
                }
            }
            catch (Exception)
            {
                parentKey.CreateSubKey(key).Close();
                aKey = parentKey.OpenSubKey(key, canWrite);
            }
            return aKey;
        }

        /// <summary>
        /// A null value writes nothing, so a stored setting can never be cleared through this
        /// helper.
        /// </summary>
        private static void setValue(RegistryKey parentKey, string key, object value)
        {
            if (value != null)
            {
                parentKey.SetValue(key, value);
            }
        }
    }
}
