using System;
using System.IO;
using System.Reflection;
using System.Data;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace Ralvatix.Tools.Utilities.CheckSum
{
    /// <summary>
    /// Helper class to perform validation of the check sums of the current product
    /// </summary>
    public static class CheckSumUtilities
    {
        /// <summary>
        /// Performs the validation of the assemblies listed in the check sum manifest
        /// </summary>
        /// <returns><c>true</c> if the application check sum is valid; otherwise <c>false</c></returns>
        public static bool CheckCheckSumManifest()
        {
            DataSet checkSumManifest = GetCheckSumManifest();
            DataTable assembliesToCheck = checkSumManifest.Tables["Assemblies"];
            // One MD5 instance serves all files, as ComputeHash resets its state on each call.
            MD5 md5 = MD5.Create();
            foreach (DataRow row in assembliesToCheck.Rows)
            {
                try
                {
                    string assemblyPath = GetAssemblyPath((string)row["Name"]);
                    using (FileStream stream = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read))
                    {
                        byte[] hash = md5.ComputeHash(stream);
                        // Hex text is compared case-insensitively; the first mismatch or
                        // unreadable file fails the whole check.
                        if (HashToString(hash).ToUpper() != ((string)row["MD5"]).ToUpper())
                        {
                            return false;
                        }
                    }
                }
                catch (IOException)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the calculated check sum of the application
        /// </summary>
        /// <returns>A hexadecimal number as a string that represent the application check sum</returns>
        public static string GetCheckSumAsString()
        {
            return string.Format("0x{0}", HashToString(ComputeSummaryHash()));
        }

        /// <summary>
        /// Computes the summary hash of the assembly list defined in the manifest + the current executing assembly
        /// </summary>
        /// <returns>An enumeration of bytes representing the check sum</returns>
        static IEnumerable<byte> ComputeSummaryHash()
        {
            DataSet checkSumManifest = GetCheckSumManifest();
            DataTable assembliesToCheck = checkSumManifest.Tables["Assemblies"];
            MD5 md5 = MD5.Create();
            List<byte[]> hashBuffer = new List<byte[]>(assembliesToCheck.Rows.Count + 1);
            foreach (DataRow row in assembliesToCheck.Rows)
            {
                try
                {
                    string assemblyPath = GetAssemblyPath((string)row["Name"]);
                    using (FileStream stream = new FileStream(assemblyPath, FileMode.Open, FileAccess.Read))
                    {
                        byte[] hash = md5.ComputeHash(stream);
                        hashBuffer.Add(hash);
                    }
                }
                catch (IOException)
                {
                }
            }
            // The executing assembly adds a hash of its name and version text, not of its file
            // contents.
            hashBuffer.Add(md5.ComputeHash(GetExecutingAssemblyBuffer()));

            List<byte> buffer = new List<byte>();
            foreach (byte[] hash in hashBuffer)
            {
                buffer.AddRange(hash);
            }
            // The result is the MD5 of all per-file hashes joined in manifest order, so reordering
            // the manifest changes it.
            return md5.ComputeHash(buffer.ToArray());
        }

        /// <summary>
        /// Converts a hash to a hex string representation
        /// </summary>
        /// <param name="hash">The hash</param>
        /// <returns>A string representing a hex number</returns>
        static string HashToString(this IEnumerable<byte> hash)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Gets the current check sum manifest
        /// </summary>
        /// <returns>A dataset representing the manifest static resource</returns>
        public static DataSet GetCheckSumManifest()
        {
            DataSet checkSums = new DataSet();
            DataTable dataTable = checkSums.Tables.Add("Assemblies");
            // Columns are declared before ReadXml so the table shape is known even when the
            // resource lacks some columns.
            dataTable.Columns.Add("Name");
            dataTable.Columns.Add("Version");
            dataTable.Columns.Add("PublicKeyToken");
            dataTable.Columns.Add("MD5");

            using (Stream checkSumStream = GetCheckSumStream())
            {
                checkSums.ReadXml(checkSumStream);
            }

            return checkSums;
        }

		/// <summary>
		/// Returns a "fake" manifest that does not contain information from file, but
		/// use the current version of the assembly.
		/// </summary>
		public static DataSet GetFkCheckSumManifest()
		{
			DataSet checkSums = GetCheckSumManifest();
			
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
			AssemblyName assemblyName = executingAssembly.GetName();
			Version version = assemblyName.Version;
			string publicKeyToken = assemblyName.GetPublicKeyToken().HashToString();
			foreach (DataRow dataRow in checkSums.Tables["Assemblies"].Rows)
			{
				dataRow["Version"] = string.Format("{0}.0", version.ToString(3));
				dataRow["PublicKeyToken"] = publicKeyToken;
			}
			return checkSums;
		}

        /// <summary>
        /// Gets the check sum stream where the manifest is stored
        /// </summary>
        /// <returns>The stream that contains the check sum manifest</returns>
        static Stream GetCheckSumStream()
        {
            // The resource name is built from this class's namespace plus "AssemblyList.xml".
            return typeof(CheckSumUtilities).Assembly.GetManifestResourceStream(string.Format("{0}.AssemblyList.xml", typeof(CheckSumUtilities).Namespace));
        }

        /// <summary>
        /// Gets the assembly path using the assemblyName as an argument
        /// </summary>
        /// <param name="assemblyName">Assembly file name including the extension</param>
        /// <returns>An absolute path</returns>
        static string GetAssemblyPath(string assemblyName)
        {
            Constraints.ParameterNotNullOrEmpty(assemblyName, "assemblyName");
            // Manifest names are resolved against the application's startup folder.
            return Path.Combine(Application.StartupPath, assemblyName); 
        }

        /// <summary>
        /// Reads the executing assembly and appends the summary that is defined in the application name and version
        /// </summary>
        /// <returns>A buffer containing the bytes of a string representing the assembly name + major version + minor version</returns>
        static byte[] GetExecutingAssemblyBuffer()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            // Only major and minor are used, so builds differing only in build or revision give
            // the same summary hash.
            string summary = version.Major + "." + version.Minor;
            return Encoding.UTF8.GetBytes(Path.GetFileNameWithoutExtension(Application.ExecutablePath) + summary);
        }
    }
}
