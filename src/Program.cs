/*
 * Entry point that starts the hidden tray form only when no second copy of the program is running.
 * CheckProcess counts processes named SoftPhone, and a count of one or none lets start-up go on.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SoftPhone
{
    static class Program
    {
        private const string C_PROCESSNAME = "SoftPhone";
        /// <summary>
        /// 해당 애플리케이션의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (CheckProcess())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                SoftPhone f = new SoftPhone();
                // Run is given no form, so the form stays hidden and the loop ends only through
                // Application.Exit or the process being killed, as the tray menu does.
                Application.Run();
            }

        }

        private static Boolean CheckProcess()
        {
            Boolean bRun = false;
            Process[] prs = Process.GetProcessesByName(C_PROCESSNAME);

            // Allows one process because the running copy counts itself when its image carries
            // that name.
            if (prs.Length <= 1)
            {
                bRun = true;
            }

            return bRun;
        }


    }
}
