using Microsoft.Win32;

namespace ErrorHandling
{
    static class ErrorHandling
    {
        /// <summary>
        /// Currently discards every message; callers still continue after logging.
        /// </summary>
        public static void LogError(string message, string Applicationname)
        {
        }
    }
}
