/*
 * Static logging front end: Trace, Warning, Error and Assert format their message with
 * string.Format and pass it with a LogType to whatever handler is assigned to OnLog, and do
 * nothing more when none is set.
 */
using System;

namespace TELVEREN.Foundation {

    public static class Log {

        public enum LogType {
            Trace = 0x123,
            Warning = 0x124,
            Error = 0x125,
            Assert = 0x126
        }

        /// <summary>
        /// Single sink for all messages; with no handler assigned, calls still format their text
        /// but the output goes nowhere.
        /// </summary>
        public static Action<LogType, string> OnLog;

        private const string DEFAULT_ASSERT_FAIL_MESSAGE = "Assert Fail.";

        public static void Trace(string fmt, params object[] args) {
            string content = string.Format(fmt, args);

            if (OnLog != null)
                OnLog(LogType.Trace, content);

        }

        public static void Warning(string fmt, params object[] args) {
            string content = string.Format(fmt, args);

            if (OnLog != null)
                OnLog(LogType.Warning, content);

        }

        public static void Error(string fmt, params object[] args) {
            string content = string.Format(fmt, args);

            if (OnLog != null)
                OnLog(LogType.Error, content);

        }

        /// <summary>
        /// Returns before formatting when the condition holds; a failing assert with no fmt uses
        /// the default message.
        /// </summary>
        public static void Assert(bool condition, string fmt = null, params object[] args) {
            if (condition) {
                return;
            }

            string content = fmt == null ? DEFAULT_ASSERT_FAIL_MESSAGE : string.Format(fmt, args);

            if (OnLog != null)
                OnLog(LogType.Assert, content);
        }
    }
}
