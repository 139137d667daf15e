/*
 * Builds the current call stack as an array of method names, each followed by a semicolon, and
 * drops the helper's own frame. The titled variant replaces the first entry with a heading.
 */
using System.Diagnostics;

namespace Ralvatix.TDS.Tools
{
    public static class StackTraceHelper
    {
        public static string[] GetStackTrace()
        {
            StackTrace stackTrace = new StackTrace();
            StackFrame[] stackFrames = stackTrace.GetFrames();
            if (stackFrames == null || stackFrames.Length.Equals(1))
            {
                return new string[] { string.Empty };
            }
            // The array has one fewer slot than there are frames, because frame 0 is GetStackTrace
            // itself and is skipped below.
            string[] lines = new string[stackFrames.Length - 1];
            int j = 0;
            foreach (StackFrame stackFrame in stackFrames)
            {
                if (j.Equals(0))
                {
                    ++j;
                    continue;
                }
                lines[j - 1] = stackFrame.GetMethod().Name + ";";
                ++j;
            }
            return lines;
        }

        public static string[] GetStackTraceWithTitle(string title)
        {
            string[] lines = GetStackTrace();
            string[] newLines = new string[lines.Length];
            lines.CopyTo(newLines, 0);
            // This overwrites an entry instead of inserting one. With frames GetStackTrace,
            // GetStackTraceWithTitle, Run, entry 0 is "GetStackTraceWithTitle;", so the result is
            // ["Stack for " + title, "Run;"].
            newLines[0] = "Stack for " + title;
            return newLines;
        }
    }
}
