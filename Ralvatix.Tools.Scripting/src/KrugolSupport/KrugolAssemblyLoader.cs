/*
 * Reads a version string and a hash code from a compiled assembly on disk. The caller sets
 * KrugolAssemblyName to a file path, calls LoadAssemblyInfo, and then reads KrugolVersion and
 * KrugolHashCode. If the file does not exist, the two values stay at the empty string and zero.
 * Deriving from MarshalByRefObject lets the object be used through a proxy from another
 * application domain.
 */
using System;
using System.IO;
using System.Reflection;

namespace Ralvatix.Tools.Scripting.KrugolSupport
{
    internal class KrugolAssemblyLoader : MarshalByRefObject
    {
        #region Fields

        private string m_krugolVersion = string.Empty;
        private int m_krugolHashCode = 0;

        private string m_assemblyName = string.Empty;

        #endregion

        #region Properties

        public string KrugolVersion
        {
            get { return m_krugolVersion; }
        }

        public int KrugolHashCode
        {
            get { return m_krugolHashCode; }
        }

        public string KrugolAssemblyName
        {
            set { m_assemblyName = value; }
        }

        #endregion

        #region Public  methods

        public void LoadAssemblyInfo()
        {
            if (File.Exists(m_assemblyName))
            {
                Assembly asm = Assembly.LoadFrom(m_assemblyName);

                // GetType returns null when the type is missing; the version and hash code then
                // keep their defaults.
                Type utilitesType = asm.GetType(KrugolFunctionLibrary.NamespaceName + ".Utilites");
                if (utilitesType == null)
                    return;
                // GetField with no binding flags finds only public fields, and GetValue(null)
                // reads a static field, so each value must be a public static field on the
                // Utilites type; a missing field keeps its default.
                FieldInfo versionProperty = utilitesType.GetField("KrugolVersion");
                if(versionProperty != null)
                    m_krugolVersion = (string)versionProperty.GetValue(null);

                FieldInfo hashProperty = utilitesType.GetField("KrugolHashCode");
                if (hashProperty != null)
                    m_krugolHashCode = (int)hashProperty.GetValue(null); 
            }
        }

        #endregion
    }
}
