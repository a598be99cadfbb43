/*
 * Reads a string value from HKEY_CURRENT_USER\SOFTWARE\SoftPhone; it gives null when that key is
 * absent, and also when the value is missing or is not a string.
 */
using System;
using Microsoft.Win32;

namespace SoftPhone
{
    class RegistryManager
    {
        const String SUB_KEY = "SOFTWARE\\SoftPhone";

        public String Read(String keyName)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(SUB_KEY))
            {
                if (rk == null)
                {
                    return null;
                }

                return rk.GetValue(keyName) as String;
            }
        }
    }
}
