using System;
using PrineVan.Mobile.Core.Usage;

namespace PrineVan.Mobile.Core.Diagnostic
{
    /// <summary>
    ///This class exists to conditionally capture an amount of time from a method that always passes the action
    ///Flipping the Enabled switch to true can be used for monitoring functionality
    ///and should be left false for production
    /// </summary>
    public class DiagnosticTimer
    {
        /// <summary>
        /// The value can be set from anywhere, but only this class can read it. It is a single
        /// static switch shared by all callers, and it starts as false.
        /// </summary>
        public static bool Enabled { private get; set; }

        public static void PerformAction(string name, Action action)
        {
            // The stopwatch is created on every call but is started only when timing is enabled.
            var sw = new System.Diagnostics.Stopwatch();

            if (Enabled)
            {
                sw.Start();
                // If the action throws, the exception propagates and no timing entry is logged.
                action();
                sw.Stop();

                // Whole milliseconds only; for example, 1234 ms elapsed is logged as "<name>
                // 1234ms".
                string timeManaged = sw.ElapsedMilliseconds.ToString() + "ms";

                ApplicationUsage.Debug(name + " " + timeManaged, "INFO", null);
            }
            else
            {
                // When timing is disabled, the action still runs exactly once, with no timing or
                // logging.
                action();
            }
        }
    }
}
