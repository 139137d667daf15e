/*
 * Reads the current process's virtual memory size and working set, both in bytes as 64-bit values,
 * and disposes the Process object after both reads.
 */
using System.Diagnostics;

namespace DataBase.Tools.WT.MSSQL.StrorageEnergyCity
{
    /// <summary>
    /// Сведения о памяти текущего процесса.
    /// </summary>
    internal static class RequestProcessInfo
    {
        public static void GetVMSizeAndWorkingSetOfCurrentProcess(out long vmSize, out long workingSet)
        {
            using (Process process = Process.GetCurrentProcess())
            {
                vmSize = process.VirtualMemorySize64;
                workingSet = process.WorkingSet64;
            }
        }
    }
}
