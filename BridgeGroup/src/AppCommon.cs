/*
 * Writes an exception and its inner exceptions, outermost first, to the Trace listeners as one
 * block, then flushes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace BridgeGroup
{
    public class AppCommon
    {
        public static void LogEx(Exception ex)
        {
            StringBuilder msg = new StringBuilder();

            int nestingLevel = 0;

            while (ex != null)
            {
                // Level 0 is labelled as the base exception, and each inner one gets its depth,
                // e.g. the second inner one is "Inner Exception # 2".
                msg.AppendLine((nestingLevel > 0 ? "\nInner Exception # " + nestingLevel + " | " : "\nBridgeGroup - Base Exception: ") + ex.Message + "\n");
                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    msg.AppendLine("Stack Trace: " + ex.StackTrace + "\n");
                }
                ex = ex.InnerException;
                ++nestingLevel;
            }
            Trace.WriteLine(msg.ToString());
            Trace.Flush();
        }
    }
}
