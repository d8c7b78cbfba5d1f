/*
 * Appends timestamped lines to a per-day file in a Logs folder under the application base
 * directory, and echoes each line to the console. Every public level method funnels into WriteLog,
 * which serializes file writes behind one lock. The Sales variants also raise SalesLogWritten with
 * the level and message, after the lock is released. Error variants add the exception message and
 * stack trace. CleanOldLogs deletes old log files by creation time, and OpenLogFolder opens the
 * folder through the OS shell.
 */
using System;
using System.IO;

namespace Syrorix.Helpers
{
    public static class Logger
    {
        /// <summary>
        /// Resolved from the base directory, so the log location does not depend on the current
        /// working directory.
        /// </summary>
        private static readonly string LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
        /// <summary>
        /// A single lock shared by all threads keeps lines from concurrent callers from
        /// interleaving in the same file.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Runs once before first use. If creating the directory throws, later Logger calls fail
        /// with TypeInitializationException.
        /// </summary>
        static Logger()
        {
            if (!Directory.Exists(LogDirectory))
            {
                Directory.CreateDirectory(LogDirectory);
            }
        }

        public static void Info(string message)
        {
            WriteLog("INFO", message, false);
        }

        public static void Warning(string message)
        {
            WriteLog("WARNING", message, false);
        }

        public static void Error(string message, Exception ex = null)
        {
            var logMessage = new System.Text.StringBuilder();
            // AppendLine leaves a trailing newline, so Error entries are followed by a blank line
            // in the file.
            logMessage.AppendLine(message);
            if (ex != null)
            {
                logMessage.AppendLine("Exception: " + ex.Message);
                logMessage.AppendLine("StackTrace: " + ex.StackTrace);
            }
            WriteLog("ERROR", logMessage.ToString(), false);
        }

        public static void SalesInfo(string message)
        {
            WriteLog("SALES-INFO", message, true);
        }

        public static void SalesWarning(string message)
        {
            WriteLog("SALES-WARNING", message, true);
        }

        public static void SalesError(string message, Exception ex = null)
        {
            var logMessage = new System.Text.StringBuilder();
            logMessage.AppendLine(message);
            if (ex != null)
            {
                logMessage.AppendLine("Exception: " + ex.Message);
                logMessage.AppendLine("StackTrace: " + ex.StackTrace);
            }
            WriteLog("SALES-ERROR", logMessage.ToString(), true);
        }

        /// <summary>
        /// DEBUG seviyesinde log yazar
        /// </summary>
        public static void Debug(string message) => WriteLog("DEBUG", message, false);

        /// <summary>
        /// Satış loglarını gösteren event - UI'da gösterim için
        /// </summary>
        public static event Action<string, string> SalesLogWritten;

        /// <summary>
        /// The file name is computed on every call, so writing moves to a new file as soon as the
        /// date changes.
        /// </summary>
        private static void WriteLog(string level, string message, bool triggerSalesEvent = false)
        {
            lock (_lockObject)
            {
                try
                {
                    string fileName = $"Log_{DateTime.Now:yyyy-MM-dd}.txt";
                    string filePath = Path.Combine(LogDirectory, fileName);
                    
                    string logLine = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] [{level}] {message}";
                    
                    // AppendAllText creates the file if it does not exist yet. Any IO failure is
                    // swallowed below, so logging never throws to the caller.
                    File.AppendAllText(filePath, logLine + Environment.NewLine);

                    // Konsola da yaz
                    Console.WriteLine(logLine);
                }
                catch
                {
                    // Log yazma hatasını yutuyoruz ki uygulama patlamasın
                }
            }

            // Satış loglarını UI'da gösterim için event tetikle (kilit dışında: UI Invoke ile kilitlenmesin)
            if (triggerSalesEvent)
            {
                try
                {
                    // Exceptions thrown by subscribers are swallowed as well, so a failing handler
                    // cannot break the logging call.
                    SalesLogWritten?.Invoke(level, message);
                }
                catch
                {
                    // UI kapanmış olabilir
                }
            }
        }

        /// <summary>
        /// Eski logların silinmesi
        /// </summary>
        public static void CleanOldLogs(int daysToKeep = 10)
        {
            try
            {
                var dirInfo = new DirectoryInfo(LogDirectory);
                // Only files matching the Log_*.txt pattern are considered; other files in the
                // folder are never deleted.
                var files = dirInfo.GetFiles("Log_*.txt");
                foreach (var file in files)
                {
                    // Uses the file's CreationTime, not the date in its name. With the default of
                    // 10, a file created more than 10 days before now is deleted.
                    if (file.CreationTime < DateTime.Now.AddDays(-daysToKeep))
                    {
                        file.Delete();
                        Info("Eski log dosyası silindi: " + file.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, but files already deleted stay deleted.
                Error("Eski loglar temizlenirken hata oluştu.", ex);
            }
        }

        /// <summary>
        /// Log klasörünü gösterme
        /// </summary>
        public static void OpenLogFolder()
        {
            try
            {
                // Passing a directory path asks the OS shell to open it. A failure is logged
                // instead of thrown.
                System.Diagnostics.Process.Start(LogDirectory);
            }
            catch (Exception ex)
            {
                Error("Log klasörü açılırken hata oluştu.", ex);
            }
        }
    }
}
