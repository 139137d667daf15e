/*
 * Checks the checksum manifest end to end in a separate process. Three assemblies are copied to a
 * fresh temp folder, and a child program compiled there prints the manifest check and the checksum
 * string. It runs once on the intact copies and once after the last byte of one copied file is
 * overwritten.
 */
using System.IO;
using Ralvatix.Tools.Utilities.CheckSum;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // CheckSumUtilities hashes the files its embedded manifest lists, in the folder of the running program
    // (Application.StartupPath), so the check runs in a small program placed in a copy of the code folder.
    public class CheckSumTests
    {
        [Fact]
        public void ListedFilesPassUntilOneIsChanged()
        {
            string bin = Path.GetDirectoryName(typeof(CheckSumUtilities).Assembly.Location);
            // A random name keeps parallel or leftover runs from colliding.
            string folder = Path.Combine(Path.GetTempPath(), "checksum" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                foreach (string name in new[] { "Ralvatix.Tools.dll", "Npgsql.dll", "DotNetZip.dll" })
                    File.Copy(Path.Combine(bin, name), Path.Combine(folder, name));
                string exe = ChildProgram.Compile(folder,
                    "class P { static void Main() { System.Console.Write(Ralvatix.Tools.Utilities.CheckSum.CheckSumUtilities.CheckCheckSumManifest() + \" \" + " +
                    "Ralvatix.Tools.Utilities.CheckSum.CheckSumUtilities.GetCheckSumAsString()); } }",
                    "System.dll", "System.Data.dll", Path.Combine(folder, "Ralvatix.Tools.dll"));

                // The output is "<check> <checksum>", split on its single space.
                string[] intact = ChildProgram.Run(exe).Split(' ');
                Assert.Equal("True", intact[0]);
                // The manifest holds two rows in its Assemblies table.
                Assert.Equal(2, CheckSumUtilities.GetCheckSumManifest().Tables["Assemblies"].Rows.Count);

                using (var stream = new FileStream(Path.Combine(folder, "DotNetZip.dll"), FileMode.Open))
                {
                    // Seeking -1 from the end overwrites the last byte in place and keeps the
                    // file's length.
                    stream.Seek(-1, SeekOrigin.End);
                    stream.WriteByte(0x5A);
                }
                string[] changed = ChildProgram.Run(exe).Split(' ');
                Assert.Equal("False", changed[0]);
                // The checksum string must change with the file's content.
                Assert.NotEqual(intact[1], changed[1]);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
