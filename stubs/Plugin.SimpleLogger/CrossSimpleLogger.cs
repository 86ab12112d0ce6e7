// Replacement for the Plugin.SimpleLogger package, which no registry here serves: the members the
// app calls, keeping timestamped lines in a log file in the device's files folder.
using System;
using System.IO;
using Android.App;

namespace Plugin.SimpleLogger
{
    /// <summary>
    /// Appends timestamped INFO or ERROR lines to SimpleLogger.log in the app's files folder under
    /// one shared lock; a missing log reads as empty.
    /// </summary>
    public interface ISimpleLogger
    {
        void Info(string message);
        void Error(string message, Exception exception);
        string GetAllLogContent();
        void PurgeLog();
    }

    public static class CrossSimpleLogger
    {
        public static ISimpleLogger Current { get; } = new SimpleLogger();
    }

    internal class SimpleLogger : ISimpleLogger
    {
        private static readonly object sync = new object();

        private static string LogFile => Path.Combine(Application.Context.FilesDir.AbsolutePath, "SimpleLogger.log");

        public void Info(string message) => Write("INFO", message);

        public void Error(string message, Exception exception) => Write("ERROR", $"{message} {exception}");

        private static void Write(string level, string message)
        {
            lock (sync)
                File.AppendAllText(LogFile, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}{Environment.NewLine}");
        }

        public string GetAllLogContent()
        {
            lock (sync)
                return File.Exists(LogFile) ? File.ReadAllText(LogFile) : "";
        }

        public void PurgeLog()
        {
            lock (sync)
                File.Delete(LogFile);
        }
    }
}
