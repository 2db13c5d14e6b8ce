using Microsoft.Win32;
using System;
using System.IO;

namespace ErrorHandling
{
    static class ErrorHandling
    {
        /// <summary>
        /// Appends the time and the message to the application's log file in the temp folder; callers still continue after logging.
        /// </summary>
        public static void LogError(string message, string Applicationname)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), Applicationname + ".log"), DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
        }
    }
}
