/*
 * Forwards informational and error messages to System.Diagnostics.Trace; when an exception is
 * given, its full ToString text is appended on a new line.
 */
namespace Leap.Timesheet.Common
{
    using System;
    using System.Diagnostics;

    public static class LogHelper
    {
        public static void LogInfo(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void LogError(string message)
        {
            Trace.TraceError(message);
        }

        public static void LogError(string message, Exception ex)
        {
            Trace.TraceError(message + Environment.NewLine + ex);
        }
    }
}
