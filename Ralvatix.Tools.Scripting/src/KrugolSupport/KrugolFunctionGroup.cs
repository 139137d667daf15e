/*
 * Loads the functions of one library for the Win32, any-processor target and generates a C# class
 * that holds a wrapper for each of them. The constructor reads the library name and the
 * implementation file name, then enumerates the functions the filter marks as required. It builds
 * a KrugolFunction for each one with the file name as its library name, which the generated code
 * uses both for the call and for the not-initialized check. Functions are keyed by Number; when
 * two share a number, only the first is kept.
 */
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.Utilities;
using KLLIBRARIANLib;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    internal class KrugolFunctionGroup
    {
        #region Fields

        string m_groupName;
        Dictionary<uint, KrugolFunction> m_functions;

        #endregion

        #region Constructors

        public KrugolFunctionGroup(IKLLibrary library)
        {
            m_groupName = string.Empty;
            m_functions = new Dictionary<uint, KrugolFunction>();
            m_groupName = library.Name;
            DllName = library.get_ImplFile(new KLTargetCode { m_os = (ushort)KlTargetOS.trgOsWin32, m_rts = (ushort)KlTargetProcessor.trgRtsAny, m_ver = 0 });
            // Uses the same target, but m_ver carries the required-functions filter instead of a
            // version.
            IKLFunctionEnum funcEnum = library.GetFunctionEnum(new KLTargetCode() 
                                                                    { 
                                                                       m_os = (ushort)KlTargetOS.trgOsWin32, 
                                                                       m_rts = (ushort)KlTargetProcessor.trgRtsAny,
                                                                       m_ver = (uint)KlFunctEnumFilter.fefRequired
                                                                    }
                                                                );
            if (funcEnum != null)
            {
                funcEnum.Reset();
                while (true)
                {
                    uint uiDummy;
                    KLFunction rgFuncs;

                    funcEnum.Next(1, out rgFuncs, out uiDummy);

                    if (rgFuncs == null || uiDummy == 0)
                        break;

                    var function = new KrugolFunction(DllName, rgFuncs);
                    
                    if (!m_functions.ContainsKey(function.Number))
                        m_functions[function.Number] = function;                        
                }
            }
        }
        #endregion
        
        #region Properties

        public string GroupName
        {
            get { return m_groupName; }
        }

        public bool IsFunctionsPresent
        {
            get { return m_functions.Count > 0; }
        }

        public Dictionary<uint, KrugolFunction> Functions
        {
            get { return m_functions; }
        }

        public string DllName { get; private set; }

        /// <summary>
        /// Not set in this class; callers store the value here, and it takes part in the hash.
        /// </summary>
        public bool IsInitialized { get; set; }
        #endregion

        /// <summary>
        /// XORs the flags, the names, each function number and each function's hash; null parts are
        /// skipped.
        /// </summary>
        public override int GetHashCode()
        {
            int result = IsFunctionsPresent.GetHashCode() ^ IsInitialized.GetHashCode();

            if (GroupName != null)
                result ^= GroupName.GetHashCode();

            if (DllName != null)
                result ^= DllName.GetHashCode();

            if (m_functions != null)
                foreach (KeyValuePair<uint, KrugolFunction> func in m_functions)
                {
                    result ^= func.Key.GetHashCode();

                    if (func.Value != null)
                        result ^= func.Value.GetHashCode();
                }

            return result;
        }

        #region Public methods

        /// <summary>
        /// Emits a public class named by AdaptName of the group name, with each function's wrapper
        /// followed by a blank line, in the dictionary's enumeration order.
        /// </summary>
        public string GenerateCode()
        {
            StringBuilder result = new StringBuilder();
            result.AppendLine("\t/// <summary>");
            result.AppendLine("\t/// Группа функций " + GroupName);
            result.AppendLine("\t/// </summary>");
            result.AppendLine("\tpublic class " + GroupName.AdaptName());
            result.AppendLine("\t{");            
            foreach (KrugolFunction func in m_functions.Values)
            {
                result.AppendLine(func.GenerateCode());
                result.AppendLine();
            }
            result.AppendLine("\t}");
            return result.ToString();
        }
        #endregion
    }
}
