/*
 * A process-wide singleton that collects script modules by id and compiles them all into one
 * temporary assembly. It then maps each compiler error back to the module it came from. Callers
 * add modules with AddScriptModule and call CompileScriptModules. That method builds the compiler
 * parameters and the combined source through PrepareCompile and GenerateSourceCode, compiles, and
 * passes the errors to ProcessErrors, which fills m_errorsTable. GetErrorsByModuleId later reads
 * that table. The combined source holds a header comment and marker comments for each module. The
 * static helpers find the module, the code part or the member for an error by scanning upward from
 * the error line for those markers. Only the creation of the instance is guarded by a lock, and
 * RemoveScriptModules resets all of the collected state.
 */
namespace Ralvatix.Tools.Scripting.VerificationServices
{
	using System;
	using System.Text;
	using System.IO;
	using System.Collections.Generic;
	using System.CodeDom.Compiler;
	using Ralvatix.Tools.HostFramework;
	using Ralvatix.Tools.Utilities;
	using Microsoft.CSharp;
	using Ralvatix.Tools.VerificationServices;
	using System.Windows.Forms;
	using System.Linq;
	using Ralvatix.Tools.Scripting.Helpers;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.Tools.Scripting.Resources;

	/// <summary>
	///  Provides api that fulfilled script verification.
	/// </summary>
	public sealed class ScriptVerifyManager : IScriptVerifyManager, IPropertiesContainer
	{
		/// <summary>
		/// This is the key of the only entry in m_Properties, and DoScriptsCompilation reads it.
		/// </summary>
		private readonly Guid m_doCompilationPropertyId = new Guid("{8F570F4C-2374-4ab3-87B8-0670E7E3987D}");

		/// <summary>
		/// Object that provides access to script manager instance.
		/// </summary>
		private static readonly object syncRoot = new Object();

		/// <summary>
		/// The field is volatile so that the unlocked first null check in Instance sees a fully
		/// built object.
		/// </summary>
		private static volatile ScriptVerifyManager instance;
		/// <summary>
		/// A link to singlton object of <see cref="ScriptVerifyManager"/> type.
		/// </summary>
		public static ScriptVerifyManager Instance
		{
			get
			{
				if (instance == null)
					lock (syncRoot)
					{
						// The second check inside the lock stops two threads that both saw null
						// from each creating an instance.
						if (instance == null)
							instance = new ScriptVerifyManager();
					}

				return instance;
			}
		}

		/// <summary>
		/// Dictionary of script modules.
		/// </summary>
		private readonly Dictionary<Guid, ScriptModule> m_modulesList;

		/// <summary>
		/// References build up across compile runs and are cleared only by RemoveScriptModules;
		/// AddReference keeps them unique.
		/// </summary>
		private readonly List<string> m_references;
		/// <summary>
		/// Errors are kept per module id, and AddErrorInTable drops duplicates by description.
		/// </summary>
		private readonly Dictionary<Guid, List<ErrorInfo>> m_errorsTable;
		private readonly Dictionary<Guid, PropertyDescriptor> m_Properties;

		/// <summary>
		/// Indicates that script modules must be compiled.
		/// </summary>
		public bool DoScriptsCompilation
		{
			get 
			{ 
				// The constructor always adds this key, so the indexer finds it.
				return m_Properties[m_doCompilationPropertyId].GetBooleanValue();
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ScriptVerifyManager"/> class.
		/// </summary>
		private ScriptVerifyManager()
		{
			m_modulesList = new Dictionary<Guid, ScriptModule>();
			m_errorsTable = new Dictionary<Guid, List<ErrorInfo>>();
			m_references = new List<string>();
			m_Properties = new Dictionary<Guid, PropertyDescriptor>
			{
				{m_doCompilationPropertyId, 
				new PropertyDescriptor(PropertyType.Boolean, Strings.PerformCompilation, true)}
			};
		}
		/// <summary>
		/// Список параметров.
		/// </summary>
		public IEnumerable<KeyValuePair<Guid, PropertyDescriptor>> Properties
		{
			get
			{
				return m_Properties;
			}
		}
		/// <summary>
		/// Removes all script modules.
		/// </summary>
		public void RemoveScriptModules()
		{
			m_modulesList.Clear();
			m_references.Clear();
			m_errorsTable.Clear();
		}
		/// <summary>
		/// Compiles all script modules.
		/// </summary>
		public bool CompileScriptModules()
		{
			// With no modules there is nothing to compile, and the result counts as success.
			if (m_modulesList.Count == 0)
				return true;

			// The output goes to a uniquely named .tmp file in the temp folder; it and its .pdb
			// are deleted after a successful run.
			var assemblyTempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tmp");
			string sourceCode;
			CompilerParameters cp = PrepareCompile(assemblyTempFileName, out sourceCode);
			string dir = Environment.CurrentDirectory;
			// The working directory is switched to the application's startup folder for the
			// compile and restored in the finally block, even if compilation throws.
			Environment.CurrentDirectory = Application.StartupPath;

			Microsoft.CSharp.CSharpCodeProvider codeProvider = new CSharpCodeProvider();
			// If any module asks for the 3.5 compiler, the whole combined source is compiled with
			// a provider set to CompilerVersion v3.5.
			foreach (var scriptModule in m_modulesList)
			{
				if (scriptModule.Value.IsUse35Compiler)
				{
					codeProvider = new CSharpCodeProvider(new Dictionary<string, string>
					{
						{@"CompilerVersion", "v3.5"}
					});
				}
			}
			CompilerResults results;
			try
			{
				results = codeProvider.CompileAssemblyFromSource(cp, sourceCode);
			}
			finally
			{
				Environment.CurrentDirectory = dir;
				codeProvider.Dispose();
			}

			if (results.Errors.HasErrors)
			{
				// The source is split into lines so that compiler line numbers can index it when
				// locating the module marker above an error.
				ProcessErrors(results, StringUtilities.StringToStringArray(sourceCode));
				ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Компиляция общей сборки прошла неудачно", System.Array.Empty<object>()));
				return false;
			}
			else if (m_errorsTable.Count > 0)
			{
				return false;
			}

			try
			{
				File.Delete(assemblyTempFileName);
				File.Delete(Path.ChangeExtension(assemblyTempFileName, "pdb"));
			}
			catch (Exception e)
			{
				// A failure to delete the temporary files is only traced and does not change the
				// result.
				ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, e);
			}

			return true;
		}

		/// <summary>
		/// Adds script module.
		/// </summary>
		/// <param name="module">The module.</param>
		public void AddScriptModule(Guid id, ScriptModule module)
		{
			// A second module with the same id is ignored, and the first one stays.
			if (!m_modulesList.ContainsKey(id))
				m_modulesList.Add(id, module);
		}

		/// <summary>
		/// Gets the errors by module id.
		/// </summary>
		/// <param name="id">The module id.</param>
		/// <returns></returns>
		public ErrorInfo[] GetErrorsByModuleId(Guid id)
		{
			List<ErrorInfo> errors;
			if (!m_errorsTable.TryGetValue(id, out errors))
				return null;
			// Returns a copy, so callers cannot change the stored list.
			return errors.ToArray();
		}

		/// <summary>
		/// Gets the script module by module id.
		/// </summary>
		/// <param name="id">The module id.</param>
		/// <returns></returns>
		public ScriptModule GetScriptModuleByModuleId(Guid id)
		{
			ScriptModule module;
			m_modulesList.TryGetValue(id, out module);
			return module;
		}

		#region Private routines
		private void AddReference(string reference)
		{
			Constraints.CheckNotNullOrEmpty(reference, "reference");
			if (!m_references.Contains(reference))
				m_references.Add(reference);
		}
		private void AddReferenceFromHostConfig()
		{
			foreach (string reference in HostConfiguration.Instance.VitalAssemblies)
			{
				// Host assembly names come without an extension, so ".dll" is appended to match
				// the other entries.
				AddReference(reference + ".dll");
			}
		}

		private bool ContainsReference(string reference)
		{
			return m_references.Contains(reference);
		}
		private string GenerateSourceCode(ICollection<string> additionalReferences)
		{
			var codeBuilder = new StringBuilder();

			// System references get ".dll" appended while user references are used as they are;
			// both are skipped if already present in m_references or in the list.
			foreach (Guid key in m_modulesList.Keys)
			{
				ScriptModule module = m_modulesList[key];
				foreach (string systemReference in module.SystemReferences)
				{
					if (!ContainsReference(systemReference + ".dll") && !additionalReferences.Contains(systemReference + ".dll"))
						additionalReferences.Add(systemReference + ".dll");
				}

				foreach (string userReference in module.GetUserReferences())
				{
					if (!ContainsReference(userReference) && !additionalReferences.Contains(userReference))
						additionalReferences.Add(userReference);
				}

				// The leading newline puts the header on a line of its own, which TryGetModuleId
				// needs because it matches with StartsWith.
				codeBuilder.AppendLine();
				codeBuilder.AppendLine("/*Script Module, GUID={" + key.ToString("D") + "}*/");
				codeBuilder.Append("/*{C1169AF4-F8A9-40a3-9317-7C749F1B3715}*/");
				// The reference list is also handed to the module's code generator, so it can add
				// entries that PrepareCompile merges later.
				codeBuilder.Append(module.GenerateCode(additionalReferences));
				codeBuilder.Append("/*{47907735-61BB-480f-A06A-0054C725C41D}*/");
				codeBuilder.AppendLine();
			}
			return codeBuilder.ToString();
		}
		private CompilerParameters PrepareCompile(string assemblyTempFileName, out string sourceCode)
		{
			var compilerParams = new CompilerParameters
			{
				CompilerOptions = string.Format(@"/define:TRACE /lib:""{0}"",""{1}""",
				Application.StartupPath, HostConfiguration.Instance.LocalSettingsPath),
				GenerateInMemory = false,
				WarningLevel = 2,
				OutputAssembly = assemblyTempFileName,
				IncludeDebugInformation = false
			};

			AddReference(@"System.dll");
			AddReference(@"Ralvatix.Tools.dll");
			AddReference(@"Ralvatix.Krugol.dll");

			AddReference(@"Ralvatix.Tools.Scripting.dll");

			AddReferenceFromHostConfig();

			// Modules that have a script assembly also contribute that assembly's references.
			var classReferencesCollection = m_modulesList.Values
				.Where(scriptMonule => scriptMonule.ScriptAssembly != null)
				.SelectMany(scriptMonule => scriptMonule.ScriptAssembly.GetReferences());
			foreach (string reference in classReferencesCollection)
			{
				AddReference(reference);
			}

			foreach (string reference in m_references)
			{
				compilerParams.ReferencedAssemblies.Add(reference);
			}

			var additionalReferences = new List<string>();
			// Generating the source also collects the module-specific references, so it must run
			// before they are merged below.
			sourceCode = GenerateSourceCode(additionalReferences);

			foreach (string reference in additionalReferences)
			{
				if (!compilerParams.ReferencedAssemblies.Contains(reference))
					compilerParams.ReferencedAssemblies.Add(reference);
			}

			// Empty names, Ralvatix assemblies found in neither the host nor the local settings
			// folder, and rooted paths that don't exist are dropped before compiling.
			var badReferencesList = new List<string>(compilerParams.ReferencedAssemblies.Count);
			// Bad entries are collected first and removed afterwards, because changing the
			// collection while enumerating it throws.
			foreach (string reference in compilerParams.ReferencedAssemblies)
			{
				if (string.IsNullOrEmpty(reference))
				{
					badReferencesList.Add(reference);
				}
				else if (reference.StartsWith(@"Ralvatix.") && 
					!File.Exists(Path.Combine(Path.GetDirectoryName(HostConfiguration.GetModuleName()), reference)) &&
					!File.Exists(Path.Combine(HostConfiguration.Instance.LocalSettingsPath, reference)))
				{
					badReferencesList.Add(reference);
				}
				else if (Path.IsPathRooted(Path.GetDirectoryName(reference)) && 
					!File.Exists(reference))
				{
					badReferencesList.Add(reference);
				}
			}
			foreach (string badReference in badReferencesList)
			{
				compilerParams.ReferencedAssemblies.Remove(badReference);
			}

			return compilerParams;
		}
		private void ProcessErrors(CompilerResults results, IList<string> sourceCodeStringArray)
		{
			foreach (CompilerError error in results.Errors)
			{
				// Warnings are skipped; only errors are recorded.
				if (!error.IsWarning)
				{
					Guid moduleId;
					bool moduleFound = TryGetModuleId(error, sourceCodeStringArray, out moduleId);
					var errorInfo = new ErrorInfo(
						error.Column,
						error.Line,
						error.Line,
						error.ErrorNumber,
						moduleFound ? ReplaceScriptModuleName(moduleId, error.ErrorText) : error.ErrorText,
						error.FileName,
						error.IsWarning,
						GetUserScriptErrorPart(error.Line, sourceCodeStringArray),
						moduleFound ? GetMemberNameOfScriptModule(moduleId, error.ErrorText) : string.Empty
					);
					// A non-null result from ProcessError replaces the module found by the header,
					// even when that list is empty.
					IEnumerable<Guid> targetModules = ProcessError(errorInfo);
					if (targetModules != null)
					{
						foreach (Guid targetModule in targetModules)
						{
							AddErrorInTable(targetModule, errorInfo);

						}
						continue;
					}

					if (moduleFound)
					{
						AddErrorInTable(moduleId, errorInfo);

					}
				}
			}
		}

		internal static bool TryGetModuleId(CompilerError error, IList<string> sourceCodeStringArray, out Guid id)
		{
			// The compiler's line number is used directly as an index, clamped to the last line,
			// and the scan goes upward to the nearest module header.
			for (int i = Math.Min(error.Line, sourceCodeStringArray.Count - 1); i >= 0; i--)
			{
				if (sourceCodeStringArray[i].StartsWith("/*Script Module, GUID={"))
				{
					id = new Guid(sourceCodeStringArray[i].Substring(23, 36));
					return true;
				}
			}
			id = Guid.Empty;
			return false;
		}

		internal void AddErrorInTable(Guid moduleId, ErrorInfo errorInfo)
		{
			List<ErrorInfo> errors;
			if (!m_errorsTable.TryGetValue(moduleId, out errors))
			{
				errors = new List<ErrorInfo>();
				m_errorsTable.Add(moduleId, errors);
			}
			// An error whose description matches one already stored for the module is not added
			// again.
			if (!errors.Any(item => item.Description == errorInfo.Description))
				errors.Add(errorInfo);
		}

		/// <summary>
		/// Заменяет внутреннее имя скриптового модуля на пустую строку, для более красивого
		/// показа ошибки
		/// </summary>
		/// <param name="idModule"></param>
		/// <param name="textToReplace"></param>
		/// <returns></returns>
		public static string ReplaceScriptModuleName(Guid idModule, string textToReplace)
		{
		    // Generated names use "Ralvatix" followed by the 32-digit "N" form of the id; every
		    // occurrence is removed.
		    string prefix = "Ralvatix" + idModule.ToString("N");
			if (textToReplace.Contains(prefix))
			{
				string result = textToReplace;
				int begin = result.IndexOf(prefix, 0);
				result = result.Replace(prefix, string.Empty);

				//Теперь преобразуем пути к методам скриптового модуля
                int indexProp = result.IndexOf("._", begin);
                if (indexProp >= 0)
				{
                    int i = result.IndexOf(".", indexProp + 1);
					// With no later dot, the segment ends at the next space, or else at the next
					// double quote. A quote that is the last character is kept, and a quote just
					// before "._" is included.
					if (i < 0)
					{
                        i = result.IndexOf(" ", indexProp + 1);
						if (i < 0)
						{
                            i = result.IndexOf("\"", indexProp + 1);
							if (i == result.Length - 1)
								i--;
						}


						if (indexProp > 0 && result[indexProp - 1] == '\"')
							indexProp--;
					}
					if (i >= 0)
					{
						string replacestr = result.Substring(indexProp, i - indexProp + 1);
						// Replace removes every occurrence of the segment, not only the first one.
						result = result.Replace(replacestr, string.Empty);
					}

				}

				return result;
			}

			return textToReplace;
		}

		/// <summary>
		/// Gets member name of script module
		/// </summary>
		/// <param name="idModule">Module id</param>
		/// <param name="textToAnalyze">Error text</param>
		/// <returns></returns>
		public static string GetMemberNameOfScriptModule(Guid idModule, string textToAnalyze)
		{
			string prefix = "Ralvatix" + idModule.ToString("N");
			string memberName = string.Empty;
			if (textToAnalyze.Contains(prefix))
			{
				string result = textToAnalyze;
				int begin = result.IndexOf(prefix, 0);

				// Unlike ReplaceScriptModuleName, the prefix is left in place here. The member is
				// the text after the dot that follows "._", cut at the first quote, apostrophe,
				// comma or space. For example, "'Ralvatix<id>._Foo.Bar' is" gives "Bar".
				int indexProp = result.IndexOf("._", begin);
				if (indexProp >= 0)
				{
					int i = result.IndexOf(".", indexProp + 1);
					if (i >= 0)
					{
						string name = result.Substring(i + 1);
						i = name.IndexOfAny(new char[] { '"', '\'', ',', ' ' });
						if (i >= 0)
							name = name.Substring(0, i);

						memberName = name;
					}

				}
			}

			return memberName;
		}

		/// <summary>
		/// Получить имя скриптового модуля по номеру строки с ошибочным кодом
		/// </summary>
		/// <param name="moduleScriptErrorLine">Номер строки ошибки</param>
		/// <returns></returns>
		public static string GetScriptModuleName(int moduleScriptErrorLine, IList<string> sourceCodeStringArray)
		{
			if (moduleScriptErrorLine == 0) return string.Empty;

			// Starting at moduleScriptErrorLine - 2 begins the scan on the line above the error
			// line, since the line numbers start at 1. The scan stops at the first module start
			// marker it finds.
			for (int i = moduleScriptErrorLine - 2; i >= 0; i--)
			{
				string lineString = sourceCodeStringArray[i].Trim();
				if (lineString == @"/*{C1169AF4-F8A9-40a3-9317-7C749F1B3715}*/")
				{
					lineString = sourceCodeStringArray[i + 1];
					// The name is the trimmed text after "namespace " on the line following the
					// marker, matched without regard to case; if that line has no namespace, the
					// result is empty.
					var namespaceIndex = lineString.IndexOf(@"namespace ", StringComparison.InvariantCultureIgnoreCase);
					if (namespaceIndex > -1)
						return lineString.Substring(namespaceIndex + "namespace ".Length).Trim();
					break;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Получить номер строки метода скриптового модуля, внутри которого находится
		/// ошибочный код
		/// </summary>
		/// <param name="moduleScriptErrorLine">Номер строки ошибки</param>
		/// <returns></returns>
		public static int GetUserScriptErrorLine(int moduleScriptErrorLine, IList<string> sourceCodeStringArray)
		{
			if (moduleScriptErrorLine == 0) return 0;

			for (int i = moduleScriptErrorLine - 2; i >= 0; i--)
			{
				string lineString = sourceCodeStringArray[i].Trim();
				if (lineString == "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/" ||
					lineString == "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/" ||
					lineString == "/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/" ||
					lineString == "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/" ||
					lineString == "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/")
				{
					return moduleScriptErrorLine - 1 - i;
				}
			}

			return -1;
		}
		/// <summary>
		/// Get uesr script part at error line
		/// </summary>
		/// <param name="moduleScriptErrorLine">line number</param>
		/// <returns></returns>
		public static ScriptCodePart GetUserScriptErrorPart(int moduleScriptErrorLine, IList<string> sourceCodeStringArray)
		{
			if (moduleScriptErrorLine == 0) return ScriptCodePart.References;

			for (int i = moduleScriptErrorLine - 2; i >= 0; i--)
			{
				string lineString = sourceCodeStringArray[i].Trim();
				if (lineString == @"/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/")
					return ScriptCodePart.Constructor;
				if (lineString == @"/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/")
					return ScriptCodePart.Destructor;
				if (lineString == @"/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/")
					return ScriptCodePart.Script;
				if (lineString == @"/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/")
					return ScriptCodePart.LocalCode;
				if (lineString == @"/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/")
					return ScriptCodePart.Using;

			}

			return ScriptCodePart.Script;
		}

		/// <summary>
		/// Проверить, чтобы ошибки чтения аргументов в конструкторе и деструкторе 
		/// просто не отображались
		/// </summary>
		/// <param name="errorInfo"></param>
		public static bool ProcessArgumentReadError(ErrorInfo errorInfo)
		{
			// CS0200 is the C# error for assigning to a read-only property or indexer.
			if (errorInfo.ErrorNumber == "CS0200")
			{
				switch (errorInfo.ScriptCodePart)
				{
					case ScriptCodePart.Constructor:
					case ScriptCodePart.Destructor:
						// In a constructor or destructor the error is hidden, and false is
						// returned. In any other part it is rewritten as a warning naming the
						// member, and true is returned.
						return false;
					default:
						errorInfo.LDescription = string.Format(Strings.WarningOnArgumentLoop, errorInfo.MemberName);
						errorInfo.IsWarning = true;
						return true;
				}
			}

			return true;
		}

		private static string GetNormalErrorText(CompilerError error, IList<string> sourceCodeStringArray)
		{
			Guid idOfModule;
			if (!TryGetModuleId(error, sourceCodeStringArray, out idOfModule))
				return error.ErrorText;

			return ReplaceScriptModuleName(idOfModule, error.ErrorText);
		}

		private IEnumerable<Guid> ProcessError(ErrorInfo errorInfo)
		{
			// CS0006 is the C# error for a metadata file that cannot be found. It is attached to
			// every module whose user references contain the quoted path.
			if (errorInfo.ErrorNumber == "CS0006")
			{
				string dllPath = GetDllPath(errorInfo.Description);
				if (dllPath != null)
				{
					var modules = new List<Guid>();
					foreach (var pair in m_modulesList)
					{
						if (pair.Value.GetUserReferences().Contains(dllPath))
						{
							modules.Add(pair.Key);
						}
					}

					return modules;
				}

			}

			return null;
		}

		private static string GetDllPath(string errorText)
		{
			// The path is the text between the last two double quotes of the message; null is
			// returned when there are fewer than two.
			int to = errorText.LastIndexOf("\"");
			if (to < 0)
				return null;

			int from = errorText.LastIndexOf("\"", to - 1, to);
			if (from < 0)
				return null;

			return errorText.Substring(from + 1, to - from - 1);
		}
		#endregion
	}
}
