using System;
using Microsoft.Win32;

namespace galrarix.Installer
{
    /// <summary>
    /// Reads HKLM values through the 64-bit registry view, so a 32-bit setup process sees the
    /// native keys of a 64-bit system.
    /// </summary>
    public class RegistryWrapper
    {
        public string GetKeyValue64(string keyName, string valueName)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey key = baseKey.OpenSubKey(keyName))
            {
                return key == null ? null : key.GetValue(valueName) as string;
            }
        }
    }
}
