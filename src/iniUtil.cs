/*
 * Reads and writes INI values through the kernel32 private-profile functions. The default
 * constructor uses config.ini in the application's startup folder; the other takes any path.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace SoftPhone
{
    class iniUtil
    {
        string iniPath = "";

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        public iniUtil()
        {
            iniPath = Application.StartupPath + "\\config.ini";
            Logger.log("iniPath: " + this.iniPath);
        }

        public iniUtil(string path)
        {
            iniPath = path;
            Logger.log("iniPath(): " + this.iniPath);
        }

        /// <summary>
        /// The 255-slot buffer holds at most 254 characters plus the terminating null, so longer
        /// values come back cut off; a missing key or file yields Def.
        /// </summary>
        public string GetIniValue(string Section, string Key, string Def)
        {
            var stringBuilder = new StringBuilder(255);

            GetPrivateProfileString(Section, Key, Def, stringBuilder, 255, iniPath);
            return stringBuilder.ToString();
        }

        public void SetIniValue(string Section, string Key, string Value)
        {
            // WritePrivateProfileString creates the file, the section or the key when they do not
            // exist yet.
            WritePrivateProfileString(Section, Key, Value, iniPath);
        }
    }
}
