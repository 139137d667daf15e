using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// State shared by the parts of the shell: its trace source, the main frame and its status bar,
    /// and the command registries (the same dictionaries ShellImp fills).
    /// </summary>
    internal static class Shared {
        private static TraceSource s_trace;

        public static TraceSource Trace {
            get {
                if (s_trace == null)
                    s_trace = Log.CreateTrace("InterfaceProvider", SourceLevels.Error);
                return s_trace;
            }
        }

        public static MainForm MainFrame;

        public static ShellStatusBar ShellStatusBar;

        public static Dictionary<Guid, Command> Commands;

        public static Dictionary<Guid, GroupCommand> CommandGroups;

        /// <summary>
        /// true while the customize dialog is shown: the main frame then passes no hot keys on.
        /// </summary>
        public static bool DlgCustomizeShow;
    }
}
