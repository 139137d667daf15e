/*
 * Starts the host executables as processes under mono, with Bin as the working directory, and
 * polls the X window tree until all the expected window names appear. The facts then assert on
 * that text. WindowsOf owns each process and kills it if it is still running, so no program
 * outlives its fact. The renamed-runtime fact copies the executable and its config under a new
 * name and deletes both copies afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The host programs started as processes under Xvfb with their .exe.config, their windows seen by name
    /// (xwininfo), and the process ended by the test.
    /// </summary>
    public class ProgramStartTests
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(ProgramStartTests).Assembly.Location);

        /// <summary>Starts the program and returns the window tree once it holds all the names, or at the timeout.</summary>
        internal static string WindowsOf(string exe, string arguments, params string[] names)
        {
            // Setting the working directory to Bin makes relative paths used by the program
            // resolve beside its files.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = Bin };
            using (Process process = Process.Start(info))
            {
                try
                {
                    string windows = string.Empty;
                    // Polls at most 120 times, 500 ms apart (about 60 s), and stops early if the
                    // process exits.
                    for (int i = 0; i < 120 && !process.HasExited; i++)
                    {
                        Thread.Sleep(500);
                        windows = HostMonitoringTests.WindowNames();
                        if (Array.TrueForAll(names, name => windows.Contains("\"" + name + "\"")))
                            break;
                    }
                    // The last listing is returned even when some names never appeared, so the
                    // assertions fail on the actual window tree.
                    return windows;
                }
                finally
                {
                    if (!process.HasExited)
                        process.Kill();
                }
            }
        }

        [Fact]
        public void RuntimeWithoutKeyBuildsItsMainFrameAndAsksToExitAtOnce()
        {
            // Besides the main frame, the buttons "Yes" and "No" must show as window names, which
            // means the exit question is open.
            string windows = WindowsOf("Ralvatix.SCADA.RuntimeHost.exe", "", "MainMenu", "Yes", "No");
            Assert.Contains("\"MainMenu\"", windows);
            Assert.Contains("\"Yes\"", windows);
            Assert.Contains("\"No\"", windows);
        }

        [Fact]
        public void RenamedRuntimeIsRefused()
        {
            string renamed = Path.Combine(Bin, "RenamedRuntime.exe");
            File.Copy(Path.Combine(Bin, "Ralvatix.SCADA.RuntimeHost.exe"), renamed, true);
            // The config is copied as "RenamedRuntime.exe.config" so the renamed executable still
            // finds a config named after itself.
            File.Copy(Path.Combine(Bin, "Ralvatix.SCADA.RuntimeHost.exe.config"), renamed + ".config", true);
            try
            {
                string windows = WindowsOf("RenamedRuntime.exe", "", "The program file of Runtime has been renamed. The program cannot start.");
                Assert.Contains("The program file of Runtime has been renamed. The program cannot start.", windows);
            }
            finally
            {
                File.Delete(renamed);
                File.Delete(renamed + ".config");
            }
        }

        [Fact]
        public void RemoteClientWithABadAddressShowsItsUsage()
        {
            // Given a malformed /RemoteProjectAddress value, the fact expects the main frame plus
            // an "OK" window.
            string windows = WindowsOf("Ralvatix.SCADA.RuntimeClientHost.exe", "/RemoteProjectAddress:bad", "MainMenu", "OK");
            Assert.Contains("\"MainMenu\"", windows);
            Assert.Contains("\"OK\"", windows);
        }
    }
}
