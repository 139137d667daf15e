using System;
using System.Diagnostics;
using System.Collections.Generic;
using Ralvatix.Debugger.ManagedDebugger.corapi;
using Ralvatix.Tools.Scripting.Resources;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    public static class AttachUtilities
    {
        /// <summary>
        /// Запоминает в буфере процессы, выполняемые на данный момент в системе
        /// </summary>
        public static Dictionary<string, ProcessInfo> GetProcesses()
        {
            // Keyed by process name; a further client process with the same name is keyed
            // by its name followed by its process id.
            var processes = new Dictionary<string, ProcessInfo>();

            CorPublish pub = null;

            // The current process is skipped so the debugger never lists itself.
            int pidSelf = Process.GetCurrentProcess().Id;

            try
            {
                int procCount = 0;

                pub = new CorPublish();

                //Массив всех процессов запущенных в Windows
                Process[] procss = Process.GetProcesses();

                foreach (var process in procss)
                {
                    if (pidSelf != process.Id)
                    {
                        //Если процесс Процесс клиента
                        if (process.ProcessName.Contains("Ralvatix.SCADA"))
                        {
                            string name = process.ProcessName;
                            if (processes.ContainsKey(name))
                                name = name + " (" + process.Id + ")";
                            var info = new ProcessInfo(process.Id, process.ProcessName);
                            processes.Add(name, info);
                            procCount++;
                        }
                    }
                }

                if (procCount == 0)
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, Strings.DebuggerNotProcToAttach);
                }
                
            } // try
            catch (Exception ex)
            {
                // Errors are logged whether or not CorPublish could be created.
                if (pub == null)
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }
                else
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
            } // catch

            return processes;
        }

    }
}
