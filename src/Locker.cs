/*
 * Checks a key stored in the current user's registry. IsLocked reports locked unless VerifyKey
 * accepts the stored value. SetKey writes a key only when it verifies, yet returns true either
 * way.
 */
using Microsoft.Win32;
using System;

namespace SchemaMaker
{
    class Locker
    {
        internal Locker()
        {
            key = Registry.CurrentUser.CreateSubKey(@"Software\Velrevan\Shemamaker");

        }
        RegistryKey key;

        internal bool IsLocked()
        {
            string regkey = key.GetValue("Key", "") as string;
            if (regkey == null)
                return true;
            return !VerifyKey(regkey);
        }

        /// <summary>
        /// Requires the "SM" prefix followed by text that parses as an Int32, and then passes that
        /// number to CheckN.
        /// </summary>
        internal bool VerifyKey(string s)
        {
            if (s == null)
                return false;
            if (s.Trim() == "")
                return false;
            if (!s.StartsWith("SM"))
                return false;
            if (s.Length < 3)
                return false;
            string nn = s.Trim().Substring(2);
            int n = 0;
            if (!Int32.TryParse(nn, out n))
                return false;
            return CheckN(n);
        }

        private bool CheckN(int z)
        {
            z -= 24533;
            if (z < 0)
                return false;
            if (z < 100000)
                return false;
            if ((z & 1) == 0)
                return false;
            for (int n = 3; n < z / 2; n += 2)
            {
                if ((z % n) == 0)
                    return false;
            }
            return true;
        }

        internal bool SetKey(string s)
        {
            if (VerifyKey(s))
                key.SetValue("Key", s);
            return true;
            
        }
    }
}
