/*
 * Tests Logger and FileUtil directly. The fields save LOG_PATH from Logger and from the registry
 * before each test, because writing LOG_PATH under the current user's SOFTWARE\SoftPhone key moves
 * where Logger writes. Dispose puts both back and deletes the temp folder. Logs land in a
 * SoftPhone subfolder of that path, named SoftPhone_ plus the date as yyyyMMdd.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace SoftPhone.Tests
{
    public class UtilTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "softphone-test-" + Guid.NewGuid().ToString("N"));
        readonly string savedLogPath = Logger.LOG_PATH;
        /// <summary>
        /// Registry.GetValue gives null when the key or the value is absent. Dispose then deletes
        /// the value instead of writing null back.
        /// </summary>
        readonly object savedRegistryLogPath = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\SoftPhone", "LOG_PATH", null);

        public void Dispose()
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoftPhone"))
            {
                if (savedRegistryLogPath != null) rk.SetValue("LOG_PATH", savedRegistryLogPath);
                else rk.DeleteValue("LOG_PATH", false);
            }
            // Logger.LOG_PATH is static and shared with other tests, so it is restored as well.
            Logger.LOG_PATH = savedLogPath;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        // LOG_PATH under HKEY_CURRENT_USER\SOFTWARE\SoftPhone, as an installer sets it
        void SetRegistryLogPath()
        {
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoftPhone"))
            {
                rk.SetValue("LOG_PATH", dir);
            }
        }

        string TodayLog()
        {
            return Path.Combine(dir, "SoftPhone", "SoftPhone_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        [Fact]
        public void LevelTagStandsInTheLine()
        {
            string msg = Guid.NewGuid().ToString();
            Logger.log(Logger.INFO, msg);
            Logger.log(Logger.DEBUG, msg);
            Logger.log(Logger.ERROR, msg);
            // The unknown level 7 gets no level tag, so the message follows the closing "] "
            // directly.
            Logger.log(7, msg);

            // Waits for the ERROR line; the INFO, DEBUG and untagged lines are then checked in the
            // same read.
            string log = Running.WaitForLog("SoftPhone", " - ERROR - " + msg);
            Assert.Contains(" - INFO - " + msg, log);
            Assert.Contains(" - DEBUG - " + msg, log);
            Assert.Contains("] " + msg, log);
        }

        [Fact]
        public void RegistryLogPathMovesTheLogs()
        {
            SetRegistryLogPath();
            // The registry value is set before this call, so the line is expected under dir rather
            // than the old LOG_PATH.
            Logger.log("moved");

            Assert.Contains("moved", File.ReadAllText(TodayLog()));
        }

        [Fact]
        public void LogOver90DaysOldIsDeletedWhenANewDayBegins()
        {
            SetRegistryLogPath();
            string logs = Path.Combine(dir, "SoftPhone");
            Directory.CreateDirectory(logs);
            string old = Path.Combine(logs, "SoftPhone_old.log");
            string recent = Path.Combine(logs, "SoftPhone_recent.log");
            File.WriteAllText(old, "old");
            File.WriteAllText(recent, "recent");
            // Mono reads a file's creation time from its times of change
            File.SetCreationTime(old, DateTime.Now.AddDays(-100));
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-100));
            // At 80 days, recent is inside the 90-day limit and must survive, while old, at 100
            // days, must be deleted.
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-80));

            // No log for today exists under dir yet, so this call starts the day's file.
            Logger.log("new day");

            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(TodayLog()));
        }

        [Fact]
        public void WriteMakesTheFolderAndWritesTheMessage()
        {
            // The test reads the file at folder + "note.txt", joined with no separator, so the
            // folder path ends in "/"; the folder does not exist yet.
            string folder = Path.Combine(dir, "out") + "/";

            Assert.True(FileUtil.Write("note.txt", folder, "hello"));
            // Write adds a line break after the message.
            Assert.Equal("hello" + Environment.NewLine, File.ReadAllText(folder + "note.txt"));
        }

        [Fact]
        public void FileControlCopiesMovesAndDeletes()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "a");

            // Copy keeps a.txt, then move renames b.txt to c.txt, so only a.txt and c.txt remain.
            FileUtil.FileControl(FileUtil.CopyType.copy, dir, "a.txt", "b.txt");
            FileUtil.FileControl(FileUtil.CopyType.move, dir, "b.txt", "c.txt");
            Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "c.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "b.txt")));

            // The delete is given an empty target name.
            FileUtil.FileControl(FileUtil.CopyType.dele, dir, "a.txt", "");
            Assert.False(File.Exists(Path.Combine(dir, "a.txt")));

            // With a.txt gone, FileControl returns the text "File Not Exists".
            Assert.Equal("File Not Exists", FileUtil.FileControl(FileUtil.CopyType.copy, dir, "a.txt", "d.txt"));
        }
    }
}
