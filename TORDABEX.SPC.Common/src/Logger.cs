/*
 * Every level goes through Write, which prints one line with Console.WriteLine. An exception is
 * reduced to its type name and message, with the stack trace added on the next line when asked
 * for.
 */
using System;

namespace TORDABEX.Utils
{
    /// <summary>
    /// Writes one line per entry to the console: time, level, the writing type and the text.
    /// </summary>
    public static class Logger
    {
        public static void LogDebug(Type source, string message) { Write("DEBUG", source, message); }
        public static void LogInfo(Type source, string message) { Write("INFO", source, message); }
        public static void LogWarning(Type source, string message) { Write("WARN", source, message); }
        public static void LogError(Type source, string message) { Write("ERROR", source, message); }

        public static void LogException(Type source, Exception ex, bool withStackTrace)
        {
            LogException(source, null, ex, withStackTrace);
        }

        public static void LogException(Type source, string location, Exception ex, bool withStackTrace)
        {
            // For example, location "Connect" and an InvalidOperationException with message "x"
            // give "Connect InvalidOperationException: x". A null location drops both the prefix
            // and its space.
            string text = (location == null ? "" : location + " ") + ex.GetType().Name + ": " + ex.Message;
            Write("ERROR", source, withStackTrace ? text + Environment.NewLine + ex.StackTrace : text);
        }

        private static void Write(string level, Type source, string message)
        {
            // A null source leaves the name empty rather than throwing. The time is local, with
            // milliseconds.
            Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {source?.Name}: {message}");
        }
    }
}
