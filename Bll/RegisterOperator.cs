/*
 * Loads and saves a fixed set of per-user settings between the static Register holder and the XRS
 * subkey under HKEY_CURRENT_USER\Software. getRegister copies each named value into Register,
 * turning an absent text value into null and an absent coordinate into 0. setRegister writes
 * Register's fields back under the same names, skipping any that are null. Both reach the subkey
 * through openKey, which creates it when missing, and close the handles they opened when they
 * finish. A setting is only read back if its value name is spelled identically in both methods,
 * such as the lower-case currentUserID.
 */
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
            // Software is opened with write access because openKey may need to create XRS beneath
            // it.
            RegistryKey softwareKey = rk.OpenSubKey("Software", true);
            // On a first run openKey creates an empty XRS key, so every read below falls back to
            // its null or 0 default.
            RegistryKey xrsKey = openKey(softwareKey, "XRS", true);

            // GetValue returns null for a name that is absent, which is why each value is tested
            // before ToString is called on it.
            Register.Version = xrsKey.GetValue("Version") != null ? xrsKey.GetValue("Version").ToString() : null;
            Register.LoginTime = xrsKey.GetValue("LoginTime") != null ? xrsKey.GetValue("LoginTime").ToString() : null;
            Register.LogoutTime = xrsKey.GetValue("LogoutTime") != null ? xrsKey.GetValue("LogoutTime").ToString() : null;

            Register.SelectedHead = xrsKey.GetValue("SelectedHead") != null ? xrsKey.GetValue("SelectedHead").ToString() : null;
            Register.SelectedHeadGender = xrsKey.GetValue("SelectedHeadGender") != null ? xrsKey.GetValue("SelectedHeadGender").ToString() : null;

            // The direct cast to int requires the stored value to be an integer; setRegister
            // writes Coordinate_x as an int, so a value it saved reads back this way.
            Register.Coordinate_x = xrsKey.GetValue("Coordinate_x") != null ? (int)xrsKey.GetValue("Coordinate_x") : 0;
            Register.Coordinate_y = xrsKey.GetValue("Coordinate_y") != null ? (int)xrsKey.GetValue("Coordinate_y") : 0;

            Register.SaidTime = xrsKey.GetValue("SaidTime") != null ? xrsKey.GetValue("SaidTime").ToString() : null;
            Register.IsOpenTutorial = xrsKey.GetValue("IsOpenTutorial") != null ? xrsKey.GetValue("IsOpenTutorial").ToString() : null;

            Register.LastMessage = xrsKey.GetValue("LastMessage") != null ? xrsKey.GetValue("LastMessage").ToString() : null;
            Register.IsSendPromptMsn = xrsKey.GetValue("IsSendPromptMsn") != null ? xrsKey.GetValue("IsSendPromptMsn").ToString() : null;
            Register.IsSendPromptQQ = xrsKey.GetValue("IsSendPromptQQ") != null ? xrsKey.GetValue("IsSendPromptQQ").ToString() : null;

            Register.IsAvaterMessForm = xrsKey.GetValue("IsAvaterMessForm") != null ? xrsKey.GetValue("IsAvaterMessForm").ToString() : null;
            Register.IsCopyImgMessForm = xrsKey.GetValue("IsCopyImgMessForm") != null ? xrsKey.GetValue("IsCopyImgMessForm").ToString() : null;
            Register.IsCheekMessForm = xrsKey.GetValue("IsCheekMessForm") != null ? xrsKey.GetValue("IsCheekMessForm").ToString() : null;
            Register.IsHairMessForm = xrsKey.GetValue("IsHairMessForm") != null ? xrsKey.GetValue("IsHairMessForm").ToString() : null;
            Register.CurrentUserID = xrsKey.GetValue("currentUserID") != null ? xrsKey.GetValue("currentUserID").ToString() : null;

            // Handles are closed from the innermost key outward once all values have been copied.
            xrsKey.Close();
            xrsKey = null;
            softwareKey.Close();
            softwareKey = null;
            rk.Close();
            rk = null;
        }

        public static void setRegister()
        {
            RegistryKey rk = Registry.CurrentUser;
            RegistryKey softwareKey = rk.OpenSubKey("Software", true);
            RegistryKey xrsKey = openKey(softwareKey, "XRS", true);

            // A null field is not written, so it leaves any value already stored under that name
            // in place instead of removing it.
            setValue(xrsKey, "Version", Register.Version);
            setValue(xrsKey, "LoginTime", Register.LoginTime);
            setValue(xrsKey, "LogoutTime", Register.LogoutTime);

            setValue(xrsKey, "SelectedHead", Register.SelectedHead);
            setValue(xrsKey, "SelectedHeadGender", Register.SelectedHeadGender);

            // The coordinates are int values, never null, so they are written on every save, 0
            // included.
            setValue(xrsKey, "Coordinate_x", Register.Coordinate_x);
            setValue(xrsKey, "Coordinate_y", Register.Coordinate_y);

            setValue(xrsKey, "SaidTime", Register.SaidTime);
            setValue(xrsKey, "IsOpenTutorial", Register.IsOpenTutorial);

            setValue(xrsKey, "LastMessage", Register.LastMessage);
            // Values are matched by name, so this order, which differs from the read order in
            // getRegister, has no effect.
            setValue(xrsKey, "IsSendPromptQQ", Register.IsSendPromptQQ);
            setValue(xrsKey, "IsSendPromptMsn", Register.IsSendPromptMsn);

            setValue(xrsKey, "IsAvaterMessForm", Register.IsAvaterMessForm);
            setValue(xrsKey, "IsCopyImgMessForm", Register.IsCopyImgMessForm);
            setValue(xrsKey, "IsCheekMessForm", Register.IsCheekMessForm);

            setValue(xrsKey, "IsHairMessForm", Register.IsHairMessForm);
            setValue(xrsKey, "currentUserID", Register.CurrentUserID);
            xrsKey.Close();
            xrsKey = null;
            softwareKey.Close();
            softwareKey = null;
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
                // OpenSubKey returns null when the subkey does not exist, which leads to the
                // create branch below.
                aKey = parentKey.OpenSubKey(key, canWrite);
                if (aKey == null)
                {
                    // The handle from CreateSubKey is closed at once, and the key is reopened so
                    // the caller receives it with the access canWrite asks for.
                    parentKey.CreateSubKey(key).Close();
                    aKey = parentKey.OpenSubKey(key, canWrite);
                }
            }
            catch (Exception)
            {
                // If opening throws, the method tries creating and reopening instead; an exception
                // raised here is not caught and reaches the caller.
                parentKey.CreateSubKey(key).Close();
                aKey = parentKey.OpenSubKey(key, canWrite);
            }
            return aKey;
        }

        private static void setValue(RegistryKey parentKey, string key, object value)
        {
            // Skipping null keeps SetValue from being handed a null value.
            if (value != null)
            {
                parentKey.SetValue(key, value);
            }
        }
    }
}
