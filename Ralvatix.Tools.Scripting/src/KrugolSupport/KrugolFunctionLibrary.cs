using System.Collections.Generic;
using System.Text;
using KLLIBRARIANLib;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    /// <summary>
    /// The whole function catalogue, emitted as the source of the Krugol assembly: a Utilites class
    /// with the catalogue version and hash, and one class per function group.
    /// </summary>
    internal class KrugolFunctionLibrary
    {
        /// <summary>
        /// Namespace of the generated assembly.
        /// </summary>
        public const string NamespaceName = "Ralvatix.Krugol";

        /// <summary>
        /// File name of the generated assembly.
        /// </summary>
        public const string AssemblyFileName = "Ralvatix.Krugol.dll";

        private readonly List<KrugolFunctionGroup> m_groups = new List<KrugolFunctionGroup>();

        public KrugolFunctionLibrary(IEnumerable<IKLLibrary> libraries)
        {
            foreach (IKLLibrary library in libraries)
            {
                var group = new KrugolFunctionGroup(library);
                if (group.IsFunctionsPresent)
                {
                    m_groups.Add(group);
                }
            }
        }

        public IList<KrugolFunctionGroup> Groups
        {
            get { return m_groups; }
        }

        public override int GetHashCode()
        {
            int result = 0;
            foreach (KrugolFunctionGroup group in m_groups)
            {
                result ^= group.GetHashCode();
            }
            return result;
        }

        public string GenerateCode(string version)
        {
            var result = new StringBuilder();
            result.AppendLine("using System;");
            result.AppendLine("using System.Runtime.InteropServices;");
            result.AppendLine("namespace " + NamespaceName);
            result.AppendLine("{");
            result.AppendLine("\tpublic static partial class Utilites");
            result.AppendLine("\t{");
            result.AppendLine("\t\tpublic static readonly string KrugolVersion = \"" + version + "\";");
            result.AppendLine("\t\tpublic static readonly int KrugolHashCode = " + GetHashCode() + ";");
            result.AppendLine("\t\tpublic static readonly int VariantSize = IntPtr.Size == 8 ? 24 : 16;");
            result.AppendLine("\t\tpublic static readonly string KrugolDirectory = System.IO.Path.GetDirectoryName(typeof(Utilites).Assembly.Location);");
            result.AppendLine("\t\t[DllImport(\"oleaut32.dll\")]");
            result.AppendLine("\t\tpublic static extern int VariantClear(IntPtr variant);");
            // The functions live in native Windows libraries of the catalogue; where they cannot be
            // loaded the call fails with the reason kept for GetUnmanagedErrorString.
            result.AppendLine("\t\t[ThreadStatic] private static string s_lastError;");
            result.AppendLine("\t\tpublic static int CallKrugolFunction(string library, string function, int inputCount, IntPtr inputs, bool isIndefinite, int exInputCount, IntPtr exInputs, int outputCount, IntPtr outputs)");
            result.AppendLine("\t\t{");
            result.AppendLine("\t\t\ts_lastError = string.Format(\"{0}: {1} cannot be loaded on this platform\", library, function);");
            result.AppendLine("\t\t\treturn -1;");
            result.AppendLine("\t\t}");
            result.AppendLine("\t\tpublic static string GetUnmanagedErrorString() { return s_lastError; }");
            result.AppendLine("\t}");
            foreach (KrugolFunctionGroup group in m_groups)
            {
                result.AppendLine(group.GenerateCode());
            }
            result.AppendLine("}");
            return result.ToString();
        }
    }
}
