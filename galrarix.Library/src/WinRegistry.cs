using System;
using Microsoft.Win32;

namespace galrarix.Library
{
    /// <summary>
    /// Reads and writes the product's settings under the current user or local machine registry
    /// hive (Mono keeps these hives in files). Every call returns false instead of throwing.
    /// </summary>
    public static class WinRegistry
    {
        /// <summary>
        /// The hive. Callers spell the two hives in several ways; each spelling is an alias.
        /// </summary>
        public enum RegCatetory
        {
            CurrentUser = 0,
            LocalMachine = 1,

            User = CurrentUser,
            USER = CurrentUser,
            CURRENT_USER = CurrentUser,
            HKCU = CurrentUser,
            HKCU_CurrentUser = CurrentUser,
            HKEY_CURRENT_USER = CurrentUser,
            AppData = CurrentUser,

            Local_Machine = LocalMachine,
            HKEY_LOCAL_MACHINE = LocalMachine,
            SOFTWARE = LocalMachine,
        }

        private static RegistryKey _Hive(RegCatetory category)
        {
            return category == RegCatetory.LocalMachine ? Registry.LocalMachine : Registry.CurrentUser;
        }

        /// <summary>
        /// True when keyPath holds valueName; value is then the stored value, else defaultValue.
        /// </summary>
        public static bool RegFind(RegCatetory category, string keyPath, string valueName, out object value, object defaultValue)
        {
            value = defaultValue;
            try
            {
                using (RegistryKey key = _Hive(category).OpenSubKey(keyPath, false))
                {
                    if (key == null) return false;
                    object found = key.GetValue(valueName);
                    if (found == null) return false;
                    value = found;
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool RegFind(RegCatetory category, string keyPath, string valueName, out string value, object defaultValue)
        {
            object found;
            bool ok = RegFind(category, keyPath, valueName, out found, defaultValue);
            value = found == null ? null : found.ToString();
            return ok;
        }

        public static bool RegFind(RegCatetory category, string keyPath, string valueName, out string value)
        {
            return RegFind(category, keyPath, valueName, out value, "");
        }

        /// <summary>
        /// Stores value under keyPath, creating the key when it is missing. Numbers and text are
        /// stored as they are; anything else is stored as its text.
        /// </summary>
        public static bool RegCommit(RegCatetory category, string keyPath, string valueName, object value)
        {
            try
            {
                using (RegistryKey key = _Hive(category).CreateSubKey(keyPath))
                {
                    if (key == null) return false;
                    if (value is int || value is long || value is string)
                        key.SetValue(valueName, value);
                    else
                        key.SetValue(valueName, Strings.FormatObject(value));
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the sub key folderName under keyPath.
        /// </summary>
        public static bool RegFolderCreate(RegCatetory category, string keyPath, string folderName)
        {
            try
            {
                using (RegistryKey key = _Hive(category).CreateSubKey(keyPath + "\\" + folderName))
                {
                    return key != null;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes valueName from keyPath. A missing key or value counts as removed.
        /// </summary>
        public static bool RegDelete(RegCatetory category, string keyPath, string valueName)
        {
            try
            {
                using (RegistryKey key = _Hive(category).OpenSubKey(keyPath, true))
                {
                    if (key != null) key.DeleteValue(valueName, false);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
