/*
 * Turns the metadata of one library function into the C# source of a static wrapper method that
 * calls the function through native variants. The constructor copies the function's names, flags,
 * and input and output argument lists. GenerateCode then joins an XML doc comment, the signature
 * and the body built by the private Generate methods. The first output becomes the return value,
 * further outputs become out parameters, and a function with an indefinite argument count gets a
 * trailing params array. The generated body declares pointers; inside a try it allocates variant
 * blocks and calls Utilites.CallKrugolFunction, and in the finally it clears the variants and
 * frees the blocks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.Utilities;
using KLLIBRARIANLib;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    internal class KrugolFunction
    {
        #region Static fields

        /// <summary>
        /// Maps the text after the last underscore of a function name to the element type of the
        /// params array; for example, a name ending in "_r64" makes the array double[].
        /// </summary>
        private static readonly Dictionary<string, string> IdefiniteArgsTypeMap = new Dictionary<string, string>()
                                                                                         {
                                                                                             { "i8", "byte" },
                                                                                             { "i16", "short" },
                                                                                             { "i32", "int" },
                                                                                             { "r32", "float" },
                                                                                             { "r64", "double" },
                                                                                         };

        #endregion

        #region Constants

        /// <summary>
        /// Name of the params array in generated signatures; it is also in the reserved name list,
        /// so no argument can take it.
        /// </summary>
        private const string OptionalParameterName = "optionalParams";

        #endregion

        #region Fields

        private readonly bool m_isArgsIndefinite;
        private readonly bool m_isHaveReturnValue;

        private readonly string m_name = string.Empty;
        private readonly string m_name2 = string.Empty;
        private readonly string m_description = string.Empty;
        private readonly string m_executeName = string.Empty;
        /// <summary>
        /// Element type of the params array; it stays "object" unless the constructor finds a more
        /// specific type.
        /// </summary>
        private readonly string m_argsIndefiniteType = "object";

        /// <summary>
        /// Input arguments in metadata order; this order fixes both the parameter order of the
        /// signature and each argument's slot index in the native input block.
        /// </summary>
        private readonly List<KrugolFunctionArgument> m_inputArgs = new List<KrugolFunctionArgument>();
        /// <summary>
        /// Output arguments in metadata order; index 0 is the return value and the rest become out
        /// parameters, but all of them occupy slots in the native output block.
        /// </summary>
        private readonly List<KrugolFunctionArgument> m_outputArgs = new List<KrugolFunctionArgument>();

        #endregion

        #region Constructors

        public KrugolFunction(string libraryName, IKLFunction functionInfo)
        {
            LibraryName = libraryName;

            Number = functionInfo.Number;
            m_name = functionInfo.Name1;
            m_name2 = functionInfo.Name2;
            m_executeName = functionInfo.ExecuteName;
            m_description = functionInfo.Description;
            // Flags arrive as numbers; any nonzero value counts as true.
            m_isArgsIndefinite = functionInfo.IsArgsCountIndefinite != 0;
            IsSystem = functionInfo.IsSystem != 0;


            // Seeded with every local name the generated body declares, and each accepted argument
            // name is appended, so each naming call is given all the names already in use and
            // arguments cannot clash with the generated locals or with each other.
            var args = new List<string>(10) { "inputParamsAll", "exInputParamsAll", "outputParamsAll", "inputParams", "exInputParams", "outputParams", "dir", "result", "i", OptionalParameterName };
            IKLFuncArgEnum enums = functionInfo.GetArgEnum(); 
            if (enums != null)
            {
                enums.Reset();

                while (true)
                {
                    uint uiDummy;
                    KLFuncArg rgArgs;
                    // Fetches one entry at a time; the loop ends when no entry comes back or the
                    // fetched count is zero.
                    enums.Next(1, out rgArgs, out uiDummy);
                    if (rgArgs == null || uiDummy == 0)
                        break;

                    var argument = new KrugolFunctionArgument(rgArgs.Name.MakeUniqueCLSCompliantName(args), rgArgs);
                    m_inputArgs.Add(argument);
                    args.Add(argument.Name);
                }
            }

            // Output names are made unique against the same list, so an output cannot reuse an
            // input name.
            IKLFuncRetEnum enumr = functionInfo.GetRetEnum();
            if (enumr != null)
            {
                enumr.Reset();

                while (true)
                {
                    uint uiDummy;
                    KLFuncRet rgRets;
                    enumr.Next(1, out rgRets, out uiDummy);
                    if (rgRets == null || uiDummy == 0)
                        break;

                    var argument = new KrugolFunctionArgument(rgRets.Name.MakeUniqueCLSCompliantName(args), rgRets);
                    m_outputArgs.Add(argument);
                    args.Add(argument.Name);
                }
            }

            m_isHaveReturnValue = m_outputArgs.Count > 0 ? true : false;

            if(m_isArgsIndefinite)
            {
                if(m_inputArgs.Count > 0)
                {
                    // The last declared input's parameter type becomes the element type; for
                    // example, a last input with the int type code gives int[].
                    m_argsIndefiniteType = m_inputArgs[m_inputArgs.Count - 1].ValueTypeToStringForParameter();
                }

                // A type suffix in the name wins over the last input's type. For "Max_i16" the
                // index is 3, the substring is "i16" and the type becomes short; a name without an
                // underscore, or with an unmapped suffix, keeps the earlier type.
                int index = m_name.LastIndexOf("_");

                if(index != -1)
                {
                    string type;
                    if(IdefiniteArgsTypeMap.TryGetValue(m_name.Substring(index + 1), out type))
                    {
                        m_argsIndefiniteType = type;
                    }
                }
            }
        }
        
        #endregion
        
        #region Properties

        public uint Number { get; private set; }

        public bool IsSystem { get; private set; }

        public string LibraryName { get; private set; }

        #endregion

        #region Service methods

        /// <summary>
        /// XORs the hashes of the metadata fields and of each argument, skipping null fields, so
        /// two functions built from the same metadata and library name get the same value.
        /// </summary>
        public override int GetHashCode()
        {
            var result =
                Number.GetHashCode() ^
                IsSystem.GetHashCode() ^
                m_isArgsIndefinite.GetHashCode() ^
                m_isHaveReturnValue.GetHashCode();

            if (LibraryName != null)
                result ^= LibraryName.GetHashCode();

            if (m_name != null)
                result ^= m_name.GetHashCode();

            if (m_name2 != null)
                result ^= m_name2.GetHashCode();

            if (m_description != null)
                result ^= m_description.GetHashCode();

            if (m_executeName != null)
                result ^= m_executeName.GetHashCode();

            if (m_argsIndefiniteType != null)
                result ^= m_argsIndefiniteType.GetHashCode();

            if (m_inputArgs != null)
                foreach (var arg in m_inputArgs)
                    result ^= arg.GetHashCode();

            if (m_outputArgs != null)
                foreach (var arg in m_outputArgs)
                    result ^= arg.GetHashCode();

            return result;
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Returns the full wrapper text for one method: the doc comment, then the signature line,
        /// then the body, indented with two tabs for placement inside a class.
        /// </summary>
        public string GenerateCode()
        {
            StringBuilder result = new StringBuilder();
            result.Append(GenerateFunctionComment());
            result.Append(GenerateFunctionSemantic());
            result.Append(GenerateFunctionBody());

            return result.ToString();
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Builds the XML doc comment from the description: one param tag per input and per output
        /// argument, one for the params array when present, and a returns tag taken from the first
        /// output's description.
        /// </summary>
        private string GenerateFunctionComment()
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine("\t\t/// <summary>");
            result.AppendLine("\t\t/// " + m_description);
            result.AppendLine("\t\t/// </summary>");

            for (int ia = 0; ia < m_inputArgs.Count; ia++)
            {
                result.AppendLine("\t\t/// <param name=\"" + m_inputArgs[ia].Name + "\">" + m_inputArgs[ia].Description + "</param>");
            }

            for (int oa = 0; oa < m_outputArgs.Count; oa++)
            {
                result.AppendLine("\t\t/// <param name=\"" + m_outputArgs[oa].Name + "\">" + m_outputArgs[oa].Description + "</param>");
            }

            if (m_isArgsIndefinite)
            {
                result.AppendLine(string.Format("\t\t/// <param name=\"{0}\">массив дополнительных входных аргументов</param>", OptionalParameterName));
            }

            if (m_isHaveReturnValue)
            {
                result.AppendLine(string.Format("\t\t/// <returns>{0}</returns>", m_outputArgs[0].Description));
            }

            return result.ToString();
        }

        /// <summary>
        /// Writes the signature line. The method is named from the second name when it is
        /// non-empty, otherwise from the first, passed through AdaptName. Inputs come first, then
        /// outputs from index 1 as out parameters, then the params array; for example, input x
        /// (int) and outputs r (double) and n (int) give "public static double F(int x, out int
        /// n)".
        /// </summary>
        private string GenerateFunctionSemantic()
        {
            StringBuilder result = new StringBuilder();
            if (m_isHaveReturnValue)
            {
                result.Append(string.Format("\t\tpublic static {0} {1}(", m_outputArgs[0].ValueTypeToStringForParameter(), (string.IsNullOrEmpty(m_name2) ? m_name : m_name2).AdaptName()));
            }
            else
            {
                result.Append(string.Format("\t\tpublic static void {0}(", (string.IsNullOrEmpty(m_name2) ? m_name : m_name2).AdaptName()));
            }

            for (int ia = 0; ia < m_inputArgs.Count; ia++)
            {
                result.Append(m_inputArgs[ia].ValueTypeToStringForParameter() + " " + m_inputArgs[ia].Name);
                result.Append(", ");
            }

            for (int oa = 1; oa < m_outputArgs.Count; oa++)
            {
                result.Append("out " + m_outputArgs[oa].ValueTypeToStringForParameter() + " " + m_outputArgs[oa].Name);
                result.Append(", ");
            }

            if (m_isArgsIndefinite)
            {
                result.Append(string.Format("params {0}[] {1}", m_argsIndefiniteType, OptionalParameterName));
            }

            // Every parameter is written with a trailing separator, so the last one is cut here;
            // when the params array is last, or there are no parameters, there is nothing to cut.
            if (result.ToString().EndsWith(", "))
                result = result.Remove(result.Length - 2, 2);

            result.AppendLine(")");

            return result.ToString();
        }

        /// <summary>
        /// Builds the method body: a guard that throws when the library is listed in
        /// KrugolSupportManager.NotInitizlizedLibraries, declarations placed before the try so the
        /// finally can see them, allocation and the call inside the try, and cleanup in the
        /// finally. The guard looks up LibraryName, so that key must match the name the group
        /// passes in.
        /// </summary>
        private string GenerateFunctionBody()
        {
            bool haveExParams = m_isArgsIndefinite;

            string tabs1 = new string('\t', 2);
            string tabs2 = new string('\t', 3);

            StringBuilder result = new StringBuilder();
            result.AppendLine(tabs1 + "{");
            result.Append(tabs2 + "if(Ralvatix.Tools.Scripting.KrugolSupport.KrugolSupportManager.NotInitizlizedLibraries.ContainsKey(\"");
            result.AppendLine(LibraryName + "\"))");
            result.AppendLine(tabs2 + "throw new Exception(\"" + Resources.Strings.KrugolLibraryNotInitialized.Format(LibraryName) + "\");");

            result.AppendLine(GenerateVarDeclarationsBlock(haveExParams));
            result.AppendLine(tabs2 + "try");
            result.AppendLine(tabs2 + "{");
            result.AppendLine(GenerateMemoryAllocBlock(haveExParams));
            result.AppendLine(GenerateFunctionCallBlock(haveExParams));
            result.AppendLine(tabs2 + "}");
            result.AppendLine(tabs2 + "finally");
            result.AppendLine(tabs2 + "{");
            result.AppendLine(GenerateFreeMemoryBlock(haveExParams));
            result.AppendLine(tabs2 + "}");

            if (m_isHaveReturnValue)
            {
                result.AppendLine(string.Format("{0}return {1};", tabs1, m_outputArgs[0].Name));
            }
            result.AppendLine(tabs1 + "}");

            return result.ToString();
        }

        /// <summary>
        /// Declares the block pointers as IntPtr.Zero and the slot arrays with one entry per
        /// argument, so cleanup can tell which memory was really allocated. A null params array is
        /// replaced by an empty one so that its Length can size the extra block.
        /// </summary>
        private string GenerateVarDeclarationsBlock(bool haveExParams)
        {
            StringBuilder result = new StringBuilder();
            string tabs = new string('\t', 3);
            result.AppendLine(tabs + "IntPtr inputParamsAll = IntPtr.Zero, exInputParamsAll = IntPtr.Zero, outputParamsAll = IntPtr.Zero;");
            result.AppendLine(tabs + "IntPtr[] inputParams = new IntPtr[" + m_inputArgs.Count + "];");
            
            if (haveExParams)
            {
                result.AppendLine(string.Format("{0}if ({1} == null)", tabs, OptionalParameterName));
                result.AppendLine(string.Format("{0}\t{1} = new {3}[]{2};", tabs, OptionalParameterName, "{}", m_argsIndefiniteType));
                result.AppendLine(string.Format("{0}IntPtr[] exInputParams = new IntPtr[{1}.Length];", tabs, OptionalParameterName));
            }

            result.AppendLine(tabs + "IntPtr[] outputParams = new IntPtr[" + m_outputArgs.Count + "];");

            // The first output is a local of the return type. The other outputs are out parameters
            // and get default values here because the allocation block reads every output to build
            // its starting variant, which requires them to be assigned first.
            if (m_isHaveReturnValue)
            {
                result.AppendLine(string.Format("{0}{1} {2}", tabs, m_outputArgs[0].ValueTypeToStringForParameter(), m_outputArgs[0].SetDefaultValueString()));
            }

            for (int oa = 1; oa < m_outputArgs.Count; oa++)
            {
                result.AppendLine(tabs + m_outputArgs[oa].SetDefaultValueString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Allocates one contiguous block per argument group, sized Utilites.VariantSize times the
        /// argument count, and points each slot at the block base plus VariantSize times its index;
        /// with VariantSize S, the third input (index 2) sits at base + 2S. Each slot is then
        /// filled with a variant made from the argument value, with bools converted to sbyte first.
        /// </summary>
        private string GenerateMemoryAllocBlock(bool haveExParams)
        {
            StringBuilder result = new StringBuilder();
            string tabs = new string('\t', 4);
            result.AppendLine(tabs + "inputParamsAll = Marshal.AllocCoTaskMem(Utilites.VariantSize*" + m_inputArgs.Count + ");");
            result.AppendLine();
            
            if (haveExParams)
            {
                result.AppendLine(string.Format("{0}exInputParamsAll = Marshal.AllocCoTaskMem(Utilites.VariantSize*{1}.Length);", tabs, OptionalParameterName));
                result.AppendLine();
            }

            result.AppendLine(tabs + "outputParamsAll = Marshal.AllocCoTaskMem(Utilites.VariantSize*" + m_outputArgs.Count + ");");
            result.AppendLine();

            for (int ia = 0; ia < m_inputArgs.Count; ia++)
            {
                result.AppendLine(tabs + "inputParams[" + ia + "] = new IntPtr(inputParamsAll.ToInt64() + Utilites.VariantSize*" + ia + ");");
                result.AppendLine(tabs + "Marshal.GetNativeVariantForObject(" + m_inputArgs[ia].LocalInputValueConverted() + ", inputParams[" + ia + "]);");
            }

            result.AppendLine();

            if (haveExParams)
            {
                result.AppendLine(string.Format("{0}for (int i = 0; i < {1}.Length; i++)", tabs, OptionalParameterName));
                result.AppendLine(tabs + "{");
                result.AppendLine(tabs + "exInputParams[i] = new IntPtr(exInputParamsAll.ToInt64() + Utilites.VariantSize*i);");
                result.AppendLine(string.Format("{0}Marshal.GetNativeVariantForObject({1}[i], exInputParams[i]);", tabs, OptionalParameterName));
                result.AppendLine(tabs + "}");
                result.AppendLine();
            }

            // Output slots are filled from the defaults set in the declaration block, so each
            // holds the output's starting value before the call.
            for (int oa = 0; oa < m_outputArgs.Count; oa++)
            {
                result.AppendLine(tabs + "outputParams[" + oa + "] = new IntPtr(outputParamsAll.ToInt64() + Utilites.VariantSize*" + oa + ");");
                result.AppendLine(tabs + "Marshal.GetNativeVariantForObject(" + m_outputArgs[oa].LocalInputValueConverted() + ", outputParams[" + oa + "]);");
            }

            result.AppendLine();

            return result.ToString();
        }

        /// <summary>
        /// Emits the native call with the library name, the execute name, the argument counts and
        /// the three blocks; without an indefinite argument list, the extra count is 0 and the
        /// extra pointer, still IntPtr.Zero, is passed with the false flag.
        /// </summary>
        private string GenerateFunctionCallBlock(bool haveExParams)
        {
            StringBuilder result = new StringBuilder();
            string tabs = new string('\t', 4);
            // Switches the working directory to the Krugol directory only for the call, then
            // restores it. The directory is restored even if the call throws.
            result.AppendLine(tabs + "string dir = Environment.CurrentDirectory;");
            result.AppendLine(tabs + "int result;");
            result.AppendLine(tabs + "Environment.CurrentDirectory = Utilites.KrugolDirectory;");
            result.AppendLine(tabs + "try");
            result.AppendLine(tabs + "{");
            if (haveExParams)
            {
                result.AppendLine(string.Format("{0}result = Utilites.CallKrugolFunction(@\"{1}\", \"{2}\", {3}, inputParamsAll, true, {4}.Length, exInputParamsAll, {5}, outputParamsAll);", tabs, LibraryName, m_executeName, m_inputArgs.Count, OptionalParameterName, m_outputArgs.Count));
            }
            else
            {
                result.AppendLine(tabs + "result = Utilites.CallKrugolFunction(@\"" + LibraryName + "\", \"" + m_executeName + "\", " + m_inputArgs.Count + ", inputParamsAll, false, 0, exInputParamsAll, " + m_outputArgs.Count + ", outputParamsAll);");
            }
            result.AppendLine(tabs + "}");
            result.AppendLine(tabs + "finally");
            result.AppendLine(tabs + "{");
            result.AppendLine(tabs + "\tEnvironment.CurrentDirectory = dir;");
            result.AppendLine(tabs + "}");
            // A nonzero status throws with the text from Utilites.GetUnmanagedErrorString; the
            // outer finally still frees the memory.
            result.AppendLine(tabs + "if (result != 0) throw new Exception(Utilites.GetUnmanagedErrorString());");

            // Reads each output back from its variant by casting to the ValueTypeToString type and
            // then applying ConversionMethod. A bool output becomes "flag =
            // System.Convert.ToBoolean((sbyte)
            // Marshal.GetObjectForNativeVariant(outputParams[0]));", while an int output gets only
            // the cast.
            for (int oa = 0; oa < m_outputArgs.Count; oa++)
            {
                result.AppendLine(tabs + m_outputArgs[oa].Name + " = " + m_outputArgs[oa].ConversionMethod() + "((" + m_outputArgs[oa].ValueTypeToString() + ") Marshal.GetObjectForNativeVariant(outputParams[" + oa + "]));");
            }

            return result.ToString();
        }

        /// <summary>
        /// Emits the finally cleanup; it needs no instance data, so it is static. Variants are
        /// cleared before their blocks are freed because each variant lives inside a block, and
        /// slots or blocks still at IntPtr.Zero are skipped, which covers a failure partway through
        /// allocation.
        /// </summary>
        private static string GenerateFreeMemoryBlock(bool haveExParams)
        {
            StringBuilder result = new StringBuilder();
            string tabs = new string('\t', 4);
            result.AppendLine(tabs + "for (int i = 0; i < inputParams.Length; i++)");
            result.AppendLine(tabs + "\tif (inputParams[i] != IntPtr.Zero)");
            result.AppendLine(tabs + "\t\tUtilites.VariantClear(inputParams[i]);");

            if (haveExParams)
            {
                result.AppendLine(tabs + "for (int i = 0; i < exInputParams.Length; i++)");
                result.AppendLine(tabs + "\tif (exInputParams[i] != IntPtr.Zero)");
                result.AppendLine(tabs + "\t\tUtilites.VariantClear(exInputParams[i]);");
            }

            result.AppendLine(tabs + "for (int i = 0; i < outputParams.Length; i++)");
            result.AppendLine(tabs + "\tif (outputParams[i] != IntPtr.Zero)");
            result.AppendLine(tabs + "\t\tUtilites.VariantClear(outputParams[i]);");

            result.AppendLine(tabs + "if (inputParamsAll != IntPtr.Zero)");
            result.AppendLine(tabs + "\tMarshal.FreeCoTaskMem(inputParamsAll);");

            if (haveExParams)
            {
                result.AppendLine(tabs + "if (exInputParamsAll != IntPtr.Zero)");
                result.AppendLine(tabs + "\tMarshal.FreeCoTaskMem(exInputParamsAll);");
            }

            result.AppendLine(tabs + "if (outputParamsAll != IntPtr.Zero)");
            result.AppendLine(tabs + "\tMarshal.FreeCoTaskMem(outputParamsAll);");

            return result.ToString();
        }
        #endregion
    }
}
