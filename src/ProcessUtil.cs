/*
 * Wraps System.Diagnostics process lookup by name: an existence check, listing, killing and a
 * first-id lookup, with results logged through Logger. Restart hides the tray icon stored in
 * nIcon, starts the launcher found next to the executable with the argument RESTART, and then ends
 * this process.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;


namespace SoftPhone
{
    class ProcessUtil
    {
        public static String PROCESS_NAME           = "CCPro_ag";
        /// <summary>
        /// Set by the form once it is built, so Restart can hide the tray icon before exiting;
        /// while it is null, that step is skipped.
        /// </summary>
        public static NotifyIcon nIcon = null;

        public static bool IsExistProcess(String strProcessName)
        {
            bool bRet = false;
            
            // GetProcessesByName takes the name without the .exe extension and returns an empty
            // array when nothing matches.
            Process[] process = Process.GetProcessesByName(strProcessName);

            if (process != null && process.Length > 0)
            {
                bRet = true;
            }

            return bRet;
        }



        public static void ProcessList()
        {
            string strProcessName = "";
            int    iProcessId     = 0;

            Process[] process = Process.GetProcesses();

            foreach (Process p in process)
            {
                strProcessName = p.ProcessName;
                iProcessId     = p.Id;

                Logger.log("Process : " + strProcessName + "," + iProcessId.ToString());
            }
        }

        public static void KillProcess(String strProcessName)
        {
            string strProcessNameChk = "";
            int    iProcessId     = 0;

            // Every process with that name is killed and logged, one by one in array order.
            Process[] process = Process.GetProcessesByName(strProcessName);
            
            foreach (Process p in process)
            {
                strProcessNameChk = p.ProcessName;
                iProcessId     = p.Id;

                p.Kill();

                Logger.log("Process Kill : " + strProcessNameChk + "," + iProcessId.ToString());
            }
        }

        /// <summary>
        /// Returns the id of the first match in array order, or 0 when no process has that name.
        /// </summary>
        public static int GetProcessId(String strProcessName)
        {
            string strProcessNameChk = "";
            int    iProcessId     = 0;

            Process[] process = Process.GetProcessesByName(strProcessName);
            
            foreach (Process p in process)
            {
                strProcessNameChk = p.ProcessName;
                iProcessId     = p.Id;

                Logger.log("Process Kill : " + strProcessNameChk + "," + iProcessId.ToString());
                break;
            }

            return iProcessId;
        }

        public static void Restart()
        {

            if (nIcon != null)
            {
                nIcon.Visible = false;
            }

            Process p = new Process();
            ProcessStartInfo pi = new ProcessStartInfo();
            // The launcher is looked up in the folder of the running executable.
            pi.FileName = Path.GetDirectoryName(Application.ExecutablePath) + "\\SoftPhoneLauncher.exe";
            pi.Arguments = "RESTART";
            p.StartInfo = pi;
            p.Start();


            // The launcher is already running at this point, so it continues after this process
            // ends; Environment.Exit ends the process with exit code 0.
            Application.ExitThread();
            Application.Exit();
            Environment.Exit(0);
            Process.GetCurrentProcess().Kill();


        }



    }
}
