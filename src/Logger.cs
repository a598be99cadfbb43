/*
 * Appends timestamped lines to one file per day in a log folder, with a level prefix chosen by the
 * integer overload. The folder starts under a Windows known folder resolved through shell32. On
 * each write, checkDirectory replaces it with the registry LOG_PATH value when one is set, then
 * creates it if missing. log(string) and ctilog write to differently named daily files under one
 * shared lock, and log(string) prunes old .log files just before it starts a new daily file.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace SoftPhone
{
    public class Logger
    {
        const String WEB_APP_LOG_FILE = "WebApp";
        const String DAEMON_LOG_FILE = "SoftPhone";
        /// <summary>
        /// Level codes matched by log(int, string); any other number writes the message with no
        /// prefix.
        /// </summary>
        public static int INFO = 0;
        public static int DEBUG = 1;
        public static int ERROR = 2;

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);
        /// <summary>
        /// Returns the folder path for the known-folder id, or throws the exception mapped from a
        /// failing HRESULT. The buffer the shell allocated is freed in finally on both paths, after
        /// the string has been copied out.
        /// </summary>
        static string GetKnownFolderPath(Guid knownFolderId)
        {
            IntPtr pszPath = IntPtr.Zero;
            try
            {
                int hr = SHGetKnownFolderPath(knownFolderId, 0, IntPtr.Zero, out pszPath);
                if (hr >= 0) return Marshal.PtrToStringAuto(pszPath);
                throw Marshal.GetExceptionForHR(hr);
            }
            finally
            {
                if (pszPath != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(pszPath);
            }
        }
        /// <summary>
        /// Evaluated once, when the class is first used; checkDirectory may later overwrite it with
        /// the registry value plus "\SoftPhone".
        /// </summary>
        public static String LOG_PATH = GetKnownFolderPath(new Guid("A520A1A4-1780-4FF6-BD18-167343C5AF16")) + "\\softphone\\Logs\\SoftPhone";

        private static object lockThis = new object();



        public static void log(int logLevel, String msg)
        {
            switch (logLevel)
            {
                case 0:
                    log(" - INFO - " + msg);
                    break;
                case 1:
                    log(" - DEBUG - " + msg);
                    break;
                case 2:
                    log(" - ERROR - " + msg);
                    break;
                default:
                    log(msg);
                    break;
            }
        }

        /// <summary>
        /// Reads the registry on every call, so a LOG_PATH value changed at run time takes effect
        /// on the next write; a missing or empty value keeps the current path.
        /// </summary>
        private static void checkDirectory()
        {
            RegistryManager rm = new RegistryManager();
            String strPath = rm.Read("LOG_PATH");
            if (strPath != null && strPath.Length > 0) LOG_PATH = strPath + "\\SoftPhone";

            if (!Directory.Exists(LOG_PATH))
            {
                Directory.CreateDirectory(LOG_PATH);
            }
        }

        /// <summary>
        /// An empty argument means the current LOG_PATH. Files are visited oldest first by creation
        /// time and deleted while their age is over 90 days. The loop stops at the first younger
        /// file, since every file after it in the order is younger still.
        /// </summary>
        private static void DeleteOldLog(String sPath="")
        {

            if (sPath.Equals(string.Empty))
            {
                sPath = Logger.LOG_PATH;
            }


            var files = Directory.GetFiles(sPath, "*.log");
            var qry = from fn in files orderby new FileInfo(fn).CreationTime select fn;
            foreach (string fileNm in qry)
            {
                var file = new FileInfo(fileNm);
                // Both times are cut to the date before subtracting, so the age counts calendar
                // days: a file created at 23:59 and checked at 00:01 the next day is 1 day old,
                // not 0.
                TimeSpan tFilePeriod = DateTime.Parse(DateTime.Now.ToShortDateString()) - DateTime.Parse(file.CreationTime.ToShortDateString());

                if (tFilePeriod.Days > 90)  //90일보다 오래된 파일은 삭제
                {
                    File.Delete(fileNm);
                }
                else
                {
                    break;
                }
            }

        }


        public static void ctilog(string msg)
        {
            FileStream fs = null;
            StreamWriter vw = null;
            checkDirectory();
            // The yyyyMMdd stamp starts a new file each day; unlike log(string), this writer never
            // prunes old files.
            String strPath = LOG_PATH + "\\" + WEB_APP_LOG_FILE + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

            lock (lockThis)
            {
                // Append keeps the day's earlier lines and CreateNew is used only when the file is
                // missing. The check and the open both sit inside the lock, so threads of this
                // process that log at once do not race between them.
                if (File.Exists(strPath))
                {
                    fs = new FileStream(strPath, FileMode.Append);
                }
                else
                {
                    fs = new FileStream(strPath, FileMode.CreateNew);
                }

                using (fs)
                {
                    vw = new StreamWriter(fs);

                    DateTime time = DateTime.Now;
                    vw.WriteLine(time.ToString("[yyyy-MM-dd HH:mm:ss] ") + msg);
                    vw.Flush();
                    vw.Close();
                    fs.Close();
                }

            }
        }

        public static void log(string msg)
        {
            FileStream fs = null;
            StreamWriter vw = null;
            checkDirectory();
            String strPath = LOG_PATH + "\\" + DAEMON_LOG_FILE + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

            lock (lockThis)
            {
                if (File.Exists(strPath))
                {
                    fs = new FileStream(strPath, FileMode.Append);
                }
                else
                {
                    // Pruning runs only when the daily file does not exist yet, that is, before
                    // the first line of a new day.
                    DeleteOldLog("");
                    fs = new FileStream(strPath, FileMode.CreateNew);
                }

                using (fs)
                {
                    vw = new StreamWriter(fs);

                    DateTime time = DateTime.Now;
                    vw.WriteLine(time.ToString("[yyyy-MM-dd HH:mm:ss] ") + msg);
                    vw.Flush();
                    vw.Close();
                    fs.Close();
                }
            }

        }

    }
}
