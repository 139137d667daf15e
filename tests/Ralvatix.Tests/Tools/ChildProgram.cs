using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.CSharp;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // A small program compiled by a test and run as a process of its own (mono <exe>), for code that reads the
    // running program's folder or that must not share the test runner's AppDomains.
    internal static class ChildProgram
    {
        public static string Compile(string folder, string source, params string[] references)
        {
            string exe = Path.Combine(folder, "Child.exe");
            var options = new CompilerParameters(references, exe) { GenerateExecutable = true };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(compiled.Errors.HasErrors, compiled.Errors.Count > 0 ? compiled.Errors[0].ToString() : "");
            return exe;
        }

        // monoPath: a folder the program loads its assemblies from besides its own (MONO_PATH).
        public static string Run(string exe, string arguments = "", string monoPath = null)
        {
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            if (monoPath != null)
                start.EnvironmentVariables["MONO_PATH"] = monoPath;
            using (Process process = Process.Start(start))
            {
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                bool exited = process.WaitForExit(60000);
                if (!exited)
                    process.Kill();
                Assert.True(exited, "The program did not end within a minute: " + output.Result);
                return output.Result;
            }
        }
    }
}
